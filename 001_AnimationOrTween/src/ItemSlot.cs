/*
 * Drives one cell of an item grid. Awake finds the child widgets by name, Init fills them from an
 * ItemUnit, and UnUse blanks the cell for reuse. SetHilight, SetNumber and CloseHilight switch the
 * selection glow and the order number. The slot type given to Init is kept so UnUse can leave the
 * wish pool's under background on empty cells.
 */
using UnityEngine;

/// <summary>
/// One item cell of the bag and wish pool lists (prefab UI/ItemInst).
/// </summary>
public class ItemSlot : MonoBehaviour
{
    public enum ItemSlotType
    {
        Normal = 0,
        WishPool = 1
    }

    public ItemUnit iUnit;
    public uint UID;

    ItemSlotType slotType;
    UISprite _Pic;
    UILabel _Amount;
    UISprite _Star;
    UISprite _WishPoolIcon;
    UILabel _WishPoolLabel;
    UISprite _UnderBg;
    GameObject _GlowFrame;
    GameObject _NumberObj;
    UILabel _NumberLabel;

    void Awake()
    {
        // Each named child must exist in the prefab; if one is missing, Find returns null and
        // GetComponent throws here.
        _Pic = transform.Find("Pic").GetComponent<UISprite>();
        _Amount = transform.Find("Amount").GetComponent<UILabel>();
        _Star = transform.Find("Star").GetComponent<UISprite>();
        _WishPoolIcon = transform.Find("WishPoolIcon").GetComponent<UISprite>();
        _WishPoolLabel = transform.Find("WishPoolLabel").GetComponent<UILabel>();
        _UnderBg = transform.Find("UnderBg").GetComponent<UISprite>();
        _GlowFrame = transform.Find("GlowFrame").gameObject;
        _NumberObj = transform.Find("Number").gameObject;
        _NumberLabel = _NumberObj.transform.Find("number").GetComponent<UILabel>();
    }

    /// <summary>
    /// Shows the item; the wish pool layout adds its wish value (by rarity, as for nature skills).
    /// </summary>
    public void Init(ItemUnit IU, ItemSlotType Type = ItemSlotType.Normal)
    {
        slotType = Type;
        iUnit = IU;
        UID = IU.Uid;
        _Pic.spriteName = IU.Art2D;
        _Amount.text = IU.Amount.ToString();
        // The rarity is padded to two digits, so rarity 3 gives the sprite rare_03.
        _Star.spriteName = "rare_" + IU.Rare.ToString("00");
        _Star.MakePixelPerfect();
        _GlowFrame.SetActive(false);
        _NumberObj.SetActive(false);
        bool wish = Type == ItemSlotType.WishPool;
        _WishPoolIcon.gameObject.SetActive(wish);
        _UnderBg.gameObject.SetActive(wish);
        // Rarity 1 to 5 maps to 1, 4, 8, 16 and 32 through WishValue; any other rarity gives 0.
        // Normal slots show no wish text.
        _WishPoolLabel.text = wish ? WishValue(IU.Rare).ToString() : string.Empty;
        // The object is named after the stack's uid, for example 1024; UnUse renames it unuse.
        transform.name = IU.Uid + string.Empty;
        // The cell shows only while its world y is within 2 of zero; at y 2.5 it is switched off
        // until Init or UnUse runs again.
        gameObject.SetActive(Mathf.Abs(transform.position.y) < 2);
    }

    static int WishValue(byte rare)
    {
        switch (rare)
        {
            case 1: return 1;
            case 2: return 4;
            case 3: return 8;
            case 4: return 16;
            case 5: return 32;
        }
        return 0;
    }

    //解除有格子使用狀態
    public void UnUse()
    {
        _Pic.spriteName = string.Empty;
        _Amount.text = string.Empty;
        _Star.spriteName = string.Empty;
        iUnit = null;
        UID = 0;
        transform.name = "unuse";
        _WishPoolLabel.text = string.Empty;
        _WishPoolIcon.gameObject.SetActive(false);
        // Only the wish pool layout keeps the under background on an empty cell.
        _UnderBg.gameObject.SetActive(slotType == ItemSlotType.WishPool);
        _GlowFrame.SetActive(false);
        _NumberObj.SetActive(false);
        gameObject.SetActive(Mathf.Abs(transform.position.y) < 2);
    }

    public void SetHilight()
    {
        _GlowFrame.SetActive(true);
    }

    /// <summary>
    /// Shows the selection order; CloseHilight hides it with the glow.
    /// </summary>
    public void SetNumber(int number)
    {
        _GlowFrame.SetActive(true);
        _NumberObj.SetActive(true);
        _NumberLabel.text = number.ToString();
    }

    public void CloseHilight()
    {
        _GlowFrame.SetActive(false);
        _NumberObj.SetActive(false);
    }
}
