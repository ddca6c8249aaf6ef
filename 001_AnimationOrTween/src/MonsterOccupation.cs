/// <summary>
/// Byte values run from 1 to 5, so a default 0 matches no member.
/// </summary>
public enum MonsterOccupation : byte
{
	Warrior = 1,
	Lancers,
	Archar,
	Shield,
	Magic
}
