/// <summary>
/// Two values, walk 0 and fly 1, so the default is walk.
/// </summary>
public enum MonsterMoveType
{
	walk,
	fly
}
