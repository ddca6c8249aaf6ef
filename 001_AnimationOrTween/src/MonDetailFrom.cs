/// <summary>
/// Seven int values named after screens, numbered 0 to 6.
/// </summary>
public enum MonDetailFrom
{
	UI007_TeamEdit,
	UI004_BattleTeam,
	UI018_EatCatchMon,
	UI018_EatCatchMon_GetNewMon,
	UI012_EatMain_General,
	UI020_HeroShow,
	UI023_AbilitySelectHero
}
