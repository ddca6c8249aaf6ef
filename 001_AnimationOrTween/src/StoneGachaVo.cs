/// <summary>
/// Pairs the monster data looked up for an ID with a percent value.
/// </summary>
class StoneGachaVo
{
    public MonsterData MData;
    public byte Percent;

    public StoneGachaVo(uint ID, byte percent)
    {
        MData = DataTableManager.GetMonsterData(ID);
        Percent = percent;
    }
}
