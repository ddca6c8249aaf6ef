/*
 * Holds every game data table as a static dictionary keyed by uint, and keeps a per-table load
 * state in the DataState array of a lazily created singleton. A loader passes each table's JSON
 * text to LoadIntoTable, which builds a new dictionary for that table through the generic LoadData
 * helper and marks the table HaveLoad. SetFileState and LoadTableError write other states, and
 * RestUnloadTable, AllLoaded and GetLoadingProgress read them back. Static getters look rows up
 * through GetData, which hands back a new default object instead of null when an ID is absent. The
 * monster pickers narrow the monster table one attribute at a time and fall back to the wider list
 * when a filter leaves nothing.
 */
using UnityEngine;

using System;
using System.Collections.Generic;
using System.Reflection;
using System.Linq;
using System.Text;


/// <summary>
/// The table dictionaries are static and shared by every instance, while DataState belongs to the
/// instance, so any instance's LoadIntoTable feeds the static getters but only updates its own load
/// states.
/// </summary>
public class DataTableManager
{
    /// <summary>
    /// One slot per EnumDataTables value, indexed by casting the enum to int. An enum value outside
    /// 0..Length-1 throws IndexOutOfRangeException in the setters.
    /// </summary>
    public ReadDataState[] DataState;
    private static DataTableManager _instance;
    public static DataTableManager Instance
    {
        get
        {
            if (_instance == null)
                _instance = new DataTableManager();
            return _instance;
        }
    }
    /// <summary>
    /// The array length equals the number of enum values. Slot 0 is set to Unload explicitly, and
    /// every other slot starts at the enum's zero value until a setter changes it.
    /// </summary>
    public DataTableManager()
    {
        var length = Enum.GetValues(typeof(EnumDataTables)).Length;
        DataState = new ReadDataState[length];
        DataState[0] = ReadDataState.Unload;
    }

    ~DataTableManager()
    {
    }

    #region 計算系統
    /// <summary>
    /// Counts slots from index 1 upward whose state is Loading or Unload, so slot 0 is never
    /// counted and ReadError counts as finished. Example: states [Unload, HaveLoad, Loading,
    /// ReadError] give 1, because only index 2 is still Loading.
    /// </summary>
    public int RestUnloadTable
    {
        get
        {
            var number = 0;
            for (var i = 1; i < DataState.Length; ++i)
            {
                var state = DataState[i];
                if (state != ReadDataState.Loading && state != ReadDataState.Unload)
                    continue;
                number += 1;
            }
            return number;
        }
    }
    /// <summary>
    /// Uses the same test as RestUnloadTable and stops at the first Loading or Unload slot after
    /// index 0. An array of length 1 therefore reports true.
    /// </summary>
    public bool AllLoaded
    {
        get
        {
            for (var i = 1; i < DataState.Length; ++i)
            {
                var state = DataState[i];
                if (state != ReadDataState.Loading && state != ReadDataState.Unload)
                    continue;
                return false;
            }
            return true;
        }
    }
    #endregion

    /// <summary>
    /// Prints only a fixed header and footer line and no table state or contents.
    /// </summary>
    public override string ToString()
    {
        var info = new StringBuilder();
        info.Append("DataTableManager:\n");
        info.Append("End Of DataTableManager\n");
        return info.ToString();
    }

    public void LoadAllTable()
    {
    }

    #region set data state
    public void LoadTableError(EnumDataTables tableKind, WWWErrorType error)
    {
        // ReadError is not Loading or Unload, so a failed table counts as done for AllLoaded and
        // RestUnloadTable.
        DataState[(int)tableKind] = ReadDataState.ReadError;
    }

    public void SetFileState(EnumDataTables tableKind, ReadDataState state)
    {
        DataState[(int)tableKind] = state;
    }

    /// <summary>
    /// Each slot, including slot 0, is worth 1/Length, and only Loading slots are subtracted, so
    /// Unload and ReadError both count as complete here. Example: 4 slots with one Loading give 1 -
    /// 0.25 = 0.75.
    /// </summary>
    public float GetLoadingProgress()
    {
        if (DataState.Length > 0)
        {
            var unit = 1f / DataState.Length;
            float total = 1f;
            foreach (ReadDataState state in DataState)
            {
                if (state == ReadDataState.Loading)
                    total -= unit;
            }
            return total;
        }
        return 1f;
    }
    #endregion


