/// <summary>
/// The uint values start at 5000 with None, so Gnome is 5001, Phoenix is 5028, and a default 0
/// matches nothing.
/// </summary>
public enum Race : uint
{
	None = 5000u,
	Gnome,
	Goblin,
	Orc,
	Gnoll,
	Werewolf,
	Harpy,
	Lizardman,
	Satyr,
	Treant,
	Skeleton,
	Ghoul,
	Beholder,
	Murloc,
	Sahuagin,
	Animal,
	Sharkman,
	Crabman,
	Golem,
	Scorpion,
	Warforged,
	Griffons,
	Efreet,
	Cyclops,
	Chimera,
	Medusa,
	Hydra,
	Dragon,
	Phoenix
}
