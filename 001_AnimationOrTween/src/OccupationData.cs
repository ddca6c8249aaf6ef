/// <summary>
/// Monster jobs as the AI names them; the values are MonsterData.Occupation (MonsterOccupation).
/// </summary>
public class OccupationData
{
    public static class OccupationType
    {
        public const byte Warrior = (byte)MonsterOccupation.Warrior;
        public const byte Ranger = (byte)MonsterOccupation.Shield;
        public const byte Archar = (byte)MonsterOccupation.Archar;
        public const byte Mage = (byte)MonsterOccupation.Magic;
        public const byte Priest = (byte)MonsterOccupation.Lancers;
    }
}
