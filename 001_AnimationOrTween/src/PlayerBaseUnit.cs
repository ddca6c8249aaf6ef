/*
 * Pairs a PlayerAbility with the MonsterData row for its ID, and derives strings, exp curves and
 * combat stats from the two. Static factories keep owned units in GameMain.Inst.PlayerPack, keyed
 * by monster ID, and caught units in GameMain.Inst.CatchPack, keyed by UID. Enemy units go into
 * neither pack. The exp helpers all rest on ToolLevelTransExp, the exp needed to leave a level.
 */
using UnityEngine;

public class PlayerBaseUnit
{
	public uint ID ;
	public PlayerAbility Ability ;
	public MonsterData MData ;


	/// <summary>
	/// MData is fetched once here; UpdatePlayer is what later replaces ID, Ability and MData
	/// together.
	/// </summary>
	public PlayerBaseUnit(PlayerAbility pAB)
	{
		Ability = pAB ;
		ID = pAB.ID ;

		MData = DataTableManager.GetMonsterData(pAB.ID) ;
	}

	public ushort Lv
	{
		get {
			return Ability.Lv ;
		}
	}


	/// <summary>
	/// An existing key is returned as is, so each monster ID holds at most one owned unit. A
	/// missing row, or one whose ID is 0, is logged and gives null.
	/// </summary>
	public static PlayerBaseUnit CreatePlayer(uint ID)
	{
		if( GameMain.Inst.PlayerPack.ContainsKey(ID)){
			return GameMain.Inst.PlayerPack[ID] ;
		}

		MonsterData mdata = DataTableManager.GetMonsterData(ID) ;
		if( mdata != null && mdata.ID != 0 ){
			PlayerAbility pAB = PlayerAbility.PlayerABGenarator(mdata) ;
			GameMain.Inst.PlayerPack.Add(mdata.ID, new PlayerBaseUnit(pAB));
			return GameMain.Inst.PlayerPack[pAB.ID] ;
		}
		else{
			Debug.Log("CreatePlayer fault : " + ID);
		}

		return null ;
	}

	/// <summary>
	/// The unit is kept in no pack, and its UID comes from a Guid hash, so enemies use up no
	/// save-data UIDs.
	/// </summary>
	public static PlayerBaseUnit CreateEnemyPlayer(uint ID)
	{
		MonsterData mdata = DataTableManager.GetMonsterData(ID) ;
		PlayerAbility pAB = PlayerAbility.PlayerABGenarator(mdata, false) ;
		return new PlayerBaseUnit(pAB);
	}
	
	public static bool DeletePlayer(uint ID)
	{
		if( GameMain.Inst.PlayerPack.ContainsKey(ID)){
			GameMain.Inst.PlayerPack.Remove(ID);
			return true ;
		}
		return false ;
	}

	/// <summary>
	/// mdata is looked up only when pAB is non-null. If any input is null, Player stays unchanged
	/// and the result is false.
	/// </summary>
	public static bool UpdatePlayer(uint ID, PlayerAbility pAB, PlayerBaseUnit Player)
	{
		MonsterData mdata = (pAB != null) ? DataTableManager.GetMonsterData(pAB.ID) : null;
		
		if(mdata == null || pAB == null || Player == null){
			return false ;
		}
		
		Player.ID = pAB.ID;
		Player.Ability = pAB ;
		Player.MData = mdata ;
		return true ;
	}

	/// <summary>
	/// New catches are stored under their fresh UID, so one monster ID can appear many times in
	/// CatchPack; DeleteCatchPlayer takes that UID.
	/// </summary>
	public static PlayerBaseUnit CreateCatchPlayer(uint ID)
	{
		if( GameMain.Inst.CatchPack.ContainsKey(ID)){
			return GameMain.Inst.CatchPack[ID] ;
		}

		MonsterData mdata = DataTableManager.GetMonsterData(ID) ;
		PlayerAbility pAB = PlayerAbility.PlayerABGenarator(mdata) ;
		GameMain.Inst.CatchPack.Add(pAB.UID, new PlayerBaseUnit(pAB));
	
		return GameMain.Inst.CatchPack[pAB.UID] ;
	}


