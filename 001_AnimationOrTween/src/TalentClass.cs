/// <summary>
/// Three values, from MonsterGetRate as 0 to EatExpUp as 2.
/// </summary>
public enum TalentClass
{
	MonsterGetRate,
	AbilityRate,
	EatExpUp
}
