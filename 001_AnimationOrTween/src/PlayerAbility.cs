/*
 * Holds one monster's saved growth record: IDs, level, exp, tier, evolution count and innate skill
 * ID. The Lv and EvoCount setters clamp to 0..100, and a static factory builds a fresh record from
 * table data.
 */
using UnityEngine;

[System.Serializable]
public class PlayerAbility {

	public uint UID;		// ★ID
	public uint ID;		// ★ID

	[SerializeField]
	private ushort lv = 1;		// レベル数値;
	public ushort Lv {
	    get { return this.lv; }
	    set { 
			// 最大
			if(value >= 100){
				this.lv = 100 ; 
			}else
			if(value <= 0){
				this.lv = 0 ;
			}else{
			    this.lv = value; 
			}
	    }
	}


	public uint currentExp;	// 現在経験値.

	public byte Tier;		// ★ ティアLv.

	[SerializeField]
	int evoCount ;	// ★ 進化回数
	public int EvoCount {
	    get { return this.evoCount; }
	    set { 
			// 最大
			if(value >= 100){
				this.evoCount = 100 ; 
			}else
			if(value <= 0){
				this.evoCount = 0 ;
			}else{
			    this.evoCount = value; 
			}
	    }
	}
	// ★ 固有Skill
	public uint NartualSkill = 80000 ;

	/// <summary>
	/// With UIDTake true the UID comes from GameMain.saveData.GetNewUid(). Otherwise it is a Guid
	/// hash cast to uint, which leaves the save counter alone. Only UID and ID are set; Lv starts
	/// at 1.
	/// </summary>
	public static PlayerAbility PlayerABGenarator(MonsterData nData, bool UIDTake = true)
	{
		PlayerAbility enemyAB = new PlayerAbility();
		
		if(UIDTake){
			enemyAB.UID = GameMain.saveData.GetNewUid();
		}else{
		 	enemyAB.UID = (uint)System.Guid.NewGuid().GetHashCode();	
		}
		
		enemyAB.ID = nData.ID ;

		return enemyAB ;
	}

	public PlayerAbility() { }
}
