/// <summary>
/// ItemData.UseClass; 4 is the gift sold for its SalePrice.
/// </summary>
public enum enumUseClass : byte
{
    Sell = 4
}
