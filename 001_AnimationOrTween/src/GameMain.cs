/*
 * Central persistent controller for the game. Awake caches named scene objects, keeps them alive
 * across scene loads and reads the save record into the static saveData. Start derives the screen
 * metrics and either plays the opening or spawns a random monster behind the login screen.
 * EnterLobby turns saved arrays into the in-memory packs, adds the panels one frame apart, loads
 * the Main scene, runs GameStartInit to fill missing save defaults, and then saves. Save flattens
 * the packs back into saveData, LateUpdate advances energy and timed buffs every frame, and the
 * scene coroutines share one AsyncOperation field while ShowUI switches which panel is active.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using System.Reflection;
using System;

public class GameMain : MonoBehaviour
{
    /// <summary>
    /// Singleton handle assigned in Awake; every other method in this class and its callbacks reach
    /// shared state through it, so nothing may use it before Awake has run.
    /// </summary>
    public static GameMain Inst = null;

    #region Global Constanct
    /// <summary>
    /// Layer numbers handed to NGUITools.SetLayer; CAMERA_LAYER_3D3 is also passed to
    /// toolToggle3DCamera as a bit mask, where its value 16 has only bit 4 set.
    /// </summary>
    [HideInInspector]
    public const int CAMERA_LAYER_UI1 = 12;
    [HideInInspector]
    public const int CAMERA_LAYER_UI2 = 14;
    [HideInInspector]
    public const int CAMERA_LAYER_UI4 = 20;
    [HideInInspector]
    public const int CAMERA_LAYER_3D3 = 16;
    [HideInInspector]
    public const int CAMERA_LAYER_3D4 = 18;

    /// <summary>
    /// Folder paths given to GetModel and CommonFunction.LoadGameObject together with a model name.
    /// </summary>
    public const string MONSTER_MODEL_PATH = "Models/Monster";
    public const string ITEM_MODEL_PATH = "Models/Item";
    public const string OBJECT_MODEL_PATH = "Models/Objects";
    public const string OTHER_MODEL_PATH = "Models/Others";

    [HideInInspector]
    public const float UIAlphaTranferTime = 0.3f;
    #endregion

    /// <summary>
    /// Order matters: index i is driven by bit i in toolToggle3DCamera and read by log2 in
    /// toolGet3DCamera, and Awake takes indices 1 and 4 as the local map and slime eat cameras.
    /// </summary>
    [HideInInspector]
    public List<Camera> Camera3Dcollection;
    [HideInInspector]
    public bool IsParticleUse = false;

    //場景戰鬥背景音樂
    public AudioClip BattleAudioClip;
    public AudioClip BattleBOSSAudioClip;
   
    [HideInInspector]
    public UIAtlas UIAtlas_HeadIcon;

    [HideInInspector]
    public UIAtlas UIAtlas_AbilitySkill;

    [HideInInspector]
    public UIAtlas UI000_Common_AtlasRef;

    [HideInInspector]
    public UIAtlas UIAtlas_ItemIcon;

    [HideInInspector]
    public UIAtlas UI002_Main_Atlas;

    //**********************************************************************************
    #region GameLimit
    [HideInInspector]
    public const int TEAM_LIMIT = 3;
    [HideInInspector]
    public const int TEAM_MEMBER_COUNT = 5;
    [HideInInspector]
    public const int TEAM_MEMBER_TOTAL = 15;
    public const int ITEM_STACK_LINIT = 99;
    public const int ITEM_PACK_UNDER_LIMIT = 200;
    public const int ITEM_PACK_LIMIT = 300;
    public const int PLAYER_PACK_LIMIT = 127;
    public const int NATURESKILL_PACK_LIMIT = 200;
    public const int PLAYER_CATCH_UNDER_LIMIT = 200;
    public const int PLAYER_CATCH_LIMIT = 300;
    public const int MAP_MARK_INIT_AMOUNT = 10;
    public const int MAP_MARK_LIMIT = 30;

    //FixSystem
    public static float RESOLUTION_RATE = 0f;
    public static float SCREEN_WIDTH = 0f;
    public static float SCREEN_WIDTH_HALF = 0f;
    public static float SCREEN_HEIGHT_HALF = 0f;
    public static int SCREEN_FIX_HEIGHT = 0;
    public static int SALEIAP_RENEW_HOUR = 6;
    #endregion
    //**********************************************************************************

    //**********************************************************************************
    #region DataSave
    public static PlayerSaveData saveData;
    public string IPAdress;
    public int Port;
    public string Zone;
    public bool UseAssetBundles = false;
    private bool IsStartConnection = false;
    private NetworkManager networkManager;

    public static BundleManager bundleManager;
    #endregion
    //**********************************************************************************

    AsyncOperation async = null;

    /// <summary>
    /// Checked by the opening callbacks and by OnApplicationPause/OnApplicationQuit; while it is
    /// Login no monster spawn is skipped and no save is written on pause or quit.
    /// </summary>
    [HideInInspector]
    public GameState gameState;
    [HideInInspector]
    public MonDetailFrom MonDetailFromState;
    [HideInInspector]
    public MonSelectNatureSkillFrom MonSelectNatureFromState;

    /// <summary>
    /// Found by name in Awake and used as the parent of every panel that LoadMainSceneUI adds;
    /// DonDestoryTodo keeps it across scene changes.
    /// </summary>
    [HideInInspector]
    public GameObject _UIRoot;
    private GameObject _UI001_Login;
    private GameObject _UI002_Main;
    private GameObject _UI003_Battle;
    private GameObject _UI004_BattleTeam;
    private GameObject _UI006_LocalMap;
    private GameObject _UI007_TeamEdit;
    private GameObject _UI008_MemberInfo;
    private GameObject _UI009_MemberDetials;
    private GameObject _UI010_WorldBag;
    private GameObject _UI012_EatMain;
    private GameObject _UI013_EatMaterialEdit;
    private GameObject _UI014_LocalCamp;
    private GameObject _UI015_MissionList;
    private GameObject _UI017_Talent;
    private GameObject _UI018_EatCatchMon;
    private GameObject _UI019_EatChoseMon;
    private GameObject _UI020_HeroShow;
    private GameObject _UI021_TeleportMark;
    private GameObject _UI022_TeleportList;
    private GameObject _UI023_AbilitySelectHero;
    private GameObject _UI024_AbilitySelectToMon;
    private GameObject _UI025_Hotel;
    private GameObject _UI026_SecretStoreList;
    private GameObject _UI027_UrgentMissionList;
    private GameObject _UI028_LevelUpPanel;
    private GameObject _UI029_Shop;
    private GameObject _UI030_NewLession;
    private GameObject _UI031_GameEndPage;
    private GameObject _UI032_WorldBossMainPage;
    private GameObject _UI033_WorldBossRanking;
    private GameObject _UI034_WorldBossBonusList;
    private GameObject _UI035_WorldBossExchange;
    private GameObject _UI036_Explore;
    private GameObject _UI037_SearchMemberEdit;
    private GameObject _UI038_ItemWishPool;
    private GameObject _UI039_NSkillWishPool;
    private GameObject _UI040_AttributeTrial;
    private GameObject _UI042_MailList;
    private GameObject _UI043_Illustrated;
    private GameObject _UI044_IllustratorDetials;

    [HideInInspector]
    public Camera UI3DLocalMapCamera;
    [HideInInspector]
    public GameObject UI3DMissionLogCamera;
    [HideInInspector]
    public Camera UI3DSlimeEatCamera;
    [HideInInspector]
    public Camera _UICamAlert;
    [HideInInspector]
    public Camera _UICameraCom;

    [HideInInspector]
    public GameObject LocalMapOriginCompoment;
    [HideInInspector]
    public GameObject SlimeEatMovePoints;
    private Transform _GameOpenMonPos;
    [HideInInspector]
    public TweenPosition _MonPlaceTween;//遠古專用補間

    //OP中出現的怪物隨機
    private List<string> OpenMonsterIDs = new List<string>() { "monster_999", "monster_149", "monster_148",
                                                                "monster_143", "monster_144", "monster_146",
                                                                "monster_139", "monster_134" , "monster_042"};

    //player pack at login
    public Dictionary<uint, PlayerBaseUnit> PlayerPack = new Dictionary<uint, PlayerBaseUnit>();
    /// <summary>
    /// Keyed by each unit's Uid from the save arrays; LoadItem refills it and Save writes its
    /// values back into saveData.ItemAB.
    /// </summary>
    public Dictionary<uint, ItemUnit> ItemPack = new Dictionary<uint, ItemUnit>();
    public Dictionary<uint, PlayerBaseUnit> CatchPack = new Dictionary<uint, PlayerBaseUnit>();
    public Dictionary<uint, NatureAbilityUnit> NaturePack = new Dictionary<uint, NatureAbilityUnit>();
    /// <summary>
    /// Teams of member IDs; LoadItem splits the flat saved array into groups of five and Save
    /// writes them back into a 15 slot array, so three teams of five fit exactly.
    /// </summary>
    public List<List<uint>> Partys = new List<List<uint>>();

    [HideInInspector]
    public List<Light> AllLightCollection = new List<Light>();

    [HideInInspector]
    public int NowPartyIndex;

    [HideInInspector]
    public int WorldAreaID;
    [HideInInspector]
    public int LocalAreaID;
    [HideInInspector]
    public uint BattleCampID;
    [HideInInspector]
    public WorldBossVo WorldBossData;

    [HideInInspector]
    public uint BattleCampTileID;

    [HideInInspector]
    public uint BattleStageID;

    [HideInInspector]
    public EnumState.enumBattleType BattleType;

    [HideInInspector]
    public string BattleStageName;

    [HideInInspector]
    public SortItem MonsterSortItem;

    [HideInInspector]
    public SortItem IllustratorSortItem;

    [HideInInspector]
    public SortItem SortItem;

    [HideInInspector]
    public SortItem SortAbility;

    [HideInInspector]
    public SortItem WishPoolSortItem;

    [HideInInspector]
    public SortItem WishPoolSortNSkill;

    public PlayerBaseUnit NatureAbSelectMonBase;
    public NatureAbilityUnit NatureAbSelectAbBase;
    public TimeSpan SlimeEnergyRecoverTimeSpan = new TimeSpan();

    [HideInInspector]
    public bool IsInGameLevelUp = false;

    [HideInInspector]
    public List<ShopSlotData> ShopData = new List<ShopSlotData>();

    /*LocalData*/
    [HideInInspector]
    public ushort TOWN_MAP_ID = 60052;
    [HideInInspector]
    //黑海地圖的地圖ID
    public ushort BLACKSEA_MAP_ID = 60051;
    public const int SLIME_HP_LIMIT = 10;
    /// <summary>
    /// Measured in DateTime ticks of 100 ns, so 3000000000 ticks is 300 seconds; one energy point
    /// is restored per interval in GameStartInit and LateUpdate.
    /// </summary>
    public const long RECOVER_ENERGY_TIME = 3000000000; //5分鐘
    [HideInInspector]
    public float EnergyCounter = 0f;

    #region StoreRelated
    /// <summary>
    /// Hours of the day when the regular store refreshes; the two Find*RefreshStoreDateTime methods
    /// assume ascending order with 23 as the last entry.
    /// </summary>
    [HideInInspector]
    private List<int> StoreRefreshTimeHour = new List<int>() { 7, 12, 18, 21, 23 };
    [HideInInspector]
    public List<uint> BlackSeaTreasureIDs = new List<uint>();
    [HideInInspector]
    public List<uint> BlackSeaMonstersIDs = new List<uint>();
    //商店下次更新時間
    public System.DateTime StoreNextRefreshTimeCatch = new DateTime();
    #endregion

    /// <summary>
    /// Each store data row owns this many consecutive slots in StoreCommodityRecord and
    /// StoreBuyRecord, so row ID 3 starts at index (3 - 1) * 15 = 30.
    /// </summary>
    public const int STORE_ROW_COUNT_LIMIT = 15;//每個商店欄位的數量
    /// <summary>
    /// Number of distinct commodities RefreshStore draws per store row by weighted random without
    /// replacement.
    /// </summary>
    public const int STORE_SHOWITEM_COUNT = 6;

    #region SlimeEvoRelated
    public const int EVO_COUNT_LIMIT = 100;
    #endregion

    #region MonsterRelated
    public const int MONSTER_STAR_VALUE = 5;
    public const int MONSTER_LEVEL_LIMIT = 100;
    [HideInInspector]
    public int PLAYER_MONSTER_LEVEL_LIMIT = 50;
    public const int SLIME_BATTLEVALUE_LIMIT = 100;
    public const int SLIME_MONELEMENT_LIMIT = 100;
    public const int ITEM_EMPTY_VALUE = 99;
    /// <summary>
    /// Tick count: 72000000000 ticks is 7200 seconds.
    /// </summary>
    public const long SECRETSOTRE_LAST_TIME = 72000000000;  //2hr
    public List<int> SecretStoreRefreshTimeHour = new List<int>() { 11, 17, 21 };
    #endregion

    //**********************************************************************************
    public static Color COLOR_FOR_DISABLE_BTN = new Color(0.6f, 0.43f, 0.43f, 1);
    public static Color COLOR_FOR_GREEN_BLOOD_LABEL = new Color(0f, 1f, 0f, 1);
    public static Color COLOR_FOR_GENERAL = new Color(1f, 1f, 1f, 1);
    //**********************************************************************************
    #region 史萊姆養成
    public const int TALENT_LEVEL_LIMIT = 5;
    [HideInInspector]
    public uint SlimePlaceTileInTown;
    [HideInInspector]
    public Mesh TileNormalMesh;
    [HideInInspector]
    public Mesh TileTallMesh;
    [HideInInspector]
    public int SlimeClickBaseMoney = 1;
    /// <summary>
    /// One second expressed in DateTime ticks.
    /// </summary>
    [HideInInspector]
    public long SlimeClickBaseSubtrackTime = TimeSpan.TicksPerSecond;
    [HideInInspector]
    public int SlimeClickBaseGetGoldRate = 5;

    /// <summary>
    /// Slime categories; the numeric SlimeType values checked in toolGetSlimeFromData are raw ints
    /// and do not reference this enum.
    /// </summary>
    [HideInInspector]
    public enum SlimeClassType
    {
        None,
        Attribute_0,
        Attribute_1,
        Attribute_2,
        Attribute_3,
        Attribute_4,
        Attribute_5,
        Attribute_6,
        Attribute_7,
        BodyType_S,
        BodyType_M,
        BodyType_L,
        MoveType_Road,
        MoveType_Fly
    }
    #endregion
    //**********************************************************************************
    //寶箱恢復時間
    public static List<long> TreasureWaitTime = new List<long>() { 5000000000, 10000000000, 30000000000, 50000000000, 100000000000 };

    //**********************************************************************************
    #region Attribute試煉場
    public AttributeTrialData AttributeBattleData;
    public const uint ATTRIBUTETRIAL_START_STAGE_ID = 89261;//試練場第1關ID
    public const ushort ATTRIBUTETRIAL_DEBRIS_LIMIT = 999;
    #endregion

    #region Raids突襲
    public bool RaidsIsBattled = false;
    #endregion

    #region 圖鑑
    public const string SORT_RARITY_ICON_STR = "icons_filter_rarity";
    public const string SORT_LV_ICON_STR = "icons_filter_lv";
    public const string SORT_ATTRIBUTE_ICON_STR = "icons_filter_attributes";
    public const string SORT_SKILLGREEN_ICON_STR = "icon_skill_green";
    public const string SORT_PLUSVALUE_ICON_STR = "icons_upgrade";
    public const string SORT_ID_ICON_STR = "No2";
    public const string BTN_NORMAL_ICON_STR = "BTN_TURN";
    public const string BTN_GRAY_ICON_STR = "BTN_TURN2";
    public const string ARROW_OPEN_STR = "btn_filter_down";
    public const string ARROW_CLOSE_STR = "btn_filter_up";
    #endregion

    #region Toggle狀態
    public const string MUSIC_NORMAL_ICON_STR = "Main_setting_music_on";
    public const string MUSIC_GARY_ICON_STR = "Main_setting_music_off";
    public const string AUDIO_NORMAL_ICON_STR = "Main_setting_sound_on";
    public const string AUDIO_GARY_ICON_STR = "Main_setting_sound_off";
    public const string PERFORMANCE_NORMAL_ICON_STR = "Main_setting_high";
    public const string PERFORMANCE_GARY_ICON_STR = "Main_setting_low";
    #endregion

    #region 探索關
    public const int SEARCHAREA_COUNT = 8;
    #endregion

    /// <summary>
    /// Runs before Start; every GameObject.Find here needs an active object with that exact name in
    /// the first scene, otherwise the GetComponent call that follows throws.
    /// </summary>
    void Awake()
    {
        Inst = this;
        
        _UIRoot = GameObject.Find("UI Root");
        _UI001_Login = GameObject.Find("UI001_Login");

        LocalMapOriginCompoment = GameObject.Find("MapOriginPos");
        SlimeEatMovePoints = GameObject.Find("SlimeMovePoints");

        // UI camera used by FixedUpdate to place the click effect and by the alert layer.
        _UICameraCom = GameObject.Find("UICam_UI_Dep7").GetComponent<Camera>();
        _UICamAlert = GameObject.Find("UICameraAlertDepth21").GetComponent<Camera>();
        _GameOpenMonPos = GameObject.Find("GameStartMonPos").transform;
        _MonPlaceTween = GameObject.Find("MonPlaceTween").GetComponent<TweenPosition>();

        // The five 3D cameras are added in a fixed order because their list positions are the bit
        // positions used by toolToggle3DCamera.
        Camera3Dcollection = new List<Camera>();
        Camera3Dcollection.Add(GameObject.Find("CameraCollection/UI3DCamera").GetComponent<Camera>());
        Camera3Dcollection.Add(GameObject.Find("CameraCollection/UI3DLocalMapCamera").GetComponent<Camera>());
        Camera3Dcollection.Add(GameObject.Find("CameraCollection/UI3DMissionLogCamera").GetComponent<Camera>());
        Camera3Dcollection.Add(GameObject.Find("CameraCollection/UI3DIAPCamera").GetComponent<Camera>());
        Camera3Dcollection.Add(GameObject.Find("CameraCollection/UI3DSlimeEatCamera").GetComponent<Camera>());

        UI3DLocalMapCamera = Camera3Dcollection[1];
        UI3DSlimeEatCamera = Camera3Dcollection[4];

        // The three lights collected here are the ones whose shadows OpenPerformerce and
        // ClosePerformerce switch.
        Light launchLight = new Light();
        launchLight = GameObject.Find("llight_1").GetComponent<Light>();
        AllLightCollection.Add(launchLight);
        launchLight = GameObject.Find("llight_2").GetComponent<Light>();
        AllLightCollection.Add(launchLight);
        launchLight = GameObject.Find("llight_3").GetComponent<Light>();
        AllLightCollection.Add(launchLight);

        // Objects are marked persistent before the save is read; Start and every later method read
        // saveData, so LoadData has to finish inside Awake.
        DonDestoryTodo();
        LoadData();

        //***************************************************************

        //***************************************************************        
        Application.runInBackground = true;
    }

    /// <summary>
    /// Screen metrics map the real aspect ratio onto the UIRoot manual height; for example a
    /// 1920x1080 screen with manualHeight 720 gives RESOLUTION_RATE 1.777, SCREEN_WIDTH 1280,
    /// SCREEN_WIDTH_HALF 640 and SCREEN_HEIGHT_HALF 360.
    /// </summary>
    void Start()
    {
        RESOLUTION_RATE = (float)Screen.width / (float)Screen.height;
        SCREEN_FIX_HEIGHT = _UIRoot.GetComponent<UIRoot>().manualHeight;
        SCREEN_WIDTH = RESOLUTION_RATE * SCREEN_FIX_HEIGHT;
        SCREEN_WIDTH_HALF = SCREEN_WIDTH / 2f;
        SCREEN_HEIGHT_HALF = SCREEN_FIX_HEIGHT / 2f;

        // The tile collider models are only loaded to read their shared meshes, so the instances
        // are hidden right away and stay hidden.
        GameObject Tilemodel_Normal = GetModel(OTHER_MODEL_PATH, "TileNormalCollider");
        Tilemodel_Normal.SetActive(false);
        TileNormalMesh = Tilemodel_Normal.GetComponent<MeshFilter>().sharedMesh;

        GameObject Tilemodel_Tall = GetModel(OTHER_MODEL_PATH, "TileTallCollider");
        Tilemodel_Tall.SetActive(false);
        TileTallMesh = Tilemodel_Tall.GetComponent<MeshFilter>().sharedMesh;

        // Default sort keys for the list screens, reset on every Start.
        SortItem = global::SortItem.UR;
        MonsterSortItem = global::SortItem.Lv;
        SortAbility = global::SortItem.UR;
        WishPoolSortItem = global::SortItem.UR;
        WishPoolSortNSkill = global::SortItem.UR;
        IllustratorSortItem = global::SortItem.UR;
        SecretStoreRefreshTimeHour = new List<int>() { 11, 17, 21 };        

        //***************************************************************
        //UI初始
        if(saveData.IsOpenPerformance)
            OpenPerformerce();
        else
            ClosePerformerce();

        // A player who has already seen the opening skips it: the skip button is hidden and two
        // callbacks go to CorutineInstance with a wait value of 1, the first starting the music
        // and the second spawning a random opening monster.
        if (saveData.IsOPViewed)
        {
            GameObject.Find("UI041_SkipOP").gameObject.SetActive(false);
            CorutineInstance.Inst.TimeWaitEventStart(delegate { SoundManager.Inst.PlayMusic("Sound/Music/FirstOP"); }, 1, delegate
            {
                // The delayed callback may fire after the player has left the login screen; in
                // that case no monster is spawned.
                if (Inst.gameState != GameState.Login) return;
                // Random.Range with int arguments excludes the upper bound, so an index from 0 to
                // Count - 1 is picked from OpenMonsterIDs.
                GameObject model = Inst.GetModel(MONSTER_MODEL_PATH, OpenMonsterIDs[UnityEngine.Random.Range(0, OpenMonsterIDs.Count)]);
                NGUITools.SetLayer(model, CAMERA_LAYER_3D3);
                model.GetComponentInChildren<Animator>().Play("move");
                model.transform.rotation = _GameOpenMonPos.rotation;
                model.transform.localScale = _GameOpenMonPos.localScale;
                // The monster gets a copy of the marker's TweenPosition with the same public field
                // values, so it follows the same tween path as the GameStartMonPos object.
                CopyComponent(_GameOpenMonPos.GetComponent<TweenPosition>(), model);
            });
        }
        else
            StartCoroutine(StartOPView());
        //***************************************************************
        Application.targetFrameRate = 60;

        Application.backgroundLoadingPriority = ThreadPriority.High;
    }
    
    /// <summary>
    /// Marks the controller, the UI root and the shared cameras and markers as persistent so that
    /// scene loads do not destroy them; DestoryTodo undoes this for the same set.
    /// </summary>
    public void DonDestoryTodo()
    {
        DontDestroyOnLoad(gameObject);
        DontDestroyOnLoad(_UIRoot);
        DontDestroyOnLoad(UI3DLocalMapCamera);
        DontDestroyOnLoad(LocalMapOriginCompoment);
        DontDestroyOnLoad(UI3DSlimeEatCamera);
        DontDestroyOnLoad(_MonPlaceTween);
        DontDestroyOnLoad(_UICamAlert);
    }
    /// <summary>
    /// Tears down every object DonDestoryTodo kept; the IAPManager component is removed immediately
    /// rather than at end of frame before unused assets are unloaded.
    /// </summary>
    public void DestoryTodo()
    {
        Destroy(_UIRoot.gameObject);
        Destroy(UI3DLocalMapCamera.gameObject);
        Destroy(LocalMapOriginCompoment.gameObject);
        Destroy(UI3DSlimeEatCamera.gameObject);
        Destroy(_MonPlaceTween.gameObject);
        Destroy(_UICamAlert.gameObject);
        DestroyImmediate(gameObject.GetComponent<IAPManager>(), true);
        Resources.UnloadUnusedAssets();
        Destroy(gameObject);
    }
    /// <summary>
    /// Saves first, because DestoryTodo removes the objects whose state the save reads from, then
    /// reloads FirstSence, where Awake builds a new controller.
    /// </summary>
    public void ResetGame()
    {
        Inst.Save();
        DestoryTodo();
        ChangeScene("FirstSence");
    }
    //**********************************************************************

    //只有在FirstSence才會有的邏輯
    IEnumerator StartOPView()
    {
        // Plays the opening timeline; while the Director runs the login click collider is off and
        // all 3D cameras are off (mask 0), and OnOPEnd is registered to undo both.
        SoundManager.Inst.PlayMusic("Sound/Music/OP");
        OP = GameObject.Instantiate(CommonFunction.LoadGameObject("OPED", "OP")) as GameObject;

        Director Dir = OP.GetComponentInChildren<Director>();

        if (Dir)
        {
            UI001_Login.Inst.ClickToStartColli.enabled = false;
            Inst.toolToggle3DCamera(0);
            Dir.OnOPDirEnd = OnOPEnd;
        }
        else
            print("OP的腳本丟了");

        yield return null;
    }

    /// <summary>
    /// The opening instance, kept so that OnOPEnd can destroy it.
    /// </summary>
    GameObject OP;

    /// <summary>
    /// Called by the Director when the opening ends; marks it as seen in the save and then follows
    /// the same delayed monster spawn path as Start.
    /// </summary>
    public void OnOPEnd()
    {
        print("跑OP結束");
        saveData.IsOPViewed = true;
        GameObject.Find("UI041_SkipOP").gameObject.SetActive(false);

        // Mask 16 has only bit 4 set, so only the fifth listed camera, UI3DSlimeEatCamera, is
        // switched back on.
        Inst.toolToggle3DCamera(CAMERA_LAYER_3D3);
        UI001_Login.Inst.ClickToStartColli.enabled = true;
        Destroy(OP);
        CorutineInstance.Inst.TimeWaitEventStart(delegate { SoundManager.Inst.PlayMusic("Sound/Music/FirstOP"); }, 1, delegate
        {
            if (Inst.gameState != GameState.Login) return;
            GameObject model = Inst.GetModel(MONSTER_MODEL_PATH, OpenMonsterIDs[UnityEngine.Random.Range(0, OpenMonsterIDs.Count)]);
            NGUITools.SetLayer(model, CAMERA_LAYER_3D3);
            model.GetComponentInChildren<Animator>().Play("move");
            model.transform.rotation = _GameOpenMonPos.rotation;
            model.transform.localScale = _GameOpenMonPos.localScale;
            CopyComponent(_GameOpenMonPos.GetComponent<TweenPosition>(), model);
        });
    }
    //**********************************************************************
    void FixedUpdate()
    {
		// Spawns the click particle only while the main panel instance exists and the left mouse
		// button was released this step; nothing happens when the pool returns null.
		if (UI002_Main.Inst != null && Input.GetMouseButtonUp (0)) {

			FXMotion effect = ParticlePool.Inst.LoadParticle ((ushort)EnumState.FX2DType.ingameClick);

			if (effect != null) {
				Ray ray = _UICameraCom.ScreenPointToRay (Input.mousePosition);

				// The ray origin from the UI camera is the world point under the cursor on that
				// camera's near plane, so the effect appears at the click position.
				effect.transform.position = ray.origin;
				effect.gameObject.SetActive (true);
			}
		}
    }
    //***************************************************************
    public void EnterLobby()
    {
        // Entering the lobby moves gameState off Login, which enables saving on pause and quit,
        // rebuilds the packs from the save and starts both scene caches before the panels are
        // built.
        Inst.gameState = GameState.Main;
        LoadItem();
        CacheSceneManager.Inst.startLoad();
        CacheMainSceneManager.Inst.startLoad();
        StartCoroutine(LoadMainSceneUI());
    }

    /// <summary>
    /// Yielding a GameObject, which is not a YieldInstruction, waits one frame, so each panel is
    /// added to the UI root one frame after the previous one.
    /// </summary>
    IEnumerator LoadMainSceneUI()
    {
        // Names are reset because AddChild names the instance after the prefab with a clone
        // suffix; other code looks panels up by these names.
        yield return _UI002_Main = NGUITools.AddChild(_UIRoot, (GameObject)Resources.Load("UI/UI002_Main"));
        _UI002_Main.name = "UI002_Main";

        yield return _UI003_Battle = NGUITools.AddChild(_UIRoot, (GameObject)Resources.Load("UI/UI003_Battle"));
        _UI003_Battle.name = "UI003_Battle";

        yield return _UI004_BattleTeam = NGUITools.AddChild(_UIRoot, (GameObject)Resources.Load("UI/UI004_BattleTeam"));
        _UI004_BattleTeam.name = "UI004_BattleTeam";

        yield return _UI006_LocalMap = NGUITools.AddChild(_UIRoot, (GameObject)Resources.Load("UI/UI006_LocalMap"));
        _UI006_LocalMap.name = "UI006_LocalMap";

        yield return _UI007_TeamEdit = NGUITools.AddChild(_UIRoot, (GameObject)Resources.Load("UI/UI007_TeamEdit"));
        _UI007_TeamEdit.name = "UI007_TeamEdit";

        yield return _UI008_MemberInfo = NGUITools.AddChild(_UIRoot, (GameObject)Resources.Load("UI/UI008_MemberInfo"));
        _UI008_MemberInfo.name = "UI008_MemberInfo";

        yield return _UI009_MemberDetials = NGUITools.AddChild(_UIRoot, (GameObject)Resources.Load("UI/UI009_MemberDetials"));
        _UI009_MemberDetials.name = "UI009_MemberDetials ";

        yield return _UI010_WorldBag = NGUITools.AddChild(_UIRoot, (GameObject)Resources.Load("UI/UI010_WorldBag"));
        _UI010_WorldBag.name = "UI010_WorldBag";

        yield return _UI012_EatMain = NGUITools.AddChild(_UIRoot, (GameObject)Resources.Load("UI/UI012_EatMain"));
        _UI012_EatMain.name = "UI012_EatMain";

        yield return _UI013_EatMaterialEdit = NGUITools.AddChild(_UIRoot, (GameObject)Resources.Load("UI/UI013_EatMaterialEdit"));
        _UI013_EatMaterialEdit.name = "UI013_EatMaterialEdit";

        yield return _UI014_LocalCamp = NGUITools.AddChild(_UIRoot, (GameObject)Resources.Load("UI/UI014_LocalCamp"));
        _UI014_LocalCamp.name = "UI014_LocalCamp";

        yield return _UI015_MissionList = NGUITools.AddChild(_UIRoot, (GameObject)Resources.Load("UI/UI015_MissionList"));
        _UI015_MissionList.name = "UI015_MissionList";

        yield return _UI017_Talent = NGUITools.AddChild(_UIRoot, (GameObject)Resources.Load("UI/UI017_Talent"));
        _UI017_Talent.name = "UI017_Talent";

        yield return _UI018_EatCatchMon = NGUITools.AddChild(_UIRoot, (GameObject)Resources.Load("UI/UI018_EatCatchMon"));
        _UI018_EatCatchMon.name = "UI018_EatCatchMon";

        yield return _UI019_EatChoseMon = NGUITools.AddChild(_UIRoot, (GameObject)Resources.Load("UI/UI019_EatChoseMon"));
        _UI019_EatChoseMon.name = "UI019_EatChoseMon";

        yield return _UI020_HeroShow = NGUITools.AddChild(_UIRoot, (GameObject)Resources.Load("UI/UI020_HeroShow"));
        _UI020_HeroShow.name = "UI020_HeroShow";

        yield return _UI021_TeleportMark = NGUITools.AddChild(_UIRoot, (GameObject)Resources.Load("UI/UI021_TeleportMark"));
        _UI021_TeleportMark.name = "UI021_TeleportMark";

        yield return _UI022_TeleportList = NGUITools.AddChild(_UIRoot, (GameObject)Resources.Load("UI/UI022_TeleportList"));
        _UI022_TeleportList.name = "UI022_TeleportList";

        yield return _UI023_AbilitySelectHero = NGUITools.AddChild(_UIRoot, (GameObject)Resources.Load("UI/UI023_AbilitySelectHero"));
        _UI023_AbilitySelectHero.name = "UI023_AbilitySelectHero";

        yield return _UI024_AbilitySelectToMon = NGUITools.AddChild(_UIRoot, (GameObject)Resources.Load("UI/UI024_AbilitySelectToMon"));
        _UI024_AbilitySelectToMon.name = "UI024_AbilitySelectToMon";

        yield return _UI025_Hotel = NGUITools.AddChild(_UIRoot, (GameObject)Resources.Load("UI/UI025_Hotel"));
        _UI025_Hotel.name = "UI025_Hotel";

        yield return _UI026_SecretStoreList = NGUITools.AddChild(_UIRoot, (GameObject)Resources.Load("UI/UI026_SecretStoreList"));
        _UI026_SecretStoreList.name = "UI026_SecretStoreList";

        yield return _UI027_UrgentMissionList = NGUITools.AddChild(_UIRoot, (GameObject)Resources.Load("UI/UI027_UrgentMissionList"));
        _UI027_UrgentMissionList.name = "UI027_UrgentMissionList";

        yield return _UI028_LevelUpPanel = NGUITools.AddChild(_UIRoot, (GameObject)Resources.Load("UI/UI028_LevelUpPanel"));
        _UI028_LevelUpPanel.name = "UI028_LevelUpPanel";

        yield return _UI029_Shop = NGUITools.AddChild(_UIRoot, (GameObject)Resources.Load("UI/UI029_Shop"));
        _UI029_Shop.name = "UI029_Shop";

        yield return _UI032_WorldBossMainPage = NGUITools.AddChild(_UIRoot, (GameObject)Resources.Load("UI/UI032_WorldBossMainPage"));
        _UI032_WorldBossMainPage.name = "UI032_WorldBossMainPage";

        yield return _UI033_WorldBossRanking = NGUITools.AddChild(_UIRoot, (GameObject)Resources.Load("UI/UI033_WorldBossRanking"));
        _UI033_WorldBossRanking.name = "UI033_WorldBossRanking";

        yield return _UI034_WorldBossBonusList = NGUITools.AddChild(_UIRoot, (GameObject)Resources.Load("UI/UI034_WorldBossBonusList"));
        _UI034_WorldBossBonusList.name = "UI034_WorldBossBonusList";

        yield return _UI035_WorldBossExchange = NGUITools.AddChild(_UIRoot, (GameObject)Resources.Load("UI/UI035_WorldBossExchange"));
        _UI035_WorldBossExchange.name = "UI035_WorldBossExchange";

        yield return _UI036_Explore = NGUITools.AddChild(_UIRoot, (GameObject)Resources.Load("UI/UI036_Explore"));
        _UI036_Explore.name = "UI036_Explore";

        yield return _UI037_SearchMemberEdit = NGUITools.AddChild(_UIRoot, (GameObject)Resources.Load("UI/UI037_SearchMemberEdit"));
        _UI037_SearchMemberEdit.name = "UI037_SearchMemberEdit";

        yield return _UI038_ItemWishPool = NGUITools.AddChild(_UIRoot, (GameObject)Resources.Load("UI/UI038_ItemWishPool"));
        _UI038_ItemWishPool.name = "UI038_ItemWishPool";

        yield return _UI039_NSkillWishPool = NGUITools.AddChild(_UIRoot, (GameObject)Resources.Load("UI/UI039_NSkillWishPool"));
        _UI039_NSkillWishPool.name = "UI039_NSkillWishPool";

        yield return _UI040_AttributeTrial = NGUITools.AddChild(_UIRoot, (GameObject)Resources.Load("UI/UI040_AttributeTrial"));
        _UI040_AttributeTrial.name = "UI040_AttributeTrial";

        yield return _UI042_MailList = NGUITools.AddChild(_UIRoot, (GameObject)Resources.Load("UI/UI042_MailList"));
        _UI042_MailList.name = "UI042_MailList";

        yield return _UI043_Illustrated = NGUITools.AddChild(_UIRoot, (GameObject)Resources.Load("UI/UI043_Illustrated"));
        _UI043_Illustrated.name = "UI043_Illustrated";

        yield return _UI044_IllustratorDetials = NGUITools.AddChild(_UIRoot, (GameObject)Resources.Load("UI/UI044_IllustratorDetials"));
        _UI044_IllustratorDetials.name = "UI044_IllustratorDetials";

        yield return _UI030_NewLession = NGUITools.AddChild(_UIRoot, (GameObject)Resources.Load("UI/UI030_NewLession"));
        _UI030_NewLession.name = "UI030_NewLession";
        yield return _UI031_GameEndPage = NGUITools.AddChild(_UIRoot, (GameObject)Resources.Load("UI/UI031_GameEndPage"));
        _UI031_GameEndPage.name = "UI031_GameEndPage";

        //***************************************************************
        //業務遊戲初始資料處理
        //***************************************************************
        async = SceneManager.LoadSceneAsync("Main"); yield return async;

        // Runs only after the Main scene has loaded, so the mask and the init steps act on the new
        // scene.
        UI000_Common.Inst.OpenAlphaMask((int)EnumState.MaskPowerLevel.GameStart);

        // Save defaults are filled in before the first save, and ShowUI needs every panel created
        // above to exist.
        GameStartInit();

        Inst.Save();

        ShowUI(UIMember.UI002_Main);
    }

    /// <summary>
    /// Fills in every save value that a fresh or older save leaves at zero or empty, settles
    /// offline energy, and loads the atlases, shop slots and black sea lists; runs once each time
    /// the lobby is entered.
    /// </summary>
    void GameStartInit()
    {
        // A save whose newest stage ID is past the last stage in the table raises the monster
        // level cap to 70; otherwise it stays at 50.
        if (DataTableManager.GetLastStage().ID < saveData.NewestStageID)
        {
            PLAYER_MONSTER_LEVEL_LIMIT = 70;

            //設定原始能量界限
            if (saveData.PeckLimitUpCount_Energy == 0)
                saveData.PeckLimitUpCount_Energy = 10;
        }
        else
            PLAYER_MONSTER_LEVEL_LIMIT = 50;

        //檢查史萊姆能量
        if (saveData.Energy < saveData.EnergyLimitValue)
        {
            // Offline energy is settled in two steps: whole intervals since the last save, then
            // the leftover time added to how far the pending point had already progressed when the
            // game went offline.
            long RawTime = DateTime.Now.Ticks;
            long lastTimeDiff = RawTime - saveData.EnergyOffLineTime; //ticks
            // With a 300 second interval, 12 minutes offline (7200000000 ticks) restores 2 points
            // and leaves 2 minutes.
            int restoreEnergy = (int)(lastTimeDiff / GameMain.RECOVER_ENERGY_TIME);
            saveData.Energy += restoreEnergy;

            long remainLastTimeDiff = lastTimeDiff - (restoreEnergy * GameMain.RECOVER_ENERGY_TIME);

            // Example: if the pending point began 4 minutes before the last save, 2 + 4 = 6
            // minutes yields 1 more point, and EnergyLessPointTime moves forward by 3 intervals.
            long energyPointLessOffset = saveData.EnergyOffLineTime - saveData.EnergyLessPointTime;
            int restoreEnergyMore = (int)((remainLastTimeDiff + energyPointLessOffset) / GameMain.RECOVER_ENERGY_TIME);
            saveData.Energy += restoreEnergyMore;

            // Moving the start of the pending point forward by every interval granted keeps
            // LateUpdate's countdown in line; once energy reaches the limit it is cleared to 0.
            saveData.EnergyLessPointTime += (restoreEnergy * GameMain.RECOVER_ENERGY_TIME) + (restoreEnergyMore * GameMain.RECOVER_ENERGY_TIME);
            if (saveData.Energy >= saveData.EnergyLimitValue)
                saveData.EnergyLessPointTime = 0;
        }

        //商店商品初始
        if (saveData.StoreCommodityRecord.Count <= 0)
        {
            //GameData.PJ.txt(StoreData) 的 Row
            int RowCount = DataTableManager.GetStoreRowCount();
            // On an empty record both StoreCommodityRecord and StoreBuyRecord grow to RowCount *
            // 15 entries, the layout that RefreshStore indexes into, and are then filled with a
            // first draw.
            for (int i = 0; i < RowCount; ++i)
            {
                for (int k = 0; k < STORE_ROW_COUNT_LIMIT; ++k)
                {
                    saveData.StoreCommodityRecord.Add(false);
                    saveData.StoreBuyRecord.Add(false);
                }
            }
            RefreshStore();
        }

        //設定下次刷新時間
        StoreNextRefreshTimeCatch = FindNextRefreshStoreDateTime(DateTime.Now);

        //初始出現寶箱的時間
        if (saveData.SlimeTreasureFinishTime == 0)
        {
            // First treasure: it finishes after TreasureWaitTime[0], 5000000000 ticks or 500
            // seconds, and the three break times are at 25, 50 and 75 percent of that (125, 250
            // and 375 seconds after now).
            long ticks = DateTime.Now.Ticks;

            saveData.SlimeTreasureFinishTime = ticks + TreasureWaitTime[0];
            saveData.SlimeTreasureStartTime = ticks;

            //設定寶箱破損時間
            saveData.SlimeTreasureBrokeTime = new List<long>();
            saveData.SlimeTreasureBrokeTime.Add(ticks + (long)(TreasureWaitTime[0] * 0.25));
            saveData.SlimeTreasureBrokeTime.Add(ticks + (long)(TreasureWaitTime[0] * 0.5));
            saveData.SlimeTreasureBrokeTime.Add(ticks + (long)(TreasureWaitTime[0] * 0.75));

            saveData.SlimeTreasureRare = 0;
        }
        //檢查經驗值是否有意外讓怪物永久延滯 解除Bug的狀態
        foreach (PlayerBaseUnit Player in PlayerPack.Values)
        {
            // A unit whose stored experience already meets its level threshold has that experience
            // reset to 0.
            if (Player.Ability.currentExp >= PlayerBaseUnit.ToolLevelTransExp(Player.Ability.Lv))
                Player.Ability.currentExp = 0;
        }

        //檢查限時優惠時間
        if (saveData.SaleIAPStartTimeTicks == 0)
        {
            // A sale cycle that has never started begins now at the first sale index.
            saveData.SaleIAPCurrentIndex = 0;
            saveData.SaleIAPStartTimeTicks = DateTime.Now.Ticks;
        }

        //設定探索
        if (saveData.SearchAreaData == null || saveData.SearchAreaData.Count <= 0)
        {
            // Eight exploration slots are created, each with five zeroed monster IDs and empty
            // event lists; GetSearchTeamLockValue later maps each slot to one bit.
            saveData.SearchAreaData = new List<SearchingData>();
            //至少八個位子
            for (int i = 0; i < SEARCHAREA_COUNT; ++i)
            {
                SearchingData data = new SearchingData();
                data.SearchAreaMonsterID.Add(0);
                data.SearchAreaMonsterID.Add(0);
                data.SearchAreaMonsterID.Add(0);
                data.SearchAreaMonsterID.Add(0);
                data.SearchAreaMonsterID.Add(0);
                data.EventList = new List<int>();
                data.EventContent = new List<uint>();
                data.ViewADCounter = 0;
                saveData.SearchAreaData.Add(data);
            }
        }

        //設定願望池
        if (saveData.WishPoolItemStartTimeTicks == 0)
        {
            // The item wish pool starts 12000000000 ticks, 1200 seconds, after now, with cleared
            // score and counter.
            saveData.WishPoolItemStartTimeTicks = DateTime.Now.Ticks + 12000000000;
            saveData.WishPoolItemScore = 0;
            saveData.WishPoolItemWishCounter = 0;
            saveData.WishPoolItemTargetItemID = 50012;
        }
        // The skill wish pool starts one hour after now, with cleared score and counter.
        if (saveData.WishPoolNSkillStartTimeTicks == 0)
        {
            saveData.WishPoolNSkillStartTimeTicks = DateTime.Now.Ticks + TimeSpan.TicksPerHour;
            saveData.WishPoolNSkillScore = 0;
            saveData.WishPoolNSkillTargetSkillID = 80038;
            saveData.WishPoolNSkillWishCounter = 0;
        }

        //****************************************
        //初始試煉場資料
        //****************************************
        if (saveData.AttributeTrialDayTicks == 0)
        {
            // The day marker is today's midnight so that later day checks can compare dates; it
            // comes with three stage start numbers and eight debris counters.
            saveData.AttributeTrialDayTicks = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 0, 0, 0).Ticks;

            saveData.AttributeTrialStageStartNumber = new List<byte>();
            saveData.AttributeTrialStageStartNumber.Add(0);
            saveData.AttributeTrialStageStartNumber.Add(0);
            saveData.AttributeTrialStageStartNumber.Add(0);

            saveData.AttributeTrialDebris = new List<ushort>();
            saveData.AttributeTrialDebris.Add(0);
            saveData.AttributeTrialDebris.Add(0);
            saveData.AttributeTrialDebris.Add(0);
            saveData.AttributeTrialDebris.Add(0);
            saveData.AttributeTrialDebris.Add(0);
            saveData.AttributeTrialDebris.Add(0);
            saveData.AttributeTrialDebris.Add(0);
            saveData.AttributeTrialDebris.Add(0);
        }

        //****************************************
        //初始Raid資料
        //****************************************
        if (saveData.RaidsDayTicks == 0)
        {
            // Raids start with today's midnight, an empty cleared stage list and a remaining count
            // of 50.
            saveData.RaidsDayTicks = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 0, 0, 0).Ticks;
            saveData.RaidsRecordStage = new List<uint>();
            saveData.RaidsRemainingCount = 50;
        }

        //****************************************
        //初始BlackSea資料
        //****************************************
        if (saveData.BlackSeaDayTicks == 0)
        {
            // The black sea day marker is set to today's midnight, which BlackSeaCheckSameDay
            // later compares against.
            saveData.BlackSeaDayTicks = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 0, 0, 0).Ticks;
            saveData.RaidsRecordStage = new List<uint>();
            saveData.RaidsRemainingCount = 50;
        }

        // Atlases are looked up under this object's own hierarchy, which survives scene loads, so
        // panels can reference them once init is done.
        UIAtlas_HeadIcon = transform.Find("AtlasCollection/HeadIcon_Atlas").GetComponent<UIAtlas>();
        UIAtlas_AbilitySkill = transform.Find("AtlasCollection/AbilitySkill_Atlas").GetComponent<UIAtlas>();
        UIAtlas_ItemIcon = transform.Find("AtlasCollection/ItemIcon_Atlas").GetComponent<UIAtlas>();
        UI002_Main_Atlas = transform.Find("AtlasCollection/UI002_Main_Atlas").GetComponent<UIAtlas>();
        UI000_Common_AtlasRef = transform.Find("AtlasCollection/UI000_Common_Atlas").GetComponent<UIAtlas>();

        //設定商城
        InitShopItemData();

        //設定黑海
        InitBlackSeaData();

        // Mute state is the inverse of the saved on/off flags.
        SoundManager.Inst.MuteMusic(!saveData.MusicState);
        SoundManager.Inst.MuteAudio(!saveData.AudioState);

        // Stamps the save with the running application version.
        saveData.Version = Application.version;
    }

    /// <summary>
    /// Returns true only when every tutorial flag listed is true; any single unfinished step gives
    /// false.
    /// </summary>
    bool CheckNewLessionIdEnd()
    {
        if (!saveData.NewTeachIsOvered_1 || !saveData.NewTeachIsOvered_2 || !saveData.NewTeachIsOvered_3 ||
            !saveData.NewTeachIsOvered_4 || !saveData.NewTeachIsOvered_5 || !saveData.NewTeachIsOvered_5_1 ||
            !saveData.NewTeachIsOvered_6 || !saveData.NewTeachIsOvered_7 || !saveData.NewTeachIsOvered_7_1 ||
            !saveData.NewTeachIsOvered_7_2 || !saveData.NewTeachIsOvered_7_3 || !saveData.NewTeachIsOvered_7_4 ||
            !saveData.NewTeachIsOvered_7_5 || !saveData.NewTeachIsOvered_8 || !saveData.NewTeachIsOvered_9 || 
            !saveData.NewTeachIsOvered_9_1 || !saveData.NewTeachIsOvered_9_2)
            return false;

        return true;
    }

    //商場商品從這加
    void InitShopItemData()
    {
        // Builds the six shop entries in display order; SlotType picks the slot style and NameID a
        // text table entry.
        ShopSlotData Slot_1 = new ShopSlotData();
        Slot_1.ProductID    = IAPManager.PRODUCT_StoreGold50;
        Slot_1.SlotType     = 0;//顏色ID 和 副傳文案
        Slot_1.NameID       = 50280;
        Slot_1.BuyType      = (int)enumShopBuyType.Gem;
        Slot_1.Count = "X50";

        ShopSlotData Slot_2 = new ShopSlotData();
        Slot_2.ProductID    = IAPManager.PRODUCT_StoreGold500;
        Slot_2.SlotType     = 1;
        Slot_2.NameID       = 50281;
        Slot_2.BuyType      = (int)enumShopBuyType.Gem;
        Slot_2.Count = "X500";

        ShopSlotData Slot_3 = new ShopSlotData();
        Slot_3.ProductID    = IAPManager.PRODUCT_StoreGold2500;
        Slot_3.SlotType     = 2;
        Slot_3.NameID       = 50282;
        Slot_3.BuyType      = (int)enumShopBuyType.Gem;
        Slot_3.Count = "X2500";

        ShopSlotData Slot_4 = new ShopSlotData();
        Slot_4.ProductID = IAPManager.PRODUCT_StoreCoin50000;
        Slot_4.SlotType = 3;
        Slot_4.NameID = 50283;
        Slot_4.BuyType = (int)enumShopBuyType.Coin;
        Slot_4.Count = "X50000";

        ShopSlotData Slot_5 = new ShopSlotData();
        Slot_5.ProductID = IAPManager.PRODUCT_StoreCoin500000;
        Slot_5.SlotType = 4;
        Slot_5.NameID = 50284;
        Slot_5.BuyType = (int)enumShopBuyType.Coin;
        Slot_5.Count = "X500000";

        ShopSlotData Slot_6 = new ShopSlotData();
        Slot_6.ProductID = IAPManager.PRODUCT_StoreRecover;
        Slot_6.SlotType = 5;
        Slot_6.NameID = 50115;
        Slot_6.BuyType = (int)enumShopBuyType.BPoint;
        // The recovery slot shows a text table string instead of a quantity.
        Slot_6.Count = DataTableManager.GetTableString(50116);

        // Entries are appended to ShopData without clearing it first.
        GameMain.Inst.ShopData.Add(Slot_1);
        GameMain.Inst.ShopData.Add(Slot_2);
        GameMain.Inst.ShopData.Add(Slot_3);
        GameMain.Inst.ShopData.Add(Slot_4);
        GameMain.Inst.ShopData.Add(Slot_5);
        GameMain.Inst.ShopData.Add(Slot_6);
    }

    /// <summary>
    /// Fills the black sea treasure and monster ID lists that other code reads through this
    /// instance.
    /// </summary>
    void InitBlackSeaData()
    {
        BlackSeaTreasureIDs.Add(1120);
        BlackSeaTreasureIDs.Add(21838);
        BlackSeaTreasureIDs.Add(21899);
        BlackSeaTreasureIDs.Add(64563);
        BlackSeaTreasureIDs.Add(64573);
        BlackSeaTreasureIDs.Add(64566);
        BlackSeaTreasureIDs.Add(64576);
        
        BlackSeaMonstersIDs.Add(1032);
        BlackSeaMonstersIDs.Add(1039);
        BlackSeaMonstersIDs.Add(1060);
        BlackSeaMonstersIDs.Add(1058);
        BlackSeaMonstersIDs.Add(1075);
        BlackSeaMonstersIDs.Add(1078);
        BlackSeaMonstersIDs.Add(1085);
        BlackSeaMonstersIDs.Add(1092);
        BlackSeaMonstersIDs.Add(1096);
        BlackSeaMonstersIDs.Add(1111);
        BlackSeaMonstersIDs.Add(1114);
        BlackSeaMonstersIDs.Add(1132);

        BlackSeaMonstersIDs.Add(21818);
        BlackSeaMonstersIDs.Add(21831);
        BlackSeaMonstersIDs.Add(21845);
        BlackSeaMonstersIDs.Add(21849);
        BlackSeaMonstersIDs.Add(21855);
        BlackSeaMonstersIDs.Add(21867);
        BlackSeaMonstersIDs.Add(21874);
        BlackSeaMonstersIDs.Add(21890);
        BlackSeaMonstersIDs.Add(21894);
        BlackSeaMonstersIDs.Add(21908);

        BlackSeaMonstersIDs.Add(64554);
        BlackSeaMonstersIDs.Add(21919);
    }

    /// <summary>
    /// Runs every frame: advances energy recovery and expires the timed item and the ad buff by
    /// comparing stored tick deadlines with now.
    /// </summary>
    void LateUpdate()
    {
        //恢復能量
        if (saveData.Energy < saveData.EnergyLimitValue)
        {
            // The next point is due one interval after EnergyLessPointTime; the span left drives
            // the on-screen countdown and goes negative once it is due.
            long EnergyLessPoint = saveData.EnergyLessPointTime + GameMain.RECOVER_ENERGY_TIME;
            long timeLess = EnergyLessPoint - DateTime.Now.Ticks;
            SlimeEnergyRecoverTimeSpan = new TimeSpan(timeLess);

            // Only one point is granted per frame, and EnergyLessPointTime moves one interval at a
            // time, so a backlog of several intervals is caught up over several frames.
            if (timeLess < 0)
            {
                saveData.EnergyLessPointTime = saveData.EnergyLessPointTime + GameMain.RECOVER_ENERGY_TIME;
                saveData.Energy += 1;

                if(saveData.Energy >= saveData.EnergyLimitValue)
                    SlimeEnergyRecoverTimeSpan = new TimeSpan(0);
            }
        }

        //檢查TimeItem
        if (saveData.UseItemID != 0)
        {
            // The active item is cleared once its end tick is reached.
            long timeLess = saveData.UseItemEndTime - DateTime.Now.Ticks;

            if (timeLess <= 0)
            {
                saveData.UseItemID = 0;
                saveData.UseItemEndTime = 0;
            }
        }

        //檢查AD狂熱時間
        if (saveData.UseAdBuff)
        {
            // The ad buff switches off once its end tick is reached.
            long timeLess = saveData.UseAdBuffEndTime - DateTime.Now.Ticks;

            if (timeLess <= 0)
            {
                saveData.UseAdBuff = false;
                saveData.UseAdBuffEndTime = 0;
            }
        }
    }
    //**********************************************************************
    #region StoreRelated

    public DateTime FindNextRefreshStoreDateTime(System.DateTime Now)
    {
        // Returns the next refresh moment after Now by scanning the ascending hour list for the
        // first slot later than the current hour.
        System.DateTime NextRefreshStoreTime = new System.DateTime();
        System.DateTime NextRefreshStoreTimeCatch = new System.DateTime();
        // Examples: at 13:40 the first hour above 13 is 18, giving 18:00 today; at 22:10 it is
        // 23:00 today; at 03:00 it is 07:00 today.
        for (int i = 0; i < StoreRefreshTimeHour.Count; i++)
        {
            //獲得目前最近有刷新商店的時間
            if (Now.Hour < StoreRefreshTimeHour[i])
            {
                // The loop index is always below Count, so i + 1 is at most Count and this branch
                // is not taken.
                if (i + 1 > StoreRefreshTimeHour.Count)
                {
                    NextRefreshStoreTime = new DateTime(Now.Year, Now.Month, Now.Day, StoreRefreshTimeHour[0], 0, 0);
                    break;
                }
                // The hour is strictly greater than Now.Hour, so the result falls later today.
                NextRefreshStoreTimeCatch = new DateTime(Now.Year, Now.Month, Now.Day, StoreRefreshTimeHour[i], 0, 0);
                NextRefreshStoreTime = NextRefreshStoreTimeCatch;
                break;
            }
            else if (Now.Hour == 23)
            {
                //如果是跑到這個地方的話 就只能刷新到隔天第一次刷新時間

                DateTime AddOneDayTime = Now.AddDays(1);
                // At hour 23 no slot is later, so the first refresh hour of the next day is used,
                // for example 07:00 tomorrow.
                NextRefreshStoreTime = new DateTime(AddOneDayTime.Year, AddOneDayTime.Month, AddOneDayTime.Day, StoreRefreshTimeHour[0], 0, 0);

                break;
            }
        }
        // Every hour from 0 to 23 is matched by one of the two branches, so the default DateTime
        // is not returned.
        return NextRefreshStoreTime;
    }

    // 找商店現在倒數時間 且抓出最近一次的刷新時間
    public DateTime FindCurrentPreRefreshStoreDateTime(System.DateTime Now)
    {
        // Finds the most recent refresh moment at or before Now, which RefreshStore stores as the
        // last refresh time.
        DateTime Temp = Now;
        DateTime NowStoreRefreshTime = new DateTime();
        for (int i = 0; i < StoreRefreshTimeHour.Count; i++)
        {
            if (StoreRefreshTimeHour[i] > Temp.Hour)
            {
                // Before the first slot of the day, for example at 03:00, the latest refresh was
                // the last slot of the previous day, 23:00 yesterday.
                if (i == 0)
                {
                    DateTime AddOneDayTime = Temp.AddDays(-1);
                    NowStoreRefreshTime = new DateTime(AddOneDayTime.Year, AddOneDayTime.Month, AddOneDayTime.Day, StoreRefreshTimeHour[StoreRefreshTimeHour.Count - 1], 0, 0);
                    break;
                }
                // Between slots the previous one applies: at 13:40 the first later hour is 18 at
                // index 2, so index 1 gives 12:00 today.
                NowStoreRefreshTime = new DateTime(Temp.Year, Temp.Month, Temp.Day, StoreRefreshTimeHour[i - 1], 0, 0);
                break;
            }
            else if (StoreRefreshTimeHour[i] == Temp.Hour)
            {
                // An hour that equals a slot counts as that slot, so at 12:05 the result is 12:00
                // today and at 23:30 it is 23:00 today.
                NowStoreRefreshTime = new DateTime(Temp.Year, Temp.Month, Temp.Day, StoreRefreshTimeHour[i], 0, 0);
                break;
            }
        }

        return NowStoreRefreshTime;
    }

    /// <summary>
    /// Redraws every store row: all slots are cleared and their bought flags reset, then six
    /// commodities are picked per row by weighted random, and both refresh time stamps are updated.
    /// </summary>
    public void RefreshStore()
    {
        print("進行商品刷新 !!!!");

        int i, k;
        //每重置一次商店時 就把商店內容都下架
        for (i = 0; i < saveData.StoreCommodityRecord.Count; i++)
        {
            // Needs both record lists to already hold RowCount * 15 entries, as set up in
            // GameStartInit.
            saveData.StoreCommodityRecord[i] = false;
            //也重置每個商品購買時是否被買過
            saveData.StoreBuyRecord[i] = false;
        }

        //GameData.PJ.txt(StoreData) 的 Row
        int RowCount = DataTableManager.GetStoreRowCount();
        // Store data IDs are read from 1 to RowCount, so the table IDs must run without gaps for
        // each row to be found.
        for (int j = 1; j <= RowCount; ++j)
        {
            StoreData Data = DataTableManager.GetStoreData((uint)j);

            List<string> CommodityStr = Data.GetCommodityStr();

            // Slot offset of this row in the flat records; row ID 1 uses indices 0 to 14, row ID 2
            // uses 15 to 29.
            int IndexReset = (Data.ID - 1) * STORE_ROW_COUNT_LIMIT;

            List<byte> weights = new List<byte>();
            List<int> hitIndexCollecitons = new List<int>();
            for (k = 0; k < STORE_ROW_COUNT_LIMIT; ++k)
            {
                string[] Str = CommodityStr[k].Split(',');

                // Each commodity string is comma separated and its third field is the weight,
                // parsed as a byte, so every row needs 15 entries and each weight must be from 0
                // to 255.
                byte weight = Convert.ToByte(Str[2]);

                weights.Add(weight);
            }

            // Each pass sums the remaining weights, draws a value and walks the running total
            // until it reaches the draw; the chosen weight is then set to 0, so no commodity is
            // picked twice in one row.
            for (int q = 0; q < STORE_SHOWITEM_COUNT; ++q)
            {
                int weightCounter = 0;
                int weightAmount = 0;

                //把權重總數抓出來
                for (int v = 0; v < weights.Count; ++v)
                {
                    weightAmount += weights[v];
                }

                //獲得Random命中的值
                int randomHitValue = UnityEngine.Random.Range(1, weightAmount);
                // Example: weights 10, 20, 30 give a total of 60; a draw of 25 passes 10, reaches
                // 30 at index 1, and index 1 is chosen and set to weight 0.
                for (int s = 0; s < weights.Count; ++s)
                {
                    weightCounter += weights[s];
                    // Random.Range with ints excludes its upper bound, so draws fall from 1 to
                    // total - 1.
                    if (weightCounter >= randomHitValue)
                    {
                        hitIndexCollecitons.Add(s);
                        weights[s] = 0;
                        break;
                    }
                }
            }

            // Indices picked in this row are marked on sale at their offset in the flat record.
            for (int t = 0; t < hitIndexCollecitons.Count; ++t)
            {
                saveData.StoreCommodityRecord[IndexReset + hitIndexCollecitons[t]] = true;
            }
        }
        DateTime Now = DateTime.Now;
        // Both the last and the next refresh are computed from the same Now so that they describe
        // one consistent window.
        saveData.StoreLastRefreshTime = FindCurrentPreRefreshStoreDateTime(Now).Ticks;
        Inst.StoreNextRefreshTimeCatch = FindNextRefreshStoreDateTime(Now);

        //重置當前商店(如果有打開)的狀態
        if (UI000_Common.Inst.GetMapStore().activeSelf && UI000_Common.Inst.CurrentStoreData != null)
        {
            // An open store panel is closed and rebuilt so that it shows the new draw.
            UI000_Common.Inst.CloseMapStore();
            UI000_Common.Inst.RefreshMapStore();
        }
        else
        {
            print("重整商店時 CurrentStoreData = null . or Store : " + UI000_Common.Inst.GetMapStore().activeSelf);
        }

    }
    #endregion

    /// <summary>
    /// Rebuilds the in-memory packs from the saved arrays; each pack is cleared first, and a
    /// duplicate key in a saved array would make Dictionary.Add throw.
    /// </summary>
    public void LoadItem()
    {
        //Item
        ItemPack.Clear();
        // Items and nature skills join their table data (looked up by ID) with their saved ability
        // record.
        for (int i = 0; i < saveData.ItemAB.Length; i++)
        {
            ItemData ItemD = DataTableManager.GetItemData(saveData.ItemAB[i].ID);
            ItemPack.Add(saveData.ItemAB[i].Uid, new ItemUnit(ItemD, saveData.ItemAB[i]));
        }

        //NatureSkill
        NaturePack.Clear();
        for (int i = 0; i < saveData.PlayerNatureAB.Length; i++)
        {
            SkillData SkillD = DataTableManager.GetSkillData(saveData.PlayerNatureAB[i].ID);
            NaturePack.Add(saveData.PlayerNatureAB[i].Uid, new NatureAbilityUnit(SkillD, saveData.PlayerNatureAB[i]));
        }
        //Player
        PlayerPack.Clear();
        for (int i = 0; i < saveData.PlayerAB.Length; i++)
        {
            // The player pack is keyed by the saved ability ID, while the catch pack below is
            // keyed by UID.
            PlayerPack.Add(saveData.PlayerAB[i].ID, new PlayerBaseUnit(saveData.PlayerAB[i]));
        }
        //Catch
        CatchPack.Clear();
        for (int i = 0; i < saveData.CatchPlayerAB.Length; i++)
        {
            CatchPack.Add(saveData.CatchPlayerAB[i].UID, new PlayerBaseUnit(saveData.CatchPlayerAB[i]));
        }
        //Party
        Partys.Clear();
        // The flat saved party array is cut into teams of five: indices 0 to 4 form team 1, 5 to 9
        // team 2 and 10 to 14 team 3.
        List<uint> Team_1 = new List<uint>();
        for (int i = 0; i < saveData.Partys.Length; i++)
        {
            // A new team list starts at every multiple of five and later IDs are appended to it.
            if (i % 5 == 0)
            {
                Team_1 = new List<uint>();
                Partys.Add(Team_1);
            }
            Team_1.Add(saveData.Partys[i]);
        }
    }

    /// <summary>
    /// Callback for the exploration team lock request: the JSON result is turned into the per-slot
    /// unlock flags and then saved.
    /// </summary>
    void CheckTeamUpdateSuccess(string Value)
    {
        if (Value != null)
        {
            // JsonUtility needs a serializable TeamLockResultVo with field names matching the JSON
            // keys.
            TeamLockResultVo Vo = JsonUtility.FromJson<TeamLockResultVo>(Value);

            SetSearchTeamLockValue(Vo);

            Inst.Save();
        }
        else
            print("探索隊伍回傳資料為空");
    }

    /// <summary>
    /// Shows the loading tip, waits for the cached Main scene to finish loading and returns to the
    /// main panel.
    /// </summary>
    public void GotoLobby()
    {
        UI000_Common.Inst.ShowTipLoading(true);
        StartCoroutine(GotoMainSceneUI());
    }

    IEnumerator GotoMainSceneUI()
    {
        // Each Goto coroutine stores its operation in the shared async field, so the latest
        // request overwrites the previous one.
        async = CacheMainSceneManager.Inst.getMainScene();

        yield return async;

        ShowUI(UIMember.UI002_Main);
        UI000_Common.Inst.ShowTipLoading(false);
        UI000_Common.Inst.OpenAlphaMask((int)EnumState.MaskPowerLevel.GameStart);
    }

    //**********************************************************************
    public void GotoWorldBossPage()
    {
        // The music calls run right away, while the coroutine waits for the Main scene before
        // requesting boss info.
        StartCoroutine(GotoWorldBossPageSceneUI());
        SoundManager.Inst.MuteMusic(!saveData.MusicState);
        SoundManager.Inst.PlayMusic("Sound/Music/Main");
    }

    IEnumerator GotoWorldBossPageSceneUI()
    {
        async = CacheMainSceneManager.Inst.getMainScene();

        yield return async;

        CheckWorldBossConnectSuccess();
    }

    /// <summary>
    /// The boss info request uses the saved inheritance code and reports through the two callbacks
    /// below.
    /// </summary>
    void CheckWorldBossConnectSuccess()
    {
        DBControlManager.Inst.GetBossInfo(saveData.Inherit_Code, GetBossInfoComplete, GetBossInfoFault);
    }

    //**********************************************************************
    //進入試煉場
    public void GotoAttributeTrial()
    {
        // Same flow as GotoLobby, ending on the attribute trial panel.
        UI000_Common.Inst.ShowTipLoading(true);
        StartCoroutine(GotoAttributeTrialUI());
    }

    IEnumerator GotoAttributeTrialUI()
    {
        async = CacheMainSceneManager.Inst.getMainScene();

        yield return async;

        ShowUI(UIMember.UI040_AttributeTrial);
        UI000_Common.Inst.ShowTipLoading(false);
        UI000_Common.Inst.OpenAlphaMask((int)EnumState.MaskPowerLevel.GameStart);
    }

    /// <summary>
    /// ShowUI with UI001_Login matches none of the panels it toggles and none of its switch cases,
    /// so every managed panel is hidden before the world boss page opens with the raw response.
    /// </summary>
    public void GetBossInfoComplete(string value)
    {
        Inst.ShowUI(UIMember.UI001_Login);
        UI000_Common.Inst.ShowTipLoading(false);
        UI032_WorldBossMainPage.Inst.Open(value);
    }

    /// <summary>
    /// On failure the error text is shown and the player lands back on the local camp panel.
    /// </summary>
    public void GetBossInfoFault(enumErrorCode error)
    {
        UI000_Common.Inst.ShowConfirmDialog(DBControlManager.Inst.GeneralErrorString(error));
        ShowUI(UIMember.UI014_LocalCamp);
        UI000_Common.Inst.ShowTipLoading(false);
    }

    //**********************************************************************

    public void GotoLocalMap()
    {
        // Plays the main music and, once the cached Main scene is ready, shows the local camp
        // panel.
        StartCoroutine(GotoLocalMapSceneUI());
        SoundManager.Inst.MuteMusic(!saveData.MusicState);
        SoundManager.Inst.PlayMusic("Sound/Music/Main");
    }

    IEnumerator GotoLocalMapSceneUI()
    {
        async = CacheMainSceneManager.Inst.getMainScene();

        yield return async;

        ShowUI(UIMember.UI014_LocalCamp);
    }
    //***************************************************************
    public void ShowUI(UIMember member)
    {
        // Exactly one managed panel ends up active; panels not listed here (for example UI008,
        // UI009, UI019, UI028, UI030) keep whatever state they had. Every referenced panel must
        // already exist, so this only works after LoadMainSceneUI.
        _UI002_Main.SetActive(member == UIMember.UI002_Main ? true : false);
        _UI003_Battle.SetActive(member == UIMember.UI003_Battle ? true : false);
        _UI004_BattleTeam.SetActive(member == UIMember.UI004_BattleTeam ? true : false);
        _UI006_LocalMap.SetActive(member == UIMember.UI006_LocalMap ? true : false);
        _UI007_TeamEdit.SetActive(member == UIMember.UI007_TeamEdit ? true : false);
        _UI010_WorldBag.SetActive(member == UIMember.UI010_WorldBag ? true : false);
        _UI012_EatMain.SetActive(member == UIMember.UI012_EatMain ? true : false);
        _UI013_EatMaterialEdit.SetActive(member == UIMember.UI013_EatMaterialEdit ? true : false);
        _UI014_LocalCamp.SetActive(member == UIMember.UI014_LocalCamp ? true : false);
        _UI017_Talent.SetActive(member == UIMember.UI017_Talent ? true : false);
        _UI018_EatCatchMon.SetActive(member == UIMember.UI018_EatCatchMon ? true : false);
        _UI020_HeroShow.SetActive(member == UIMember.UI020_HeroShow ? true : false);
        _UI021_TeleportMark.SetActive(member == UIMember.UI021_TeleportMark ? true : false);
        _UI022_TeleportList.SetActive(member == UIMember.UI022_TeleportList ? true : false);
        _UI023_AbilitySelectHero.SetActive(member == UIMember.UI023_AbilitySelectHero ? true : false);
        _UI024_AbilitySelectToMon.SetActive(member == UIMember.UI024_AbilitySelectToMon ? true : false);
        _UI025_Hotel.SetActive(member == UIMember.UI025_Hotel ? true : false);
        _UI026_SecretStoreList.SetActive(member == UIMember.UI026_SecretStoreList ? true : false);
        _UI027_UrgentMissionList.SetActive(member == UIMember.UI027_UrgentMissionList ? true : false);
        _UI029_Shop.SetActive(member == UIMember.UI029_Shop ? true : false);
        _UI031_GameEndPage.SetActive(member == UIMember.UI031_GameEndPage ? true : false);
        _UI033_WorldBossRanking.SetActive(member == UIMember.UI033_WorldBossRanking ? true : false);
        _UI036_Explore.SetActive(member == UIMember.UI036_Explore ? true : false);
        _UI037_SearchMemberEdit.SetActive(member == UIMember.UI037_SearchMemberEdit ? true : false);
        _UI038_ItemWishPool.SetActive(member == UIMember.UI038_ItemWishPool ? true : false);
        _UI039_NSkillWishPool.SetActive(member == UIMember.UI039_NSkillWishPool ? true : false);
        _UI040_AttributeTrial.SetActive(member == UIMember.UI040_AttributeTrial ? true : false);
        _UI043_Illustrated.SetActive(member == UIMember.UI043_Illustrated ? true : false);
        _UI044_IllustratorDetials.SetActive(member == UIMember.UI044_IllustratorDetials ? true : false);
        

        // Only the panels listed here get Open called; the others are just activated.
        switch (member)
        {
            case UIMember.UI002_Main:
                UI002_Main.Inst.Open();
                break;
            case UIMember.UI004_BattleTeam:
                UI004_BattleTeam.Inst.Open();
                break;
            // The world map case only calls Open; no world map panel is toggled above.
            case UIMember.UI005_WorldMap:
                UI005_WorldMap.Inst.Open();
                break;
            case UIMember.UI006_LocalMap:
                UI006_LocalMap.Inst.Open();
                break;
            case UIMember.UI007_TeamEdit:
                UI007_TeamEdit.Inst.Open();
                break;
            case UIMember.UI010_WorldBag:
                UI010_WorldBag.Inst.Open();
                break;
            case UIMember.UI012_EatMain:
                UI012_EatMain.Inst.Open();
                break;
            case UIMember.UI013_EatMaterialEdit:
                UI013_EatMaterialEdit.Inst.Open();
                break;
            case UIMember.UI014_LocalCamp:
                UI014_LocalCamp.Inst.Open();
                break;
            case UIMember.UI017_Talent:
                UI017_Talent.Inst.Open();
                break;
            case UIMember.UI018_EatCatchMon:
                UI018_EatCatchMon.Inst.Open();
                break;
            case UIMember.UI020_HeroShow:
                UI020_HeroShow.Inst.Open();
                break;
            case UIMember.UI023_AbilitySelectHero:
                UI023_AbilitySelectHero.Inst.Open();
                break;
            case UIMember.UI024_AbilitySelectToMon:
                UI024_AbilitySelectToMon.Inst.Open();
                break;
            case UIMember.UI029_Shop:
                UI029_Shop.Inst.Open();
                break;
            case UIMember.UI031_GameEndPage:
                UI031_GameEndPage.Inst.Open();
                break;
            // The explore panel is opened with -1 as its argument.
            case UIMember.UI036_Explore:
                UI036_Explore.Inst.Open(-1);
                break;
            case UIMember.UI037_SearchMemberEdit:
                UI037_SearchMemberEdit.Inst.Open();
                break;
            case UIMember.UI038_ItemWishPool:
                UI038_ItemWishPool.Inst.Open();
                break;
            case UIMember.UI039_NSkillWishPool:
                UI039_NSkillWishPool.Inst.Open();
                break;
            case UIMember.UI040_AttributeTrial:
                UI040_AttributeTrial.Inst.Open();
                break;
            case UIMember.UI043_Illustrated:
                UI043_Illustrated.Inst.Open();
                break;
        }

        // Unused assets are released after every panel switch.
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Destroys the texture object and releases its asset, but only for a non-null texture.
    /// </summary>
    public void UnLoadAssetsTesture2D(Texture Texture)
    {
        if (Texture)
        {
            Destroy(Texture);
            Resources.UnloadAsset(Texture);
            Resources.UnloadUnusedAssets();
        }
    }

    /// <summary>
    /// Boss ready signal, forwarded to EnterBOSSBattle.
    /// </summary>
    public void OnBossReady()
    {
        EnterBOSSBattle();
    }

    /// <summary>
    /// The scene change is started first, and the battle panel is shown in the same frame, before
    /// the battle scene has finished loading.
    /// </summary>
    public void EnterBOSSBattle()
    {
        // EnterBOSSBattleFinish runs only after LoadLevel has yielded on the cached battle scene
        // operation.
        Inst.ChangeScene("Battle", EnterBOSSBattleFinish);
        Inst.ShowUI(UIMember.UI003_Battle);
    }

    private void EnterBOSSBattleFinish()
    {
        StartCoroutine(StartBOSSBattleMainLoad());
    }

    IEnumerator StartBOSSBattleMainLoad()
    {
        // Yielding the new instance waits one frame, so BattleMain has gone through Awake before
        // it is used below.
        yield return GameObject.Instantiate(Resources.Load("Map/BattleMain"));
        // The local map camera is hidden during battle.
        Inst.UI3DLocalMapCamera.gameObject.SetActive(false);

        //Boss戰的BossID 和 Map需要從讀入的資料來作為玩家依歸
        uint LastMapID = Inst.WorldBossData.bossMap;

        // The boss map ID comes from WorldBossData, which must be set before the battle starts.
        MapData mData = DataTableManager.GetMapData(LastMapID);

        // A map ID missing from the table stops the load with a dialog showing that ID, and no
        // battle is created.
        if (mData == null)
        {
            UI000_Common.Inst.ShowConfirmDialog("戰鬥關卡資料有誤 請洽工作人員。" + LastMapID);
            yield break;
        }

        BattleMain.Inst.CreateBOSSBattle();
    }
    //**********************************************************************

    /// <summary>
    /// 進行戰鬥
    /// </summary>
    public void EnterBattle()
    {
        // Same order as the boss path: the scene change starts, then the battle panel is shown.
        Inst.ChangeScene("Battle", EnterBattleFinish);
        Inst.ShowUI(UIMember.UI003_Battle);
    }

    void EnterBattleFinish()
    {
        StartCoroutine(StartBattleMainLoad());
    }

    /// <summary>
    /// Picks the camp and map for a battle and hands them to BattleMain; the debug branch takes its
    /// IDs from DrameniaDebug instead of BattleCampID.
    /// </summary>
    IEnumerator StartBattleMainLoad()
    {
        yield return GameObject.Instantiate(Resources.Load("Map/BattleMain"));
        Inst.UI3DLocalMapCamera.gameObject.SetActive(false);

        //決定要去戰鬥的關卡與地圖id
        uint LastBattleCampID = 88001;
        uint LastMapID = 6001;

        // In debug mode a camp ID of 0 falls back to a map ID alone, combined with the default
        // camp ID 88001.
        if (DrameniaDebug.Inst.SkillDebug)
        {
            CampData cData = DataTableManager.GetCampData(DrameniaDebug.Inst.StageID);

            // Camp ID 0 from the table is the "no camp entered" case, which then needs a valid map
            // ID.
            if (cData.ID == 0)
            {
                MapData mData = DataTableManager.GetMapData(DrameniaDebug.Inst.MapID);

                //不輸入Stage的話 要求有Map
                if (mData.ID == 0)
                {
                    print("沒填寫關卡 & 地圖");
                    yield break;
                }

                // The default camp ID is paired with the debug map.
                BattleMain.Inst.CreateBattle(LastBattleCampID, DrameniaDebug.Inst.MapID, Inst.BattleStageName);
            }
            else
            {
                // With a debug camp, the map is resolved through StageData.GetMapID from the
                // camp's MapID.
                LastBattleCampID = DrameniaDebug.Inst.StageID;
                cData = DataTableManager.GetCampData(DrameniaDebug.Inst.StageID);
                LastMapID = StageData.GetMapID(cData.MapID);

                BattleMain.Inst.CreateBattle(LastBattleCampID, LastMapID, Inst.BattleStageName);
            }
        }
        else
        {
            // Normal play uses the BattleCampID set by the caller before EnterBattle.
            LastBattleCampID = BattleCampID;
            CampData cData = DataTableManager.GetCampData(LastBattleCampID);

            LastMapID = StageData.GetMapID(cData.MapID);
            MapData mData = DataTableManager.GetMapData(LastMapID);

            //測試戰鬥資料是否有問題
            if (cData == null)
            {
                print("戰鬥ID有錯 " + LastBattleCampID);
                yield break;
            }

            if (mData == null)
            {
                print("地圖有錯 ID : " + LastMapID);
                yield break;
            }

            BattleMain.Inst.CreateBattle(LastBattleCampID, LastMapID, Inst.BattleStageName);
        }        
    }

    

    /// <summary>
    /// Returns true once on the first call of a new calendar day and moves the saved day marker to
    /// today's midnight, so a second call on the same day returns false.
    /// </summary>
    public bool BlackSeaCheckSameDay()
    {
        DateTime Last = new DateTime(GameMain.saveData.BlackSeaDayTicks);
        DateTime Now = DateTime.Now;

        // Only the date parts are compared, so 23:59 and 00:01 on the next day count as different
        // days.
        if (Now.Date != Last.Date)
        {
            //真的是另外一天了
            saveData.BlackSeaDayTicks = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 0, 0, 0).Ticks;

            return true;
        }
        return false;
    }
    /// <summary>
    /// 存檔用
    /// </summary>
    public void Save()
    {
        // Writes the in-memory packs back into the save arrays in dictionary enumeration order,
        // stamps the offline time and persists; nothing is written when no save has been loaded.
        if (saveData != null)
        {
            //Item
            saveData.ItemAB = new ItemAbility[ItemPack.Count];
            // Each array is replaced with a new one sized to its pack, so removed units drop out
            // of the save.
            int itemAbIndex = 0;
            foreach (ItemUnit item in ItemPack.Values)
            {
                saveData.ItemAB[itemAbIndex] = item.Abilty;
                itemAbIndex++;
            }
            //player
            saveData.PlayerAB = new PlayerAbility[PlayerPack.Count];
            int playerAbIndex = 0;
            foreach (PlayerBaseUnit player in PlayerPack.Values)
            {
                saveData.PlayerAB[playerAbIndex] = player.Ability;
                playerAbIndex++;
            }
            //catch
            saveData.CatchPlayerAB = new PlayerAbility[CatchPack.Count];
            int catchAbIndex = 0;
            foreach (PlayerBaseUnit catchmon in CatchPack.Values)
            {
                saveData.CatchPlayerAB[catchAbIndex] = catchmon.Ability;
                catchAbIndex++;
            }
            //natureSkill
            saveData.PlayerNatureAB = new NatureAbilityAB[NaturePack.Count];
            int natureSkillAbIndex = 0;
            foreach (NatureAbilityUnit nature in NaturePack.Values)
            {
                saveData.PlayerNatureAB[natureSkillAbIndex] = nature.Ability;
                natureSkillAbIndex++;
            }
            //party
            saveData.Partys = new uint[15];
            // Teams are written one after another into 15 slots, the inverse of the five-per-team
            // split in LoadItem.
            int partyIndex = 0;
            for (int i = 0; i < Partys.Count; i++)
            {
                List<uint> IDTeam = Partys[i];
                for (int k = 0; k < IDTeam.Count; k++)
                {
                    saveData.Partys[partyIndex] = IDTeam[k];
                    partyIndex++;
                }
            }

            // The offline time stamped here is what GameStartInit measures offline energy against
            // on the next launch.
            saveData.EnergyOffLineTime = DateTime.Now.Ticks;
            SaveLoadData.SaveData(saveData);
        }
    }

    //檢查是否滿倉
    public bool CheckItemPackFull()
    {
        // Each check counts the pack as full once its size reaches the limit; item and catch
        // limits grow with saved upgrades, while player and nature skill limits are fixed.
        if (GameMain.Inst.ItemPack.Count >= Inst.GetItemPeckLimit())
            return true;

        return false;
    }
    public bool CheckPlayerPackFull()
    {
        if (GameMain.Inst.PlayerPack.Count >= PLAYER_PACK_LIMIT)
            return true;

        return false;
    }
    public bool CheckPlayerCatchFull()
    {
        if (GameMain.Inst.CatchPack.Count >= Inst.GetCatchMonsterPeckLimit())
            return true;

        return false;
    }
    public bool CheckNatureSkillPackFull()
    {
        if (GameMain.Inst.NaturePack.Count >= NATURESKILL_PACK_LIMIT)
            return true;

        return false;
    }

    #region 玩家史萊姆等級
    /// <summary>
    /// Adds slime experience level by level: each step needs ToolLevelTransExp(level) times the
    /// unfinished fraction, and whatever is left becomes the new percentage.
    /// </summary>
    public void AddSlimeExp(uint addExp)
    {
        int tempLevel = saveData.Level;
        float tempLevelPercent = saveData.LevelPercent;

        uint Least_Exp = addExp;
        int iCounter = 0;
        while (Least_Exp > 0)
        {
            // Stops after 200 loops whatever experience remains.
            iCounter++;
            if (iCounter > 200) break;

            // Example: level 3 at 0.5 gets 200 exp; level 3 needs 150, 75 of it is left, so the
            // player reaches level 4 with 125 left over.
            uint NextLevelExp = GameMain.Inst.ToolLevelTransExp(tempLevel);
            // The remaining need is rounded to a whole number.
            uint LevelMinusExp = (uint)Mathf.RoundToInt(NextLevelExp * (1 - tempLevelPercent));

            // Continuing the example, level 4 needs 200 and 125 is less, so LevelPercent becomes
            // 125 / 200 = 0.625.
            if (Least_Exp >= LevelMinusExp)
            {
                tempLevel++;
                saveData.Level += 1;
                saveData.LevelPercent = 0;
                tempLevelPercent = 0;
                Least_Exp -= LevelMinusExp;
            }
            else
            {
                // The fraction is added to the saved percentage and the loop ends.
                saveData.LevelPercent += (float)Least_Exp / (float)GameMain.Inst.ToolLevelTransExp(tempLevel);

                break;
            }
        }
    }

    /// <summary>
    /// Converts a total experience value into a level using the curve level^2 + 19 * level,
    /// starting from level 1.
    /// </summary>
    public int ExpTransLevelTemp(uint exp)
    {
        int level = 1;
        uint Temp_Exp = exp;
        while (Temp_Exp > 0)
        {
            // Example: 70 exp: level 1 needs 20, leaving 50; level 2 needs 42, leaving 8; level 3
            // needs 66, so the result is 3.
            uint NeedExp = (uint)Mathf.Pow(level, 2) + (uint)(level * 19);

            if (Temp_Exp >= NeedExp)
            {
                level++;
                Temp_Exp -= NeedExp;
            }
            else
            {
                break;
            }
        }
        return level;
    }

    /// <summary>
    /// Linear slime curve used by AddSlimeExp: level 4 needs 200.
    /// </summary>
    public uint ToolLevelTransExp(int level)
    {
        return (uint)(level * 50);
    }

    //***************   Setting Function     ***************

    public void SettingOpen(TweenPosition tween, UISprite SettingSpri)
    {
        // The sprite name stores the toggle state: off flips to on and plays the tween forward,
        // any other name flips to off and plays it backward.
        tween.enabled = true;
        if (SettingSpri.spriteName == "Main_Top_Setting_off")
        {
            SettingSpri.spriteName = "Main_Top_Setting_on";
            tween.PlayForward();
        }
        else
        {
            SettingSpri.spriteName = "Main_Top_Setting_off";
            tween.PlayReverse();
        }
    }

    /// <summary>
    /// The menu tween is flipped and the saved sound flag toggled; mute is the inverse of the flag.
    /// </summary>
    public void AudioSetting(TweenPosition tween, UISprite SettingSpri)
    {
        SettingOpen(tween, SettingSpri);
        saveData.AudioState = !saveData.AudioState;
        SoundManager.Inst.MuteAudio(!saveData.AudioState);
    }

    /// <summary>
    /// The menu tween is flipped and the saved music flag toggled; mute is the inverse of the flag.
    /// </summary>
    public void MusicSetting(TweenPosition tween, UISprite SettingSpri)
    {
        SettingOpen(tween, SettingSpri);
        saveData.MusicState = !saveData.MusicState;

        SoundManager.Inst.MuteMusic(!saveData.MusicState);
    }

    /// <summary>
    /// The menu tween is flipped and the external page opened.
    /// </summary>
    public void FBSetting(TweenPosition tween, UISprite SettingSpri)
    {
        SettingOpen(tween, SettingSpri);
        Application.OpenURL("https://fanpage.example/");
    }

    /// <summary>
    /// The menu tween is flipped and the language panel opened.
    /// </summary>
    public void LanguageSetting(TweenPosition tween, UISprite SettingSpri)
    {
        SettingOpen(tween, SettingSpri);
        UI000_Common.Inst.OpenLanguagePanel();
    }

    /// <summary>
    /// The menu tween is flipped, the saved flag toggled and the matching quality profile applied.
    /// </summary>
    public void PerformanceSetting(TweenPosition tween, UISprite SettingSpri)
    {
        SettingOpen(tween, SettingSpri);
        saveData.IsOpenPerformance = !saveData.IsOpenPerformance;
        if (saveData.IsOpenPerformance)
            OpenPerformerce();
        else
            ClosePerformerce();
    }

    /// <summary>
    /// The menu tween is flipped and the server connection checked; the inheritance panel opens
    /// only when the check succeeds.
    /// </summary>
    public void BindSetting(TweenPosition tween, UISprite SettingSpri)
    {
        SettingOpen(tween, SettingSpri);
        // The third argument true is passed through to the connection check.
        DBControlManager.Inst.ToCheckConnect(CheckBindSettingConnectSuccess, CheckConnectFault, true);
    }

    void CheckBindSettingConnectSuccess()
    {
        UI000_Common.Inst.OpenInheritPanel();
    }

    void CheckConnectFault(enumErrorCode value)
    {
        UI000_Common.Inst.ShowConfirmDialog(DBControlManager.Inst.GeneralErrorString(value));
    }


    /// <summary>
    /// Reads the first touch, so Input.touchCount must be at least 1 when this is called.
    /// </summary>
    public Vector2 GetTouchAxis()
    {
        Touch t = Input.GetTouch(0);

        if (t.phase == TouchPhase.Moved)
        {
            // Movement delta is scaled down by 9: a move of (18, -9) pixels returns (2, -1); any
            // phase other than Moved returns zero.
            float x = t.deltaPosition.x / 9f;
            float y = t.deltaPosition.y / 9f;

            return new Vector2(x, y);
        }

        return Vector2.zero;
    }

    #region 推播通知相關
    /// <summary>
    /// On pause a local notification is scheduled for the treasure finish time; on resume all
    /// pending notifications are cleared. Both cases save unless still on the login screen.
    /// </summary>
    void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            // Int Random.Range excludes its upper bound, so the body text is one of two text IDs,
            // 50285 or 50286.
            string str = DataTableManager.GetTableString((uint)UnityEngine.Random.Range(50285, 50287));

            // The stored finish time is in ticks, so it converts straight into a DateTime.
            CorutineInstance.NotificationMessage(DataTableManager.GetTableString(50287), str, new DateTime(saveData.SlimeTreasureFinishTime), false);
        }
        else
            CorutineInstance.CleanAllNotification();

        if (gameState != GameState.Login) Save();
    }

    /// <summary>
    /// Persists on quit except on the login screen.
    /// </summary>
    void OnApplicationQuit()
    {
        if (gameState != GameState.Login) Save();
    }
    #endregion
    #endregion

    #region 試煉場相關

    #region 每個隊伍的鎖
    /// <summary>
    /// Packs the unlock flag of each exploration slot into one integer, bit i for slot i: slots 0
    /// and 2 unlocked give 1 + 4 = 5.
    /// </summary>
    public static int GetSearchTeamLockValue()
    {
        //轉換成封包的數值
        int TeamUnlockMaskValue = 0;
        for (int i = 0; i < GameMain.saveData.SearchAreaData.Count; ++i)
        {
            if (GameMain.saveData.SearchAreaData[i].IsTeamUnlock)
                TeamUnlockMaskValue += (int)Math.Pow(2, i);
        }

        return TeamUnlockMaskValue;
    }

    /// <summary>
    /// Reverse of GetSearchTeamLockValue: each slot's flag is set from its bit in Vo.quest, so 5
    /// unlocks slots 0 and 2 and locks the rest.
    /// </summary>
    public static void SetSearchTeamLockValue(TeamLockResultVo Vo)
    {
        for (int i = 0; i < GameMain.saveData.SearchAreaData.Count; ++i)
        {
            int TargetValue = (int)Math.Pow(2, i);
            if ((Vo.quest & TargetValue) == TargetValue)
            {
                GameMain.saveData.SearchAreaData[i].IsTeamUnlock = true;
            }
            else
            {
                GameMain.saveData.SearchAreaData[i].IsTeamUnlock = false;
            }
        }
    }
    #endregion

    #endregion

    //***************   Reslution System     ***************
    public Vector3 WorldPosTransUIPos(Vector3 OriginPos, Camera _3DCamera)
    {
        // The 3D point is turned into viewport coordinates from 0 to 1, then scaled to the UI
        // space, which is centred on zero.
        Vector3 tempViewportPos = _3DCamera.WorldToViewportPoint(OriginPos);

        // With SCREEN_WIDTH 1280 and height 720, viewport (0.75, 0.25) becomes (960 - 640, 180 -
        // 360) = (320, -180).
        Vector3 tempUIPos = new Vector3(tempViewportPos.x * SCREEN_WIDTH - SCREEN_WIDTH_HALF,
                                        tempViewportPos.y * SCREEN_FIX_HEIGHT - SCREEN_HEIGHT_HALF, 0);

        return tempUIPos;
    }

    /// <summary>
    /// Inverse of WorldPosTransUIPos, but it goes through real screen pixels and places the point
    /// 20 units in front of the camera.
    /// </summary>
    public Vector3 UIPosTransWorldPos(Vector3 OriginPos, Camera _3DCamera)
    {
        // Continuing the example on a 1920x1080 screen, UI (320, -180) becomes screen (1440, 270).
        Vector3 tempViewportPos = new Vector3(((OriginPos.x + SCREEN_WIDTH_HALF) / SCREEN_WIDTH) * Screen.width,
                                        ((OriginPos.y + SCREEN_HEIGHT_HALF) / SCREEN_FIX_HEIGHT) * Screen.height, 20);

        return _3DCamera.ScreenToWorldPoint(tempViewportPos);
    }

    /// <summary>
    /// High profile: soft shadows on every collected light and quality level index 4.
    /// </summary>
    public void OpenPerformerce()
    {
        for (int i = 0; i < AllLightCollection.Count; ++i)
            AllLightCollection[i].shadows = LightShadows.Soft;

        // The index refers to the project's quality settings list.
        QualitySettings.SetQualityLevel(4);
    }

    /// <summary>
    /// Low profile: no shadows and quality level index 2.
    /// </summary>
    public void ClosePerformerce()
    {
        for (int i = 0; i < AllLightCollection.Count; ++i)
            AllLightCollection[i].shadows = LightShadows.None;

        QualitySettings.SetQualityLevel(2);
    }

    //檢查隊伍是否有成員
    public bool CheckTeamMember()
    {
        // A team counts as having members when the sum of its IDs is positive, so a team of five
        // zero IDs counts as empty.
        List<uint> TeamList = Inst.Partys[(int)GameMain.saveData.NowPartyIndex];
        uint Sum = 0;
        for (int j = 0; j < TeamList.Count; ++j)
            Sum += TeamList[j];

        if (Sum > 0)
            return true;

        return false;
    }

    //取得背包上限
    public int GetItemPeckLimit()
    {
        // Item capacity grows by 10 per upgrade: 3 upgrades give 200 + 30 = 230.
        return GameMain.ITEM_PACK_UNDER_LIMIT + GameMain.saveData.PeckLimitUpCount_Item * 10;
    }

    /// <summary>
    /// Catch capacity grows by 10 per upgrade from 200.
    /// </summary>
    public int GetCatchMonsterPeckLimit()
    {
        return GameMain.PLAYER_CATCH_UNDER_LIMIT + GameMain.saveData.PeckLimitUpCount_CatchMon * 10;
    }

    /// <summary>
    /// Teleport mark capacity grows by 4 per expansion from 10.
    /// </summary>
    public int GetTeleportPeckLimit()
    {
        return GameMain.MAP_MARK_INIT_AMOUNT + GameMain.saveData.MapMarkExpandAmount * 4; 
    }


    //檢查輸入的字串是否有不允許的符號
    public bool ValidCharacter(string InputStr)
    {
        // Rejects input containing a space, a semicolon, a backslash or a single quote; anything
        // else passes.
        if (InputStr.Contains(" ") || InputStr.Contains(";") || InputStr.Contains(@"\") || InputStr.Contains("\'"))
            return false;

        return true;
    }
    /// <summary>
    /// Strips newline, backspace, form feed, carriage return and tab characters, and returns the
    /// result.
    /// </summary>
    public string CharacterTransfer(string InputStr)
    {
        InputStr = InputStr.Replace("\n", string.Empty);
        InputStr = InputStr.Replace("\b", string.Empty);
        InputStr = InputStr.Replace("\f", string.Empty);
        InputStr = InputStr.Replace("\r", string.Empty);
        InputStr = InputStr.Replace("\t", string.Empty);

        return InputStr;
    }

    /// <summary>
    /// Returns the stored slime level; the exp argument is not read.
    /// </summary>
    public int getSlimeLevel(uint exp = 0) { return saveData.Level; }

    #region SlimeFunction
    /// <summary>
    /// Full HP and full energy, through the same full-recovery path as funcSlimeRecoverEnergy().
    /// </summary>
    public void funcSlimePowerFull()
    {
        saveData.Hp = GameMain.SLIME_HP_LIMIT;
        funcSlimeRecoverEnergy();
    }

    /// <summary>
    /// An argument of 0 means fill completely; a top-up that would reach the limit also fills and
    /// resets the recovery timers, for example energy 8 with limit 10 plus 3 gives 10.
    /// </summary>
    public void funcSlimeRecoverEnergy(int recoverEnergy = 0)
    {
        // The full path clears the pending point and zeroes the countdown, so LateUpdate stops
        // counting until energy drops again.
        if (recoverEnergy == 0 || saveData.Energy + recoverEnergy >= saveData.EnergyLimitValue)
        {
            saveData.Energy = saveData.EnergyLimitValue;

            long nowTicks = DateTime.Now.Ticks;

            saveData.EnergyLessPointTime = 0;
            saveData.EnergyRecoverFullTime = nowTicks;
            saveData.EnergyOffLineTime = nowTicks;
            SlimeEnergyRecoverTimeSpan = new TimeSpan(0);
        }
        else
        {
            saveData.Energy += recoverEnergy;
        }

    }

    /// <summary>
    /// Formats the energy countdown as minutes and seconds, for example 3 minutes 7 seconds gives
    /// "03 : 07"; a zero span gives an empty string.
    /// </summary>
    public string funcGetRecoverEnergyTimerString()
    {
        if (SlimeEnergyRecoverTimeSpan.Ticks == 0)
            return string.Empty;

        // Minutes is only the minutes component of the span, so hours are not included.
        int TotalMinute = SlimeEnergyRecoverTimeSpan.Minutes;
        string str = TotalMinute.ToString("00") + " : " + (SlimeEnergyRecoverTimeSpan.Seconds).ToString("00");

        return str;
    }

    /// <summary>
    /// Returns the fraction of the current slime level already earned, the value AddSlimeExp keeps.
    /// </summary>
    public float funcGetExpLineFloat()
    {
        return saveData.LevelPercent;
    }

    /// <summary>
    /// The UI3DCamera is switched on first because the position conversion below and the displayed
    /// slime both use it.
    /// </summary>
    public GameObject funcShowTheSlime(Transform SlimePosObj)
    {
        //開啟對應的3D相機
        toolToggle3DCamera((int)EnumState.enumCamera3D.UI3DCamera);

        //資料庫抓出史萊姆轉換成3D真實座標位置在轉換到UI2D座標       
        Vector3 SlimePos = Inst.UIPosTransWorldPos(SlimePosObj.transform.localPosition, Inst.toolGet3DCamera(EnumState.enumCamera3D.UI3DCamera).GetComponent<Camera>());

        // The slime model is built from the saved slime type and placed at the converted world
        // point on the 3D3 layer.
        GameObject Obj = toolGetSlimeFromData();
        Obj.transform.position = SlimePos;
        NGUITools.SetLayer(Obj, CAMERA_LAYER_3D3);

        return Obj;
    }

    //***************   MusicSetting Function     ***************
    public void funcSetMusicIcon(ref UISprite MusicSprite, ref UISprite AudioSprite)
    {
        // Sprite names follow the saved music and sound flags.
        if (GameMain.saveData.MusicState) MusicSprite.spriteName = MUSIC_NORMAL_ICON_STR;
        else MusicSprite.spriteName = MUSIC_GARY_ICON_STR;

        if (GameMain.saveData.AudioState) AudioSprite.spriteName = AUDIO_NORMAL_ICON_STR;
        else AudioSprite.spriteName = AUDIO_GARY_ICON_STR;
    }
    #endregion

    /// <summary>
    /// Replaces the static save record; Awake calls it before any code reads saveData.
    /// </summary>
    public void LoadData()
    {
        saveData = SaveLoadData.LoadData();
    }

    /// <summary>
    /// Change Scene by SceneManager
    /// </summary>
    /// <param name="sceneName"></param>
    public void ChangeScene(string sceneName, EventDelegate.Callback evt = null)
    {
        // A plain callback is wrapped in an NGUI EventDelegate that LoadLevel executes once
        // loading ends.
        if (evt != null)
        {
            EventDelegate SonLoadEvt = new EventDelegate(evt);
            StartCoroutine(LoadLevel(sceneName, SonLoadEvt));
        }
        else
            StartCoroutine(LoadLevel(sceneName));
    }

    /// <summary>
    /// FirstSence loads synchronously, while any other name waits on the battle scene operation
    /// held by CacheSceneManager, whatever the requested name.
    /// </summary>
    IEnumerator LoadLevel(string sceneName, EventDelegate evnDelegate = null)
    {
        // In the FirstSence branch async keeps its previous value, so the yield below waits on
        // that operation or, when it is null, one frame.
        if (sceneName == "FirstSence")
            SceneManager.LoadScene(sceneName);
        else
            async = CacheSceneManager.Inst.getBattleScene();

        // The callback fires only after the yield returns.
        yield return async;

        if (evnDelegate != null)
        {
            evnDelegate.Execute();
        }
    }

    /// <summary>
    /// check ui is active
    /// </summary>
    /// <param name="member"></param>
    public void DestroyUI(UIMember member)
    {
        // Only the login panel can be destroyed here; any other member is ignored.
        switch (member)
        {
            case UIMember.UI001_Login:
                Destroy(_UI001_Login);
                break;
            default:
                break;
        }
    }

    #region LoadAB
    /// <summary>
    /// Loads a prefab by folder and name and instantiates it; when loading or instantiation fails
    /// it logs and returns a new empty GameObject, so callers never get null.
    /// </summary>
    public GameObject GetModel(String Path, String ModelName)
    {
        UnityEngine.Object model = CommonFunction.LoadGameObject(Path, ModelName);
        if (model != null)
        {
            GameObject Model = Instantiate(model) as GameObject;
            if (Model != null)
                return Model;
            else
                Debug.Log("Instantiate 時出錯 " + Path + " ModelName : " + ModelName);
        }
        else
            Debug.Log("模型路徑有錯 Path : " + Path + " , ModelName : " + ModelName);

        // The empty fallback is a new object in the scene, so calls such as GetComponentInChildren
        // on it find nothing.
        return new GameObject();
    }

    //Use 3DCamera binary to control it
    //111111110 || *100 || *111
    public void toolToggle3DCamera(int ToggleState)
    {
        // Bit i of ToggleState decides whether camera i is active: 0 turns all five off, 3 turns
        // on the first two, 16 only the fifth.
        for (int i = 0; i < Camera3Dcollection.Count; i++)
        {
            if ((ToggleState & (int)Math.Pow(2, i)) == 0)
                Camera3Dcollection[i].gameObject.SetActive(false);
            else
                Camera3Dcollection[i].gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Enum overload: the enum value is used directly as the bit mask.
    /// </summary>
    public void toolToggle3DCamera(EnumState.enumCamera3D ToggleState) { toolToggle3DCamera((int)ToggleState); }

    public Camera toolGet3DCamera(EnumState.enumCamera3D targetCamera)
    {
        // Maps a single-bit enum value to its list index by log2: value 4 gives index 2 and value
        // 16 gives index 4; the value must be a power of two within the list.
        return Camera3Dcollection[(int)(Math.Log((int)targetCamera, 2))];
    }

    /// <summary>
    /// Builds the slime model from the saved type: type 13 uses a different base model, types 2 to
    /// 8 pick a material variant and particle, and types 10 and 11 pick a larger scale.
    /// </summary>
    public GameObject toolGetSlimeFromData()
    {
        GameObject slimeModel;
        Material material = null;
        FXMotion FX = null;

        string texturePath = "Models/Slime";

        // Any type other than 13 uses the standard base model.
        if (saveData.SlimeType == 13)
            slimeModel = Inst.GetModel(MONSTER_MODEL_PATH, "monster_999");
        else
        {
            slimeModel = Inst.GetModel(MONSTER_MODEL_PATH, "monster_000");
        }

        // Each branch loads its material and particle; types 2 and 3 share the same particle, and
        // types without a branch use the default material with no particle.
        if (saveData.SlimeType == 2)
        {
            material = CommonFunction.LoadMaterialAsset(texturePath + "/monster_000_1");

            //沙漠
            FX = ParticlePool.Inst.LoadParticle((ushort)EnumState.FX2DType.slimeDrsert);
        }
        else if (saveData.SlimeType == 3)
        {
            material = CommonFunction.LoadMaterialAsset(texturePath + "/monster_000_2");

            //沙漠
            FX = ParticlePool.Inst.LoadParticle((ushort)EnumState.FX2DType.slimeDrsert);
        }
        else if (saveData.SlimeType == 4)
        {
            material = CommonFunction.LoadMaterialAsset(texturePath + "/monster_000_3");

            //預設
            FX = ParticlePool.Inst.LoadParticle((ushort)EnumState.FX2DType.slimeDefault);
        }
        else if (saveData.SlimeType == 5)
        {
            material = CommonFunction.LoadMaterialAsset(texturePath + "/monster_000_4");

            //天空
            FX = ParticlePool.Inst.LoadParticle((ushort)EnumState.FX2DType.slimeSKY);
        }
        else if (saveData.SlimeType == 6)
        {
            material = CommonFunction.LoadMaterialAsset(texturePath + "/monster_000_5");

            //冰雪
            FX = ParticlePool.Inst.LoadParticle((ushort)EnumState.FX2DType.slimeIce);
        }
        else if (saveData.SlimeType == 7)
        {
            material = CommonFunction.LoadMaterialAsset(texturePath + "/monster_000_6");

            //火山
            FX = ParticlePool.Inst.LoadParticle((ushort)EnumState.FX2DType.slimeVulcan);
        }
        else if (saveData.SlimeType == 8)
        {
            material = CommonFunction.LoadMaterialAsset(texturePath + "/monster_000_7");

            //神話
            FX = ParticlePool.Inst.LoadParticle((ushort)EnumState.FX2DType.slimeMuseum);
        }
        else
        {
            //普通的
            material = CommonFunction.LoadMaterialAsset(texturePath + "/monster_000_0");
        }

        // Every material slot of every skinned renderer is replaced with the one chosen material,
        // keeping each renderer's slot count.
        SkinnedMeshRenderer[] smr = slimeModel.GetComponentsInChildren<SkinnedMeshRenderer>();
        for (int i = 0; i < smr.Length; i++)
        {
            // The renderer's materials array is read for its length only; a new array of the same
            // size is assigned.
            List<Material> temp = new List<Material>();
            for (int j = 0; j < smr[i].materials.Length; ++j)
            {
                temp.Add(material);
            }

            smr[i].materials = temp.ToArray();
        }

        //特效判斷
        if (FX != null)
        {
            Transform tf = null;
            // The particle is attached to the model's buff_3 child and centred on it.
            tf = slimeModel.transform.Find("buff_3");

            if (tf != null)
                FX.transform.position = tf.position;

            // Parenting then zeroing the local position moves the effect onto buff_3 and makes it
            // follow the model.
            FX.transform.parent = tf.transform;
            FX.transform.localPosition = Vector3.zero;
            FX.gameObject.SetActive(true);
        }

        //依照TP值 決定要加載幾級大模型

        if(saveData.SlimeType == 10)
        {
            // Types 10 and 11 get scales 2 and 2.5, every other type 1.5; because this check is
            // separate from the material branches, types 10 and 11 use the default material.
            slimeModel.transform.localScale = new Vector3(2f, 2f, 2f);
        }
        else  if (saveData.SlimeType == 11)
        {
            slimeModel.transform.localScale = new Vector3(2.5f, 2.5f, 2.5f);
        }
        else
        {
            slimeModel.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
        }

        return slimeModel;
    }

    #region Tool
    /// <summary>
    /// 刪除父物件底下所有的子代
    /// </summary>
    /// <param name="Parent"></param>
    public void toolDestoryAllChild(Transform Parent)
    {
        // Destroy takes effect at end of frame, so childCount does not change during the loop and
        // every child is reached by index.
        if (Parent != null)
        {
            // Children are only scheduled for destruction and still exist until the frame ends.
            for (int i = 0; i < Parent.childCount; ++i)
            {
                Destroy(Parent.transform.GetChild(i).gameObject);
            }
        }
    }

    /// <summary>
    /// 刪除Tranform collectiion
    /// </summary>
    /// <param name="ListTrans"></param>
    public void toolDestoryAllListTransform(List<Transform> ListTrans)
    {
        // Every listed transform's GameObject is scheduled for destruction; the list itself is not
        // cleared.
        for (int i = 0; i < ListTrans.Count; ++i)
        {
            Destroy(ListTrans[i].gameObject);
        }
    }

    /// <summary>
    /// 把子物件放入父物件
    /// </summary>
    /// <param name="parent"></param>
    /// <param name="child"></param>
    public void toolSetChild(GameObject parent, GameObject child)
    {
        // Nothing happens unless both objects are non-null; the child gets the parent's identity
        // transform and layer.
        if (parent != null && child != null)
        {
            Transform trans = child.transform;

            trans.parent = parent.transform;
            trans.localPosition = Vector3.zero;
            trans.localRotation = Quaternion.identity;
            trans.localScale = Vector3.one;
            // Only the child's own layer is changed; its descendants keep theirs.
            child.layer = parent.layer;
        }
    }

    #region 檢查UI狀態
    /// <summary>
    /// True when the transform exists and its own active flag equals state; a null transform gives
    /// false.
    /// </summary>
    public bool toolCheckUIState<T>(T UI, bool state) where T : Transform
    {
        //檢查UI是否為null，然後state為是否只有開啟時回傳
        if (UI != null && UI.gameObject.activeSelf == state) return true;

        return false;
    }

    /// <summary>
    /// True only when every element is non-null and matches state; an empty list gives true.
    /// </summary>
    public bool toolCheckUIState<T>(List<T> UIs, bool state) where T : Transform
    {
        //檢查UI是否為null，然後state為是否只有開啟時回傳
        for (int i = 0; i < UIs.Count; i++)
        {
            if (UIs[i] == null || UIs[i].gameObject.activeSelf != state)
                return false;
        }
        return true;
    }
    #endregion

    //將Component複製到另外一個物件上面
    public T CopyComponent<T>(T original, GameObject destination) where T : Component
    {
        // The runtime type is used so that a subclass component is copied as that subclass.
        System.Type type = original.GetType();
        Component copy = destination.AddComponent(type);
        // GetFields() with no flags returns public fields only, so private fields and properties
        // on the new component keep their defaults.
        System.Reflection.FieldInfo[] fields = type.GetFields();
        foreach (System.Reflection.FieldInfo field in fields)
        {
            // Values are copied field by field with reflection; a reference field ends up pointing
            // at the same object as the original.
            field.SetValue(copy, field.GetValue(original));
        }
        return copy as T;
    }

    #endregion

    #endregion
}
