/// <summary>
/// Seven int values, from UpPoint as 0 to UpPoint2 as 6.
/// </summary>
public enum BattleDefinePoint
{
	UpPoint,
	MonFront1,
	MonFront2,
	MonFront3,
	PlayerFront,
	Center,
	UpPoint2
}
