/*
 * Drives the local-map screen: its top bar of currency, level, energy, hearts and active item, its
 * navigation buttons, and a raid panel that settles repeat fights of a camp without entering
 * battle. Awake caches every widget by path and hides the whole panel; Open then clears same-day
 * records, runs Init to load the map stage, ReviewUI to fill the labels and InitRaidsView to
 * refresh any stored raid. A raid flows OpenRaids → InitRaidsView → RaidOnce/RaidQuintic → Raid,
 * which rolls monsters and drops, pays rewards into GameMain.saveData and shows the win panel.
 * RaidBack then records a cooldown for the camp tile. Every navigation button calls ReleaseAll to
 * tear down the 3D map before another screen is shown.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;

public class UI014_LocalCamp : MonoBehaviour
{
    /// <summary>
    /// Singleton handle set in Awake. Other scripts reach this panel through it, and a later Awake
    /// would overwrite it.
    /// </summary>
    public static UI014_LocalCamp Inst;

    /// <summary>
    /// The raid panel root. Awake hides it, OpenRaids shows it and RaidBack hides it again.
    /// </summary>
    [HideInInspector]
    public UnityEngine.GameObject RaidsObj;
    UILabel CoinLabel;
    UILabel GoldLabel;
    UILabel TitleLabel;
    UILabel PlayerLevel;
    UISprite PlayerExp;
    UILabel HeartLabel, HeartMaxLabel;
    UILabel MoveLabel, MoveMaxLabel, EnergyRcTimeLabel;

    UILabel TeamLabel, HeroLabel, BagLabel, ShopLabel, FeedLabel, BackLabel;

    UISprite MusicSprite, AudioSprite;

    Transform ItemEffectTrans;
    UISprite ItemEffectIcon;
    Transform ItemEffectDesTrans;
    UILabel ItemEffectDesLabel, ItemEffectTimeLabel;

    UISprite MissionCompIcon;

    GameObject WinPanelObj;
    UILabel RaidsTitle, RaidsEnergyCostTitleLabel, RaidsEnergyCostLabel;
    UISprite RaidsMainMonIcon;
    UILabel RaidsMainMonDesLabel;
    UILabel RaidsMonsTitleLabel, RaidsMonsTipLabel;
    /// <summary>
    /// Holds five monster slots, filled in Awake from the children of RaidsPanel/AreaLists/Areas.
    /// InitRaidsView writes to exactly these five indices.
    /// </summary>
    UISprite[] RaidsMonsIcons = new UISprite[5];
    UILabel RaidsDropitemsTitleLabel;
    /// <summary>
    /// Holds six drop-item slots. MonsterIconClick fills them in order and blanks whatever is left.
    /// </summary>
    UISprite[] RaidsMonsDropitemIcons = new UISprite[6];
    UILabel RaidsOnceBtnLabel;
    UISprite RaidsOnceBtnSpri;
    UILabel RaidsQuinticBtnLabel;
    UISprite RaidsQuinticBtnSpri;
    UILabel RaidsBattleBtnLabel;
    UILabel RaidsFreeAmountLabel, RaidsBackLabel;
    UISprite RaidPlusIcon;
    GameObject WinIcon, WinBgs, WinContant;
    UILabel WinMoneyLabel;
    UILabel WinSlimeExpLabel;
    /// <summary>
    /// Holds the reward cells of the win panel in child order. Raid clears all of them, then fills
    /// one cell per distinct dropped item ID.
    /// </summary>
    List<GameObject> WinDropIcon = new List<GameObject>();
    TweenPosition WinDropItemTween;
    UISprite WinDropOpwnIcon;
    GameObject WinDropItemTipObj;
    UILabel WinDropItemTipLabel;

    /// <summary>
    /// Holds the map stage component. Init calls its Init with the chosen map ID.
    /// </summary>
    LocalCampStage LocalStage;
    GameObject GameStartlObj;
    public Transform TalkGroup;

    /// <summary>
    /// Set by Init. It is true only when the loaded map is the town, and Open uses it to decide
    /// whether to start tutorial "8".
    /// </summary>
    bool IsToTown;
    /// <summary>
    /// Stores the camp tile, battle type and camp row of the raid being viewed. OpenRaids sets
    /// them, and InitRaidsView, Raid, RaidToBattle and RaidBack read them.
    /// </summary>
    CampMapData _BattleData;
    EnumState.enumBattleType _BattleType;
    CampData _CampData;
    GameObject SalePageObj;
    /// <summary>
    /// Tracks whether the win panel's drop list is expanded. WinItemShow flips it, and OpenRaids
    /// collapses the list again when it is expanded.
    /// </summary>
    bool ItemState;
    FXMotion IAPfx;
    /// <summary>
    /// Set after a completed raid-count purchase and cleared by InitRaidsView. CloseSalePage only
    /// acts while it is true.
    /// </summary>
    bool IsBuy;

    /// <summary>
    /// Caches widget references by fixed hierarchy paths. Any renamed child makes Find return null,
    /// and the GetComponent call after it then throws here.
    /// </summary>
    void Awake()
    {
        Inst = this;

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

        BackLabel = transform.Find("UnderPanel/Back/BackLabel").GetComponent<UILabel>();
        TeamLabel = transform.Find("UnderPanel/Team/TeamLabel").GetComponent<UILabel>();
        HeroLabel = transform.Find("UnderPanel/Hero/HeroLabel").GetComponent<UILabel>();
        BagLabel = transform.Find("UnderPanel/BAG/BagLabel").GetComponent<UILabel>();
        ShopLabel = transform.Find("UnderPanel/Shop/ShopLabel").GetComponent<UILabel>();
        FeedLabel = transform.Find("UnderPanel/Feed/FeedLabel").GetComponent<UILabel>();

        MusicSprite = transform.Find("UpPanel/SetObj/Btns/MusicBtn").GetComponent<UISprite>();
        AudioSprite = transform.Find("UpPanel/SetObj/Btns/AudioBtn").GetComponent<UISprite>();

        MissionCompIcon = transform.Find("MissionCompIcon").GetComponent<UISprite>();

        GameStartlObj = transform.Find("GameStart").gameObject;

        ItemEffectTrans = transform.Find("ItemEffectObj");
        ItemEffectIcon = transform.Find("ItemEffectObj/ItemInst/Pic").GetComponent<UISprite>();
        ItemEffectDesTrans = transform.Find("ItemEffectObj/DescriptObj");
        ItemEffectDesLabel = transform.Find("ItemEffectObj/DescriptObj/DescriptLabel").GetComponent<UILabel>();
        ItemEffectTimeLabel = transform.Find("ItemEffectObj/TimeLabel").GetComponent<UILabel>();

        TalkGroup = transform.Find("TalkGroup");

        // LocalStage is assigned only when both GameMain.Inst and its LocalMapOriginCompoment
        // exist. Otherwise it stays null and only a log line is printed.
        if (GameMain.Inst)
        {
            if (GameMain.Inst.LocalMapOriginCompoment != null)
            {
                LocalStage = GameMain.Inst.LocalMapOriginCompoment.GetComponent<LocalCampStage>();
            }
            else
            {
                print("UI014_LocalCamp . No GameMain.Inst._MapOriginPos");
            }
        }
        else
        {
            print("UI014_LocalCamp . No GameMain.Inst");
        }
        RaidsObj = transform.Find("RaidsPanel").gameObject;
        WinPanelObj = transform.Find("RaidsPanel/GameWin").gameObject;
        SalePageObj = transform.Find("RaidsPanel/SalePage").gameObject;
        RaidsTitle = transform.Find("RaidsPanel/AreaLists/AreaTitleLabel").GetComponent<UILabel>();
        RaidsEnergyCostTitleLabel = transform.Find("RaidsPanel/AreaLists/EnergyText").GetComponent<UILabel>();
        RaidsEnergyCostLabel = transform.Find("RaidsPanel/AreaLists/EnergyLabel").GetComponent<UILabel>();
        RaidsMainMonIcon = transform.Find("RaidsPanel/MainMon/HeadIcon").GetComponent<UISprite>();
        RaidsMainMonDesLabel = transform.Find("RaidsPanel/MainMonLabel").GetComponent<UILabel>();
        RaidsMonsTitleLabel = transform.Find("RaidsPanel/AreaLists/EnemyTitleLabel").GetComponent<UILabel>();
        RaidsMonsTipLabel = transform.Find("RaidsPanel/AreaLists/EnemyTipLabel").GetComponent<UILabel>();
        Transform _RaidsMonstersT = transform.Find("RaidsPanel/AreaLists/Areas");
        // Fills slots by child index, so the Areas children must be in the same order as the icons
        // are meant to appear.
        for (int i = 0; i < _RaidsMonstersT.childCount; i++)
        {
            RaidsMonsIcons[i] = _RaidsMonstersT.GetChild(i).Find("icon").GetComponent<UISprite>();
        }
        RaidsDropitemsTitleLabel = transform.Find("RaidsPanel/MidBoard/MidTitleLabel").GetComponent<UILabel>();
        Transform _RaidsMonsterDropitemsT = transform.Find("RaidsPanel/MidBoard/Items");
        for (int i = 0; i < _RaidsMonsterDropitemsT.childCount; i++)
        {
            RaidsMonsDropitemIcons[i] = _RaidsMonsterDropitemsT.GetChild(i).Find("HeadIcon").GetComponent<UISprite>();
        }
        RaidsOnceBtnLabel = transform.Find("RaidsPanel/Raid1Obj/Label").GetComponent<UILabel>();
        RaidsOnceBtnSpri = transform.Find("RaidsPanel/Raid1Obj/Btn").GetComponent<UISprite>();
        RaidsQuinticBtnLabel = transform.Find("RaidsPanel/Raid5Obj/Label").GetComponent<UILabel>();
        RaidsQuinticBtnSpri = transform.Find("RaidsPanel/Raid5Obj/Btn").GetComponent<UISprite>();
        RaidsBattleBtnLabel = transform.Find("RaidsPanel/BattleObj/Label").GetComponent<UILabel>();
        RaidPlusIcon = transform.Find("RaidsPanel/RaidPlusIcon").GetComponent<UISprite>();

        GameObject _WinDropIconsT = transform.Find("RaidsPanel/GameWin/Contant/treasure/frame/obj").gameObject;
        WinDropOpwnIcon = transform.Find("RaidsPanel/GameWin/Contant/ItwmShowBtn").GetComponent<UISprite>();
        WinDropItemTween = transform.Find("RaidsPanel/GameWin/Contant/treasure/frame").GetComponent<TweenPosition>();
        WinDropItemTipObj = transform.Find("RaidsPanel/GameWin/Contant/treasure/frame/Tip").gameObject;
        WinDropItemTipLabel = transform.Find("RaidsPanel/GameWin/Contant/treasure/frame/Tip/text").GetComponent<UILabel>();
        // Keeps every child of the drop frame as a reward cell. Raid later looks up the "icon" and
        // "amount" children and a BoxCollider on each one.
        for (int i = 0; i < _WinDropIconsT.transform.childCount; i++)
        {
            GameObject Wobj = _WinDropIconsT.transform.GetChild(i).gameObject;
            WinDropIcon.Add(Wobj);
        }

        WinIcon = transform.Find("RaidsPanel/GameWin/WinIconPanel/WinIcon").gameObject;
        WinBgs = transform.Find("RaidsPanel/GameWin/Bgs").gameObject;
        WinContant = transform.Find("RaidsPanel/GameWin/Contant").gameObject;
        WinMoneyLabel = transform.Find("RaidsPanel/GameWin/Contant/NormalObj/coinText").gameObject.GetComponent<UILabel>();
        WinSlimeExpLabel = transform.Find("RaidsPanel/GameWin/Contant/NormalObj/SlimeExpLabel").gameObject.GetComponent<UILabel>();

        RaidsFreeAmountLabel = transform.Find("RaidsPanel/FreeLabel").GetComponent<UILabel>();
        RaidsBackLabel = transform.Find("RaidsPanel/Under/Back/BackLabel").GetComponent<UILabel>();

        // The panel starts hidden. Open and LateUpdate make it visible once the map is ready.
        RaidsObj.SetActive(false);
        WinPanelObj.SetActive(false);
        SalePageObj.SetActive(false);
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Saves first, then shows the loading tip and frees unused assets before the map is built. The
    /// loading tip is hidden again in LateUpdate once the stage reports that it has finished
    /// initialising.
    /// </summary>
    public void Open()
    {
        GameMain.Inst.Save();
        UI000_Common.Inst.ShowTipLoading(true);
        Resources.UnloadUnusedAssets();
        GameMain.Inst.toolToggle3DCamera(EnumState.enumCamera3D.UI3DLocalMapCamera);
        if (UI030_NewLession.Inst != null && UI030_NewLession.Inst.CurrentLession == "1_6_1")
            UI030_NewLession.Inst.Open("1_7");

        // When BlackSeaCheckSameDay returns true, treasure-take records are dropped for every
        // listed treasure ID, and the win and cooldown entries are dropped for every listed
        // monster tile.
        if (GameMain.Inst.BlackSeaCheckSameDay())
        {
            for (int i = 0; i < GameMain.Inst.BlackSeaTreasureIDs.Count; i++)
            {
                if (GameMain.saveData.TreasureTakeRecord.Contains(GameMain.Inst.BlackSeaTreasureIDs[i]))
                {
                    GameMain.saveData.TreasureTakeRecord.Remove(GameMain.Inst.BlackSeaTreasureIDs[i]);
                }
            }

            for (int i = 0; i < GameMain.Inst.BlackSeaMonstersIDs.Count; i++)
            {
                if (GameMain.saveData.GeneralLevelWinID.Contains(GameMain.Inst.BlackSeaMonstersIDs[i]))
                {
                    // GeneralLevelColdDownTime runs parallel to GeneralLevelWinID, and RaidBack
                    // appends to both together. The cooldown is therefore removed at the ID's
                    // index before the ID itself is removed, because removing the ID first would
                    // shift the index.
                    GameMain.saveData.GeneralLevelColdDownTime.RemoveAt(GameMain.saveData.GeneralLevelWinID.IndexOf(GameMain.Inst.BlackSeaMonstersIDs[i]));
                    GameMain.saveData.GeneralLevelWinID.Remove(GameMain.Inst.BlackSeaMonstersIDs[i]);
                }
            }

            // When the current stage belongs to world 8, the saved camp tile is reset to 0.
            if (GameMain.saveData.CurrentStageID != 0)
            {
                StageData tempStageData = DataTableManager.GetStageData((uint)GameMain.saveData.CurrentStageID);
                if (tempStageData.WorldID == 8)
                    GameMain.saveData.LocalCampTileID = (uint)(0);
            }

        }

        // Init must run first, because it loads the stage and sets IsToTown, which the tutorial
        // checks below read. ReviewUI and InitRaidsView then fill the labels.
        Init();
        ReviewUI();
        InitRaidsView();

        GameMain.Inst.gameState = GameState.LocalMap;
        if (UI030_NewLession.Inst != null)
            if (GameMain.saveData.NewTeachIsOvered_1 == false)
                UI030_NewLession.Inst.Open("1_1");

        // Only one of these follow-ups runs. A pending level-up panel takes priority, and its
        // LevelUpEnd callback refreshes the bar afterwards.
        if (GameMain.Inst.IsInGameLevelUp)
        {
            UI028_LevelUpPanel.Inst.Open(LevelUpEnd);
        }
        else if (UI030_NewLession.Inst != null && GameMain.saveData.NewTeachIsOvered_3 == false && GameMain.saveData.NewTeachIsOvered_2 == true)
        {
            UI030_NewLession.Inst.Open("3");
        }
        else if (IsToTown && UI030_NewLession.Inst != null && GameMain.saveData.NewTeachIsOvered_8 == false)
        {
            UI030_NewLession.Inst.Open("8");
        }
    }

    /// <summary>
    /// Clears the level-up flag so the next Open does not show the panel again, then redraws the
    /// top bar with the new level.
    /// </summary>
    void LevelUpEnd()
    {
        GameMain.Inst.IsInGameLevelUp = false;
        ReviewUI();
    }

    /// <summary>
    /// Acts on the frame after the stage sets IsCampInitComplete. Clearing the flag right away
    /// makes the activation and loading-tip hiding happen once per map load.
    /// </summary>
    void LateUpdate()
    {
        if (LocalCampStage.Inst != null && LocalCampStage.Inst.IsCampInitComplete)
        {
            gameObject.SetActive(true);
            GameMain.Inst.UI3DLocalMapCamera.gameObject.SetActive(true);
            UI000_Common.Inst.ShowTipLoading(false);
            LocalCampStage.Inst.IsCampInitComplete = false;
        }
    }

    /// <summary>
    /// The description box is visible only while the item icon is held. ItemEffectRelease hides it,
    /// and ReviewUI also hides it on refresh.
    /// </summary>
    public void ItemEffectPress()
    {
        ItemEffectDesTrans.gameObject.SetActive(true);
    }

    public void ItemEffectRelease()
    {
        ItemEffectDesTrans.gameObject.SetActive(false);
    }

    public void ShowCamp()//顯示指標
    {
    }

    /// <summary>
    /// Chooses the map ID, marks matching visit missions, loads the stage, sets the title and
    /// music, and rewinds the battle-start tweens.
    /// </summary>
    void Init()
    {
        ushort MapID = 0;
        // In debug mode the test map ID replaces the area ID for the tile lookup and stage load.
        // The stage data and mission check below still use LocalAreaID.
        if (SolvariaDebug.Inst.StartToDebug)
        {
            MapID = SolvariaDebug.Inst.LocalMapTestID;
        }
        else
        {
            MapID = (ushort)GameMain.Inst.LocalAreaID;
        }

        StageData tempStageData = DataTableManager.GetStageData((uint)GameMain.Inst.LocalAreaID);
        // MissionCourseRecord is indexed in parallel with MissionActionRecord. A type-3 mission
        // whose Request equals this stage's ID gets course 1, which CheckMissionComplete treats as
        // finished.
        for (int i = 0; i < GameMain.saveData.MissionActionRecord.Count; i++)
        {
            MissionData tmpMData = DataTableManager.GetMissionData(GameMain.saveData.MissionActionRecord[i]);
            if (tmpMData != null && tmpMData.Type == 3)
            {
                if (tempStageData.ID == tmpMData.Request)
                    GameMain.saveData.MissionCourseRecord[i] = 1;
            }
        }

        List<CampMapData> CamListData = DataTableManager.GetLocalMapTiles(MapID);
        // With no tile data the method stops before LocalStage.Init, so the title, music and
        // IsToTown keep their previous values.
        if (CamListData == null || CamListData.Count <= 0)
        {
            print("這區域地圖資料有錯 : " + MapID);
            return;
        }

        LocalStage.Init(MapID);

        // Outside the town, the map ID becomes CurrentStageID, and the stage's WorldID picks the
        // music folder, e.g. world 3 plays "Sound/Music/LocalMap/3".
        if (MapID != GameMain.Inst.TOWN_MAP_ID)
        {
            IsToTown = false;
            GameMain.saveData.CurrentStageID = MapID;
            TitleLabel.text = DataTableManager.GetTableString(tempStageData.AreaNameID);
            SoundManager.Inst.PlayMusic("Sound/Music/LocalMap/" + tempStageData.WorldID);
        }
        else
        {
            IsToTown = true;
            TitleLabel.text = DataTableManager.GetTableString(50105);
        }

        // Every child of GameStart must carry a UITweener. StartAnim plays them forward later, so
        // they are rewound here to start from the beginning each time.
        for (int i = 0; i < GameStartlObj.transform.childCount; i++)//把開始戰鬥之前要ResetToBeginning的物件集中放進父物件裡 跑個迴圈Reset
        {
            GameStartlObj.transform.GetChild(i).GetComponent<UITweener>().ResetToBeginning();
        }
        GameStartlObj.GetComponent<BoxCollider>().enabled = false;
    }

    /// <summary>
    /// Checks run in a fixed order, and the first one that matches shows its dialog and ends the
    /// method: town, black-sea map, tile class 6 or 10, tile already marked, slime moving, the
    /// 30-mark cap, and then the per-player limit.
    /// </summary>
    public void OpenSetTeleportMark()
    {
        if (GameMain.Inst.LocalAreaID == GameMain.Inst.TOWN_MAP_ID)
        {
            UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(50222), null);//城內不可設置標記
        }
        else if (GameMain.Inst.LocalAreaID == GameMain.Inst.BLACKSEA_MAP_ID)
        {
            UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(50563), null);//黑名單關卡不能設置標記
        }
        else if (LocalCampStage.Inst.SlimeUint.Cell.CData.TileClass == 6 || LocalCampStage.Inst.SlimeUint.Cell.CData.TileClass == 10)
        {
            UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(50244), null);
        }
        else if (GameMain.saveData.MapMarkTileID.Contains(System.Convert.ToUInt32(LocalCampStage.Inst.SlimeUint.Cell.name)))
        {
            // The slime's cell name is parsed as the tile ID, so it must be numeric, or
            // Convert.ToUInt32 throws. MapMarkDescript is read at the same index as MapMarkTileID,
            // so the two lists must stay aligned.
            int contain = GameMain.saveData.MapMarkTileID.IndexOf(System.Convert.ToUInt32(LocalCampStage.Inst.SlimeUint.Cell.name));
            UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(50223) + "\n" + GameMain.saveData.MapMarkDescript[contain], null);//這格已經設置過標記了
        }
        else if (LocalCampStage.Inst != null)
        {
            if (LocalCampStage.Inst.SlimeAction == LocalCampStage.enumSlimeAction.moveing)
            {
                UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(50245), null);//處於移動中不能設置傳送標記
            }
            else if (GameMain.saveData.MapMarkSrageID.Count >= 30)
            {
                // This fixed cap of 30 applies before GetTeleportPeckLimit is consulted, so a
                // limit above 30 never allows more marks.
                UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(50201), null);//已達到設置上限
            }
            else if (GameMain.saveData.MapMarkSrageID.Count >= GameMain.Inst.GetTeleportPeckLimit())
            {
                // The current count and the limit are shown as "count / limit". For example, 8
                // marks with a limit of 8 shows "8 / 8" between the two table strings.
                UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(50274) + GameMain.saveData.MapMarkSrageID.Count + " / " + GameMain.Inst.GetTeleportPeckLimit() + DataTableManager.GetTableString(50275), null);//目前傳送標記電池消耗超過能量上限 可在史萊姆升級或更換裝備中調整
            }
            else
            {
                SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
                UI021_TeleportMark.Inst.Open();
            }
        }
    }

    /// <summary>
    /// The same guard opens every navigation method. It returns while the slime is moving or
    /// tutorial 1 is unfinished, but it only shows the dialog in the tutorial case, so a move in
    /// progress just ignores the press.
    /// </summary>
    public void Back()
    {
        if (LocalCampStage.Inst.SlimeAction == LocalCampStage.enumSlimeAction.moveing || GameMain.saveData.NewTeachIsOvered_1 == false)//此時不可離開地區
        {
            if (GameMain.saveData.NewTeachIsOvered_1 == false)
                UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(50198), null);//此時不可離開地區
            return;
        }

        SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
        // The map, slime and talk bubbles are destroyed before leaving. A later Open rebuilds them
        // through Init.
        ReleaseAll();

        // Leaving from the town clears the saved town tile of the slime.
        if (GameMain.Inst.LocalAreaID == GameMain.Inst.TOWN_MAP_ID)
            GameMain.Inst.SlimePlaceTileInTown = 0;

        // Back switches screens in the mask's callback, BackFinish. The other buttons call ShowUI
        // right after starting the mask.
        UI000_Common.Inst.OpenAlphaMask(0.3f, 0, BackFinish);
    }

    void BackFinish()
    {
        GameMain.Inst.ShowUI(UIMember.UI002_Main);
    }

    /// <summary>
    /// Tears down the 3D map and the slime and hides the map camera. Every path that leaves this
    /// screen, or starts a battle, calls it first.
    /// </summary>
    public void ReleaseAll()
    {
        LocalCampStage.Inst.LocalMapRelease();
        LocalCampStage.Inst.DestoryMap();
        Destroy(LocalCampStage.Inst.SlimeUint.gameObject);
        GameMain.Inst.UI3DLocalMapCamera.gameObject.SetActive(false);

        // Destroy takes effect at the end of the frame, so removing children while indexing by
        // childCount still visits each one.
        if (TalkGroup != null)
            for (int i = 0; i < TalkGroup.transform.childCount; i++)
            {
                Destroy(TalkGroup.transform.GetChild(i).gameObject);
            }

    }

    public void OpenMission()
    {
        SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
        UI015_MissionList.Inst.Open();
    }

    /// <summary>
    /// Uses the same leave guard as Back, then releases the map and opens the world bag.
    /// </summary>
    public void OpenBag()
    {
        if (LocalCampStage.Inst.SlimeAction == LocalCampStage.enumSlimeAction.moveing || GameMain.saveData.NewTeachIsOvered_1 == false)//此時不可離開地區
        {
            if (GameMain.saveData.NewTeachIsOvered_1 == false)
                UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(50198), null);//此時不可離開地區
            return;
        }

        SoundManager.Inst.PlayAudio("Sound/Audio/Click04");

        ReleaseAll();
        UI000_Common.Inst.OpenAlphaMask(0.3f, 0, null);
        GameMain.Inst.ShowUI(UIMember.UI010_WorldBag);
    }

    public void EatOpen()
    {
        if (LocalCampStage.Inst.SlimeAction == LocalCampStage.enumSlimeAction.moveing || GameMain.saveData.NewTeachIsOvered_1 == false)//此時不可離開地區
        {
            if (GameMain.saveData.NewTeachIsOvered_1 == false)
                UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(50198), null);//此時不可離開地區
            return;
        }

        SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
        ReleaseAll();
        UI000_Common.Inst.OpenAlphaMask(0.3f, 0, null);
        GameMain.Inst.ShowUI(UIMember.UI012_EatMain);
    }

    public void TeamOpen()
    {
        if (LocalCampStage.Inst.SlimeAction == LocalCampStage.enumSlimeAction.moveing || GameMain.saveData.NewTeachIsOvered_1 == false)//此時不可離開地區
        {
            if (GameMain.saveData.NewTeachIsOvered_1 == false)
                UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(50198), null);//此時不可離開地區
            return;
        }

        SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
        ReleaseAll();

        UI000_Common.Inst.OpenAlphaMask(0.3f, 1, null);
        GameMain.Inst.ShowUI(UIMember.UI004_BattleTeam);
    }

    public void ShopOpen()
    {
        if (LocalCampStage.Inst.SlimeAction == LocalCampStage.enumSlimeAction.moveing || GameMain.saveData.NewTeachIsOvered_1 == false)//此時不可離開地區
        {
            if (GameMain.saveData.NewTeachIsOvered_1 == false)
                UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(50198), null);//此時不可離開地區
            return;
        }

        // Checks the server connection first. On success CheckShopConnectSuccess continues, and on
        // failure CheckConnectFault shows the error text for the returned code.
        DBControlManager.Inst.ToCheckConnect(CheckShopConnectSuccess, CheckConnectFault, true);
    }

    void CheckShopConnectSuccess()
    {
        // IAP is set up at start; until it is ready it is initialized here, and the shop opens from
        // IAPInitComplete instead.
        if (!IAPManager.Inst.IsInitialized())
        {
            // Hooks this panel into the IAP manager's init result, so the shop opens from
            // IAPInitComplete or an error shows from IAPInitFailed.
            IAPManager.Inst.onIAPInitComplete = IAPInitComplete;
            IAPManager.Inst.onIAPInitFailed = IAPInitFailed;
            IAPManager.Inst.InitializePurchasing();
        }
        else
        {
            SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
            ReleaseAll();

            UI000_Common.Inst.OpenAlphaMask(0.3f, 1, null);
            GameMain.Inst.ShowUI(UIMember.UI029_Shop);
        }
    }

    /// <summary>
    /// Turns the connection error code into a message through DBControlManager and shows it in a
    /// confirm dialog.
    /// </summary>
    void CheckConnectFault(enumErrorCode value)
    {
        UI000_Common.Inst.ShowConfirmDialog(DBControlManager.Inst.GeneralErrorString(value), null);
    }

    /// <summary>
    /// Runs after the IAP manager initialises on request from ShopOpen. It opens the shop the same
    /// way as the already-initialised path.
    /// </summary>
    public void IAPInitComplete()
    {
        SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
        ReleaseAll();

        UI000_Common.Inst.OpenAlphaMask(0.3f, 1, null);
        GameMain.Inst.ShowUI(UIMember.UI029_Shop);
        // The callbacks are cleared after use, so a later initialisation does not reopen the shop
        // from this panel.
        IAPManager.Inst.onIAPInitComplete = null;
        IAPManager.Inst.onIAPInitFailed = null;
    }

    /// <summary>
    /// Shows the IAP error message and unhooks both callbacks, leaving the map loaded.
    /// </summary>
    public void IAPInitFailed()
    {
        UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(50203), null);
        IAPManager.Inst.onIAPInitComplete = null;
        IAPManager.Inst.onIAPInitFailed = null;
    }

    public void HeroOpen()
    {
        if (LocalCampStage.Inst.SlimeAction == LocalCampStage.enumSlimeAction.moveing || GameMain.saveData.NewTeachIsOvered_1 == false)//此時不可離開地區
        {
            if (GameMain.saveData.NewTeachIsOvered_1 == false)
                UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(50198), null);//此時不可離開地區
            return;
        }

        SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
        ReleaseAll();

        UI000_Common.Inst.OpenAlphaMask(0.3f, 0, null);
        GameMain.Inst.ShowUI(UIMember.UI020_HeroShow);
    }

    /// <summary>
    /// 刷新表層顯示
    /// </summary>
    public void ReviewUI()
    {
        // Refreshes the top bar, button captions, item effect, sound icons and mission badge from
        // saveData. It is called after Open, a level-up, a raid and energy changes.
        CoinLabel.text = GameMain.saveData.Coin.ToString();
        GoldLabel.text = GameMain.saveData.Gold.ToString();
        PlayerLevel.text = GameMain.saveData.Level.ToString();
        PlayerExp.fillAmount = GameMain.Inst.funcGetExpLineFloat();
        HeartLabel.text = GameMain.saveData.Hp.ToString();
        // The heart maximum is the literal "/10" and is not read from saveData.
        HeartMaxLabel.text = "/" + 10.ToString();
        MoveMaxLabel.text = "/" + GameMain.saveData.EnergyLimitValue.ToString();

        BackLabel.text = DataTableManager.GetTableString(50027);
        TeamLabel.text = DataTableManager.GetTableString(50028);
        HeroLabel.text = DataTableManager.GetTableString(50029);
        BagLabel.text = DataTableManager.GetTableString(50030);
        ShopLabel.text = DataTableManager.GetTableString(50031);
        FeedLabel.text = DataTableManager.GetTableString(50035);

        // UseItemID 0 means no active item, so the effect widget is hidden. Otherwise the item's
        // icon and description are shown, and FixedUpdate keeps its countdown current.
        if (GameMain.saveData.UseItemID != 0)
        {
            ItemData tmpData = DataTableManager.GetItemData(GameMain.saveData.UseItemID);
            ItemEffectIcon.spriteName = tmpData.Art2D;
            ItemEffectTrans.gameObject.SetActive(true);
            ItemEffectDesLabel.text = DataTableManager.GetTableString(tmpData.FuncDescripts);
        }
        else
            ItemEffectTrans.gameObject.SetActive(false);

        if (GameMain.saveData.MusicState)
            MusicSprite.spriteName = "Main_setting_music_on";
        else
            MusicSprite.spriteName = "Main_setting_music_off";

        if (GameMain.saveData.AudioState)
            AudioSprite.spriteName = "Main_setting_sound_on";
        else
            AudioSprite.spriteName = "Main_setting_sound_off";

        // Shows the mission badge when at least one accepted mission meets its completion rule.
        if (CheckMissionComplete())
            MissionCompIcon.gameObject.SetActive(true);
        else
            MissionCompIcon.gameObject.SetActive(false);

        // Closes any open item description and switches back to the local-map camera, which other
        // panels may have changed.
        ItemEffectDesTrans.gameObject.SetActive(false);
        GameMain.Inst.toolToggle3DCamera(EnumState.enumCamera3D.UI3DLocalMapCamera);
    }

    /// <summary>
    /// Scans accepted missions in order and returns true at the first one that is complete. Each
    /// course value is read at the same index as its mission ID. For example, a type-1 mission with
    /// Param 5 counts only when its course is exactly 5.
    /// </summary>
    bool CheckMissionComplete()
    {
        for (int i = 0; i < GameMain.saveData.MissionActionRecord.Count; i++)
        {
            // The mission row is read without a null check, unlike the one in Init, so every
            // recorded ID must exist in the table.
            MissionData tmpData = DataTableManager.GetMissionData(GameMain.saveData.MissionActionRecord[i]);

            // Type 0 missions count as complete at once. Types 1, 2 and 4 need their course to equal
            // Param; type 3 needs a course of 1.
            if (tmpData.Type == 0)
                return true;
            else if (tmpData.Type == 1)
            {
                if (GameMain.saveData.MissionCourseRecord[i] == tmpData.Param)
                    return true;
            }
            else if (tmpData.Type == 2)
            {
                if (GameMain.saveData.MissionCourseRecord[i] == tmpData.Param)
                    return true;
            }
            else if (tmpData.Type == 3)
            {
                if (GameMain.saveData.MissionCourseRecord[i] == 1)
                    return true;
            }
            else if (tmpData.Type == 4 && GameMain.saveData.MissionCourseRecord[i] == tmpData.Param)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Takes the same path as StartBattle, since both only start StartAnim.
    /// </summary>
    public void StartWorldBossBattle()
    {
        StartCoroutine(StartAnim());
    }

    public void StartBattle()
    {
        StartCoroutine(StartAnim());
    }

    /// <summary>
    /// Releases the map, plays the battle sting, and after a short wait plays the start tweens for
    /// 1.5 seconds before GameMain.EnterBattle loads the battle.
    /// </summary>
    IEnumerator StartAnim()
    {
        ReleaseAll();
        SoundManager.Inst.PlayAudio("Sound/Audio/ToBattle");
        yield return new WaitForSeconds(0.05f);//剛進入戰鬥場景時會稍微重作 可能會造成動畫部份OnClick突然注意 所以讓他跑一下動畫再收起來
        // The collider is enabled during the transition so it catches clicks on the screen. It is
        // disabled again before entering battle.
        GameStartlObj.GetComponent<BoxCollider>().enabled = true;
        for (int i = 0; i < GameStartlObj.transform.childCount; i++)
        {
            GameStartlObj.transform.GetChild(i).GetComponent<UITweener>().PlayForward();
        }
        // 1.5 seconds is the time left for the start tweens before the scene changes.
        yield return new WaitForSeconds(1.5f);
        GameStartlObj.GetComponent<BoxCollider>().enabled = false;

        GameMain.Inst.EnterBattle();
    }


    #region 設定功能
    /// <summary>
    /// Plays the click sound and hands the panel tween and its button sprite to
    /// GameMain.SettingOpen.
    /// </summary>
    public void OpenSetting(TweenPosition tween, UISprite SettingSpri)
    {
        SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
        GameMain.Inst.SettingOpen(tween, SettingSpri);
    }

    public void AudioSetting(TweenPosition tween, UISprite SettingSpri)
    {
        SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
        GameMain.Inst.AudioSetting(tween, SettingSpri);
        // GameMain.AudioSetting changes AudioState first, so the icon here shows the new state.
        if (GameMain.saveData.AudioState)
            AudioSprite.spriteName = "Main_setting_sound_on";
        else
            AudioSprite.spriteName = "Main_setting_sound_off";
    }

    public void MusicSetting(TweenPosition tween, UISprite SettingSpri)
    {
        SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
        // The music icon is set after GameMain.MusicSetting, so it matches the updated MusicState.
        GameMain.Inst.MusicSetting(tween, SettingSpri);
        if (GameMain.saveData.MusicState)
            MusicSprite.spriteName = "Main_setting_music_on";
        else
            MusicSprite.spriteName = "Main_setting_music_off";

    }

    public void FBSetting(TweenPosition tween, UISprite SettingSpri)
    {
        GameMain.Inst.FBSetting(tween, SettingSpri);
    }

    #endregion
    #region 活動副本挑戰

    /// <summary>
    /// Entry point for a raid tile. It stores the tile, battle type and camp row, applies the daily
    /// reset, rebuilds the view and shows only the raid page, with the win and sale pages hidden.
    /// </summary>
    public void OpenRaids(CampMapData data, EnumState.enumBattleType BattleType)
    {
        _BattleData = data;
        _BattleType = BattleType;
        _CampData = DataTableManager.GetCampData(data.ParmD);
        // The daily top-up runs before InitRaidsView, so the free-count label shows today's value.
        RaidsCheckSameDay();
        InitRaidsView();
        // When the stage holds a reward object, that reward is moved out and both ad counters go
        // back to 0.
        if (LocalCampStage.Inst != null && LocalCampStage.Inst.RewardObj != null)
        {
            LocalCampStage.Inst.RewardOutSide();
            GameMain.saveData.AdBattleCount = 0;
            GameMain.saveData.AdMoveCount = 0;
        }

        // A drop list left expanded from the last raid is collapsed, because WinItemShow flips
        // ItemState back to false.
        if (ItemState)
        {
            WinItemShow();
        }

        WinPanelObj.SetActive(false);
        SalePageObj.SetActive(false);
        RaidsObj.SetActive(true);
    }

    /// <summary>
    /// Rebuilds the raid page from _BattleData: title, energy cost, main monster, up to five enemy
    /// icons, blanked drop slots, button sprites and the free count.
    /// </summary>
    void InitRaidsView()
    {
        // Open calls this before any raid tile is chosen, so an empty _BattleData leaves the page
        // untouched.
        if (_BattleData == null)
            return;

        StageData _StageData = DataTableManager.GetStageData(_BattleData.LocalMapID);
        MonsterData _MonstersData = DataTableManager.GetMonsterData(_BattleData.ParmC);
        // Reads its own camp row from ParmD, the same row OpenRaids stores in the field.
        CampData _CampData = DataTableManager.GetCampData(_BattleData.ParmD);
        int MonsterCount = 0;
        int EnergyCost = 0;
        IsBuy = false;

        RaidsTitle.text = "LV." + _CampData.Difficult + DataTableManager.GetTableString(_MonstersData.NameID);
        RaidsEnergyCostTitleLabel.text = DataTableManager.GetTableString(50519);

        // A NormalBoss raid costs 3 per run and any other type costs 1. RaidOnce, RaidQuintic and
        // RaidToBattle use the same rule.
        if (_BattleType == EnumState.enumBattleType.NormalBoss)
            EnergyCost = 3;
        else
            EnergyCost = 1;

        RaidsEnergyCostLabel.text = EnergyCost.ToString();

        RaidsMainMonIcon.spriteName = _MonstersData.Art;
        // A ParmE of 0 falls back to the default description string 20009. Any other value is used
        // as the table string ID.
        if (_BattleData.ParmE == 0)
            RaidsMainMonDesLabel.text = DataTableManager.GetTableString(20009);
        else
            RaidsMainMonDesLabel.text = DataTableManager.GetTableString(_BattleData.ParmE);
        RaidsMonsTitleLabel.text = DataTableManager.GetTableString(50518);

        // Key 0 marks an unused monster entry and is skipped. Each icon's name is set to the
        // monster ID so that MonsterIconClick can read it back.
        Dictionary<uint, byte> MonstersDics = _CampData.GetMonsterToRateDic();
        foreach (KeyValuePair<uint, byte> Ps in MonstersDics)
        {
            if (Ps.Key != 0)
            {
                if (MonsterCount < 5)
                {
                    RaidsMonsIcons[MonsterCount].spriteName = DataTableManager.GetMonsterData(Ps.Key).Art;
                    RaidsMonsIcons[MonsterCount].name = Ps.Key.ToString();
                }
                MonsterCount += 1;
            }
        }
        // Blanks the unused slots and names them "0". With 3 monsters, slots 3 and 4 are cleared.
        // With 5 or more, EmptyCount is zero or negative and the loop does nothing.
        int EmptyCount = 5 - MonsterCount;
        for (int i = 0; i < EmptyCount; i++)
        {
            RaidsMonsIcons[MonsterCount].spriteName = string.Empty;
            RaidsMonsIcons[MonsterCount].name = "0";
            MonsterCount += 1;
        }

        RaidsMonsTipLabel.text = DataTableManager.GetTableString(50522);
        RaidsDropitemsTitleLabel.text = DataTableManager.GetTableString(50520);
        // Drop slots start empty until an enemy icon is clicked.
        for (int i = 0; i < RaidsMonsDropitemIcons.Length; i++)
        {
            RaidsMonsDropitemIcons[i].spriteName = string.Empty;
        }

        RaidsOnceBtnLabel.text = DataTableManager.GetTableString(50514);
        // The checks run silently (IsAlert false), so a failed qualification only changes the
        // button sprite to BTN_TURN2.
        if (CheckBattleQualifications(EnergyCost, 1, false))
            RaidsOnceBtnSpri.spriteName = "BTN_TURN";
        else
            RaidsOnceBtnSpri.spriteName = "BTN_TURN2";

        RaidsQuinticBtnLabel.text = DataTableManager.GetTableString(50515);
        if (CheckBattleQualifications(EnergyCost, 5, false))
            RaidsQuinticBtnSpri.spriteName = "BTN_TURN";
        else
            RaidsQuinticBtnSpri.spriteName = "BTN_TURN2";

        RaidsBattleBtnLabel.text = DataTableManager.GetTableString(50531);

        RaidsFreeAmountLabel.text = DataTableManager.GetTableString(50521) + GameMain.saveData.RaidsRemainingCount.ToString();
        RaidsBackLabel.text = DataTableManager.GetTableString(50027);

        // The plus icon is shown only while fewer than 50 free raids remain, which matches the
        // daily top-up level.
        if (GameMain.saveData.RaidsRemainingCount < 50)
            RaidPlusIcon.gameObject.SetActive(true);
        else
            RaidPlusIcon.gameObject.SetActive(false);
    }

    /// <summary>
    /// MonID is the icon name that InitRaidsView set: a monster ID, or "0" for an empty slot. "0"
    /// clears all six drop slots.
    /// </summary>
    public void MonsterIconClick(string MonID)
    {
        if (MonID != "0")
        {
            uint ID = Convert.ToUInt32(MonID);
            MonsterData _Datas = DataTableManager.GetMonsterData(ID);
            if (_Datas != null && _Datas.ID != 0)
            {
                Dictionary<uint, byte> DropITems = new Dictionary<uint, byte>();
                DropITems = MonsterData.GetMonsterDropItem(_Datas.Item);
                int tagCount = 0;
                // Fills slots in dictionary order and skips drops past the sixth. The loop below
                // then blanks any slots that were not used, e.g. 4 drops leave slots 4 and 5
                // empty.
                foreach (KeyValuePair<uint, byte> Ps in DropITems)
                {
                    ItemData _ItemData = DataTableManager.GetItemData(Ps.Key);
                    if (tagCount < RaidsMonsDropitemIcons.Length)
                    {
                        RaidsMonsDropitemIcons[tagCount].spriteName = _ItemData.Art2D;
                        tagCount++;
                    }
                }
                int EmptyCount = 6 - tagCount;
                for (int i = 0; i < EmptyCount; i++)
                {
                    RaidsMonsDropitemIcons[tagCount].spriteName = string.Empty;
                    tagCount += 1;
                }
            }
        }
        else
        {
            for (int i = 0; i < 6; i++)
            {
                RaidsMonsDropitemIcons[i].spriteName = string.Empty;
            }
        }
    }

    /// <summary>
    /// Runs the checks in order and stops at the first failure, showing its dialog only when
    /// IsAlert is set. The raid count and energy must both cover EnergyCost × count, so five
    /// NormalBoss raids need 15 of each. IsCheckRaids and IsCheckWin turn off the raid-count and
    /// first-clear checks, which RaidToBattle does.
    /// </summary>
    bool CheckBattleQualifications(int EnergyCost, int count, bool IsAlert = true, bool IsCheckRaids = true, bool IsCheckWin = true)
    {
        if (GameMain.Inst.CheckItemPackFull())
        {
            if (IsAlert) UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(50237), null);
        }
        else if (GameMain.Inst.CheckPlayerCatchFull())
        {
            if (IsAlert) UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(50238), null);//創生物背包寄位格子已滿
        }
        else if (GameMain.saveData.Hp <= 0)
        {
            if (IsAlert) UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(50240), null);//生命力不足
        }
        else if (!GameMain.Inst.CheckTeamMember())
        {
            if (IsAlert) UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(50236), null);//隊伍少於5人
        }
        else if (GameMain.saveData.RaidsRemainingCount < (EnergyCost * count) && IsCheckRaids != false)
        {
            if (IsAlert) UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(50516), null);//Raids不足
        }
        else if (!GameMain.saveData.RaidsRecordStage.Contains(_CampData.ID) && IsCheckWin != false)
        {
            if (IsAlert) UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(50530), null);//未擊敗第一關Boss
        }
        else if (GameMain.saveData.Energy < (EnergyCost * count))
        {
            if (IsAlert) UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(50239), null);//體力不足
        }
        else
            return true;

        return false;
    }

    /// <summary>
    /// Runs one raid, at a cost of 3 for NormalBoss and 1 otherwise.
    /// </summary>
    public void RaidOnce()
    {
        if (_BattleType == EnumState.enumBattleType.NormalBoss)
        {
            StartCoroutine(Raid(3, 1));
        }
        else
        {
            StartCoroutine(Raid(1, 1));
        }

    }

    /// <summary>
    /// Runs five raids in one settlement. The qualification check in Raid needs five times the cost
    /// available.
    /// </summary>
    public void RaidQuintic()
    {
        if (_BattleType == EnumState.enumBattleType.NormalBoss)
        {
            StartCoroutine(Raid(3, 5));
        }
        else
        {
            StartCoroutine(Raid(1, 5));
        }
    }

    /// <summary>
    /// Simulates count runs and adds up kills and drops. It grants coins, items and slime
    /// experience, subtracts the cost, and shows the win panel. Nothing happens when qualification
    /// fails.
    /// </summary>
    IEnumerator Raid(int EnergyCost, int count)
    {
        if (CheckBattleQualifications(EnergyCost, count))
        {
            int Exp = 0;
            int Coin = 0;
            Dictionary<uint, int> dropItems = new Dictionary<uint, int>();
            Dictionary<uint, int> KillMons = new Dictionary<uint, int>();
            // KillMons and dropItems are shared across every run, so both hold totals for the
            // whole batch.
            for (int i = 0; i < count; i++)
            {
                List<uint> RaidsMonsters = GetRaidsMonsters(ref KillMons);
                GetRaiesDropitems(RaidsMonsters, ref dropItems);
            }

            // Experience and coins are taken per distinct monster and multiplied by its kill
            // count. For example, 7 kills of a monster worth 12 coins add 84.
            foreach (KeyValuePair<uint, int> Ps in KillMons)
            {
                MonsterData _MonData = DataTableManager.GetMonsterData(Ps.Key);
                Exp += StageInfo.GetBattleKillMonsExp(_MonData, _CampData.Difficult) * Ps.Value;
                Coin += _MonData.Coin * Ps.Value;
            }

            //0118 新增關卡內隊伍經驗強化天賦
            TalentData TData = DataTableManager.GetTalentData(8);
            // The talent bonus is rounded up. With 95 experience and a 10% bonus, 9.5 becomes 10
            // for a total of 105, and the ad buff then doubles that to 210.
            Exp += (int)Mathf.Ceil(Exp * (TData.GetTalentPercect(GameMain.saveData.TalentLevel[8]) / 100f));

            // 0122 活動關卡雙倍經驗
            if (GameMain.saveData.UseAdBuff)
            {
                Exp *= 2;
            }



            // The Next button stays hidden until the win animation has played. It reappears after
            // the wait at the end.
            WinPanelObj.transform.Find("Contant/NextBtn").gameObject.SetActive(false);
            for (int i = 0; i < WinDropIcon.Count; i++)
            {
                WinDropIcon[i].transform.Find("icon").GetComponent<UISprite>().spriteName = string.Empty;
                WinDropIcon[i].transform.Find("amount").GetComponent<UILabel>().text = string.Empty;
                WinDropIcon[i].GetComponent<BoxCollider>().enabled = false;
            }

            // Each distinct item ID fills one reward cell, and its name is set to the item ID,
            // which DropItemPress parses.
            int counter = 0;
            foreach (KeyValuePair<uint, int> Ps in dropItems)
            {
                ItemData _item = DataTableManager.GetItemData(Ps.Key);
                WinDropIcon[counter].name = _item.ID.ToString();
                WinDropIcon[counter].transform.Find("icon").GetComponent<UISprite>().spriteName = _item.Art2D;
                WinDropIcon[counter].transform.Find("amount").GetComponent<UILabel>().text = "x" + Ps.Value.ToString();
                WinDropIcon[counter].GetComponent<BoxCollider>().enabled = true;
                counter++;
            }

            // Adds each unit as a separate item, so an "x3" drop creates three items.
            foreach (KeyValuePair<uint, int> Ps in dropItems)
            {
                for (int i = 0; i < Ps.Value; i++)
                {
                    ItemUnit _item = ItemManager.Inst.CreateItem(Ps.Key);
                    ItemManager.Inst.AddItem(_item);
                }
            }

            GameMain.saveData.Coin += Coin;
            // The free raid count is reduced by the full cost, e.g. 5 NormalBoss raids remove 15.
            GameMain.saveData.RaidsRemainingCount -= EnergyCost * count;
            // The level is recorded before experience is added, so a higher level afterwards means
            // the raid caused a level-up.
            int CurLevel = GameMain.Inst.getSlimeLevel(GameMain.saveData.Exp);
            // Slime experience is one tenth of the team total, truncated, e.g. 210 gives 21.
            uint SlimeExpAddValue = (uint)(Exp / 10f);
            GameMain.Inst.AddSlimeExp(SlimeExpAddValue);
            GameMain.Inst.RaidsIsBattled = true;
            if (GameMain.Inst.getSlimeLevel(GameMain.saveData.Exp) > CurLevel)
            {
                ReviewUI();
                InitRaidsView();
                UI028_LevelUpPanel.Inst.Open(RaidLevelUp);
            }
            else
            {
                // The time is recorded when energy drops from exactly its limit, so
                // EnergyLessPointTime marks the moment it first falls below full.
                if (GameMain.saveData.Energy == GameMain.saveData.EnergyLimitValue)
                {
                    GameMain.saveData.EnergyLessPointTime = System.DateTime.Now.Ticks;
                }

                GameMain.saveData.Energy -= EnergyCost * count;
                ReviewUI();
                InitRaidsView();
            }

            SoundManager.Inst.PlayAudio("Sound/Audio/Winner");

            WinSlimeExpLabel.text = SlimeExpAddValue.ToString();
            WinMoneyLabel.text = Coin.ToString();
            WinPanelObj.SetActive(true);
            WinIcon.GetComponent<TweenAlpha>().ResetToBeginning();
            WinIcon.GetComponent<TweenAlpha>().PlayForward();
            WinIcon.GetComponent<TweenPosition>().ResetToBeginning();
            WinIcon.GetComponent<TweenPosition>().PlayForward();

            WinBgs.GetComponent<TweenAlpha>().ResetToBeginning();
            WinBgs.GetComponent<TweenAlpha>().PlayForward();

            WinContant.GetComponent<TweenAlpha>().ResetToBeginning();
            WinContant.GetComponent<TweenAlpha>().PlayForward();

            // The player must wait three seconds before the Next button is shown.
            yield return new WaitForSeconds(3);
            WinPanelObj.transform.Find("Contant/NextBtn").gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Restores the local-map camera after the level-up panel closes following a raid.
    /// </summary>
    public void RaidLevelUp()
    {
        GameMain.Inst.toolToggle3DCamera(EnumState.enumCamera3D.UI3DLocalMapCamera);
    }

    /// <summary>
    /// Flips ItemState and plays the drop frame forward to open or in reverse to close, with the
    /// toggle icon's sprite set to match.
    /// </summary>
    public void WinItemShow()
    {
        ItemState = !ItemState;
        if (ItemState)
        {
            WinDropItemTween.PlayForward();
            WinDropOpwnIcon.spriteName = "item_open";
        }
        else
        {
            WinDropItemTween.PlayReverse();
            WinDropOpwnIcon.spriteName = "item_close";
        }

    }

    /// <summary>
    /// Resets and plays the sale page's scale tween, switches to the effect camera, and shows the
    /// offer with its localised price for product "raidscount50".
    /// </summary>
    public void OpenRaidsIAPPage()
    {
        TweenScale Ts = SalePageObj.GetComponent<TweenScale>();
        Ts.ResetToBeginning();
        Ts.PlayForward();
        GameMain.Inst.toolToggle3DCamera(EnumState.enumCamera3D.UIEffectCamera);
        SalePageObj.transform.Find("Sale").gameObject.SetActive(true);
        SalePageObj.transform.Find("BuyEfLabel").gameObject.SetActive(false);
        // The button text is the store's localised price for "raidscount50".
        SalePageObj.transform.Find("Sale/IAPOKBtn/Label").GetComponent<UILabel>().text = IAPManager.Inst.GetlocalizedPrice("raidscount50");
        SalePageObj.transform.Find("NameLabel").GetComponent<UILabel>().text = DataTableManager.GetTableString(50523);
        SalePageObj.SetActive(true);
    }

    /// <summary>
    /// Shows the connection loading page for the purchase. OpenIAPComplete or BuyRaidsIAPFailed
    /// closes it.
    /// </summary>
    public void BuyRaidsIAP()
    {
        UI000_Common.Inst.OpenConnectLoadingPage();
        IAPManager.Inst.StoreIAPDoing("raidscount50", OpenIAPComplete, BuyRaidsIAPFailed);
    }

    public void BuyRaidsIAPFailed()
    {
        UI000_Common.Inst.CloseConnectLoadingPage();
    }

    /// <summary>
    /// After a successful purchase, the offer is replaced by a "+50" label, 50 free raids are
    /// added, IsBuy is set and particle 9835 is shown.
    /// </summary>
    void OpenIAPComplete()
    {
        UI000_Common.Inst.CloseConnectLoadingPage();
        SalePageObj.transform.Find("Sale").gameObject.SetActive(false);
        SalePageObj.transform.Find("BuyEfLabel").gameObject.SetActive(true);
        SalePageObj.transform.Find("BuyEfLabel").GetComponent<UILabel>().text = "+50";
        // Purchased raids can raise the count above 50, and RaidsCheckSameDay keeps that higher
        // amount.
        GameMain.saveData.RaidsRemainingCount += 50L;
        IsBuy = true;
        IAPfx = ParticlePool.Inst.LoadParticle(9835);
        if (IAPfx != null)
        {
            IAPfx.gameObject.SetActive(true);
            // The particle is moved to layer 18 so that it renders with the effect camera selected
            // in OpenRaidsIAPPage.
            NGUITools.SetLayer(IAPfx.gameObject, 18);
        }
    }

    /// <summary>
    /// Starts a real battle on the raid tile instead of settling it. It charges only energy, and it
    /// skips the raid-count and first-clear checks.
    /// </summary>
    public void RaidToBattle()
    {
        int EnergyCost = 0;
        if (_BattleType == EnumState.enumBattleType.NormalBoss)
            EnergyCost = 3;
        else
            EnergyCost = 1;

        // Energy is deducted here, before the battle loads, and the timestamp is recorded first if
        // energy was full.
        if (CheckBattleQualifications(EnergyCost, 1, true, false, false))
        {
            if (GameMain.saveData.Energy == GameMain.saveData.EnergyLimitValue)
            {
                GameMain.saveData.EnergyLessPointTime = System.DateTime.Now.Ticks;
            }

            GameMain.saveData.Energy -= EnergyCost;

            // These GameMain fields tell the battle scene which camp, tile, stage and battle type
            // to load.
            GameMain.Inst.BattleCampID = _BattleData.ParmD;
            GameMain.Inst.BattleCampTileID = _BattleData.ID;
            GameMain.Inst.BattleStageID = _BattleData.LocalMapID;
            GameMain.Inst.BattleType = _BattleType;

            StageData tempStageData = DataTableManager.GetStageData(_BattleData.LocalMapID);
            GameMain.Inst.BattleStageName = DataTableManager.GetTableString(tempStageData.AreaNameID);

            // The map camera is hidden before StartBattle, which also releases the map through
            // StartAnim.
            GameMain.Inst.toolGet3DCamera(EnumState.enumCamera3D.UI3DLocalMapCamera).gameObject.SetActive(false);
            StartBattle();
        }
    }

    void CalculatorRaids()
    {

    }

    /// <summary>
    /// Builds one run's enemy list: the camp's main monster plus 2–4 monsters rolled by rate. Each
    /// is counted into KillMons.
    /// </summary>
    List<uint> GetRaidsMonsters(ref Dictionary<uint, int> KillMons)
    {
        int needCount = 0;
        int RandomPoints = 0;
        int[] battleRange;
        int[] normalRange;
        int[] hardRange;
        // These are percentage weights for drawing 2, 3 or 4 extra monsters. The normal table sums
        // to 100, so cumulative limits are 50, 90 and 100.
        normalRange = new int[] { 50, 40, 10 };
        hardRange = new int[] { 30, 50, 20 };
        battleRange = new int[] { 0, 0, 100 };

        List<uint> MonList = new List<uint>();
        Dictionary<uint, byte> MonstersDics;
        MonstersDics = _CampData.GetMonsterToRateDic();
        // The main monster is always listed first, so every run kills it once.
        MonList.Add(_CampData.MainMonster);

        int[] RandomRange;
        // Difficulty up to 15 uses normalRange, 16–30 uses hardRange, and anything above 30 uses
        // battleRange, which always gives 4 extra monsters.
        if (_CampData.Difficult <= 15)
            RandomRange = normalRange;
        else if (_CampData.Difficult > 15 && _CampData.Difficult <= 30)
            RandomRange = hardRange;
        else
            RandomRange = battleRange;

        int RangeCount = 0;
        // The integer Range excludes its upper bound, so the roll is 1–99. With normalRange, 1–50
        // gives 2, 51–90 gives 3 and 91–99 gives 4.
        RandomPoints = UnityEngine.Random.Range(1, 100);
        for (int i = 0; i < RandomRange.Length; i++)
        {
            RangeCount += RandomRange[i];
            if (RangeCount >= RandomPoints)
            {
                if (i == 0)
                    needCount = 2;
                else if (i == 1)
                    needCount = 3;
                else if (i == 2)
                    needCount = 4;
                break;
            }
        }

        // Each extra slot rolls 0–100 against the camp's running rate sums. For rates 40 and 60, a
        // roll of 35 picks the first monster and 72 picks the second. A roll above the total adds
        // nothing for that slot.
        for (int j = 0; j < needCount; j++)
        {
            int RangeCount2 = 0;
            int RandomPoints2 = UnityEngine.Random.Range(0, 101);
            foreach (KeyValuePair<uint, byte> Ps in MonstersDics)
            {
                RangeCount2 += Ps.Value;
                if (RangeCount2 >= RandomPoints2)
                {
                    MonList.Add(Ps.Key);
                    break;
                }
            }
        }

        // Counts every listed monster, including repeats, so two copies of the same ID add 2.
        for (int i = 0; i < MonList.Count; i++)
        {
            if (KillMons.ContainsKey(MonList[i]))
                KillMons[MonList[i]]++;
            else
                KillMons.Add(MonList[i], 1);
        }

        return MonList;
    }

    /// <summary>
    /// Rolls every drop of each killed monster through StageInfo.CheckDropItemDrop at the camp's
    /// difficulty. Each success adds one unit to the shared totals.
    /// </summary>
    void GetRaiesDropitems(List<uint> Mons, ref Dictionary<uint, int> LastDropItems)
    {
        List<ItemData> ItemDatas = new List<ItemData>();
        for (int i = 0; i < Mons.Count; i++)
        {
            MonsterData _MonsData = DataTableManager.GetMonsterData(Mons[i]);
            Dictionary<uint, byte> DropITems = new Dictionary<uint, byte>();
            DropITems = MonsterData.GetMonsterDropItem(_MonsData.Item);
            foreach (KeyValuePair<uint, byte> Ps in DropITems)
            {
                ItemData _ItemData = DataTableManager.GetItemData(Ps.Key);
                // The byte rate from the monster's drop entry is passed with the item row, so each
                // entry gets its own roll.
                if (StageInfo.CheckDropItemDrop(_ItemData, (byte)Ps.Value, _CampData.Difficult))
                    if (LastDropItems.ContainsKey(_ItemData.ID))
                        LastDropItems[_ItemData.ID]++;
                    else
                        LastDropItems.Add(_ItemData.ID, 1);
            }
        }
    }

    /// <summary>
    /// Runs the daily raid reset when the calendar date differs from the stored day.
    /// </summary>
    void RaidsCheckSameDay()
    {
        System.DateTime DT = new System.DateTime(GameMain.saveData.RaidsDayTicks);
        System.DateTime TD = System.DateTime.Now;
        // Only the date parts are compared, so any time later on the same day does not trigger a
        // reset. A stored value of 0 is year 1, which resets on the first call.
        if (TD.Date != DT.Date)
        {
            // The stored day is today's midnight.
            GameMain.saveData.RaidsDayTicks = new System.DateTime(System.DateTime.Now.Year, System.DateTime.Now.Month, System.DateTime.Now.Day, 0, 0, 0).Ticks;
            // The count is topped up to 50, not added to, so 12 becomes 50 and a purchased 80
            // stays at 80.
            if (GameMain.saveData.RaidsRemainingCount < 50)
            {
                GameMain.saveData.RaidsRemainingCount = 50;
            }
            InitRaidsView();
        }
    }

    /// <summary>
    /// 活動副本界面
    /// </summary>
    public void CloseSalePage()
    {
        // The close area only works after a purchase. Before that the offer stays open, and
        // CloseSalePageBtn is used to dismiss it.
        if (IsBuy)
        {
            SalePageObj.gameObject.SetActive(false);
            GameMain.Inst.toolToggle3DCamera(EnumState.enumCamera3D.UI3DLocalMapCamera);
            if (IAPfx != null)
            {
                IAPfx.gameObject.SetActive(false);
            }

            InitRaidsView();
        }
    }

    /// <summary>
    /// Closes the sale page whether or not a purchase was made, restores the map camera, hides the
    /// particle and rebuilds the raid view, which also clears IsBuy.
    /// </summary>
    public void CloseSalePageBtn()
    {
        SalePageObj.gameObject.SetActive(false);
        GameMain.Inst.toolToggle3DCamera(EnumState.enumCamera3D.UI3DLocalMapCamera);
        if (IAPfx != null)
        {
            IAPfx.gameObject.SetActive(false);
        }

        InitRaidsView();
    }

    /// <summary>
    /// The pressed cell's name holds the item ID that Raid set. The tip is placed 140 units above
    /// the cell.
    /// </summary>
    public void DropItemPress(GameObject obj)
    {
        ItemData _ItemData = DataTableManager.GetItemData(Convert.ToUInt32(obj.name));
        WinDropItemTipObj.transform.localPosition = new Vector3(obj.transform.localPosition.x, obj.transform.localPosition.y + 140, 0);
        WinDropItemTipLabel.text = DataTableManager.GetTableString(_ItemData.NameID);
        // The label colour is chosen from the item's Rare value 1–5. Any other value keeps the
        // colour from the last press.
        if (_ItemData.Rare == 1)
            WinDropItemTipLabel.color = new Color(1, 1, 1);
        else if (_ItemData.Rare == 2)
            WinDropItemTipLabel.color = new Color32(96, 255, 0, 255);
        else if (_ItemData.Rare == 3)
            WinDropItemTipLabel.color = new Color(000, 000, 255);
        else if (_ItemData.Rare == 4)
            WinDropItemTipLabel.color = new Color(255, 255, 0);
        else if (_ItemData.Rare == 5)
            WinDropItemTipLabel.color = new Color(255, 000, 000);

        WinDropItemTipObj.SetActive(true);
    }

    /// <summary>
    /// Hides the item tip when the press ends.
    /// </summary>
    public void DropItemRelease()
    {
        WinDropItemTipObj.SetActive(false);
    }

    public void RaidsResultBack()
    {
        WinPanelObj.SetActive(false);
    }

    /// <summary>
    /// Closes the raid panel. If any raid was settled, it first puts the tile on cooldown and
    /// disables its battle decoration.
    /// </summary>
    public void RaidBack()
    {
        if (GameMain.Inst.RaidsIsBattled)
        {
            // The ID and its cooldown end time are appended together, so each keeps the same index
            // in both lists, as the removal in Open expects.
            GameMain.saveData.GeneralLevelWinID.Add(_BattleData.ID);
            // ColdDownMinute is in minutes, so 30 puts the cooldown's end 30 minutes from now.
            GameMain.saveData.GeneralLevelColdDownTime.Add(System.DateTime.Now.Ticks + ((long)_CampData.ColdDownMinute * TimeSpan.TicksPerMinute));
            if (_BattleData != null)
                LocalCampStage.Inst.SetBattleDecorateDisable(_BattleData);
        }
        // The flag is cleared so the next raid panel starts without a pending cooldown.
        GameMain.Inst.RaidsIsBattled = false;
        RaidsObj.SetActive(false);
    }
    #endregion

    /// <summary>
    /// Updates the item countdown, the energy value and the recovery timer on every physics step.
    /// </summary>
    void FixedUpdate()
    {
        if (GameMain.saveData.UseItemID != 0)
        {
            // UseItemEndTime and Now are both in ticks, so the difference is the time remaining.
            // Once it reaches zero, the label keeps its last value.
            long tillEndTime = GameMain.saveData.UseItemEndTime - System.DateTime.Now.Ticks;
            if (tillEndTime > 0)
            {
                System.TimeSpan t = new System.TimeSpan(tillEndTime);
                // Shows the minutes and seconds parts of the remaining time with two digits each,
                // e.g. 754 seconds left shows "12:34".
                ItemEffectTimeLabel.text = t.Minutes.ToString("00") + ":" + t.Seconds.ToString("00");
            }
        }


        // Energy is read live each step, so changes from raids or regeneration show without
        // calling ReviewUI.
        MoveLabel.text = GameMain.saveData.Energy.ToString();
        EnergyRcTimeLabel.text = GameMain.Inst.funcGetRecoverEnergyTimerString();
    }
}
