/// <summary>
/// Six byte values, from Coin as 0 to NatureSkill as 5.
/// </summary>
public enum TreasureType : byte
{
	Coin,
	Gem,
	Hp,
	Energy,
	Item,
	NatureSkill
}
