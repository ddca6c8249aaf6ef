/// <summary>
/// The saved part of an item stack: item ID, unique id and amount.
/// </summary>
[System.Serializable]
public class ItemAbility
{
    public uint ID;
    public uint Uid;
    public byte Amount;

    /// <summary>
    /// A new stack of one, with a fresh uid from the save data.
    /// </summary>
    public static ItemAbility ItemAbilityGerarator(ItemData ida)
    {
        ItemAbility ia = new ItemAbility();
        ia.Uid = GameMain.saveData.GetNewUid();
        ia.ID = ida.ID;
        ia.Amount = 1;
        return ia;
    }
}
