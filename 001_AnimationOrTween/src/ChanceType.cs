/// <summary>
/// Nine byte values, from GetCoin as 0 to Nothing as 8.
/// </summary>
public enum ChanceType : byte
{
	GetCoin,
	GetGold,
	GetEnergy,
	GetRecoverHp,
	GetItem,
	LessHp,
	LessCoin,
	Battle,
	Nothing
}
