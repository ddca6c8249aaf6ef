/*
 * Drives the first step of a nature-ability flow: the player picks one of their characters from
 * GameMain.Inst.PlayerPack, and the choice is stored in GameMain.Inst.NatureAbSelectMonBase for
 * the next screen, UI024_AbilitySelectToMon, to read. Open saves, then runs Init to fill the
 * header labels and have MonItemManager lay out the list, and then shows the panel; Init also
 * re-selects any previously stored character. The list's click events come back to ItemClick,
 * which moves the highlight and updates the shared selection. The sort menu (OpenSort,
 * FilterSelect) rebuilds the list under the key held in GameMain.Inst.MonsterSortItem. Back clears
 * the selection and returns to the local camp after a short delay.
 */
using System;
using UnityEngine;
//==================== 類別：運動技能主角選擇(Ability Select Hero) ====================//
public class UI023_AbilitySelectHero : MonoBehaviour
{
    //==================== 本Class的Public靜態物件，可以放任何東西讓你的程式可任意使用 ====================//
    public static UI023_AbilitySelectHero Inst;
    //==================== 這裡放著我等一下會用到的物件 ====================//

    UILabel CoinLabel;//錢(Coin)量的文字
    UILabel GoldLabel;//金幣(Coin)量的文字
    UILabel TitleLabel;//每次開啟個別UI時宣告目前所在的UI名稱
    UILabel PlayerLevel;//玩家Level文字
    UILabel HeartLabel;//玩家HP文字
    UILabel HeartMaxLabel;//玩家HP上限文字
    UILabel MoveLabel;//玩家Move文字
    UILabel MoveMaxLabel;//玩家Move上限文字
    UILabel EnergyRcTimeLabel;//Move回復時間
    UISprite FilterArrow;//排序箭頭
    UISprite FilterIcon;//排序Icon
    UISprite URBtn_Bg;//UR按鈕
    UISprite AttriBtn_Bg;//屬性按鈕
    UISprite LvBtn_Bg;//等級按鈕
    UISprite NoBtn_Bg;//圖鑑按鈕
    /// <summary>
    /// Flipped by every OpenSort call, so it tracks whether the next call slides the menu out or
    /// back; Init does not reset it.
    /// </summary>
    bool CurrentFilterOpenState;//目前排序菜單的開啟狀態
    UILabel AmountLabel;//角色數量說明
    UILabel NextLabelLabel;//下一步按鈕文字
    UILabel BackBtnLabel;//回上一層按鈕文字
    UILabel UnderDesLabel;//底部說明文字
    //Local
    PlayerBaseUnit CurrentSelectUnit;
    /// <summary>
    /// Sort direction passed to ShowItem; Init sets it to false, and FilterSelect flips it only
    /// when the already-active key is picked again.
    /// </summary>
    bool IsReverse;//是否反轉
    //==================== 這裡放著這個這個情境可以做的事(靜態請參考API) ====================//
    // Awake函式
    void Awake()
    {
        //資源分配
        //本Class的Public靜態物件放進這個自己的實體
        Inst = this;
        //連結目前UI的文字物件
        CoinLabel = this.transform.Find("UpPanel/CoinLabel").GetComponent<UILabel>();
        GoldLabel = this.transform.Find("UpPanel/GoldLabel").GetComponent<UILabel>();
        TitleLabel = this.transform.Find("UpPanel/TitleLabel").GetComponent<UILabel>();
        PlayerLevel = this.transform.Find("UpPanel/PlayerLvLabel").GetComponent<UILabel>();
        HeartLabel = this.transform.Find("UpPanel/HeartLabel").GetComponent<UILabel>();
        HeartMaxLabel = this.transform.Find("UpPanel/HeartMaxLabel").GetComponent<UILabel>();
        MoveLabel = this.transform.Find("UpPanel/MoveLabel").GetComponent<UILabel>();
        MoveMaxLabel = this.transform.Find("UpPanel/MoveMaxLabel").GetComponent<UILabel>();
        EnergyRcTimeLabel = this.transform.Find("UpPanel/EnergyRcTimeLabel").GetComponent<UILabel>();
        URBtn_Bg = transform.Find("UpPanel/SetObj/Btns/UR/Btn").GetComponent<UISprite>();
        AttriBtn_Bg = transform.Find("UpPanel/SetObj/Btns/Attri/Btn").GetComponent<UISprite>();
        LvBtn_Bg = transform.Find("UpPanel/SetObj/Btns/Lv/Btn").GetComponent<UISprite>();
        NoBtn_Bg = transform.Find("UpPanel/SetObj/Btns/No/Btn").GetComponent<UISprite>();
        FilterIcon = transform.Find("UpPanel/SortBtn").GetComponent<UISprite>();
        FilterArrow = transform.Find("UpPanel/SortArrow").GetComponent<UISprite>();
        AmountLabel = this.transform.Find("UpPanel/AmountLabel").GetComponent<UILabel>();
        BackBtnLabel = transform.Find("BackObj/BackLabel").GetComponent<UILabel>();
        UnderDesLabel = transform.Find("UnderObj/DesLabel").GetComponent<UILabel>();
        NextLabelLabel = transform.Find("UnderObj/BtnObj/Label").GetComponent<UILabel>();

        //預設該視窗為關閉
        this.gameObject.SetActive(false);
    }
    // 開啟視窗
    public void Open()
    {
        //儲存當前狀態
        GameMain.Inst.Save();
        // Records this screen as the origin in the shared MonDetailFromState before the panel is
        // built and shown.
        GameMain.Inst.MonDetailFromState = MonDetailFrom.UI023_AbilitySelectHero;
        //開啟時先初始化
        Init();
        //打開UI面板
        this.gameObject.SetActive(true);
        //視窗動畫
        UI000_Common.Inst.OpenAlphaMask(0.3f, 1, null);

        //新手教學
        if (UI030_NewLession.Inst != null && !GameMain.saveData.NewTeachIsOvered_9)
        {
            // Starts tutorial step "9" only while the tutorial UI exists and the save marks that
            // step unfinished.
            UI030_NewLession.Inst.Open("9");
        }
    }

