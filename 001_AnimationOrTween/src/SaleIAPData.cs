/// <summary>
/// Plain data holder with seven public mutable fields, no logic or validation.
/// </summary>
public class SaleIAPData
{
    public uint ID;
    public string ProductID;
    public int Price;
    public int Amount;
    public int ContentType;
    public int SaleType;
    public byte PercentIcon;
}
