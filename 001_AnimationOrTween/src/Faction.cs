/// <summary>
/// Three int values: None is 0, Player 1 and Enemy 2.
/// </summary>
public enum Faction
{
	None,
	Player,
	Enemy
}
