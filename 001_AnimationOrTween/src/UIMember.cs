/// <summary>
/// Values follow declaration order, not the numbers in the names. UI007_TeamEdit is 5 and comes
/// before UI006_LocalMap at 6. None is last at 34, so the default value is UI001_Login.
/// </summary>
public enum UIMember
{
	UI001_Login,
	UI002_Main,
	UI003_Battle,
	UI004_BattleTeam,
	UI005_WorldMap,
	UI007_TeamEdit,
	UI006_LocalMap,
	UI010_WorldBag,
	UI012_EatMain,
	UI013_EatMaterialEdit,
	UI014_LocalCamp,
	UI015_MissionList,
	UI016_Setting,
	UI017_Talent,
	UI018_EatCatchMon,
	UI020_HeroShow,
	UI021_TeleportMark,
	UI022_TeleportList,
	UI023_AbilitySelectHero,
	UI024_AbilitySelectToMon,
	UI025_Hotel,
	UI026_SecretStoreList,
	UI027_UrgentMissionList,
	UI028_LevelUpPanel,
	UI029_Shop,
	UI031_GameEndPage,
	UI033_WorldBossRanking,
	UI036_Explore,
	UI037_SearchMemberEdit,
	UI038_ItemWishPool,
	UI039_NSkillWishPool,
	UI040_AttributeTrial,
	UI043_Illustrated,
	UI044_IllustratorDetials,
	None
}
