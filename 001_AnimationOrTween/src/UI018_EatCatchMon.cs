/*
 * Shows the monsters in GameMain.Inst.CatchPack so the player can pick one and pass it to
 * UI012_EatMain.ToRetrive, re-sort the list, or spend 150 gold to raise the catch-pack limit.
 * Awake caches every label and sprite from fixed child paths and then hides the panel, so it only
 * appears through Open. Open saves, records this panel in MonDetailFromState and runs Init, which
 * refreshes the header, clears the selection and reverse flag, and has MonItemManager rebuild the
 * list with ItemClick, ItemPress and ItemRelease as callbacks. The sort key lives in
 * GameMain.Inst.MonsterSortItem, while IsReverse and CurrentFilterOpenState belong to this panel.
 */
using UnityEngine;
using System;

public class UI018_EatCatchMon : MonoBehaviour
{
    public static UI018_EatCatchMon Inst;
    UILabel CoinLabel;
    UILabel GoldLabel;
    UILabel TitleLabel;

    UILabel PlayerLevel;
    UILabel HeartLabel;
    UILabel HeartMaxLabel;
    UILabel MoveLabel;
    UILabel MoveMaxLabel;
    UILabel EnergyRcTimeLabel;

    UISprite FilterArrow;
    UISprite FilterIcon;
    UISprite URBtn_Bg;
    UISprite AttriBtn_Bg;
    UISprite LvBtn_Bg;
    UISprite NoBtn_Bg;
    bool CurrentFilterOpenState = false;//false Is close and ture is open
    UILabel AmountLabel;
    UILabel OkkLabelLabel;
    UILabel BackBtnLabel;

    /// <summary>
    /// The highlighted monster: null until ItemClick sets it, cleared again by every Init, and
    /// required by OKPress.
    /// </summary>
    PlayerBaseUnit CurrentCatchMon = null;
    GameObject OKBtn;
    void Awake()
    {
        Inst = this;
        CoinLabel = transform.Find("UpPanel/CoinLabel").GetComponent<UILabel>();
        GoldLabel = transform.Find("UpPanel/GoldLabel").GetComponent<UILabel>();
        TitleLabel = transform.Find("UpPanel/TitleLabel").GetComponent<UILabel>();
        PlayerLevel = transform.Find("UpPanel/PlayerLvLabel").GetComponent<UILabel>();
        HeartLabel = transform.Find("UpPanel/HeartLabel").GetComponent<UILabel>();
        HeartMaxLabel = transform.Find("UpPanel/HeartMaxLabel").GetComponent<UILabel>();
        MoveLabel = transform.Find("UpPanel/MoveLabel").GetComponent<UILabel>();
        MoveMaxLabel = transform.Find("UpPanel/MoveMaxLabel").GetComponent<UILabel>();
        EnergyRcTimeLabel = transform.Find("UpPanel/EnergyRcTimeLabel").GetComponent<UILabel>();

        URBtn_Bg = transform.Find("UpPanel/SetObj/Btns/UR/Btn").GetComponent<UISprite>();
        AttriBtn_Bg = transform.Find("UpPanel/SetObj/Btns/Attri/Btn").GetComponent<UISprite>();
        LvBtn_Bg = transform.Find("UpPanel/SetObj/Btns/Lv/Btn").GetComponent<UISprite>();
        NoBtn_Bg = transform.Find("UpPanel/SetObj/Btns/No/Btn").GetComponent<UISprite>();
        FilterIcon = transform.Find("UpPanel/SortBtn").GetComponent<UISprite>();
        FilterArrow = transform.Find("UpPanel/SortArrow").GetComponent<UISprite>();

        AmountLabel = transform.Find("UpPanel/AmountLabel").GetComponent<UILabel>();
        OkkLabelLabel = transform.Find("okBtn/okkLabel").GetComponent<UILabel>();
        BackBtnLabel = transform.Find("BackObj/BackLabel").GetComponent<UILabel>();
        // Each Find path must match the prefab hierarchy, or GetComponent is called on null and
        // throws. The panel is hidden after caching, so only Open shows it.
        gameObject.SetActive(false);
    }

