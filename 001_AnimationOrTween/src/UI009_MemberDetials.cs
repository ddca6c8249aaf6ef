/*
 * Shows one monster's detail panel: top-bar currency and energy, stats and bonus texts, rarity
 * stars, ability and skill text, an advance (tier-up) section and a rotatable 3D model. Awake
 * caches the child widgets by path, builds the ten-row advance table and hides the panel. Open
 * fills every widget from a PlayerBaseUnit and GameMain.saveData, then shows the panel.
 * AdvanceClick spends the current tier's costs, raises Tier and calls Open again to redraw. The
 * tween end callbacks cycle the bonus texts, Update rotates the model while it is pressed,
 * FixedUpdate refreshes energy and counts down the attack lock, and Back returns to the screen
 * named by MonDetailFromState.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI009_MemberDetials : MonoBehaviour {
	/// <summary>
	/// Assigned in Awake, so it stays null until this panel's object has been awakened once.
	/// </summary>
	public static UI009_MemberDetials Inst;												// singleton reference
	/// <summary>
	/// Tier cap and also the row count of MonsterAdvanceDatas, so any tier below it can index the
	/// table directly.
	/// </summary>
	const byte ADVENCE_TIER_LIMIT = 10;
	#region Label
	UILabel CoinLabel,GoldLabel, TitleLabel, PlayerLevel, HeartLabel, HeartMaxLabel,MoveLabel,MoveMaxLabel,EnergyRcTimeLabel;
	UISprite PlayerExp;

	// right info
	UISprite AttributeIcon,OccupationIcon,MoveTypeIcon,AtkGraphes, MoveGraphes;
	UILabel CostLabel,OccuLabel, RaceLabel, HpLabel, AtkLabel, HpPlusLabel, AtkPlusLabel,IncLabel;
	/// <summary>
	/// Bonus texts shared by both plus labels; Open rebuilds the list with zero, one or two
	/// entries.
	/// </summary>
	List<string> HpPlusString = new List<string>();
	/// <summary>
	/// Each counter is raised when its tween ends, and the text shown is the list entry at counter
	/// modulo Count, so two entries alternate.
	/// </summary>
	int HpPlusCounter=0,AtkPlusCounter=0;

	// right info text
	UILabel CostTextLabel, OccuTextLabel, RaceTextLabel, HpTextLabel, AtkTextLabel, IncTextLabel;
	/// <summary>
	/// One star object per rarity, in child order; child i is shown only when Rare equals i+1.
	/// </summary>
	List<GameObject> Rares = new List<GameObject>();

	// ability and skill
	UISprite AbilityIcon,SkillIcon;
	UILabel AbilityTitleLabel, AbilityDescriptLabel;
	UILabel SkillTitleLabel, SkillDescriptLabel;

	// Advance
	GameObject AdvBtnObj;
	UILabel AdvCurrentUpLabel,UpgradeDesLabel;
	GameObject AdvObjs;
	GameObject LVObj,CoinObj,GoldObj,AttriObj;
	UISprite AdvBtnSpri;
	/// <summary>
	/// Row i holds the requirements for going from tier i to tier i+1.
	/// </summary>
	List<MonsterAdvanceData> MonsterAdvanceDatas = new List<MonsterAdvanceData> ();						// MonsterAdvanceDatas

	// current handle player info
	PlayerBaseUnit DetialPBData;

	// Charac 3D Object
	public GameObject CharacModel;
	GameObject EvoTargetCharacModel;
	/// <summary>
	/// Touch axis sampled at press and at release; equal values mean a tap rather than a drag in
	/// Charac3DClick.
	/// </summary>
	Vector2 Charac3DPressVec = new Vector2(), Charac3DReleaseVec = new Vector2();
	UILabel BackBtnLabel;
	bool Charac3DPressOn=false;

	/// <summary>
	/// Seconds left of the running attack animation; a new attack starts only once FixedUpdate has
	/// counted it below one frame's delta.
	/// </summary>
	float AttackTime;
	#endregion

	/// <summary>
	/// Each Find path must exist under this panel, or GetComponent on the null result throws and
	/// the rest of Awake is skipped.
	/// </summary>
	void Awake() {
		Inst = this;
		CoinLabel = transform.Find("UpPanel/CoinLabel").GetComponent<UILabel>();
		GoldLabel = transform.Find("UpPanel/GoldLabel").GetComponent<UILabel>();
		TitleLabel = transform.Find("UpPanel/TitleLabel").GetComponent<UILabel>();
		PlayerLevel = transform.Find("UpPanel/PlayerLvLabel").GetComponent<UILabel>();
		PlayerExp = transform.Find("UpPanel/ExpUpLine").GetComponent<UISprite>();

		HeartLabel = transform.Find("UpPanel/HeartLabel").GetComponent<UILabel>();
		HeartMaxLabel = transform.Find("UpPanel/HeartMaxLabel").GetComponent<UILabel>();
		MoveLabel = transform.Find("UpPanel/MoveLabel").GetComponent<UILabel>();
		MoveMaxLabel = transform.Find("UpPanel/MoveMaxLabel").GetComponent<UILabel>();
		EnergyRcTimeLabel = transform.Find("UpPanel/EnergyRcTimeLabel").GetComponent<UILabel>();

		AttributeIcon = transform.Find("PlayerAttribute").GetComponent<UISprite>();
		OccupationIcon = transform.Find("RightInfo/OccuIcon").GetComponent<UISprite>();
		MoveTypeIcon = transform.Find("RightInfo/MoveIcon").GetComponent<UISprite>();
		AtkGraphes = transform.Find("RightInfo/AtkGraphaic").GetComponent<UISprite>();
		MoveGraphes = transform.Find("RightInfo/MoveGraphaic").GetComponent<UISprite>();

		CostLabel = transform.Find("RightInfo/CostLabel").GetComponent<UILabel>();
		OccuLabel = transform.Find("RightInfo/OccuLabel").GetComponent<UILabel>();
		RaceLabel = transform.Find("RightInfo/RaceLabel").GetComponent<UILabel>();
		HpLabel = transform.Find("RightInfo/HpLabel").GetComponent<UILabel>();
		AtkLabel = transform.Find("RightInfo/AtkLabel").GetComponent<UILabel>();
		HpPlusLabel = transform.Find("RightInfo/HpPlusLabel").GetComponent<UILabel>();
		AtkPlusLabel = transform.Find("RightInfo/AtkPlusLabel").GetComponent<UILabel>();
		IncLabel = transform.Find("RightInfo/IncLabel").GetComponent<UILabel>();

		CostTextLabel = transform.Find("RightInfo/CostText").GetComponent<UILabel>();
		OccuTextLabel = transform.Find("RightInfo/OccuText").GetComponent<UILabel>();
		RaceTextLabel = transform.Find("RightInfo/RaceText").GetComponent<UILabel>();
		HpTextLabel = transform.Find("RightInfo/HpText").GetComponent<UILabel>();
		AtkTextLabel = transform.Find("RightInfo/AtkText").GetComponent<UILabel>();
		IncTextLabel = transform.Find("RightInfo/IncText").GetComponent<UILabel>();

		// Child order under ChaRareObj decides which star object matches which rarity.
		Transform RareObj = transform.Find("ChaRareObj");
		for (int i=0;i<RareObj.childCount;i++) {
			Rares.Add(RareObj.GetChild(i).gameObject);
		}

		AbilityIcon = transform.Find("AbilityIcon").GetComponent<UISprite>();
		AbilityTitleLabel = transform.Find("AbilityInfoTitle").GetComponent<UILabel>();
		AbilityDescriptLabel = transform.Find("AbilityInfoContant").GetComponent<UILabel>();

		SkillIcon = transform.Find("skillIcon").GetComponent<UISprite>();
		SkillTitleLabel = transform.Find("skillInfoTitle").GetComponent<UILabel>();
		SkillDescriptLabel = transform.Find("skillInfoContant").GetComponent<UILabel>();

		// Advance
		AdvBtnObj = transform.Find("UpgradeObj").gameObject;
		AdvBtnSpri = transform.Find("UpgradeObj/CurrentBtnObj/Btn").GetComponent<UISprite>();
		AdvCurrentUpLabel = transform.Find("UpgradeObj/CurrentBtnObj/CurrentUpLabel").GetComponent<UILabel>();
		UpgradeDesLabel = transform.Find("UpgradeObj/UpgradeDesLabel").GetComponent<UILabel>();

		AdvObjs = transform.Find("UpgradeObj/AdvObjs").gameObject;
		LVObj = transform.Find("UpgradeObj/AdvObjs/LVObj").gameObject;
		CoinObj = transform.Find("UpgradeObj/AdvObjs/CoinObj").gameObject;
		GoldObj = transform.Find("UpgradeObj/AdvObjs/GoldObj").gameObject;
		AttriObj = transform.Find("UpgradeObj/AdvObjs/AttriObj").gameObject;
	
		// button
		BackBtnLabel = transform.Find("BackObj/Label").GetComponent<UILabel>();

		// init monster advance data
		InitMonsterAdvanceData ();
		
		// hide this object
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Columns are level, coin, gold and debris. Coin rows have zero gold and gold rows have zero
	/// coin, so only one currency is ever charged. Example: tier 4 needs level 50, 99999 coin and
	/// 20 debris; tier 5 needs level 60, 100 gold and 50 debris.
	/// </summary>
	void InitMonsterAdvanceData() {
		MonsterAdvanceDatas = new List<MonsterAdvanceData>();
		MonsterAdvanceDatas.Add (new MonsterAdvanceData (10, 10000, 0, 0));
		MonsterAdvanceDatas.Add (new MonsterAdvanceData (20, 15000, 0, 0));
		MonsterAdvanceDatas.Add (new MonsterAdvanceData (30, 30000, 0, 0));
		MonsterAdvanceDatas.Add (new MonsterAdvanceData (40, 50000, 0, 0));
		MonsterAdvanceDatas.Add (new MonsterAdvanceData (50, 99999, 0, 20));
		MonsterAdvanceDatas.Add (new MonsterAdvanceData (60, 0, 100, 50));
		MonsterAdvanceDatas.Add (new MonsterAdvanceData (70, 0, 150, 100));
		MonsterAdvanceDatas.Add (new MonsterAdvanceData (80, 0, 200, 150));
		MonsterAdvanceDatas.Add (new MonsterAdvanceData (90, 0, 250, 200));
		MonsterAdvanceDatas.Add (new MonsterAdvanceData (100, 0, 300, 250));
	}

	/// <summary>
	/// Redraws every widget from pbData. SetPlayer false skips loading the 3D model, and so does an
	/// already existing model.
	/// </summary>
	public void Open(PlayerBaseUnit pbData, bool SetPlayer=true) {
		// The game state is saved at the start of each Open, including the redraw after a
		// successful advance.
		GameMain.Inst.Save ();

		DetialPBData = pbData;

		// Refresh TopBar
		CoinLabel.text = GameMain.saveData.Coin.ToString ();
		GoldLabel.text = GameMain.saveData.Gold.ToString () ;

		// Left Top Info
		TitleLabel.text = DataTableManager.GetTableString (pbData.MData.NameID);
		PlayerLevel.text = pbData.Lv.ToString();

		HeartLabel.text = GameMain.saveData.Hp.ToString();
		HeartMaxLabel.text = "/" + 10;
		MoveMaxLabel.text = "/" + GameMain.saveData.EnergyLimitValue;
		// Right Top Info
		if(pbData.Ability.EvoCount>=100){
			IncLabel.text = "MAX";
		}else{
			IncLabel.text = pbData.Ability.EvoCount.ToString();
		}
		AttributeIcon.spriteName =pbData.MData.GetAttributeIcon();
		OccupationIcon.spriteName = pbData.MData.GetOccuIcon();
		AtkGraphes.spriteName = pbData.AtkGraphisStr();
		MoveGraphes.spriteName = pbData.MoveGraphisStr();
		MoveTypeIcon.spriteName = pbData.MData.GetFlyIcon();

		// Right Bottom Info
		CostLabel.text = pbData.MData.Cost.ToString();
		OccuLabel.text = pbData.OccupationStr();
		RaceLabel.text = pbData.RaceStr();
		HpLabel.text = pbData.GetHp().ToString();
		AtkLabel.text = pbData.GetAtk ().ToString();
		CostTextLabel.text = DataTableManager.GetTableString(50020);
		OccuTextLabel.text = DataTableManager.GetTableString(50024);
		RaceTextLabel.text = DataTableManager.GetTableString(50018);
		HpTextLabel.text = DataTableManager.GetTableString(50022);
		AtkTextLabel.text = DataTableManager.GetTableString(50023);
		IncTextLabel.text = DataTableManager.GetTableString(50043);
		BackBtnLabel.text = DataTableManager.GetTableString(50027);

		// The bar fill is current exp divided by the exp that ToolLevelTransExp gives for the
		// current level.
		PlayerExp.fillAmount = pbData.Ability.currentExp / (float) PlayerBaseUnit.ToolLevelTransExp (pbData.Ability.Lv);

		HpPlusString = new List<string>();
		// With no tier and no EvoCount the bonus list stays empty, so both plus labels are hidden
		// and their fade tweens are disabled.
		if(pbData.Ability.Tier==0 && pbData.Ability.EvoCount==0){
			AtkPlusLabel.text = string.Empty;
			HpPlusLabel.gameObject.SetActive(false);
			HpPlusLabel.GetComponent<TweenAlpha>().enabled = false;
			AtkPlusLabel.gameObject.SetActive(false);
			AtkPlusLabel.GetComponent<TweenAlpha>().enabled = false;
		}else{
			if(pbData.Ability.Tier>0){
				// Percent per tier by rarity; rarity 2 at tier 3 gives "UP. +36%". A rarity
				// outside 1–5 leaves 0 and shows +0%.
				int TierPlus = 0;
				if(pbData.MData.Rare == 1){
					TierPlus = 15;
				}else if(pbData.MData.Rare == 2){
					TierPlus = 12;
				}else if(pbData.MData.Rare == 3){
					TierPlus = 6;
				}else if(pbData.MData.Rare == 4){
					TierPlus = 5;
				}else if(pbData.MData.Rare == 5){
					TierPlus = 5;
				}
				HpPlusString.Add ("UP. +"+(pbData.Ability.Tier * TierPlus).ToString()+"%");
			}
			if(pbData.Ability.EvoCount>0){
				// Each EvoCount adds 3%, so 7 shows "INC. +21%".
				HpPlusString.Add ("INC. +"+(pbData.Ability.EvoCount*3).ToString()+"%");
			}
			HpPlusLabel.gameObject.SetActive(true);
			AtkPlusLabel.gameObject.SetActive(true);
			// Starting at Count makes Count % Count equal 0, so the first entry is shown first.
			HpPlusCounter = HpPlusString.Count;
			AtkPlusCounter = HpPlusString.Count;
			HpPlusLabel.text = HpPlusString[HpPlusCounter%HpPlusString.Count];
			AtkPlusLabel.text = HpPlusString[HpPlusCounter%HpPlusString.Count];
			// Tweens are reset and replayed so that the cycle starts over on every Open.
			TweenAlpha tweenalpha = HpPlusLabel.GetComponent<TweenAlpha>();
			tweenalpha.enabled = true;
			tweenalpha.ResetToBeginning();
			tweenalpha.PlayForward();
			TweenAlpha atkweenalpha = AtkPlusLabel.GetComponent<TweenAlpha>();
			atkweenalpha.enabled = true;
			atkweenalpha.ResetToBeginning();
			atkweenalpha.PlayForward();
		}

		// Advance
		if (pbData.Ability.Tier >= ADVENCE_TIER_LIMIT) {
			AdvBtnSpri.spriteName = "BTN_TURN2";
			AdvCurrentUpLabel.text = DataTableManager.GetTableString(50026);
			UpgradeDesLabel.text = DataTableManager.GetTableString(50235);
			AdvObjs.gameObject.SetActive(false);
		} else {
			MonsterAdvanceData Data = MonsterAdvanceDatas [pbData.Ability.Tier];
			// Grey sprite when any of the four checks that AdvanceClick makes fails; the Coin
			// column decides whether coin or gold is compared.
			if(Data.Lv > pbData.Ability.Lv || (Data.Coin!=0 && GameMain.saveData.Coin<Data.Coin ) || (Data.Coin==0 && GameMain.saveData.Gold<Data.Gold) || Data.DebrisAmount > GameMain.saveData.AttributeTrialDebris[pbData.MData.Attribute]){
				AdvBtnSpri.spriteName = "BTN_TURN2";
			}else{
				AdvBtnSpri.spriteName = "BTN_TURN";
			}
			AdvObjs.SetActive(true);
			LVObj.SetActive(true);
			AttriObj.SetActive(true);


			// Only one of the coin and gold widgets is shown, picked by the same nonzero-Coin
			// rule.
			if(Data.Coin!=0){
				CoinObj.SetActive(true);
				GoldObj.SetActive(false);
			}else{
				CoinObj.SetActive(false);
				GoldObj.SetActive(true);
			}
			// At tier 3 this reads the table text, then " 3/" and a subscript 10 through NGUI's
			// [sub] markup.
			AdvCurrentUpLabel.text = DataTableManager.GetTableString(50026) + " " + pbData.Ability.Tier + "/[sub]"+ADVENCE_TIER_LIMIT+"[/sub]";
			UpgradeDesLabel.text = DataTableManager.GetTableString(50529);
			LVObj.transform.Find ("UpgradeLabel").GetComponent<UILabel> ().text = Data.Lv.ToString ();
			CoinObj.transform.Find ("UpgradeLabel").GetComponent<UILabel> ().text = Data.Coin.ToString ();
			GoldObj.transform.Find ("UpgradeLabel").GetComponent<UILabel> ().text = Data.Gold.ToString ();
			// Needed debris over owned debris, for example "20/35".
			AttriObj.transform.Find ("UpgradeLabel").GetComponent<UILabel> ().text = Data.DebrisAmount+"/"+GameMain.saveData.AttributeTrialDebris[pbData.MData.Attribute];
			// Format "00" pads the attribute to two digits, so attribute 3 gives attriTrial_03.
			AttriObj.transform.Find ("UpgradeIcon").GetComponent<UISprite> ().spriteName = "attriTrial_"+pbData.MData.Attribute.ToString("00");
		}

		// skill information
		SkillData Ability = DataTableManager.GetSkillData(pbData.Ability.NartualSkill);
		AbilityIcon.spriteName = Ability.Art;
		AbilityTitleLabel.text = pbData.DetialAbilityTitle();
		AbilityDescriptLabel.text = DataTableManager.GetTableString(Ability.Descripts);

		SkillData Skill = DataTableManager.GetSkillData(pbData.MData.Skill1);
		SkillIcon.spriteName = Skill.Art;
		SkillTitleLabel.text = pbData.DetialSkillTitle();
		SkillDescriptLabel.text = DataTableManager.GetTableString(Skill.Descripts);
	


		
		// teach panel
		if (GameMain.Inst.MonDetailFromState == MonDetailFrom.UI018_EatCatchMon) {
		}else if(GameMain.Inst.MonDetailFromState == MonDetailFrom.UI018_EatCatchMon_GetNewMon){
			if(UI030_NewLession.Inst!=null && !GameMain.saveData.NewTeachIsOvered_7_3){
				UI030_NewLession.Inst.Open("7_3");
			}
		}else if(GameMain.Inst.MonDetailFromState == MonDetailFrom.UI007_TeamEdit || GameMain.Inst.MonDetailFromState == MonDetailFrom.UI020_HeroShow){
			if (UI030_NewLession.Inst != null && !GameMain.saveData.NewTeachIsOvered_5_1 ) {
				UI030_NewLession.Inst.Open ("5_1");
			}
		}else if (GameMain.Inst.MonDetailFromState == MonDetailFrom.UI012_EatMain_General){
            if (UI030_NewLession.Inst != null && !GameMain.saveData.NewTeachIsOvered_7_3)
            {
                UI030_NewLession.Inst.Open("7_3");
            }
		}else if(GameMain.Inst.MonDetailFromState == MonDetailFrom.UI023_AbilitySelectHero){
			// Coming from AbilitySelectHero, an alpha mask is opened instead of a tutorial.
			UI000_Common.Inst.OpenAlphaMask(1f,1);
		}
			

		for (int i=0;i<Rares.Count;i++){
			if(i+1==pbData.MData.Rare){
				Rares[i].SetActive(true);
			}else{
				Rares[i].SetActive(false);
			}
		}
		// Player
		if (SetPlayer && CharacModel == null) {
			CorutineInstance.Inst.TimeWaitEventStart(delegate() {
				CharacModel = GameMain.Inst.GetModel ("Models/Monster", pbData.MData.Model);
				CharacModel.transform.position = new Vector3(-35,-5,-25);			// basic position, it must be in local area
				NGUITools.SetLayer(CharacModel, 16);				// must set layer to UI3DChar
				GameMain.Inst.toolToggle3DCamera(1);
			}, 0.3f, delegate() {
				if(GameMain.Inst.MonDetailFromState == MonDetailFrom.UI023_AbilitySelectHero){			// particle
					FXMotion ppFloatText = ParticlePool.Inst.LoadParticle((ushort)9828);
		            if (ppFloatText != null)
		            {
						// The icon's UI position is turned into a world position through the alert
						// UI camera, then z is forced to 0.
						ppFloatText.transform.position = GameMain.Inst.UIPosTransWorldPos(AbilityIcon.transform.localPosition, GameMain.Inst._UICamAlert);
						ppFloatText.transform.position=new Vector3(ppFloatText.transform.position.x,ppFloatText.transform.position.y,0);
		                // set layer
		                NGUITools.SetLayer(ppFloatText.gameObject, 20);
		                // active. show
		                ppFloatText.gameObject.SetActive(true);
		            }
				}
			});
		}
		
		//------------------------
		// show
		gameObject.SetActive (true);
		
	}
		
	/// <summary>
	/// Runs when the HP bonus fade ends: it steps to the next bonus text and replays the fade. With
	/// one entry the same text repeats.
	/// </summary>
	public void HpPlusLabelEnd(TweenAlpha ta){
		HpPlusCounter++;
		HpPlusLabel.text = HpPlusString[HpPlusCounter%HpPlusString.Count];
		ta.ResetToBeginning();
		ta.PlayForward();
	}
		
	/// <summary>
	/// Counterpart for the attack label; it reads from the same shared list and replays its own
	/// tween.
	/// </summary>
	public void AtkPlusLabelEnd(TweenAlpha ta){
		AtkPlusCounter++;
		AtkPlusLabel.text = HpPlusString[HpPlusCounter%HpPlusString.Count];
		ta.ResetToBeginning();
		ta.PlayForward();
	}
	// ------------------------

	// Advance
	public void AdvanceClick() {
		SoundManager.Inst.PlayAudio ("Sound/Audio/Click04");
		if (DetialPBData.Ability.Tier >= ADVENCE_TIER_LIMIT) {
			UI000_Common.Inst.ShowConfirmDialog (DataTableManager.GetTableString (50235), null);
		} else {
			MonsterAdvanceData Data = MonsterAdvanceDatas [DetialPBData.Ability.Tier];
			if (Data.Lv > DetialPBData.Ability.Lv) {
				// not enough level
				UI000_Common.Inst.ShowConfirmDialog (DataTableManager.GetTableString (50528), null);
			} else if (Data.Coin!=0 && GameMain.saveData.Coin < Data.Coin) {
				// not enough coin
				UI000_Common.Inst.ShowConfirmDialog (DataTableManager.GetTableString (50102), null);
			} else if (Data.Coin==0 && GameMain.saveData.Gold < Data.Gold) {
				// not enough gold
				UI000_Common.Inst.ShowConfirmDialog (DataTableManager.GetTableString (50103), null);
			} else if (Data.DebrisAmount > GameMain.saveData.AttributeTrialDebris[DetialPBData.MData.Attribute]) {
				string ErrorText = string.Empty ;
				// Message chosen by attribute; attribute 1 or any value above 7 leaves an empty
				// text.
				if (DetialPBData.MData.Attribute == 0) {
					ErrorText = DataTableManager.GetTableString (50500);
				} else if (DetialPBData.MData.Attribute == 2) {
					ErrorText = DataTableManager.GetTableString (50494);
				} else if (DetialPBData.MData.Attribute == 3) {
					ErrorText = DataTableManager.GetTableString (50495);
				} else if (DetialPBData.MData.Attribute == 4) {
					ErrorText = DataTableManager.GetTableString (50496);
				} else if (DetialPBData.MData.Attribute == 5) {
					ErrorText = DataTableManager.GetTableString (50497);
				} else if (DetialPBData.MData.Attribute == 6) {
					ErrorText = DataTableManager.GetTableString (50498);
				} else if (DetialPBData.MData.Attribute == 7) {
					ErrorText = DataTableManager.GetTableString (50499);
				}
				UI000_Common.Inst.ShowConfirmDialog (ErrorText, null);
			} else {
				// The particle id is 9900 plus the attribute, so attribute 3 loads 9903.
				ushort parID = 9900;
				parID += DetialPBData.MData.Attribute;
				// add particle
				FXMotion ppHero = ParticlePool.Inst.LoadParticle(parID);
	            if (ppHero != null)
	            {
					// Placed at the 3D model, so this needs CharacModel to have been loaded.
					ppHero.transform.position = CharacModel.transform.position;
	                ppHero.gameObject.SetActive(true);
	                // set layer
	                NGUITools.SetLayer(ppHero.gameObject, 16);
	            }	
				SoundManager.Inst.PlayAudio("Sound/Audio/upgrade");
				DetialPBData.Ability.Tier ++;
				// Both columns are subtracted, but the table keeps one of them zero on every row.
				GameMain.saveData.Coin -= Data.Coin;
				GameMain.saveData.Gold -= Data.Gold;
				// Debris is stored as ushort, hence the cast on the amount spent.
				GameMain.saveData.AttributeTrialDebris[DetialPBData.MData.Attribute] -= (ushort)Data.DebrisAmount;
				// Redraw with the raised tier; the model already exists, so it is not reloaded.
				Open (DetialPBData);
			}
		}
	}
		

	// back to select hero UI or local screen
	public void Back() {
		SoundManager.Inst.PlayAudio ("Sound/Audio/Click04");
		// Once destroyed, the model compares equal to null, so the next Open loads a new one.
		Destroy (CharacModel);
		gameObject.SetActive (false);
		UI000_Common.Inst.OpenAlphaMask(0.3f);
		
		if (GameMain.Inst.MonDetailFromState == MonDetailFrom.UI007_TeamEdit) {
			GameMain.Inst.ShowUI(UIMember.UI007_TeamEdit);
		}else if(GameMain.Inst.MonDetailFromState == MonDetailFrom.UI004_BattleTeam){
			GameMain.Inst.ShowUI(UIMember.UI004_BattleTeam);
		
		}else if(GameMain.Inst.MonDetailFromState == MonDetailFrom.UI018_EatCatchMon){
			GameMain.Inst.ShowUI(UIMember.UI018_EatCatchMon);
		}else if(GameMain.Inst.MonDetailFromState == MonDetailFrom.UI018_EatCatchMon_GetNewMon){
			GameMain.Inst.ShowUI(UIMember.UI012_EatMain);	
		}else if(GameMain.Inst.MonDetailFromState == MonDetailFrom.UI020_HeroShow){
			GameMain.Inst.ShowUI(UIMember.UI020_HeroShow);
		}else if (GameMain.Inst.MonDetailFromState == MonDetailFrom.UI012_EatMain_General){
			GameMain.Inst.ShowUI(UIMember.UI012_EatMain);
		}else if(GameMain.Inst.MonDetailFromState == MonDetailFrom.UI023_AbilitySelectHero){
			// For AbilitySelectHero a loading tip is shown, and OpenLocalCamp is handed to
			// TimeWaitEventStart with a 0.5 s wait.
			UI000_Common.Inst.ShowTipLoading(true);
			CorutineInstance.Inst.TimeWaitEventStart(null,0.5f,OpenLocalCamp);
		}
	}
	
	// start, go back to Local Town
	void OpenLocalCamp(){
		// current area id
		GameMain.Inst.LocalAreaID=GameMain.Inst.TOWN_MAP_ID;			// current area id
		
		// hide this ui
		gameObject.SetActive (false);
		
		// open ui014 local camp panel
		GameMain.Inst.ShowUI (UIMember.UI014_LocalCamp);
	}
	
	// 3D Character model trans event
	public void Charac3DPress() {
		// While this flag is set, Update rotates the model from the touch axis.
		Charac3DPressOn = true;
		Charac3DPressVec = GameMain.Inst.GetTouchAxis();
	}
	
	public void Charac3DRelease() {
		Charac3DPressOn = false;
		Charac3DReleaseVec = GameMain.Inst.GetTouchAxis ();
	}
	
	/// <summary>
	/// A tap (same axis at press and release) plays the attack only when no earlier attack is still
	/// running. Its length is the clip length divided by the current state speed: a 1.2 s clip at
	/// speed 2 locks for 0.6 s. If several clips contain "attack", the last one wins.
	/// </summary>
	public void Charac3DClick() {
		// if no drag, click
		if (Charac3DPressVec == Charac3DReleaseVec) {
				// Assumes the model is loaded and has an Animator among its children.
				Animator CurrentCharacAnim = CharacModel.GetComponentInChildren<Animator>();
				if(AttackTime<Time.deltaTime){
					AnimationClip[] Anims = CurrentCharacAnim.runtimeAnimatorController.animationClips;
					for(int i=0;i<Anims.Length;i++){
						if(Anims[i].name.Contains("attack")){
							float ControllerSpeed = 1.0f/ CurrentCharacAnim.GetCurrentAnimatorStateInfo(0).speed; 
							AttackTime = Anims[i].length * ControllerSpeed;
						}
					}
					// The monster sound is chosen by race number.
					SoundManager.Inst.PlayAudio("Sound/Audio/Monster/"+DetialPBData.MData.Race);
					CharacModel.GetComponentInChildren<Animator>().Play("attack");
				}
		}
	}
	
	// Local player Trans event
	void Update() {
		// trans
		if(Charac3DPressOn ){
			float moveAxis_Value= 0;
			moveAxis_Value = GameMain.Inst.GetTouchAxis().x;
			
			if (moveAxis_Value != 0) {
				// rotation
				if(GameMain.Inst.GetTouchAxis().x>0){
					CharacModel.transform.Rotate(0,-6,0);
				}else if(GameMain.Inst.GetTouchAxis().x<0){
					CharacModel.transform.Rotate(0,6,0);
				}
			}
		}
		
	}
	
	/// <summary>
	/// Energy and its recovery timer are refreshed on every fixed step while the panel is active.
	/// </summary>
	void FixedUpdate() {
		MoveLabel.text = GameMain.saveData.Energy.ToString ();
		EnergyRcTimeLabel.text=GameMain.Inst.funcGetRecoverEnergyTimerString ();
		// Inside FixedUpdate Time.deltaTime returns the fixed step, so the lock counts down by one
		// step at a time. It stops once less than one step remains, which lets the next tap
		// through.
		if(AttackTime>=Time.deltaTime){
			AttackTime-=Time.deltaTime;
		}
	}
	public void AddAllAdvanceValue(){
	}
}

// Advance data struct
public class MonsterAdvanceData{
	/// <summary>
	/// Minimum unit level for this advance; it is the first cost checked.
	/// </summary>
	public byte Lv;
	/// <summary>
	/// A nonzero Coin means coin is the currency; a zero Coin means Gold is checked and charged.
	/// </summary>
	public int Coin;
	public int Gold;
	/// <summary>
	/// Debris of the unit's attribute, taken from AttributeTrialDebris at that attribute index.
	/// </summary>
	public int DebrisAmount;
	
	public MonsterAdvanceData(byte lv, int coin, int gold, int debrisAmount){
		this.Lv = lv;
		this.Coin = coin;
		this.Gold = gold;
		this.DebrisAmount = debrisAmount;
	}
	
}
