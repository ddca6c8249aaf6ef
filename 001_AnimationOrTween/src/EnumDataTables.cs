/// <summary>
/// Pairs each table member with a data class and a lowercase name through EnumClassValue
/// attributes. Declaration order sets the int values, from None as 0 to UrgentMissionData as 20, so
/// reordering members changes them. A name is not always the member in lowercase. For example,
/// SkillData pairs with skills, and StringData pairs with the class StringTableData and the name
/// string.
/// </summary>
public enum EnumDataTables
{
	[EnumClassValue(null, "")]
	None,
	[EnumClassValue(typeof(NPCData), "npc")]
	NPCData,
	[EnumClassValue(typeof(ItemData), "item")]
	ItemData,
	[EnumClassValue(typeof(StringTableData), "string")]
	StringData,
	[EnumClassValue(typeof(SkillData), "skills")]
	SkillData,
	[EnumClassValue(typeof(EffectsData), "effects")]
	EffectsData,
	[EnumClassValue(typeof(DisplayData), "display")]
	DisplayData,
	[EnumClassValue(typeof(WorldMapData), "worldmap")]
	WorldMapData,
	[EnumClassValue(typeof(StageData), "stage")]
	StageData,
	[EnumClassValue(typeof(CampData), "camp")]
	CampData,
	[EnumClassValue(typeof(CampMapData), "cmapmap")]
	CampMapData,
	[EnumClassValue(typeof(DialogueData), "dialogue")]
	DialogueData,
	[EnumClassValue(typeof(MissionData), "mission")]
	MissionData,
	[EnumClassValue(typeof(ChanceData), "chance")]
	ChanceData,
	[EnumClassValue(typeof(StoreData), "store")]
	StoreData,
	[EnumClassValue(typeof(MapData), "map")]
	MapData,
	[EnumClassValue(typeof(TileData), "tile")]
	TileData,
	[EnumClassValue(typeof(MonsterData), "monster")]
	MonsterData,
	[EnumClassValue(typeof(TalentData), "talent")]
	TalentData,
	[EnumClassValue(typeof(SecretstoreData), "secretstore")]
	SecretStoreData,
	[EnumClassValue(typeof(UrgentMissionData), "urgentmission")]
	UrgentMissionData
}