    #region load data
    /// <summary>
    /// Keys rows by a public field of Content found through reflection. It returns null for an
    /// empty string, and an empty dictionary when the field is missing or its type is not exactly
    /// Key. When a key appears more than once, the first row wins.
    /// </summary>
    static Dictionary<Key, Content> LoadData<Key, Content>(string keyFieldName, string jsonString) where Content : class, new()
    {
        Dictionary<Key, Content> dic = new Dictionary<Key, Content>();
        // Typed as object so it can be passed by ref to DeserializeObject. The foreach then casts
        // it back with as.
        object list = new List<Content>();
        if (jsonString == string.Empty)
        {
            CommonFunction.DebugError(" json String is empty");
            return null;
        }

        FieldInfo info = typeof(Content).GetField(keyFieldName);
        if (info == null)
        {
            CommonFunction.DebugError("指定的KeyField不存在");
            return dic;
        }
        if (info.FieldType != typeof(Key))
        {
            CommonFunction.DebugError("指定的KeyField type跟KeyType不同");
            return dic;
        }
        DataUtility.DeserializeObject<Content>(jsonString, ref list);
        foreach (Content content in list as List<Content>)
        {
            Key key = (Key)info.GetValue(content);
            if (!dic.ContainsKey(key))
                dic.Add(key, content);
        }
        return dic;
    }

    /// <summary>
    /// Adds rows to the caller's dictionary without clearing it first, keyed by each row's
    /// GetDictionaryKey. Duplicate keys keep the first row. An empty string replaces the dictionary
    /// with a new empty one.
    /// </summary>
    static void LoadData<Content>(ref Dictionary<uint, Content> dictnary, string jsonString) where Content : class, DataIDInterFace, new()
    {
        object list = new List<Content>();
        if (jsonString == string.Empty)
        {
            CommonFunction.DebugError(" json String is empty");
            dictnary = new Dictionary<uint, Content>();
            return;
        }

        // Deserialisation runs only when the string is not empty.
        DataUtility.DeserializeObject<Content>(jsonString, ref list);
        foreach (Content content in list as List<Content>)
        {
            var key = content.GetDictionaryKey();
            if (!dictnary.ContainsKey(key))
            {
                dictnary.Add(key, content);
            }
        }
    }

    /// <summary>
    /// The as cast yields null if DeserializeObject leaves something other than a List&lt;T&gt; in
    /// the reference.
    /// </summary>
    static List<T> DeserializeJsonString<T>(string jsonString)
        where T : class, new()
    {
        object list = new List<T>();
        DataUtility.DeserializeObject<T>(jsonString, ref list);
        return list as List<T>;
    }

    #region data variable
    /// <summary>
    /// The tables start empty, so getters called before loading return default objects instead of
    /// throwing.
    /// </summary>
    static Dictionary<uint, NPCData> _npcDatas = new Dictionary<uint, NPCData>();
    static Dictionary<uint, ItemData> _itemDatas = new Dictionary<uint, ItemData>();
    static Dictionary<uint, StringTableData> _stringDatas = new Dictionary<uint, StringTableData>();
    static Dictionary<uint, SkillData> _skillDatas = new Dictionary<uint, SkillData>();
    static Dictionary<uint, EffectsData> _effectsDatas = new Dictionary<uint, EffectsData>();
    static Dictionary<uint, DisplayData> _displayDatas = new Dictionary<uint, DisplayData>();
    static Dictionary<uint, WorldMapData> _worldmapData = new Dictionary<uint, WorldMapData>();
    static Dictionary<uint, StageData> _stageData = new Dictionary<uint, StageData>();
    static Dictionary<uint, CampData> _campData = new Dictionary<uint, CampData>();
    static Dictionary<uint, CampMapData> _campMapData = new Dictionary<uint, CampMapData>();
    static Dictionary<uint, DialogueData> _dialogueData = new Dictionary<uint, DialogueData>();
    static Dictionary<uint, MissionData> _missionData = new Dictionary<uint, MissionData>();
    static Dictionary<uint, ChanceData> _chanceData = new Dictionary<uint, ChanceData>();
    static Dictionary<uint, StoreData> _storeData = new Dictionary<uint, StoreData>();
    static Dictionary<uint, MapData> _mapData = new Dictionary<uint, MapData>();
    static Dictionary<uint, TileData> _TileData = new Dictionary<uint, TileData>();
    static Dictionary<uint, MonsterData> _MonsterData = new Dictionary<uint, MonsterData>();
    static Dictionary<uint, TalentData> _TalentData = new Dictionary<uint, TalentData>();
    static Dictionary<uint, SecretstoreData> _SecretstoreData = new Dictionary<uint, SecretstoreData>();
    static Dictionary<uint, UrgentMissionData> _UrgentMissionData = new Dictionary<uint, UrgentMissionData>();

