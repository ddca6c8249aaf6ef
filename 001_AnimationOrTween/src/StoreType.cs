/// <summary>
/// StoreSlotData.SlotType of a map store commodity: 5 an item, 8 a nature skill.
/// </summary>
public enum StoreType : byte
{
    Item = 5,
    Skill = 8
}
