/// <summary>
/// Three values: None is set to 0, then MainPage 1 and WorldMap 2.
/// </summary>
public enum BgMember
{
	None = 0,
	MainPage,
	WorldMap
}
