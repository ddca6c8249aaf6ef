/*
 * Serializable ability record whose factory copies a SkillData's ID, takes a new Uid from the save
 * data, and starts Amount at 1.
 */
using UnityEngine;

[System.Serializable]
public class NatureAbilityAB  {

	public uint ID;
	//guid w????????
	public uint Uid;
	public byte Amount;

	public NatureAbilityAB ()
	{

	}

	public static NatureAbilityAB ItemAbilityGerarator(SkillData ida)
	{
		NatureAbilityAB ia = new NatureAbilityAB();
		ia.Uid = GameMain.saveData.GetNewUid();
		ia.ID = ida.ID;
		ia.Amount = 1;
		return ia;
	}
}
