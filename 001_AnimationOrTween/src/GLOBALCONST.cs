/*
 * Central store of shared values: numeric fractions, the UI layer and reference size, remote and
 * local path fragments, file extensions and data table file names, plus two helpers that configure
 * screen orientation. Most values are compile-time constants, which C# copies into every caller,
 * so changing one means rebuilding every assembly that uses it. The data root paths and the model
 * paths are static fields set at run time instead. The DataTableFileName strings are what
 * EnumClassValue.GetEnumDataTables switches on to pick a table enum.
 */
using System.IO;

public static class GLOBALCONST
{
    public const int IP_VERSION_NUM = 13;

    public const float VALUE_TENTHOUSANDTH = 0.0001f; // 萬分之一
    public const float VALUE_THOUSANDTH = 0.001f;    // 千分之一
    public const float VALUE_HUNDREDTH = 0.01f;    // 百分之一
    public const float VALUE_TENTH = 0.1f;     // 十分之一

    public const int UI_LAYER = 9;    //設定UI圖層
    public const int UI_DEFAULT_HEIGHT = 1240;
    public const int UI_DEFAULT_WIDTH = 960;

    /// <summary>
    /// A float constant written as the integer 5, so it reads as 5f.
    /// </summary>
    public const float CONN_WAIT_SECOND = 5; //連線等待5秒內

    public const int LANG_JP = 0;
    public const int LANG_EN = 1;
    #region 網址

    public const string TEST_HOST = @"http://203.0.113.10/chess/"; //測試用雲端檔案網址
    public const string FILE_HOST_LIST_PATH = @"http://203.0.113.10/chess/filehostlist.xml";  //雲端檔案列表

    public const string FILE_UPDATEINFO_PATH = @"http://203.0.113.10/chess/update_info.xml";
    #region 公用	

    public const string ASSETBUNDLE_PATH = @"http://203.0.113.10/chess/Resources/AssetBundles/MainAsset/"; // 網站伺服器目錄

    /// <summary>
    /// 雲端檔案檔名
    /// </summary>
    public const string FILENAME_XML_FILESERVERLIST = "filehostlist";

    public const string FILENAME_XML_UPDATEINFO = "update_info";

    public const string FILENAME_XML_MOVIEFILE = "moviefile";

    public const string WEAPON_ATLAS = "Atlas/weapon/WP_";
    public const string MAP_ATLAS = "Atlas/Dungeons/";

    #endregion 公用 
    #endregion 網址

    #region 檔名 副檔名

    public const string EXT_ASSETBUNDLE = ".unity3d";
    public const string EXT_JSON = ".json";
    public const string EXT_BYTES = ".bytes";
    public const string EXT_ASSET = ".asset";
    public const string EXT_XML = ".xml";

    #endregion

    #region 本機路徑

    public const string PROTOCOL_FILE = @"file:///";

    public const string DIR_ASSETS = "Assets/";
    public const string DIR_RESOURCES = "Resources/";
    public const string DIR_ASSETBUNDLE = "assetbundles/";
    public const string DIR_ASSETBUNDLE_JSON = "assetbundles/JSON/";
    public const string DIR_XML = "xml/";
    public const string DIR_JSON = "json/";

    public const string DIR_ASSETBUNDLE_GAMEDATA = "assetbundles/Scene/";
    public const string DIR_ASSETBUNDLE_UI = "assetbundles/ui/";
    public const string DIR_ASSETBUNDLE_AVATAR = "assetbundles/Avatar/";

    public const string DIR_RESOURCES_NGUI = "NGUI/";
    /// <summary>
    /// Built from DIR_RESOURCES_NGUI at compile time, giving "NGUI/_Atlas/" and, on the next line,
    /// "NGUI/_Font/"; renaming the base folder moves both.
    /// </summary>
    public const string DIR_RESOURCES_NGUI_ATLAS = DIR_RESOURCES_NGUI + "_Atlas/";
    public const string DIR_RESOURCES_NGUI_FONT = DIR_RESOURCES_NGUI + "_Font/";

    public const string DIR_EDITOR_OUTPUT = "FenranorOutput/";
    /// <summary>
    /// Gives "FenranorOutput/assetbundles/" by the same compile-time concatenation.
    /// </summary>
    public const string DIR_EDITOR_ASSETBUNDLE_OUTPUT = DIR_EDITOR_OUTPUT + "assetbundles/";

