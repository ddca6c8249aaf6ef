/// <summary>
/// Three int states, from Login as 0 to LocalMap as 2.
/// </summary>
public enum GameState
{
	Login,
	Main,
	LocalMap
}
