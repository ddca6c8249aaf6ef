/*
 * Row classes for the game's data tables, one class per table, with each field a column in the
 * order its trailing number gives. Every class implements DataIDInterFace through
 * GetDictionaryKey, which returns its ID as a uint and widens the ushort IDs of some tables.
 * Several classes add helpers that turn packed columns into usable values. These turn
 * comma-separated strings into dictionaries, positions or a randomly chosen map, and numbered
 * field groups into arrays, lists or dictionaries. Others turn skill IDs into display IDs.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnityEngine;

/// <summary>
/// Sequential layout keeps the fields in declaration order when an instance is marshaled, so
/// reordering fields changes that layout.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
public class NPCData : DataIDInterFace
{
    public ushort ID; //1 序號
    public string Art; //2 
    public string Model; //3
    public ushort NameID; //4
    public byte Kind; //5
    public ushort Effect; //6
    public byte Job; //7
    public ushort Lv; //8
    public ushort Atk; //9
    public ushort Def; //10
    public uint Hp; //11
    public ushort Mp; //12
    public ushort Speed; //13
    public ushort Flee; //14
    public ushort Cri; //15
    public ushort AI_Attack; //16
    public ushort AI_Support; //17
    public ushort AI_; //18
    public ushort PSkill1; //19
    public ushort PSkill2; //20
    public ushort ASkill1; //21
    public ushort ASkill2; //22
    public ushort ASkill3; //23
    public ushort ASkill4; //24
    public ushort ASkill5; //25
    public ushort NormalSkill1; //26
    public ushort NormalSkill2; //27
    public ushort NormalSkill3; //28
    public ushort Descripts; //29
    public byte HpStyle;//30
    public ushort RewardGroup;//31

    /// <summary>
    /// The ushort ID widens to uint without loss.
    /// </summary>
    public uint GetDictionaryKey()
    {
        return ID;
    }
}

[StructLayout(LayoutKind.Sequential)]
public class MonsterData : DataIDInterFace
{
    public uint ID; //1 序號
    public string Art; //2 HeadIcon
    public string Model; //3 模型
    public uint NameID; //4 名稱 StringData
    public byte Attribute; //5 屬性
    public string EvolutionAfter; //6 進化後 MonsterData
    public byte Rare; //7 稀有度
    public uint Race; //8 種族 -12
    public byte Occupation;  //9 職業 Stringdata 50003 ~ 50015        missionrequest type = 6 檢查玩家前三隻的職業數量 protocol 兩個參數 職業編號(2個byte組合)、對應數量
    public byte MoveType; //10 立足點
    public byte BodType; //11 行為(攻擊,防衛,精靈)
    public ushort Cost; //12 魔方數
    public uint NormalAtk; //13 normalattackskill
    public uint Display1; //14 normalattackdisplay
    public uint Skill1; //15 屬性攻擊SKILL
    public uint Display2; //16 屬性攻擊DISPLAY
    public uint Ability; //17 專屬能力 AbilityID == MonsterID
    public uint Display3; //18 專屬能力 DISPLAY
    public uint Skill4; //19 虛弱
    public uint Display4; //20 虛弱
    public ushort HitPointTime; //21 HitPoint時間標記
    public ushort PreAnimTime; //22 PreAnimation時間標記
    public string Item; //23 掉落道具
    public ushort Exp; //24 死亡經驗值
    public ushort Coin; //25 死亡金幣
    public ushort HP1; //26 等級1血量
    public ushort Attack1; //27 等級1攻擊
    public ushort HP20; //28 等級20
    public ushort Attack20; //29 等級20
    public ushort HP30; //30 等級30
    public ushort Attack30; //31 等級30
    public byte GetFunc; //32 取得。0-抓不到;1-三種都有;2-只有怪球可以
    public string AppeareAreas; //33 出沒地區。None：不顯示

    /// <summary>
    /// Reads alternating ID,probability pairs, so "1001,50,1002,30" gives {1001:50, 1002:30}. An
    /// empty ID slot, as after the trailing comma in "1001,50,", is skipped. Convert throws
    /// FormatException on non-numeric text and OverflowException when a probability exceeds 255.
    /// Add throws when an ID repeats.
    /// </summary>
    public static Dictionary<uint, byte> GetMonsterDropItem(string value)
    {
        if (value == string.Empty)
            return new Dictionary<uint, byte>();

        string[] _tary = value.Split(',');

        Dictionary<uint, byte> _temp = new Dictionary<uint, byte>();

        if (_tary.Length <= 0)
        {
            return new Dictionary<uint, byte>();
        }

        for (int idx = 0; idx < _tary.Length; idx += 2)
        {
            if (_tary[idx] == string.Empty)
                continue;

            uint _id = Convert.ToUInt32(_tary[idx]);
            byte _probability = Convert.ToByte(_tary[idx + 1]);
            _temp.Add(_id, _probability);
        }

        return _temp;
    }

    /// <summary>
    /// Each skill column is checked in a fixed order against its paired display column: NormalAtk
    /// to Display1, Skill1 to Display2, Ability to Display3, Skill4 to Display4. If two columns
    /// hold the same skill, the earlier one wins, and a skill matching none gives 0.
    /// </summary>
    public uint GetDisplayID(uint skillID)
    {
        if (skillID == NormalAtk)
            return Display1;

        if (skillID == Skill1)
            return Display2;

        if (skillID == Ability)
            return Display3;

        if (skillID == Skill4)
            return Display4;

        return 0;
    }

    /// <summary>
    /// Matches by ID range instead of by column: each block of six consecutive skill IDs selects
    /// one display column, so 20174 falls in the second block and returns Display2. IDs outside all
    /// three blocks return 0.
    /// </summary>
    public uint GetSlimeDisplayID(uint skillID)
    {
        if (skillID >= 20166 && skillID <= 20171)
        {
            return Display1;
        }

        if (skillID >= 20172 && skillID <= 20177)
        {
            return Display2;
        }

        if (skillID >= 20178 && skillID <= 20183)
        {
            return Display3;
        }

        return 0;
    }

    /// <summary>
    /// An empty Art gives string.Empty; a null Art passes the inequality test and is returned as
    /// null.
    /// </summary>
    public string GetArtIcon()
    {
        if (Art != string.Empty)
        {
            return Art;
        }

        return string.Empty;
    }

    /// <summary>
    /// Only MoveType 1 selects the flying icon; every other value, including 0, selects the moving
    /// one.
    /// </summary>
    public string GetFlyIcon()
    {
        if (MoveType == 1)
        {
            return "icons_attributes_fly";
        }

        return "icons_attributes_move";
    }

    public string GetOccuIcon()
    {
        // The "00" format pads to two digits, so Occupation 3 gives "occu_03" and 12 gives
        // "occu_12"; GetAttributeIcon builds its "attri_" names the same way.
        return "occu_" + Occupation.ToString("00");
    }
    /// <summary>
    /// 取得職業字串
    /// </summary>
    /// <returns></returns>
    public string GetOccuStr()
    {
        // Offsets the occupation into the string table: Occupation 1 reads string 50003, and 13
        // reads 50015, the range noted on the field.
        return DataTableManager.GetTableString(Occupation + 50002u);
    }

    public string GetAttributeIcon()
    {
        return "attri_" + Attribute.ToString("00");
    }

    public uint GetDictionaryKey()
    {
        return ID;
    }
}

[StructLayout(LayoutKind.Sequential)]
public class ItemData : DataIDInterFace
{
    public uint ID; //1 序號
    public string Art2D; //2 ItemICON 在UI
    public string Art3D; //3 ItemModel 在場景
    public ushort NameID; //4 名稱 StringData
    public byte Rare; //5 稀有度 0-6 USE
    public uint Exp; //6 增加的Exp數量
    public byte Amount; //7 固定使用數量 USE
    public byte StackAmount; //8 堆疊格數
    public byte MutationRate; //9 基因突變機率
    public uint BuyPrice; //10 購買價格
    public uint SalePrice; //11 販賣價格
    public uint SaleGold; //12販賣價格(goldcoin)
    public byte Attribute; //13 屬性
    public byte Occupation; //14 使用職業 不吃 USE
    public uint Race; //15 使用種族 USE
    public byte UseClass; //16 使用類型 0-都不 1-戰鬥Item 2-戰鬥溫蛋 3-捏臉配件 4-好感度禮物 5-解任務 USE（6-怪球 7-劍）
    public ushort UseDescript; //17 USE內容敘述
    public ushort FuncDescripts; //18 功能敘述
    public uint ParamA; //19 功能參數 A USE
    public uint ParamB; //20 功能參數 B USE
    public uint ParamC; //21 功能參數 C
    public byte BodyType;//22 體型類別

    public byte Rare2;//23 十級遊戲暫用 稀有度 2
    public byte MoveType;//24 十級遊戲暫用 行動類型
    public string DropMons; //25 十級遊戲暫用 掉落詳細道具說明
    public uint GetDictionaryKey()
    {
        return ID;
    }
}

[StructLayout(LayoutKind.Sequential)]
public class SkillData : DataIDInterFace
{
    public uint ID; //1 序號
    public ushort SeriNumber; //2 系列號碼
    public ushort NameID; //3 名稱 StringData
    public string Art; //4 圖示 SpriteNGUI
    public byte Kind; //5 技能種類
    public byte Rare; //6 稀有度
    public byte TargetFor; //7 (範圍)目標數量
    public ushort Ap; //8 消費AP
    public byte CanAvoid; //9 是否能夠迴避
    public ushort Effect1; //10 功能(EffectsDATA)
    public ushort Status; //11 異常狀態(EffectsDATA)
    public ushort StatusRate; //12 異常狀態發生機率
    public string AtkAnim; //13 角色行動動作名稱(Script)
    public string HitAnim; //14 打到怪後怪的動作名稱(Script)
    public ushort Descripts;  //15技能說明
    public uint BuyCoinPrice; //16(商店購買價格)
    public uint BuyGoldPrice; //17(商店購買價格)

    public uint GetDictionaryKey()
    {
        return ID;
    }
}

[StructLayout(LayoutKind.Sequential)]
public class DisplayData : DataIDInterFace
{
    public uint ID; //1 序號
    public ushort StartPar; //2 發生時的顯示參考表:EffectsDATA(String Type)
    public ushort HitPar; //3 命中時的顯示參考表:EffectsDATA(String Type)
    public ushort FlyPar; //4 飛行中的顯示參考表:EffectsDATA(String Type)
    public byte FireType; //5 飛行時的附加參數 0-沒飛行跟隨 1-飛行停在目標身上 2-飛行到目標身上刪除
    public uint GetDictionaryKey()
    {
        return ID;
    }
}
[StructLayout(LayoutKind.Sequential)]
public class EffectsData : DataIDInterFace
{
    public ushort ID; //1 序號
    public uint Kind; //2 功能種類
    public uint ParmA; //3 參數A
    public uint ParmB; //4 參數B
    public uint ParmC; //5 參數C
    public uint ParmD; //6 參數D
    public uint ParmE; //7 參數E
    public uint ParmF; //8 參數F
    public uint ParmG; //9 參數G
    public ushort StartPar; //10 顯示參考表:EffectsDATA(String Type)
    public ushort NameID; //11 功能名稱
    public byte ShowPosition; //12 是否顯示在死亡圖示表下面
    public ushort DescriptID; //13 詳細說明ID

    public uint GetDictionaryKey()
    {
        return ID;
    }
}
[StructLayout(LayoutKind.Sequential)]
public class WorldMapData : DataIDInterFace
{
    public ushort ID; //id
    public ushort NameID; //stringID
    public byte BgID; //使用背景id

    public uint GetDictionaryKey()
    {
        return ID;
    }
}

[StructLayout(LayoutKind.Sequential)]
public class StageData : DataIDInterFace
{
    public ushort ID;//關卡ID

    public ushort WorldID;//地圖ID

    public ushort AreaNameID;//關卡名稱

    /// <summary>
    /// Expects exactly "x,z": "3,5" gives (3, 0, 5), with y always 0. Any other part count logs and
    /// returns Vector3.zero, and non-integer parts make int.Parse throw.
    /// </summary>
    public static Vector3 ParsePosition(string value)
    {
        var ary = value.Split(',');
        if (ary.Length != 2)
        {
            Debug.LogError("座標格式錯誤:" + value);
            return Vector3.zero;
        }

        return new Vector3(int.Parse(ary[0]), 0, int.Parse(ary[1]));
    }

    /// <summary>
    /// Picks one map ID at random from a comma list, so "3,7,9" returns 3, 7 or 9. Null or empty
    /// input logs and returns 1, and a non-numeric entry makes uint.Parse throw when chosen.
    /// </summary>
    public static uint GetMapID(string value)
    {
        if (string.IsNullOrEmpty(value))
        {
            Debug.LogError("關卡地圖格式錯誤:" + value);
            return 1;
        }

        var ary = value.Split(',');

        if (ary.Length <= 0)
        {
            Debug.LogError("關卡地圖格式錯誤:" + value);
            return 1;
        }

        // Reseeds Unity's shared random generator from elapsed game time in milliseconds, which
        // also affects every later caller of UnityEngine.Random.
        UnityEngine.Random.InitState((int)(Time.time * 1000f));

        // The integer overload of Random.Range excludes its upper bound, so every index from 0 to
        // Length-1 can be chosen and none past the end.
        return uint.Parse(ary[UnityEngine.Random.Range(0, ary.Length)]);
    }

    public uint GetDictionaryKey()
    {
        return ID;
    }
}

[StructLayout(LayoutKind.Sequential)]
public class UrgentMissionData : DataIDInterFace
{
    public ushort ID; // 1 ID
    public ushort NameID; //2 任務名稱
    public byte MissionBg; //3 使用背景 0-npc 1-扭蛋 2-怪球
    public byte UnlockAreaID;  //4 開啟條件關卡區域
    public byte UnlockLevel; //5 開啟條件玩家等級
    public uint CampID; //6 指定怪物的營隊ID
    public ushort Difficult; //6 戰鬥難度 10為低 100為中 1000為高 
    public uint LastMinute; //7 任務時間
    public uint ColdDownMinute; //8 冷卻時間
    public byte APCost; //9 AP消耗量
    public byte RewardType; //10獎勵類型
    public uint RewardID; //11獎勵ID
    public uint RewardAmount; //12獎勵數量

    public uint GetDictionaryKey()
    {
        return ID;
    }
}

[StructLayout(LayoutKind.Sequential)]
public class CampData : DataIDInterFace
{
    public uint ID; //1 編號
    public string MapID;//地點
    public byte Difficult; //3 等級或難度--1~5(數字)低->高
    public uint ColdDownMinute; //4 冷卻時間

    public string Model;//5 營隊模型
    public string MapBg; //6 地圖底圖
    public uint MainMonster; //8 首要怪物
    public byte MainProbability; //9 出現機率

    public uint Monster1; //10出現怪物1
    public byte Probability1;  //11出現機率1
    public uint Monster2;  //12出現怪物2
    public byte Probability2; //13 出現機率2
    public uint Monster3; //14出現怪物3
    public byte Probability3; //15 出現機率3
    public uint Monster4; //16出現怪物4
    public byte Probability4; //17 出現機率4

    public uint Monster5; //18出現怪物5
    public byte Probability5; //19出現機率
    public uint Monster6; //20出現怪物6
    public byte Probability6; //21出現機率
    public uint Monster7;  //22出現怪物7
    public byte Probability7; //23 出現機率7
    public uint Monster8;  //24出現怪物8
    public byte Probability8; //25 出現機率8

    public uint Monster9; //26出現怪物9
    public byte Probability9;  //27出現機率9
    public uint Monster10;  //28出現怪物10
    public byte Probability10; //29 出現機率10
    public uint Monster11; //30出現怪物11
    public byte Probability11; //31 出現機率11
    public uint Monster12; //32出現怪物12
    public byte Probability12; //33 出現機率12

    /// <summary>
    /// Pairs each MonsterN with ProbabilityN and keeps only slots whose monster ID is nonzero.
    /// Monster1=101 with 40, Monster2=0 and Monster3=205 with 10 gives {101:40, 205:10}. index
    /// advances with i on every pass, so each monster stays matched with its own probability. The
    /// same nonzero monster in two slots makes Add throw.
    /// </summary>
    public Dictionary<uint, byte> GetMonsterToRateDic()
    {
        uint[] MonsterArry = new uint[12]{
            Monster1, Monster2, Monster3, Monster4, 
            Monster5, Monster6, Monster7, Monster8, 
            Monster9, Monster10, Monster11, Monster12
        };

        byte[] RateArry = new byte[12]{
            Probability1, Probability2, Probability3, Probability4, 
            Probability5, Probability6, Probability7, Probability8, 
            Probability9, Probability10, Probability11, Probability12
        };

        var Dic = new Dictionary<uint, byte>();
        int index = 0;
        for (int i = 0; i < MonsterArry.Length; i++)
        {
            if (MonsterArry[i] != 0U)
            {
                Dic.Add(MonsterArry[index], RateArry[index]);
            }
            index++;
        }

        return Dic;
    }

    public uint GetDictionaryKey()
    {
        return ID;
    }
}

[StructLayout(LayoutKind.Sequential)]
public class CampMapData : DataIDInterFace
{
    public uint ID; //1 編號
    public ushort LocalMapID;//該營隊地圖ID
    public byte TileClass; //2 地塊編號
    public string ParmA; //3 參數A
    public string ParmB; //4 參數B
    public uint ParmC; //5 參數C
    public uint ParmD; //6 參數D
    public uint ParmE; //7 參數E

    public uint GetDictionaryKey()
    {
        return ID;
    }
}

[StructLayout(LayoutKind.Sequential)]
public class TileData : DataIDInterFace
{
    public ushort ID;//1 地形編號
    public byte TileClass; //2 地塊編號
    public ushort TileUpObject; //3上層堆疊物
    public string Model; //4地塊模型

    public uint GetDictionaryKey()
    {
        return ID;
    }
}

[StructLayout(LayoutKind.Sequential)]
public class MapData : DataIDInterFace
{
    public ushort ID;//地圖編號
    public ushort Tile0;
    public ushort Tile1;
    public ushort Tile2;
    public ushort Tile3;
    public ushort Tile4;
    public ushort Tile5;
    public ushort Tile6;
    public ushort Tile7;
    public ushort Tile8;
    public ushort Tile9;
    public ushort Tile10;
    public ushort Tile11;
    public ushort Tile12;
    public ushort Tile13;
    public ushort Tile14;
    public ushort Tile15;
    public ushort Tile16;
    public ushort Tile17;
    public ushort Tile18;
    public ushort Tile19;
    public ushort Tile20;
    public ushort Tile21;
    public ushort Tile22;
    public ushort Tile23;
    public ushort Tile24;


    /// <summary>
    /// Returns a new 25-element array on each call, Tile0 at index 0 through Tile24 at index 24, so
    /// writing to the array does not change the row.
    /// </summary>
    public ushort[] GetMapTiles()
    {
        ushort[] TileArry = new ushort[25]{
            Tile0, Tile1, Tile2, Tile3, Tile4,
            Tile5, Tile6, Tile7, Tile8, Tile9,
            Tile10, Tile11, Tile12, Tile13, Tile14,
            Tile15, Tile16, Tile17, Tile18, Tile19,
            Tile20, Tile21, Tile22, Tile23, Tile24
        };

        return TileArry;
    }

    public uint GetDictionaryKey()
    {
        return ID;
    }
}

[StructLayout(LayoutKind.Sequential)]
public class DialogueData : DataIDInterFace
{
    public ushort ID; //1 序號
    public ushort Group; //2 組別
    public uint NPCID; //3 NPCID(0:工程師、1:技術人員、2:學生_A) 1:conductor 2:trainee 3:student A (NPCData)
    public byte Position; //4 顯示位置(0:Left、1:Center、2:Right)
    public ushort Title; //5 對話標題(StringData)
    public ushort Contant; //6 對話內容(StringData)

    public uint GetDictionaryKey()
    {
        return ID;
    }
}

[StructLayout(LayoutKind.Sequential)]
public class MissionData : DataIDInterFace
{
    public ushort ID;
    public ushort StartDialogueID;
    public ushort Name;
    public ushort Discript;
    public byte Type;
    public uint Request;
    public uint Param;
    public uint Coin;
    public uint Gold;
    public string Items;
    public uint Exp;
    public ushort EndDialogueID;

    public uint GetDictionaryKey()
    {
        return ID;
    }
}

[StructLayout(LayoutKind.Sequential)]
public class ChanceData : DataIDInterFace
{
    public ushort ID; //1 序號
    public uint NPCID; //2 NPCID(0:工程師、1::技術人員、2:學生_A) 1:conductor 2:trainee 3:student A (NPCData)
    public ushort Contant; //3 事件內容(StringData)
    public byte OptionType1; //4 選項001類型(Product type)
    public uint OptionParam1; //5 選項001參數
    public ushort OptionText1; //6 選項001文字(StringData)
    public ushort OptionResult1; //7 選項001結果文字(Maybe)
    public byte OptionType2; //8 選項002類型(Product type)
    public uint OptionParam2; //9 選項002參數
    public ushort OptionText2; //10 選項002結果文字(Maybe)
    public ushort OptionResult2; //11 選項002結果(StringData)

    public uint GetDictionaryKey()
    {
        return ID;
    }
}

[StructLayout(LayoutKind.Sequential)]
public class SecretstoreData : DataIDInterFace
{
    public ushort ID; //1商品ID
    public byte CommodityType; // 2兌換類型
    public uint CommodityID;
    public uint CommAmount;
    public byte Rate;//刷新機率
    public byte RequestType1;
    public uint RequestCommID1;
    public uint RequestAmount1;
    public byte RequestType2;
    public uint RequestCommID2;
    public uint RequestAmount2;
    public byte RequestType3;
    public uint RequestCommID3;
    public uint RequestAmount3;
    public byte RequestType4;
    public uint RequestCommID4;
    public uint RequestAmount4;
    public byte RequestType5;

    public uint RequestCommID5;
    public uint RequestAmount5;

    public uint GetDictionaryKey()
    {
        return ID;
    }
}
[StructLayout(LayoutKind.Sequential)]
public class StoreData : DataIDInterFace
{
    public ushort ID;//商店ID
    public string Commodity1;
    public string Commodity2;
    public string Commodity3;
    public string Commodity4;
    public string Commodity5;
    public string Commodity6;
    public string Commodity7;
    public string Commodity8;
    public string Commodity9;
    public string Commodity10;
    public string Commodity11;
    public string Commodity12;
    public string Commodity13;
    public string Commodity14;
    public string Commodity15;

    /// <summary>
    /// Always returns 15 entries in slot order, null or empty slots included, in a new list per
    /// call.
    /// </summary>
    public List<string> GetCommodityStr()
    {
        List<string> temp = new List<string>();
        temp.Add(Commodity1);
        temp.Add(Commodity2);
        temp.Add(Commodity3);
        temp.Add(Commodity4);
        temp.Add(Commodity5);
        temp.Add(Commodity6);
        temp.Add(Commodity7);
        temp.Add(Commodity8);
        temp.Add(Commodity9);
        temp.Add(Commodity10);
        temp.Add(Commodity11);
        temp.Add(Commodity12);
        temp.Add(Commodity13);
        temp.Add(Commodity14);
        temp.Add(Commodity15);
        return temp;
    }

    public uint GetDictionaryKey()
    {
        return ID;
    }
}

[StructLayout(LayoutKind.Sequential)]
public class TalentData : DataIDInterFace
{
    public ushort ID;//序號
    public byte Class; //類別
    public byte ParamA; //參數A
    public byte ParamB; //參數B
    public byte ParamC; //參數C
    public byte ParamD; //參數D
    public byte ParamE; //參數E
    public ushort NameID;//名稱
    public ushort Descripts;//說明

    /// <summary>
    /// Levels 1 to 5 pick ParamA to ParamE, so level 3 returns ParamC; any other level, including
    /// 0, returns 0.
    /// </summary>
    public byte GetTalentPercect(byte Level)
    {
        byte num = 0;
        if (Level == 1)
        {
            num = this.ParamA;
        }
        else if (Level == 2)
        {
            num = this.ParamB;
        }
        else if (Level == 3)
        {
            num = this.ParamC;
        }
        else if (Level == 4)
        {
            num = this.ParamD;
        }
        else if (Level == 5)
        {
            num = this.ParamE;
        }
        return num;
    }

    public uint GetDictionaryKey()
    {
        return ID;
    }
}

[StructLayout(LayoutKind.Sequential)]
public class StringTableData : DataIDInterFace
{
    public ushort ID;
    /// <summary>
    /// Each row gets its own four-slot array when constructed, all slots starting as null.
    /// </summary>
    public string[] Content = new string[4];

    public uint GetDictionaryKey()
    {
        return ID;
    }
}
