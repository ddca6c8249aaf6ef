/// <summary>
/// Three byte styles, from style1 as 0 to style3 as 2.
/// </summary>
public enum HpGaugeStyle : byte
{
	style1,
	style2,
	style3
}
