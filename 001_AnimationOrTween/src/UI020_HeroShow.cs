/*
 * Shows the player's monster collection under a header of save-data stats, with a menu for
 * choosing the sort order. Open saves first, records this panel in MonDetailFromState, and then
 * fills the labels and builds the list through Init. It may also start tutorial step "5". OpenSort
 * and FilterSelect share the chosen sort through GameMain.Inst.MonsterSortItem and keep IsReverse
 * and CurrentFilterOpenState here, so the menu and the list stay in step between calls.
 * FixedUpdate keeps the energy labels current while the panel is active, and Back hides the panel
 * and returns to the main or camp UI.
 */
using UnityEngine;

public class UI020_HeroShow : MonoBehaviour
{
    #region VAR

    //宣告靜態
    public static UI020_HeroShow Inst;
    private UILabel CoinLabel;
    private UILabel GoldLabel;
    private UILabel TitleLabel;
    private UILabel PlayerLevel;
    private UILabel HeartLabel;
    private UILabel HeartMaxLabel;
    private UILabel MoveLabel;
    private UILabel MoveMaxLabel;
    private UILabel EnergyRcTimeLabel;

    private UISprite FilterArrow;
    private UISprite FilterIcon;
    private UISprite URBtn_Bg;
    private UISprite AttriBtn_Bg;
    private UISprite LvBtn_Bg;
    private UISprite PlusBtn_Bg;
    private UISprite NoBtn_Bg;

    /// <summary>
    /// Whether the sort menu is out. OpenSort flips it on every call, so its value decides whether
    /// the next call plays the tween forward or in reverse.
    /// </summary>
    private bool CurrentFilterOpenState;
    private UILabel AmountLabel;
    private UILabel BackBtnLabel;

    /// <summary>
    /// Direction passed to MonItemManager.ShowItem. FilterSelect flips it when the same sort is
    /// picked again and clears it when the sort changes; Init clears it on each open.
    /// </summary>
    private bool IsReverse;

    private void Awake()
    {
        // Set before the object is deactivated below, so other panels can reach Open through Inst
        // while this panel is hidden.
        Inst = this;

        // Each lookup walks a fixed child path. If a node is renamed or missing, Find returns null
        // and the GetComponent call throws, so prefab changes must be matched here.
        CoinLabel = this.transform.Find("UpPanel/CoinLabel").GetComponent<UILabel>();
        GoldLabel = this.transform.Find("UpPanel/GoldLabel").GetComponent<UILabel>();
        TitleLabel = this.transform.Find("UpPanel/TitleLabel").GetComponent<UILabel>();
        PlayerLevel = this.transform.Find("UpPanel/PlayerLvLabel").GetComponent<UILabel>();
        HeartLabel = this.transform.Find("UpPanel/HeartLabel").GetComponent<UILabel>();
        HeartMaxLabel = this.transform.Find("UpPanel/HeartMaxLabel").GetComponent<UILabel>();
        MoveLabel = this.transform.Find("UpPanel/MoveLabel").GetComponent<UILabel>();
        MoveMaxLabel = this.transform.Find("UpPanel/MoveMaxLabel").GetComponent<UILabel>();
        EnergyRcTimeLabel = this.transform.Find("UpPanel/EnergyRcTimeLabel").GetComponent<UILabel>();
        URBtn_Bg = this.transform.Find("UpPanel/SetObj/Btns/UR/Btn").GetComponent<UISprite>();
        AttriBtn_Bg = this.transform.Find("UpPanel/SetObj/Btns/Attri/Btn").GetComponent<UISprite>();
        LvBtn_Bg = this.transform.Find("UpPanel/SetObj/Btns/Lv/Btn").GetComponent<UISprite>();
        PlusBtn_Bg = this.transform.Find("UpPanel/SetObj/Btns/Plus/Btn").GetComponent<UISprite>();
        NoBtn_Bg = this.transform.Find("UpPanel/SetObj/Btns/No/Btn").GetComponent<UISprite>();

        FilterIcon = this.transform.Find("UpPanel/SortBtn").GetComponent<UISprite>();
        FilterArrow = this.transform.Find("UpPanel/SortArrow").GetComponent<UISprite>();
        AmountLabel = this.transform.Find("UpPanel/AmountLabel").GetComponent<UILabel>();
        BackBtnLabel = this.transform.Find("BackObj/BackLabel").GetComponent<UILabel>();

        // The panel starts hidden; Open is what shows it.
        this.gameObject.SetActive(false);
    }

    public void Open()
    {
        // Progress is saved before anything on screen changes.
        GameMain.Inst.Save();
        GameMain.Inst.MonDetailFromState = MonDetailFrom.UI020_HeroShow;
        Init();
        this.gameObject.SetActive(true);
        UI000_Common.Inst.OpenAlphaMask(0.3f, 1);
        // The tutorial step opens only when its panel exists and NewTeachIsOvered_5 is still
        // false.
        if (UI030_NewLession.Inst != null)
        {
            if (!GameMain.saveData.NewTeachIsOvered_5)//首次來到hero show
            {
                UI030_NewLession.Inst.Open("5");
            }
        }
    }

