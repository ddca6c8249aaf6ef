/// <summary>
/// Three sort keys: BySpeed is 0, ByCD 1 and ByHp 2.
/// </summary>
public enum NpcSort
{
	BySpeed,
	ByCD,
	ByHp
}
