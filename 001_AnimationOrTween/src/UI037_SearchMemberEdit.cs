/*
 * This screen picks which monsters go on a search in the area chosen on the explore screen.
 * Opening it saves the game and copies that area's saved member IDs into a working list. Every
 * click, removal and redraw works on that copy, where 0 marks an empty slot. The shared monster
 * list is rebuilt, and monsters that are in a party or searching another area are flagged so they
 * can't be picked. Only the confirm dialog writes the copy back to the save, along with a new end
 * time and cleared events. Back and Leave return to the explore screen at the same stage.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class UI037_SearchMemberEdit : MonoBehaviour
{
	/// <summary>
	/// Set in Awake, so other screens can reach this one before it is first shown.
	/// </summary>
	public static UI037_SearchMemberEdit Inst;

    //UpPanel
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
    /// Tracks whether the sort panel is slid open. OpenSort flips it on every call.
    /// </summary>
    private bool CurrentFilterOpenState;

    //表格List
    private List<GameObject> MonsterObjs = new List<GameObject>();

    private UILabel AmountLabel;
    /// <summary>
    /// The working copy of the area's member IDs, with 0 as an empty slot. It is replaced in Init,
    /// and ItemClick and RemoveMaterial edit it in place.
    /// </summary>
    private List<uint> TempMonsterIDs = new List<uint>();
    private bool IsReverse;
    //Button
    private UILabel OkkLabelLabel;
    private UILabel LeaveLabelLabel;
    private UILabel BackBtnLabel;
    private GameObject OKBtnObj;
    private GameObject LeaveBtnObj;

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
        PlusBtn_Bg = transform.Find("UpPanel/SetObj/Btns/Plus/Btn").GetComponent<UISprite>();
        NoBtn_Bg = transform.Find("UpPanel/SetObj/Btns/No/Btn").GetComponent<UISprite>();

        FilterIcon = transform.Find("UpPanel/SortBtn").GetComponent<UISprite>();
        FilterArrow = transform.Find("UpPanel/SortArrow").GetComponent<UISprite>();
        AmountLabel = transform.Find("UpPanel/AmountLabel").GetComponent<UILabel>();
        //Button
        OkkLabelLabel = transform.Find("okBtnObj/okkLabel").GetComponent<UILabel>();
        LeaveLabelLabel = transform.Find("leabeBtnObj/Label").GetComponent<UILabel>();
        BackBtnLabel = transform.Find("BackObj/BackLabel").GetComponent<UILabel>();
        OKBtnObj = transform.Find("okBtnObj").gameObject;
        LeaveBtnObj = transform.Find("leabeBtnObj").gameObject;

        //組成對象表格

        Transform objTF = transform.Find("Team");
        // Slot order comes from the hierarchy order of the Team children, so reordering them in
        // the scene reorders the displayed slots.
        for (int i = 0; i < objTF.childCount; i++)
        {
            MonsterObjs.Add(objTF.GetChild(i).gameObject);
        }
        // The screen starts hidden, and Open is the way it becomes visible.
        gameObject.SetActive(false);

	}

    public void Open()
    {
        // The game is saved before the working copy is taken from the save data.
        GameMain.Inst.Save();
        Init();
        gameObject.SetActive(true);
        UI000_Common.Inst.OpenAlphaMask(0.3f, 1);
    }
	void Init()
	{
        CoinLabel.text = GameMain.saveData.Coin.ToString();
        GoldLabel.text = GameMain.saveData.Gold.ToString();
        TitleLabel.text = DataTableManager.GetTableString(50028);
        PlayerLevel.text = GameMain.saveData.Level.ToString();
        HeartLabel.text = GameMain.saveData.Hp.ToString();
        // The heart maximum is shown as a fixed 10 rather than read from the save.
        HeartMaxLabel.text = "/" + 10;
        MoveMaxLabel.text = "/" + GameMain.saveData.EnergyLimitValue;

        OkkLabelLabel.text = DataTableManager.GetTableString(50409);
        LeaveLabelLabel.text = DataTableManager.GetTableString(50216);
        BackBtnLabel.text = DataTableManager.GetTableString(50027);
        IsReverse = false;

        // A copy is taken so that edits on this screen don't reach the save until ConformToSearch.
        // Leaving through Back discards them.
        TempMonsterIDs = new List<uint>(GameMain.saveData.SearchAreaData[UI036_Explore.Inst.CurrentStageIndex].SearchAreaMonsterID);
        // The inventory count is shown against a fixed 127.
        AmountLabel.text = GameMain.Inst.ItemPack.Count+" / "+ 127;
        // This must run after TempMonsterIDs is set, because the slots are drawn from it.
        UnderMaterial();
 
        FilterArrow.spriteName = "btn_filter_up";
        if(GameMain.Inst.MonsterSortItem == SortItem.Lv)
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
        else if (GameMain.Inst.MonsterSortItem == SortItem.ID)
        {
            FilterIcon.spriteName = "No2";
        }
        // Rebuilding the list drops the old item state, so the callbacks and every highlight must
        // be applied again after it, in this order.
        MonItemManager.Inst.ShowItem(GameMain.Inst.PlayerPack, GameMain.Inst.MonsterSortItem, IsReverse, MonItemSlotType.Normal);
        MonItemManager.Inst.AddEventCallbacks(ItemClick, ItemPress, ItemRelease);

        // Highlights for the current members are cleared, then applied again to the same IDs.
        MonItemManager.Inst.CloseTeamHilight(TempMonsterIDs);
        MonItemManager.Inst.HilightItems(TempMonsterIDs);

        //編隊內的不可選
        for (int i = 0; i < GameMain.Inst.Partys.Count; i++)
        {
            for (int z = 0; z < GameMain.Inst.Partys[i].Count; z++)
            {
                // The inner loop repeats this call with the whole party once per member, so each
                // party's monsters get marked as in a team.
                MonItemManager.Inst.HilightInTeam(GameMain.Inst.Partys[i]);
            }
        }

        //尋寶中的不可選
        for (int x = 0; x < GameMain.saveData.SearchAreaData.Count; x++)
        {
            // The current area is skipped so its own members stay selectable for removal.
            if (x == UI036_Explore.Inst.CurrentStageIndex)
                continue;

            for (int y = 0; y < GameMain.saveData.SearchAreaData[x].SearchAreaMonsterID.Count; y++)
            {
                MonItemManager.Inst.HilightInSearch(GameMain.saveData.SearchAreaData[x].SearchAreaMonsterID);
            }
        }
        ChangeBtn();
    }

    void ChangeBtn()
    {
        // Only non-zero entries count as selected members.
        int num = 0;
        for (int i = 0; i < TempMonsterIDs.Count; i++)
        {
            if (TempMonsterIDs[i] != 0)
            {
                num++;
            }
        }
        // With no members, only Leave is offered. With any member, only OK is offered.
        if (num <= 0)
        {
            OKBtnObj.SetActive(false);
            LeaveBtnObj.SetActive(true);
        }
        else
        {
            OKBtnObj.SetActive(true);
            LeaveBtnObj.SetActive(false);
        }
    }
    /// <summary>
    /// Draws the member slots from TempMonsterIDs. The list must hold at least FoodMaxCount
    /// entries, which the five-entry lists built in LeaveBtn meet.
    /// </summary>
    void UnderMaterial()
    {
        List<uint> FoodList = TempMonsterIDs;
        int FoodMaxCount = 0;
        // An unlocked team allows 5 members. Otherwise the area allows 3.
        if (GameMain.saveData.SearchAreaData[UI036_Explore.Inst.CurrentStageIndex].IsTeamUnlock)
        {
            FoodMaxCount = 5;
        }
        else
        {
            FoodMaxCount = 3;
        }
        // 清空表格
        for (int i = 0; i < MonsterObjs.Count; i++)
        {
            MonsterObjs[i].SetActive(false);
        }
        //設置表格
        for (int i = 0; i < FoodMaxCount; i++)
        {
            if (FoodList[i] != 0)
            {
                MonsterObjs[i].SetActive(true);

                MonsterData data = DataTableManager.GetMonsterData(FoodList[i]);

                Transform monsterObj = MonsterObjs[i].transform;
                monsterObj.Find("Pic").GetComponent<UISprite>().spriteName = data.Art;

                UISprite URSprite = monsterObj.Find("Star").GetComponent<UISprite>();
                // The rarity is padded to two digits. For example, rarity 3 gives "rare_03".
                URSprite.spriteName = "rare_" + data.Rare.ToString("00");
                URSprite.MakePixelPerfect();
            }
            else
            {
                // Empty slots are still shown, with blank picture and star sprites.
                MonsterObjs[i].SetActive(true);

                Transform monsterObj = MonsterObjs[i].transform;
                monsterObj.Find("Pic").GetComponent<UISprite>().spriteName = string.Empty;

                UISprite URSprite = monsterObj.Find("Star").GetComponent<UISprite>();
                URSprite.spriteName = string.Empty;
            }
        }
        // The OK and Leave buttons are refreshed after every redraw.
        ChangeBtn();
    }

    /// <summary>
    /// Toggles a clicked monster in or out of the working list. Party members get a message, and
    /// monsters already searching another area are ignored without one.
    /// </summary>
    void ItemClick(PlayerBaseUnit IU)
    {
        SoundManager.Inst.PlayAudio("Sound/Audio/Click04");

        // This is the same list object as TempMonsterIDs, so every change below edits the working
        // copy directly.
        List<uint> FoodList = TempMonsterIDs;

        //編隊內的不可選
        for (int i = 0; i < GameMain.Inst.Partys.Count; i++)
        {
            for (int z = 0; z < GameMain.Inst.Partys[i].Count; z++)
            {
                if (GameMain.Inst.Partys[i][z] == 0)
                    continue;

                if (GameMain.Inst.Partys[i][z] == IU.ID)
                {
                    UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(50419), null);
                    return;
                }

            }
        }

        //尋寶中的不可選
        for (int i = 0; i< GameMain.saveData.SearchAreaData.Count; i++)
        {
            if (i == UI036_Explore.Inst.CurrentStageIndex)
                continue;

            for (int z = 0; z < GameMain.saveData.SearchAreaData[i].SearchAreaMonsterID.Count; z++)
            {
                if (GameMain.saveData.SearchAreaData[i].SearchAreaMonsterID[z] == IU.ID)
                {
                    return;
                }
            }
        }


        int num = 0;
        int FoodMaxCount = 0;
        for (int i = 0; i < FoodList.Count; i++)
        {
            if (FoodList[i] != 0)
            {
                num++;
            }
        }

        if (GameMain.saveData.SearchAreaData[UI036_Explore.Inst.CurrentStageIndex].IsTeamUnlock)
        {
            FoodMaxCount = 5;
        }
        else
        {
            FoodMaxCount = 3;
        }

        // When the slots are full, only clicks that deselect a current member go through. For
        // example, with 3 of 3 selected on a locked team, a new monster is ignored.
        if (num >= FoodMaxCount && !FoodList.Contains(IU.ID))
        {
            return;
        }

        if (FoodList.Contains(IU.ID))
        {
            // Highlights are cleared before the list changes, so the removed monster loses its
            // mark.
            MonItemManager.Inst.CloseTeamHilight(FoodList);

            // Every occurrence is removed and one 0 is added at the end, which shifts later
            // members forward. For example, clicking 5 in [5,8,0,0,0] gives [8,0,0,0,0].
            FoodList.RemoveAll(
                delegate (uint x)
                {
                    if (IU.ID == x)
                    {
                        return true;
                    }
                    return false;
                }
                );

            FoodList.Add(0);
            MonItemManager.Inst.HilightItems(FoodList);
        }
        else if(FoodList.Contains(0))
        { 
            // The monster fills the first empty slot. If no 0 remains, nothing is added.
            int index =FoodList.IndexOf(0);
            FoodList[index] = IU.ID;
            MonItemManager.Inst.HilightItems(FoodList);
        }
        UnderMaterial();
    }

    /// <summary>
    /// The confirm dialog is only shown when at least one member is selected.
    /// </summary>
    public void ToSearchClick()
    {
        int num = 0;
        for (int i = 0; i < TempMonsterIDs.Count; i++)
        {
            if (TempMonsterIDs[i] != 0)
            {
                num++;
            }
        }
        if (num <= 0)
        {
            UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(50410), null);
            return;
        }

        UI000_Common.Inst.ShowQuesConfirmDialog(DataTableManager.GetTableString(50411), ConformToSearch);
     }

    /// <summary>
    /// Runs only after the player answers the confirm dialog. It writes the working selection into
    /// the save for the current area.
    /// </summary>
    void ConformToSearch()
    {
        int index = UI036_Explore.Inst.CurrentStageIndex;
        SearchAreaDataVo d = UI036_Explore.Inst.SearchAreahData[index];
        // An index of -1 means no stage is selected, and nothing is written.
        if (index != -1)
        {
            SearchingData SearchArea = GameMain.saveData.SearchAreaData[index];

            // The end time is the current local time plus the area's duration in ticks.
            DateTime DT = new DateTime(DateTime.Now.Ticks + d.SearchNeedTime);
            SearchArea.SearchAreaEndTime = DT.Ticks;
            // The copy goes entry by entry into the existing saved list, so that list must be at
            // least as long as TempMonsterIDs.
            for(int i = 0; i < TempMonsterIDs.Count; i++)
            {
                GameMain.saveData.SearchAreaData[index].SearchAreaMonsterID[i] = TempMonsterIDs[i];
            }
            // Starting a search clears the earlier run's events and resets the ad counter.
            GameMain.saveData.SearchAreaData[index].EventList = new List<int>();
            GameMain.saveData.SearchAreaData[index].EventContent = new List<uint>();
            GameMain.saveData.SearchAreaData[index].ViewADCounter = 0;
            Back();
        }
    }
    /// <summary>
    /// The index arrives as a string from the UI and is parsed as a slot number. Removing it shifts
    /// later members forward and adds a 0 at the end. For example, "1" on [5,8,9,0,0] gives
    /// [5,9,0,0,0].
    /// </summary>
    public void RemoveMaterial(string index)
    {
        int num = Convert.ToInt32(index);
        List<uint> FoodList = TempMonsterIDs;
        // Tapping an empty slot only redraws the slots.
        if (FoodList[num] != 0)
        {
            MonItemManager.Inst.CloseTeamHilight(FoodList);
            FoodList.RemoveAt(num);
            FoodList.Add(0);
            MonItemManager.Inst.HilightItems(FoodList);
        }
        UnderMaterial();
    }
    void ItemPress(PlayerBaseUnit IU)
    {
    }
    void ItemRelease(PlayerBaseUnit IU)
    {
    }

    /// <summary>
    /// Hides this screen and reopens the explore screen at the same stage. Any unconfirmed edits to
    /// TempMonsterIDs are dropped, because they were never written to the save.
    /// </summary>
    public void Back()
    {
        SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
        UI000_Common.Inst.OpenAlphaMask(0.3f, 1);
        UI000_Common.Inst.CloseMonPanel();
        Inst.gameObject.SetActive(false);
        UI036_Explore.Inst.Open(UI036_Explore.Inst.CurrentStageIndex);

    }

    /// <summary>
    /// Every sort button is reset to the unselected sprite, then the current sort key's button is
    /// marked. The tween direction follows CurrentFilterOpenState.
    /// </summary>
    public void OpenSort(TweenPosition tween)
    {
        SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
        tween.enabled = true;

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
        // Flipping after the choice means the next call plays the tween the other way.
        CurrentFilterOpenState = !CurrentFilterOpenState;
    }
    /// <summary>
    /// Choosing the current key again flips the order. Choosing a different key sorts ascending
    /// again. For example, Lv then Lv sorts descending, and Lv then UR sorts UR ascending.
    /// </summary>
    public void FilterSelect(TweenPosition tween, string name)
    {
        SoundManager.Inst.PlayAudio("Sound/Audio/Click04");

        if (name == "Lv")
        {
            if (GameMain.Inst.MonsterSortItem == SortItem.Lv)
                IsReverse = !IsReverse;
            else
                IsReverse = false;
            GameMain.Inst.MonsterSortItem = SortItem.Lv;
            FilterIcon.spriteName = "icons_filter_lv";
        }
        else if (name == "UR")
        {
            if (GameMain.Inst.MonsterSortItem == SortItem.UR)
                IsReverse = !IsReverse;
            else
                IsReverse = false;
            GameMain.Inst.MonsterSortItem = SortItem.UR;
            FilterIcon.spriteName = "icons_filter_rarity";
        }
        else if (name == "Attri")
        {
            if (GameMain.Inst.MonsterSortItem == SortItem.Attribute)
                IsReverse = !IsReverse;
            else
                IsReverse = false;

            GameMain.Inst.MonsterSortItem = SortItem.Attribute;
            FilterIcon.spriteName = "icons_filter_attributes";
        }
        else if (name == "Plus")
        {
            if (GameMain.Inst.MonsterSortItem == SortItem.PlusValue)
                IsReverse = !IsReverse;
            else
                IsReverse = false;

            GameMain.Inst.MonsterSortItem = SortItem.PlusValue;
            FilterIcon.spriteName = "icons_upgrade";
        }
        else if (name == "No")
        {
            if (GameMain.Inst.MonsterSortItem == SortItem.ID)
                IsReverse = !IsReverse;
            else
                IsReverse = false;

            GameMain.Inst.MonsterSortItem = SortItem.ID;
            FilterIcon.spriteName = "No2";
        }

        // As in Init, the list is rebuilt, so the callbacks and highlights must be reapplied after
        // it.
        MonItemManager.Inst.ShowItem(GameMain.Inst.PlayerPack, GameMain.Inst.MonsterSortItem, IsReverse, MonItemSlotType.Normal);
        MonItemManager.Inst.AddEventCallbacks(ItemClick, ItemPress, ItemRelease);
        MonItemManager.Inst.HilightItems(TempMonsterIDs);

        //編隊內的不可選
        for (int i = 0; i < GameMain.Inst.Partys.Count; i++)
        {
            for( int z = 0;z < GameMain.Inst.Partys[i].Count; z++)
            {
				MonItemManager.Inst.HilightInTeam(GameMain.Inst.Partys[i]);
            }
        }

        //尋寶中的不可選
        for (int x = 0; x < GameMain.saveData.SearchAreaData.Count; x++)
        {
            if (x == UI036_Explore.Inst.CurrentStageIndex)
                continue;

            for (int y = 0; y < GameMain.saveData.SearchAreaData[x].SearchAreaMonsterID.Count; y++)
            {
                MonItemManager.Inst.HilightInSearch(GameMain.saveData.SearchAreaData[x].SearchAreaMonsterID);
            }
        }
        // Calling OpenSort also toggles the panel, so after a choice made from the open panel it
        // slides closed again.
        OpenSort(tween);
    }

    /// <summary>
    /// Replaces the area's saved members with five empty slots and returns to the explore screen.
    /// The end time and events are not changed.
    /// </summary>
    public void LeaveBtn()
    {
        SearchingData SearchArea = GameMain.saveData.SearchAreaData[UI036_Explore.Inst.CurrentStageIndex];

        List<uint> SearchAreaMonsterID = new List<uint>();
        SearchAreaMonsterID.Add(0);
        SearchAreaMonsterID.Add(0);
        SearchAreaMonsterID.Add(0);
        SearchAreaMonsterID.Add(0);
        SearchAreaMonsterID.Add(0);
        SearchArea.SearchAreaMonsterID = SearchAreaMonsterID;
        Back();
    }
	/// <summary>
	/// Energy and the recovery timer are refreshed every physics step while the screen is active.
	/// </summary>
	void FixedUpdate()
	{
        MoveLabel.text = GameMain.saveData.Energy.ToString();
        EnergyRcTimeLabel.text = GameMain.Inst.funcGetRecoverEnergyTimerString();

    }
}
