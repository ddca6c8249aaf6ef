/*
 * Drives the team-management page: it shows the player's currencies and stamina, builds a 3D model
 * for each slot of the three parties, and lets the player swipe through members or slide between
 * teams. Awake caches the UI widgets and slot positions and hides the page. Open then runs the
 * Init coroutine, which lays the three parties side by side, CHARACTER_OFFSET apart on x, with the
 * current party on the slots. Swipes go from Update and OnCharaUpRelease into RotateTeam, whose
 * tweens call RotateFinish, and team buttons run ChangeTeamBehevior. Both refresh the info panel
 * through SetCharacterInfo and share CurrentPartyIndex, CurrentInfoCharacterIndex and the
 * IsMoveing lock. Leaving through Back, EditPress or OpenDetial destroys the models with
 * Close3DChara, and PreTeamIndex holds the party the next Init shows.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UI004_BattleTeam : MonoBehaviour {

	/// <summary>
	/// Set in Awake so other pages can reach this page; if several instances wake, the last one
	/// assigned wins.
	/// </summary>
	public static UI004_BattleTeam Inst;
	
	private UILabel CoinLabel;				// 金幣
	private UILabel GoldLabel;				// 鑽石
	private UILabel TitleLabel;				//TeamManager
	private UILabel PlayerLevel;			// 玩家等級 Lv.
	private UISprite PlayerExp;				// 玩家經驗條
	private UILabel HeartLabel; 			// 體力
	private UILabel HeartMaxLabel; 			// 體力Max
	private UILabel MoveLabel; 				// 行動力
	private UILabel MoveMaxLabel; 			// 行動力Max
	private UILabel EnergyRcTimeLabel;		// 行動力回復時間
	private UILabel TeamLabel;				// 隊伍名稱
	private UISprite SelectSprite;			// 主隊伍 亮暗
	private UISprite ChangeTeamBtnIcon; 	// 換隊伍按鈕Icon
	private UISprite CharaInfoAttribute; 	// 角色屬性ICON
	private UISprite CharaInfoOccuIcon; 	// 角色職業ICON
	private UISprite CharaInfoFlyIcon; 		// 角色會飛ICON
	private UILabel CharaInfoLVLabel; 		// 角色顯示等級
	private UILabel CharaInfoCostLable; 	// 角色PL
	private UILabel CharaInfoRaceLable; 	// 角色種族
	private UILabel CharaInfoHpLable; 		// 角色HP
	private UILabel CharaInfoAtkLable; 		// 角色attack
	private UILabel CharaInfoOccuLable; 	// 角色occu
	private UISprite CharaInfoSkillIcon; 	// 角色技能Icon
	private UILabel CharaInfoSkillName; 	// 角色技能名
	private UILabel CharaInfoSkillDescription; // 角色技能描述
	/// <summary>
	/// One child per rarity level under CharaInfo/ChaRareObj, in child order; SetCharacterInfo
	/// shows only the one at index Rare-1.
	/// </summary>
	private List<GameObject> CharaInfoRare = new List<GameObject>(); //角色稀有度
	private UILabel CharaInfoHpTierLable; 	// BONUS HP
	private UILabel CharaInfoAtkTierLable; 	// BONUS Attack
	private UILabel ChaLVText; 				// LV
	private UILabel ChaCostText; 			// COST
	private UILabel ChaAtkText; 			// ATK
	private UILabel ChaHpText; 				// HP
	private UILabel ChaRaceText; 			// 種族
	private UILabel ChaClassText; 			// 職業

	/// <summary>
	/// Local positions of the playerPos children in sibling order; Init and RotateTeam treat them
	/// as the member slots, and Init picks the slot by model index modulo 5.
	/// </summary>
	private List<Vector3> TeamMamberPos = new List<Vector3>();		// 要輪播的位置
	/// <summary>
	/// Filled party by party and member by member, so with five entries per party index p*5+m is
	/// member m of party p. Empty slots get a bare GameObject so the indexes stay aligned, and each
	/// entry is named after its party index.
	/// </summary>
	private List<GameObject> CharacModels = new List<GameObject>(); // 3D角色模型

	private List<UISprite> MonstersIconSprite = new List<UISprite>(); // 編隻視窗用的

	/// <summary>
	/// Children of MainPageIndex in order; SetTeamIndexIcon matches their index against
	/// CurrentPartyIndex.
	/// </summary>
	private List<GameObject> TeamIndexIcons = new List<GameObject>(); //MainPageIndex、底下的版面
	/// <summary>
	/// The Open line with the Close button marks the shown party as the saved main party; the Close
	/// line with the Open button marks any other party.
	/// </summary>
	private string TeamLineOpenSpriteStr = "Line_Select";
	private string TeamLineCloseSpriteStr = "Line_Select_Dark";
	private string TeamBtbOpenSpriteStr = "Icon_Select";
	private string TeamBtbCloseSpriteStr = "Icon_UnSelect";
	/// <summary>
	/// Latest touch axis, sampled by Update while a press is held; only the sign of its x is read
	/// on release.
	/// </summary>
	private Vector2 ReleasePoint = new Vector2();

	/// <summary>
	/// True while a rotation or team slide is tweening; RotateTeam and the team-change handlers
	/// return early while it is set.
	/// </summary>
	private bool IsMoveing;
	private PlayerBaseUnit CurrentCharacter;
	/// <summary>
	/// Resolves each widget by its path under this transform, so renaming a child in the prefab
	/// makes the matching Find return null and GetComponent throw. It then hides the page until
	/// Open is called.
	/// </summary>
	void Awake(){
		Inst = this;
		//UI Page
		CoinLabel = transform.Find ("UpPanel/CoinLabel").GetComponent<UILabel>();
		GoldLabel = transform.Find ("UpPanel/GoldLabel").GetComponent<UILabel>();
		TitleLabel = transform.Find ("UpPanel/TitleLabel").GetComponent<UILabel>();
		PlayerLevel = transform.Find ("UpPanel/PlayerLvLabel").GetComponent<UILabel>();
		PlayerExp = transform.Find ("UpPanel/ExpUpLine").GetComponent<UISprite>();
		HeartLabel = transform.Find ("UpPanel/HeartLabel").GetComponent<UILabel>();
		HeartMaxLabel = transform.Find ("UpPanel/HeartMaxLabel").GetComponent<UILabel>();
		MoveLabel = transform.Find ("UpPanel/MoveLabel").GetComponent<UILabel>();
		MoveMaxLabel = transform.Find ("UpPanel/MoveMaxLabel").GetComponent<UILabel>();
		EnergyRcTimeLabel = transform.Find ("UpPanel/EnergyRcTimeLabel").GetComponent<UILabel>();
		TeamLabel = transform.Find ("TeamLabel").gameObject.GetComponent<UILabel>();
		SelectSprite = transform.Find ("SelectBg").gameObject.GetComponent<UISprite>();
		ChangeTeamBtnIcon = transform.Find ("ChangeTeamObj/Btn").gameObject.GetComponent<UISprite>();
		// 移動玩家的位置
		GameObject PlayerPos = transform.Find ("playerPos").gameObject;
		for (int idx = 0; idx < PlayerPos.transform.childCount; idx++) {
			TeamMamberPos.Add (PlayerPos.transform.GetChild (idx).localPosition);
		}
		// 設定角色資訊
		CharaInfoAttribute 		= transform.Find ("CharaInfo/ChaAttribute").gameObject.GetComponent<UISprite>();
		Transform t = transform.Find("CharaInfo/ChaRareObj");
		for (int cIdx = 0; cIdx < t.childCount; cIdx++) {
			CharaInfoRare.Add(t.GetChild(cIdx).gameObject);
		}
		CharaInfoLVLabel 		= transform.Find ("CharaInfo/ChaLVLabel").gameObject.GetComponent<UILabel>();
		CharaInfoCostLable 		= transform.Find ("CharaInfo/ChaLCostabel").gameObject.GetComponent<UILabel>();
		CharaInfoRaceLable 		= transform.Find ("CharaInfo/ChaRaceLabel").gameObject.GetComponent<UILabel>();
		CharaInfoHpLable 		= transform.Find ("CharaInfo/ChaLHpabel").gameObject.GetComponent<UILabel>();
		CharaInfoHpTierLable 	= transform.Find ("CharaInfo/ChaHpTierLable").gameObject.GetComponent<UILabel>();
		CharaInfoAtkLable 		= transform.Find ("CharaInfo/ChaLAtkLabel").gameObject.GetComponent<UILabel>();
		CharaInfoAtkTierLable 	= transform.Find ("CharaInfo/ChaAtkTierLable").gameObject.GetComponent<UILabel>();
		CharaInfoOccuLable 		= transform.Find ("CharaInfo/ChaClassLabel").gameObject.GetComponent<UILabel>();
		CharaInfoOccuIcon 		= transform.Find ("CharaInfo/ChaOccu").gameObject.GetComponent<UISprite>();
		CharaInfoFlyIcon 		= transform.Find ("CharaInfo/ChaFly").gameObject.GetComponent<UISprite>();
		ChaLVText 				= transform.Find ("CharaInfo/ChaLVText").gameObject.GetComponent<UILabel>();
		ChaCostText 			= transform.Find ("CharaInfo/ChaCostText").gameObject.GetComponent<UILabel>();
		ChaAtkText 				= transform.Find ("CharaInfo/ChaAtkText").gameObject.GetComponent<UILabel>();
		ChaHpText 				= transform.Find ("CharaInfo/ChaHpText").gameObject.GetComponent<UILabel>();
		ChaRaceText 			= transform.Find ("CharaInfo/ChaRaceText").gameObject.GetComponent<UILabel>();
		ChaClassText 			= transform.Find ("CharaInfo/ChaClassText").gameObject.GetComponent<UILabel>();
		CharaInfoSkillIcon 		= transform.Find ("CharaInfo/SkillIcon").gameObject.GetComponent<UISprite>();
		CharaInfoSkillName 		= transform.Find ("CharaInfo/ChaSkillNameLabel").gameObject.GetComponent<UILabel>();
		CharaInfoSkillDescription = transform.Find ("CharaInfo/ChaSkillDescLabel").gameObject.GetComponent<UILabel>();
		// 設定隊伍的Icon
		Transform MainPageIndex = transform.Find("MainPageIndex");
		for (int t1Idx = 0; t1Idx < MainPageIndex.childCount; t1Idx++) {
			TeamIndexIcons.Add(MainPageIndex.GetChild(t1Idx).gameObject);
		}



		// These two labels are declared further down with the other state fields.
		BackBtnLabel = transform.Find ("BackObj/Label").GetComponent<UILabel>();
		EditBtnLabel = transform.Find ("EditObj/Label").GetComponent<UILabel>();

		// Hidden right away; Init reactivates it after the models are laid out.
		gameObject.SetActive (false);
	}
	/// <summary>
	/// Saves first, shows the loading tip that Init clears at its end, and records this page as the
	/// caller for the monster detail view.
	/// </summary>
	public void Open(){
		GameMain.Inst.Save ();
		UI000_Common.Inst.ShowTipLoading (true);
		GameMain.Inst.MonDetailFromState = MonDetailFrom.UI004_BattleTeam;
		StartCoroutine (Init ());
		// The lesson overlay opens only when that page exists and lesson 4 is not yet marked
		// finished in the save data.
		if (UI030_NewLession.Inst != null && !GameMain.saveData.NewTeachIsOvered_4) {
			UI030_NewLession.Inst.Open ("4");	
		}
	}
	/// <summary>
	/// Waits one frame before filling labels and then one frame per party slot while loading
	/// models, so loading is spread across frames behind the loading tip.
	/// </summary>
	IEnumerator Init(){
		yield return null;
		CoinLabel.text = GameMain.saveData.Coin.ToString ();
		GoldLabel.text = GameMain.saveData.Gold.ToString ();
		TitleLabel.text = DataTableManager.GetTableString (50037);//"隊伍管理";
		PlayerLevel.text = GameMain.saveData.Level.ToString(); // Lv.x
		PlayerExp.fillAmount = GameMain.Inst.funcGetExpLineFloat (); // 玩家經驗條
		HeartLabel.text = GameMain.saveData.Hp.ToString();
		HeartMaxLabel.text = "/"+CHARACTER_OFFSET.ToString();
		MoveMaxLabel.text = "/"+GameMain.saveData.EnergyLimitValue.ToString();
		BackBtnLabel.text = DataTableManager.GetTableString (50027);//"返回";
		EditBtnLabel.text = DataTableManager.GetTableString (50038);//"編輯";
		ChaLVText.text = DataTableManager.GetTableString (50021);//"Lv.";
		ChaCostText.text = DataTableManager.GetTableString (50020);//"Cost ";
		ChaAtkText.text = DataTableManager.GetTableString (50023);//"攻擊力";
		ChaHpText.text = DataTableManager.GetTableString (50022);//"血量";
		ChaRaceText.text = DataTableManager.GetTableString (50018);//"種族";
		ChaClassText.text = DataTableManager.GetTableString (50024);//"職業";

		// Rebuilt on each open; Close3DChara emptied the previous list when the page was left.
		CharacModels = new List<GameObject> ();
		IsMoveing = false;
		// Always three parties, and each party list is read in full, so its length decides how
		// many models are made.
		for (int indPoint = 0; indPoint < 3; indPoint++) {
			List<uint> party = GameMain.Inst.Partys [indPoint];
			for(int memIdx = 0;memIdx < party.Count;memIdx++){
				yield return null;
				// An id of 0 marks an empty slot.
				if(party[memIdx] == 0){
					CharacModels.Add(new GameObject(indPoint.ToString()));
				}else{
					MonsterData monD = DataTableManager.GetMonsterData (party [memIdx]);
					GameObject newModels = GameMain.Inst.GetModel ("Models/Monster", monD.Model);
					NGUITools.SetLayer (newModels, 16);
					newModels.name = indPoint.ToString();
					CharacModels.Add (newModels);
					// Models stay hidden until the layout loop below places them.
					newModels.SetActive (false);
				}
			}
		}
		// The page starts on the first member of the party in PreTeamIndex. That is 0 after Back,
		// and the last shown party after EditPress or OpenDetial.
		CurrentInfoCharacterIndex = 0;
		CurrentPartyIndex = PreTeamIndex;
		// 設定最上面
		if (CurrentPartyIndex == 0) {
			TeamLabel.text = DataTableManager.GetTableString (50231);//"1隊";
		}else if(CurrentPartyIndex == 1){
			TeamLabel.text = DataTableManager.GetTableString (50232);//"2隊";
		}else if(CurrentPartyIndex == 2){
			TeamLabel.text = DataTableManager.GetTableString (50233);//"3隊";
		}
		// The line is lit and the button dimmed when this party is already the saved main party.
		if(CurrentPartyIndex == GameMain.saveData.NowPartyIndex){
			SelectSprite.spriteName = TeamLineOpenSpriteStr;
			ChangeTeamBtnIcon.spriteName = TeamBtbCloseSpriteStr;
		}else{
			SelectSprite.spriteName = TeamLineCloseSpriteStr;
			ChangeTeamBtnIcon.spriteName = TeamBtbOpenSpriteStr;
		}
		// The panel shows the party's first entry; an id of 0, or one not in PlayerPack, blanks
		// it.
		if(GameMain.Inst.PlayerPack.ContainsKey(GameMain.Inst.Partys [CurrentPartyIndex] [0])){
			SetCharacterInfo (GameMain.Inst.PlayerPack [GameMain.Inst.Partys [CurrentPartyIndex] [0]]);
		}else{
			SetCharacterInfo ();
		}
		// set Team Index Light
		SetTeamIndexIcon ();
		// 設定去哪個位置
		int OffsetCoefficient = -CurrentPartyIndex;
		// 顯示角色
		for (int idxp = 0; idxp < CharacModels.Count; idxp++) {
			// Each model gets exactly one TweenPosition here, left disabled until RotateTeam or
			// ChangeTeamBehevior sets it up and plays it.
			TweenPosition tp = CharacModels [idxp].AddComponent<TweenPosition> ();
			tp.enabled = false;
			// Slot within the party; this layout expects five entries per party to match the five
			// slots.
			int Idx = idxp%5;
			if(Idx == 0 && idxp != 0){
				OffsetCoefficient++;
			}
			CharacModels [idxp].transform.position 	= TeamMamberPos [Idx];
			CharacModels [idxp].SetActive (true);
			CharacModels [idxp].transform.position  = new Vector3 (CharacModels [idxp].transform.position.x - CHARACTER_OFFSET * OffsetCoefficient, CharacModels [idxp].transform.position.y, CharacModels [idxp].transform.position.z);
		}
		UI000_Common.Inst.ShowTipLoading (false);
		GameMain.Inst.toolToggle3DCamera (1);
		// The page is shown only once the models and labels are ready.
		gameObject.SetActive (true);
	}
	private bool IsPressOn;
	// 開始長壓
	public void OnCharaUpPress(){
		IsPressOn = true;
	}
	// 放開角色抬右
	public void OnCharaUpRelease(){

		if (ReleasePoint != Vector2.zero) {
			if (ReleasePoint.x > 0) {
				RotateTeam (true);
			} else if (ReleasePoint.x < 0) {
				RotateTeam (false);
			}
		}
		IsPressOn = false;
	}
	void Update(){
		if (IsPressOn) {
			ReleasePoint = GameMain.Inst.GetTouchAxis ();
		}
	}
	// 旋轉
	public void RotateTeam(bool MoveTo){
		// Any nonzero id makes the sum nonzero, so this tests whether the party has at least one
		// member.
		uint SumTeamMember = 0;
		for (int ix = 0; ix < GameMain.Inst.Partys [CurrentPartyIndex].Count; ix++) {
			SumTeamMember +=  GameMain.Inst.Partys[CurrentPartyIndex] [ix];
		}
		if (IsMoveing || SumTeamMember == 0) {
			return;
		}
		IsMoveing = true;
		// Copy of the slot positions, so the lookups below work against the fixed slot list.
		List<Vector3> TempPos = new List<Vector3> (TeamMamberPos);
		if (MoveTo) {
			if(CurrentInfoCharacterIndex+1 >= 5){
				CurrentInfoCharacterIndex = 0;
			}else{
				CurrentInfoCharacterIndex++;
			}
		}else{
			if(CurrentInfoCharacterIndex <= 0){
				CurrentInfoCharacterIndex = 4;
			}else{
				CurrentInfoCharacterIndex--;
			}
		}
		for (int i = 0; i < CharacModels.Count; i++) {
			// Finds the slot the model sits on exactly. Other parties' models are offset by
			// multiples of CHARACTER_OFFSET and also fail the name check, so Find returns the
			// default Vector3.zero and they are skipped.
			Vector3 ThePosition = TempPos.Find(x =>{ if(x == CharacModels[i].transform.position && CharacModels[i].name == CurrentPartyIndex.ToString()){return true;}return false;});
			if(ThePosition == Vector3.zero){
				continue;
			}
			// With five slots, MoveTo true sends a model on slot 0 to slot 4 and one on slot 3 to
			// slot 2; MoveTo false sends slot 4 to slot 0.
			int ToIndex = 0;
			if(MoveTo){
				if(TempPos.IndexOf(ThePosition)==0){
					ToIndex = TempPos.Count-1;
				}else{
					ToIndex = TempPos.IndexOf(ThePosition)-1;
				}
			}else{
				if(TempPos.IndexOf(ThePosition)==TempPos.Count-1){
					ToIndex = 0;
				}else{
					ToIndex = TempPos.IndexOf(ThePosition)+1;
				}
			}
			TweenPosition tp = CharacModels[i].GetComponent<TweenPosition>();
			tp.from = CharacModels[i].transform.position;
			tp.to = TempPos[ToIndex];
			tp.duration = 0.2f;
			tp.ResetToBeginning();
			tp.PlayForward();
			tp.enabled = true;
			// Added as a one-shot callback on each moved model's tween, so RotateFinish runs once
			// per model as each tween ends.
			EventDelegate.Add(tp.onFinished, RotateFinish,true);
		}
	}
	/// <summary>
	/// Releases the lock and shows the member at CurrentInfoCharacterIndex; reading index 4 needs
	/// the party list to hold at least five entries.
	/// </summary>
	void RotateFinish(){
		IsMoveing = false;
		List<uint> party = GameMain.Inst.Partys [CurrentPartyIndex];
		uint PartyMemberIndex = party [CurrentInfoCharacterIndex];
		if(GameMain.Inst.PlayerPack.ContainsKey(PartyMemberIndex)){
			SetCharacterInfo(GameMain.Inst.PlayerPack [PartyMemberIndex]);
		}else{
			SetCharacterInfo();
		}
		// set Team Index Light
		SetTeamIndexIcon();
	}
	// 改變隊伍
	public void ChangeTeamRight(){
		if (IsMoveing) {
			return;
		}
		SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
		// 移動
		int ToIndex = CurrentPartyIndex;
		if (ToIndex+1 >= 3) {
			ToIndex = 2;
		}else{
			ToIndex++;
		}
		StartCoroutine (ChangeTeamBehevior (ToIndex));
	}
	/// <summary>
	/// Mirror of ChangeTeamRight, clamped at 0.
	/// </summary>
	public void ChangeTeamLeft(){
		if (IsMoveing) {
			return;
		}
		SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
		// 移動
		int ToIndex = CurrentPartyIndex;
		if (ToIndex-1 < 0) {
			ToIndex = 0;
		}else{
			ToIndex--;
		}
		StartCoroutine (ChangeTeamBehevior (ToIndex));
	}
	// 改變隊伍到哪個Index
	public void ChangeToIndex(string Index){
		if (IsMoveing) {
			return;
		}
		SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
		StartCoroutine (ChangeTeamBehevior(Convert.ToInt32(Index)));
	}
	/// <summary>
	/// Leaves only when GameMain.CheckTeamMember passes; otherwise it shows table string 50236 and
	/// stays. On leaving it destroys the models and resets PreTeamIndex, so the next open starts on
	/// party 0. It then returns to the main page or the local camp by game state.
	/// </summary>
	public void Back(){
		SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
		bool IsTeamMemberCheck = GameMain.Inst.CheckTeamMember ();
		if (!IsTeamMemberCheck) {
			UI000_Common.Inst.ShowConfirmDialog (DataTableManager.GetTableString (50236), null);
		} else {
			Close3DChara ();
			PreTeamIndex = 0;
			if (GameMain.Inst.gameState == GameState.Main) {
				GameMain.Inst.ShowUI (UIMember.UI002_Main);
			} else {
				GameMain.Inst.ShowUI (UIMember.UI014_LocalCamp);
			}
		}
	}
	// 點編輯
	public void EditPress(){
		SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
		PreTeamIndex = CurrentPartyIndex;
		Close3DChara ();
		GameMain.Inst.NowPartyIndex = CurrentPartyIndex;
		UI000_Common.Inst.OpenAlphaMask (0.3f, 1, null);
		GameMain.Inst.ShowUI (UIMember.UI007_TeamEdit);
	}

	/// <summary>
	/// The tIdx-- in the header and the tIdx++ in the body cancel out, so each pass destroys and
	/// removes element 0 until the list is empty.
	/// </summary>
	private void Close3DChara(){
		for (int tIdx = 0; tIdx < CharacModels.Count; tIdx--) {
			Destroy (CharacModels [tIdx]);
			CharacModels.RemoveAt (tIdx);
			tIdx++;
		}
	}

	// 設定lable資訊
	private void SetCharacterInfo(PlayerBaseUnit pbData = null){
		if (pbData == null) {
			CharaInfoAttribute.spriteName = string.Empty;
			for (int rIdx = 0; rIdx < CharaInfoRare.Count; rIdx++) {
				CharaInfoRare [rIdx].SetActive (false);
			}
			CharaInfoLVLabel.text = string.Empty; 		// Lv
			CharaInfoCostLable.text = string.Empty; 	// Cost
			CharaInfoRaceLable.text = string.Empty; 	// 種族
			CharaInfoHpLable.text = string.Empty; 		// HP
			CharaInfoAtkLable.text = string.Empty; 		// attack
			CharaInfoSkillIcon.spriteName = string.Empty; 	// Icon
			CharaInfoSkillName.text = string.Empty; 	// Skill
			CharaInfoSkillDescription.text = string.Empty; // SkillText
			CharaInfoHpTierLable.text = string.Empty; 	// hp Bonus
			CharaInfoAtkTierLable.text = string.Empty; 	// atk Bonus
			CharaInfoOccuLable.text = string.Empty; 	// 職業
			CharaInfoOccuIcon.spriteName = string.Empty;	//職業icon
			CharaInfoFlyIcon.spriteName = string.Empty;	//飛行 icon
		}else{
			CharaInfoAttribute.spriteName = pbData.MData.GetAttributeIcon();
			for (int rIdx = 0; rIdx < CharaInfoRare.Count; rIdx++) {
				// Only the mark at index Rare-1 is shown, so Rare 3 lights the third child; a Rare
				// outside the child count shows none.
				if(rIdx +1 == pbData.MData.Rare){
					CharaInfoRare [rIdx].SetActive (true);
				}else{
					CharaInfoRare [rIdx].SetActive (false);
				}
			}
			CharaInfoOccuIcon.spriteName = pbData.MData.GetOccuIcon();
			CharaInfoFlyIcon.spriteName = pbData.MData.GetFlyIcon();

			CharaInfoLVLabel.text = pbData.Lv.ToString(); 	// Lv
			CharaInfoCostLable.text = pbData.MData.Cost.ToString(); 	// Cost
			CharaInfoRaceLable.text = DataTableManager.GetTableString (pbData.MData.Race); 	// 種族
			CharaInfoHpLable.text = pbData.GetHp().ToString();		// HP
			CharaInfoOccuLable.text = pbData.MData.GetOccuStr();	// 職業
			CharaInfoAtkLable.text = pbData.GetAtk().ToString(); 	// attack
			SkillData sk = DataTableManager.GetSkillData (pbData.MData.Skill1);
			CharaInfoSkillIcon.spriteName = sk.Art; 	// Icon
			CharaInfoSkillName.text = pbData.DetialSkillTitle(); 	// Skill
			CharaInfoSkillDescription.text = DataTableManager.GetTableString (sk.Descripts); // SkillText
			// The bonus lines stay blank when the unit has neither tiers nor evolutions.
			if (pbData.Ability.Tier == 0 && pbData.Ability.EvoCount == 0) {
				CharaInfoHpTierLable.text = string.Empty; 	// hp Bonus
				CharaInfoAtkTierLable.text = string.Empty; 	// atk Bonus
			} else {
				// Bonus percent is Tier times the per-rarity rate plus EvoCount times 3, with
				// rates 15, 12, 6, 5, 5 for Rare 1 to 5 and 0 otherwise. For Rare 2, Tier 3,
				// EvoCount 1 that gives 36 + 3, shown as "+39%" for both HP and attack.
				int TierSum = 0;
				int PerRareTier = 0;
				if (pbData.MData.Rare == 1) {
					PerRareTier = 15;
				} else if (pbData.MData.Rare == 2) {
					PerRareTier = 12;
				} else if (pbData.MData.Rare == 3) {
					PerRareTier = 6;
				} else if (pbData.MData.Rare == 4) {
					PerRareTier = 5;
				} else if (pbData.MData.Rare == 5) {
					PerRareTier = 5;
				}
				TierSum += pbData.Ability.Tier * PerRareTier;
				TierSum += pbData.Ability.EvoCount * 3;
				CharaInfoHpTierLable.text = "+" + TierSum + "%"; 	// hp Bonus
				CharaInfoAtkTierLable.text = "+" + TierSum + "%"; 	// atk Bonus
			}
		}
	}
	// 設定隊伍Index Icon
	private void SetTeamIndexIcon(){
		// set Team Index Light
		for (int tIdx = 0; tIdx < TeamIndexIcons.Count; tIdx++) {
			if (tIdx == CurrentPartyIndex) {
				TeamIndexIcons[tIdx].transform.Find("Enable").gameObject.SetActive(true);
			} else {
				TeamIndexIcons[tIdx].transform.Find("Enable").gameObject.SetActive(false);
			}
		}
	}
	/// <summary>
	/// Saves the shown party as the main party only if it holds a nonzero id; an all-empty party
	/// gets table string 50236 instead. The byte stored in save data is what Init and
	/// ChangeTeamBehevior compare against to pick the sprites.
	/// </summary>
	public void SetMainTeam(){
		SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
		List<uint> party = GameMain.Inst.Partys [CurrentPartyIndex];
		bool e = false;
		for(int ix = 0;ix < party.Count;ix++){
			if(party[ix] != 0){
				e = true;
				break;
			}
		}
		if (e) {
			GameMain.saveData.NowPartyIndex = (byte)CurrentPartyIndex;
			SelectSprite.spriteName = TeamLineOpenSpriteStr;
			ChangeTeamBtnIcon.spriteName = TeamBtbCloseSpriteStr;
		} else {
			UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString (50236), null);
		}
	}

	/// <summary>
	/// Slides all models by CHARACTER_OFFSET times (ToIndex - CurrentPartyIndex) over 0.5 s; party
	/// 0 to 2 adds 20 to x, which puts party ToIndex on the slots under the Init layout. The wait
	/// matches the tween length, and only then are the index, panel, icons, title and sprites
	/// updated and the lock released.
	/// </summary>
	IEnumerator ChangeTeamBehevior(int ToIndex){
		CurrentInfoCharacterIndex = 0;
		int OffsetCoefficient = ToIndex - CurrentPartyIndex;
		int beforeIndex = CurrentPartyIndex;
		for (int i = 0; i < CharacModels.Count; i++) {
			TweenPosition tp = CharacModels [i].GetComponent<TweenPosition> ();
			tp.from = CharacModels[i].transform.position;
			tp.to = new Vector3(CharacModels[i].transform.position.x + CHARACTER_OFFSET * OffsetCoefficient, CharacModels[i].transform.position.y, CharacModels[i].transform.position.z);
			tp.duration = 0.5f;
			tp.ResetToBeginning ();
			tp.PlayForward ();
			tp.enabled = true;
		}
		// Set before the yield, so handlers fired during the slide return early.
		IsMoveing = true;
		yield return new WaitForSeconds (0.5f);
		CurrentPartyIndex = ToIndex;
		List<uint> party = GameMain.Inst.Partys [CurrentPartyIndex];
		uint PartyMemberIndex = party [0];
		if(GameMain.Inst.PlayerPack.ContainsKey(PartyMemberIndex)){
			SetCharacterInfo(GameMain.Inst.PlayerPack [PartyMemberIndex]);
		}else{
			SetCharacterInfo();
		}
		// set Team Index Light
		SetTeamIndexIcon ();
		IsMoveing = false;

		if (CurrentPartyIndex == 0) {
			TeamLabel.text = DataTableManager.GetTableString (50231);//"1隊";
		}else if(CurrentPartyIndex == 1){
			TeamLabel.text = DataTableManager.GetTableString (50232);//"2隊";
		}else if(CurrentPartyIndex == 2){
			TeamLabel.text = DataTableManager.GetTableString (50233);//"3隊";
		}
		if(CurrentPartyIndex == GameMain.saveData.NowPartyIndex){
			SelectSprite.spriteName = TeamLineOpenSpriteStr;
			ChangeTeamBtnIcon.spriteName = TeamBtbCloseSpriteStr;
		}else{
			SelectSprite.spriteName = TeamLineCloseSpriteStr;
			ChangeTeamBtnIcon.spriteName = TeamBtbOpenSpriteStr;
		}
	}
	// 打開角色介紹
	public void OpenDetial(){
		SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
		List<uint> party = GameMain.Inst.Partys [CurrentPartyIndex];
		uint PartyMemberIndex = party [CurrentInfoCharacterIndex];
		if(GameMain.Inst.PlayerPack.ContainsKey(PartyMemberIndex)){
			gameObject.SetActive (false);
			UI000_Common.Inst.OpenAlphaMask (0.3f, 1, null);
			PreTeamIndex = CurrentPartyIndex;
			Close3DChara ();
			UI009_MemberDetials.Inst.Open (GameMain.Inst.PlayerPack [PartyMemberIndex],true);
		}else if(PartyMemberIndex == 0){
			UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(50242), null);
		}else{
			print ("隊伍沒出現的數字 " + PartyMemberIndex);
		}
	}

	/// <summary>
	/// Range 0..4; moved by RotateTeam and reset to 0 on open and on team change.
	/// </summary>
	private int CurrentInfoCharacterIndex;	// 某隊隊員Index
	/// <summary>
	/// Index into GameMain.Partys; the handlers keep it within 0..2 apart from ChangeToIndex, which
	/// uses the parsed value as given.
	/// </summary>
	private int CurrentPartyIndex;			// 某隊Index TeamManager
	/// <summary>
	/// Party shown by the next Init.
	/// </summary>
	private int PreTeamIndex;				// 之前某隊Index
	private int PreInfoCharacterIndex;		// 之前設定角色Index
	/// <summary>
	/// Distance on x between neighbouring parties' rows of models.
	/// </summary>
	private const int CHARACTER_OFFSET = 10;// 角色3D偏移大小
	private UILabel BackBtnLabel;
	private UILabel EditBtnLabel;
	// setting btn
	public void OpenSetting(TweenPosition tween, UISprite SettingSpri){
		GameMain.Inst.SettingOpen (tween, SettingSpri);
	}
	public void AudioSetting(TweenPosition tween, UISprite SettingSpri){
		GameMain.Inst.AudioSetting (tween, SettingSpri); }
	public void MusicSetting(TweenPosition tween, UISprite SettingSpri){
		GameMain.Inst.MusicSetting (tween, SettingSpri); }
	public void FBSetting(TweenPosition tween, UISprite SettingSpri){
		GameMain.Inst.FBSetting (tween, SettingSpri); }
	/// <summary>
	/// Refreshes energy and its recovery timer on each physics step, so both keep updating while
	/// the page is open.
	/// </summary>
	private void FixedUpdate(){
		MoveLabel.text = GameMain.saveData.Energy.ToString();
		EnergyRcTimeLabel.text = GameMain.Inst.funcGetRecoverEnergyTimerString();
	}
}
