/*
 * Runs an exploration screen where each of up to eight areas can run a timed search, using label,
 * sprite and tween components. Awake caches child widgets and builds two in-memory tables:
 * per-area search settings with weighted drop items, and weighted event types. InitView does the
 * redraw. It first calls GetClipResult, which appends one random event per elapsed ten-minute
 * slice to the save data's parallel EventList and EventContent lists, then paints every area tile
 * and the detail panel for CurrentStageIndex. FixedUpdate checks roughly once per second and calls
 * InitView when a new slice elapses or a search ends. GetReward pays out, clears the area's search
 * state and reopens the screen.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;
using System.Text;

public class UI036_Explore : MonoBehaviour
{
    /// <summary>
    /// Single-instance handle set in Awake so other screens can call into this one; a later
    /// instance waking overwrites it.
    /// </summary>
    public static UI036_Explore Inst;

    // Label
    private UILabel CoinLabel;
    private UILabel GoldLabel;
    private UILabel TitleLabel;
    private UILabel PlayerLevel;
    private UILabel HeartLabel;
    private UILabel HeartMaxLabel;
    private UILabel MoveLabel;
    private UILabel MoveMaxLabel;
    private UILabel EnergyRcTimeLabel;
    private UILabel BackBtnLabel;
    private UILabel DesLabelLabel;
    private UILabel AreaTitleLabel;
    private UILabel ExploreTimeText;
    private UILabel ExploreTimeLabel;
    private UILabel ExpText;
    private UILabel ExpLabel;
    private UILabel AreaContectLabel;
    private GameObject LogPanelObj;
    private GameObject QuesPanelObj;
    private UILabel MidTitleLabel;
    private Transform TeamLockIcon;
    private UILabel SearchBtnLabel;

    // 搜尋區域資料
    public List<SearchAreaDataVo> SearchAreahData;
    // 搜尋事件資料
    private List<SearchEventVo> SearchEventData;

    //物件list
    List<Transform> Areas = new List<Transform>();
    /// <summary>
    /// Reward icon slots under MidBoard/Items, in child order. SetReward and SetSearchReward write
    /// slot i from list position i, so the child count limits how many rewards can show.
    /// </summary>
    List<Transform> Rewards = new List<Transform>();

    // 怪物
    List<Transform> FightMonsters = new List<Transform>();


    //按鈕
    private Transform SelectMonOpenObj;
    private Transform SelectMonCloseObj;
    private Transform GetRewardObj;
    private Transform AddSpeedObj;

    //LogTime顏色 的字串
    private const string SEARCHLOG_TIMECOLOR_RGBA = "[FFE092FF]";
    /// <summary>
    /// Text placed between the eight-digit colour tag and this closing tag is tinted. ShowSearchLog
    /// and the experience line in InitView wrap values this way.
    /// </summary>
    private const string SEARCHLOG_TIMECOLOR_RGBA_END = "[-]";

    //1秒
    private float TimeOneSec = 1;
    /// <summary>
    /// TimeCounter gathers frame time in FixedUpdate and is reset to 0 once it reaches TimeOneSec
    /// during an active search, so the countdown refreshes about once per second.
    /// </summary>
    private float TimeCounter = 0;

    // 搜索需要的時間秒
    private const long SEARCH_CLIP_NEED_TIME = 10 * TimeSpan.TicksPerMinute;

    // 廣告得到的時間
    private const long SEARCH_ADVIEW_ADDTIME = 10 * TimeSpan.TicksPerMinute;

    // 目前的區塊index
    public int CurrentStageIndex = -1;

    // Log間距
    private const int LOG_GAP = 60;
    // log原點y
    private const float LAG_ORIGIN_Y = -70;
    // log原點x
    private const float LAG_ORIGIN_X = -480;
    // Log移動距離
    private int LogGapCount;

    #region cs SwitchTo UI

    /// <summary>
    /// Every Find path below must exist under this object or the GetComponent chain throws. Widgets
    /// are cached once here; Open and InitView only write to them.
    /// </summary>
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
        BackBtnLabel = transform.Find("UnderPanel/BackObj/BackLabel").GetComponent<UILabel>();
        DesLabelLabel = transform.Find("UnderPanel/UnderObj/DesLabel").GetComponent<UILabel>();
        AreaTitleLabel = transform.Find("AreaLists/AreaTitleLabel").GetComponent<UILabel>();
        ExploreTimeText = transform.Find("AreaLists/ExploreTimeText").GetComponent<UILabel>();
        ExploreTimeLabel = transform.Find("AreaLists/ExploreTimeLabel").GetComponent<UILabel>();
        ExpText = transform.Find("AreaLists/ExpText").GetComponent<UILabel>();
        ExpLabel = transform.Find("AreaLists/ExpLabel").GetComponent<UILabel>();
        AreaContectLabel = transform.Find("AreaLists/ContectObj/AreaContectLabel").GetComponent<UILabel>();
        LogPanelObj = transform.Find("AreaLists/ContectObj/LogPanel").gameObject;
        TeamLockIcon = transform.Find("SearchPanel/TeamLockIcon").transform;
        MidTitleLabel = transform.Find("MidBoard/MidTitleLabel").GetComponent<UILabel>();
        QuesPanelObj = transform.Find("QuesPanel").gameObject;
        SelectMonOpenObj = transform.Find("UnderPanel/UnderObj/Btns/SelectMonOpenObj").transform;
        SelectMonCloseObj = transform.Find("UnderPanel/UnderObj/Btns/SelectMonCloseObj").transform;
        GetRewardObj = transform.Find("UnderPanel/UnderObj/Btns/GetRewardObj").transform;
        AddSpeedObj = transform.Find("UnderPanel/UnderObj/Btns/AddSpeedObj").transform;

        // Area tiles are indexed by child order, and that index is used directly into
        // SearchAreahData and GameMain.saveData.SearchAreaData, so the children must be in area
        // order.
        Transform parentObj = transform.Find("AreaLists/Areas");
        for (int i = 0; i < parentObj.childCount; i++)
        {
            Areas.Add(parentObj.GetChild(i));
        }

        Transform parentObj2 = transform.Find("MidBoard/Items");
        for (int i = 0; i < parentObj2.childCount; i++)
        {
            Rewards.Add(parentObj2.GetChild(i));
        }

        Transform parentObj3 = transform.Find("SearchPanel/Members");
        for (int i = 0; i < parentObj3.childCount; i++)
        {
            FightMonsters.Add(parentObj3.GetChild(i));
        }
        // The search tables are built before the object is hidden, so they exist before Open runs
        // InitView. Hiding also stops FixedUpdate until Open activates the screen.
        InitSearchData();
        InitSearchEventData();
        gameObject.SetActive(false);
    }

    /// <summary>
    /// 開啟
    /// </summary>
    public void Open(int index = -1)
    {

        //頂部
        CoinLabel.text = GameMain.saveData.Coin.ToString();

        // Open refreshes the header and button captions from save data and the string table. It
        // stores the requested area (the default -1 means no area is selected) and redraws before
        // showing the screen.
        GoldLabel.text = GameMain.saveData.Gold.ToString();

        TitleLabel.text = DataTableManager.GetTableString(50200);

        PlayerLevel.text = GameMain.saveData.Level.ToString();

        HeartLabel.text = GameMain.saveData.Hp.ToString();

        // The heart maximum is a fixed 10 and is not read from save data.
        HeartMaxLabel.text = "/" + 10.ToString();

        MoveMaxLabel.text = "/" + GameMain.saveData.EnergyLimitValue.ToString();

        BackBtnLabel.text = DataTableManager.GetTableString(50027);

        ExploreTimeText.text = DataTableManager.GetTableString(50406);

        ExpText.text = DataTableManager.GetTableString(50010);

        SelectMonOpenObj.Find("Label").GetComponent<UILabel>().text = DataTableManager.GetTableString(50408);

        SelectMonCloseObj.Find("Label").GetComponent<UILabel>().text = DataTableManager.GetTableString(50408);

        GetRewardObj.Find("Label").GetComponent<UILabel>().text = DataTableManager.GetTableString(50417);

        AddSpeedObj.Find("Label").GetComponent<UILabel>().text = DataTableManager.GetTableString(50413);

        CurrentStageIndex = index;

        // InitView runs before SetActive so the first visible frame already shows the current
        // state.
        InitView();

        gameObject.SetActive(true);
    }

    /// <summary>
    /// 初始化畫面
    /// </summary>
    private void InitView()
    {

        // All four action buttons are hidden first. Only the branch matching the selected tile
        // calls ChangeNextBtn to show one, so with no selection (-1) none stay visible.
        GoldLabel.text = GameMain.saveData.Gold.ToString();

        SelectMonOpenObj.gameObject.SetActive(false);
        SelectMonCloseObj.gameObject.SetActive(false);
        GetRewardObj.gameObject.SetActive(false);
        AddSpeedObj.gameObject.SetActive(false);
        // 資料不能為空
        if (SearchAreahData != null && SearchEventData != null)
        {
            //最遠關卡的index
            ushort newestIndex = 0;
            //不能超過最後一關
            StageData stageDataTemp = DataTableManager.GetLastStage();
            // Clamps the furthest reached stage: a saved NewestStageID at or beyond the last
            // stage's ID is replaced by that ID.
            if (GameMain.saveData.NewestStageID >= stageDataTemp.ID)
            {
                newestIndex = stageDataTemp.ID;
            }
            else
            {
                newestIndex = GameMain.saveData.NewestStageID;
            }

            // The WorldID of that stage decides which tiles are open: tile i is open when WorldID
            // >= i. For example, WorldID 2 opens tiles 0, 1 and 2.
            StageData newestStageData = DataTableManager.GetStageData(newestIndex);


            // 計算log結果出來
            GetClipResult();

            // 清空Log移動距離
            LogGapCount = 0;

            // 回到原位
            LogPanelObj.transform.Find("LogLabel").transform.localPosition = new Vector3(LAG_ORIGIN_X, LAG_ORIGIN_Y, 0);
            // GetClipResult and the log scroll reset have already run, so the checks below see
            // up-to-date event lists. Each of the first eight tiles is in one of four states:
            // locked, idle (end time 0 or less), finished (end time reached, counting the ad
            // offset) or exploring. The selected tile also picks the matching button.
            for (ushort i = 0; i < Areas.Count; i++)
            {
                Transform child = Areas[i];
                // 在8個區塊以內的
                if (i <= 7)
                {
                    // 開放的場景區塊
                    if (newestStageData.WorldID >= i)
                    {
                        //沒有在探索
                        if (GameMain.saveData.SearchAreaData[(int)i].SearchAreaEndTime <= 0)
                        {
                            // Idle: no search has been started here. The tile shows no status, and
                            // if selected it offers SelectMonOpenObj (state 1).
                            child.Find("ExploreLabel").GetComponent<UILabel>().text = string.Empty;
                            child.Find("DownIcon").gameObject.SetActive(false);


                            //當顯示此區塊
                            if (CurrentStageIndex == i)
                            {
                                ChangeNextBtn(1);
                            }

                        }
                        // 注意這邊時間計算----------------------------------------------------------------------
                        // 探索完 需要計算時間 完成
                        else if (GameMain.saveData.SearchAreaData[(int)i].SearchAreaEndTime - GetNowTicks(i).Ticks <= 0)
                        {

                            // Finished: GetNowTicks adds ten minutes per watched ad, so a search
                            // can count as done before the wall clock reaches its end time.
                            // DownIcon marks a claimable reward, and the selected tile gets the
                            // reward button (state 3).
                            child.Find("ExploreLabel").GetComponent<UILabel>().text = string.Empty;
                            child.Find("DownIcon").gameObject.SetActive(true);

                            //當顯示此區塊
                            if (CurrentStageIndex == i)
                            {
                                ChangeNextBtn(3);
                            }
                        }
                        //還在探索時間
                        else
                        {

                            // Exploring: a status text is shown and the selected tile gets the ad
                            // speed-up button (state 4).
                            child.Find("ExploreLabel").GetComponent<UILabel>().text = DataTableManager.GetTableString(50412);
                            child.Find("DownIcon").gameObject.SetActive(false);


                            //當顯示此區塊的時候
                            if (CurrentStageIndex == i)
                            {
                                ChangeNextBtn(4);
                            }

                        }
                        // Open tiles use sprite index + "s" in the general colour; locked tiles
                        // below use the same sprite tinted black.
                        child.Find("icon").GetComponent<UISprite>().spriteName = i.ToString() + "s";
                        child.Find("icon").GetComponent<UISprite>().color = GameMain.COLOR_FOR_GENERAL;
                    }
                    // 沒開放
                    else
                    {
                        // Locked: the reached world index is below this tile. If selected, it
                        // shows SelectMonCloseObj (state 2).
                        child.Find("ExploreLabel").GetComponent<UILabel>().text = string.Empty;
                        child.Find("DownIcon").gameObject.SetActive(false);
                        child.Find("icon").GetComponent<UISprite>().color = Color.black;
                        child.Find("icon").GetComponent<UISprite>().spriteName = i.ToString() + "s";

                        //當是顯示這一項的時候
                        if (CurrentStageIndex == i)
                        {
                            ChangeNextBtn(2);
                        }

                    }
                    // 顯示顯示強調用的拍片蓋上去 意思是這個正在看
                    if (CurrentStageIndex == i)
                    {
                        // GlowBg marks the selected tile; every other tile among the first eight
                        // has it switched off.
                        child.Find("GlowBg").gameObject.SetActive(true);
                    }
                    else
                    {
                        child.Find("GlowBg").gameObject.SetActive(false);
                    }


                }
                // 其他非目前開放就是關閉
                else
                {
                    // Tiles past index 7 have no entry in SearchAreahData, and SelectArea ignores
                    // indexes above 7. They only get the plain icon and no status.
                    child.Find("icon").GetComponent<UISprite>().spriteName = string.Empty;
                    child.Find("ExploreLabel").GetComponent<UILabel>().text = string.Empty;
                    child.Find("DownIcon").gameObject.SetActive(false);
                    child.Find("icon").GetComponent<UISprite>().spriteName = i.ToString() + "s";

                }
            }

            // 沒有選的情況
            if (CurrentStageIndex == -1)
            {
                // No area is selected, so the panel shows placeholder texts and an empty reward
                // row, and the log is hidden.
                AreaTitleLabel.text = DataTableManager.GetTableString(50404);
                ExploreTimeLabel.text = string.Empty;
                ExpLabel.text = string.Empty;
                AreaContectLabel.text = DataTableManager.GetTableString(50405);
                DesLabelLabel.text = DataTableManager.GetTableString(50410);
                LogPanelObj.gameObject.SetActive(false);
                SetReward(new List<SearchItemVo>());
                MidTitleLabel.text = DataTableManager.GetTableString(50407);

                // Five zero IDs clear five member icons, and passing true hides the lock icon.
                // SetMonster therefore needs at least five member slots here.
                List<uint> emptyAreaMonsters = new List<uint>();
                emptyAreaMonsters.Add(0);
                emptyAreaMonsters.Add(0);
                emptyAreaMonsters.Add(0);
                emptyAreaMonsters.Add(0);
                emptyAreaMonsters.Add(0);
                SetMonster(emptyAreaMonsters, true);
            }
            else
            {
                // An area is selected. Its name comes from world map data keyed by the same index,
                // and the panel then follows that area's search state.
                WorldMapData worldMapData = DataTableManager.GetWorldMapData((uint)CurrentStageIndex);
                AreaTitleLabel.text = DataTableManager.GetTableString(worldMapData.NameID);
                // 沒有探索 顯示基本
                if (GameMain.saveData.SearchAreaData[CurrentStageIndex].SearchAreaEndTime <= 0)
                {
                    //用靜態搜尋的時間
                    TimeSpan cellTime = new TimeSpan(SearchAreahData[CurrentStageIndex].SearchNeedTime);
                    // Idle: shows the area's full search duration from the static table as
                    // HH:MM:SS built from the TimeSpan parts, plus its drop list without counts.
                    ExploreTimeLabel.text = cellTime.Hours.ToString("00") + ":" + cellTime.Minutes.ToString("00") + ":" + cellTime.Seconds.ToString("00");
                    ExpLabel.text = SearchAreahData[CurrentStageIndex].SearchEndGetExp.ToString();
                    DesLabelLabel.text = DataTableManager.GetTableString(50410);
                    AreaContectLabel.text = DataTableManager.GetTableString(SearchAreahData[CurrentStageIndex].DescriptionID);
                    LogPanelObj.gameObject.SetActive(false);
                    SetReward(SearchAreahData[CurrentStageIndex].DropItems);
                    MidTitleLabel.text = DataTableManager.GetTableString(50407);
                }
                // 探索完 需要計算時間 完成
                else if (GameMain.saveData.SearchAreaData[CurrentStageIndex].SearchAreaEndTime - GetNowTicks(CurrentStageIndex).Ticks <= 0)
                {
                    // Finished: the timer is fixed at zero, and the full log and found-item counts
                    // are shown. The description line shows the experience that claiming will
                    // grant.
                    ExploreTimeLabel.text = "00:00:00";
                    AreaContectLabel.text = string.Empty;
                    LogPanelObj.gameObject.SetActive(true);
                    ExpLabel.text = SearchAreahData[CurrentStageIndex].SearchEndGetExp.ToString();
                    ShowSearchLog(GameMain.saveData.SearchAreaData[CurrentStageIndex].EventList,
                                  GameMain.saveData.SearchAreaData[CurrentStageIndex].EventContent);

                    // 分析跟怪物相關的加總出所有界線
                    SetSearchReward(GameMain.saveData.SearchAreaData[CurrentStageIndex].EventList,
                                    GameMain.saveData.SearchAreaData[CurrentStageIndex].EventContent);

                    // 計算總戰鬥經驗
                    Dictionary<uint, int> SearchItems = new Dictionary<uint, int>();
                    // Same tally as GetReward, so the shown experience matches the payout: base
                    // end experience plus one kill bonus per type-2 event. Example: events
                    // [1,2,3,2] give the base plus two kill bonuses.
                    List<int> EventList = GameMain.saveData.SearchAreaData[CurrentStageIndex].EventList;
                    List<uint> EventContent = GameMain.saveData.SearchAreaData[CurrentStageIndex].EventContent;
                    int getTotalExp = SearchAreahData[CurrentStageIndex].SearchEndGetExp;
                    for (int i = 0; i < EventList.Count; i++)
                    {
                        // 如果有找到東西
                        if (EventList[i] == 1)
                        {
                            if (SearchItems.ContainsKey(EventContent[i]))
                            {
                                SearchItems[EventContent[i]] = SearchItems[EventContent[i]] + 1;
                            }
                            else
                            {
                                SearchItems.Add(EventContent[i], 1);
                            }
                        }
                        // 相遇怪物
                        else if (EventList[i] == 2)
                        {
                            getTotalExp = getTotalExp + SearchAreahData[CurrentStageIndex].SearchKillGetExp;
                        }
                    }

                    // The total sits inside the colour tags so only the number is tinted.
                    DesLabelLabel.text = DataTableManager.GetTableString(50424) + " " + SEARCHLOG_TIMECOLOR_RGBA
                                         + getTotalExp + SEARCHLOG_TIMECOLOR_RGBA_END;
                    MidTitleLabel.text = DataTableManager.GetTableString(50456);
                }
                // 探索之中
                else
                {
                    AreaContectLabel.text = string.Empty;
                    // Remaining time is the end time minus the ad-shifted now, so each watched ad
                    // shortens the shown countdown by ten minutes.
                    TimeSpan cellTime = new TimeSpan(GameMain.saveData.SearchAreaData[CurrentStageIndex].SearchAreaEndTime - GetNowTicks(CurrentStageIndex).Ticks);
                    ExploreTimeLabel.text = cellTime.Hours.ToString("00") + ":" + cellTime.Minutes.ToString("00") + ":" + cellTime.Seconds.ToString("00");
                    ExpLabel.text = SearchAreahData[CurrentStageIndex].SearchEndGetExp.ToString();
                    LogPanelObj.gameObject.SetActive(true);
                    ShowSearchLog(GameMain.saveData.SearchAreaData[CurrentStageIndex].EventList,
                                  GameMain.saveData.SearchAreaData[CurrentStageIndex].EventContent);
                    SetSearchReward(GameMain.saveData.SearchAreaData[CurrentStageIndex].EventList,
                                    GameMain.saveData.SearchAreaData[CurrentStageIndex].EventContent);
                    DesLabelLabel.text = DataTableManager.GetTableString(50422);
                    MidTitleLabel.text = DataTableManager.GetTableString(50456);
                }

                // 設定怪物
                SetMonster(GameMain.saveData.SearchAreaData[CurrentStageIndex].SearchAreaMonsterID, GameMain.saveData.SearchAreaData[CurrentStageIndex].IsTeamUnlock);

            }
        }
    }

    /// <summary>
    /// 選擇區域
    /// </summary>
    /// <param name="AreaNumber"></param>
    public void SelectArea(string AreaNumber)
    {
        // Convert.ToInt32 throws on non-numeric text. Indexes above 7 are ignored because only
        // eight areas have search data, and "-1" returns to the no-selection view.
        int income = Convert.ToInt32(AreaNumber);
        if (income > 7)
        {
            // 超過的都不算數
            return;
        }
        CurrentStageIndex = income;
        InitView();
    }

    /// <summary>
    /// 選擇隊員探索
    /// </summary>
    public void ToSelectMonSearching()
    {
        // Member selection opens only when an area is selected; the member-edit screen is shown
        // behind a fade mask.
        if (CurrentStageIndex != -1)
        {
            UI000_Common.Inst.OpenAlphaMask(0.3f, 1, null);
            GameMain.Inst.ShowUI(UIMember.UI037_SearchMemberEdit);
        }
    }

    /// <summary>
    /// 領取戰利品
    /// </summary>
    public void GetReward()
    {
        // 背包已經滿了 不能領
        if (GameMain.Inst.CheckItemPackFull())
        {
            // A full item pack blocks the whole claim and leaves the search state untouched, so
            // the player can claim later.
            UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(50237));
        }
        // 可以領
        else
        {

            // 總共要替換獎勵的項目們
            Dictionary<uint, int> SearchItems = new Dictionary<uint, int>();
            // Tallies found items per item ID, and experience as base end experience plus the kill
            // bonus for each type-2 event. Example: events [1,1,2] with contents [A,A,k] give two
            // of item A and the base plus one kill bonus.
            List<int> EventList = GameMain.saveData.SearchAreaData[CurrentStageIndex].EventList;
            List<uint> EventContent = GameMain.saveData.SearchAreaData[CurrentStageIndex].EventContent;
            int getTotalExp = SearchAreahData[CurrentStageIndex].SearchEndGetExp;
            for (int i = 0; i < EventList.Count; i++)
            {
                // 如果有找到東西
                if (EventList[i] == 1)
                {
                    if (SearchItems.ContainsKey(EventContent[i]))
                    {
                        SearchItems[EventContent[i]] = SearchItems[EventContent[i]] + 1;
                    }
                    else
                    {
                        SearchItems.Add(EventContent[i], 1);
                    }
                }
                // 相遇怪物
                else if (EventList[i] == 2)
                {
                    getTotalExp = getTotalExp + SearchAreahData[CurrentStageIndex].SearchKillGetExp;
                }
            }

            // 給予物品
            foreach (KeyValuePair<uint, int> kvp in SearchItems)
            {
                for (int i = 0; i < kvp.Value; i++)
                {
                    // Each counted unit is created and added on its own, so two finds of one ID
                    // add two items.
                    ItemUnit tar = ItemManager.Inst.CreateItem(kvp.Key);
                    ItemManager.Inst.AddItem(tar);
                }
            }

            // 獎勵經驗給怪物
            for (int i = 0; i < GameMain.saveData.SearchAreaData[CurrentStageIndex].SearchAreaMonsterID.Count; i++)
            {
                // Each member slot with a non-zero ID gets the full experience total; 0 marks an
                // empty slot. The ID is used directly as the PlayerPack key. Monsters at or above
                // PLAYER_MONSTER_LEVEL_LIMIT gain nothing and have currentExp set to 0.
                uint tarID = GameMain.saveData.SearchAreaData[CurrentStageIndex].SearchAreaMonsterID[i];
                // 隊伍裡的怪物ID
                if (tarID != 0)
                {
                    // 目前等級是沒有超過玩家等級
                    if (GameMain.Inst.PlayerPack[tarID].Ability.Lv < GameMain.Inst.PLAYER_MONSTER_LEVEL_LIMIT)
                    {
                        // 經驗值給怪物
                        uint addExp = GameMain.Inst.PlayerPack[tarID].Tool_AddExpToCurrentExp((uint)getTotalExp);
                        // 升級數值
                        ushort addLv = (ushort)(GameMain.Inst.PlayerPack[tarID].Tool_InsertExpToUpLevel((uint)getTotalExp));

                        // 賦值更新
                        GameMain.Inst.PlayerPack[tarID].Ability.currentExp = addExp;
                        // Both Tool_ results are computed from the same starting ability before
                        // either is written back. The level gain is then added to the existing
                        // level.
                        GameMain.Inst.PlayerPack[tarID].Ability.Lv = (ushort)(GameMain.Inst.PlayerPack[tarID].Ability.Lv + addLv);
                    }
                    else
                    {
                        // 清空經驗
                        GameMain.Inst.PlayerPack[tarID].Ability.currentExp = 0;
                    }
                }
            }

            UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(50418));

            // 清空探索資料
            GameMain.saveData.SearchAreaData[CurrentStageIndex].SearchAreaEndTime = 0;
            // With the end time at 0 the area is idle again. Fresh lists and a zero ad counter
            // mean the next search starts with no events and no time offset. Member IDs and
            // IsTeamUnlock are kept.
            GameMain.saveData.SearchAreaData[CurrentStageIndex].EventList = new List<int>();
            GameMain.saveData.SearchAreaData[CurrentStageIndex].EventContent = new List<uint>();
            GameMain.saveData.SearchAreaData[CurrentStageIndex].ViewADCounter = 0;


            // Saved before reopening so the claim and the cleared state persist; Open then redraws
            // the area as idle.
            GameMain.Inst.Save();

            Open(CurrentStageIndex);
        }
    }

    /// <summary>
    /// 探索時間看廣告
    /// </summary>
    public void ViewAd()
    {
        // A loading tip is shown, then ADManager reports readiness through RewardLoadComplete or
        // RewardLoadFault. Only a finished playback (AdRewardPlayEnd) grants the speed-up.
        UI000_Common.Inst.ShowTipLoading(true);

        ADManager.Inst.CheckRewardIsReady(RewardLoadComplete, RewardLoadFault);
    }

    /// <summary>
    /// 回傳影片下載成功後
    /// </summary>
    private void RewardLoadComplete()
    {
        print("回傳影片下載 - 成功");

        // When the ad is ready it plays, and AdRewardPlayEnd runs at its end. The loading tip is
        // hidden there, not here.
        ADManager.Inst.ShowRewardAD(AdRewardPlayEnd);
    }

    /// <summary>
    /// 回傳影片下載失敗後
    /// </summary>
    private void RewardLoadFault()
    {
        print("回傳影片下載 - 失敗");
        // The loading tip has to be hidden on this path too, or it stays on screen; an error
        // dialog follows.
        UI000_Common.Inst.ShowTipLoading(false);
        UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(50288));
    }

    /// <summary>
    /// 完成寫下處理
    /// </summary>
    private void AdRewardPlayEnd()
    {
        print("完成影片 加速10分鐘");
        UI000_Common.Inst.ShowTipLoading(false);

        // Each ad raises ViewADCounter, which GetNowTicks turns into ten more minutes of elapsed
        // time. Example: a 60-minute search with two ads ends 20 real minutes sooner.
        // GetClipResult, run inside the InitView below, already sees the extra time, so a slice
        // may be generated at once.
        GameMain.saveData.SearchAreaData[CurrentStageIndex].ViewADCounter++;

        GameMain.Inst.Save();

        InitView();
    }

    #endregion

    /// <summary>
    /// 顯示探索過程
    /// </summary>
    private void ShowSearchLog(List<int> EventList, List<uint> EventContent)
    {
        // Builds one log line per event. Line i carries the fixed slice time (i+1)×10 minutes
        // instead of a real clock time.
        UILabel LogLabel = LogPanelObj.transform.Find("LogLabel").GetComponent<UILabel>();
        StringBuilder Str = new StringBuilder();
        for (int i = 0; i < EventList.Count; i++)
        {
            //加入時間顯示 [FFE092FF]
            Str.Append(SEARCHLOG_TIMECOLOR_RGBA);
            // Example: i = 5 gives 60 minutes, shown as 01:00:00.
            TimeSpan cellTime = new TimeSpan(10 * (i + 1) * TimeSpan.TicksPerMinute);
            Str.Append(cellTime.Hours.ToString("00") + ":" + cellTime.Minutes.ToString("00") + ":" + cellTime.Seconds.ToString("00"));
            Str.Append(SEARCHLOG_TIMECOLOR_RGBA_END + " ");

            // Type 1 appends the found item's name, and type 2 puts the event content (the kill
            // experience stored by GetClipResult) into the {#a} placeholder. Type 3 uses a fixed
            // text; any other type leaves only the timestamp.
            if (EventList[i] == 1)
            {
                ItemData itemData = DataTableManager.GetItemData(EventContent[i]);
                Str.Append(DataTableManager.GetTableString(50420) + " " + DataTableManager.GetTableString(itemData.NameID));
            }
            else if (EventList[i] == 2)
            {
                Str.Append(DataTableManager.GetTableString(50421).Replace("{#a}", EventContent[i].ToString()));
            }
            else if (EventList[i] == 3)
            {
                Str.Append(DataTableManager.GetTableString(50423));
            }

            // Lines are joined by newlines with none after the last, so a single event gives one
            // line with no trailing break.
            if (EventList.Count != 1)
            {
                if (i != EventList.Count - 1)
                {
                    Str.Append("\n");
                }
            }
        }

        LogLabel.text = Str.ToString();
    }

    /// <summary>
    /// Log向上
    /// </summary>
    public void LogUpClick()
    {
        UILabel LogLabel = LogPanelObj.transform.Find("LogLabel").GetComponent<UILabel>();
        // Scrolling is limited to label height / LOG_GAP − 3 steps, using integer division.
        // Example: a label 420 high allows 7 − 3 = 4 steps; once LogGapCount is 4, further clicks
        // do nothing.
        int maxCount = LogLabel.height / LOG_GAP - 3;
        maxCount = maxCount - LogGapCount;
        if (maxCount > 0)
        {
            LogGapCount++;
            // Each step moves the label's local y down by LOG_GAP from LAG_ORIGIN_Y: −130, −190,
            // −250 and so on, while x stays at the origin.
            LogLabel.transform.localPosition = new Vector3(LAG_ORIGIN_X, LAG_ORIGIN_Y - (LogGapCount * LOG_GAP));
        }

    }

    /// <summary>
    /// Log向下
    /// </summary>
    public void LogDownClick()
    {
        UILabel LogLabel = LogPanelObj.transform.Find("LogLabel").GetComponent<UILabel>();
        // LogGapCount never drops below 0, so the label returns at most to its origin.
        if (LogGapCount > 0)
        {
            LogGapCount--;
            LogLabel.transform.localPosition = new Vector3(LAG_ORIGIN_X, LAG_ORIGIN_Y - (LogGapCount * LOG_GAP));
        }
    }

    /// <summary>
    /// 設定超酷獎勵排序
    /// </summary>
    /// <param name="rewards"></param>
    private void SetReward(List<SearchItemVo> rewards)
    {
        // Shows the area's possible drops as icons without counts. Slots past the list length are
        // cleared, and list entries beyond the slot count are not shown.
        for (int i = 0; i < Rewards.Count; i++)
        {
            // 有 Item可以排再會子加說明
            if (i < rewards.Count)
            {
                ItemData tempData = DataTableManager.GetItemData(rewards[i].ID);
                Rewards[i].Find("HeadIcon").GetComponent<UISprite>().spriteName = tempData.Art2D;
            }
            // 沒有Item的時候
            else
            {
                Rewards[i].Find("HeadIcon").GetComponent<UISprite>().spriteName = string.Empty;
            }
            //眉角顯示要沒有 因為沒有找到過東西
            Rewards[i].Find("CountLabel").gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 設定獎勵跟物件叢集
    /// </summary>
    private void SetSearchReward(List<int> EventList, List<uint> EventContent)
    {
        // 總共要替換獎勵的項目們
        Dictionary<uint, int> SearchItems = new Dictionary<uint, int>();
        // Counts found items (type-1 events) per item ID; other event types are skipped here.
        for (int i = 0; i < EventList.Count; i++)
        {
            // 如果有找到東西
            if (EventList[i] == 1)
            {
                if (SearchItems.ContainsKey(EventContent[i]))
                {
                    SearchItems[EventContent[i]] = SearchItems[EventContent[i]] + 1;
                }
                else
                {
                    SearchItems.Add(EventContent[i], 1);
                }
            }
        }


        // 隱藏現有獎勵 畫面
        for (int i = 0; i < Rewards.Count; i++)
        {
            // Every slot is cleared first so icons from a previously viewed area don't stay
            // behind.
            Rewards[i].Find("HeadIcon").GetComponent<UISprite>().spriteName = string.Empty;
            Rewards[i].Find("CountLabel").gameObject.SetActive(false);
        }

        // Slots are filled in dictionary enumeration order with no bound check, so the count of
        // distinct found IDs must not exceed the slot count. Events made by GetClipResult only use
        // the area's drop list, which has three or four entries.
        int count = 0;
        foreach (KeyValuePair<uint, int> kvp in SearchItems)
        {
            ItemData tempData = DataTableManager.GetItemData(kvp.Key);
            Rewards[count].Find("HeadIcon").GetComponent<UISprite>().spriteName = tempData.Art2D;
            // 數量
            Rewards[count].Find("CountLabel").gameObject.SetActive(true);
            Rewards[count].Find("CountLabel").GetComponent<UILabel>().text = kvp.Value.ToString();
            count++;
        }

    }

    /// <summary>
    /// 設定怪物
    /// </summary>
    /// <param name="SearchAreaMonsterID"></param>
    private void SetMonster(List<uint> SearchAreaMonsterID, bool IsTeamUnlock)
    {
        //開啟上鎖狀態
        if (IsTeamUnlock)
        {
            // The lock icon is shown while IsTeamUnlock is false.
            TeamLockIcon.gameObject.SetActive(false);
        }
        else
        {
            TeamLockIcon.gameObject.SetActive(true);
        }


        // Loops over the given IDs, not over the slots, so FightMonsters needs at least as many
        // children; slots beyond the list keep their old icons. ID 0 clears a slot.
        for (int i = 0; i < SearchAreaMonsterID.Count; i++)
        {
            if (SearchAreaMonsterID[i] == 0)
            {
                FightMonsters[i].Find("HeadIcon").GetComponent<UISprite>().spriteName = string.Empty;
            }
            else
            {
                MonsterData tempMon = DataTableManager.GetMonsterData(SearchAreaMonsterID[i]);
                FightMonsters[i].Find("HeadIcon").GetComponent<UISprite>().spriteName = tempMon.Art;
            }
        }
    }

    /// <summary>
    /// 打開問號
    /// </summary>
    public void OpenQuestion()
    {
        // 打開
        QuesPanelObj.gameObject.SetActive(true);

        // 置換大小
        QuesPanelObj.GetComponent<TweenScale>().ResetToBeginning();
        // Restarting the scale tween from its beginning makes the panel animate on every open, not
        // only the first.
        QuesPanelObj.GetComponent<TweenScale>().PlayForward();

        // 寫入說明
        Transform labelPanel = QuesPanelObj.transform.Find("Labels");
        string tarStr = string.Empty;
        // The first six label children get fixed help strings in order. Any further children reuse
        // the sixth string, because tarStr keeps its last value.
        for (int i = 0; i < labelPanel.childCount; i++)
        {
            if (i == 0)
            {
                tarStr = DataTableManager.GetTableString(50425);
            }
            else if (i == 1)
            {
                tarStr = DataTableManager.GetTableString(50426);
            }
            else if (i == 2)
            {
                tarStr = DataTableManager.GetTableString(50427);
            }
            else if (i == 3)
            {
                tarStr = DataTableManager.GetTableString(50428);
            }
            else if (i == 4)
            {
                tarStr = DataTableManager.GetTableString(50429);
            }
            else if (i == 5)
            {
                tarStr = DataTableManager.GetTableString(50430);
            }
            labelPanel.GetChild(i).GetComponent<UILabel>().text = tarStr;
        }
    }

    /// <summary>
    /// 關閉問號
    /// </summary>
    public void CloseQuestion()
    {
        QuesPanelObj.gameObject.SetActive(false);
    }

    /// <summary>
    /// 打開隊伍鎖定
    /// </summary>
    public void UnLockTeamMemner()
    {

        // 顯示需要金額300
        if (GameMain.saveData.Gold < 300)
        {
            // Unlocking costs 300 gold. With less, a dialog only informs the player; otherwise a
            // question dialog is shown with ConfirmResetTalentPoint as its callback.
            UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(50454));
        }
        else
        {

            UI000_Common.Inst.ShowQuesConfirmDialog(DataTableManager.GetTableString(50432), ConfirmResetTalentPoint);
        }
    }

    /// <summary>
    /// 打開第5隊伍人數
    /// </summary>
    private void ConfirmResetTalentPoint()
    {
        // 花300金
        GameMain.saveData.Gold = GameMain.saveData.Gold - 300;

        // 打開隊伍鎖
        GameMain.saveData.SearchAreaData[CurrentStageIndex].IsTeamUnlock = true;

        // The 300 gold is deducted and IsTeamUnlock is set for the selected area only, then saved
        // and redrawn, so the lock icon disappears for that area alone.
        GameMain.Inst.Save();

        InitView();
    }

    /// <summary>
    /// 取得最後秒數的結果log是什麼
    /// </summary>
    public void GetClipResult()
    {
        // 確認隨機出的清單有沒有被清過
        if (SearchAreahData != null && SearchEventData != null)
        {
            // For each area with a running search, works out how many ten-minute slices have
            // elapsed and appends that number minus the events already stored, so repeated calls
            // never duplicate events. SearchAreahData and the save data need an entry for every
            // tile index.
            for (ushort i = 0; i < Areas.Count; i++)
            {
                SearchingData tempSearch = GameMain.saveData.SearchAreaData[i];
                if (tempSearch.SearchAreaEndTime > 0)
                {
                    //計算高達幾段的事件增加
                    TimeSpan clipTime = new TimeSpan(SearchAreahData[i].SearchNeedTime
                                                     - (tempSearch.SearchAreaEndTime - GetNowTicks(i).Ticks));

                    // 取出最後已經最大多少個 log
                    int endClipCount = (int)(clipTime.TotalMinutes / 10);

                    //不要超過限制
                    long clipLimit = SearchAreahData[i].SearchNeedTime / SEARCH_CLIP_NEED_TIME;
                    // Example: a 60-minute search with 25 minutes left has 35 elapsed minutes,
                    // giving 3 slices. The cap of SearchNeedTime / 10 minutes (6 here) stops a
                    // finished search, whose remaining time is negative, from producing more
                    // events than it has slices.
                    if (endClipCount > clipLimit)
                    {
                        //超過該表數量 要切割到限制
                        endClipCount = (int)clipLimit;
                    }

                    //與目前已經交出來的資訊量比較 找出最後變化值
                    int dur = endClipCount - tempSearch.EventList.Count;
                    // dur is the number of slices with no event yet: with 3 slices and 1 stored
                    // event, two events are drawn now. Zero or less adds nothing.
                    if (dur > 0)
                    {

                        for (int k = 0; k < dur; k++)
                        {
                            //權重相關的亂數概念
                            int tarResultValue = 0;
                            int tarResultStr = 0;
                            int resultStrValue = 0;
                            int resultFinalNumber = 0;
                            for (int j = 0; j < SearchEventData.Count; j++)
                            {
                                // Weighted draw: sum the event rates (20 + 30 + 50 = 100 for the
                                // table from InitSearchEventData), pick a number, then walk the
                                // running totals until one reaches it.
                                resultStrValue += SearchEventData[j].Rate;
                            }
                            // The integer Random.Range excludes its upper bound, so the pick is
                            // 1..99 for a total of 100. Example: a pick of 45 passes 20, then
                            // reaches 50 at the second entry and gives event ID 2.
                            tarResultValue = UnityEngine.Random.Range(1, resultStrValue);
                            for (int j = 0; j < SearchEventData.Count; j++)
                            {
                                tarResultStr += SearchEventData[j].Rate;
                                if (tarResultStr >= tarResultValue)
                                {
                                    resultFinalNumber = SearchEventData[j].SearchEventID;
                                    break;
                                }
                            }
                            //給定最後事件
                            tempSearch.EventList.Add(resultFinalNumber);

                            //挑選物品結果
                            if (resultFinalNumber == 1)
                            {
                                // The item draw uses the same running-total scheme over the area's
                                // drop rates and stores the drop's ID. For area 0 (rates 10, 30,
                                // 60), a pick of 35 stops at the total 40, the second drop.
                                int tarIndexValue = 0;
                                int tarIndexStr = 0;
                                int indexStrValue = 0;
                                int indexFinalNumber = 0;
                                for (int j = 0; j < SearchAreahData[i].DropItems.Count; j++)
                                {
                                    indexStrValue += SearchAreahData[i].DropItems[j].Rate;
                                }
                                tarIndexValue = UnityEngine.Random.Range(1, indexStrValue);
                                for (int j = 0; j < SearchAreahData[i].DropItems.Count; j++)
                                {
                                    tarIndexStr += SearchAreahData[i].DropItems[j].Rate;
                                    if (tarIndexStr >= tarIndexValue)
                                    {
                                        indexFinalNumber = j;
                                        break;
                                    }
                                }
                                // 物品
                                tempSearch.EventContent.Add(SearchAreahData[i].DropItems[indexFinalNumber].ID);
                            }
                            //戰鬥
                            else if (resultFinalNumber == 2)
                            {
                                // A battle stores the area's kill experience as its content, which
                                // ShowSearchLog prints. Every event adds exactly one content
                                // entry, so EventList and EventContent stay the same length.
                                tempSearch.EventContent.Add((uint)SearchAreahData[i].SearchKillGetExp);
                            }
                            else
                            {
                                tempSearch.EventContent.Add(0);
                            }
                        }
                    }

                }
            }
        }
    }

    /// <summary>
    /// 測試探索
    /// </summary>
    public void TestSearch()
    {

        if (CurrentStageIndex != -1)
        {
            // Starts a search on the selected area without member selection. The end time is the
            // real now plus the area's duration, and the ad counter is reset below.
            System.DateTime getEndTicksTime = new System.DateTime(System.DateTime.Now.Ticks + SearchAreahData[CurrentStageIndex].SearchNeedTime);
            GameMain.saveData.SearchAreaData[CurrentStageIndex].SearchAreaEndTime = getEndTicksTime.Ticks;
            // Fixed monster IDs go into the first three member slots, so SearchAreaMonsterID must
            // already hold at least three entries.
            GameMain.saveData.SearchAreaData[CurrentStageIndex].SearchAreaMonsterID[0] = 10002;
            GameMain.saveData.SearchAreaData[CurrentStageIndex].SearchAreaMonsterID[1] = 10003;
            GameMain.saveData.SearchAreaData[CurrentStageIndex].SearchAreaMonsterID[2] = 10005;


            GameMain.saveData.SearchAreaData[CurrentStageIndex].EventList = new List<int>();
            GameMain.saveData.SearchAreaData[CurrentStageIndex].EventContent = new List<uint>();
            GameMain.saveData.SearchAreaData[CurrentStageIndex].ViewADCounter = 0;
            InitView();
        }

    }


    /// <summary>
    /// 回到 關卡前頁面
    /// </summary>
    public void Back()
    {
        //回到場景
        UI000_Common.Inst.OpenAlphaMask(0.3f, 0, BackFinish);
    }

    /// <summary>
    /// 回去的完成
    /// </summary>
    private void BackFinish()
    {
        // Called by the fade mask when it finishes, switching to the main screen.
        GameMain.Inst.ShowUI(UIMember.UI002_Main);
    }

    /// <summary>
    /// Frame偵測 數值顯示
    /// </summary>
    void FixedUpdate()
    {

        // Energy and its recovery timer refresh every fixed step; the search countdown below
        // refreshes only once TimeCounter reaches one second. Inside FixedUpdate, Time.deltaTime
        // returns the fixed step length.
        MoveLabel.text = GameMain.saveData.Energy.ToString();
        EnergyRcTimeLabel.text = GameMain.Inst.funcGetRecoverEnergyTimerString();
        if (CurrentStageIndex != -1 && GameMain.saveData.SearchAreaData != null)
        {
            // 當探索時間 大於0
            if (TimeCounter >= TimeOneSec && GameMain.saveData.SearchAreaData[CurrentStageIndex].SearchAreaEndTime > 0)
            {
                //計算實際秒數
                long Ticks = GameMain.saveData.SearchAreaData[CurrentStageIndex].SearchAreaEndTime - GetNowTicks(CurrentStageIndex).Ticks;
                // Positive ticks mean the search is still running. The countdown is redrawn, and
                // InitView runs only when the elapsed slices outnumber the stored events, which
                // adds the new event and refreshes the log.
                if (Ticks > 0)
                {
                    TimeSpan cellTime = new TimeSpan(Ticks);
                    //回到熟悉格式
                    ExploreTimeLabel.text = cellTime.Hours.ToString("00") + ":" + cellTime.Minutes.ToString("00") + ":" + cellTime.Seconds.ToString("00");
                    //當經過的段數多於已產生的事件時 = 10 20 30 分鐘
                    if ((SearchAreahData[CurrentStageIndex].SearchNeedTime - Ticks) / SEARCH_CLIP_NEED_TIME > GameMain.saveData.SearchAreaData[CurrentStageIndex].EventList.Count)
                    {
                        // Example: a 60-minute search with 39 minutes left has 21 elapsed minutes,
                        // which is 2 slices. With 1 stored event, this call adds the second.
                        InitView();
                    }
                }
                else
                {
                    ExploreTimeLabel.text = "00:00:00";
                    // Once time is up, InitView runs only while the reward button is still hidden,
                    // so the finished view is built once instead of every second.
                    if (!GetRewardObj.gameObject.activeSelf)
                    {
                        InitView();
                    }
                }
                // The counter resets only after a countdown check. With no search running (end
                // time 0 or less) it keeps growing, so the check runs right away once a search
                // starts.
                TimeCounter = 0;
            }
            else
            {
                TimeCounter = TimeCounter + Time.deltaTime;
            }
        }
    }

    /// <summary>
    /// 掛變數的更新方式
    /// </summary>
    /// <param name="numner"></param>
    private void ChangeNextBtn(byte numner)
    {
        SelectMonOpenObj.gameObject.SetActive(false);
        SelectMonCloseObj.gameObject.SetActive(false);
        GetRewardObj.gameObject.SetActive(false);
        AddSpeedObj.gameObject.SetActive(false);
        // Hides all four buttons, then shows one: 1 SelectMonOpenObj (idle open area), 2
        // SelectMonCloseObj (locked area), 3 GetRewardObj (finished), 4 AddSpeedObj (exploring).
        // Any other value leaves all four hidden.
        if (numner == 1)
        {
            //出發搜尋
            SelectMonOpenObj.gameObject.SetActive(true);
        }
        else if (numner == 2)
        {
            //出發搜尋
            SelectMonCloseObj.gameObject.SetActive(true);
        }
        else if (numner == 3)
        {
            //領獎
            GetRewardObj.gameObject.SetActive(true);
        }
        else if (numner == 4)
        {
            // 探索時間看廣告
            AddSpeedObj.gameObject.SetActive(true);
        }

    }

    /// <summary>
    /// 搜尋資料初始化
    /// </summary>
    private void InitSearchData()
    {

        // Builds the per-area table in area order. Each AddDropItem entry is read back through
        // DropItems as ID and Rate. The draw in GetClipResult sums the actual rates, so they need
        // not total 100. Areas 0–4 have three drops and areas 5–7 have four.
        SearchAreahData = new List<SearchAreaDataVo>();
        SearchAreaDataVo data1 = new SearchAreaDataVo(5700, 10 * 60, 150, 10, 50457);
        data1.AddDropItem(50143, 10);
        data1.AddDropItem(50100, 30);
        data1.AddDropItem(50160, 60);
        SearchAreaDataVo data2 = new SearchAreaDataVo(5701, 60 * 60, 780, 15, 50458);
        data2.AddDropItem(50090, 10);
        data2.AddDropItem(50100, 30);
        data2.AddDropItem(50010, 60);
        SearchAreaDataVo data3 = new SearchAreaDataVo(5702, 90 * 60, 1125, 20, 50459);
        data3.AddDropItem(50012, 10);
        data3.AddDropItem(50219, 30);
        data3.AddDropItem(50009, 60);
        SearchAreaDataVo data4 = new SearchAreaDataVo(5703, 120 * 60, 1440, 25, 50460);
        data4.AddDropItem(50179, 10);
        data4.AddDropItem(50071, 30);
        data4.AddDropItem(50026, 60);
        SearchAreaDataVo data5 = new SearchAreaDataVo(5704, 150 * 60, 1725, 30, 50461);
        data5.AddDropItem(50085, 10);
        data5.AddDropItem(50190, 30);
        data5.AddDropItem(50008, 60);
        SearchAreaDataVo data6 = new SearchAreaDataVo(5705, 180 * 60, 1980, 40, 50462);
        data6.AddDropItem(50115, 10);
        data6.AddDropItem(50165, 30);
        data6.AddDropItem(50029, 30);
        data6.AddDropItem(50007, 30);
        SearchAreaDataVo data7 = new SearchAreaDataVo(5706, 210 * 60, 2205, 50, 50463);
        data7.AddDropItem(50173, 20);
        data7.AddDropItem(50185, 20);
        data7.AddDropItem(50028, 30);
        data7.AddDropItem(50011, 30);
        SearchAreaDataVo data8 = new SearchAreaDataVo(5707, 240 * 60, 2400, 60, 50464);
        data8.AddDropItem(50022, 10);
        data8.AddDropItem(50025, 20);
        data8.AddDropItem(50017, 30);
        data8.AddDropItem(50027, 30);

        // List position is the area index used everywhere else, so this add order must match the
        // tile order.
        SearchAreahData.Add(data1);
        SearchAreahData.Add(data2);
        SearchAreahData.Add(data3);
        SearchAreahData.Add(data4);
        SearchAreahData.Add(data5);
        SearchAreahData.Add(data6);
        SearchAreahData.Add(data7);
        SearchAreahData.Add(data8);
    }

    // 事件隨機資料初始化
    private void InitSearchEventData()
    {
        // Event types: 1 (item found, content is an item ID), 2 (battle, content is kill
        // experience) and 3 (content 0, fixed log text), with weights 20, 30 and 50.
        SearchEventData = new List<SearchEventVo>();
        SearchEventData.Add(new SearchEventVo(1, 20));
        SearchEventData.Add(new SearchEventVo(2, 30));
        SearchEventData.Add(new SearchEventVo(3, 50));
    }

    //取得現在Ticks
    private DateTime GetNowTicks(int AreaIndex)
    {
        // Every countdown and slice calculation goes through this value, which is how ads speed up
        // a search. Index −1 returns a default DateTime whose Ticks is 0.
        if (AreaIndex != -1)
        {
            // Now plus ten minutes for each ad watched in this area. Example: two ads make now
            // read 20 minutes later.
            DateTime tick = new DateTime(System.DateTime.Now.Ticks + GameMain.saveData.SearchAreaData[AreaIndex].ViewADCounter * SEARCH_ADVIEW_ADDTIME);
            return tick;
        }
        return new DateTime();
    }
}
