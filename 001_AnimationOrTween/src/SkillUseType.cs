/// <summary>
/// Four byte values, from playerrange as 0 to unknow as 3.
/// </summary>
public enum SkillUseType : byte
{
	playerrange,
	directional,
	aillkill,
	unknow
}
