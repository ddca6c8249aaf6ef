/*
 * Binds one store slot's widgets to a StoreSlotData entry. Awake resolves child widgets by fixed
 * paths and hides the description popup. Init fills the slot for either an item or a skill and
 * picks the currency by which price is non-zero. It sets affordability from the saved coin or gold
 * balance, then styles the buy button as sold out, buyable or too expensive. ShowDescript and
 * DisableDescript open and close a popup for skill slots, and SetBuy switches the button to its
 * sold-out look.
 */
using UnityEngine;

public class StoreSlot : MonoBehaviour 
{
    UILabel _Title;
    UILabel _Count;
    UILabel _Coin;
    UISprite _CoinPic;
    UISprite _RareBg;
    UILabel _ByLabel;
    public StoreSlotData _sData;
    GameObject _ByeBtnObj;
    UISprite _Attribute;
    /// <summary>
    /// Index 0 holds the item icon and index 1 the skill icon, matching children "CommIcons/0" and
    /// "CommIcons/1".
    /// </summary>
    UISprite[] _Pic = new UISprite[2];

    GameObject DescriptObj;
    UILabel DescriptTitle;
    UILabel DescriptContent;

    /// <summary>
    /// Init only ever sets this to true, so a slot initialised again keeps an earlier true.
    /// </summary>
    public bool IsEnoughtToBuy = false;

    void Awake()
    {
        for (int i = 0; i < 2; i++)
            _Pic[i] = transform.Find("CommIcons/" + i).GetComponent<UISprite>();

        _Title = transform.Find("TitleLabel").GetComponent<UILabel>();
        _Count = transform.Find("CountLabel").GetComponent<UILabel>();
        _Coin = transform.Find("PriceLabel").GetComponent<UILabel>();

        _ByeBtnObj = transform.Find("Bye").gameObject;
        _ByLabel = transform.Find("Bye/Lable").GetComponent<UILabel>();
        _CoinPic = transform.Find("PriceIcon").GetComponent<UISprite>();
        _RareBg = transform.Find("RareBg").GetComponent<UISprite>();

        _Attribute = transform.Find("Attribute").GetComponent<UISprite>();

        DescriptObj = transform.Find("DescriptObj").gameObject;
        DescriptTitle = transform.Find("DescriptObj/TitleLabel").GetComponent<UILabel>();
        DescriptContent = transform.Find("DescriptObj/DescriptLabel").GetComponent<UILabel>();
        DescriptObj.SetActive(false);
    }