	public static bool DeleteCatchPlayer(uint UID)
	{
		if( GameMain.Inst.CatchPack.ContainsKey(UID)){
			GameMain.Inst.CatchPack.Remove(UID);
			return true ;
		}
		return false ;
	}

	/// <summary>
	/// Occupations 1, 2 and 4 give 2; occupations 3 and 5 give 1; any other value gives 0.
	/// </summary>
	public int MoveCount()
	{
		if(MData.Occupation == 1 || MData.Occupation == 2 || MData.Occupation == 4){
			return 2 ;
		}
		else if(MData.Occupation == 3 || MData.Occupation == 5){
			return 1 ;
		}
		return 0 ;
	}

	public string MoveGraphisStr()
	{
		if(MData.Occupation == 1 || MData.Occupation == 4){
		// "icons_move_fighter_defender"
			return "icons_move_fighter_defender" ;
		}
		else if(MData.Occupation == 2 || MData.Occupation == 3 || MData.Occupation == 5){
		//		"icons_move_shooter_mage_spearman"
			return "icons_move_shooter_mage_spearman" ;
		}
		return string.Empty ;
	}
	
	public string AtkGraphisStr()
	{
	 	//"icons_range_fighter_defender"
		if(MData.Occupation == 1 || MData.Occupation == 4){
			return "icons_range_fighter_defender" ;
		}
		// "icons_range_spearman"
		if(MData.Occupation == 2){
			return "icons_range_spearman";
		}
	 	// "icons_range_shooter"
		if(MData.Occupation == 3){
			return "icons_range_shooter";
		}
		// "icons_range_mage"
		if(MData.Occupation == 5){
			return "icons_range_mage";
		}
		return string.Empty ;
	}

	/// <summary>
	/// Occupation n maps to table string 50002 + n for n from 1 to 5; other codes give an empty
	/// string.
	/// </summary>
	public string OccupationStr()
	{
		if(MData.Occupation == 1){
			// ソルジャー
			return DataTableManager.GetTableString(50003);
		}
		else if(MData.Occupation == 4){
			// タフガイ
			return DataTableManager.GetTableString(50006);
		}
		else if(MData.Occupation == 2){
			// スピアマン
			return DataTableManager.GetTableString(50004) ;
		}
		else if(MData.Occupation == 3){
			// シューター
			return DataTableManager.GetTableString(50005) ;
		}
		else if(MData.Occupation == 5){
			// マジシャン
			return DataTableManager.GetTableString(50007) ;
		}
		return string.Empty ;
	}


	// 自身のExpのCurrent ExpにAddExpから足した結果の次レベル情報.
	public int Tool_InsertExpToUpLevel(uint AddExp)
	{
		// 次のレベルに到達するための Exp
		uint NeedNextExp = ExpToNextLevel() ;

		// 次のレベルに上がらない
		if(NeedNextExp > AddExp){
			return 0 ;
		}
		else {
			// Counts how many levels AddExp buys. Example: Lv 1, currentExp 0, AddExp 10. The
			// first pass spends the 3 still needed, leaving 7 and 1 level. The next pass spends
			// ToolLevelTransExp(2) = 5, leaving 2 and 2 levels. The 7 needed for level 3 is not
			// covered, so the result is 2.
			int AddLevel = 0 ;
			for(int i = 0; i < GameMain.Inst.PLAYER_MONSTER_LEVEL_LIMIT; ++i){
				if(i == 0){
					AddExp -= NeedNextExp ;
				}
				else{
					// 次のレベルに上がるために必要な値
					NeedNextExp = ToolLevelTransExp(this.Lv + AddLevel);
					if(AddExp >= NeedNextExp){
						AddExp -= NeedNextExp ;
					}
					else {
						return AddLevel ;
					}
				}
				AddLevel ++ ;
			
				// AddExp is unsigned, so this is true only on an exact fit; the level just reached
				// still counts.
				if(AddExp <= 0){
					return AddLevel ;
				}
			}
		}
		
		return 0 ;
	}

