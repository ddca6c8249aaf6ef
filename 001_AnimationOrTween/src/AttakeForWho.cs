/// <summary>
/// Nine byte values, from None as 0 to OurFullNotSelf as 8.
/// </summary>
public enum AttakeForWho : byte
{
	None,
	ThereOne,
	OurOne,
	Me,
	OurFull,
	ThereFull,
	Both,
	World,
	OurFullNotSelf
}
