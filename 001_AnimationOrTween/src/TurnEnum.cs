/// <summary>
/// Four turn states: none is 0, Player 1, Enemy 2 and Ending 3.
/// </summary>
public enum TurnEnum
{
	none,
	Player,
	Enemy,
	Ending
}
