/// <summary>
/// Three values named after screens, numbered 0 to 2.
/// </summary>
public enum MonSelectNatureSkillFrom
{
	UI012_EatMain,
	UI009_MemberDetials,
	UI023_AbilitySelectHero
}
