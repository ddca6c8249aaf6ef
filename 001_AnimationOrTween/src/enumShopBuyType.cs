/// <summary>
/// ShopSlotData.BuyType, the currency icon a shop slot shows: 0 icon_coin, 1 icon_coin_mall, 2 none.
/// </summary>
public enum enumShopBuyType
{
    Coin = 0,
    Gem = 1,
    BPoint = 2
}
