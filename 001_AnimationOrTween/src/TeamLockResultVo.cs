/// <summary>
/// Server answer to a team unlock: quest holds one bit per search area, set when its team is unlocked.
/// </summary>
[System.Serializable]
public class TeamLockResultVo
{
    public int quest;
}
