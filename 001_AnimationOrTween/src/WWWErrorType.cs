/// <summary>
/// None is 1, so a default of 0 matches no member.
/// </summary>
public enum WWWErrorType
{
	None = 1,
	NotFound,
	AccessFailed
}