    // 初始化
    void Init()
    {
        // Selection and sort direction start fresh on every open; the previous pick is restored at
        // the end of Init from GameMain, not from this field.
        IsReverse = false;
        CurrentSelectUnit = null;
        FilterArrow.spriteName = "btn_filter_up";
        //Label 翻譯
        CoinLabel.text = GameMain.saveData.Coin.ToString();
        GoldLabel.text = GameMain.saveData.Gold.ToString();
        TitleLabel.text = DataTableManager.GetTableString((uint)LocalLabelID.UI011_NomalSkillSelect);
        PlayerLevel.text = GameMain.saveData.Level.ToString();
        HeartLabel.text = GameMain.saveData.Hp.ToString();
        // The HP maximum is written as a fixed 10 here, not read from the save.
        HeartMaxLabel.text = "/" + 10.ToString();
        MoveMaxLabel.text = "/" + GameMain.saveData.EnergyLimitValue.ToString();
        NextLabelLabel.text = DataTableManager.GetTableString((uint)LocalLabelID.NextStep);
        BackBtnLabel.text = DataTableManager.GetTableString((uint)LocalLabelID.Back);
        UnderDesLabel.text = DataTableManager.GetTableString((uint)LocalLabelID.Tip022);
        // Shows the owned count against a fixed 127, e.g. 45 characters gives "45 / 127".
        AmountLabel.text = GameMain.Inst.PlayerPack.Count + " / " + 127.ToString();
        //Sort
        if (GameMain.Inst.MonsterSortItem == SortItem.Lv)
            FilterIcon.spriteName = "icons_filter_lv";
        else if (GameMain.Inst.MonsterSortItem == SortItem.UR)
            FilterIcon.spriteName = "icons_filter_rarity";
        else if (GameMain.Inst.MonsterSortItem == SortItem.Attribute)
            FilterIcon.spriteName = "icons_filter_attributes";
        //排序載入
        MonItemManager.Inst.ShowItem(GameMain.Inst.PlayerPack, GameMain.Inst.MonsterSortItem, false, MonItemSlotType.Normal);
        //載入之後，把點擊事件都綁定到自己這裡的連鎖方法
        MonItemManager.Inst.AddEventCallbacks(new MonItemManager.OnItemClick(ItemClick), new MonItemManager.OnItemPress(ItemPress), new MonItemManager.OnItemRelease(ItemRelease));
        //點選前次角色
        if (GameMain.Inst.NatureAbSelectMonBase != null)
        {
            // Replays the stored choice through ItemClick after the list is built, so its
            // highlight and CurrentSelectUnit come back; this also plays the click sound.
            ItemClick(GameMain.Inst.NatureAbSelectMonBase);
        }
    }

