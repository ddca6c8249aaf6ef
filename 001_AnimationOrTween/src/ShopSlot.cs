/*
 * Fills one shop entry from a ShopSlotData. Awake caches the child widgets, and Init sets the
 * name, amount, localized store price, currency icon, and the picture and frame chosen by slot
 * type. Init reads the price from IAPManager only when its instance exists; otherwise the price
 * label keeps whatever it already shows.
 */
using UnityEngine;

public class ShopSlot : MonoBehaviour 
{
    public ShopSlotData Data;
    private UISprite _Pic;
    private UILabel _Title;
    private UILabel _Count;
    private UILabel _Coin;
    private UISprite _CoinPic;
    private UISprite _PicFrame;
    private UILabel _ByLabel;

    void Awake()
    {
        _Pic = transform.Find("Icon").GetComponent<UISprite>();
        _PicFrame = transform.Find("IconFrame").GetComponent<UISprite>();
        _Title = transform.Find("TitleLabel").GetComponent<UILabel>();
        _Coin = transform.Find("AmountLabel").GetComponent<UILabel>();
        _ByLabel = transform.Find("Bye/Lable").GetComponent<UILabel>();

        _CoinPic = transform.Find("PriceIcon").GetComponent<UISprite>();
    }

    public void Init(ShopSlotData data)
    {
        Data = data;
        _Title.text = DataTableManager.GetTableString(data.NameID);
        // Slot type 5 shows a fixed table string in place of the amount.
        if (data.SlotType == 5)
            _Coin.text = DataTableManager.GetTableString(50116);
        else
            _Coin.text = data.Count.ToString();
        if (IAPManager.Inst != null)
        {
            // A null price clears the label instead of leaving earlier text in place.
            if (IAPManager.Inst.GetlocalizedPrice(data.ProductID) != null)
            {
                _ByLabel.text = IAPManager.Inst.GetlocalizedPrice(data.ProductID);
            }
            else
            {
                _ByLabel.text = string.Empty;
            }
        }
        // Buy types outside 0 to 2, and slot types outside 0 to 5 further down, leave the previous
        // sprites in place.
        if (data.BuyType == 0)
        {
            _CoinPic.spriteName = "icon_coin";
        }
        else if (data.BuyType == 1)
        {
            _CoinPic.spriteName = "icon_coin_mall";
        }
        else if (data.BuyType == 2)
        {
            _CoinPic.spriteName = string.Empty;
        }

        if (data.SlotType == 0)
        {
            _Pic.spriteName = "shop_01";
            _PicFrame.spriteName = "bg_50";
        }
        else if (data.SlotType == 1)
        {
            _Pic.spriteName = "shop_02";
            _PicFrame.spriteName = "bg_50";
        }
        else if (data.SlotType == 2)
        {
            _Pic.spriteName = "shop_03";
            _PicFrame.spriteName = "bg_50";
        }
        else if (data.SlotType == 3)
        {
            _Pic.spriteName = "shop_04";
            _PicFrame.spriteName = "bg_08";
        }
        else if (data.SlotType == 4)
        {
            _Pic.spriteName = "shop_05";
            _PicFrame.spriteName = "bg_08";
        }
        else if (data.SlotType == 5)
        {
            _Pic.spriteName = "shop_06";
            _PicFrame.spriteName = "bg_41";
        }
    } 
}

public class ShopSlotData
{
    /// <summary>
    /// Key passed to IAPManager to look up the localized price.
    /// </summary>
    public string ProductID;
    public byte SlotType;
    public ushort NameID;
    public byte BuyType;
    /// <summary>
    /// Shown as is in the amount label, except for slot type 5.
    /// </summary>
    public string Count = string.Empty;
}