    #endregion

    /// <summary>
    /// Each case assigns a new dictionary before loading, so rows from an earlier load of the same
    /// table do not carry over. Callers that kept the old dictionary, for example through
    /// GetAllMonsterData, keep seeing the old rows.
    /// </summary>
    public void LoadIntoTable(EnumDataTables tableKind, string content)
    {
        switch (tableKind)
        {
            case EnumDataTables.NPCData:
                _npcDatas = new Dictionary<uint, NPCData>();
                LoadData<NPCData>(ref _npcDatas, content);
                break;
            case EnumDataTables.ItemData:
                _itemDatas = new Dictionary<uint, ItemData>();
                LoadData<ItemData>(ref _itemDatas, content);
                break;
            case EnumDataTables.StringData:
                _stringDatas = new Dictionary<uint, StringTableData>();
                LoadData<StringTableData>(ref _stringDatas, content);
                // Runs after the string rows are in place so the escape conversion covers this
                // load's text.
                ReplaceNewlineSymble();
                break;
            case EnumDataTables.SkillData:
                _skillDatas = new Dictionary<uint, SkillData>();
                LoadData<SkillData>(ref _skillDatas, content);
                break;
            case EnumDataTables.EffectsData:
                _effectsDatas = new Dictionary<uint, EffectsData>();
                LoadData<EffectsData>(ref _effectsDatas, content);
                break;
            case EnumDataTables.DisplayData:
                _displayDatas = new Dictionary<uint, DisplayData>();
                LoadData<DisplayData>(ref _displayDatas, content);
                break;
            case EnumDataTables.WorldMapData:
                _worldmapData = new Dictionary<uint, WorldMapData>();
                LoadData<WorldMapData>(ref _worldmapData, content);
                break;
            case EnumDataTables.StageData:
                _stageData = new Dictionary<uint, StageData>();
                LoadData<StageData>(ref _stageData, content);
                break;
            case EnumDataTables.CampData:
                _campData = new Dictionary<uint, CampData>();
                LoadData<CampData>(ref _campData, content);
                break;
            case EnumDataTables.UrgentMissionData:
                _UrgentMissionData = new Dictionary<uint, UrgentMissionData>();
                LoadData<UrgentMissionData>(ref _UrgentMissionData, content);
                break;
            case EnumDataTables.CampMapData:
                _campMapData = new Dictionary<uint, CampMapData>();
                LoadData<CampMapData>(ref _campMapData, content);
                break;
            case EnumDataTables.DialogueData:
                _dialogueData = new Dictionary<uint, DialogueData>();
                LoadData<DialogueData>(ref _dialogueData, content);
                break;
            case EnumDataTables.MissionData:
                _missionData = new Dictionary<uint, MissionData>();
                LoadData<MissionData>(ref _missionData, content);
                break;
            case EnumDataTables.ChanceData:
                _chanceData = new Dictionary<uint, ChanceData>();
                LoadData<ChanceData>(ref _chanceData, content);
                break;
            case EnumDataTables.StoreData:
                _storeData = new Dictionary<uint, StoreData>();
                LoadData<StoreData>(ref _storeData, content);
                break;
            case EnumDataTables.TalentData:
                _TalentData = new Dictionary<uint, TalentData>();
                LoadData<TalentData>(ref _TalentData, content);
                break;
            case EnumDataTables.SecretStoreData:
                _SecretstoreData = new Dictionary<uint, SecretstoreData>();
                LoadData<SecretstoreData>(ref _SecretstoreData, content);
                break;
            case EnumDataTables.MapData:
                _mapData = new Dictionary<uint, MapData>();
                LoadData<MapData>(ref _mapData, content);
                break;
            case EnumDataTables.TileData:
                _TileData = new Dictionary<uint, TileData>();
                LoadData<TileData>(ref _TileData, content);
                break;
            case EnumDataTables.MonsterData:
                _MonsterData = new Dictionary<uint, MonsterData>();
                LoadData<MonsterData>(ref _MonsterData, content);
                break;
            default:
                CommonFunction.DebugMsgFormat(" Table 類型({0})尚未讀取", tableKind);
                break;
        }
        // The state is set for every kind, including the default branch that loads nothing, so an
        // unhandled table still reads as HaveLoad.
        DataState[(int)tableKind] = ReadDataState.HaveLoad;
    }
    #endregion