    public void Init(StoreSlotData data)
    {
        _sData = data;

        byte _rare = 0;
        // Any SlotType other than Item is handled as a skill, reading NatureSkill.
        if (data.SlotType == (byte)StoreType.Item)
        {
            // The attribute is padded to two digits, e.g. attribute 3 gives "attri_03".
            _Attribute.spriteName = "attri_" + data.Item.Attribute.ToString("00");
            _Pic[0].spriteName = data.Item.Art2D;
            _Pic[0].gameObject.SetActive(true);

            _rare = data.Item.Rare;

            _Title.text = DataTableManager.GetTableString(data.Item.NameID);
            // A non-zero coin price selects coin; otherwise the item is priced in gold with the
            // mall icon and checked against the saved Gold.
            if (data.Item.BuyPrice != 0)
            {
                _CoinPic.spriteName = "icon_coin";
                // The product is taken in long and cast to int for display, e.g. BuyPrice 150 with
                // Count 3 shows "450".
                _Coin.text = ((int)((long)data.Item.BuyPrice * data.Count)).ToString();
                // Affordability compares against the total price shown, unit price times Count.
                if (GameMain.saveData.Coin >= (long)data.Item.BuyPrice * data.Count) IsEnoughtToBuy = true;
            }
            else
            {
                _CoinPic.spriteName = "icon_coin_mall";
                _Coin.text = ((int)((long)data.Item.SaleGold * data.Count)).ToString();
                if (GameMain.saveData.Gold >= (long)data.Item.SaleGold * data.Count) IsEnoughtToBuy = true;
            }
        }
        else
        {
            _Attribute.gameObject.SetActive(false);
            _Pic[1].spriteName = data.NatureSkill.Art;
            _Pic[1].gameObject.SetActive(true);

            _rare = data.NatureSkill.Rare;

            _Title.text = DataTableManager.GetTableString(data.NatureSkill.NameID);
            if (data.NatureSkill.BuyCoinPrice != 0)
            {
                _CoinPic.spriteName = "icon_coin";
                _Coin.text = ((int)((long)data.NatureSkill.BuyCoinPrice * data.Count)).ToString();
                if (GameMain.saveData.Coin >= (long)data.NatureSkill.BuyCoinPrice * data.Count) IsEnoughtToBuy = true;
            }
            else
            {
                _CoinPic.spriteName = "icon_coin_mall";
                _Coin.text = ((int)((long)data.NatureSkill.BuyGoldPrice * data.Count)).ToString();
                if (GameMain.saveData.Gold >= (long)data.NatureSkill.BuyGoldPrice * data.Count) IsEnoughtToBuy = true;
            }

        }

        // The rarity picks the background sprite, e.g. rarity 3 gives "Item_Color3".
        _RareBg.spriteName = "Item_Color" + _rare;
        _Count.text = "x " + data.Count.ToString();

        // 庫存不足
        if (data.IsSoldOut)
        {
            // Sold out is checked first, so it wins over affordability; affordable and
            // unaffordable slots share text 50061 and differ only in button sprite and price
            // colour.
            _ByLabel.text = DataTableManager.GetTableString(50114);
            _ByeBtnObj.transform.Find("Btn").GetComponent<UISprite>().spriteName = "BTN_TURN2";
        }
        // 可以購買
        else if (IsEnoughtToBuy)
        {
            _ByLabel.text = DataTableManager.GetTableString(50061);
            _ByeBtnObj.transform.Find("Btn").GetComponent<UISprite>().spriteName = "BTN_TURN";
        }
        // 買不起
        else
        {
            _ByLabel.text = DataTableManager.GetTableString(50061);
            _Coin.color = new Color(255, 0, 0);
            _ByeBtnObj.transform.Find("Btn").GetComponent<UISprite>().spriteName = "BTN_TURN2";
        }
    }

    /// <summary>
    /// Reads the passed slot's data but writes into this slot's own popup widgets.
    /// </summary>
    public void ShowDescript(StoreSlot data)
    {

        // Item slots return here and show no popup.
        if (data._sData.SlotType != (byte)StoreType.Skill) return;

        byte _rare = 0;
        string _title = string.Empty;
        // Rarity, name and description come from a fresh lookup by skill ID, not from the
        // NatureSkill fields stored on the slot.
        SkillData Skilldata = DataTableManager.GetSkillData(data._sData.NatureSkill.ID);
        _rare = Skilldata.Rare;
        _title = DataTableManager.GetTableString(Skilldata.NameID);
        DescriptContent.text = DataTableManager.GetTableString(Skilldata.Descripts);

        DescriptTitle.text = _title;
        // A rarity outside 1 to 5 leaves the title colour unchanged from before.
        if (_rare == 1) DescriptTitle.color = new Color(1, 1, 1);
        else if (_rare == 2) DescriptTitle.color = new Color32(96, 255, 0, 255);
        else if (_rare == 3) DescriptTitle.color = new Color(0, 0, 255);
        else if (_rare == 4) DescriptTitle.color = new Color(255, 255, 0);
        else if (_rare == 5) DescriptTitle.color = new Color(255, 0, 0);

        DescriptObj.SetActive(true);
    }

    public void DisableDescript()
    { DescriptObj.SetActive(false); }

    /// <summary>
    /// Only the button text and sprite change; the IsSoldOut flag on StoreSlotData is not set here.
    /// </summary>
    public void SetBuy(StoreSlotData data)
    {
        // 改為已售罄
        _ByLabel.text = DataTableManager.GetTableString(50114);
        _ByeBtnObj.transform.Find("Btn").GetComponent<UISprite>().spriteName = "BTN_TURN2";
    }
}

/// <summary>
/// Carries one slot's contents; SlotType is compared with StoreType values, and Count multiplies
/// the unit price in Init.
/// </summary>
public class StoreSlotData
{
    public StoreData SData;
    public byte SlotType;
    public int Index;
    public ItemData Item;
    public SkillData NatureSkill;
    public int Count;

    public bool IsSoldOut = false;
}