    private void Init()
    {
        // Each open starts with the unreversed order, even if the last visit ended reversed.
        IsReverse = false;
        CoinLabel.text = GameMain.saveData.Coin.ToString();
        GoldLabel.text = GameMain.saveData.Gold.ToString();
        TitleLabel.text = DataTableManager.GetTableString(50029);
        PlayerLevel.text = GameMain.saveData.Level.ToString();
        HeartLabel.text = GameMain.saveData.Hp.ToString();
        // The heart maximum is a fixed 10 here, not a save-data value.
        HeartMaxLabel.text = "/" + 10.ToString();
        MoveMaxLabel.text = "/" + GameMain.saveData.EnergyLimitValue.ToString();
        BackBtnLabel.text = DataTableManager.GetTableString(50027);
        // Shows the pack size against a fixed 127; for example, 40 monsters gives "40 / 127".
        AmountLabel.text = GameMain.Inst.PlayerPack.Count + " / " + 127.ToString();
        FilterArrow.spriteName = "btn_filter_up";//要注意每次打開都要復原UP

        // The icon follows the stored sort. For SortItem.ID no branch here matches, so the icon
        // keeps whatever sprite it already had.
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
        else if (GameMain.Inst.MonsterSortItem == SortItem.PlusValue)
        {
            FilterIcon.spriteName = "icons_upgrade";
        }

        // Rebuilds the list from the player pack in the saved sort, unreversed. It then hooks this
        // panel's handlers so that item taps come back to ItemClick.
        MonItemManager.Inst.ShowItem(
            GameMain.Inst.PlayerPack, GameMain.Inst.MonsterSortItem, false, MonItemSlotType.Normal);
        MonItemManager.Inst.AddEventCallbacks(
            new MonItemManager.OnItemClick(this.ItemClick), new MonItemManager.OnItemPress(this.ItemPress), new MonItemManager.OnItemRelease(this.ItemRelease));
    }

    private void ItemClick(PlayerBaseUnit IU)
    {
        SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
        // Raises the dimming mask before the member detail panel opens on top of it.
        UI000_Common.Inst.OpenAlphaMask(0.3f, 1);
        UI009_MemberDetials.Inst.Open(IU, true);
    }

    private void ItemPress(PlayerBaseUnit Pb)
    {
    }

    private void ItemRelease(PlayerBaseUnit Pb)
    {
    }

    public void OKPress()
    {
    }

    public void Back()
    {
        SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
        // The shared monster panel is closed before this panel hides.
        UI000_Common.Inst.CloseMonPanel();
        this.gameObject.SetActive(false);
        // Returns to the main screen only when the game state is Main; any other state goes back
        // to the local camp UI.
        if (GameMain.Inst.gameState == GameState.Main)
            GameMain.Inst.ShowUI(UIMember.UI002_Main);
        else
            GameMain.Inst.ShowUI(UIMember.UI014_LocalCamp);
    }

    /// <summary>
    /// 展開UR、屬性、裡程碑排序指示
    /// </summary>
    public void OpenSort(TweenPosition tween)
    {
        SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
        // Enables the tween passed in from the button so the play calls below drive it.
        tween.enabled = true;

        // All five button backgrounds are reset to BTN_TURN2 first. The branch below then marks
        // only the active sort with BTN_TURN, so one of the five stays highlighted.
        URBtn_Bg.spriteName = "BTN_TURN2";
        AttriBtn_Bg.spriteName = "BTN_TURN2";
        LvBtn_Bg.spriteName = "BTN_TURN2";
        PlusBtn_Bg.spriteName = "BTN_TURN2";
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
        else if (GameMain.Inst.MonsterSortItem == SortItem.PlusValue)
        {
            FilterIcon.spriteName = "icons_upgrade";
            PlusBtn_Bg.spriteName = "BTN_TURN";
        }
        else if (GameMain.Inst.MonsterSortItem == SortItem.ID)
        {
            FilterIcon.spriteName = "No2";
            NoBtn_Bg.spriteName = "BTN_TURN";
        }

        // The first call plays forward and shows the down arrow, and the next call plays in
        // reverse and shows the up arrow. The flag flips at the end of each call.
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
    /// name is expected to be "Lv", "UR", "Attri", "Plus" or "No". Any other value leaves the sort
    /// unchanged but still rebuilds the list and toggles the menu.
    /// </summary>
    public void FilterSelect(TweenPosition tween, string name)
    {
        SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
        if (name == "Lv")
        {
            // Picking the sort already in use flips the direction, and picking a new one resets
            // it. For example, picking Lv, Lv, then UR gives reversed Lv and then unreversed UR.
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
        else if (name == "Plus")
        {
            if (GameMain.Inst.MonsterSortItem == SortItem.PlusValue)
            {
                IsReverse = !IsReverse;
            }
            else
            {
                IsReverse = false;
            }
            GameMain.Inst.MonsterSortItem = SortItem.PlusValue;
            FilterIcon.spriteName = "icons_upgrade";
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

        // The list is rebuilt and the callbacks hooked again after every pick, as in Init but with
        // IsReverse applied.
        MonItemManager.Inst.ShowItem(
            GameMain.Inst.PlayerPack, GameMain.Inst.MonsterSortItem, IsReverse, MonItemSlotType.Normal);
        MonItemManager.Inst.AddEventCallbacks(
            new MonItemManager.OnItemClick(this.ItemClick), new MonItemManager.OnItemPress(this.ItemPress), new MonItemManager.OnItemRelease(this.ItemRelease));

        // Calling OpenSort again refreshes the highlight and flips the menu state, so a pick made
        // from the open menu plays the menu back in.
        OpenSort(tween);
    }

    private void FixedUpdate()
    {
        // Runs each physics step while the panel is active, keeping the energy count and recovery
        // time current without any event.
        MoveLabel.text = GameMain.saveData.Energy.ToString();
        EnergyRcTimeLabel.text = GameMain.Inst.funcGetRecoverEnergyTimerString();
    }

    #endregion VAR
}