    public void Open()
    {
        GameMain.Inst.Save();
        GameMain.Inst.MonDetailFromState = MonDetailFrom.UI018_EatCatchMon;
        // Init runs before SetActive, so the first visible frame already shows current data.
        Init();
        gameObject.SetActive(true);
        UI000_Common.Inst.OpenAlphaMask(0.3f, 1, null);
    }
    void Init()
    {
        CoinLabel.text = GameMain.saveData.Coin.ToString();
        GoldLabel.text = GameMain.saveData.Gold.ToString();
        TitleLabel.text = DataTableManager.GetTableString(50044);
        PlayerLevel.text = GameMain.saveData.Level.ToString();
        HeartLabel.text = GameMain.saveData.Hp.ToString();
        // The heart maximum is the fixed value 10, not a value read from save data.
        HeartMaxLabel.text = "/" + 10.ToString();
        MoveMaxLabel.text = "/" + GameMain.saveData.EnergyLimitValue.ToString();
        OkkLabelLabel.text = DataTableManager.GetTableString(50063);
        BackBtnLabel.text = DataTableManager.GetTableString(50027);
        // Count against limit, e.g. 12 caught with a limit of 50 shows "12 / 50".
        AmountLabel.text = GameMain.Inst.CatchPack.Count + " / " + GameMain.Inst.GetCatchMonsterPeckLimit().ToString();

        // Each Init starts in ascending order with the arrow up, matching the false passed to
        // ShowItem below. If MonsterSortItem matches no branch, the sort icon keeps its previous
        // sprite.
        IsReverse = false;
        CurrentCatchMon = null;
        FilterArrow.spriteName = "btn_filter_up";
        if (GameMain.Inst.MonsterSortItem == SortItem.Lv)
        {
            FilterIcon.spriteName = "icons_filter_lv";
        }
        else if (GameMain.Inst.MonsterSortItem == SortItem.UR)
        {
            FilterIcon.spriteName = "icons_filter_rarity";
        }
        else if (GameMain.Inst.MonsterSortItem == SortItem.Attribute)
        {
            FilterIcon.spriteName = "icons_filter_attributes";
        }
        else if(GameMain.Inst.MonsterSortItem == SortItem.ID)
        {
            FilterIcon.spriteName = "No2";
        } 

        MonItemManager.Inst.ShowItem(GameMain.Inst.CatchPack, GameMain.Inst.MonsterSortItem, false, MonItemSlotType.Normal);
        // Callbacks are registered again after each rebuild, here and in FilterSelect.
        MonItemManager.Inst.AddEventCallbacks(ItemClick, ItemPress, ItemRelease);
        // The tutorial step opens on every Init until the save flag is set, and only if the
        // tutorial panel exists.
        if (UI030_NewLession.Inst != null && !GameMain.saveData.NewTeachIsOvered_7_5)
        {
            UI030_NewLession.Inst.Open("7_5");
        }
    }
    /// <summary>
    /// Items with ID 0 are ignored. The old highlight is cleared only when a different UID is
    /// clicked, so clicking the selected monster again leaves it highlighted.
    /// </summary>
    void ItemClick(PlayerBaseUnit IU)
    {
        if (IU.ID == 0)
        {
            return;
        }
        SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
        if(CurrentCatchMon!=null && CurrentCatchMon.Ability.UID != IU.Ability.UID)
        {
            MonItemManager.Inst.SetHilightDisable(CurrentCatchMon.Ability.UID);
        }
        CurrentCatchMon = IU;
        MonItemManager.Inst.SetHilight(IU.Ability.UID);
    } 

    void ItemPress(PlayerBaseUnit Pb)
    {
        UI008_MemberInfo.Inst.Open(Pb);
    }

    /// <summary>
    /// Release does nothing; it only fills the third callback slot.
    /// </summary>
    void ItemRelease(PlayerBaseUnit Pb)
    { 
    }