	// 自身のExpのCurrent ExpにaddExpから足した結果のExpを返す.
	public uint Tool_AddExpToCurrentExp(uint AddExp)
	{
		// 次のレベルに到達するための Exp
		uint NeedNextExp = ExpToNextLevel() ;

            // 次のレベルに上がる場合.
        if(NeedNextExp < AddExp){
            // Walks the levels the same way as Tool_InsertExpToUpLevel but returns the exp left
            // inside the final level, which is 2 for the example there. An exact fit returns 0,
            // and so does a walk that reaches PLAYER_MONSTER_LEVEL_LIMIT without stopping.
            uint rExp = 0 ;
			int AddLevel = 0 ;
			for(int i = 0; i < GameMain.Inst.PLAYER_MONSTER_LEVEL_LIMIT; ++i){
				if(i == 0){
					AddExp -= NeedNextExp ;
				}
				else{
					// 次のレベルに上がるために必要な値
					NeedNextExp = ToolLevelTransExp(this.Lv + AddLevel);
					if(AddExp > NeedNextExp){
						AddExp -= NeedNextExp ;
					}
					else {
                        // 等しかったら、繰り上がり。
                        if(AddExp == NeedNextExp){
                            rExp = 0 ;
                            break ;
                        }
                        // 現在のExp
                        rExp = AddExp;
						break ;
					}
				}
				AddLevel ++ ;
			}
			return rExp;
        }
        // まだ上がらない
		else if(NeedNextExp > AddExp) {
            // With no level gained, the added exp simply joins currentExp.
            return AddExp + this.Ability.currentExp ;
        }
        // 等しかったら、0
        else if(NeedNextExp == AddExp) {
            return 0 ;
        }
        
		return 0 ;
	}

	/// <summary>
	/// Amount is the bar's current fill for level lv. If AddExp covers the unfilled gap, the bar is
	/// full (1.0). Otherwise the new fill is (AddExp + filled exp) / need. Example: lv 4 needs 11,
	/// and at Amount 0.5 the gap truncates to 5. AddExp 5 then gives 1.0, and AddExp 4 gives 9.5 /
	/// 11, about 0.86.
	/// </summary>
	public float Tool_AddExpToLevelBar(int lv, uint AddExp, float Amount)
	{
		// 現在のレベルアップのために必要な値
		uint NeedNextExp = ToolLevelTransExp(lv) ;
		// AddExpの中からそれを差し引く
		uint AddHasExp = (uint)((float)(NeedNextExp) * (1.0f - Amount)) ;

		if(AddHasExp <= AddExp){
			return 1.0f ;
		}

		float rAmmount = ((float)AddExp + ((float)NeedNextExp * Amount)) / (float)NeedNextExp;
		return rAmmount ;
	}

	/// <summary>
	/// Full requirement for Ability.Lv minus currentExp, e.g. 3 - 0 = 3 at level 1.
	/// </summary>
	public uint ExpToNextLevel()
	{
		uint NeedNextExp = ToolLevelTransExp(this.Ability.Lv);
		uint rNeedExp = NeedNextExp - this.Ability.currentExp ;
		return rNeedExp ;
	}

	/// <summary>
	/// The exp argument is not read; the result is always the stored level.
	/// </summary>
	public int ExpTransLevel(uint exp)
	{
	 	return (int)this.Ability.Lv;
	}