    // 字串中的 "\n" 從 確定是換行 清除 \
    void ReplaceNewlineSymble()
    {
        // Rewrites each Content array in place, turning the two characters backslash and n into a
        // real newline. Example: a stored "A\\nB" becomes "A", a line break, then "B". Null or
        // empty entries are skipped.
        if (_stringDatas != null)
        {
            foreach (StringTableData data in _stringDatas.Values)
            {
                for (int i = 0; i < data.Content.Length; ++i)
                {
                    if (!string.IsNullOrEmpty(data.Content[i]))
                        data.Content[i] = data.Content[i].Replace("\\n", "\n");
                }
            }
        }
    }
    #region get some info from data
    /// <summary>
    /// NPC 資料
    /// </summary>
    /// <param name="ID"></param>
    /// <returns></returns>
    public static NPCData GetNPCData(uint ID)
    {
        // Like the other single-table getters, returns a new NPCData rather than null for an
        // unknown ID, so callers cannot detect a miss by a null check.
        return GetData<NPCData>(_npcDatas, ID);
    }
    /// <summary>
    /// 道具資料
    /// </summary>
    /// <param name="ID"></param>
    /// <returns></returns>
    public static ItemData GetItemData(uint ID)
    {
        return GetData<ItemData>(_itemDatas, ID);
    }

    public static SkillData GetSkillData(uint ID)
    {
        return GetData<SkillData>(_skillDatas, ID);
    }

    public static EffectsData GetEffectsData(uint ID)
    {
        return GetData<EffectsData>(_effectsDatas, ID);
    }
    /// <summary>
    /// 顯像資料
    /// </summary>
    /// <param name="ID"></param>
    /// <returns></returns>
    public static DisplayData GetDisplayData(uint ID)
    {
        return GetData<DisplayData>(_displayDatas, ID);
    }
    /// <summary>
    /// 美術配置資料 角色 出現與否 位置 動畫資訊
    /// </summary>
    /// <param name="ID"></param>
    /// <returns></returns>
    public static StageData GetStageData(uint ID)
    {
        return GetData<StageData>(_stageData, ID);
    }
    /// <summary>
    /// 營地資訊
    /// </summary>
    /// <param name="ID"></param>
    /// <returns></returns>
    public static CampData GetCampData(uint ID)
    {
        return GetData<CampData>(_campData, ID);
    }
    /// <summary>
    /// 營地地圖資訊
    /// </summary>
    /// <param name="ID"></param>
    /// <returns></returns>
    public static CampMapData GetCampMapData(uint ID)
    {
        return GetData<CampMapData>(_campMapData, ID);
    }
    public static MonsterData GetMonsterData(uint ID)
    {
        return GetData<MonsterData>(_MonsterData, ID);
    }
    /// <summary>
    /// 取得任務內容
    /// </summary>
    /// <param name="ID"></param>
    /// <returns></returns>
    public static MissionData GetMissionData(uint ID)
    {
        return GetData<MissionData>(_missionData, ID);
    }
    /// <summary>
    /// 取得任務獎勵
    /// </summary>
    /// <param name="ID"></param>
    /// <returns></returns>
    public static DialogueData GetRewardData(uint ID)
    {
        // Reads from the dialogue table, the same dictionary that GetDialogue filters by Group.
        return GetData<DialogueData>(_dialogueData, ID);
    }
    /// <summary>
    /// 取得世界地圖
    /// </summary>
    /// <param name="ID"></param>
    /// <returns></returns>
    public static WorldMapData GetWorldMapData(uint ID)
    {
        return GetData<WorldMapData>(_worldmapData, ID);
    }
    public static ChanceData GetChanceData(uint ID)
    {
        return GetData<ChanceData>(_chanceData, ID);
    }
    public static TalentData GetTalentData(uint ID)
    {
        return GetData<TalentData>(_TalentData, ID);
    }
    public static SecretstoreData GetSecretstoreData(uint ID)
    {
        return GetData<SecretstoreData>(_SecretstoreData, ID);
    }
    public static UrgentMissionData GetUrgentMissionData(uint ID)
    {
        return GetData<UrgentMissionData>(_UrgentMissionData, ID);
    }
    #endregion

