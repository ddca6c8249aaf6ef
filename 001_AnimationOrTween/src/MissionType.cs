/// <summary>
/// Five byte values, from Talk as 0 to Catch as 4.
/// </summary>
public enum MissionType : byte
{
	Talk,
	KillMonster,
	Collection,
	Move,
	Catch
}
