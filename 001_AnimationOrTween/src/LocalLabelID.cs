/// <summary>
/// StringData IDs of the labels read with DataTableManager.GetTableString.
/// </summary>
public enum LocalLabelID : uint
{
    Back = 50027,
    AD0 = 50600,
    AD1 = 50601,
    NextStep = 50602,
    Tip020 = 50603,
    Tip021 = 50604,
    Tip022 = 50605,
    Tip043 = 50606,
    UI011_NomalSkillSelect = 50607
}
