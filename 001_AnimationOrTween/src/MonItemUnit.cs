/*
 * Wraps a monster's table data and ability record. Most properties read straight through to the
 * MonsterData. The stack size, combine check and combine result are fixed values.
 */
using UnityEngine;

public class MonItemUnit{
	public PlayerAbility Abilty;
	public MonsterData MData;
	public string Descripts;
	public string Name;
	
	public MonItemUnit () {
	}

	public MonItemUnit(MonsterData mdata, PlayerAbility monItemAB){ 

		Abilty = monItemAB;
		MData = mdata; 
		// The display name is looked up once here; the parameterless constructor leaves Name null.
		Name = DataTableManager.GetTableString(mdata.NameID);
			
	}
	
	public uint ID{	get{return MData.ID;}}
	public string Art2D{get{return MData.GetArtIcon();}}
	public byte Attribute{get{return MData.Attribute;}}
	public byte StackAmount{get { return 200; }}		
	public byte Rare{get { return MData.Rare; }}
	
	public bool CombineAble(ItemUnit compare)
	{
		return true;
	}
	
	public byte Combine(byte value)
	{
		return 1;
	}
}

public class MonItemAbility
{
	
	public ushort	ID;
	public int 	Uid;
	public byte 	Amount;
	
	
}