    /// <summary>
    /// Handles a click on a list item. It clears the highlight of both the local selection and the
    /// shared one, because after Init the local one is null while the shared one may still be set.
    /// It then highlights the new unit and writes it to NatureAbSelectMonBase, which OKPress checks
    /// and UI024 later passes to UI019. Clicking the selected unit again just re-highlights it.
    /// </summary>
    private void ItemClick(PlayerBaseUnit IU)
    {
        SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
        if (CurrentSelectUnit != null)
        {
            MonItemManager.Inst.SetHilightDisable(CurrentSelectUnit.Ability.UID);
        }
        if (GameMain.Inst.NatureAbSelectMonBase != null)
        {
            MonItemManager.Inst.SetHilightDisable(GameMain.Inst.NatureAbSelectMonBase.Ability.UID);
        }
        CurrentSelectUnit = IU;
        MonItemManager.Inst.SetHilight(IU.Ability.UID);
        //進行資料傳遞
        GameMain.Inst.NatureAbSelectMonBase = IU;
    }
    /// <summary>
    /// Press and release do nothing here; they exist so that all three callbacks can be registered.
    /// </summary>
    private void ItemPress(PlayerBaseUnit Pb)
    {

    }
    private void ItemRelease(PlayerBaseUnit Pb)
    {

    }

    //下一步
    public void OKPress()
    {
        // If no character has been chosen, the step stops and the Tip020 message is shown in a
        // confirm dialog.
        if (GameMain.Inst.NatureAbSelectMonBase == null)
        {
            UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString((uint)LocalLabelID.Tip020),null);
            return;
        }
        //視窗動畫
        SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
        UI000_Common.Inst.OpenAlphaMask(0.3f, 1, null);
        this.gameObject.SetActive(false);
        // Closes the common character panel through UI000_Common before UI024 is shown.
        UI000_Common.Inst.CloseMonPanel();
        GameMain.Inst.ShowUI(UIMember.UI024_AbilitySelectToMon);
    }


	//點按下回上一頁觸發
	public void Back()
	{
        SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
		UI000_Common.Inst.CloseMonPanel();
		this.gameObject.SetActive(false);
        UI000_Common.Inst.ShowTipLoading(true);
        // The character choice is dropped on the way back, so the next open of this screen starts
        // with nothing selected.
        GameMain.Inst.NatureAbSelectMonBase = null;
        // The loading tip stays up while OpenLocalCamp waits for its 0.5 second delay.
        CorutineInstance.Inst.TimeWaitEventStart(null, 0.5f, OpenLocalCamp);
	}

    void OpenLocalCamp(){
        // Points the local area at the town map ID before the camp UI is shown.
        GameMain.Inst.LocalAreaID = GameMain.Inst.TOWN_MAP_ID;
        this.gameObject.SetActive(false);
        GameMain.Inst.ShowUI(UIMember.UI014_LocalCamp);
    }

    //打開排序設定
    public void OpenSort(TweenPosition tween)
    {
        SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
        // The tween is enabled here so that it can run in either direction below.
        tween.enabled = true;
        // All four key buttons are first reset to the unselected sprite, and then only the active
        // key's button gets BTN_TURN; a sort key outside these four leaves every button
        // unselected.
        URBtn_Bg.spriteName = "BTN_TURN2";
        AttriBtn_Bg.spriteName = "BTN_TURN2";
        LvBtn_Bg.spriteName = "BTN_TURN2";
        NoBtn_Bg.spriteName = "BTN_TURN2";
        //排序類型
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

        // A closed menu slides out with the arrow pointing down, and an open one slides back with
        // the arrow pointing up.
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
        //狀態紀錄
        CurrentFilterOpenState = !CurrentFilterOpenState;
    }
    /// <summary>
    /// Applies a sort choice named by the button: "Lv", "UR", "Attri" or "No". Picking the active
    /// key again flips IsReverse; with Lv active, picking Lv sets it to true, and picking UR next
    /// resets it to false. Any other name changes nothing but still redraws the list. After the
    /// redraw, the callbacks are registered again, as in Init, and OpenSort is called, which slides
    /// the open menu closed.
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
        else if (name == "No")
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
        MonItemManager.Inst.ShowItem(GameMain.Inst.PlayerPack, GameMain.Inst.MonsterSortItem, IsReverse, MonItemSlotType.Normal);
        //載入之後，把點擊事件都綁定到自己這裡的連鎖方法
        MonItemManager.Inst.AddEventCallbacks(new MonItemManager.OnItemClick(ItemClick), new MonItemManager.OnItemPress(ItemPress), new MonItemManager.OnItemRelease(ItemRelease));
        OpenSort(tween);
    }
    /// <summary>
    /// Refreshes the energy value and its recovery timer on every physics step while the panel is
    /// active.
    /// </summary>
    void FixedUpdate()
    {
        MoveLabel.text = GameMain.saveData.Energy.ToString();
        EnergyRcTimeLabel.text = GameMain.Inst.funcGetRecoverEnergyTimerString();
    }
}
