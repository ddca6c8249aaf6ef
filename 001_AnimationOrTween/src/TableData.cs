/*
 * Attribute classes that attach strings, or a table type with a file name, to enum members, plus
 * reflection helpers that read them back. GetFileName and GetClassType find the EnumClassValue on
 * the enum field named by the value. GetEnumDataTables maps a table file name from
 * GLOBALCONST.DataTableFileName to its EnumDataTables member.
 */
using UnityEngine;
using System;

/// <summary>
/// Holds one string given where the attribute is applied and exposes it read-only.
/// </summary>
public class StringValue : Attribute
{
    private String _value;

    public StringValue(String value)
    {
        _value = value;
    }

    public String Value
    {
        get { return _value; }
    }
}

/// <summary>
/// Holds a kind and a content string side by side; both are fixed at construction.
/// </summary>
public class DoubleStringValue : Attribute
{
    private String _kind;
    private String _content;
    public DoubleStringValue(String kind, String content)
    {
        _kind = kind;
        _content = content;
    }

    public String Content
    {
        get { return _content; }
    }

    public String Kind
    {
        get { return _kind; }
    }
}

public class EnumClassValue : Attribute
{
    protected string _fileName;
    protected Type _classType;

    public EnumClassValue(Type classType, string fileName)
    {
        // The file name is lower-cased when stored, so "NPC" is kept as "npc".
        _fileName = fileName.ToLower();
        _classType = classType;
    }

    public EnumClassValue(Type classType)
    {
        // Stores an empty file name rather than null, so GetFileName returns "" for an attribute
        // without a name and null only when the attribute is absent.
        _fileName = string.Empty;
        _classType = classType;
    }

    /// <summary>
    /// Leaves both the file name and the class type null.
    /// </summary>
    public EnumClassValue() { }

    public string FileName
    {
        get
        {
            return _fileName;
        }
    }

    public Type ClassType
    {
        get
        {
            return _classType;
        }
    }

    public static string GetFileName(Enum value)
    {
        string output = null;
        EnumClassValue eevalue = null;

        if (Retrieve(value, out eevalue))
        {
            output = eevalue.FileName;
        }

        return output;
    }

    public static Type GetClassType(Enum value)
    {
        Type output = null;
        EnumClassValue eevalue = null;

        if (Retrieve(value, out eevalue))
        {
            output = eevalue.ClassType;
        }

        return output;
    }

    /// <summary>
    /// The value must be a named enum member, because the field is looked up by the text of
    /// ToString; a number cast to the enum names no field. Only the first EnumClassValue found on
    /// the field is used.
    /// </summary>
    private static bool Retrieve(Enum value, out EnumClassValue output)
    {
        output = null;
        Type type = value.GetType();

        System.Reflection.FieldInfo fi = type.GetField(value.ToString());
        EnumClassValue[] attrs = fi.GetCustomAttributes(typeof(EnumClassValue), false) as EnumClassValue[];
        if (attrs.Length > 0)
        {
            output = attrs[0];
            return true;
        }

        return false;
    }

    /// <summary>
    /// The switch on constant strings is exact and case-sensitive, so "item" gives ItemData while
    /// "Item" or any unlisted name gives None.
    /// </summary>
    public static EnumDataTables GetEnumDataTables(string name)
    {
        switch (name)
        {
            case GLOBALCONST.DataTableFileName.NPCDATA:
                return EnumDataTables.NPCData;
            case GLOBALCONST.DataTableFileName.ITEMDATA:
                return EnumDataTables.ItemData;
            case GLOBALCONST.DataTableFileName.STRINGDATA:
                return EnumDataTables.StringData;
            case GLOBALCONST.DataTableFileName.SKILLDATA:
                return EnumDataTables.SkillData;
            case GLOBALCONST.DataTableFileName.EFFECTSDATA:
                return EnumDataTables.EffectsData;
            case GLOBALCONST.DataTableFileName.DISPLAYDATA:
                return EnumDataTables.DisplayData;
            case GLOBALCONST.DataTableFileName.WORLDMAPDATA:
                return EnumDataTables.WorldMapData;
            case GLOBALCONST.DataTableFileName.STAGEDATA:
                return EnumDataTables.StageData;
            case GLOBALCONST.DataTableFileName.CAMPDATA:
                return EnumDataTables.CampData;
            case GLOBALCONST.DataTableFileName.DIALOGUEDATA:
                return EnumDataTables.DialogueData;
            case GLOBALCONST.DataTableFileName.MISSIONDATA:
                return EnumDataTables.MissionData;
            case GLOBALCONST.DataTableFileName.CHANCEDATA:
                return EnumDataTables.ChanceData;
            case GLOBALCONST.DataTableFileName.STOREDATA:
                return EnumDataTables.StoreData;
            case GLOBALCONST.DataTableFileName.MAPDATA:
                return EnumDataTables.MapData;
            case GLOBALCONST.DataTableFileName.TILEDATA:
                return EnumDataTables.TileData;
            case GLOBALCONST.DataTableFileName.MONSTERDATA:
                return EnumDataTables.MonsterData;
            case GLOBALCONST.DataTableFileName.TALENTDATA:
                return EnumDataTables.TalentData;
            case GLOBALCONST.DataTableFileName.SECRETSTOREDATA:
                return EnumDataTables.SecretStoreData;
            case GLOBALCONST.DataTableFileName.URGENTMISSIONDATA:
                return EnumDataTables.UrgentMissionData;
            default:
                return EnumDataTables.None;
        }
    }
}