    #region more get some info from data
    /// <summary>
    /// 取得對話內容
    /// </summary>
    public static List<DialogueData> GetDialogue(ushort index)
    {
        // The result follows the dictionary's enumeration order and is empty when no row has that
        // group.
        List<DialogueData> DialogueDataGroup = _dialogueData.Values.Where(x => x.Group == index).ToList();
        return DialogueDataGroup;
    }
    /// <summary>
    /// 基因建立 目前的規則
    /// </summary>
    /// <param name="Rare"></param>
    /// <param name="Attri"></param>
    /// <param name="Body"></param>
    /// <param name="MoveType"></param>
    /// <param name="Occu"></param>
    /// <param name="Race"></param>
    /// <returns></returns>
    public static MonsterData GetEatMonster(int Rare, int Attri, int Body, int MoveType, int Occu, int Race)
    {
        // Filters in the order Rare, Attribute, BodType, MoveType, Occupation, Race. When a filter
        // leaves nothing, the first entry of the previous list is returned, and a single survivor
        // is returned at once; only the final Race stage picks at random. The Rare stage has no
        // single-survivor shortcut. Example: 3 rare matches, 2 attribute matches and 0 body
        // matches return the first attribute match.
        List<MonsterData> DataByRare = new List<MonsterData>();
        List<MonsterData> DataByAttributes = new List<MonsterData>();
        List<MonsterData> DataByBodyType = new List<MonsterData>();
        List<MonsterData> DataByMoveType = new List<MonsterData>();
        List<MonsterData> DataByOccupation = new List<MonsterData>();
        List<MonsterData> DataByRace = new List<MonsterData>();
        DataByRare = _MonsterData.Values.Where(x => x.Rare == Rare).ToList();
        if (DataByRare.Count == 0)
        {
            // Returns the row stored under key 0 when no monster has the requested rarity.
            return _MonsterData[0];
        }
        DataByAttributes = DataByRare.Where(x => x.Attribute == Attri).ToList();
        if (DataByAttributes.Count == 0)
        {
            return DataByRare[0];
        }
        if (DataByAttributes.Count <= 1)
        {
            return DataByAttributes[0];
        }
        DataByBodyType = DataByAttributes.Where(x => x.BodType == Body).ToList();
        if (DataByBodyType.Count == 0)
        {
            return DataByAttributes[0];
        }
        if (DataByBodyType.Count <= 1)
        {
            return DataByBodyType[0];
        }
        DataByMoveType = DataByBodyType.Where(x => x.MoveType == MoveType).ToList();
        if (DataByMoveType.Count == 0)
        {
            return DataByBodyType[0];
        }
        if (DataByMoveType.Count <= 1)
        {
            return DataByMoveType[0];
        }
        DataByOccupation = DataByMoveType.Where(x => x.Occupation == Occu).ToList();
        if (DataByOccupation.Count == 0)
        {
            return DataByMoveType[0];
        }
        if (DataByOccupation.Count <= 1)
        {
            return DataByOccupation[0];
        }
        DataByRace = DataByOccupation.Where(x => x.Race == Race).ToList();
        if (DataByRace.Count == 0)
        {
            return DataByOccupation[0];
        }
        // Unity's int Random.Range excludes the upper bound, so the index stays within 0..Count-1.
        int random = UnityEngine.Random.Range(0, DataByRace.Count);
        return DataByRace[random];
    }
    /// <summary>
    /// 基因建立 目前的規則 固定某特定表現
    /// </summary>
    /// <param name="Body"></param>
    /// <param name="Rare"></param>
    /// <param name="Occu"></param>
    /// <returns></returns>
    public static MonsterData GetEatMonsterBodyType(int Body, int Rare, int Occu)
    {
        List<MonsterData> DataByCanEat = new List<MonsterData>();
        // Only monsters with nonzero GetFunc are candidates, and at least one must exist for the
        // fallback index. An empty body match returns the first candidate, one match returns
        // itself, and two or more go to GetRareAndOccu.
        DataByCanEat = _MonsterData.Values.Where(x => x.GetFunc != 0).ToList();     //怪物圖鑑獲取功能等於零的不會被捕捉
        List<MonsterData> DataByBodyType = new List<MonsterData>();
        DataByBodyType = DataByCanEat.Where(x => x.BodType == Body).ToList();
        if (DataByBodyType.Count == 0)
        {
            return DataByCanEat[0];
        }
        if (DataByBodyType.Count <= 1)
        {
            return DataByBodyType[0];
        }
        return GetRareAndOccu(DataByBodyType, Rare, Occu);
    }
    /// <summary>
    /// 基因建立 目前的規則 固定某特定表現
    /// </summary>
    /// <param name="Attri"></param>
    /// <param name="Rare"></param>
    /// <param name="Occu"></param>
    /// <returns></returns>
    public static MonsterData GetEatMonsterAttribute(int Attri, int Rare, int Occu)
    {
        List<MonsterData> DataByCanEat = new List<MonsterData>();
        DataByCanEat = _MonsterData.Values.Where(x => x.GetFunc != 0).ToList();     //怪物圖鑑獲取功能等於零的不會被捕捉
        List<MonsterData> DataByAttributes = new List<MonsterData>();
        // Same flow as GetEatMonsterBodyType, but the first filter is Attribute instead of
        // BodType.
        DataByAttributes = DataByCanEat.Where(x => x.Attribute == Attri).ToList();
        if (DataByAttributes.Count == 0)
        {
            return DataByCanEat[0];
        }
        if (DataByAttributes.Count <= 1)
        {
            return DataByAttributes[0];
        }
        return GetRareAndOccu(DataByAttributes, Rare, Occu);
    }
    /// <summary>
    /// 基因建立 目前的規則 固定某特定表現
    /// </summary>
    /// <param name="MoveType"></param>
    /// <param name="Attri"></param>
    /// <param name="BodyType"></param>
    /// <param name="Rare"></param>
    /// <param name="Occu"></param>
    /// <returns></returns>
    public static MonsterData GetEatMonsterMoveType(int MoveType, int Attri, int BodyType, int Rare, int Occu)
    {
        List<MonsterData> DataByCanEat = new List<MonsterData>();
        DataByCanEat = _MonsterData.Values.Where(x => x.GetFunc != 0).ToList();     //怪物圖鑑獲取功能等於零的不會被捕捉
        List<MonsterData> OriginDataByMoveType = new List<MonsterData>();
        // Filters in the order MoveType, Attribute, Rare, BodType. Unlike GetEatMonster, an empty
        // filter falls back to a random pick from the previous list rather than its first entry.
        // The emp variables only hold those random indices.
        OriginDataByMoveType = DataByCanEat.Where(x => x.MoveType == MoveType).ToList();
        int emp1 = 0, emp2 = 0, emp3 = 0, emp4 = 0;
        if (OriginDataByMoveType.Count == 0)
        {
            emp1 = UnityEngine.Random.Range(0, DataByCanEat.Count);
            return DataByCanEat[emp1];
        }
        if (OriginDataByMoveType.Count <= 1)
        {
            return OriginDataByMoveType[0];
        }
        List<MonsterData> OriginDataByAttributes = new List<MonsterData>();
        OriginDataByAttributes = OriginDataByMoveType.Where(x => x.Attribute == Attri).ToList();
        if (OriginDataByAttributes.Count == 0)
        {
            emp2 = UnityEngine.Random.Range(0, OriginDataByMoveType.Count);
            return OriginDataByMoveType[emp2];
        }
        if (OriginDataByAttributes.Count <= 1)
        {
            return OriginDataByAttributes[0];
        }
        List<MonsterData> OriginDataByRare = new List<MonsterData>();
        OriginDataByRare = OriginDataByAttributes.Where(x => x.Rare == Rare).ToList();
        if (OriginDataByRare.Count == 0)
        {
            emp3 = UnityEngine.Random.Range(0, OriginDataByAttributes.Count);
            return OriginDataByAttributes[emp3];
        }
        if (OriginDataByRare.Count <= 1)
        {
            return OriginDataByRare[0];
        }
        List<MonsterData> OriginDataByBodyType = new List<MonsterData>();
        OriginDataByBodyType = OriginDataByRare.Where(x => x.BodType == BodyType).ToList();
        if (OriginDataByBodyType.Count == 0)
        {
            emp4 = UnityEngine.Random.Range(0, OriginDataByRare.Count);
            return OriginDataByRare[emp4];
        }
        if (OriginDataByBodyType.Count <= 1)
        {
            return OriginDataByBodyType[0];
        }
        int random = UnityEngine.Random.Range(0, OriginDataByBodyType.Count);
        return OriginDataByBodyType[random];
    }
    /// <summary>
    /// Called only with two or more entries. An empty Rare match picks at random from the input,
    /// one Rare match returns itself, and an empty Occupation match picks at random from the Rare
    /// matches; otherwise it picks at random among the Occupation matches.
    /// </summary>
    static MonsterData GetRareAndOccu(List<MonsterData> OriginData, int Rare, int Occu)
    {
        List<MonsterData> DataByRare = new List<MonsterData>();
        List<MonsterData> DataByOccu = new List<MonsterData>();
        DataByRare = OriginData.Where(x => x.Rare == Rare).ToList();
        int emp1 = 0, emp2 = 0;
        if (DataByRare.Count == 0)
        {
            emp1 = UnityEngine.Random.Range(0, OriginData.Count);
            return OriginData[emp1];
        }
        if (DataByRare.Count <= 1)
        {
            return DataByRare[0];
        }
        DataByOccu = DataByRare.Where(x => x.Occupation == Occu).ToList();
        if (DataByOccu.Count == 0)
        {
            emp2 = UnityEngine.Random.Range(0, DataByRare.Count);
            return DataByRare[emp2];
        }
        int random = UnityEngine.Random.Range(0, DataByOccu.Count);
        return DataByOccu[random];
    }
    /// <summary>
    /// 依據給予的品質回傳數量
    /// </summary>
    /// <param name="Rare"></param>
    /// <param name="Amount"></param>
    /// <returns></returns>
    public static List<ItemData> GetItemFromRare(int Rare, int Amount)
    {
        List<ItemData> EatData = new List<ItemData>();
        // The pool is every item of the given rarity except IDs 50145 and 50146.
        EatData = _itemDatas.Values.Where(x => x.Rare == Rare).ToList();
        EatData = EatData.Where(x => x.ID != 50145).ToList();
        EatData = EatData.Where(x => x.ID != 50146).ToList();
        List<ItemData> TotalEatMonster = new List<ItemData>();
        // Draws with replacement, so the same item can appear several times. Amount of zero or
        // less returns an empty list. A positive Amount needs a non-empty pool, since
        // Random.Range(0, 0) returns 0 and indexing an empty list throws.
        for (int i = 0; i < Amount; i++)
        {
            TotalEatMonster.Add(EatData[UnityEngine.Random.Range(0, EatData.Count)]);
        }
        return TotalEatMonster;
    }
    /// <summary>
    /// 目前 怪物Data的總數 2016/07/25
    /// </summary>
    /// <returns></returns>
    public static Dictionary<uint, MonsterData> GetAllMonsterData()
    {
        // Returns the live dictionary, so caller edits change the table until the next load of
        // MonsterData replaces it.
        return _MonsterData;
    }
    /// <summary>
    /// 罕見商品列表總數 2016/09/02
    /// </summary>
    /// <returns></returns>
    public static int GetStoreRowCount()
    {
        return _storeData.Count;
    }
    /// <summary>
    /// 目前 緊急任務的總數 2016/09/08
    /// </summary>
    /// <returns></returns>
    public static Dictionary<uint, UrgentMissionData> GetAllUrgentMission()
    {
        // Returns the live dictionary, with the same replacement on reload as GetAllMonsterData.
        return _UrgentMissionData;
    }
    /// <summary>
    /// 目前 罕見商品出現的機率
    /// </summary>
    /// <returns></returns>
    public static List<byte> GetSecretCommodityRates()
    {
        // Rates come out in the dictionary's enumeration order, so index n matches the nth
        // SecretstoreData entry when enumerated the same way.
        List<byte> list = new List<byte>();
        foreach (var item in _SecretstoreData)
        {
            list.Add(item.Value.Rate);
        }
        return list;
    }
    /// <summary>
    /// 取得數值範圍列表
    /// </summary>
    /// <param name="localMapID"></param>
    /// <returns></returns>
    public static List<CampMapData> GetLocalMapTiles(ushort localMapID)
    {
        // Keeps rows with the given LocalMapID and sorts them by ID ascending. OrderBy is stable,
        // so rows with equal IDs keep their enumeration order.
        List<CampMapData> CampMapDataGroup = _campMapData.Values.Where(x => x.LocalMapID == localMapID).ToList();
        CampMapDataGroup = CampMapDataGroup.OrderBy(x => x.ID).ToList();
        return CampMapDataGroup;
    }
    /// <summary>
    /// 取得所有資料 2016/07/16
    /// </summary>
    /// <returns></returns>
    public static Dictionary<uint, CampMapData> GetLocalMapCampTotalData()
    {
        return _campMapData;
    }
    /// <summary>
    /// 隨機取得某星等ALLSCORE基因
    /// </summary>
    /// <param name="rare"></param>
    /// <returns></returns>
    public static SkillData GetRandomNaturalAbility(int rare)
    {
        List<SkillData> AllScore = new List<SkillData>();
        // Picks uniformly among skills of that rarity, and at least one such skill must exist for
        // the index to be valid.
        AllScore = _skillDatas.Values.Where(x => x.Rare == rare).ToList();
        return AllScore[UnityEngine.Random.Range(0, AllScore.Count)];
    }
    /// <summary>
    /// 取得同世界地圖下的Areas
    /// </summary>
    /// <param name="WorldID"></param>
    /// <returns></returns>
    public static List<StageData> GetSameAreasInWorld(ushort WorldID)
    {
        // The result follows the dictionary's enumeration order, and is empty when the world has
        // no stages.
        List<StageData> StageDataGroup = _stageData.Values.Where(x => x.WorldID == WorldID).ToList();
        return StageDataGroup;
    }
    public static int GetTotalWorldMapAmount()
    {
        return _worldmapData.Count;
    }
    /// <summary>
    /// 取得最後一個開啟的Stage
    /// </summary>
    /// <returns></returns>
    public static StageData GetLastStage()
    {
        // Tracks the largest key other than 60051. Because the comparison is strictly greater than
        // a start of 0, a key of 0 is never chosen, and null comes back when no other key exists.
        // Example: keys {60010, 60051, 60020} return the stage at 60020.
        uint LastID = 0;
        StageData LastStage = null;
        foreach (var item in _stageData)
        {
            if (item.Key > LastID && item.Key != 60051)
            {
                LastID = item.Key;
                LastStage = item.Value;
            }
        }
        return LastStage;
    }

