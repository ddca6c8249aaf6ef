/// <summary>
/// Byte values start at 1, so a default 0 matches no member.
/// </summary>
public enum ItemUseEffClassType : byte
{
	RecoverHp = 1,
	RecoverEnergy,
	AddMoveSpeed,
	GetCoin,
	GetGold,
	GetSlimeType,
	AddAttriAtk,
	AddRaceAtk,
	AddAllAtk,
	AddAllHp,
	GetRndGold
}
