/*
 * Second step of the nature-ability flow: after UI023_AbilitySelectHero has stored a character,
 * the player picks a nature ability from GameMain.Inst.NaturePack, and that choice goes to
 * GameMain.Inst.NatureAbSelectAbBase. Open saves and runs Init, which clears the detail area,
 * fills the header, has NatureAbilityManager lay out the list under GameMain.Inst.SortAbility, and
 * replays any stored ability through ItemClick. ItemClick updates the highlight, the name and
 * description labels, and the rarity markers held in Rares. NextConfirm passes the stored
 * character and the ability's ID to UI019_EatChoseMon; Back clears the ability and returns to
 * UI023.
 */
using System.Collections.Generic;
using UnityEngine;
//==================== 類別：天性技能選擇育成對象(Ability Select To Mon) ====================//
public class UI024_AbilitySelectToMon : MonoBehaviour
{
    //==================== 本Class的Public靜態物件，可以放任何東西讓你的程式可任意使用 ====================//
    public static UI024_AbilitySelectToMon Inst;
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
    UISprite IDBtn_Bg;//屬性按鈕
    bool CurrentFilterOpenState;//目前排序菜單的開啟狀態
    UILabel AmountLabel;//角色數量說明
    UILabel NextLabelLabel;//下一步按鈕文字
    UILabel BackBtnLabel;//回上一層按鈕文字
    UILabel UnderDesLabel;//底部說明文字
    UILabel NatureSkillTitileLabel;//右側天性數量與標題

    /// <summary>
    /// Children of ChaRareObj in scene order; ItemClick shows the child at index i for rarity i +
    /// 1.
    /// </summary>
    List<GameObject> Rares = new List<GameObject>();
    /// <summary>
    /// Sort direction for ShowItem; it is flipped only when the active sort key is picked again.
    /// </summary>
    bool IsReverse;
    /// <summary>
    /// The ability highlighted on this screen; it is null after Init, and ItemClick treats that as
    /// the first selection.
    /// </summary>
    NatureAbilityUnit CurrentSelectUnit;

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
        IDBtn_Bg = transform.Find("UpPanel/SetObj/Btns/ID/Btn").GetComponent<UISprite>();
        FilterIcon = transform.Find("UpPanel/SortBtn").GetComponent<UISprite>();
        FilterArrow = transform.Find("UpPanel/SortArrow").GetComponent<UISprite>();
        AmountLabel = this.transform.Find("UpPanel/AmountLabel").GetComponent<UILabel>();
        BackBtnLabel = transform.Find("BackObj/BackLabel").GetComponent<UILabel>();
        UnderDesLabel = transform.Find("UnderObj/DesLabel").GetComponent<UILabel>();
        NextLabelLabel = transform.Find("UnderObj/BtnObj/Label").GetComponent<UILabel>();
        NatureSkillTitileLabel = transform.Find("NatureSkillTitileLabel").GetComponent<UILabel>();

