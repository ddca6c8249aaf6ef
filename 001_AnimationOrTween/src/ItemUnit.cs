/// <summary>
/// An item stack in the pack: the table row (IData) and the saved stack (Abilty).
/// </summary>
public class ItemUnit
{
    public ItemAbility Abilty;
    public ItemData IData;
    public string Name;

    public ItemUnit(ItemData idata, ItemAbility itemAB)
    {
        Abilty = itemAB;
        IData = idata;
        Name = DataTableManager.GetTableString(idata.NameID);
    }

    public uint ID { get { return IData.ID; } }
    public uint Uid { get { return Abilty.Uid; } }
    public string Art2D { get { return IData.Art2D; } }
    public string Art3D { get { return IData.Art3D; } }
    public byte Rare { get { return IData.Rare; } }
    public uint Exp { get { return IData.Exp; } }
    public byte Attribute { get { return IData.Attribute; } }
    public byte MutationRate { get { return IData.MutationRate; } }
    public byte StackAmount { get { return IData.StackAmount; } }

    public byte Amount
    {
        get { return Abilty.Amount; }
        set { Abilty.Amount = value; }
    }

    /// <summary>
    /// Same item and this stack still has room.
    /// </summary>
    public bool CombineAble(ItemUnit compare)
    {
        return compare.ID == ID && Abilty.Amount < StackAmount;
    }

    /// <summary>
    /// Adds value to this stack up to StackAmount and returns what did not fit.
    /// </summary>
    public byte Combine(byte value)
    {
        int avalible = StackAmount - Abilty.Amount;
        if (value <= avalible)
        {
            Abilty.Amount += value;
            return 0;
        }
        Abilty.Amount = StackAmount;
        return (byte)(value - avalible);
    }
}