    public const string DIR_RESOURCES_PARTICLE = "Particle/";

    /// <summary>
    /// static readonly rather than const because Application.dataPath is only known at run time;
    /// AltDirectorySeparatorChar is '/', so DIR_DATA_JSON always ends in "/JSON/".
    /// </summary>
    public static readonly string DIR_DATA_ROOT = UnityEngine.Application.dataPath + Path.AltDirectorySeparatorChar;
    public static readonly string DIR_DATA_JSON = DIR_DATA_ROOT + "JSON/";

    #endregion

    #region 表名

    /// <summary>
    /// All names here are lower case and are matched exactly by GetEnumDataTables; CAMPMAPDATA has
    /// no case there and maps to EnumDataTables.None.
    /// </summary>
    public static class DataTableFileName
    {
        public const string NPCDATA = "npc";
        public const string ITEMDATA = "item";
        public const string STRINGDATA = "string";
        public const string SKILLDATA = "skills";
        public const string EFFECTSDATA = "effects";
        public const string DISPLAYDATA = "display";
        public const string WORLDMAPDATA = "worldmap";
        public const string STAGEDATA = "stage";
        public const string CAMPDATA = "camp";
        public const string CAMPMAPDATA = "cmapmap";
        public const string DIALOGUEDATA = "dialogue";
        public const string CHANCEDATA = "chance";
        public const string STOREDATA = "store";
        public const string MAPDATA = "map";
        public const string TILEDATA = "tile";
        public const string MONSTERDATA = "monster";
        public const string MISSIONDATA = "mission";
        public const string TALENTDATA = "talent";
        public const string SECRETSTOREDATA = "secretstore";
        public const string URGENTMISSIONDATA = "urgentmission";
    }

    #endregion

    #region 關卡SceneID

    public static class SceneID
    {
        public const int Empty = 1;
    }
    #endregion

    #region 模型根骨架路徑

    /// <summary>
    /// A plain static field, not const or readonly, so any code can reassign it and later readers
    /// see the new value; the character part paths below behave the same way.
    /// </summary>
    public static string MODELBASEARMATURE_PATH = "Models/Player/";

    /// <summary>
    /// Setting LandscapeLeft before AutoRotation turns the screen to landscape at once, then lets
    /// it follow the device among the orientations enabled below, which are the two landscape sides
    /// only.
    /// </summary>
    public static void SetDefaultOrientenSetting()
    {
        UnityEngine.Screen.orientation = UnityEngine.ScreenOrientation.LandscapeLeft;
        UnityEngine.Screen.orientation = UnityEngine.ScreenOrientation.AutoRotation;
        UnityEngine.Screen.autorotateToLandscapeLeft = true;
        UnityEngine.Screen.autorotateToLandscapeRight = true;
        UnityEngine.Screen.autorotateToPortrait = false;
        UnityEngine.Screen.autorotateToPortraitUpsideDown = false;
    }

    /// <summary>
    /// Runs the same sequence as SetDefaultOrientenSetting but enables all four orientations, so
    /// portrait is allowed too.
    /// </summary>
    public static void SetFullAutoRotateOrientenSetting()
    {
        UnityEngine.Screen.orientation = UnityEngine.ScreenOrientation.LandscapeLeft;
        UnityEngine.Screen.orientation = UnityEngine.ScreenOrientation.AutoRotation;
        UnityEngine.Screen.autorotateToLandscapeLeft = true;
        UnityEngine.Screen.autorotateToLandscapeRight = true;
        UnityEngine.Screen.autorotateToPortrait = true;
        UnityEngine.Screen.autorotateToPortraitUpsideDown = true;
    }
    #endregion
    #region 角色配件路徑(頭髮、衣服、武器)
    public static string CHARACTER_HAIR_PATH = "Models/Hair/";
    public static string CHARACTER_WEAPONS_PATH = "Models/Weapons/";
    public static string CHARACTER_CLOTH_PATH = "Models/Cloth/";
    public static string CHARACTER_PANTS_PATH = "Models/Pants/";

    #endregion


}