    public void OKPress()
    {
        // The checks run in order: nothing selected, player pack full, item pack full. The first
        // failure shows its message and stops the handoff.
        if (CurrentCatchMon == null)
        {
            UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(50109), null);
            return;
        }
        if (GameMain.Inst.CheckPlayerPackFull())
        {
            UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(50096), null);
            return;
        }
        if (GameMain.Inst.CheckItemPackFull())
        { 
            UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(50130), null); 
            return;
        }
        // The panel is hidden and the monster panel closed before control passes to UI012_EatMain
        // with the chosen monster.
        gameObject.SetActive(false);
        SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
        UI000_Common.Inst.CloseMonPanel(); 
        UI012_EatMain.Inst.ToRetrive(CurrentCatchMon);  
    }

    public void Back()
    {
        SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
        // Back leaves CurrentCatchMon set; the next Init clears it.
        UI000_Common.Inst.CloseMonPanel();  
        GameMain.Inst.ShowUI(UIMember.UI012_EatMain);
    } 

    /// <summary>
    /// Toggles the sort dropdown. All four backgrounds are reset to BTN_TURN2, and only the current
    /// key gets BTN_TURN. A closed list plays the tween forward with the arrow down, an open one
    /// plays it in reverse. Example: the first call opens it, the second closes it.
    /// </summary>
    public void OpenSort(TweenPosition tween)
    {
        SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
        tween.enabled = true;
        URBtn_Bg.spriteName = "BTN_TURN2";
        AttriBtn_Bg.spriteName = "BTN_TURN2";
        LvBtn_Bg.spriteName = "BTN_TURN2";
        NoBtn_Bg.spriteName = "BTN_TURN2";
        if (GameMain.Inst.MonsterSortItem == SortItem.UR)
        {
            FilterIcon.spriteName = "icons_filter_rarity";
            URBtn_Bg.spriteName = "BTN_TURN";
        }
        else if (GameMain.Inst.MonsterSortItem == SortItem.Attribute)
        {
            FilterIcon.spriteName = "icons_filter_attributes";
            AttriBtn_Bg.spriteName = "BTN_TURN";
        }
        else if (GameMain.Inst.MonsterSortItem == SortItem.Lv)
        {
            FilterIcon.spriteName = "icons_filter_lv";
            LvBtn_Bg.spriteName = "BTN_TURN";
        }
        else if (GameMain.Inst.MonsterSortItem == SortItem.ID)
        {
            FilterIcon.spriteName = "No2";
            NoBtn_Bg.spriteName = "BTN_TURN";
        }
        if (CurrentFilterOpenState == false)
        {
            FilterArrow.spriteName = "btn_filter_down";
            tween.PlayForward();
        }
        else
        {
            FilterArrow.spriteName = "btn_filter_up";
            tween.PlayReverse();

        }
        CurrentFilterOpenState = !CurrentFilterOpenState;
    }
    /// <summary>
    /// Passed to ShowItem as the reverse flag. Picking the current key again flips it; picking a
    /// new key resets it to false.
    /// </summary>
    bool IsReverse = false;
    /// <summary>
    /// name must be "Lv", "UR", "Attri" or "No". Example: sorted by Lv, tapping Lv makes IsReverse
    /// true, then tapping UR sets it back to false. Any other name changes nothing but still
    /// rebuilds the list.
    /// </summary>
    public void FilterSelect(TweenPosition tween, string name)
    {
        SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
        if (name == "Lv")
        {
            if (GameMain.Inst.MonsterSortItem == SortItem.Lv)
            {
                IsReverse = !IsReverse;
            }
            else
            {
                IsReverse = false;
            }
            GameMain.Inst.MonsterSortItem = SortItem.Lv;
            FilterIcon.spriteName = "icons_filter_lv";
        }
        else if (name == "UR")
        {
            if (GameMain.Inst.MonsterSortItem == SortItem.UR)
            {
                IsReverse = !IsReverse;
            }
            else
            {
                IsReverse = false;
            }
            GameMain.Inst.MonsterSortItem = SortItem.UR;
            FilterIcon.spriteName = "icons_filter_rarity";
        }
        else if (name == "Attri")
        {
            if (GameMain.Inst.MonsterSortItem == SortItem.Attribute)
            {
                IsReverse = !IsReverse;
            }
            else
            {
                IsReverse = false;
            }
            GameMain.Inst.MonsterSortItem = SortItem.Attribute;
            FilterIcon.spriteName = "icons_filter_attributes";
        }
        else if(name == "No")
        {
            if (GameMain.Inst.MonsterSortItem == SortItem.ID)
            {
                IsReverse = !IsReverse;
            }
            else
            {
                IsReverse = false;
            }
            GameMain.Inst.MonsterSortItem = SortItem.ID;
            FilterIcon.spriteName = "No2";
        }

        MonItemManager.Inst.ShowItem(GameMain.Inst.CatchPack, GameMain.Inst.MonsterSortItem, IsReverse, MonItemSlotType.Normal);
        MonItemManager.Inst.AddEventCallbacks(ItemClick, ItemPress, ItemRelease);
        // Since a choice is made from the open list, this OpenSort call flips the state and closes
        // the list again.
        OpenSort(tween);
    }

    /// <summary>
    /// Energy and its recovery timer change over time, so they are refreshed every physics step
    /// while the panel is active, not in Init.
    /// </summary>
    void FixedUpdate()
    {
        MoveLabel.text = GameMain.saveData.Energy.ToString();
        EnergyRcTimeLabel.text = GameMain.Inst.funcGetRecoverEnergyTimerString();
    } 

    public void PlusPeckClick()
    {
        // The gold check comes before the cap of 300, so a player short of gold sees the gold
        // message even at the cap.
        if (GameMain.saveData.Gold < 150)
        {
            UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(50103), null);
        }
        else
        {
            if (GameMain.Inst.GetCatchMonsterPeckLimit() >= 300)
            {
                UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(50566), null);
                return;
            }
            // {#a} gets the current limit and {#b} that limit plus 10, e.g. 50 and 60.
            string ConStr = DataTableManager.GetTableString(50558);
            ConStr = ConStr.Replace("{#a}", GameMain.Inst.GetCatchMonsterPeckLimit().ToString());
            ConStr = ConStr.Replace("{#b}", (GameMain.Inst.GetCatchMonsterPeckLimit() + 10).ToString());

            UI000_Common.Inst.ShowQuesConfirmDialog(ConStr, PlusPeckClickYes, null);
        }
    }
    /// <summary>
    /// Runs only on confirmation. Init redraws gold and the amount label, but it also clears the
    /// selection and reverse order before the save.
    /// </summary>
    void PlusPeckClickYes()
    {
        GameMain.saveData.Gold -= 150;
        GameMain.saveData.PeckLimitUpCount_CatchMon += 1;
        Init();
        GameMain.Inst.Save();
    }
}
