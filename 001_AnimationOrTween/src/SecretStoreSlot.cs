/*
 * Drives one secret-store slot in the UI. Awake caches the child widgets by path. Init takes a
 * SecretStoreSlotData, shows the offered commodity with its rarity background and title, then lays
 * out five request rows and checks each one against the player's packs, gold and coin. Any unmet
 * request clears IsCommFill and tints that row's amount. Init ends by calling SetBuy, which sets
 * the final confirm-button sprite and text from IsCommFill and the sold-out flag.
 * SecretStoreSlotData turns the five numbered request columns of a store record into a list.
 */
using UnityEngine;
using System.Collections.Generic;

public class SecretStoreSlot : MonoBehaviour
{
    /// <summary>
    /// Indexed by commodity type minus one: child i of CommIcons is the icon for type i+1, so type
    /// 1 uses entry 0 and type 5 uses entry 4.
    /// </summary>
    private UISprite[] _Pic = new UISprite[5];
    private UILabel _Title;
    public SecretStoreSlotData _sData;
    private UISprite _RareBg;
    /// <summary>
    /// One row per request slot. Init pairs entry i with Requests[i], so the five children under
    /// Requests line up with the five requests the data class always builds.
    /// </summary>
    private GameObject[] _RequObjs = new GameObject[5];
    private GameObject DescriptObj;
    private UILabel DescriptTitle;
    private UILabel DescriptContent;

    private UISprite _ConfirmBtnBg;
    private UILabel _ConfirmBtnLabel;
    /// <summary>
    /// Stays true until Init finds a request the player cannot cover. SetBuy reads it, so Init must
    /// set it before SetBuy runs.
    /// </summary>
    public bool IsCommFill = true;

    void Awake()
    {
        // Expects children named 0 through 4 under both CommIcons and Requests. If one is missing,
        // Find returns null and the component lookup throws.
        for (int i = 0; i < 5; i++)
        {
            _Pic[i] = transform.Find("CommIcons/" + i).GetComponent<UISprite>();
            _RequObjs[i] = transform.Find("Requests/" + i).gameObject;
        }
        _Title = transform.Find("TitleLabel").GetComponent<UILabel>();

        _ConfirmBtnLabel = transform.Find("Confirm/Lable").GetComponent<UILabel>();
        _ConfirmBtnBg = transform.Find("Confirm/Btn").GetComponent<UISprite>();

        _RareBg = transform.Find("RareBg").GetComponent<UISprite>();

        DescriptObj = transform.Find("DescriptObj").gameObject;
        DescriptTitle = transform.Find("DescriptObj/TitleLabel").GetComponent<UILabel>();
        DescriptContent = transform.Find("DescriptObj/DescriptLabel").GetComponent<UILabel>();
        // The description panel starts hidden, and only ShowDescript opens it.
        DescriptObj.SetActive(false);
    }