	/// <summary>
	/// Takes level²/2 truncated, plus 3, plus 5 or 10 times the level rounded down to multiples of
	/// 15, 25, 30, 35, 40, 45 and 48; the level is first capped at the limit. Floor rounds to a
	/// multiple rather than giving a step of 1, so level 30 gets 150 from the 15 term. Example:
	/// level 20 gives 200 + 3 + 75 = 278.
	/// </summary>
	public static uint ToolLevelTransExp(int level)
	{
		if(level >= GameMain.Inst.PLAYER_MONSTER_LEVEL_LIMIT){
			level = GameMain.Inst.PLAYER_MONSTER_LEVEL_LIMIT;
		}
		
		int NowLevel = (int)(( level * level) / 2.0f) + 3
			+ Floor(level, 15) * 5
			+ Floor(level, 25) * 5
			+ Floor(level, 30) * 5
			+ Floor(level, 35) * 10
			+ Floor(level, 40) * 10
			+ Floor(level, 45) * 10
			+ Floor(level, 48) * 10;
	
		return (uint)NowLevel;
	}

	public string RaceStr()
	{
		return DataTableManager.GetTableString(MData.Race);
	}
	public string DetialAbilityTitle()
	{
		SkillData skillData = DataTableManager.GetSkillData(Ability.NartualSkill) ;
		return DataTableManager.GetTableString(50000) + " : " + DataTableManager.GetTableString(skillData.NameID) ;
	}
	public string DetialSkillTitle()
	{
		SkillData skillData = DataTableManager.GetSkillData(MData.Skill1) ;
		return DataTableManager.GetTableString(50001) + " : " + DataTableManager.GetTableString(skillData.NameID ) ;
	}



	public string OccupationIconStr()
	{
		return MData.GetOccuIcon() ;
	}

	public string CharacIconStr()
	{
		return MData.GetArtIcon() ;
	}

	/// <summary>
	/// Attack grows per level at an occupation rate (0.2, 0.3 or 0.15, else 0) multiplied by 1.2
	/// per Rare. It also gains Attack1/10 for every 5 levels and again for every 2 levels. Tier and
	/// evolution then add a percentage. Example: Attack1 100, occupation 1, Rare 1, Lv 10, Tier 2,
	/// EvoCount 1 gives 100 + 2.16 + 20 + 50 = 172, and 33% more makes 228.
	/// </summary>
	public int GetAtk()
	{
		int addInterval = 0 ;

		int Atk = 0 ;
		float growthAmount = 0 ;
		
		if(MData.Occupation == 1 || MData.Occupation == 3){
			growthAmount = 0.2f ;
		}
		else if(MData.Occupation == 5 || MData.Occupation == 2){
			growthAmount = 0.3f ;
		}
		else if(MData.Occupation == 4){
			growthAmount = 0.15f ;
		}
		
		for(int i = 0; i < MData.Rare; i++){
			growthAmount *= 1.2f ;
		}
		
		Atk = (int)(MData.Attack1 + (Lv - 1) * growthAmount + (Floor(Lv,5) / 5) * ((float)MData.Attack1 / 10.0f) + (Floor(Lv,2) / 2) * ((float)MData.Attack1 / 10.0f));
		
		// Each tier adds 15, 12, 6, 5 or 5 percent for Rare 1 to 5, and 0 for any other Rare; each
		// evolution adds 3.
		int Addtion = 0 ;
		if(MData.Rare == 1){
			Addtion = 15 ;
		}else
		if(MData.Rare == 2){
			Addtion = 12 ;
		}else
		if(MData.Rare == 3){
			Addtion = 6 ;
		}else
		if(MData.Rare == 4){
			Addtion = 5 ;
		}else
		if(MData.Rare == 5){
			Addtion = 5 ;
		}
			
		addInterval += Ability.Tier * Addtion ;
		addInterval += Ability.EvoCount * 3 ;
		
		int rAtk = Atk + (int)(( addInterval / 100.0f) *Atk);
		
		return rAtk ;
	}