    public static StoreData GetStoreData(uint ID)
    {
        return GetData<StoreData>(_storeData, ID);
    }

    #endregion

    public static string GetTableString(uint ID)
    {
        // GetData never returns null for a missing ID; it gives a new StringTableData, whose
        // Content is then checked for null or empty.
        StringTableData dataR = GetData<StringTableData>(_stringDatas, ID);

        int curLanauageType = GameSetting.GetLanguageSetting();

        string strContent = string.Empty;

        if (dataR.Content == null || dataR.Content.Length == 0)
        {
            strContent = string.Empty;
        }
        else
        {
            // The language index is clamped into the array. Example: language 5 with 3 entries
            // reads index 2, and a negative setting reads index 0.
            strContent = dataR.Content[Mathf.Clamp(curLanauageType, 0, dataR.Content.Length - 1)];
        }

        return strContent;
    }

    public static MapData GetMapData(uint ID)
    {
        return GetData<MapData>(_mapData, ID);
    }
    public static TileData GetTileData(uint ID)
    {
        return GetData<TileData>(_TileData, ID);
    }

    /// <summary>
    /// A null dictionary or a missing key returns a new T each time, so a caller editing the result
    /// never alters a table. T needs a parameterless constructor for this reason.
    /// </summary>
    static T GetData<T>(Dictionary<uint, T> dictnary, uint key) where T : new()
    {
        if (dictnary == null)
        {
            return new T();
        }
        T info;
        if (dictnary.TryGetValue(key, out info) == true)
        {
            return info;
        }

        return new T();
    }

}