    public void Init(SecretStoreSlotData data)
    {
        _sData = data;

        // These defaults stay when the commodity type is none of 1 to 5: rarity 1 and an empty
        // title.
        byte rare = 1;
        string strTitle = string.Empty;
        IsCommFill = true;
        if (_sData.SData.CommodityType == 1)//怪物的話
        {
            MonsterData cMonster = DataTableManager.GetMonsterData(_sData.SData.CommodityID);
            rare = cMonster.Rare;
            strTitle = DataTableManager.GetTableString(cMonster.NameID);
            _Pic[0].gameObject.SetActive(true);
            _Pic[0].spriteName = cMonster.Art;
        }
        else if (_sData.SData.CommodityType == 2)//道具
        {
            ItemData cItem = DataTableManager.GetItemData(_sData.SData.CommodityID);
            rare = cItem.Rare;
            strTitle = DataTableManager.GetTableString(cItem.NameID);
            _Pic[1].gameObject.SetActive(true);
            _Pic[1].spriteName = cItem.Art2D;
        }
        else if (_sData.SData.CommodityType == 3)
        {
            // Types 3 and 4 have no table row. They use fixed string IDs and keep whatever icon
            // sprite the prefab already has.
            rare = 1;
            strTitle = DataTableManager.GetTableString(50088);
            _Pic[2].gameObject.SetActive(true);
        }
        else if (_sData.SData.CommodityType == 4)
        {
            rare = 1;
            strTitle = DataTableManager.GetTableString(50087);
            _Pic[3].gameObject.SetActive(true);
        }
        else if (_sData.SData.CommodityType == 5)//天賦
        {
            SkillData cskill = DataTableManager.GetSkillData(_sData.SData.CommodityID);
            rare = cskill.Rare;
            strTitle = DataTableManager.GetTableString(cskill.NameID);
            _Pic[4].gameObject.SetActive(true);
            _Pic[4].spriteName = cskill.Art;
        }

        // For example, a title of Potion with CommAmount 3 shows Potionx3, and rarity 3 picks the
        // background sprite Item_Color3.
        _Title.text = strTitle + "x" + _sData.SData.CommAmount;
        _RareBg.spriteName = "Item_Color" + rare;

        // The button starts in its buyable state. The request loop may switch it, and SetBuy sets
        // it again at the end, so SetBuy's result is what stays.
        _ConfirmBtnLabel.text = DataTableManager.GetTableString(50091);
        _ConfirmBtnBg.spriteName = "BTN_TURN";

        // Request type 0 marks an empty slot. It only hides its row and never affects IsCommFill.
        for (int i = 0; i < data.Requests.Count; i++)
        {
            bool requesttrue = false;
            if (data.Requests[i].RequestType == 0)
            {
                _RequObjs[i].SetActive(false);
            }
            else
            {
                if (data.Requests[i].RequestType == 1)
                {
                    MonsterData cMonster = DataTableManager.GetMonsterData(data.Requests[i].RequestCommID);
                    _RequObjs[i].transform.Find("Icons/0").gameObject.SetActive(true);
                    _RequObjs[i].transform.Find("Icons/0").GetComponent<UISprite>().spriteName = cMonster.Art;
                    _RequObjs[i].transform.Find("Amount").GetComponent<UILabel>().text = data.Requests[i].RequestAmount.ToString();

                    // Collects the UIDs of owned monsters with the requested ID and stops as soon
                    // as the count reaches RequestAmount. For example, with an amount of 2 the
                    // loop ends at the second match.
                    List<uint> UIDList = new List<uint>();
                    foreach (System.Collections.Generic.KeyValuePair<uint, PlayerBaseUnit> ele in GameMain.Inst.CatchPack)
                    {
                        if (ele.Value.ID == cMonster.ID)
                        {
                            UIDList.Add(ele.Value.Ability.UID);
                            if (UIDList.Count >= data.Requests[i].RequestAmount)
                            {
                                requesttrue = true;
                                break;
                            }
                        }
                    }
                }
                else if (data.Requests[i].RequestType == 2)
                {
                    ItemData cItem = DataTableManager.GetItemData(data.Requests[i].RequestCommID);
                    _RequObjs[i].transform.Find("Icons/1").gameObject.SetActive(true);
                    _RequObjs[i].transform.Find("Icons/1").GetComponent<UISprite>().spriteName = cItem.Art2D;
                    _RequObjs[i].transform.Find("Amount").GetComponent<UILabel>().text = data.Requests[i].RequestAmount.ToString();

                    int ItemAmount = 0;
                    // Only the first pack entry whose ID matches is added before the loop stops,
                    // so ItemAmount is that entry's Amount, or 0 if none matches.
                    foreach (System.Collections.Generic.KeyValuePair<uint, ItemUnit> ele in GameMain.Inst.ItemPack)
                    {
                        if (ele.Value.ID == cItem.ID)
                        {
                            ItemAmount += ele.Value.Amount;
                            break;
                        }
                    }
                    if (ItemAmount >= data.Requests[i].RequestAmount)
                        requesttrue = true;
                }
                else if (data.Requests[i].RequestType == 3)
                {
                    // Gold and coin requests need no table lookup. They compare against the save
                    // data totals directly.
                    _RequObjs[i].transform.Find("Icons/2").gameObject.SetActive(true);
                    _RequObjs[i].transform.Find("Amount").GetComponent<UILabel>().text = data.Requests[i].RequestAmount.ToString();
                    if (GameMain.saveData.Gold >= data.Requests[i].RequestAmount)
                        requesttrue = true;
                }
                else if (data.Requests[i].RequestType == 4)
                {
                    _RequObjs[i].transform.Find("Icons/3").gameObject.SetActive(true);
                    _RequObjs[i].transform.Find("Amount").GetComponent<UILabel>().text = data.Requests[i].RequestAmount.ToString();
                    if (GameMain.saveData.Coin >= data.Requests[i].RequestAmount)
                        requesttrue = true;
                }
                else if (data.Requests[i].RequestType == 5)
                {
                    SkillData cSkill = DataTableManager.GetSkillData(data.Requests[i].RequestCommID);
                    _RequObjs[i].transform.Find("Icons/4").gameObject.SetActive(true);
                    _RequObjs[i].transform.Find("Icons/4").GetComponent<UISprite>().spriteName = cSkill.Art;
                    _RequObjs[i].transform.Find("Amount").GetComponent<UILabel>().text = data.Requests[i].RequestAmount.ToString();

                    int SkillAmount = 0;
                    // Uses the same first-match lookup as items, but over the talent pack.
                    foreach (System.Collections.Generic.KeyValuePair<uint, NatureAbilityUnit> ele in GameMain.Inst.NaturePack)
                    {
                        if (ele.Value.ID == cSkill.ID)
                        {
                            SkillAmount += ele.Value.Amount;
                            break;
                        }
                    }
                    if (SkillAmount >= data.Requests[i].RequestAmount)
                        requesttrue = true;
                }

                // One unmet request is enough to mark the slot unaffordable. Requests that are met
                // later in the loop do not set IsCommFill back to true.
                if (requesttrue == false)
                {
                    _RequObjs[i].transform.Find("Amount").GetComponent<UILabel>().color = new Color(255, 0, 0);
                    _ConfirmBtnLabel.text = DataTableManager.GetTableString(50092);
                    _ConfirmBtnBg.spriteName = "BTN_TURN2";
                    IsCommFill = false;
                }
                else
                {
                    _RequObjs[i].transform.Find("Amount").GetComponent<UILabel>().color = new Color(255, 255, 255);
                }
            }
        }
        SetBuy(_sData);
    }

