/*
 * Shows a gallery of every monster table entry whose Rare is not 9. The collection is built once
 * in Awake and laid out by MonItemManager each time Open or FilterSelect runs. The sort key lives
 * in GameMain.Inst.IllustratorSortItem, and this panel keeps IsReverse. After each layout, slots
 * for monsters missing from GameMain.Inst.PlayerPack are grayed. Clicking an owned monster passes
 * its unit to UI044_IllustratorDetials and hides this panel. FixedUpdate keeps the energy labels
 * current while the panel is active.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI043_Illustrated : MonoBehaviour
{
    #region Instance
    /// <summary>
    /// Assigned in Awake before the object deactivates itself, so other code can reach the panel
    /// while it is still hidden.
    /// </summary>
    public static UI043_Illustrated Inst;
    #endregion

    #region Label,Sprite,Btn, 
    private UILabel CoinLabel, GoldLabel, TitleLabel, PlayerLevel;
    private UILabel HeartLabel, HeartMaxLabel, MoveLabel, MoveMaxLabel, EnergyRcTimeLabel;

    private UISprite FilterArrow, FilterIcon, URBtn_Bg, AttriBtn_Bg, LvBtn_Bg, NoBtn_Bg;
    /// <summary>
    /// True while the sort dropdown is shown; every OpenSort call flips it, and Init does not reset
    /// it.
    /// </summary>
    private bool CurrentFilterOpenState;

    private UILabel AmountLabel, BackBtnLabel;

    #endregion
    
    /// <summary>
    /// Keyed by the monster table key. The keys come from one dictionary, so the Add calls in Awake
    /// cannot collide.
    /// </summary>
    private Dictionary<uint, PlayerBaseUnit> IllustraterData = new Dictionary<uint,PlayerBaseUnit>();
    private PlayerBaseUnit CurrentSelectUnit;
    /// <summary>
    /// Not reset in Init, so the ascending or descending order survives closing and reopening, just
    /// as the sort key does in GameMain.
    /// </summary>
    private bool IsReverse;
    /// <summary>
    /// Each Find path must exist under this object, otherwise GetComponent is called on null and
    /// Awake throws before the data is built.
    /// </summary>
    private void Awake()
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
        NoBtn_Bg = transform.Find("UpPanel/SetObj/Btns/No/Btn").GetComponent<UISprite>();
        FilterIcon = transform.Find("UpPanel/SortBtn").GetComponent<UISprite>();
        FilterArrow = transform.Find("UpPanel/SortArrow").GetComponent<UISprite>();


        AmountLabel = transform.Find("UpPanel/AmountLabel").GetComponent<UILabel>();
        BackBtnLabel = transform.Find("BackObj/BackLabel").GetComponent<UILabel>();


        foreach (KeyValuePair<uint, MonsterData> item in DataTableManager.GetAllMonsterData())
        {
            // Entries with Rare 9 are left out of the gallery entirely, so they are never shown,
            // sorted or grayed.
            if (item.Value.Rare != 9)
            {
                PlayerAbility PA = PlayerAbility.PlayerABGenarator(item.Value, false);

                IllustraterData.Add(item.Key, new PlayerBaseUnit(PA));
            }

        }

        // Deactivating here keeps the panel hidden until Open; Awake has already run, so the
        // labels and data stay ready.
        gameObject.SetActive(false);
    }

    public void Open()
    {
        // Saves before reading saveData for the header, so the labels show the stored values.
        GameMain.Inst.Save();
        Init();
        gameObject.SetActive(true);
        UI000_Common.Inst.OpenAlphaMask(0.3f, 1, null);
    }

    private void Init()
    {
        CurrentSelectUnit = null;
        // The arrow starts in its closed look each time the panel opens.
        FilterArrow.spriteName = "btn_filter_up";
        CoinLabel.text = GameMain.saveData.Coin.ToString();
        GoldLabel.text = GameMain.saveData.Gold.ToString();
        TitleLabel.text= DataTableManager.GetTableString(50565);
        PlayerLevel.text = GameMain.saveData.Level.ToString();

        HeartLabel.text = GameMain.saveData.Hp.ToString();
        // The heart maximum is fixed at 10 rather than read from saveData.
        HeartMaxLabel.text = "/"+10.ToString();
        MoveMaxLabel.text = "/" + GameMain.saveData.EnergyLimitValue.ToString();

        BackBtnLabel.text = DataTableManager.GetTableString(50027) ;
        AmountLabel.text = string.Empty;

        // The icon follows the stored sort key; any other SortItem value leaves the previous icon
        // in place.
        if (GameMain.Inst.IllustratorSortItem == SortItem.ID)
        {
            FilterIcon.spriteName = "No2";
        }
        else if (GameMain.Inst.IllustratorSortItem == SortItem.UR)
        {
            FilterIcon.spriteName = "icons_filter_rarity";
        }
        else if (GameMain.Inst.IllustratorSortItem == SortItem.Attribute)
        {
            FilterIcon.spriteName = "icons_filter_attributes";
        }

        // Callbacks are attached after the slots are built, so the new slots receive ItemClick,
        // ItemPress and ItemRelease.
        MonItemManager.Inst.ShowItem(IllustraterData, GameMain.Inst.IllustratorSortItem, IsReverse, MonItemSlotType.Illustrated);
        MonItemManager.Inst.AddEventCallbacks(ItemClick,ItemPress,ItemRelease);

        // Ownership is checked by MData.ID in PlayerPack: owned monsters are drawn normally,
        // others have the picture and stars grayed, and null or empty slots are skipped.
        List<MonItemSlot> pMonItemSlot = MonItemManager.Inst.GetMonItemSlots();
        for (int i = 0; i < pMonItemSlot.Count; i++)
        {
            if (pMonItemSlot[i] != null && pMonItemSlot[i].mUnit != null)
            {
                if (GameMain.Inst.PlayerPack.ContainsKey(pMonItemSlot[i].mUnit.MData.ID))
                {
                    pMonItemSlot[i].SetGrayOrNormaltoPic(false);
                    pMonItemSlot[i].SetGrayOrNormaltoStar(false);

                }
                else
                {
                    pMonItemSlot[i].SetGrayOrNormaltoPic(true);
                    pMonItemSlot[i].SetGrayOrNormaltoStar(true);
                }
            }
        }



    }


    /// <summary>
    /// Only monsters in PlayerPack open the detail panel; clicking a grayed slot plays no sound and
    /// does nothing.
    /// </summary>
    private void ItemClick(PlayerBaseUnit IU)
    {
        if (GameMain.Inst.PlayerPack.ContainsKey(IU.MData.ID))
        {
            SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
            UI000_Common.Inst.OpenAlphaMask(0.3f, 1, null);

            UI044_IllustratorDetials.Inst.Open(IU);
            gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Press and release need no action here, but AddEventCallbacks takes all three handlers.
    /// </summary>
    private void ItemPress(PlayerBaseUnit Pb)
    {
    }
    private void ItemRelease(PlayerBaseUnit Pb)
    {
    }
    /// <summary>
    /// Needs GameMain.Inst.NatureAbSelectMonBase to be set; without it, a confirm dialog with table
    /// text 50249 is shown and the panel stays open.
    /// </summary>
    public void OKPress()
    {
        if (GameMain.Inst.NatureAbSelectMonBase == null)
        {
            UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(50249), null);
            return;
        }
        SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
        UI000_Common.Inst.OpenAlphaMask(0.3f, 1, null);

        gameObject.SetActive(false);
        UI000_Common.Inst.CloseMonPanel();
    }
    /// <summary>
    /// The panel hides and a loading tip shows at once, and the camp opens through OpenLocalCamp
    /// after a 0.5 second wait.
    /// </summary>
    public void Back()
    {
        SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
        UI000_Common.Inst.CloseMonPanel();
        gameObject.SetActive(false);
        UI000_Common.Inst.ShowTipLoading(true);
        CorutineInstance.Inst.TimeWaitEventStart(null, 0.5f, OpenLocalCamp);
    }
    private void OpenLocalCamp()
    {
        // The area is set to the town before the camp UI is shown.
        GameMain.Inst.LocalAreaID = GameMain.Inst.TOWN_MAP_ID;
        gameObject.SetActive(false);
        GameMain.Inst.ShowUI(UIMember.UI014_LocalCamp);
    }

    /// <summary>
    /// Each call toggles the dropdown. All three button backgrounds are first reset to BTN_TURN2,
    /// and only the active sort key's button gets BTN_TURN. Then a closed list plays forward with
    /// the arrow down, and an open list plays in reverse with the arrow up. For example, the first
    /// call with the state false plays forward and leaves the state true.
    /// </summary>
    public void OpenSort(TweenPosition tween)
    {
        SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
        // The tween component has to be enabled for PlayForward or PlayReverse to move it.
        tween.enabled = true;
        URBtn_Bg.spriteName = "BTN_TURN2";
        AttriBtn_Bg.spriteName = "BTN_TURN2";
        NoBtn_Bg.spriteName = "BTN_TURN2";

        if (GameMain.Inst.IllustratorSortItem == SortItem.UR)
        {
            FilterIcon.spriteName = "icons_filter_rarity";
            URBtn_Bg.spriteName = "BTN_TURN";
        }
        else if (GameMain.Inst.IllustratorSortItem == SortItem.Attribute)
        {
            FilterIcon.spriteName = "icons_filter_attributes";
            AttriBtn_Bg.spriteName = "BTN_TURN";
        }
        else if (GameMain.Inst.IllustratorSortItem == SortItem.ID)
        {
            FilterIcon.spriteName = "No2";
            NoBtn_Bg.spriteName = "BTN_TURN";
        }
        


        if (!CurrentFilterOpenState)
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
    /// The button names are UR, Attri and No. Picking the key that is already active flips
    /// IsReverse, and switching to another key resets it to false. For example, with the ID key
    /// active, No turns IsReverse from false to true, then UR sets UR with IsReverse false. An
    /// unknown name changes nothing, but the list is still rebuilt and the dropdown toggled.
    /// </summary>
    public void FilterSelect(TweenPosition tween,string name)
    {
        SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
       

        if (name == "UR")
        {
            if (GameMain.Inst.IllustratorSortItem == SortItem.UR)
                IsReverse = !IsReverse;
            else
                IsReverse = false;

            GameMain.Inst.IllustratorSortItem = SortItem.UR;
            FilterIcon.spriteName = "icons_filter_rarity";
        }
        else if (name == "Attri")
        {
            if (GameMain.Inst.IllustratorSortItem == SortItem.Attribute)
                IsReverse = !IsReverse;
            else
                IsReverse = false;

            GameMain.Inst.IllustratorSortItem = SortItem.Attribute;
            FilterIcon.spriteName = "icons_filter_attributes";
        }
        else if (name == "No")
        {
            if (GameMain.Inst.IllustratorSortItem == SortItem.ID)
                IsReverse = !IsReverse;
            else
                IsReverse = false;

            GameMain.Inst.IllustratorSortItem = SortItem.ID;
            FilterIcon.spriteName = "No2";
        }


        // Rebuilt with the Illustrated slot type, the same as Init.
        MonItemManager.Inst.ShowItem(IllustraterData, GameMain.Inst.IllustratorSortItem, IsReverse, MonItemSlotType.Illustrated);
        // The slots are new after ShowItem, so the handlers must be attached again.
        MonItemManager.Inst.AddEventCallbacks(ItemClick, ItemPress, ItemRelease);
        // Same ownership graying as Init, repeated because the rebuilt slots start ungrayed.
        List<MonItemSlot> pMonItemSlot = MonItemManager.Inst.GetMonItemSlots();

        for (int i = 0; i < pMonItemSlot.Count; i++)
        {
            if (pMonItemSlot[i] != null && pMonItemSlot[i].mUnit != null)
            {
                if (GameMain.Inst.PlayerPack.ContainsKey(pMonItemSlot[i].mUnit.MData.ID))
                {
                    pMonItemSlot[i].SetGrayOrNormaltoPic(false);
                    pMonItemSlot[i].SetGrayOrNormaltoStar(false);

                }
                else
                {
                    pMonItemSlot[i].SetGrayOrNormaltoPic(true);
                    pMonItemSlot[i].SetGrayOrNormaltoStar(true);
                }
            }
        }

        // Toggles CurrentFilterOpenState and refreshes the button highlight to the new key. If the
        // list was open, it plays in reverse and closes.
        OpenSort(tween);
        
    }

    /// <summary>
    /// Energy changes over time, so the value and the recovery timer text are rewritten on every
    /// physics step while the panel is active.
    /// </summary>
    private void FixedUpdate()
    {
        MoveLabel.text = GameMain.saveData.Energy.ToString();
        EnergyRcTimeLabel.text = GameMain.Inst.funcGetRecoverEnergyTimerString();
    }
}
