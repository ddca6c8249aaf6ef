/// <summary>
/// Table column meanings.
/// </summary>
public class EnumTableStructure
{
    /// <summary>
    /// MissionData.Type: 3 is reaching a stage (see MissionType.Move).
    /// </summary>
    public enum TargetType : byte
    {
        GotoStage = 3
    }
}
