/// <summary>
/// Byte values start at 1, so a default 0 matches no member.
/// </summary>
public enum BodyType : byte
{
	Small = 1,
	Mid,
	Big
}
