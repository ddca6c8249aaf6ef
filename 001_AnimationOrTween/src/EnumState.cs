using UnityEngine;
public class EnumState
{

    public enum enumBattleType : int
    {
        Normal = 0,
        NormalBoss = 1,
        UrgentMission = 2,
        WorldBoss = 3,
        AttributeTrial = 4

    }

    public enum enumTalentType : byte
    {
        Born_Rate = 0,//誕生機率                      Mechanics  機制
        Born_Coin = 1,//減少消耗金額
        Born_Exp = 2,//天生經驗值加成
        Retrive_ItemRate = 3,//分解獲得道具的機率
        Retrive_MonRate = 4,//分解魔物返還機率
        Retrive_Exp = 5,//補償的時候，獲得經驗值的加個
        Other_Power = 6,//大稻埕BOSS等等機率
        Other_Coin = 7,//減少支付的物幣
        Other_Gold = 8//減少支付的魔石
    }

    /// <summary>
    /// Computed once, when the type is first used, from the number of SpecBuffType members.
    /// </summary>
    public static int BuffTypeSize = System.Enum.GetValues(typeof(SpecBuffType)).Length;

    /// <summary>
    /// 技能類型
    /// </summary>
    /// <param name="index"></param>
    /// <returns></returns>
    public static SkillUseType GetSkillUseType(int index)
    {
        // Valid indexes are 0..3. Any other index throws IndexOutOfRangeException.
        SkillUseType[] s = { SkillUseType.playerrange, SkillUseType.directional, SkillUseType.aillkill, SkillUseType.unknow };
        return s[index];
    }


    public static BuffType GetBuffType(uint index)
    {
        // The table index is the data value, and 0 maps to None. An index of 9 or more throws.
        BuffType[] bs = {
                       BuffType.None,
                       BuffType.Sleep,//睡眠
                       BuffType.Paralysis,//麻痺
                       BuffType.Flinch,   //畏縮
                       BuffType.Poison,   //中毒
                       BuffType.Burn,     //灼燒
                       BuffType.Freeze,    //冰凍
                       BuffType.Petrify, //石化
                       BuffType.Confused//混亂
                  };
        return bs[index];
    }

    public static AttributeType GetAttribute(uint index)
    {
        // Valid indexes are 0..7. Any other index throws.
        AttributeType[] ats = {
            AttributeType.None,
            AttributeType.Metal,
            AttributeType.Nature,
            AttributeType.Water,
            AttributeType.Fire,
            AttributeType.Earth,
            AttributeType.Ice,
            AttributeType.Dark
                               };
        return ats[index];
    }

    /// <summary>
    /// Each value is a distinct bit, so cameras can be combined as a mask.
    /// </summary>
    public enum enumCamera3D
    {
        UI3DCamera = 0x1,
        UI3DLocalMapCamera = 0x2,
        UI3DMissionLogCamera = 0x4,
        UI3DIAPCamera = 0x8,
        UI3DSlimeEatCamera = 0x10,
        RitchTextCamera = 0x20,
        UIEffectCamera = 0x40,
    }

    /// <summary>
    /// ParticlePool IDs of the click and slime effects (prefabs Particles/P9804 ...).
    /// </summary>
    public enum FX2DType : ushort
    {
        slimeDrsert = 9804,
        slimeDefault = 9805,
        slimeSKY = 9806,
        slimeIce = 9807,
        ingameClick = 9812,
        slimeVulcan = 9824,
        slimeMuseum = 9825
    }

    /// <summary>
    /// UI000_Common.OpenAlphaMask type: GameStart fades the black mask out.
    /// </summary>
    public enum MaskPowerLevel
    {
        GameStart = 1
    }

    /// <summary>
    /// UI000_Common.OpenPanelAlpha type: 0 fades in, 1 fades out.
    /// </summary>
    public enum OpenPanelState
    {
        Null = 0,
        Close = 1
    }

    /// <summary>
    /// Layers set with NGUITools.SetLayer (see GameMain.CAMERA_LAYER_*).
    /// </summary>
    public enum UI_LAYER
    {
        UIPivot = GameMain.CAMERA_LAYER_UI1,
        UI3DPet = GameMain.CAMERA_LAYER_3D3
    }

    /// <summary>
    /// CampMapData.TileClass of the camp tiles (numbers as in HexCell.TileClass).
    /// </summary>
    public enum enumTileClass : byte
    {
        Tall = 1,
        Water = 3,
        GeneralLevel = 6,
        Chance = 7,
        Dialogue = 8,
        Store = 9,
        MapBOSS = 10,
        ChanceNPC = 13,
        GlowTile = 14,
        Teleport = 15,
        AbilityTeach = 16,
        TalentTeach = 17,
        SecretStoreEnter = 18,
        Teleport2 = 19,
        EmergencyMission = 20,
        Boss = 21,
        Normal24 = 22,
        Normal26 = 24,
        Post = 26,
        Ready = 27,
        SlimeShelterC1 = 28,
        TileSlot = 29
    }

}
