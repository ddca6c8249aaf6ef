/// <summary>
/// Three host kinds, numbered 0 to 2 in declared order.
/// </summary>
public enum FileHostKind
{
	Facebook,
	GameFile,
	DiskGameFile
}
