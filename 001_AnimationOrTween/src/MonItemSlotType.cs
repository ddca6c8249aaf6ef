/// <summary>
/// Two slot values: Normal is 0 and Illustrated is 1.
/// </summary>
public enum MonItemSlotType
{
	Normal,
	Illustrated
}
