/// <summary>
/// Two values: Number9 is 0 and Number10 is 1.
/// </summary>
public enum SpecBuffType
{
	Number9,
	Number10
}
