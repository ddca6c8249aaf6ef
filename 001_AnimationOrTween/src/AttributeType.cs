/// <summary>
/// Eight byte values, from None as 0 to Dark as 7.
/// </summary>
public enum AttributeType : byte
{
	None,
	Metal,
	Nature,
	Water,
	Fire,
	Earth,
	Ice,
	Dark
}
