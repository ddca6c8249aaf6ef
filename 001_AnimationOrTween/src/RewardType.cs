/// <summary>
/// Four byte values, from Unknow as 0 to Item as 3.
/// </summary>
public enum RewardType : byte
{
	Unknow,
	Exp,
	Coin,
	Item
}
