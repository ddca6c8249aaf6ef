/*
 * Pairs a skill's table data with its owned NatureAbilityAB record, and reads ID, art and rarity
 * from the SkillData. The stack limit is 1, and Combine and CombineAble keep Amount within that
 * limit. DeleteNatureSkill removes an entry from GameMain's NaturePack by UID.
 */
using UnityEngine;

public class NatureAbilityUnit{
	
	public NatureAbilityAB	Ability;
	public uint Uid;
	public SkillData SData;
		
	public NatureAbilityUnit () { }
	
	public uint ID{get { return SData.ID; }}
	public string Art2D{get {return SData.Art;}}
	public byte Rare{get { return SData.Rare;}}	
	public byte StackAmount{ get { return 1; }}
	/// <summary>
	/// Reads and writes through to Ability, so changes appear wherever that NatureAbilityAB is
	/// referenced.
	/// </summary>
	public byte Amount{
		get { return Ability.Amount;}
		set { Ability.Amount = value;}
	}

	public NatureAbilityUnit( SkillData sdata, NatureAbilityAB itemAB)
	{ 
		Ability 	= itemAB;
		SData 		= sdata;
		Uid 		= itemAB.Uid;
	}

	public bool CombineAble(NatureAbilityUnit compare)
	{
		// Requires the same skill ID and a combined amount of at most StackAmount. With a limit of
		// 1, two units holding 1 each cannot combine.
		return compare.ID == ID && !(compare.Ability.Amount + Ability.Amount > StackAmount);
	}
	
	public byte Combine(byte value)
	{
		// Example: with Amount 0 and value 3, the free space is 1, so Amount becomes 1 and 2 is
		// returned.
		int avalible=StackAmount - Ability.Amount;
		if (value <= avalible)
		{
			Ability.Amount += value;
			return 0;  //return the remain amount that cant be fit in this stack
		}
		else
		{
			Ability.Amount = StackAmount;
			return (byte)((int)value - avalible);
		}
	}
	
	/// <summary>
	/// Returns false if the UID is not in NaturePack, so calling it twice with the same UID is
	/// harmless.
	/// </summary>
	public static bool DeleteNatureSkill(uint UID)
	{
		if (GameMain.Inst.NaturePack.ContainsKey(UID))
		{
			GameMain.Inst.NaturePack.Remove(UID);
			return true;
		}
		return false;
	}
}
