/*
 * Lists the time-limited missions that are open now and starts a battle for the chosen one. Open
 * saves and fills the header. It then appends any newly unlocked missions to four parallel save
 * lists (ID, round, can-play flag, start time). From those it keeps only the missions whose
 * repeating open-then-cooldown cycle is in its open part, each paired with the ticks elapsed in
 * that part. MissionInitialize clones one slot per kept mission. BattleClick validates bags,
 * energy, HP, team and the can-play flag, charges energy, hides the panel and hands off to the
 * camp panel's StartBattle.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class UI027_UrgentMissionList : MonoBehaviour {
    public static UI027_UrgentMissionList Inst;

    //[連線,返回營地,返回大廳... 等來自 上UI面板] start===================
    private UILabel CoinLabel;
    private UILabel GoldLabel;

    private UILabel TitleLabel;

    private UILabel PlayerLevel;
    private UISprite PlayerExp;
    private UILabel HeartLabel;
    private UILabel HeartMaxLabel;
    private UILabel MoveLabel;
    private UILabel MoveMaxLabel;
    private UILabel EnergyRcTimeLabel;

    private UISprite MusicSprite;
    private UISprite AudioSprite;

    private UILabel BackBtnLabel;

    //[連線,返回營地,返回大廳... 等來自 上UI面板] End =====================

    private GameObject MissionInst;
    private UIGrid MissionGrid;

    private MissionData CurrentMission;

    /// <summary>
    /// Clones made for the listed missions; Back and ResetItems destroy them before clearing the
    /// list.
    /// </summary>
    private List<Transform> StoreObjs;
    /// <summary>
    /// Parallel to OpenMissionLastTime: index i holds a mission's ID and the ticks elapsed in its
    /// current open period.
    /// </summary>
    private List<ushort> OpenMissionID = new List<ushort>();
    private List<long> OpenMissionLastTime = new List<long>();

    private void Awake()
    {
        Inst = this;

        //[UI面板] start===================
        CoinLabel = transform.Find("UpPanel/CoinLabel").GetComponent<UILabel>();
        GoldLabel = transform.Find("UpPanel/GoldLabel").GetComponent<UILabel>();

        TitleLabel = transform.Find("UpPanel/TitleLabel").GetComponent<UILabel>();

        PlayerLevel = transform.Find("UpPanel/PlayerLvLabel").GetComponent<UILabel>();
        PlayerExp = transform.Find("UpPanel/ExpUpLine").GetComponent<UISprite>();
        HeartLabel = transform.Find("UpPanel/HeartLabel").GetComponent<UILabel>();
        HeartMaxLabel = transform.Find("UpPanel/HeartMaxLabel").GetComponent<UILabel>();
        MoveLabel = transform.Find("UpPanel/MoveLabel").GetComponent<UILabel>();
        MoveMaxLabel = transform.Find("UpPanel/MoveMaxLabel").GetComponent<UILabel>();
        EnergyRcTimeLabel = transform.Find("UpPanel/EnergyRcTimeLabel").GetComponent<UILabel>();
        MusicSprite = transform.Find("UpPanel/SetObj/Btns/MusicBtn").GetComponent<UISprite>();
        AudioSprite = transform.Find("UpPanel/SetObj/Btns/AudioBtn").GetComponent<UISprite>();

        BackBtnLabel = transform.Find("BackObj/BackLabel").GetComponent<UILabel>();
        //[UI面板] End =====================

        MissionInst = transform.Find("Board").gameObject;
        MissionGrid = transform.Find("Missions/Scroll View/Grid").GetComponent<UIGrid>();

        gameObject.SetActive(false);
    }

    public void Open()
    {
        GameMain.Inst.Save();

        //[UI面板] start===================
        CoinLabel.text = GameMain.saveData.Coin.ToString();
        GoldLabel.text = GameMain.saveData.Gold.ToString();
        PlayerLevel.text = GameMain.saveData.Level.ToString();
        PlayerExp.fillAmount = GameMain.Inst.funcGetExpLineFloat();
        HeartLabel.text = GameMain.saveData.Hp.ToString();
        HeartMaxLabel.text = "/" + 10.ToString();
        MoveMaxLabel.text = "/" + GameMain.saveData.EnergyLimitValue.ToString();

        TitleLabel.text = DataTableManager.GetTableString(50205); // "緊急任務"

        BackBtnLabel.text = DataTableManager.GetTableString(50027); // "返回"
        //[UI面板] End =====================

        StoreObjs = new List<Transform>();
        OpenMissionID = new List<ushort>();
        OpenMissionLastTime = new List<long>();
        
        
        CheckAllUrgentMissionConformCondition(); // 計算所有緊急任務 是有可以開啟的 一旦有開啟條件 就會 存到 緊急任務 存檔處

        for (int i = 0; i < GameMain.saveData.UrgentOpenSort.Count; i++) // 把 可開啟的緊急任務的 時間軸抓出來
        {
            var data = DataTableManager.GetUrgentMissionData(GameMain.saveData.UrgentOpenSort[i]);
            // Gives the ticks elapsed in the open period, -1 during cooldown, or -2 when the ID is
            // not in the open list; only the first case is listed.
            long TimeCalc = CheckUrgentMissionIsStarting(data);
            if (TimeCalc >= 0)
            {
                OpenMissionID.Add(data.ID);
                OpenMissionLastTime.Add(TimeCalc);
            }
        }
        
        MissionInitialize();
        ReviewUI();
    }

    /// <summary>
    /// Destroys the current clones first, because Open replaces StoreObjs with a new list and would
    /// otherwise lose track of them.
    /// </summary>
    public void ResetItems()
    {
        for (int i = 0; i < StoreObjs.Count; i++)
        {
            Destroy(StoreObjs[i].gameObject);
        }
        StoreObjs.Clear();
        Open();
    }

    //[UI 列表] Start ================================================
    private void MissionInitialize()
    {
        gameObject.SetActive(true);

        // Each slot receives the mission data and its elapsed open ticks, taken from matching
        // indexes of the two parallel lists.
        for (int i = 0; i < OpenMissionID.Count; i++)
        {
            var CopyObj = NGUITools.AddChild(MissionGrid.gameObject, MissionInst);

            UrgentMissionData Udata = DataTableManager.GetUrgentMissionData(OpenMissionID[i]);
            CopyObj.GetComponent<UrgentMissionSlot>().Init(Udata, OpenMissionLastTime[i]);

            StoreObjs.Add(CopyObj.transform);
        }

        MissionGrid.repositionNow = true;
    }
    
    /// <summary>
    /// The checks run in this order, and the first failure shows its dialog and returns; nothing is
    /// charged until all of them pass. The can-play test shows no dialog and reads the flag at the
    /// mission's index in UrgentOpenSort.
    /// </summary>
    public void BattleClick(UrgentMissionSlot uData)
    {
        if (GameMain.Inst.CheckItemPackFull())
        {
            UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(50237), null); // "道具包已滿 請整理背包道具"
            return;
        }

        if (GameMain.Inst.CheckPlayerCatchFull())
        {
            UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(50238), null); // "精靈包已滿 整理精靈包精靈"
            return;
        }

        if(GameMain.saveData.Energy < uData._uData.APCost)
        {
            UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(50239), null); // "體力不足" 
            return;
        }

        if (GameMain.saveData.Hp <= 0)
        {
            UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(50240), null); // "耐力不足"
            return;
        }

        if (!GameMain.Inst.CheckTeamMember())
        {
            UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(50236), null); // 出戰 不可為空 請選擇上陣精靈
            return;
        }

        if (GameMain.Inst.CheckNatureSkillPackFull())
        {
            UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(50252), null); // 自然技能背包已滿 請整理背包
            return;
        }

        if (!GameMain.saveData.UrgentMissionCanPlay[GameMain.saveData.UrgentOpenSort.IndexOf(uData._uData.ID)])
        {
            return;
        }

        GameMain.Inst.toolToggle3DCamera(0);

        // EnergyLessPointTime is stamped with the current ticks only when energy sits at its
        // limit, right before the cost takes it below.
        if (GameMain.saveData.Energy == GameMain.saveData.EnergyLimitValue)
        {
            GameMain.saveData.EnergyLessPointTime = DateTime.Now.Ticks;
        }

        GameMain.Inst.BattleType = EnumState.enumBattleType.UrgentMission;            // 將戰鬥類型記錄下來

        GameMain.Inst.BattleCampID = uData._uData.CampID;                                  // 記錄當前任務的戰鬥營區(戰鬥完用)
        GameMain.saveData.Energy -= uData._uData.APCost;                             // 扣除關卡行動力

        // Back runs before StartBattle, so the slots are destroyed and the panel is hidden before
        // the battle begins.
        Back();
        GameMain.Inst.BattleStageName = DataTableManager.GetTableString(uData._uData.NameID);  // 在存檔之前就把名稱記錄下來
        UI014_LocalCamp.Inst.StartBattle();
    }
    //[UI 列表] End ================================================

    public void ReviewUI()
    {
        //[UI面板] start===================
        CoinLabel.text = GameMain.saveData.Coin.ToString();
        GoldLabel.text = GameMain.saveData.Gold.ToString();
        PlayerExp.fillAmount = GameMain.Inst.funcGetExpLineFloat();
        //[音樂音效設定-圖片] Start========================================================
        if (GameMain.saveData.MusicState)
        {
            MusicSprite.spriteName = "Main_setting_music_on";
        }
        else
        {
            MusicSprite.spriteName = "Main_setting_music_off";
        }

        if (GameMain.saveData.AudioState)
        {
            AudioSprite.spriteName = "Main_setting_sound_on";
        }
        else
        {
            AudioSprite.spriteName = "Main_setting_sound_off";
        }
    }

    public void Back()
    {
        SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
        for (int i = 0; i < StoreObjs.Count; i++)
        {
            Destroy(StoreObjs[i].gameObject);
        }
        StoreObjs.Clear();
        gameObject.SetActive(false);
    }
    //[UI互動] End======================================



    public void CheckAllUrgentMissionConformCondition()
    {
        Dictionary<uint, UrgentMissionData> Datas = DataTableManager.GetAllUrgentMission();
        foreach(var data in Datas)
        {
            // New unlocks are appended to all four save lists together, which keeps them parallel:
            // round 1, playable, and a start time of now that anchors the open/cooldown cycle.
            // Missions already listed are skipped, so the start time is set only once.
            if (CheckUrgentMissionConformCondition(data.Value) && (!GameMain.saveData.UrgentOpenSort.Contains(data.Value.ID)))
            {
                GameMain.saveData.UrgentOpenSort.Add(data.Value.ID);
                GameMain.saveData.UrgentMissionPlayRound.Add(1);
                GameMain.saveData.UrgentMissionCanPlay.Add(true);
                GameMain.saveData.UrgentStartTime.Add(DateTime.Now.Ticks);
            }
        }
    }

    public bool CheckUrgentMissionConformCondition(UrgentMissionData data)
    {
        // 255 marks the area unlock as unused. Example: UnlockAreaID 3 with the newest completed
        // stage in world 4 unlocks the mission; a stage in world 2 does not.
        if(data.UnlockAreaID != 255) // 使用章節解鎖
        {
            var CompleteStage = DataTableManager.GetStageData(GameMain.saveData.CompleteNewestStageID);
            if(CompleteStage.WorldID >= data.UnlockAreaID)
            {
                return true;
            }
            return false;
        }
        else if(data.UnlockLevel != 0)
        {
            // The level unlock is used only when the area is 255 and UnlockLevel is nonzero; a
            // mission with both unset falls through to the log and stays locked.
            if (GameMain.saveData.Level >= data.UnlockLevel)
            {
                return true;
            }
            return false;
        }


        print("確認緊急任務是否可以開啟 參數有錯誤 MID : " + data.ID);
        return false;
    }

    /// <summary>
    /// Each cycle is open for LastMinute minutes and then cools down for ColdDownMinute minutes,
    /// counted from the saved start time. Gives the ticks elapsed in the current open period, -1 in
    /// cooldown, or -2 after logging when the mission is not listed or its start time is after now.
    /// </summary>
    public long CheckUrgentMissionIsStarting(UrgentMissionData data)
    {
        if (GameMain.saveData.UrgentOpenSort.Contains(data.ID)) // 代表被開啟
        {
            long StartTimeTag = GameMain.saveData.UrgentStartTime[GameMain.saveData.UrgentOpenSort.IndexOf(data.ID)];
            // Minutes to DateTime ticks: one tick is 100 ns, so a minute is 10 * 60 * 1000000 =
            // 600,000,000 ticks.
            long OpenLastTick = (long)(data.LastMinute) * 10 * 60 * 1000000;
            long ColdDownTick = (long)(data.ColdDownMinute) * 10 * 60 * 1000000;
            long TimeCalc = (long)(DateTime.Now.Ticks - StartTimeTag);
            {
                int RoundTag = 0;
                // Each pass uses up one full open period and one cooldown and counts a round.
                // Example: open 30, cooldown 60, 100 minutes elapsed: 100 minus 30 is 70, which is
                // not under 60; minus 60 leaves 10, so round 2 is open with 10 minutes elapsed.
                // With 50 minutes elapsed, 20 remains after the open period and -1 is returned.
                while(TimeCalc >= 0)
                {
                    RoundTag += 1;
                    if (TimeCalc < OpenLastTick) // 開啟中
                    {
                        // Reaching a later round than the saved one stores the new round and makes
                        // the mission playable again; within the same round the saved flag is left
                        // as it is.
                        if(RoundTag > GameMain.saveData.UrgentMissionPlayRound[GameMain.saveData.UrgentOpenSort.IndexOf(data.ID)])
                        {
                            GameMain.saveData.UrgentMissionPlayRound[GameMain.saveData.UrgentOpenSort.IndexOf(data.ID)] = RoundTag;
                            GameMain.saveData.UrgentMissionCanPlay[GameMain.saveData.UrgentOpenSort.IndexOf(data.ID)] = true;
                        }
                        return TimeCalc;
                    }
                    TimeCalc -= OpenLastTick;
                    if (TimeCalc < ColdDownTick) // 冷卻中
                    {
                        return -1;
                    }
                    TimeCalc -= ColdDownTick;
                }
            }
        }

        print("確認計算該緊急任務是否開始有錯 ! 被開啟的任務清單沒有該ID : " + data.ID);
        return -2;
    }

    //[音樂音效設定] Start========================================================
    public void OpenSetting(TweenPosition tween, UISprite SettingSpri)
    {
        SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
        GameMain.Inst.SettingOpen(tween, SettingSpri);
    }

    public void AudioSetting(TweenPosition tween, UISprite SettingSpri)
    {
        SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
        // The sprite is set after GameMain.AudioSetting, so it shows the state that call leaves in
        // the save.
        GameMain.Inst.AudioSetting(tween, SettingSpri);
        if (GameMain.saveData.AudioState)
        {
            AudioSprite.spriteName = "Main_setting_sound_on";
        }
        else
        {
            AudioSprite.spriteName = "Main_setting_sound_off";
        }
    }

    public void MusicSetting(TweenPosition tween, UISprite SettingSpri)
    {
        SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
        // The sprite is set after GameMain.MusicSetting, so it shows the music state left in the
        // save.
        GameMain.Inst.MusicSetting(tween, SettingSpri);
        if (GameMain.saveData.MusicState)
        {
            MusicSprite.spriteName = "Main_setting_music_on";
        }
        else
        {
            MusicSprite.spriteName = "Main_setting_music_off";
        }
    }

    public void FBSetting(TweenPosition tween, UISprite SettingSpri)
    {
        // Unlike the other settings handlers, this one plays no click sound.
        GameMain.Inst.FBSetting(tween, SettingSpri);
    }
    //[音樂音效設定] End==========================================================

    private void FixedUpdate()
    {
        //[體力實時刷新]
        MoveLabel.text = GameMain.saveData.Energy.ToString();
        // Energy and its recovery timer are rewritten every physics step while the panel is
        // active.
        EnergyRcTimeLabel.text = GameMain.Inst.funcGetRecoverEnergyTimerString();
    }
}