        // The rarity markers are collected once here; Init hides them all and ItemClick shows one
        // at a time.
        Transform ChaRares = this.transform.Find("ChaRareObj");
        for (int i = 0; i < ChaRares.childCount; i++)
        {
            Rares.Add(ChaRares.GetChild(i).gameObject);
        }
        //預設該視窗為關閉
        this.gameObject.SetActive(false);
    }
    // 開啟視窗
    public void Open()
    {
        //儲存當前狀態
        GameMain.Inst.Save();
        //開啟時先初始化
        Init();
        //打開UI面板
        this.gameObject.SetActive(true);
        //視窗動畫
        UI000_Common.Inst.OpenAlphaMask(0.3f, 1, null);

        //新手教學
        if (UI030_NewLession.Inst != null && !GameMain.saveData.NewTeachIsOvered_9_1)
        {
            // Tutorial step "9_1" runs only while the save marks it unfinished.
            UI030_NewLession.Inst.Open("9_1");
        }
    }

    // 初始化
    void Init()
    {
        IsReverse = false;
        // The detail texts and all rarity markers start empty, so nothing shows until an ability
        // is clicked or restored.
        NatureSkillTitileLabel.text = string.Empty;
        UnderDesLabel.text = string.Empty;
        CurrentSelectUnit = null;
        FilterArrow.spriteName = "btn_filter_up";
        for (int i = 0; i < Rares.Count; i++){
            Rares[i].SetActive(false);
        }
        //Label 翻譯
        CoinLabel.text = GameMain.saveData.Coin.ToString();
        GoldLabel.text = GameMain.saveData.Gold.ToString();
        TitleLabel.text = DataTableManager.GetTableString((uint)LocalLabelID.UI011_NomalSkillSelect);
        PlayerLevel.text = GameMain.saveData.Level.ToString();
        HeartLabel.text = GameMain.saveData.Hp.ToString();
        HeartMaxLabel.text = "/" + 10.ToString();
        MoveMaxLabel.text = "/" + GameMain.saveData.EnergyLimitValue.ToString();
        NextLabelLabel.text = DataTableManager.GetTableString((uint)LocalLabelID.NextStep);
        BackBtnLabel.text = DataTableManager.GetTableString((uint)LocalLabelID.Back);
        // Shows the owned ability count over a fixed 200, e.g. 12 abilities gives "12 / 200".
        AmountLabel.text    = GameMain.Inst.NaturePack.Count + " / " + 200.ToString();
        //Sort
        if (GameMain.Inst.SortAbility == SortItem.UR)
            FilterIcon.spriteName = "icons_filter_rarity";
        else if (GameMain.Inst.SortAbility == SortItem.ID)
            FilterIcon.spriteName = "No2";
        //排序載入
        NatureAbilityManager.Inst.ShowItem(GameMain.Inst.NaturePack, GameMain.Inst.SortAbility, IsReverse);
        //載入之後，把點擊事件都綁定到自己這裡的連鎖方法
        NatureAbilityManager.Inst.AddEventCallbacks(new NatureAbilityManager.OnItemClick(ItemClick), new NatureAbilityManager.OnItemPress(ItemPress), new NatureAbilityManager.OnItemRelease(ItemRelease));
        //點選前次天性
        if (GameMain.Inst.NatureAbSelectAbBase != null)
        {
            // Restores the earlier pick once the list exists, so its highlight, labels and rarity
            // marker come back.
            ItemClick(GameMain.Inst.NatureAbSelectAbBase);
        }
    }

    /// <summary>
    /// Handles a click on an ability. When nothing is selected yet on this screen, the unit becomes
    /// the selection: it is highlighted, its name and description are read from the table, and it
    /// is stored for NextConfirm. Clicking the current selection again returns with no change. A
    /// different unit takes over after the old highlight is removed.
    /// </summary>
    private void ItemClick(NatureAbilityUnit IU)
    {
        SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
        if (GameMain.Inst.NatureAbSelectAbBase != null){
            NatureAbilityManager.Inst.SetHilight(GameMain.Inst.NatureAbSelectAbBase.Uid);
        }
        if (CurrentSelectUnit == null)
        {
            CurrentSelectUnit = IU;
            NatureAbilityManager.Inst.SetHilight(IU.Uid);
            NatureSkillTitileLabel.text = DataTableManager.GetTableString((uint)IU.SData.NameID);
            UnderDesLabel.text = DataTableManager.GetTableString((uint)IU.SData.Descripts);
            //進行資料傳遞
            GameMain.Inst.NatureAbSelectAbBase = IU;
            // Shows only the marker whose position matches the rarity, e.g. Rare 3 lights
            // Rares[2]; a rarity of 0, or one above the marker count, leaves all markers hidden.
            for (int i = 0; i < Rares.Count; i++)
            {
                if (i + 1 == IU.Rare)
                {
                    Rares[i].SetActive(true);
                }
                else
                {
                    Rares[i].SetActive(false);
                }
            }
            return;
        }
        else
        {
            // Sameness is decided by Uid, so a repeat click on the same ability skips the label
            // and marker updates.
            if (CurrentSelectUnit.Uid == IU.Uid)
            {
                return;
            }
            else
            {
                // Same steps as the first-selection branch, taken after the previous highlight is
                // removed.
                NatureAbilityManager.Inst.SetHilightDisable(CurrentSelectUnit.Uid);
                CurrentSelectUnit = IU;
                NatureAbilityManager.Inst.SetHilight(IU.Uid);
                NatureSkillTitileLabel.text = DataTableManager.GetTableString((uint)IU.SData.NameID);
                GameMain.Inst.NatureAbSelectAbBase = IU;
                UnderDesLabel.text = DataTableManager.GetTableString((uint)IU.SData.Descripts);
                for (int j = 0; j < Rares.Count; j++)
                {
                    if (j + 1 == IU.Rare)
                    {
                        Rares[j].SetActive(true);
                    }
                    else
                    {
                        Rares[j].SetActive(false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// There is no press or release behaviour; these methods only fill the callback slots.
    /// </summary>
    private void ItemPress(NatureAbilityUnit IU)
    {
    }
    private void ItemRelease(NatureAbilityUnit IU)
    {
    }

    //點按下回上一頁觸發
    public void Back()
    {
        SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
        UI000_Common.Inst.CloseAbilitySelectPanel();
        // Only the ability choice is dropped; the character stored by UI023 stays in
        // NatureAbSelectMonBase.
        GameMain.Inst.NatureAbSelectAbBase = null;
        this.gameObject.SetActive(false);
        GameMain.Inst.ShowUI(UIMember.UI023_AbilitySelectHero);
    }
    //打開排序設定
    public void OpenSort(TweenPosition tween)
    {
        SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
        // Same toggle as in UI023, but with two keys: both buttons are reset to BTN_TURN2, the
        // active one is set to BTN_TURN, and the menu slides out or back according to
        // CurrentFilterOpenState.
        tween.enabled = true;
        URBtn_Bg.spriteName = "BTN_TURN2";
        IDBtn_Bg.spriteName = "BTN_TURN2";
        //排序類型
        if (GameMain.Inst.SortAbility == SortItem.UR)
        {
            FilterIcon.spriteName = "icons_filter_rarity";
            URBtn_Bg.spriteName = "BTN_TURN";
        }
        else if (GameMain.Inst.SortAbility == SortItem.ID)
        {
            FilterIcon.spriteName = "No2";
            IDBtn_Bg.spriteName = "BTN_TURN";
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
        //狀態紀錄
        CurrentFilterOpenState = !CurrentFilterOpenState;
    }

    /// <summary>
    /// Applies "UR" or "ID". Picking the active key again flips IsReverse, and picking the other
    /// key resets it to false; with UR active, picking UR sets it to true and then picking ID sets
    /// it to false. The list is then redrawn, the callbacks are registered again, and OpenSort
    /// closes the open menu.
    /// </summary>
    public void FilterSelect(TweenPosition tween, string name)
    {
        SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
        if (name == "UR")
        {
            if (GameMain.Inst.SortAbility == SortItem.UR)
            {
                IsReverse = !IsReverse;
            }
            else
            {
                IsReverse = false;
            }
            GameMain.Inst.SortAbility = SortItem.UR;
            FilterIcon.spriteName = "icons_filter_rarity";
        }
        else if (name == "ID")
        {
            if (GameMain.Inst.SortAbility == SortItem.ID)
            {
                IsReverse = !IsReverse;
            }
            else
            {
                IsReverse = false;
            }
            GameMain.Inst.SortAbility = SortItem.ID;
            FilterIcon.spriteName = "No2";
        }
        NatureAbilityManager.Inst.ShowItem(GameMain.Inst.NaturePack, GameMain.Inst.SortAbility, IsReverse);
        //載入之後，把點擊事件都綁定到自己這裡的連鎖方法
        NatureAbilityManager.Inst.AddEventCallbacks(new NatureAbilityManager.OnItemClick(ItemClick), new NatureAbilityManager.OnItemPress(ItemPress), new NatureAbilityManager.OnItemRelease(ItemRelease));
        OpenSort(tween);
    }

    public void NextConfirm()
    {
        // A stored ability is required; otherwise the Tip021 message is shown and this screen
        // stays open.
        if (GameMain.Inst.NatureAbSelectAbBase == null)
        {
            UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString((uint)LocalLabelID.Tip021), null);
        }
        else
        {
            SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
            UI000_Common.Inst.CloseAbilitySelectPanel();
            this.gameObject.SetActive(false);
            // Sets UI009_MemberDetials as the source state before UI019 opens.
            GameMain.Inst.MonSelectNatureFromState = MonSelectNatureSkillFrom.UI009_MemberDetials;
            // Combines the results of both steps: the character chosen in UI023 and the ID of the
            // ability chosen here.
            UI019_EatChoseMon.Inst.Open(GameMain.Inst.NatureAbSelectMonBase, GameMain.Inst.NatureAbSelectAbBase.ID);
        }

    }

    /// <summary>
    /// Keeps the energy value and its recovery timer current on every physics step while the panel
    /// is active.
    /// </summary>
    void FixedUpdate()
    {
        MoveLabel.text = GameMain.saveData.Energy.ToString();
        EnergyRcTimeLabel.text = GameMain.Inst.funcGetRecoverEnergyTimerString();
    }
}