	/// <summary>
	/// Same curve without the tier and evolution bonus: addInterval stays 0, so the last step adds
	/// nothing.
	/// </summary>
	public static int GetAtk(MonsterData mData, ushort Level)
	{
		int addInterval = 0 ;
		
		int Atk = 0 ;
		float growthAmount = 0 ;
		
		if(mData.Occupation == 1 || mData.Occupation == 3){
			growthAmount = 0.2f ;
		}
		else if(mData.Occupation == 5 || mData.Occupation == 2){
			growthAmount = 0.3f ;
		}
		else if(mData.Occupation == 4){
			growthAmount = 0.15f ;
		}
		
		for(int i = 0; i < mData.Rare; i++){
			growthAmount *= 1.2f ;
		}
		
		Atk = (int)(mData.Attack1 + (Level - 1) * growthAmount + (Floor(Level,5) / 5) * ((float)mData.Attack1 / 10.0f) + (Floor(Level,2) / 2) * ((float)mData.Attack1 / 10.0f));
		
		int rAtk = Atk + (int)(( addInterval / 100.0f) *Atk);
		
		return rAtk ;
	}

	
	/// <summary>
	/// Same shape as GetAtk, using HP1 and per-level rates of 0.8, 0.6 or 1.0, with the same
	/// percentage bonus.
	/// </summary>
	public int GetHp()
	{
		int addInterval = 0 ;
		
		int rHp = 0 ;
		float growthAmount = 0 ;
		
		if(MData.Occupation == 1 || MData.Occupation == 3){
			growthAmount = 0.8f ;
		}
		else if(MData.Occupation == 5 || MData.Occupation == 2){
			growthAmount = 0.6f ;
		}
		else if(MData.Occupation == 4){
			growthAmount = 1.0f ;
		}
		
		for(int i = 0; i < MData.Rare; i++){
			growthAmount *= 1.2f ;
		}
		
		rHp = (int)(MData.HP1 + (Lv - 1) * growthAmount + (Floor(Lv,5) / 5) * ((float)MData.HP1 / 10.0f) + (Floor(Lv,2) / 2)  * ((float)MData.HP1 / 10.0f) );

		int Addtion = 0 ;
		if(MData.Rare == 1){
			Addtion = 15 ;
		}else
		if(MData.Rare == 2){
			Addtion = 12 ;
		}else
		if(MData.Rare == 3){
			Addtion = 6 ;
		}else
		if(MData.Rare == 4){
			Addtion = 5 ;
		}else
		if(MData.Rare == 5){
			Addtion = 5 ;
		}

		addInterval += Ability.Tier * Addtion ;
		addInterval += Ability.EvoCount * 3 ;

		rHp = rHp + (int)(( addInterval / 100.0f) *rHp);

		return rHp ;
	}

	public static int GetHp(MonsterData mData, ushort Level)
	{
		int addInterval = 0 ;
		
		int rHp = 0 ;
		float growthAmount = 0 ;
		
		if(mData.Occupation == 1 || mData.Occupation == 3){
			growthAmount = 0.8f ;
		}
		else if(mData.Occupation == 5 || mData.Occupation == 2){
			growthAmount = 0.6f ;
		}
		else if(mData.Occupation == 4){
			growthAmount = 1.0f ;
		}
		
		for(int i = 0; i < mData.Rare; i++){
			growthAmount *= 1.2f ;
		}
		
		rHp = (int)(mData.HP1 + (Level - 1) * growthAmount + (Floor(Level,5) / 5) * ((float)mData.HP1 / 10.0f) + (Floor(Level,2) / 2)  * ((float)mData.HP1 / 10.0f) );
	
		rHp = rHp + (int)(( addInterval / 100.0f) *rHp);
		
		return rHp ;
	}

	/// <summary>
	/// Rounds a non-negative value down to a multiple of significance, e.g. Floor(7, 5) = 5 and
	/// Floor(10, 5) = 10. A significance of 0 throws DivideByZeroException.
	/// </summary>
	public static int Floor(int value, int significance)
	{
		if(value % significance != 0){
			// きりさげる。
			return (value / significance) * significance;
		}
		return value ;
	}
}
