/// <summary>
/// Two values: SmokeIn is 0 and SmokeOut is 1.
/// </summary>
public enum PassAnimationType
{
	SmokeIn,
	SmokeOut
}