    /// <summary>
    /// Sold-out takes precedence: a sold-out slot shows string 50114 whatever IsCommFill holds.
    /// Otherwise the button follows IsCommFill. SetBuy can be called again with new data to refresh
    /// only the button.
    /// </summary>
    public void SetBuy(SecretStoreSlotData data)
    {
        if (data.IsSoldOut)
        {
            _ConfirmBtnBg.spriteName = "BTN_TURN2";
            _ConfirmBtnLabel.text = DataTableManager.GetTableString(50114);
        }
        else
        {
            if (IsCommFill == false)
            {
                _ConfirmBtnBg.spriteName = "BTN_TURN2";
                _ConfirmBtnLabel.text = DataTableManager.GetTableString(50092);
            }
            else
            {
                _ConfirmBtnBg.spriteName = "BTN_TURN";
                _ConfirmBtnLabel.text = DataTableManager.GetTableString(50091);
            }
        }
    }

    /// <summary>
    /// Reads the commodity from the given slot's data but writes into this slot's description
    /// widgets. Only talent commodities (type 5) fill and open the panel; other types leave it as
    /// it was.
    /// </summary>
    public void ShowDescript(SecretStoreSlot data)
    {
        if (data._sData.SData.CommodityType == 5)
        {
            byte rare = 0;
            string strTitle = string.Empty;
            SkillData cskill = DataTableManager.GetSkillData(data._sData.SData.CommodityID);
            rare = cskill.Rare;
            strTitle = DataTableManager.GetTableString(cskill.NameID);
            DescriptContent.text = DataTableManager.GetTableString(cskill.Descripts);
            DescriptTitle.text = strTitle;

            // Title color by rarity: 1 white, 2 green, 3 blue, 4 yellow, 5 red. Any other value
            // keeps the previous color.
            if (rare == 1)
            {
                DescriptTitle.color = new Color((float)255/255, (float)255/255, (float)255/255);
            }
            else if (rare == 2) 
            {
                DescriptTitle.color = new Color((float)96/255, (float)255/255, (float)0/255);
            }
            else if (rare == 3) 
            {
                DescriptTitle.color = new Color((float)0/255, (float)0/255, (float)255/255);
            }
            else if (rare == 4) 
            {
                DescriptTitle.color = new Color((float)255/255, (float)255/255, (float)0/255);
            }
            else if (rare == 5)
            {
                DescriptTitle.color = new Color((float)255/255, (float)0/255, (float)0/255);
            }

            DescriptObj.SetActive(true);
        }
    }

    public void DisableDescript()
    {
        DescriptObj.SetActive(false);
    }
}

/// <summary>
/// Wraps one store record together with its request list. Requests always holds exactly five
/// entries, in column order 1 to 5, including empty ones with type 0.
/// </summary>
public class SecretStoreSlotData
{
    public SecretstoreData SData;
    public int Index;
    public int Count;
    public bool IsSoldOut;
    public List<SecretStoreSlotResuestData> Requests;
    public SecretStoreSlotData(SecretstoreData data)
    {
        SData = data;
        Requests = new List<SecretStoreSlotResuestData>();
        SecretStoreSlotResuestData r1 = new SecretStoreSlotResuestData();
        r1.RequestType = SData.RequestType1;
        r1.RequestCommID = SData.RequestCommID1;
        r1.RequestAmount = SData.RequestAmount1;
        Requests.Add(r1);

        SecretStoreSlotResuestData r2 = new SecretStoreSlotResuestData();
        r2.RequestType = SData.RequestType2;
        r2.RequestCommID = SData.RequestCommID2;
        r2.RequestAmount = SData.RequestAmount2;
        Requests.Add(r2);

        SecretStoreSlotResuestData r3 = new SecretStoreSlotResuestData();
        r3.RequestType = SData.RequestType3;
        r3.RequestCommID = SData.RequestCommID3;
        r3.RequestAmount = SData.RequestAmount3;
        Requests.Add(r3);

        SecretStoreSlotResuestData r4 = new SecretStoreSlotResuestData();
        r4.RequestType = SData.RequestType4;
        r4.RequestCommID = SData.RequestCommID4;
        r4.RequestAmount = SData.RequestAmount4;
        Requests.Add(r4);

        SecretStoreSlotResuestData r5 = new SecretStoreSlotResuestData();
        r5.RequestType = SData.RequestType5;
        r5.RequestCommID = SData.RequestCommID5;
        r5.RequestAmount = SData.RequestAmount5;
        Requests.Add(r5);
    }
}

/// <summary>
/// As read by SecretStoreSlot.Init, RequestType 1 is a monster, 2 an item, 3 gold, 4 coin and 5 a
/// talent, and 0 means no request. RequestCommID is ignored for gold and coin.
/// </summary>
public class SecretStoreSlotResuestData
{
    public byte RequestType;
    public uint RequestCommID;
    public uint RequestAmount;
}
