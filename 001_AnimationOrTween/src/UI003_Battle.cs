/*
 * Drives the battle screen's 2D interface. Awake caches the NGUI widgets once. The refresh methods
 * then redraw unit icons, HP and AP readouts from the shared StageInfo, BattleMain, AIPlayer and
 * GameMain singletons, and the tap handlers turn presses on icons and skill buttons into StageInfo
 * player actions. Item drops go from ItemDrop through tween callbacks into ItemTakeFinish, which
 * queues item names that LateUpdate shows one banner at a time. At the end of a battle, the win
 * and lose coroutines write rewards, mission progress and experience into GameMain.saveData,
 * report world boss results to the server, and animate the result panels.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// Screen component reached through Inst. Public handlers that take a GameObject read its name as a
/// slot number, so the icons and buttons they are wired to must be named with digits.
/// </summary>
public class UI003_Battle : MonoBehaviour {

	/// <summary>
	/// ui 的狀態
	/// </summary>
	public enum BattleUIMember{ PausePanel, WinPanel , None }
	/// <summary>
	/// Assigned in Awake, so when two instances exist the later Awake wins. Init and the other
	/// methods reach widgets through this reference as well as through this.
	/// </summary>
	public static UI003_Battle Inst;
	
	#region UI_變數

	#region 角色資訊
	/// <summary>
	/// Five slots indexed 0 to 4, found in Awake by child names "0" to "4", so a slot's GameObject
	/// name equals its index. SetCharacterInfo, SetPlayerToDead and PlayerAbilityTipShow match a
	/// unit to its slot by comparing ListIndex with this name.
	/// </summary>
	[HideInInspector]
	public UnityEngine.GameObject[] playerIcons = new UnityEngine.GameObject[5];
	[HideInInspector]
	public UnityEngine.GameObject[] enemyIcons = new UnityEngine.GameObject[5];
	[HideInInspector]
	public UnityEngine.GameObject enemyIconsObj;
	/// <summary>
	/// All per-slot player arrays below share the playerIcons index: entry i belongs to the icon
	/// named i.
	/// </summary>
	[HideInInspector]
	public UISprite[] playerIconSprite = new UISprite[5];
	[HideInInspector]
	public UILabel[] playerHpLabel = new UILabel[5];
	[HideInInspector]
	public UILabel[] playerHpMaxLabel = new UILabel[5];
	[HideInInspector]
	public UILabel[] playerCostLabel = new UILabel[5];
	[HideInInspector]
	public UISprite[] playerUseTip = new UISprite[5];
	[HideInInspector]
	public UISprite[] playerOccuIcon = new UISprite[5];
	[HideInInspector]
	public UISprite[] playerAtkUpIcon = new UISprite[5];
	[HideInInspector]
	public UISprite[] playerAbilityTip = new UISprite[5];
	[HideInInspector]
	public TweenPosition[] playerHintTween = new TweenPosition[5];
	
	/// <summary>
	/// Enemy widgets share the enemyIcons index. SetEnemyInfo, SetPlayerToBuff and
	/// SetEnemyTipFrameOpen write to them directly at the unit's ListIndex, so enemy ListIndex
	/// values must stay within 0 to 4.
	/// </summary>
	[HideInInspector]
	public UISprite[] enemyIconSprite = new UISprite[5];
	[HideInInspector]
	public UISprite[] enemyOccuIcons = new UISprite[5];
	[HideInInspector]
	public UISprite[] enemyTipFrame = new UISprite[5];
	[HideInInspector]
	public UnityEngine.GameObject[] enemyBadBuffs = new UnityEngine.GameObject[5];
	[HideInInspector]
	public UISprite[] enemyBadBuffSprites = new UISprite[5];
	[HideInInspector]
	public UILabel[] enemyHpLabel = new UILabel[5];
	
	/// <summary>
	/// Local position of the enemy row for each enemy count. Init uses entry count minus one, so
	/// one enemy puts the row at x 500 and five enemies at x 168.
	/// </summary>
	Vector3[] enemyIconPos = new Vector3[]{ new Vector3(500f,20.5f,0.0f) ,new Vector3(410f ,20.5f,0.0f),new Vector3(320f ,20.5f,0.0f),new Vector3(250f ,20.5f,0.0f),new Vector3(168f,20.5f,0.0f) };

	[HideInInspector]
	public UnityEngine.GameObject CharaInfoBody;
	/// <summary>
	/// Slide tween of the character detail panel. OpenCharacDetialInfo plays it forward to open the
	/// panel; release, drag-out and click play it in reverse to close it.
	/// </summary>
	TweenPosition CharacInfoTweenPs;
	[HideInInspector]
	public UISprite CharaInfoAttribute;
	/// <summary>
	/// One object per rarity bar, in the child order found in Awake. OpenCharacDetialInfo shows
	/// only the bar at index Rare minus one.
	/// </summary>
	[HideInInspector]
	public List<UnityEngine.GameObject> CharaInfoRare = new List<UnityEngine.GameObject>();
	[HideInInspector]
	public UISprite CharaInfoOccuIcon;
	[HideInInspector]
	public UISprite CharaInfoFlyIcon;
	[HideInInspector]
	public UILabel CharaInfoLVLabel;
	[HideInInspector]
	public UILabel CharaInfoCostLable;
	[HideInInspector]
	public UILabel CharaInfoRaceLable;
	[HideInInspector]
	public UILabel CharaInfoHpLable;
	[HideInInspector]
	public UILabel CharaInfoAtkLable;
	[HideInInspector]
	public UILabel CharaInfoOccuLable;
	[HideInInspector]
	public UISprite CharaInfoSkillIcon;
	[HideInInspector]
	public UILabel CharaInfoSkillName;
	[HideInInspector]
	public UILabel CharaInfoSkillDescription;
	
	[HideInInspector]
	public UISprite CharaInfoSpecAbilityIcon;
	[HideInInspector]
	public UILabel CharaInfoSpecAbilityName;
	[HideInInspector]
	public UILabel CharaInfoSpecAbilityDescription;
	
	
	[HideInInspector]
	public UnityEngine.GameObject CharaInfoUpBuffObj;
	[HideInInspector]
	public UISprite CharaInfoUpBuffIcon;
	[HideInInspector]
	public UILabel CharaInfoUpBuffDescription;
	[HideInInspector]
	public UISprite CharaInfoUpBuffBgFlower;
	
	/// <summary>
	/// Five good-buff icon slots, filled in Awake from children named by index.
	/// OpenCharacDetialInfo shows one slot per good buff the unit carries.
	/// </summary>
	[HideInInspector]
	public UISprite[] CharaInfoDownBuffs;
	
	
	/// <summary>
	/// Enemy detail popup. OpenEnemyInfo shows and fills it; CloseEnemyInfo, Init and Awake hide
	/// it.
	/// </summary>
	UnityEngine.GameObject EnemyInfoObj;
	UISprite EnemyInfoAttribute;
	UILabel EnemyInfoName;
	UILabel EnemyInfoHpText;
	UILabel EnemyInfoHpLabel;
	UILabel EnemyInfoAtkText;
	UILabel EnemyInfoAtkLabel;
	UILabel EnemyInfoSkillTitleLabel;
	UILabel EnemyInfoSkillContentLabel;
	
	UnityEngine.GameObject EnemyInfoBadBuffObj;
	UISprite EnemyInfoBadBuffIcon;
	UILabel EnemyInfoBadBuffConetntLabel;
	
	#endregion

	/// <summary>
	/// Gauge templates. RegisterHpGauge indexes this array with the HpGaugeStyle value cast to
	/// byte, and Awake stores a single entry, so the style passed must convert to 0.
	/// </summary>
	UnityEngine.GameObject[] HpStyle_Inst;
	/// <summary>
	/// Active gauges sit under HpGaugePool. ResetAllUI parks them under HpNonUsePool, and
	/// RegisterHpGauge takes parked gauges before it creates new ones.
	/// </summary>
	UnityEngine.Transform HpGaugePool;
	UnityEngine.Transform HpNonUsePool;
	/// <summary>
	/// UIPanel depth given to gauges. It is raised only when a new gauge is created, so the newest
	/// created gauge draws on top, and a reused gauge receives the current highest value.
	/// </summary>
	private int HpDepthOrder = 1;
	
	/// <summary>
	/// Arrow template that InstArrow clones into PlaceArrowGaugePool.
	/// </summary>
	UnityEngine.GameObject[] PlaceArrow_Inst;
	UnityEngine.Transform PlaceArrowGaugePool;
	
	[HideInInspector]
	public UISprite playerAPBar;
	[HideInInspector]
	public UILabel playerAPValue;
	[HideInInspector]
	public UILabel playerAPMaxValue;
	
	[HideInInspector]
	public UILabel DropItemsLabel;
	
	UISprite DropItemsBg;
	UIPanel DropItemsPanel;
	TweenPosition DropItemsTweenP;
	TweenAlpha DropItemsTweenA;

	[HideInInspector]
	public UILabel GameTurnCount;
	[HideInInspector]
	public UISprite GameTurnBg;
	[HideInInspector]
	public UISprite TurnIcon;
	UnityEngine.GameObject TurnBtn;
	UILabel AreaLabel;
	UISprite AreaLabelBg;
	[HideInInspector]
	public DamageUIPool damagePool;
	
	public TweenAlpha AlertTween;
	public UILabel AlertText;
	public UnityEngine.GameObject TurnedObj;
	public TweenAlpha MyTurnTween;
	public TweenAlpha EnemyTurnTween;
	
	/// <summary>
	/// Six enemy AP pips. ResetAPPoint switches on the first AIPlayer.APPoint_Cur of them, so enemy
	/// AP must not exceed six.
	/// </summary>
	[HideInInspector]
	public UnityEngine.GameObject[] enemyAPPoint_ApsOpen = new UnityEngine.GameObject[6];
	
	#region 技能資訊介面
	public UnityEngine.GameObject SkillInfoObj;
	TweenAlpha SkillInfoTa;
	UILabel SkillTitleLabel;
	UILabel SkillContentLabel;
	#endregion
	
	public GameObject GameStartlObj;
	
	#region 戰鬥勝利介面
	public UnityEngine.GameObject WinPanelObj;
	UnityEngine.GameObject WinContantNormalObj;
	UnityEngine.GameObject WinContantAttriTrialObj;
	UnityEngine.GameObject WinIcon;
	UnityEngine.GameObject WinBgs;
	UnityEngine.GameObject WinContant;
	UILabel WinMoneyLabel;
	UILabel WinSlimeExpLabel;
	List<UnityEngine.GameObject> LoseCharacIcon = new List<UnityEngine.GameObject>();
	/// <summary>
	/// Result icons per party slot, in child order. OpenWinPanel indexes this list with the party
	/// slot, so it needs at least as many entries as the party list.
	/// </summary>
	List<UnityEngine.GameObject> WinCharacIcon = new List<UnityEngine.GameObject>();
	/// <summary>
	/// Drop slots on the win panel. OpenWinPanel fills one slot per distinct dropped item ID, so
	/// the list must have at least that many entries.
	/// </summary>
	List<UnityEngine.GameObject> WinDropIcon = new List<UnityEngine.GameObject>();
	#endregion
	
	#region 世界首領
	
	public UnityEngine.GameObject WorldBossWinPanelObj;
	UnityEngine.GameObject WorldBossWinIcon;
	UnityEngine.GameObject WorldBossWinBgs;
	UnityEngine.GameObject WorldBossWinContant;
	#endregion
	UnityEngine.GameObject LosePanelObj;
	UILabel LoseLabel;
	TweenAlpha LoseContantTween;
	TweenAlpha LoseBgTween;
	TweenAlpha LoseTreesTween;
	
	public UnityEngine.GameObject WorldBossLossPanelObj;
	TweenAlpha WorldBossLoseContantTween;
	TweenAlpha WorldBossLoseBgTween;
	
	TweenPosition WinDropItemTween;
	UISprite WinDropOpwnIcon;
	UnityEngine.GameObject WinDropItemTipObj;
	UILabel WinDropItemTipLabel;
	/// <summary>
	/// Long press on a player icon. IsClicking is set on press, and LateUpdate adds Time.deltaTime
	/// to ClickTimer. Once the timer reaches ClickThoushld, 0.5 scaled seconds (0.25 real seconds
	/// at 2x speed), the detail panel opens. IsCharacInfoTrigger then stays true until a click or
	/// drag-out closes the panel.
	/// </summary>
	private float ClickTimer = 0;
	private float ClickThoushld = .5f;
	bool IsClicking = false;
	bool IsCharacInfoTrigger = false;
	/// <summary>
	/// Pack index of the last pressed icon, parsed from the icon name and read by
	/// OpenCharacDetialInfo.
	/// </summary>
	private int CharacHeadOnNumber = 0;
	
	/// <summary>
	/// Skill-button long press. SkillClickTimer grows while SkillIsClicking is set. Once the timer
	/// reaches 0.5, LateUpdate refreshes the info panel every frame until MonsterSkillClick,
	/// SlimeSkillClick or OnSkillDragout resets the timer.
	/// </summary>
	private float SkillClickTimer = 0;
	private float SkillClickThoushld = .5f;
    bool SkillIsClicking = false;
	bool IsSkillInfoTrigger = false;
	/// <summary>
	/// Skill slot 0, 1 or 2, taken from the pressed button's name and used by OnSkillInfoOpen.
	/// </summary>
	private int SkillOnNumber;
	
	UnityEngine.GameObject WorldBuffObj;
	public UILabel WorldBuffRoundLabel;

	UnityEngine.GameObject CopyBuffObj;
	public UILabel CopyBuffRoundLabel;
	
	UnityEngine.GameObject CopyBuffDesObj;
	public UILabel CopyBuffContentLabel;
	
	UnityEngine.GameObject MonsterSkillObj;
	UnityEngine.GameObject[] MonsterSkills = new UnityEngine.GameObject[3];
	TweenPosition MonsterSkillTween;
	
    UnityEngine.GameObject SlimeSkillObj;
	UnityEngine.GameObject[] SlimeSkills = new UnityEngine.GameObject[3];
	TweenPosition SlimeSkillTween;
	public UISprite SlimeHpBar;
	public UILabel SlimeHpValue;
	public UILabel SlimeHpMaxValue;
	
	UISprite SpeedSpri;
	UISprite SettingSpri;
	
	UILabel MoneyLabel;
	UILabel MoneyPlusLabel;
	UnityEngine.GameObject MoneyPlusPool;
	
	UILabel HpMinosLabel;
	UILabel ApMinusLabel;
	
	Vector2 RotateMapVec2 = new Vector2();
	
	#endregion
	
	#region 戰場道具顯示

	/// <summary>
	/// Items currently flying to the treasure chest. ItemTakeFinish compares DropCounter with this
	/// count. ItemFlyEnd swaps in an empty list, which also tells the three-second watchdog that
	/// the flight already finished.
	/// </summary>
	List<ItemData> DropItems = new List<ItemData>();
	int DropCounter;
	/// <summary>
	/// Queue of items waiting for the name banner. LateUpdate pops one whenever DropShowing is
	/// false, and DropShowFinish clears the flag so the next item can play.
	/// </summary>
	List<ItemData> DropShowList = new List<ItemData>();
	private bool DropShowing = false;
	Vector3 DropItemPos;
	/// <summary>
	/// Flight time at 1x speed. ItemDrop divides it by BattleFrameRate, so at 2x each item's tween
	/// lasts 0.5.
	/// </summary>
	float ItemFlyTime = 1f;
	/// <summary>
	/// Whether the win panel's drop list is open. WinItemShow flips it, and Init calls WinItemShow
	/// only when it is true, so every battle starts with the list closed.
	/// </summary>
	bool ItemState;
	/// <summary>
	/// After ItemDrop, this refers to the onFinished list of the last tween it created. The
	/// watchdog clears that list before it finishes the drop by hand.
	/// </summary>
	List<EventDelegate> DropEvents = new List<EventDelegate>();
	#endregion
		
	bool DrameniaSkillUsed = false;
	
	/// <summary>
	/// One entry per pending AddMoney call. The count sets how long a new call waits, so
	/// overlapping money gains show one second apart.
	/// </summary>
	List<int> MoneyPut = new List<int>();
	
	/// <summary>
	/// Caches every widget by a fixed child path, so moving or renaming a node in the prefab leaves
	/// a null reference here. The method ends by deactivating the screen, so nothing shows until
	/// other code activates it and calls Init.
	/// </summary>
	void Awake(){
		
		Inst = this;

		#region 取得介面介點
		// Slots 0 to 4 must exist as children named by digit; every per-slot array uses the same
		// index.
		for(int i = 0 ; i < 5 ; i++){
			playerIcons[i] = transform.Find("MainPanel/Players/Player/"+i.ToString()).gameObject;
			playerIconSprite[i] = playerIcons[i].transform.Find("icon").GetComponent<UISprite>();
			playerHpLabel[i] = playerIcons[i].transform.Find("hp_label").GetComponent<UILabel>();
			playerCostLabel[i] = playerIcons[i].transform.Find("cost_label").GetComponent<UILabel>();
			playerUseTip[i] = playerIcons[i].transform.Find("TipFrame").GetComponent<UISprite>();
			playerOccuIcon[i] = playerIcons[i].transform.Find("OcuupationIcon").GetComponent<UISprite>();
			playerAtkUpIcon[i] = playerIcons[i].transform.Find("atkUpIcon").GetComponent<UISprite>();
			playerHpMaxLabel[i] = playerIcons[i].transform.Find("hpMax_label").GetComponent<UILabel>();
			playerAbilityTip[i] = playerIcons[i].transform.Find("AbilityIcon").GetComponent<UISprite>();
			playerHintTween[i] = playerIcons[i].transform.Find("HintIcon").GetComponent<TweenPosition>();
		}
		
		enemyIconsObj = transform.Find("MainPanel/Enemys/").gameObject;
		
		for(int i = 0 ; i < 5 ; i++){
			enemyIcons[i] = transform.Find("MainPanel/Enemys/"+i.ToString()).gameObject;
			enemyIconSprite[i] = enemyIcons[i].transform.Find("icon").GetComponent<UISprite>();
			enemyOccuIcons[i] = enemyIcons[i].transform.Find("Occupation").GetComponent<UISprite>();
			enemyTipFrame[i] = enemyIcons[i].transform.Find("TipFrame").GetComponent<UISprite>();
			enemyBadBuffs[i] = enemyIcons[i].transform.Find("buffobj").gameObject;
			enemyBadBuffSprites[i] = enemyBadBuffs[i].transform.Find("buff").GetComponent<UISprite>();
			enemyHpLabel[i] = enemyIcons[i].transform.Find("hp_label").GetComponent<UILabel>();
		}
		
		EnemyInfoObj = transform.Find("MainPanel/EnemyInfo/").gameObject;
		EnemyInfoAttribute = transform.Find("MainPanel/EnemyInfo/ChaAttribute").GetComponent<UISprite>();
		EnemyInfoName = transform.Find("MainPanel/EnemyInfo/ChaName").GetComponent<UILabel>();
		EnemyInfoHpText = transform.Find("MainPanel/EnemyInfo/HpText").GetComponent<UILabel>();
		EnemyInfoHpLabel = transform.Find("MainPanel/EnemyInfo/HpLabel").GetComponent<UILabel>();
		EnemyInfoAtkText = transform.Find("MainPanel/EnemyInfo/AtkText").GetComponent<UILabel>();
		EnemyInfoAtkLabel = transform.Find("MainPanel/EnemyInfo/AtkLabel").GetComponent<UILabel>();
		EnemyInfoSkillTitleLabel = transform.Find("MainPanel/EnemyInfo/ChaSkillNameLabel").GetComponent<UILabel>();
		EnemyInfoSkillContentLabel = transform.Find("MainPanel/EnemyInfo/ChaSkillDescLabel").GetComponent<UILabel>();
		EnemyInfoBadBuffObj = transform.Find("MainPanel/EnemyInfo/badBuff").gameObject;
		EnemyInfoBadBuffIcon = transform.Find("MainPanel/EnemyInfo/badBuff/Upbuff").GetComponent<UISprite>();
		EnemyInfoBadBuffConetntLabel = transform.Find("MainPanel/EnemyInfo/badBuff/UpBuffLabel").GetComponent<UILabel>();
		EnemyInfoObj.gameObject.SetActive(false);
		
		TurnBtn = transform.Find("MainPanel/Gizmo/TurnInfo/TurnBtn").gameObject;
		
		// Only one gauge template is registered, at index 0.
		HpStyle_Inst = new UnityEngine.GameObject[]{ transform.Find("HpGauge/Hp_Style1").gameObject };
		HpGaugePool = transform.Find("HpGauge/HpGaugePool").transform;
		HpNonUsePool = transform.Find("HpGauge/HpNonUsePool").transform;
		 
		playerAPBar = transform.Find("MainPanel/Gizmo/SlimeAPObj/ApBar").GetComponent<UISprite>();
		playerAPValue = transform.Find("MainPanel/Gizmo/SlimeAPObj/ApLabel").GetComponent<UILabel>();
		playerAPMaxValue = transform.Find("MainPanel/Gizmo/SlimeAPObj/ApMaxLabel").GetComponent<UILabel>();
		
		// Six pips named 0 to 5. ResetAPPoint toggles the open child of each pip.
		for(int i = 0 ; i < 6 ; i++){
			enemyAPPoint_ApsOpen[i] = transform.Find("MainPanel/Gizmo/AP/enemy/"+i.ToString()+"/open").gameObject;
		}
		MonsterSkillObj = transform.Find("MainPanel/Gizmo/MonSkill").gameObject;
		MonsterSkills[0]= transform.Find("MainPanel/Gizmo/MonSkill/Obj/0").gameObject;
	    MonsterSkills[1]= transform.Find("MainPanel/Gizmo/MonSkill/Obj/1").gameObject;
	    MonsterSkills[2]= transform.Find("MainPanel/Gizmo/MonSkill/Obj/2").gameObject;
		MonsterSkillTween = transform.Find("MainPanel/Gizmo/MonSkill/Obj").GetComponent<TweenPosition>();
		
        SlimeSkillObj = transform.Find("MainPanel/Gizmo/SlimeSkill").gameObject;
		SlimeSkills[0]= transform.Find("MainPanel/Gizmo/SlimeSkill/Obj/0").gameObject;
	    SlimeSkills[1]= transform.Find("MainPanel/Gizmo/SlimeSkill/Obj/1").gameObject;
	    SlimeSkills[2]= transform.Find("MainPanel/Gizmo/SlimeSkill/Obj/2").gameObject;
		SlimeSkillTween = transform.Find("MainPanel/Gizmo/SlimeSkill/Obj").GetComponent<TweenPosition>();
        
        SlimeHpBar = transform.Find("MainPanel/Gizmo/SlimeHpObj/HpBar").GetComponent<UISprite>();
        SlimeHpValue = transform.Find("MainPanel/Gizmo/SlimeHpObj/HpLabel").GetComponent<UILabel>();
        SlimeHpMaxValue = transform.Find("MainPanel/Gizmo/SlimeHpObj/HpMaxLabel").GetComponent<UILabel>();
		HpMinosLabel = transform.Find("MainPanel/Gizmo/SlimeHpObj/HpMinosLabel").GetComponent<UILabel>();
		ApMinusLabel = transform.Find("MainPanel/Gizmo/SlimeAPObj/ApMinusLabel").GetComponent<UILabel>();
		
		SkillInfoObj = transform.Find("MainPanel/SkillInfo").gameObject;
		SkillInfoTa = SkillInfoObj.GetComponent<TweenAlpha>();
		SkillTitleLabel = transform.Find("MainPanel/SkillInfo/TitleLabel").GetComponent<UILabel>();
		SkillContentLabel = transform.Find("MainPanel/SkillInfo/ContentLabel").GetComponent<UILabel>();
		TweenAlpha SkillTa = SkillInfoObj.GetComponent<TweenAlpha>();
		
		SkillInfoObj.SetActive(false);
		
		WorldBuffObj = transform.Find("MainPanel/Gizmo/WorldBuff").gameObject;
		WorldBuffRoundLabel = transform.Find("MainPanel/Gizmo/WorldBuff/RoundLabel").GetComponent<UILabel>();
		
		CopyBuffObj = transform.Find("MainPanel/Gizmo/CopyBuff").gameObject;
		CopyBuffRoundLabel = transform.Find("MainPanel/Gizmo/CopyBuff/RoundLabel").GetComponent<UILabel>();
		
		CopyBuffDesObj = transform.Find("MainPanel/Gizmo/CopyBuff/DescriptObj").gameObject;
		CopyBuffContentLabel = transform.Find("MainPanel/Gizmo/CopyBuff/DescriptObj/Content").GetComponent<UILabel>();
		
		CharaInfoBody = transform.Find("MainPanel/CharaInfo").gameObject;
		CharacInfoTweenPs = CharaInfoBody.GetComponent<TweenPosition>();
		CharaInfoAttribute = transform.Find("MainPanel/CharaInfo/ChaAttribute").gameObject.GetComponent<UISprite>();
		
		// Bars are collected in sibling order, so that order decides which bar stands for which
		// rarity.
		Transform RareBars = transform.Find("MainPanel/CharaInfo/ChaRareObj");
		for(int i = 0 ; i < RareBars.childCount ;i++){
			CharaInfoRare.Add(RareBars.GetChild(i).gameObject);
		}
		
		CharaInfoLVLabel = transform.Find("MainPanel/CharaInfo/ChaLVLabel").gameObject.GetComponent<UILabel>();
		CharaInfoCostLable = transform.Find("MainPanel/CharaInfo/ChaLCostabel").gameObject.GetComponent<UILabel>();
		CharaInfoRaceLable = transform.Find("MainPanel/CharaInfo/ChaRaceLabel").gameObject.GetComponent<UILabel>();
		CharaInfoHpLable = transform.Find("MainPanel/CharaInfo/ChaLHpabel").gameObject.GetComponent<UILabel>();
		CharaInfoAtkLable = transform.Find("MainPanel/CharaInfo/ChaLAtkLabel").gameObject.GetComponent<UILabel>();
		CharaInfoOccuLable = transform.Find("MainPanel/CharaInfo/ChaClassLabel").gameObject.GetComponent<UILabel>();
		CharaInfoOccuIcon = transform.Find("MainPanel/CharaInfo/ChaOccu").gameObject.GetComponent<UISprite>();
		CharaInfoFlyIcon = transform.Find("MainPanel/CharaInfo/ChaFly").gameObject.GetComponent<UISprite>();
		CharaInfoSkillIcon = transform.Find("MainPanel/CharaInfo/SkillIcon").gameObject.GetComponent<UISprite>();
		CharaInfoSkillName = transform.Find("MainPanel/CharaInfo/ChaSkillNameLabel").gameObject.GetComponent<UILabel>();
		CharaInfoSkillDescription = transform.Find("MainPanel/CharaInfo/ChaSkillDescLabel").gameObject.GetComponent<UILabel>();
		
		CharaInfoSpecAbilityIcon = transform.Find("MainPanel/CharaInfo/SpecAbIcon").gameObject.GetComponent<UISprite>();
		CharaInfoSpecAbilityName = transform.Find("MainPanel/CharaInfo/ChaSpecAbNameLabel").gameObject.GetComponent<UILabel>();
		CharaInfoSpecAbilityDescription = transform.Find("MainPanel/CharaInfo/ChaSpecAbDescLabel").gameObject.GetComponent<UILabel>();
		
		CharaInfoUpBuffObj = transform.Find("MainPanel/CharaInfo/badBuff").gameObject;
		CharaInfoUpBuffIcon = transform.Find("MainPanel/CharaInfo/badBuff/Upbuff").gameObject.GetComponent<UISprite>();
		CharaInfoUpBuffDescription = transform.Find("MainPanel/CharaInfo/badBuff/UpBuffLabel").gameObject.GetComponent<UILabel>();
		CharaInfoUpBuffBgFlower =  transform.Find("MainPanel/CharaInfo/UpbuffBg").gameObject.GetComponent<UISprite>();
		
		// Children under Buffs must be named 0, 1 and so on, and there can be no more than five,
		// the size of the array.
		Transform buffBars = transform.Find("MainPanel/CharaInfo/goolBuffs/Buffs");
		CharaInfoDownBuffs = new UISprite[5];
		for(int i = 0 ; i <buffBars.childCount ;i++){
			CharaInfoDownBuffs[i] = buffBars.Find(i.ToString()).Find("buff").GetComponent<UISprite>();
		}
		
        GameStartlObj = transform.Find ("GameStart").gameObject;
		
		SpeedSpri = transform.Find("MainPanel/Gizmo/TurnInfo/SetObj/SetBtn/Btns/AddSpeedBtn").GetComponent<UISprite>();
		SettingSpri = transform.Find("MainPanel/Gizmo/TurnInfo/SetObj/SetBtn").GetComponent<UISprite>();
		
		DropItemsLabel = transform.Find("MainPanel/Gizmo/ItemShow/DropObj/Tween/DropItemsLabel").GetComponent<UILabel>();
		DropItemsBg = transform.Find("MainPanel/Gizmo/ItemShow/DropObj/Tween/Bg").GetComponent<UISprite>();
		
		MoneyLabel = transform.Find("MainPanel/Gizmo/ItemShow/MoneyLabel").GetComponent<UILabel>();
		MoneyPlusLabel = transform.Find("MainPanel/Gizmo/ItemShow/MoneyPlusLabel").GetComponent<UILabel>();
		MoneyPlusPool = transform.Find("MainPanel/Gizmo/ItemShow/MoneyPlusPool").gameObject;
		
		DropItemsTweenP = transform.Find("MainPanel/Gizmo/ItemShow/DropObj/Tween").GetComponent<TweenPosition>();
		DropItemsTweenA = transform.Find("MainPanel/Gizmo/ItemShow/DropObj/Tween").GetComponent<TweenAlpha>();
		DropItemsPanel = transform.Find("MainPanel/Gizmo/ItemShow/DropObj/Tween").GetComponent<UIPanel>();

		
		PlaceArrow_Inst = new UnityEngine.GameObject[]{ transform.Find("PlaceArrow/arrow").gameObject };
		PlaceArrowGaugePool = transform.Find("PlaceArrow/ArrowPool");
		
		GameTurnCount = transform.Find("MainPanel/Gizmo/TurnInfo/TrunText").gameObject.GetComponent<UILabel>();
		TurnIcon = transform.Find("MainPanel/Gizmo/TurnInfo/TrunIcon").gameObject.GetComponent<UISprite>();
		GameTurnBg = transform.Find("MainPanel/Gizmo/TurnInfo/Bg").gameObject.GetComponent<UISprite>();
		
		AreaLabel = transform.Find("MainPanel/Gizmo/AreaInfo/AreaText").gameObject.GetComponent<UILabel>();
		AreaLabelBg = transform.Find("MainPanel/Gizmo/AreaInfo/Bg").gameObject.GetComponent<UISprite>();
		
		TurnedObj = transform.Find ("MainPanel/Turned").gameObject;
		MyTurnTween = transform.Find ("MainPanel/Turned/YourTurn").gameObject.GetComponent<TweenAlpha>();
		EnemyTurnTween = transform.Find ("MainPanel/Turned/EnemyTurn").gameObject.GetComponent<TweenAlpha>();

		AlertTween = transform.Find("MainPanel/Alert").gameObject.GetComponent<TweenAlpha>();
		AlertText = transform.Find("MainPanel/Alert/AlertText").gameObject.GetComponent<UILabel>();
		
		damagePool = transform.Find ("DamageUIPool").GetComponent<DamageUIPool>();
		
		WinPanelObj = transform.Find("GameWin").gameObject;
		WinContantNormalObj = transform.Find("GameWin/Contant/NormalObj").gameObject;
		WinContantAttriTrialObj = transform.Find("GameWin/Contant/AttriTrialObj").gameObject;
		WinIcon = transform.Find("GameWin/WinIconPanel/WinIcon").gameObject;
		WinBgs = transform.Find("GameWin/Bgs").gameObject;
		WinContant = transform.Find("GameWin/Contant").gameObject;
		WinMoneyLabel = WinContant.transform.Find("NormalObj/coinText").gameObject.GetComponent<UILabel>();
		WinSlimeExpLabel = WinContant.transform.Find("NormalObj/SlimeExpLabel").gameObject.GetComponent<UILabel>();
		
		// Win panel character slots follow the sibling order under players.
		UnityEngine.GameObject WinCharacParent = WinContant.transform.Find ("NormalObj/players").gameObject;
		for(int i = 0 ; i < WinCharacParent.transform.childCount ; i++){
			UnityEngine.GameObject newIcons = WinCharacParent.transform.GetChild(i).gameObject;
			WinCharacIcon.Add(newIcons);
		}
		
		UnityEngine.GameObject WinItemsParent = WinContant.transform.Find ("treasure/frame/obj").gameObject;
		WinDropOpwnIcon = WinContant.transform.Find("ItwmShowBtn").GetComponent<UISprite>();
		WinDropItemTween = WinContant.transform.Find("treasure/frame").GetComponent<TweenPosition>();
		
		WinDropItemTipObj = WinContant.transform.Find("treasure/frame/Tip").gameObject;
		WinDropItemTipLabel = WinContant.transform.Find("treasure/frame/Tip/text").GetComponent<UILabel>();

		for(int i = 0 ; i <WinItemsParent.transform.childCount ; i++){
			UnityEngine.GameObject newItems2 = WinItemsParent.transform.GetChild(i).gameObject;

			WinDropIcon.Add(newItems2);
		}
		
		
		WorldBossWinPanelObj = transform.Find("GameWinWorldBoss").gameObject;
		WorldBossWinIcon = transform.Find("GameWinWorldBoss/WinIconPanel/WinIcon").gameObject;
		WorldBossWinBgs = transform.Find("GameWinWorldBoss/Bgs").gameObject;
		WorldBossWinContant = transform.Find("GameWinWorldBoss/Contant").gameObject;
		
		WorldBossLossPanelObj = transform.Find("GameLoseWorldBoss").gameObject;
		WorldBossLoseContantTween = transform.Find("GameLoseWorldBoss/Contant").GetComponent<TweenAlpha>();
		WorldBossLoseBgTween = transform.Find("GameLoseWorldBoss/Bgs/Bg").GetComponent<TweenAlpha>();
		
		
		LosePanelObj = transform.Find("GameLose").gameObject;
		LoseLabel = transform.Find("GameLose/Contant/LoseLabel").GetComponent<UILabel>();
		LoseContantTween = transform.Find("GameLose/Contant").GetComponent<TweenAlpha>();
		LoseBgTween = transform.Find("GameLose/Bgs/Bg").GetComponent<TweenAlpha>();
		LoseTreesTween = transform.Find("GameLose/Bgs/trees").GetComponent<TweenAlpha>();
		
		#endregion
		// Awake has already run by this point, so Inst and the cached widgets are ready before
		// anything activates the screen.
		gameObject.SetActive (false);
	}
	
	/// <summary>
	/// 初始化戰場固定數值
	/// </summary>
	public void Init(){
		// Prepares the screen for a new battle from StageInfo, BattleMain and the save data, using
		// the widgets Awake cached. Each pack member's slot is refreshed first; SetCharacterInfo
		// finds the slot by the unit's ListIndex, not by this loop index.
		for(int i = 0 ; i < StageInfo.Inst.PlayersInPack.Count ; i++){
			SetCharacterInfo(StageInfo.Inst.PlayersInPack[i]);
		}
		
		// Resets every tint to white, because SetPlayerToDead turns dead icons black and these
		// widgets persist between battles.
		for(int i = 0 ; i < playerIconSprite.Length ; i++){
			playerIconSprite[i].color = new Color(1f,1f,1f);
		}
		
		// Blanks the slots past the pack size, counting down from 4. With three pack members,
		// slots 4 and 3 get the placeholder sprite and their labels hidden.
		for(int i = 4 ; i > StageInfo.Inst.PlayersInPack.Count - 1; i--){
			playerIconSprite[i].spriteName = "char_000";
			playerHpLabel[i].gameObject.SetActive(false);
			playerHpMaxLabel[i].gameObject.SetActive(false);
			playerCostLabel[i].gameObject.SetActive(false);
			playerOccuIcon[i].gameObject.SetActive(false);
			playerUseTip[i].gameObject.SetActive(false);
			playerAtkUpIcon[i].gameObject.SetActive(false);
		}
		
		
		
		// Moves the enemy row for the enemy count: three enemies read entry 2, x 320. The count
		// must be 1 to 5 to stay inside the table.
		enemyIconsObj.transform.localPosition = enemyIconPos[(StageInfo.Inst.Enemys.Count - 1)];
		
		// Activates one icon per enemy and fills it. SetEnemyInfo writes at each unit's ListIndex,
		// not at i.
		for(int i = 0 ; i < StageInfo.Inst.Enemys.Count ; i++){
			enemyIcons[i].gameObject.SetActive(true);
			SetEnemyInfo(StageInfo.Inst.Enemys[i]);
		}
		
		// Hides the enemy slots above the count, as done for players.
		for(int i = 4 ; i > StageInfo.Inst.Enemys.Count - 1; i--){
			enemyIcons[i].gameObject.SetActive(false);
		}
		
		
		EnemyInfoObj.gameObject.SetActive(false);
		
		WorldBuffObj.SetActive(false);
		
		CopyBuffObj.SetActive(false);
		
		CopyBuffDesObj.SetActive(false);
		
		// Redraws the slime HP bar from the saved value; SetSlimeHp also writes that value back.
		SetSlimeHp(GameMain.saveData.Hp);
		
		TurnBtn.GetComponent<UISprite>().spriteName = "btn_bg_01";
		TurnIcon.spriteName = string.Empty;
		TurnIcon.transform.localEulerAngles = new Vector3(0f,0f,0f);
		
		// Shows the bouncing hint under each pack member that can attack.
		OpenUnderCharacterHint();
		
		
		AreaLabel.text = BattleMain.Inst.BattleStageName;
		
		// World boss and normal boss battles get the red name plate; every other battle type gets
		// the gray one.
		if(GameMain.Inst.BattleType == EnumState.enumBattleType.WorldBoss || 
		  GameMain.Inst.BattleType == EnumState.enumBattleType.NormalBoss){
			AreaLabelBg.spriteName = "Area_Name_Red";
		}else{
			AreaLabelBg.spriteName = "Area_Name_Gray";
		}
		
		
		// Leaves each skill bar inactive, so the next OpenMonsterSkills call takes the branch that
		// activates the bar and plays it forward.
		MonsterSkillTween.ResetToBeginning();
		MonsterSkillTween.PlayReverse();
		MonsterSkillTween.enabled = true;
		MonsterSkillObj.SetActive(false);
		
		SlimeSkillTween.ResetToBeginning();
		SlimeSkillTween.PlayReverse();
		SlimeSkillTween.enabled = true;
		SlimeSkillObj.SetActive(false);
		
		// WinItemShow flips ItemState, so calling it only when the flag is true closes a drop list
		// left open by the previous battle.
		if(ItemState){
			WinItemShow();
		}
		
		// Only 1 and 2 pick a speed sprite. Any other saved value leaves the sprite as it was but
		// is still applied to Time.timeScale below.
		if(GameMain.saveData.BattleFrameRate == 1f){
			SpeedSpri.spriteName = "BTN_1X";//戰鬥加速
		}else if(GameMain.saveData.BattleFrameRate == 2f){
			SpeedSpri.spriteName = "BTN_2X";//戰鬥加速
		}
		
		Time.timeScale = GameMain.saveData.BattleFrameRate;
		
		MoneyLabel.text = BattleMain.Inst.BattleMoney.ToString();

		// Validates and draws both sides' AP. If either value is out of range, the AP widgets keep
		// their previous state.
		ResetAPPoint();
		
		// For round counter 3 this shows "TURN 3" in opaque white with its blink tween stopped.
		GameTurnCount.text = "TURN "+StageInfo.Inst.RoundCounter.ToString();
		Inst.GameTurnCount.color = new Color32(255, 255, 255, 255);
		Inst.GameTurnCount.GetComponent<TweenAlpha>().enabled = false;
		DropItemsLabel.text = string.Empty;
		WinPanelObj.SetActive(false);
		LosePanelObj.SetActive(false);
		WorldBossWinPanelObj.SetActive(false);
		WorldBossLossPanelObj.SetActive(false);
		// TurnedUIShow and TurnUIShowEnd each have a branch for the none state that handles this
		// first round.
		StageInfo.Inst.BattleTurn = TurnEnum.none;//設定一個空狀態好進第一回合
		
		// Hides the win panel and unloads unused assets.
		ShowUI(BattleUIMember.None);
	}
	
	/// <summary>
	/// Shows the hint only over pack members that can attack, and hides slots past the pack size.
	/// PlayForward runs before ResetToBeginning, and the position is then set to from, so the tween
	/// restarts at its first frame instead of flashing at its old position.
	/// </summary>
	public void OpenUnderCharacterHint(){
		for(int i = 0 ; i<playerHintTween.Length ; i++){
			if(StageInfo.Inst.PlayersInPack.Count > i &&
				StageInfo.Inst.PlayersInPack[i].IsCanAttack == true){
				playerHintTween[i].gameObject.SetActive(true);
				playerHintTween[i].PlayForward();
				playerHintTween[i].ResetToBeginning();
				playerHintTween[i].transform.localPosition = playerHintTween[i].from;
			}else{
				playerHintTween[i].gameObject.SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// Hides all five hints. SelectCharacterIcon calls this once a unit is chosen.
	/// </summary>
	public void CloseUnderCharacterHint(){
		for(int i = 0 ; i<playerHintTween.Length ; i++){
			playerHintTween[i].gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Stores the value in the save data as well as drawing it. The maximum is fixed at 10, so 7
	/// gives a 0.7 fill with the labels "7" and "/10".
	/// </summary>
	public void SetSlimeHp(int blood){
		GameMain.saveData.Hp = blood;
		SlimeHpBar.fillAmount = ((float)GameMain.saveData.Hp / (float)10);
		SlimeHpValue.text = GameMain.saveData.Hp.ToString();
		SlimeHpMaxValue.text = "/"+10.ToString();
	}
	
	/// <summary>
	/// Replays the intro animation. Every child of GameStart needs a UITweener for the reset and
	/// play calls.
	/// </summary>
	public void StartPanelStart(){
		GameStartlObj.SetActive(true);
		
		for(int i = 0 ; i < GameStartlObj.transform.childCount ; i++){
		   UITweener tween = GameStartlObj.transform.GetChild(i).GetComponent<UITweener>();
		   tween.ResetToBeginning();
		   tween.PlayForward();		
		}
	}
	
	/// <summary>
	/// Opens tutorial step 1_2 only while the first tutorial is unfinished and the tutorial screen
	/// exists.
	/// </summary>
	public void StartNewLession(){
		if(UI030_NewLession.Inst != null && !GameMain.saveData.NewTeachIsOvered_1){
			UI030_NewLession.Inst.Open("1_2");
		}
	}
	
	/// <summary>
	/// Puts every intro tween back at its first frame with the tween disabled, and hides all four
	/// result panels, so a new battle starts from a clean screen.
	/// </summary>
	public void ResetStartPanel(){
		GameStartlObj.SetActive(true);
		
		for(int i = 0 ; i < GameStartlObj.transform.childCount ; i++){
		   UITweener tween = GameStartlObj.transform.GetChild(i).GetComponent<UITweener>();
		   tween.ResetToBeginning();
		   tween.enabled = false;
		}
		
		WinPanelObj.gameObject.SetActive(false);
		LosePanelObj.gameObject.SetActive(false);
		WorldBossWinPanelObj.gameObject.SetActive(false);
		WorldBossLossPanelObj.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Sets a flag on BattleMain; this class does not read it.
	/// </summary>
	public void ForceWinnerFunc(){
		BattleMain.Inst.ForceWinner = true;
	}
	
	/// <summary>
	/// Ends the intro and starts the turn cycle coroutine. Without a StageInfo, the intro just
	/// hides.
	/// </summary>
	public void GameStartFinished(){
		GameStartlObj.SetActive(false);
		if(StageInfo.Inst){
			StartCoroutine(StageInfo.Inst.SwitchTurn());
		}
	}
	
	
	
	#region 道具掉落
	/// <summary>
	/// 串接後端用，掉落取得的道具
	/// </summary>
	public void ItemDrop(List<ItemData> items , CharacterUnit unit){
		//現在要掉落的東西

		DropItems.AddRange(items);
		// Starts counting finished flights for this drop. ItemTakeFinish compares the counter with
		// DropItems.Count.
		DropCounter = 0;
		UnityEngine.GameObject WorldPosTemp = null;
		// All flying items share one holder named temp under the item pool, created on first use.
		// ItemTakeFinish destroys the holder, which removes the item models with it.
		if(BattleMain.Inst.ItemPool.transform.Find("temp") == null){
			WorldPosTemp = new UnityEngine.GameObject("temp");
			WorldPosTemp.transform.parent = BattleMain.Inst.ItemPool.transform;
			WorldPosTemp.transform.localPosition = Vector3.zero;
			WorldPosTemp.transform.localRotation = Quaternion.identity;
			WorldPosTemp.transform.localScale = Vector3.one;
		}else{
			WorldPosTemp = BattleMain.Inst.ItemPool.transform.Find("temp").gameObject;
		}
		// sqrt(3)/2 is about 0.866. Items start up to 0.577 to either side on x, 0.866 above the
		// unit, and up to 0.866 in front of or behind it on z.
		float offset = (Mathf.Sqrt(3f)/2f);
		for(int i = 0 ; i < items.Count ; i++){
			ItemData data = items[i];
			UnityEngine.GameObject item = GameMain.Inst.GetModel("Models/Item" , data.Art3D);
			// Falls back to a fixed item model when the item's own model is not found.
			if(item == null){
				item = GameMain.Inst.GetModel("Models/Item" , "i_50005");
			}
			item.transform.parent = WorldPosTemp.transform;
			item.SetActive(true);
			TweenPosition tp = item.AddComponent<TweenPosition>();
			// Each pass replaces this reference, so after the loop it holds the last item's finish
			// list.
			DropEvents = tp.onFinished;
			Vector3 effPos = new Vector3(unit.transform.position.x + UnityEngine.Random.Range(-offset/1.5f , offset/1.5f),
			   unit.transform.position.y + offset ,
			   unit.transform.position.z + UnityEngine.Random.Range(-offset,offset));
			
			// Converts through viewport space so the item, drawn by the item camera, starts at the
			// same screen spot where the main camera shows the unit.
			Vector3 pos = BattleMain.Inst.MainCam.WorldToViewportPoint(effPos);
			DropItemPos = BattleMain.Inst.ItemCam.ViewportToWorldPoint(pos);
			tp.from = DropItemPos;
			tp.to = BattleMain.Inst.TreasureObj.transform.position;
			tp.animationCurve = BattleMain.Inst.ItemFlyTween.animationCurve;
			// At 2x battle speed the flight takes 0.5 instead of 1.
			tp.duration = ItemFlyTime/GameMain.saveData.BattleFrameRate;
			tp.delay = 0f;
			tp.PlayForward();
			// Registered as a one-shot callback, so each item reports to ItemTakeFinish once.
			EventDelegate.Add(tp.onFinished , ItemTakeFinish,true);
			// Layer 13 is set on the whole hierarchy, inactive children included, and then on the
			// root, so every part of the model renders on the same layer.
			foreach(Transform childs in item.GetComponentsInChildren<Transform>(true)){
				childs.gameObject.layer = 13;
			}
			item.layer = 13;
		}
		
		// Starts the watchdog that finishes the drop if not every tween reports in time.
		StartCoroutine(WaitForThreeSecendFlyEnd());
	}
	
	/// <summary>
	/// WaitForSeconds uses scaled time, so at 2x speed this resumes after about 1.5 real seconds. A
	/// non-empty DropItems means ItemFlyEnd has not run. The counter is then set one below the
	/// count, so the single ItemTakeFinish call completes the drop: with 4 items the counter
	/// becomes 3, then 4.
	/// </summary>
	System.Collections.IEnumerator WaitForThreeSecendFlyEnd(){
		yield return new WaitForSeconds(3f);
		if(DropItems != null && DropItems.Count > 0){
			print("掉落物品超過3秒沒回應 強制關閉");
			// Empties the last tween's callback list first, so that tween cannot call
			// ItemTakeFinish again after the forced finish.
			DropEvents.Clear();
			DropCounter = DropItems.Count - 1;
			ItemTakeFinish();
		}
	}
	
	/// <summary>
	/// Counts one finished flight per call and acts only when the count equals DropItems.Count.
	/// Calls that push the counter past that value do nothing.
	/// </summary>
	public void ItemTakeFinish(){
		DropCounter++;

		if(DropCounter == DropItems.Count){
			Vector3 ScreenPos = GameMain.Inst.WorldPosTransUIPos(BattleMain.Inst.TreasureObj.transform.position, BattleMain.Inst.MainCam);
			FXMotion Gl = ParticlePool.Inst.LoadParticle((ushort)9815);
			if(Gl != null){
				foreach(Transform childs in Gl.GetComponentsInChildren<Transform>(true)){
					childs.gameObject.layer = 13;
				}
				// Moves the chest effect onto the item layer and places it at the chest.
				Gl.gameObject.layer = 13;  
				Gl.gameObject.SetActive(true);
				Gl.transform.position = BattleMain.Inst.TreasureObj.transform.position;
				Gl.transform.rotation = BattleMain.Inst.TreasureObj.transform.rotation;
			}
			
			// Queues every landed item for the one-at-a-time banner in LateUpdate.
			DropShowList.AddRange(DropItems);
			
			BattleMain.Inst.TreasureAnim.SetBool("open",false);
			// Destroying the shared holder removes all flown item models at once.
			Destroy(BattleMain.Inst.ItemPool.transform.Find("temp").gameObject);
			// Clears the list 0.1 seconds later, after the chest animation flag is set.
			CorutineInstance.Inst.TimeWaitEventStart(null,0.1f,ItemFlyEnd);
		}
	}
	
	/// <summary>
	/// Replaces the list instead of clearing it. The new empty list is what StageInfo receives, and
	/// it is what the watchdog later finds empty.
	/// </summary>
	private void ItemFlyEnd(){
		DropItems = new List<ItemData>();
		//抓取其他掉落物品
		StageInfo.Inst.TakeDropItems(DropItems);
	}
	#endregion
	
	/// <summary>
	/// 開啟設定介面開啟動畫
	/// </summary>
	/// <param name="tween">TweenPosition</param>
	public void OpenSetting(TweenPosition tween){
		SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
		tween.enabled = true;
		// The button sprite holds the menu state. BTN_OPTION2 means closed, so the menu slides
		// forward and the sprite switches to BTN_OPTION; any other name slides the menu back.
		if(SettingSpri.spriteName == "BTN_OPTION2"){
			SettingSpri.spriteName = "BTN_OPTION";
			tween.PlayForward();
		}else{
			SettingSpri.spriteName = "BTN_OPTION2";
			tween.PlayReverse();
		}
	}
	
	/// <summary>
	/// 戰鬥加速
	/// </summary>
	/// <param name="tween">Tween.</param>
	public void AddSpeed(TweenPosition tween){		
		// Toggles between 1x and 2x; any saved value other than 1 goes back to 1.
		if(GameMain.saveData.BattleFrameRate == 1f){
			GameMain.saveData.BattleFrameRate = 2f;
			SpeedSpri.spriteName = "BTN_2X";//戰鬥加速
		}
		else{
			GameMain.saveData.BattleFrameRate = 1f;
			SpeedSpri.spriteName = "BTN_1X";//戰鬥加速
		}
		
		// Time.timeScale also scales Time.deltaTime and WaitForSeconds, so long-press timing and
		// coroutine waits speed up with the battle.
		Time.timeScale = GameMain.saveData.BattleFrameRate;
		// Also toggles the settings menu through its sprite state.
		OpenSetting(tween);
	}
	
	public void TestLosePanel(){
		StartCoroutine(OpenLosePanel());
	}
	
	public System.Collections.IEnumerator OpenWorldBossLosePanel(){
		
		#region 後端送受資料
		// The Next button stays hidden until the server answers or the final wait ends, whichever
		// comes first.
		WorldBossLossPanelObj.transform.Find("Contant/NextBtn").gameObject.SetActive(false);
		DBControlManager.Inst.SendBossBattleResult(GameMain.saveData.Inherit_Code,BattleMain.Inst.WorldBossLossHp ,SendWorldBattleLoseComplete , SendWorldBattleLoseError);
		#endregion
		
		// Returns to 1x speed so the waits below last their stated time.
		Time.timeScale = 1f;
		WorldBossLossPanelObj.SetActive(true);
		WorldBossLoseBgTween.ResetToBeginning();
		WorldBossLoseBgTween.PlayForward();
		WorldBossLoseContantTween.ResetToBeginning();
		WorldBossLoseContantTween.PlayForward();
		
		// The two waits add up to 2 seconds before the lose sound and effect.
		yield return new WaitForSeconds(.5f);
		
		yield return new WaitForSeconds(1.5f);
		
		SoundManager.Inst.MuteMusic(true);
		SoundManager.Inst.PlayAudio("Sound/Audio/Lose");
		
		FXMotion boss = ParticlePool.Inst.LoadParticle((ushort)9810);
		if(boss != null){
			boss.gameObject.SetActive(true);
		}
		
		// Shows Next after 5 more seconds, even when the server has not answered.
		yield return new WaitForSeconds(5f);
		WorldBossLossPanelObj.transform.Find("Contant/NextBtn").gameObject.SetActive(true);
	}
	/// <summary>
	/// 送後端資料攻擊世界的首領完成時 顯示提示視窗
	/// </summary>
	/// <param name="Value">Value.</param>
	private void SendWorldBattleLoseComplete(string Value){
		// Result codes "1" to "6" each show a dialog from the string table; any other value shows
		// none. Next becomes visible in every case.
		if(Value == "1"){
			UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(50434),null);//扣血時 血量不為負
		}else if(Value == "2"){
			UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(50433),null);//扣血時 血量沒有變化	
		}else if(Value == "3"){
			UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(50438),null);//玩家時間到請選遊戲
		}else if(Value == "4"){
			UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(50435),null);//準備世界首領時出錯
		}else if(Value == "5"){
			UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(50437),null);//挑戰世界首領中發生錯誤
		}else if(Value == "6"){
			UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(50443),null);//計算倒數時間出錯
		}
		WorldBossLossPanelObj.transform.Find("Contant/NextBtn").gameObject.SetActive(true);
	}
	/// <summary>
	/// 送後端資料攻擊世界的首領完成時 的錯誤資料
	/// </summary>
	/// <param name="Value">Value.</param>
	private void SendWorldBattleLoseError(enumErrorCode Value){
		UI000_Common.Inst.ShowConfirmDialog(DBControlManager.Inst.GeneralErrorString(Value),null);
		WorldBossLossPanelObj.transform.Find("Contant/NextBtn").gameObject.SetActive(true);
	}
	
	
	
	public System.Collections.IEnumerator OpenLosePanel(){
		
		Time.timeScale = 1f;
		LosePanelObj.SetActive(true);
		LoseBgTween.ResetToBeginning();
		LoseBgTween.PlayForward();
		LoseContantTween.ResetToBeginning();
		LoseContantTween.PlayForward();
		LoseTreesTween.ResetToBeginning();
		LoseTreesTween.PlayForward();
		
		// Random.Range with int arguments excludes the upper bound, so one of six strings, 50172
		// to 50177, is picked.
		LoseLabel.text = DataTableManager.GetTableString((uint)UnityEngine.Random.Range(50172,50178));
		
		yield return new WaitForSeconds(.5f);

		yield return new WaitForSeconds(1.5f);
		
		SoundManager.Inst.MuteMusic(true);
		SoundManager.Inst.PlayAudio("Sound/Audio/Lose");
		
		FXMotion FxLight = ParticlePool.Inst.LoadParticle((ushort)9808);
		if(FxLight != null){
			FxLight.gameObject.SetActive(true);
		}
		
		FXMotion FxDark = ParticlePool.Inst.LoadParticle((ushort)9809);
		if(FxDark != null){
			FxDark.gameObject.SetActive(true);
		}
		
		FXMotion fx2 = ParticlePool.Inst.LoadParticle((ushort)9810);
		if(fx2 != null){
			fx2.gameObject.SetActive(true);
		}
	}
	
	/// <summary>
	/// Opening plays the tween forward with the item_open icon; closing plays it in reverse with
	/// item_close.
	/// </summary>
	public void WinItemShow(){
		ItemState = !ItemState;
		if(ItemState){
			WinDropItemTween.PlayForward();
			WinDropOpwnIcon.spriteName = "item_open";
		}else{
			WinDropItemTween.PlayReverse();
			WinDropOpwnIcon.spriteName = "item_close";
		}
	}
	
	/// <summary>
	/// The pressed slot's name holds the item ID that OpenWinPanel wrote there. The tip is placed
	/// 140 units above the slot. Rarities 1 to 5 each set a label color; any other rarity keeps the
	/// previous color.
	/// </summary>
	public void DropItemPress(UnityEngine.GameObject obj){
		ItemData IData = DataTableManager.GetItemData(System.Convert.ToUInt32(obj.name));
		WinDropItemTipObj.transform.localPosition = new Vector3(obj.transform.localPosition.x , obj.transform.localPosition.y  + 140f , 0f);
		WinDropItemTipLabel.text = DataTableManager.GetTableString(IData.NameID);
		if(IData.Rare == 1){
			WinDropItemTipLabel.color = new Color(1f , 1f , 1f);
		}else if(IData.Rare == 2){
			WinDropItemTipLabel.color = new Color(96f , 255f , 0f);
		}else if(IData.Rare == 3){
			WinDropItemTipLabel.color = new Color(0f , 0f , 255f);
		}else if(IData.Rare == 4){
			WinDropItemTipLabel.color = new Color(255f , 255f , 0f);
		}else if(IData.Rare == 5){
			WinDropItemTipLabel.color = new Color(255f , 0f , 0f);
		}
		WinDropItemTipObj.SetActive(true);
	}
	
	public void DropItemRelease(){
		WinDropItemTipObj.SetActive(false);
	}
	
	public System.Collections.IEnumerator OpenWorldBossWinPanel(){
		Time.timeScale = 1f;
		if(GameMain.saveData.MusicState){
			SoundManager.Inst.MuteMusic(true);
		}
		
		#region 後端送受資料
		SoundManager.Inst.MuteMusic(true);
		SoundManager.Inst.PlayAudio("Sound/Audio/Winner");
		// Reports the damage dealt. The Next button stays hidden until the reply arrives or the
		// 8-second wait ends.
		DBControlManager.Inst.SendBossBattleResult(GameMain.saveData.Inherit_Code,BattleMain.Inst.WorldBossLossHp,SendWorldBattleWinComplete , SendWorldBattleWinError);
		WorldBossWinPanelObj.transform.Find("Contant/NextBtn").gameObject.SetActive(false);
		#endregion
		
		WorldBossWinPanelObj.SetActive(true);
		WorldBossWinIcon.GetComponent<TweenAlpha>().ResetToBeginning();
		WorldBossWinIcon.GetComponent<TweenAlpha>().PlayForward();
		WorldBossWinIcon.GetComponent<TweenPosition>().ResetToBeginning();
		WorldBossWinIcon.GetComponent<TweenPosition>().PlayForward();

		WorldBossWinBgs.GetComponent<TweenAlpha>().ResetToBeginning();
		WorldBossWinBgs.GetComponent<TweenAlpha>().PlayForward();

		WorldBossWinContant.GetComponent<TweenAlpha>().ResetToBeginning();
		WorldBossWinContant.GetComponent<TweenAlpha>().PlayForward();
		
		// Damage at or above the boss HP counts as a kill and grants soul stones by boss rank:
		// ranks up to 3 give 1, ranks 4 to 6 give 2, ranks 7 to 9 give 3, and higher ranks give 0.
		// Rank 5 therefore adds 2 to SoulStone.
		if(BattleMain.Inst.WorldBossLossHp >= GameMain.Inst.WorldBossData.bossBattleHp){
			WorldBossWinBgs.transform.Find("BossDead").gameObject.SetActive(true);
			byte soul = 0 ;
			if(GameMain.Inst.WorldBossData.bossRank <= 3){
				soul = 1;
			}else if(GameMain.Inst.WorldBossData.bossRank >= 4 && GameMain.Inst.WorldBossData.bossRank <= 6){
				soul = 2;
			}else if(GameMain.Inst.WorldBossData.bossRank >= 7 && GameMain.Inst.WorldBossData.bossRank <= 9){
				soul = 3;
			}
			// The {#a} placeholder in the table string is replaced by the amount.
			string BossDead = DataTableManager.GetTableString(50448).Replace("{#a}",soul.ToString());
			WorldBossWinBgs.transform.Find("BossDead/WinLabel").GetComponent<UILabel>().text = BossDead;//擊殺
			WorldBossWinBgs.transform.Find("BossDead/CountLabel").GetComponent<UILabel>().text = soul.ToString();
			GameMain.saveData.SoulStone += soul;
		}else{
			WorldBossWinBgs.transform.Find("BossDead").gameObject.SetActive(false);//擊殺
		}

		// Waits 3 and then 5 seconds, 8 in total, before showing Next.
		yield return new WaitForSeconds(3f);
		
		yield return new WaitForSeconds(5f);
		
		WorldBossWinPanelObj.transform.Find("Contant/NextBtn").gameObject.SetActive(true);
	}
	/// <summary>
	/// 送後端資料攻擊世界的首領完成時 顯示提示視窗
	/// </summary>
	/// <param name="Value">Value.</param>
	private void SendWorldBattleWinComplete(string Value){
		if(Value == "1"){
			UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(50434),null);//扣血時 血量不為負
		}else if(Value == "2"){
			UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(50433),null);//扣血時 血量沒有變化	
		}else if(Value == "3"){
			UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(50438),null);//玩家時間到請選遊戲
		}else if(Value == "4"){
			UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(50435),null);//準備世界首領時出錯
		}else if(Value == "5"){
			UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(50437),null);//挑戰世界首領中發生錯誤
		}else if(Value == "6"){
			UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(50443),null);//計算倒數時間出錯
		}
		WorldBossWinPanelObj.transform.Find("Contant/NextBtn").gameObject.SetActive(true);
	}
	/// <summary>
	/// 送後端資料攻擊世界的首領完成時 的錯誤資料
	/// </summary>
	/// <param name="Value">Value.</param>
	private void SendWorldBattleWinError(enumErrorCode Value){
		UI000_Common.Inst.ShowConfirmDialog(DBControlManager.Inst.GeneralErrorString(Value),null);
		WorldBossWinPanelObj.transform.Find("Contant/NextBtn").gameObject.SetActive(true);
	}
	
	/// <summary>
	/// Applies every reward to the save data first, then animates. The order is: trial fragments or
	/// money, capture, mission progress, boss stage record, urgent mission reward, dropped items,
	/// then experience. The per-member level math runs after a 4-second wait, when the bars animate
	/// from the old values to the new ones.
	/// </summary>
	public System.Collections.IEnumerator OpenWinPanel(){//戰場顯示獲得獎勵ui
		Time.timeScale = 1f;
		if(GameMain.saveData.MusicState){
			SoundManager.Inst.MuteMusic(true);
		}
		
		// Reaching this panel marks the first tutorial done.
		if(!GameMain.saveData.NewTeachIsOvered_1){
			GameMain.saveData.NewTeachIsOvered_1 = true;
		}

		SoundManager.Inst.PlayAudio("Sound/Audio/Winner");
		
		if(GameMain.Inst.BattleType == EnumState.enumBattleType.AttributeTrial){
			WinContantNormalObj.SetActive(false);
			WinContantAttriTrialObj.SetActive(true);
			
			if(GameMain.Inst.AttributeBattleData != null){
				ushort BackValue = 0;
				UISprite SpriteValue = WinContantAttriTrialObj.transform.Find("Icon").GetComponent<UISprite>();
				
				// Formats the attribute byte as two digits, so attribute 3 gives attriTrial_03.
				SpriteValue.spriteName = "attriTrial_"+((byte)GameMain.Inst.AttributeBattleData.Attribute).ToString("00");
				// Fragments returned by cost type are 3, 6 or 9; any other cost type gives 0.
				if(GameMain.Inst.AttributeBattleData.CostType == AttributeTrialData.AttributeTriaCostType.Energy){
					WinContantAttriTrialObj.transform.Find("AmountLabel").GetComponent<UILabel>().text = "x3";
					BackValue = 3;
				}else if(GameMain.Inst.AttributeBattleData.CostType == AttributeTrialData.AttributeTriaCostType.EnergyAndCoin){
					WinContantAttriTrialObj.transform.Find("AmountLabel").GetComponent<UILabel>().text = "x6";
					BackValue = 6;
				}else if(GameMain.Inst.AttributeBattleData.CostType == AttributeTrialData.AttributeTriaCostType.EnergyAndGold){
					WinContantAttriTrialObj.transform.Find("AmountLabel").GetComponent<UILabel>().text = "x9";
					BackValue = 9;
				}
				
				// Adds the fragments to this attribute's count, capped at 999: 995 plus 6 stores
				// 999.
				if(GameMain.saveData.AttributeTrialDebris.Count >= (byte)GameMain.Inst.AttributeBattleData.Attribute){
					ushort BeforeValue = GameMain.saveData.AttributeTrialDebris[(byte)GameMain.Inst.AttributeBattleData.Attribute];
					if((BeforeValue + BackValue) > 999){
						GameMain.saveData.AttributeTrialDebris[(byte)GameMain.Inst.AttributeBattleData.Attribute] = (ushort)999;
					}else{
						GameMain.saveData.AttributeTrialDebris[(byte)GameMain.Inst.AttributeBattleData.Attribute] = (ushort)(GameMain.saveData.AttributeTrialDebris[(byte)GameMain.Inst.AttributeBattleData.Attribute] + BackValue);
					}
					// Counts one more start for this cost type.
					GameMain.saveData.AttributeTrialStageStartNumber[(byte)GameMain.Inst.AttributeBattleData.CostType] = (byte)(GameMain.saveData.AttributeTrialStageStartNumber[(byte)GameMain.Inst.AttributeBattleData.CostType] + 1);
				}
			}else{
				print("屬性試煉的資料有錯");
			}
		}else{
			WinContantNormalObj.SetActive(true);
			WinContantAttriTrialObj.SetActive(false);
			// TestOut becomes true when this camp belongs to any urgent mission. Those battles
			// skip the GeneralLevelWinID check and the raid record below.
			bool TestOut = false;
			Dictionary<uint , UrgentMissionData > URdatas = DataTableManager.GetAllUrgentMission();
			foreach(KeyValuePair<uint,UrgentMissionData> item in URdatas){
				if(item.Value.CampID == BattleMain.Inst.cData.ID){
					TestOut = true;
					break;
				}
			}
			
			if(!TestOut){
				// A tile already in GeneralLevelWinID sends the player back through LeaveToLocal.
				if(GameMain.saveData.GeneralLevelWinID.Contains(GameMain.Inst.BattleCampTileID)){
					print("出現沒有CD完成就開打的一般戰鬥 有錯 ! 沒收獎勵");
					LeaveToLocal();
				}else if(GameMain.Inst.BattleType == EnumState.enumBattleType.Normal || GameMain.Inst.BattleType == EnumState.enumBattleType.NormalBoss){
					if(BattleMain.Inst.cData != null){
						// Records each camp ID once.
						if(!GameMain.saveData.RaidsRecordStage.Contains(BattleMain.Inst.cData.ID)){
							GameMain.saveData.RaidsRecordStage.Add(BattleMain.Inst.cData.ID);
						}
					}

					GameMain.Inst.RaidsIsBattled = true;
				}			
			}
			
			WinMoneyLabel.text = BattleMain.Inst.BattleMoney.ToString();
			GameMain.saveData.Coin += BattleMain.Inst.BattleMoney;
		}
		
		// Adds the caught monster only when one was caught and the catch storage is not full.
		if(BattleMain.Inst.CatchMonID != 0 && GameMain.Inst.CheckPlayerCatchFull() == false){
			PlayerBaseUnit.CreateCatchPlayer(BattleMain.Inst.CatchMonID);
		}
		
		// MissionCourseRecord runs parallel to MissionActionRecord: entry i holds the progress of
		// mission i. Progress is capped at the mission's Param, so progress 3 plus 4 kills with
		// Param 5 stores 5.
		for(int i = 0 ; i < GameMain.saveData.MissionActionRecord.Count ; i++){
			MissionData MData = DataTableManager.GetMissionData(GameMain.saveData.MissionActionRecord[i]);
			if(MData != null){
				if(MData.Type == 1){//殺怪任務
					// Type 1 adds this battle's kills of the requested monster.
					if(BattleMain.Inst.KillMonsters.ContainsKey(MData.Request)){
						ushort value = GameMain.saveData.MissionCourseRecord[i];
						int KillValue = (value + BattleMain.Inst.KillMonsters[MData.Request]);
						if(KillValue >= MData.Param){
							GameMain.saveData.MissionCourseRecord[i] = (ushort)MData.Param;
						}else{
							GameMain.saveData.MissionCourseRecord[i] = (ushort)KillValue;
						}
					}
				}else if(MData.Type == 2){//打到某物品特定數量任務
					// Type 2 adds this battle's dropped count of the requested item.
					if(BattleMain.Inst.BattleDropItem.ContainsKey(MData.Request)){
						ushort value = GameMain.saveData.MissionCourseRecord[i];
						int KillValue = (value + BattleMain.Inst.BattleDropItem[MData.Request]);
						if(KillValue >= MData.Param){
							GameMain.saveData.MissionCourseRecord[i] = (ushort)MData.Param;
						}else{
							GameMain.saveData.MissionCourseRecord[i] = (ushort)KillValue;
						}
					}
				}else if(MData.Type == 4 && BattleMain.Inst.CatchMonID != 0 && MData.Request == BattleMain.Inst.CatchMonID){//打到怪 並捕捉到該怪物的任務
					ushort value = GameMain.saveData.MissionCourseRecord[i];
					int KillValue = value + 1;
					if(KillValue >= MData.Param){
						GameMain.saveData.MissionCourseRecord[i] = (ushort)MData.Param;
					}else{
						GameMain.saveData.MissionCourseRecord[i] = (ushort)KillValue;
					}
				}
			}
		}
		
		if(GameMain.Inst.BattleType == EnumState.enumBattleType.NormalBoss){
			if(!GameMain.saveData.NewTeachIsOvered_2){
				GameMain.saveData.NewTeachIsOvered_2 = true;
			}
			// Keeps the highest stage ID cleared.
			if(GameMain.Inst.BattleStageID > GameMain.saveData.CompleteNewestStageID){
				GameMain.saveData.CompleteNewestStageID = (ushort)GameMain.Inst.BattleStageID;
			}
		}

		// Only the first open urgent mission for this camp is used: its slot is marked unplayable,
		// its reward is granted, and the loop stops. Reward types are 1 monsters, 2 items, 3 gold,
		// 4 coins and 5 nature abilities; the looped types repeat RewardAmount times.
		for(int i = 0 ; i < GameMain.saveData.UrgentOpenSort.Count ; i++){
			UrgentMissionData URdata = DataTableManager.GetUrgentMissionData(GameMain.saveData.UrgentOpenSort[i]);
			if(URdata.CampID == GameMain.Inst.BattleCampID){
				GameMain.saveData.UrgentMissionCanPlay[i] = false;
				if(URdata.RewardType == 1){
					for(int a = 0 ; a < URdata.RewardAmount ; a++){
						MonsterData mdata = DataTableManager.GetMonsterData(URdata.RewardID);
						// An owned monster gains one EvoCount instead of a second copy.
						if(GameMain.Inst.PlayerPack.ContainsKey(mdata.ID)){
							GameMain.Inst.PlayerPack[mdata.ID].Ability.EvoCount += 1;
						}else{
							PlayerBaseUnit.CreatePlayer(mdata.ID);
						}
					}
				}else if(URdata.RewardType == 2){
					for(int a = 0 ; a < URdata.RewardAmount ; a++){
						ItemUnit euItem = ItemManager.Inst.CreateItem(URdata.RewardID);
						ItemManager.Inst.AddItem(euItem);
					}
				}else if(URdata.RewardType == 3){
					GameMain.saveData.Gold += (int)URdata.RewardAmount;
				}else if(URdata.RewardType == 4){
					GameMain.saveData.Coin += (int)URdata.RewardAmount;
				}else if(URdata.RewardType == 5){
					for(int a = 0 ; a < URdata.RewardAmount ; a++){
						NatureAbilityManager.Inst.AddItem(NatureAbilityManager.Inst.CreateItem(URdata.RewardID));
					}
				}
				break;
			}
		}
		
		// Clears every slot and disables its first collider, so empty slots ignore presses.
		for(int i = 0 ; i < WinDropIcon.Count ; i++){
			WinDropIcon[i].transform.Find("icon").GetComponent<UISprite>().spriteName = string.Empty;
			WinDropIcon[i].transform.Find("amount").GetComponent<UILabel>().text = string.Empty;
			WinDropIcon[i].transform.GetComponents<BoxCollider>()[0].enabled = false;
		}
		
		int counter = 0;
		// Fills slots in dictionary order, one per item ID. The slot name becomes the ID so
		// DropItemPress can look the item up.
		foreach(KeyValuePair<uint ,int> data in BattleMain.Inst.BattleDropItem){
			ItemData DOds = DataTableManager.GetItemData(data.Key);
			WinDropIcon[counter].name = DOds.ID.ToString();
			WinDropIcon[counter].transform.Find("icon").GetComponent<UISprite>().spriteName = DOds.Art2D;
			WinDropIcon[counter].transform.Find("amount").GetComponent<UILabel>().text = "x"+data.Value;
			WinDropIcon[counter].transform.GetComponents<BoxCollider>()[0].enabled = true;
			counter++;
		}		
		
		// Adds one inventory item per dropped unit, so a count of 3 creates 3 items.
		foreach(KeyValuePair<uint ,int> data in BattleMain.Inst.BattleDropItem){
			for(int i = 0 ; i < data.Value ; i++){
				ItemUnit item = ItemManager.Inst.CreateItem(data.Key);
				ItemManager.Inst.AddItem(item);
			}
		}
		
		#region 獎勵升級
		
		// Talent 8 adds a rounded-up percentage: 100 base with a 50 percent talent gives 150, and
		// the ad buff doubles that to 300.
		uint Exp = 0 ;
		Exp = BattleMain.Inst.BattleExp;
		TalentData TData = DataTableManager.GetTalentData(8);
		Exp = Exp + (uint)Mathf.Ceil((float)Exp*((float)TData.GetTalentPercect(GameMain.saveData.TalentLevel[8])/ 100f));
		if(GameMain.saveData.UseAdBuff){
			Exp = (uint)((uint)Exp * 2);
		}
		
		// Stays null in attribute trials, where both experience blocks are skipped.
		List<uint> PartyMons = null;
		if(GameMain.Inst.BattleType != EnumState.enumBattleType.AttributeTrial){
			// The slime gets a tenth of the total, truncated, so 150 gives 15. A higher slime
			// level after the gain sets IsInGameLevelUp.
			int beforeSlimeLevel = GameMain.Inst.getSlimeLevel(GameMain.saveData.Exp);
			
			uint slimeExp = (uint)((float)Exp/10f);
			WinSlimeExpLabel.text = slimeExp.ToString();
			GameMain.Inst.AddSlimeExp(slimeExp);
			
			if(GameMain.Inst.getSlimeLevel(GameMain.saveData.Exp) > beforeSlimeLevel){
				GameMain.Inst.IsInGameLevelUp = true;
			}

			
			// Each member gets the full total divided by pack size, rounded up; the slime's tenth
			// is not subtracted. Without the ad buff, 150 over 4 members is 37.5, which becomes
			// 38.
			Exp = (uint)Mathf.Ceil((float)Exp/StageInfo.Inst.PlayersInPack.Count);
			// Icons follow the current party list. A slot ID of 0 means an empty slot, and its
			// icon is blanked.
			PartyMons = GameMain.Inst.Partys[GameMain.saveData.NowPartyIndex];
			for(int i = 0 ; i < PartyMons.Count ; i++){
				UnityEngine.GameObject WinIcon = WinCharacIcon[i].transform.gameObject;
				if(PartyMons[i] == 0){
					WinIcon.transform.Find("icon").GetComponent<UISprite>().spriteName = string.Empty;
					WinIcon.transform.Find("exp_text").GetComponent<UILabel>().text = string.Empty;
					WinIcon.transform.Find("level").GetComponent<UILabel>().text = string.Empty;
					UISprite ValueFg = WinIcon.transform.Find("ValueFg").GetComponent<UISprite>();
					ValueFg.fillAmount = 0f;
				}else{	
					if(GameMain.Inst.PlayerPack.ContainsKey(PartyMons[i])){
						PlayerBaseUnit UnPack = GameMain.Inst.PlayerPack[PartyMons[i]];
						WinIcon.transform.Find("icon").GetComponent<UISprite>().spriteName = UnPack.MData.GetArtIcon();
						WinIcon.transform.Find("exp_text").GetComponent<UILabel>().text = "EXP + "+Exp;
						WinIcon.transform.Find("level").GetComponent<UILabel>().text = "Lv." + UnPack.Ability.Lv;
						UISprite ValueFg = WinIcon.transform.Find("ValueFg").GetComponent<UISprite>();
						// The bar first shows progress before the gain: current exp over the exp
						// needed at this level.
						ValueFg.fillAmount = (float)UnPack.Ability.currentExp / (float)PlayerBaseUnit.ToolLevelTransExp(UnPack.Ability.Lv);
					}
				}
			}
		}
		#endregion
		
		WinPanelObj.SetActive(true);
		WinIcon.GetComponent<TweenAlpha>().ResetToBeginning();
		WinIcon.GetComponent<TweenAlpha>().PlayForward();
		WinIcon.GetComponent<TweenPosition>().ResetToBeginning();
		WinIcon.GetComponent<TweenPosition>().PlayForward();
		WinBgs.GetComponent<TweenAlpha>().ResetToBeginning();
		WinBgs.GetComponent<TweenAlpha>().PlayForward();
		WinContant.GetComponent<TweenAlpha>().ResetToBeginning();
		WinContant.GetComponent<TweenAlpha>().PlayForward();
		
		// 3 plus 1 seconds pass before the celebration effects and the experience bars.
		yield return new WaitForSeconds(3f);
		
		yield return new WaitForSeconds(1f);
		
		FXMotion FxR = ParticlePool.Inst.LoadParticle((ushort)9800);
		if(FxR != null){
			FxR.gameObject.SetActive(true);
		}
		
		FXMotion FxG= ParticlePool.Inst.LoadParticle((ushort)9801);
		if(FxG != null){
			FxG.gameObject.SetActive(true);
		}
		
		FXMotion FxB = ParticlePool.Inst.LoadParticle((ushort)9802);
		if(FxB != null){
			FxB.gameObject.SetActive(true);
		}
		
		FXMotion FxA = ParticlePool.Inst.LoadParticle((ushort)9803);
		if(FxA != null){
			FxA.gameObject.SetActive(true);
		}
		
		// Applies experience to every party member found in the pack.
		if(GameMain.Inst.BattleType != EnumState.enumBattleType.AttributeTrial){
			for(int i = 0 ; i < PartyMons.Count ; i++){
				if(PartyMons[i] == 0){
					continue;
				}
				if(GameMain.Inst.PlayerPack.ContainsKey(PartyMons[i])){
					PlayerBaseUnit UnPack = GameMain.Inst.PlayerPack[PartyMons[i]];
					UnityEngine.GameObject WinIcon = WinCharacIcon[i].transform.gameObject;
					
					// A member at or above the level cap gets no experience, and its currentExp is
					// cleared.
					if(UnPack.Ability.Lv < GameMain.Inst.PLAYER_MONSTER_LEVEL_LIMIT){
						// The return value serves as the number of levels gained and as the bound
						// of the segment loop below.
						byte doLevelValue = (byte)UnPack.Tool_InsertExpToUpLevel(Exp);
						uint CurrentExp = Exp;
						
						// Target fill for each bar segment the animation passes through, one per
						// level from the current level to the last level reached.
						List<float> ExpBarValue = new List<float>();
						
						// With no level gained there is one segment from the current fill, and the
						// stored exp becomes old plus gained.
						if(doLevelValue == 0){
							float currentFillAmount = ((float)UnPack.Ability.currentExp)/((float)PlayerBaseUnit.ToolLevelTransExp(UnPack.Ability.Lv));
							ExpBarValue.Add(UnPack.Tool_AddExpToLevelBar(UnPack.Ability.Lv , CurrentExp , currentFillAmount));
							CurrentExp = CurrentExp + UnPack.Ability.currentExp;
						}else{
							// Level-up path. Segment 0 starts at the current fill, and finishing
							// that level costs (1 - fill) times the level's need: with a need of
							// 100, 40 exp (fill 0.4) and 150 gained, 60 is spent and 90 remains.
							// Middle segments start from zero and subtract the exp their fill
							// stands for. The last segment holds the leftover, which becomes 0 if
							// its fill reaches 1. Levels past the cap end the loop.
							for(int i2 = 0 ; i2 <= doLevelValue ; i2 ++){
								int TestLevel = UnPack.Ability.Lv+i2;
								if(TestLevel <= GameMain.Inst.PLAYER_MONSTER_LEVEL_LIMIT){
									if(i2 == 0){
										float currentFillAmount = ((float)UnPack.Ability.currentExp)/((float)PlayerBaseUnit.ToolLevelTransExp(UnPack.Ability.Lv));
										ExpBarValue.Add(UnPack.Tool_AddExpToLevelBar(TestLevel , CurrentExp,currentFillAmount));
										CurrentExp = CurrentExp - (uint)((1f-currentFillAmount) * ((float)PlayerBaseUnit.ToolLevelTransExp(TestLevel)));
									}else if(i2 == doLevelValue){//剩餘經驗
										float BackValue = UnPack.Tool_AddExpToLevelBar((int)TestLevel , CurrentExp,0.0f);
										ExpBarValue.Add(BackValue);
										uint testValue = (uint)(((float)PlayerBaseUnit.ToolLevelTransExp(TestLevel))* BackValue);
										if(BackValue >= 1){
											CurrentExp = 0;
										}
									}else{
										float BackValue = UnPack.Tool_AddExpToLevelBar((int)TestLevel , CurrentExp,0.0f);
										ExpBarValue.Add(BackValue);
										uint testValue = (uint)(((float)PlayerBaseUnit.ToolLevelTransExp(TestLevel))* BackValue);
										CurrentExp = CurrentExp - testValue;
									}
								}else{ 
									break;
								}
							}
						}
						
						// The start fill and level use the values before the gain, because Ability
						// is updated only after the coroutine starts.
						UISprite ValueFg = WinIcon.transform.Find("ValueFg").GetComponent<UISprite>();
						float FillValue = ((float)UnPack.Ability.currentExp)/((float)PlayerBaseUnit.ToolLevelTransExp(UnPack.Ability.Lv));
						
						StartCoroutine(ExpLinePlay(FillValue , ValueFg , ExpBarValue , WinIcon , UnPack.ExpTransLevel(UnPack.Ability.currentExp) ));//角色算經驗升級
						
						// Stores the leftover exp and raises the level by the number gained.
						UnPack.Ability.currentExp = CurrentExp;
						UnPack.Ability.Lv += doLevelValue;
					}else{
						UnPack.Ability.currentExp = 0;
					}
					
				}else{
					UnityEngine.Debug.Log("隊伍的角色不再包包中 ID : "+PartyMons[i]);
				}
			}
		}
	}
	
	public void TestWin(){
		StartCoroutine(WinPanelStart());
	}
	
	IEnumerator WinPanelStart(){
		yield return null;
	}

	/// <summary>
	/// Animates the bar through each target in ExpBarValue. The fill grows by 0.01 per frame, not
	/// per second, so going from 0.4 to 1.0 takes about 60 frames whatever the time scale. Reaching
	/// 1 raises the level label and replays the level-up tweens. After each target the fill
	/// restarts at 0 for the next level's segment.
	/// </summary>
	IEnumerator ExpLinePlay(float CurrentFillAmount , UISprite ExpBar , List<float> ExpBarValue , UnityEngine.GameObject Head , int CurrentLevel){
		UILabel levelLabel = Head.transform.Find("level").GetComponent<UILabel>();
		TweenAlpha LevelUpAlpha = Head.transform.Find("levelup_text").gameObject.GetComponent<TweenAlpha>();
		TweenPosition LevelUpPas = Head.transform.Find("levelup_text").gameObject.GetComponent<TweenPosition>();
		
		for(int z = 0 ; z < ExpBarValue.Count ; z++){
			while(CurrentFillAmount < ExpBarValue[z]){
				CurrentFillAmount += .01f;
				ExpBar.fillAmount = CurrentFillAmount;
				if(CurrentFillAmount >= 1f){
					CurrentLevel ++;
					levelLabel.text = "Lv." + CurrentLevel;
					LevelUpAlpha.ResetToBeginning();
					LevelUpAlpha.PlayForward();
					LevelUpPas.ResetToBeginning();
					LevelUpPas.PlayForward();
				}
				yield return null;
			}
			CurrentFillAmount = 0;
		}
	}

	/// <summary>
	/// Fires the lead player's second skill at the first enemy. DrameniaSkillUsed blocks repeat
	/// shots until the AttackEnd callback.
	/// </summary>
	public void DrameniaSkillClick(){//使用綵虹技能 test用
		if(StageInfo.Inst.Players.Count > 0 && StageInfo.Inst.Players[0] != null){
			if(!DrameniaSkillUsed){
				// When the second skill has ID 70000, the method returns before setting the flag
				// and does nothing.
				if(StageInfo.Inst.Players[0].Skills[1].skillData.ID == 70000){
					return;
				}
				DrameniaSkillUsed = true;
				List<CharacterUnit> targets = new List<CharacterUnit>();//可選複數目標

                // The first enemy is the only target, so the enemy list must not be empty.
                targets.Add(StageInfo.Inst.Enemys[0]);

				StageInfo.Inst.Players[0].OnSkillShot(targets , StageInfo.Inst.Players[0].Skills[1].skillData , AttackEnd);
			}
		}else{
			UnityEngine.Debug.Log("請放怪物上場");
		}
	}
	
	/// <summary>
	/// Runs the drop coroutine for the first enemy without killing it.
	/// </summary>
	public void BramenexDropItemClick(){
		StartCoroutine(StageInfo.Inst.EnemyDeadDropItem(StageInfo.Inst.Enemys[0]));
	}
	
	private void AttackEnd(){
		DrameniaSkillUsed = false;
	}
	
	/// <summary>
	/// Lets LateUpdate show the next queued item.
	/// </summary>
	public void DropShowFinish(){
		DropShowing = false;
	}

	/// <summary>
	/// Handles three independent tasks each frame: the drop banner queue, the icon long-press timer
	/// and the skill long-press timer.
	/// </summary>
	void LateUpdate(){
		// Shows one item at a time, with the background sprite chosen by rarity: rarity 3 gives
		// Item_Color3. The item leaves the queue as soon as its banner starts.
		if(DropShowList.Count > 0 && !DropShowing){
			DropShowing = true;
			ItemData data = DropShowList[0];
			DropItemsLabel.text = DataTableManager.GetTableString(data.NameID);
			DropItemsBg.spriteName = "Item_Color"+data.Rare;
			DropItemsPanel.alpha = 1f;
			DropItemsTweenP.ResetToBeginning();
			DropItemsTweenA.ResetToBeginning();
			DropItemsTweenP.PlayForward();
			DropItemsTweenA.PlayForward();
			DropItemsTweenP.enabled = true;
			DropItemsTweenA.enabled = true;
			DropShowList.RemoveAt(0);
		}
		
		// The timer runs only until the detail panel opens.
		if(IsClicking && !IsCharacInfoTrigger){
			ClickTimer += Time.deltaTime;
		}
		
		if(IsClicking && !IsCharacInfoTrigger && ClickTimer >= ClickThoushld){
			IsCharacInfoTrigger = true;
			OpenCharacDetialInfo();
			ClickTimer = 0;
		}
		
		// Checked before the timer grows, so the skill info opens one frame after the threshold is
		// crossed and is refreshed each frame until a click or drag-out resets the timer.
		if(SkillClickTimer >= SkillClickThoushld){
			OnSkillInfoOpen();
		}
		
		if(SkillIsClicking)
		{
			SkillClickTimer += Time.deltaTime;
		}
	}
	
	/// <summary>
	/// The button name gives the skill slot, 0 to 2.
	/// </summary>
	public void OnSkillIconPress(UnityEngine.GameObject obj){
		SkillOnNumber = System.Convert.ToInt16(obj.name);
		SkillIsClicking=true;		
	}
	
	/// <summary>
	/// After a long press, the info panel's alpha tween is replayed. The timer is left for
	/// MonsterSkillClick or SlimeSkillClick to reset.
	/// </summary>
	public void OnSkillIconRelease(){		
		if(SkillClickTimer >= SkillClickThoushld){
           SkillInfoTa.ResetToBeginning();
		   SkillInfoTa.PlayForward();
           SkillInfoTa.enabled = true;
       		   
		}		
		SkillIsClicking = false;		
	}
	
	/// <summary>
	/// Works like release but also resets the timer, so dragging off the button stops the info
	/// refresh.
	/// </summary>
	public void OnSkillDragout(){		
		if(SkillClickTimer >= SkillClickThoushld){
			SkillInfoTa.ResetToBeginning();
		    SkillInfoTa.PlayForward();
			SkillInfoTa.enabled = true;           
		}		
		SkillClickTimer = 0;
		SkillIsClicking = false;
	}
	
	/// <summary>
	/// Fills the info panel from slot SkillOnNumber of the selected unit; slimes and other units
	/// read the same Skills entries. A slot outside 0 to 2 leaves both texts empty.
	/// </summary>
	private void OnSkillInfoOpen(){
		if(BattleMain.Inst.CurrentSelectMon == null){
			UnityEngine.Debug.Log("顯示技能說明 BattleMain.Inst.CurrentSelectMon is null");
			return;
		}
		
		string tempTitle = string.Empty;
		string tempContent = string.Empty;
		if(BattleMain.Inst.CurrentSelectMon is SlimeUnit){
			if(SkillOnNumber == 0){
				tempTitle =  DataTableManager.GetTableString(BattleMain.Inst.CurrentSelectMon.Skills[0].skillData.NameID);
				tempContent = DataTableManager.GetTableString(BattleMain.Inst.CurrentSelectMon.Skills[0].skillData.Descripts);
			}else if(SkillOnNumber == 1){
				tempTitle =  DataTableManager.GetTableString(BattleMain.Inst.CurrentSelectMon.Skills[1].skillData.NameID);
				tempContent = DataTableManager.GetTableString(BattleMain.Inst.CurrentSelectMon.Skills[1].skillData.Descripts);
			}else if(SkillOnNumber == 2){
				tempTitle =  DataTableManager.GetTableString(BattleMain.Inst.CurrentSelectMon.Skills[2].skillData.NameID);
				tempContent = DataTableManager.GetTableString(BattleMain.Inst.CurrentSelectMon.Skills[2].skillData.Descripts);
			}
		}else{
			if(SkillOnNumber == 0){
				tempTitle =  DataTableManager.GetTableString(BattleMain.Inst.CurrentSelectMon.Skills[0].skillData.NameID);
				tempContent = DataTableManager.GetTableString(BattleMain.Inst.CurrentSelectMon.Skills[0].skillData.Descripts);
			}else if(SkillOnNumber == 1){
				tempTitle =  DataTableManager.GetTableString(BattleMain.Inst.CurrentSelectMon.Skills[1].skillData.NameID);
				tempContent = DataTableManager.GetTableString(BattleMain.Inst.CurrentSelectMon.Skills[1].skillData.Descripts);
			}else if(SkillOnNumber == 2){
				tempTitle =  DataTableManager.GetTableString(BattleMain.Inst.CurrentSelectMon.Skills[2].skillData.NameID);
				tempContent = DataTableManager.GetTableString(BattleMain.Inst.CurrentSelectMon.Skills[2].skillData.Descripts);
			}
		}
		
		SkillTitleLabel.text = tempTitle;
		SkillContentLabel.text = tempContent;
		SkillInfoObj.GetComponent<UIPanel>().alpha = 1.0f;
		SkillInfoObj.SetActive(true);
	}
	
	#region 角色資訊面板
	
	
	/// <summary>
	/// Starts a press. The icon name is the pack index, and LateUpdate opens the detail panel after
	/// 0.5 seconds of holding.
	/// </summary>
	public void OnCharacterPress(UnityEngine.GameObject obj){
		CharacHeadOnNumber = System.Convert.ToInt16(obj.name);
		IsClicking=true;
	}
	
	/// <summary>
	/// Stops timing and slides the panel back. IsCharacInfoTrigger stays set, so the click that
	/// follows can tell the press was long.
	/// </summary>
	public void OnCharacterRelease(){
		IsClicking = false;
		CharacInfoTweenPs.PlayReverse();
	}
	
	/// <summary>
	/// Acts only when the panel is open.
	/// </summary>
	public void OnCharacterDragout(){
		if(IsCharacInfoTrigger){
			SoundManager.Inst.PlayAudio("Sound/Audio/BattleChaInfoClose");
			CharacInfoTweenPs.PlayReverse();	
			IsCharacInfoTrigger = false;
			IsClicking= false;
		}
	}
	
	
	/// <summary>
	/// After a long press the panel is open, and the click only closes it. A short tap selects the
	/// unit instead.
	/// </summary>
	public void OnCharacterClick(UnityEngine.GameObject obj){
		//放開時檢查時間
		ClickTimer = 0;
		if(IsCharacInfoTrigger){
			SoundManager.Inst.PlayAudio("Sound/Audio/BattleChaInfoClose");
			CharacInfoTweenPs.PlayReverse();	
			IsCharacInfoTrigger = false;
			IsClicking= false;
		}else{
			// Tutorial step 1_3 blocks selection.
			if(UI030_NewLession.Inst != null && 
				UI030_NewLession.Inst.CurrentLession == "1_3"){
				return;
			}
			
			// Selection needs the player's turn, with no action running and the round not ending.
			if(StageInfo.Inst.BattleTurn != TurnEnum.Player ||
				StageInfo.Inst.playerAction == StageInfo.enumPlayerAction.action ||
				StageInfo.Inst.playerAction == StageInfo.enumPlayerAction.roundEnding||
				obj == null){
				return;
			}
			
			int On = System.Convert.ToInt16(obj.name);
			
			// The index must be inside the pack; taps on empty slots do nothing.
			if(StageInfo.Inst.PlayersInPack.Count - 1 >= On){
				CharacterUnit Unit = StageInfo.Inst.PlayersInPack[On];
				
				SelectCharacterIcon(Unit);
				
				// Moves the first tutorial forward after a selection.
				if(UI030_NewLession.Inst != null && 
					 !GameMain.saveData.NewTeachIsOvered_1){
					UI030_NewLession.Inst.NewLession1_2Ans();
				}
			}
		}
	}
	
	/// <summary>
	/// 有選擇到角色頭像時會使用
	/// </summary>
	/// <param name="unit">Unit.</param>
	public void SelectCharacterIcon(CharacterUnit unit){
		if(unit){
			// A unit on a taken cell is already on the board, so it is selected there. A unit off
			// the board with summons left enters placement mode instead. An off-board unit with no
			// summons left does nothing.
			if(unit.Cell != null && unit.Cell.IsTaken){//選到玩家腳色
				StageInfo.Inst.ClearAllTips();
				HilightSelectCharacterIcon(unit);
				
				StageInfo.Inst.playerAction = StageInfo.enumPlayerAction.selectingPlayer;
				StageInfo.Inst.ToStartPlayerAction(unit.Cell);
				CloseUnderCharacterHint();
				
			}else{
				
				if(unit.LastSummonCount > 0){
					StageInfo.Inst.ClearAllTips();
					HilightSelectCharacterIcon(unit);
					OpenMonsterSkills(unit);
					
					BattleMain.Inst.CurrentSelectMonsterUID = unit.PBData.Ability.UID;
					StageInfo.Inst.playerAction = StageInfo.enumPlayerAction.placeMonster;
					StageInfo.Inst.PlaceVectorArrow();
					CloseUnderCharacterHint();
				}
			}
		}
	}

	/// <summary>
	/// Shows the slime skill bar for units with monster ID 10000 or 10999, and the monster skill
	/// bar for other board units that are not shadows. Null units, off-board units and shadows hide
	/// both bars. A bar is hidden by reversing its slide with a one-shot finish callback that
	/// deactivates it, and shown by activating it and playing forward. Unusable skills are drawn
	/// dark.
	/// </summary>
	public void OpenMonsterSkills(CharacterUnit unit){
		if(unit){
			if(unit.Cell != null && unit.Cell.IsTaken && unit.IsShadow == false){
				// Units with these two IDs must be SlimeUnit objects, because the casts below read
				// slime fields from them.
				if(unit.MData.ID == 10000 || unit.MData.ID == 10999){
					
					if(MonsterSkillObj.activeSelf == true){
						MonsterSkillTween.enabled = true;
						MonsterSkillTween.ResetToBeginning();
						MonsterSkillTween.PlayReverse();
						EventDelegate.Add(MonsterSkillTween.onFinished , SkillTweenMonsterEnd,true);
					}
					
					if(SlimeSkillObj.activeSelf == false){
						SlimeSkillTween.enabled = true;
						SlimeSkillTween.ResetToBeginning();
						SlimeSkillTween.PlayForward();
						SlimeSkillObj.SetActive(true);
					}
					
					UISprite SkillOneIcon = SlimeSkills[0].transform.Find("Icon").GetComponent<UISprite>();
					UISprite SkillTwoIcon = SlimeSkills[1].transform.Find("Icon").GetComponent<UISprite>();
					UISprite SkillThreeIcon = SlimeSkills[2].transform.Find("Icon").GetComponent<UISprite>();
					
					SkillOneIcon.spriteName = DataTableManager.GetSkillData(unit.Skills[0].skillData.ID).Art;
					SkillTwoIcon.spriteName = DataTableManager.GetSkillData(unit.Skills[1].skillData.ID).Art;
					SkillThreeIcon.spriteName = DataTableManager.GetSkillData(unit.Skills[2].skillData.ID).Art;
					
					// A used skill, or a slot holding its per-slot ID 20166, 20172 or 20178, is
					// drawn black. SlimeSkillClick refuses the same cases.
					if((unit as SlimeUnit).IsSlimeSkill1Used || (unit as SlimeUnit).Skills[0].skillData.ID == 20166){
						SkillOneIcon.color = Color.black;
					}else{
						SkillOneIcon.color = GameMain.COLOR_FOR_GENERAL;
					}
					
					if((unit as SlimeUnit).IsSlimeSkill2Used || (unit as SlimeUnit).Skills[1].skillData.ID == 20172){
						SkillTwoIcon.color = Color.black;
					}else{
						SkillTwoIcon.color = GameMain.COLOR_FOR_GENERAL;
					}
					
					if((unit as SlimeUnit).IsSlimeSkill3Used ||  (unit as SlimeUnit).Skills[2].skillData.ID == 20178){
						SkillThreeIcon.color = Color.black;
					}else{
						SkillThreeIcon.color = GameMain.COLOR_FOR_GENERAL;
					}
					
					
				}else{
					if(MonsterSkillObj.activeSelf == false){
						MonsterSkillTween.ResetToBeginning();
						MonsterSkillTween.PlayForward();
						MonsterSkillTween.enabled = true;
						MonsterSkillObj.SetActive(true);
					}
					
					if(SlimeSkillObj.activeSelf == true){
						SlimeSkillTween.ResetToBeginning();
						SlimeSkillTween.PlayReverse();
						SlimeSkillTween.enabled = true;
						EventDelegate.Add(SlimeSkillTween.onFinished , SkillTweenSlimeEnd,true);
					}

					
					UISprite SkillOneIcon = MonsterSkills[0].transform.Find("Icon").GetComponent<UISprite>();
					UISprite SkillTwoIcon = MonsterSkills[1].transform.Find("Icon").GetComponent<UISprite>();
					UISprite SkillThreeIcon  = MonsterSkills[2].transform.Find("Icon").GetComponent<UISprite>();
					
					// Color matrix. Can attack and already skilled: normal attack and third slot
					// lit, Skill1 black. Can attack and not skilled: all three lit. Cannot attack
					// and skilled: first two black, third dimmed. Cannot attack and not skilled:
					// all three dimmed.
					if(unit.IsCanAttack){
						if(unit.IsThisGameSkilled){//放棄攻擊狀態
							SkillOneIcon.spriteName = DataTableManager.GetSkillData(unit.MData.NormalAtk).Art;
							SkillOneIcon.color = GameMain.COLOR_FOR_GENERAL;
							
							SkillTwoIcon.spriteName = DataTableManager.GetSkillData(unit.MData.Skill1).Art;
							SkillTwoIcon.color = Color.black;
							
							SkillThreeIcon.spriteName = DataTableManager.GetSkillData(unit.MData.Skill4).Art;
							SkillThreeIcon.color = GameMain.COLOR_FOR_GENERAL;
						}else{
							SkillOneIcon.spriteName = DataTableManager.GetSkillData(unit.MData.NormalAtk).Art;
							SkillOneIcon.color = GameMain.COLOR_FOR_GENERAL;
							
							SkillTwoIcon.spriteName = DataTableManager.GetSkillData(unit.MData.Skill1).Art;
							SkillTwoIcon.color = GameMain.COLOR_FOR_GENERAL;
							
							SkillThreeIcon.spriteName = DataTableManager.GetSkillData(unit.MData.Skill4).Art;
							SkillThreeIcon.color = GameMain.COLOR_FOR_GENERAL;
						}
					}else{
						if(unit.IsThisGameSkilled){//放棄攻擊狀態
							SkillOneIcon.spriteName = DataTableManager.GetSkillData(unit.MData.NormalAtk).Art;
							SkillOneIcon.color = Color.black;
							
							SkillTwoIcon.spriteName = DataTableManager.GetSkillData(unit.MData.Skill1).Art;
							SkillTwoIcon.color = Color.black;
							
							SkillThreeIcon.spriteName = DataTableManager.GetSkillData(unit.MData.Skill4).Art;
							SkillThreeIcon.color = GameMain.COLOR_FOR_DISABLE_BTN;
						}else{
							SkillOneIcon.spriteName = DataTableManager.GetSkillData(unit.MData.NormalAtk).Art;
							SkillOneIcon.color = GameMain.COLOR_FOR_DISABLE_BTN;
							
							SkillTwoIcon.spriteName = DataTableManager.GetSkillData(unit.MData.Skill1).Art;
							SkillTwoIcon.color = GameMain.COLOR_FOR_DISABLE_BTN;
							
							SkillThreeIcon.spriteName = DataTableManager.GetSkillData(unit.MData.Skill4).Art;
							SkillThreeIcon.color = GameMain.COLOR_FOR_DISABLE_BTN;
						}
					}
				}	
			}else{
				// Off-board units and shadows hide both bars.
				if(MonsterSkillObj.activeSelf == true){
					MonsterSkillTween.ResetToBeginning();
					MonsterSkillTween.PlayReverse();
					MonsterSkillTween.enabled = true;
					EventDelegate.Add(MonsterSkillTween.onFinished , SkillTweenMonsterEnd,true);
				}
				
				if(SlimeSkillObj.activeSelf == true){
					SlimeSkillTween.ResetToBeginning();
					SlimeSkillTween.PlayReverse();
					SlimeSkillTween.enabled = true;
					EventDelegate.Add(SlimeSkillTween.onFinished , SkillTweenSlimeEnd,true);
				}
			}
		}else{
			if(MonsterSkillObj.activeSelf == true){
				MonsterSkillTween.ResetToBeginning();
				MonsterSkillTween.PlayReverse();
				MonsterSkillTween.enabled = true;
				EventDelegate.Add(MonsterSkillTween.onFinished , SkillTweenMonsterEnd,true);
			}
			
			if(SlimeSkillObj.activeSelf == true){
				SlimeSkillTween.ResetToBeginning();
				SlimeSkillTween.PlayReverse();
				SlimeSkillTween.enabled = true;
				EventDelegate.Add(SlimeSkillTween.onFinished , SkillTweenSlimeEnd,true);
			}
		}
	}
	
	/// <summary>
	/// Deactivates the bar when its reverse slide ends, then removes itself so a later forward play
	/// does not hide the bar.
	/// </summary>
	public void SkillTweenSlimeEnd(){
		SlimeSkillObj.SetActive(false);
		EventDelegate.Remove(SlimeSkillTween.onFinished , SkillTweenSlimeEnd);
	}
	
	public void SkillTweenMonsterEnd(){
		MonsterSkillObj.SetActive(false);
		EventDelegate.Remove(MonsterSkillTween.onFinished , SkillTweenMonsterEnd);
	}
	
	/// <summary>
	/// Acts only on a short tap. If the press lasted 0.5 or more, the info panel has already shown
	/// and the click is swallowed. Either way the timer and pressing flag are reset.
	/// </summary>
	public void MonsterSkillClick(string ObjName){
		if(SkillClickTimer < SkillClickThoushld){
				SkillClickTimer = 0;
				SkillIsClicking=false;
			}else{				
				SkillClickTimer = 0;				
				SkillIsClicking=false;
				return;
		}
		
		
		if(BattleMain.Inst.CurrentSelectMon == null){
			print("沒選到怪物");
			return;
		}
		
		SkillClickTimer = 0;
		
		if(IsSkillInfoTrigger){
			SkillInfoObj.SetActive(false);
			IsSkillInfoTrigger = false;
			SkillIsClicking = false;
		}else{
			bool SkillCanUse = true;
			// Slots 0 and 2 need IsCanAttack. Slot 1 needs IsSkillCanUse and shows a different
			// alert when the unit could still attack.
			if(ObjName == "0"){
				if(BattleMain.Inst.CurrentSelectMon.IsCanAttack){//一般攻擊
					BattleMain.Inst.CurrentSelectSkillID = BattleMain.Inst.CurrentSelectMon.Skills[0].skillData.ID;
				}else{
					Inst.ShowAlertMessage(DataTableManager.GetTableString(50269));
					SkillCanUse = false;
				}
			}else if(ObjName == "1"){
				if(BattleMain.Inst.CurrentSelectMon.IsSkillCanUse){//第一技能專攻
					BattleMain.Inst.CurrentSelectSkillID = BattleMain.Inst.CurrentSelectMon.Skills[1].skillData.ID;
				}else{ 
					if(BattleMain.Inst.CurrentSelectMon.IsCanAttack){
						Inst.ShowAlertMessage(DataTableManager.GetTableString(50270));
					}else{
						Inst.ShowAlertMessage(DataTableManager.GetTableString(50269));
					}
					SkillCanUse = false;
				}
			}else if(ObjName == "2"){
				if(BattleMain.Inst.CurrentSelectMon.IsCanAttack){//戰術撤退
					BattleMain.Inst.CurrentSelectSkillID = BattleMain.Inst.CurrentSelectMon.Skills[2].skillData.ID;
				}else{
					Inst.ShowAlertMessage(DataTableManager.GetTableString(50269));
					SkillCanUse = false;
				}
			}
			
			// The stored selection is checked against ID 70000 before targeting starts. Any other
			// usable choice switches StageInfo to skill target selection.
			if(BattleMain.Inst.CurrentSelectSkillID == 70000){
				ShowAlertMessage(DataTableManager.GetTableString(50271));
			}else{
				if(SkillCanUse){
					StageInfo.Inst.playerAction = StageInfo.enumPlayerAction.skillToSelecting;
					StageInfo.Inst.ToStartPlayerAction(null);
				}
			}
		}
	}
	
	/// <summary>
	/// Uses the same short-tap filter as MonsterSkillClick. The selected unit must be a SlimeUnit,
	/// because the cast is used directly. Each slot is refused with one alert when its used flag is
	/// set and with another when it holds its fixed ID.
	/// </summary>
	public void SlimeSkillClick(string ObjName){
		if(SkillClickTimer < SkillClickThoushld){
			SkillClickTimer = 0;
			SkillIsClicking=false;
		}else{				
			SkillClickTimer = 0;
			SkillIsClicking=false;
			return;
		}
		
		if(IsSkillInfoTrigger){
		}else{
			if(ObjName == "0"){
				if(!(BattleMain.Inst.CurrentSelectMon as SlimeUnit).IsSlimeSkill1Used){
					if(BattleMain.Inst.CurrentSelectMon.Skills[0].skillData.ID == 20166){
						ShowAlertMessage(DataTableManager.GetTableString(50272));
					}else{
						BattleMain.Inst.CurrentSelectSkillID = BattleMain.Inst.CurrentSelectMon.Skills[0].skillData.ID;
						StageInfo.Inst.playerAction = StageInfo.enumPlayerAction.skillToSelecting;
						StageInfo.Inst.ToStartPlayerAction(null);
					}
				}else{
					ShowAlertMessage(DataTableManager.GetTableString(50273));
				}
			}else if(ObjName == "1"){
				if(!(BattleMain.Inst.CurrentSelectMon as SlimeUnit).IsSlimeSkill2Used){
					if(BattleMain.Inst.CurrentSelectMon.Skills[1].skillData.ID == 20172){
						ShowAlertMessage(DataTableManager.GetTableString(50272));
					}else{
						BattleMain.Inst.CurrentSelectSkillID = BattleMain.Inst.CurrentSelectMon.Skills[1].skillData.ID;
						StageInfo.Inst.playerAction = StageInfo.enumPlayerAction.skillToSelecting;
						StageInfo.Inst.ToStartPlayerAction(null);
					}
				}else{
					ShowAlertMessage(DataTableManager.GetTableString(50273));
				}
			}else if(ObjName == "2"){
				if(!(BattleMain.Inst.CurrentSelectMon as SlimeUnit).IsSlimeSkill3Used){
					if(BattleMain.Inst.CurrentSelectMon.Skills[2].skillData.ID == 20178){
						ShowAlertMessage(DataTableManager.GetTableString(50272));
					}else{
						BattleMain.Inst.CurrentSelectSkillID = BattleMain.Inst.CurrentSelectMon.Skills[2].skillData.ID;
						StageInfo.Inst.playerAction = StageInfo.enumPlayerAction.skillToSelecting;
						StageInfo.Inst.ToStartPlayerAction(null);
					}
				}else{
					ShowAlertMessage(DataTableManager.GetTableString(50273));
				}
			}
		}
	}
	
	/// <summary>
	/// Staggers overlapping gains, because each wait is the queue length at call time: the first
	/// call waits 1 second, and a second call made meanwhile waits 2. The total label then shows
	/// BattleMoney, and a clone of the plus label plays. After 3 more seconds the clone is
	/// destroyed and one queue entry is removed.
	/// </summary>
	public System.Collections.IEnumerator AddMoney(int AddValue){		
		MoneyPut.Add(AddValue);
		yield return new WaitForSeconds(MoneyPut.Count * 1f);
		UnityEngine.GameObject MoneyPlus = NGUITools.AddChild(MoneyPlusPool , MoneyPlusLabel.gameObject);
		MoneyLabel.text = BattleMain.Inst.BattleMoney.ToString();
		MoneyPlus.GetComponent<UILabel>().text = "+"+AddValue;
		TweenAlpha TweenA = MoneyPlus.GetComponent<TweenAlpha>();
		TweenPosition TweenP = MoneyPlus.GetComponent<TweenPosition>();
		TweenA.ResetToBeginning();
		TweenP.ResetToBeginning();
		TweenA.PlayForward();
		TweenP.PlayForward();
		yield return new WaitForSeconds(3f);
		Destroy(MoneyPlus);
		MoneyPut.RemoveAt(0);
	}
	
	public void OpenWorldBuff(string Icon){
		print("OpenWorldBuff Icon : "+Icon);
		WorldBuffObj.transform.Find("Icon").GetComponent<UISprite>().spriteName = Icon;
		WorldBuffObj.SetActive(true);
	}
	
	public void CloseWorldBuff(){
		WorldBuffObj.SetActive(false);
	}
	
	/// <summary>
	/// 從角色在包包的索引值找到該角色資訊 並顯示角色詳細資料
	/// </summary>
	public void OpenCharacDetialInfo(){
		// Guards against an index past the pack or a unit without monster data; a failed check
		// only logs.
		if(StageInfo.Inst.PlayersInPack != null && StageInfo.Inst.PlayersInPack.Count > CharacHeadOnNumber && StageInfo.Inst.PlayersInPack[CharacHeadOnNumber].MData != null){
			SoundManager.Inst.PlayAudio("Sound/Audio/BattleChaInfoOpen");
			CharacInfoTweenPs.PlayForward();
			CharacterUnit Unit = StageInfo.Inst.PlayersInPack[CharacHeadOnNumber];
			CharaInfoAttribute.spriteName = Unit.MData.GetAttributeIcon();
			
			// Only the bar at position rarity minus one is shown, so rarity 3 lights bar 2.
			for(int i = 0 ; i < CharaInfoRare.Count ; i++){
				if(i+1 == Unit.MData.Rare){
					CharaInfoRare[i].SetActive(true);
				}else{
					CharaInfoRare[i].SetActive(false);
				}
			}
			
			
			CharaInfoOccuIcon.spriteName = Unit.MData.GetOccuIcon();
			CharaInfoFlyIcon.spriteName = Unit.MData.GetFlyIcon();
			CharaInfoLVLabel.text = Unit.PBData.Lv.ToString();
			CharaInfoCostLable.text = Unit.MData.Cost.ToString();
			CharaInfoRaceLable.text = DataTableManager.GetTableString(Unit.MData.Race);
			CharaInfoHpLable.text = Unit.GetHP().ToString();
			CharaInfoOccuLable.text = Unit.MData.GetOccuStr();
			CharaInfoAtkLable.text = Unit.GetAtk().ToString();
			// Attack is drawn orange when the current value differs from TotalyAtk;
			// SetCharacterInfo uses the same test for the attack-up icon.
			if(Unit.TotalyAtk != Unit.GetAtk()){
				CharaInfoAtkLable.color = new Color32(200 , 100 , 0 , 255);
			}else{
				CharaInfoAtkLable.color = new Color32(255 , 224 , 146 , 255);
			}
			// The panel shows skill slot 1 plus the natural ability stored in the pack data.
			CharaInfoSkillIcon.spriteName = Unit.Skills[1].sIcon;
			CharaInfoSkillName.text = Unit.Skills[1].sName;
			CharaInfoSkillDescription.text = Unit.Skills[1].sDiscript;
			
			SkillData AData = DataTableManager.GetSkillData(Unit.PBData.Ability.NartualSkill);
			CharaInfoSpecAbilityIcon.spriteName = AData.Art;
			CharaInfoSpecAbilityName.text = DataTableManager.GetTableString(AData.NameID);
			CharaInfoSpecAbilityDescription.text = DataTableManager.GetTableString(AData.Descripts);
			
			// The bad-buff block and the flower background are shown one at a time, never both.
			if(Unit.GetBadBuff() != null){
				CharaInfoUpBuffObj.SetActive(true);
				EffectsData effData = Unit.GetBadBuff().effData;
				CharaInfoUpBuffIcon.spriteName = BuffInfo.BuffIconStr(Unit.GetBadBuff().effData);
				CharaInfoUpBuffDescription.text = DataTableManager.GetTableString(effData.DescriptID);
				CharaInfoUpBuffBgFlower.gameObject.SetActive(false);
			}else{
				CharaInfoUpBuffObj.SetActive(false);
				CharaInfoUpBuffBgFlower.gameObject.SetActive(true);
			}
			
			List<BuffInfo> GoodBuff = Unit.GetGoodBuff();
			// Hides all five slots, then shows one slot per good buff.
			for(int i = 0 ; i < CharaInfoDownBuffs.Length ; i++){
				CharaInfoDownBuffs[i].gameObject.SetActive(false);
			}
			
			for(int i = 0 ; i < GoodBuff.Count ; i++){
				CharaInfoDownBuffs[i].spriteName = BuffInfo.BuffIconStr(GoodBuff[i].effData);
				CharaInfoDownBuffs[i].gameObject.SetActive(true);
			}
		}else{
			UnityEngine.Debug.Log("沒有此怪物 ID 在包包 : "+CharacHeadOnNumber);
		}
	}
	
	/// <summary>
	/// 開啟角色介面的索引值
	/// </summary>
	/// <param name="StrIndex">String index.</param>
	public void OpenEnemyInfo(string StrIndex){
		int Index = System.Convert.ToInt32(StrIndex);
		// Shows the enemy whose ListIndex equals the parsed index; with no match the popup stays
		// as it was. HP is drawn as current/max, for example 30/50.
		for(int i = 0 ; i < StageInfo.Inst.Enemys.Count ; i++){
			if(StageInfo.Inst.Enemys[i].ListIndex == Index){
				EnemyInfoObj.SetActive(true);
				EnemyInfoAttribute.spriteName = StageInfo.Inst.Enemys[i].MData.GetAttributeIcon();
				EnemyInfoName.text= DataTableManager.GetTableString(StageInfo.Inst.Enemys[i].MData.NameID);
				EnemyInfoHpText.text = DataTableManager.GetTableString(50022);
				EnemyInfoHpLabel.text = StageInfo.Inst.Enemys[i].GetHP()+"/"+StageInfo.Inst.Enemys[i].GetMaxHP();
				EnemyInfoAtkText.text = DataTableManager.GetTableString(50023);
				EnemyInfoAtkLabel.text = StageInfo.Inst.Enemys[i].GetAtk().ToString();
				
				SkillData skillEData = DataTableManager.GetSkillData(StageInfo.Inst.Enemys[i].Skills[1].skillData.ID);
				EnemyInfoSkillTitleLabel.text = DataTableManager.GetTableString(skillEData.NameID);
				EnemyInfoSkillContentLabel.text = DataTableManager.GetTableString(skillEData.Descripts);
				BuffInfo bi = StageInfo.Inst.Enemys[i].GetBadBuff();
				if(bi != null){
					EnemyInfoBadBuffObj.SetActive(true);
					EnemyInfoBadBuffIcon.spriteName = BuffInfo.BuffIconStr(bi.effData);
					EnemyInfoBadBuffConetntLabel.text = DataTableManager.GetTableString(bi.effData.DescriptID);
				}else{
					EnemyInfoBadBuffObj.SetActive(false);
				}
			}
		}
	}
	
	/// <summary>
	/// 關閉角色頭像
	/// </summary>
	public void CloseEnemyInfo(){
		EnemyInfoObj.SetActive(false);
	}
	
	/// <summary>
	/// 當在選擇使用角色時使用
	/// </summary>
	/// <param name="unit">要顯示目前是哪個角色被選擇</param>
	public void HilightSelectCharacterIcon(CharacterUnit unit){
		for(int i = 0 ; i < playerUseTip.Length ; i++){
			playerUseTip[i].gameObject.SetActive(false);
		}
		
		// A null unit leaves every frame hidden.
		if(unit){
			for(int i = 0 ; i < playerUseTip.Length ; i ++){
				if(unit.ListIndex == i){
					playerUseTip[i].gameObject.SetActive(true);
				}
			}
		}
	}

	/// <summary>
	/// 重設角色頭像座標
	/// </summary>
	public void ResetSelectCharacterIcon(){
		// Puts every icon back at y -577.7, keeping its x and z.
		for(int i = 0 ; i < playerIcons.Length ; i++){
			playerIcons[i].transform.localPosition = new Vector3(playerIcons[i].transform.localPosition.x , -577.7f , playerIcons[i].transform.localPosition.z);
		}
	}
	
	/// <summary>
	/// 重設雙方AP值 透過目前AP值
	/// </summary>
	public void ResetAPPoint(){
		// Out-of-range AP on either side logs and returns before any widget changes.
		if(StageInfo.Inst.APPoint_Cur > StageInfo.Inst.APPoint_Max || StageInfo.Inst.APPoint_Cur < 0){
			print("我方 AP 值有錯 : "+StageInfo.Inst.APPoint_Cur);
			return;
		}
		
		if(AIPlayer.Inst.APPoint_Cur > AIPlayer.Inst.APPoint_Max ||AIPlayer.Inst.APPoint_Cur < 0){
			print("敵方 AP 值有錯 : "+AIPlayer.Inst.APPoint_Cur);
			return;
		}
		
		// 3 of 5 AP gives a 0.6 fill with the labels "3" and "/5".
		playerAPBar.fillAmount = (float)StageInfo.Inst.APPoint_Cur / (float)StageInfo.Inst.APPoint_Max;
		playerAPValue.text = StageInfo.Inst.APPoint_Cur.ToString();
		playerAPMaxValue.text = "/"+StageInfo.Inst.APPoint_Max.ToString();
		
		for(int i = 0 ; i < enemyAPPoint_ApsOpen.Length ; i++){
			enemyAPPoint_ApsOpen[i].gameObject.SetActive(false);
		}
		
		// Lights the first APPoint_Cur pips.
		for(int i = 0 ; i < AIPlayer.Inst.APPoint_Cur ; i++){
			enemyAPPoint_ApsOpen[i].gameObject.SetActive(true);
		}
		
		// During the player's turn, the end-turn button pulses once AP reaches 0 and stops pulsing
		// otherwise.
		if(StageInfo.Inst.BattleTurn == TurnEnum.Player){
			if(StageInfo.Inst.APPoint_Cur <= 0){
				OpenTurnBtnEffect();
			}else{
				CloseTurnBtnEffect();
			}
		}
	}
	
	/// <summary>
	/// Restarts the alert fade on every call, so a new message replaces the one showing.
	/// </summary>
	public void ShowAlertMessage(string Message){
		AlertTween.gameObject.SetActive(true);
		AlertText.text = Message;
		AlertText.gameObject.SetActive(true);
		AlertTween.ResetToBeginning();
		AlertTween.PlayForward();
		AlertTween.enabled = true;
	}
	

	/// <summary>
	/// UI 更新我方角色 生命值、AP值
	/// </summary>
	/// <param name="unit">角色單位</param>
	public void SetCharacterInfo(CharacterUnit unit){
		// Finds the slot whose name equals the unit's ListIndex. The icon sprite comes from
		// PlayersInPack at that slot, so it matches the unit only when ListIndex equals the unit's
		// pack position.
		for(int i = 0 ; i < playerIcons.Length ; i++){
			if(unit.ListIndex.ToString() == playerIcons[i].name){
				playerIconSprite[i].gameObject.SetActive(true);//icon
				playerHpLabel[i].gameObject.SetActive(true);//HP
				playerHpMaxLabel[i].gameObject.SetActive(true);//MaxHP
				playerCostLabel[i].gameObject.SetActive(true);//Cost
				playerOccuIcon[i].gameObject.SetActive(true);//Occupation

				playerUseTip[i].gameObject.SetActive(false);
				
				playerIconSprite[i].spriteName = StageInfo.Inst.PlayersInPack[i].MData.GetArtIcon();
				playerHpLabel[i].text = unit.GetHP().ToString();
				// Max HP turns green when buffs raise it above Hp_base.
				if(unit.GetMaxHP() > unit.Hp_base){
					playerHpMaxLabel[i].color = GameMain.COLOR_FOR_GREEN_BLOOD_LABEL;
				}else{
					playerHpMaxLabel[i].color = GameMain.COLOR_FOR_GENERAL;
				}
				playerHpMaxLabel[i].text = "/"+unit.GetMaxHP().ToString();
				playerCostLabel[i].text = unit.MData.Cost.ToString();
				playerOccuIcon[i].spriteName = unit.MData.GetOccuIcon();
				if(unit.TotalyAtk != unit.GetAtk()){
					playerAtkUpIcon[i].gameObject.SetActive(true);
				}else{
					playerAtkUpIcon[i].gameObject.SetActive(false);
				}
			}
		}
	}
	
	/// <summary>
	/// Plays the natural-ability popup on the unit's slot.
	/// </summary>
	public void PlayerAbilityTipShow(CharacterUnit unit){
		for(int i = 0 ; i < playerIcons.Length ; i++){
			if(unit.ListIndex.ToString() == playerIcons[i].name){

				SkillData data = DataTableManager.GetSkillData(unit.PBData.Ability.NartualSkill);
				playerAbilityTip[i].spriteName = data.Art;
				TweenAlpha ta = playerAbilityTip[i].GetComponent<TweenAlpha>();
				TweenScale ts = playerAbilityTip[i].GetComponent<TweenScale>();
				ta.ResetToBeginning();
				ts.ResetToBeginning();
				ta.PlayForward();
				ts.PlayForward();
			}
		}
	}
	/// <summary>
	/// 更新角色ICON狀態設為陣亡
	/// </summary>
	/// <param name="unit">Unit.</param>
	public void SetPlayerToDead(CharacterUnit unit){
		// Player icons also lose their buffed max HP color and attack-up icon; enemy icons only
		// turn black.
		if(unit.CharacterFaction == Faction.Player){
			for(int i = 0 ; i < playerIcons.Length ; i++){
				if(unit.ListIndex.ToString() == playerIcons[i].name){
					playerIconSprite[i].color = Color.black;//icon
					playerHpMaxLabel[i].text = "/"+unit.Hp_base.ToString();
					playerHpMaxLabel[i].color = GameMain.COLOR_FOR_GENERAL;//HpMax
					playerAtkUpIcon[i].gameObject.SetActive(false);
				}
			}
		}else if(unit.CharacterFaction == Faction.Enemy){
			for(int i = 0 ; i < enemyIcons.Length ; i++){
				if(unit.ListIndex.ToString() == enemyIcons[i].name){
					enemyIconSprite[i].color = Color.black;//icon
				}
			}
		}
	}
	/// <summary>
	/// 開關Icon暫時狀態圖示或圖示
	/// </summary>
	/// <param name="unit">Unit.</param>
	public void SetPlayerToBuff(CharacterUnit unit){
		// Only the enemy icon row is searched, and the widget index is the ListIndex itself.
		BuffInfo badBuffInfo = unit.GetBadBuff();
		
		for(int i = 0 ; i < enemyIcons.Length ; i++){
			if(enemyIcons[i].name == unit.ListIndex.ToString()){
				
				int index = unit.ListIndex;
				
				if(badBuffInfo != null){//有敵方不好的狀態
					enemyBadBuffs[index].gameObject.SetActive(true);
					enemyBadBuffSprites[index].spriteName = BuffInfo.BuffIconStr(badBuffInfo.effData);
				}else{//沒有敵方不好的狀態
					enemyBadBuffs[index].gameObject.SetActive(false);
				}
			}
		}
	}
	/// <summary>
	/// 更新敵方角色ICON資訊
	/// </summary>
	/// <param name="unit">Unit.</param>
	public void SetEnemyInfo(CharacterUnit unit){
		// Writes straight to slot ListIndex with no name check. The icon is black at 0 HP or less
		// and in the normal color otherwise.
		int index = unit.ListIndex;
		enemyIconSprite[index].spriteName = unit.MData.GetArtIcon();
		enemyTipFrame[index].gameObject.SetActive(false);
		enemyOccuIcons[index].spriteName = unit.MData.GetOccuIcon();
		enemyHpLabel[index].text = unit.GetHP().ToString();
		
		if(unit.GetBadBuff() != null){
			EffectsData data = unit.GetBadBuff().effData;
			enemyBadBuffSprites[index].spriteName = BuffInfo.BuffIconStr(unit.GetBadBuff().effData);
			enemyBadBuffs[index].gameObject.SetActive(true);
		}else{
			enemyBadBuffs[index].gameObject.SetActive(false);
		}
		if(unit.GetHP() <= 0){
			enemyIconSprite[index].color = Color.black;
		}else{
			enemyIconSprite[index].color = GameMain.COLOR_FOR_GENERAL;
		}
	}
	
	/// <summary>
	/// 開啟敵方被攻擊紅框
	/// </summary>
	/// <param name="unit">Unit.</param>
    public void SetEnemyTipFrameOpen(CharacterUnit unit){
		// At most one enemy frame is visible at a time.
		int targetIndex = unit.ListIndex;
		
		for(int i = 0 ; i < enemyTipFrame.Length ; i ++){
			enemyTipFrame[i].gameObject.SetActive(false);
		}
		enemyTipFrame[targetIndex].gameObject.SetActive(true);
	}
	/// <summary>
	/// 關閉敵方被攻擊紅框
	/// </summary>
	public void SetEnemyTipFrameClose(){
		for(int i = 0 ; i < enemyTipFrame.Length ; i ++){
			enemyTipFrame[i].gameObject.SetActive(false);
		}
	}
	
	public void RefreshBuffStamp(){
		for(int i = 0 ; i < StageInfo.Inst.Players.Count ; i++){
			if(StageInfo.Inst.Players[i].BuffInfoList.Count > 0){
				
			}
		}
	}
	
	public void OnTurnedClick(){
		// Tutorial steps 1_2 and 1_3 block ending the turn; step 1_6_1 is closed, and the turn
		// still ends.
		if(UI030_NewLession.Inst != null){
			if(UI030_NewLession.Inst.CurrentLession == "1_2" || UI030_NewLession.Inst.CurrentLession == "1_3"){
				return;
			}else if(UI030_NewLession.Inst.CurrentLession == "1_6_1"){
				UI030_NewLession.Inst.NewLession1_6_1Close();
			}
		}
		
		if(StageInfo.Inst.BattleTurn == TurnEnum.Player){
			if(StageInfo.Inst.playerAction == StageInfo.enumPlayerAction.action || StageInfo.Inst.playerAction == StageInfo.enumPlayerAction.roundEnding){
				return;
			}
			// Set before SwitchTurn starts, so a repeated tap returns at the check above.
			StageInfo.Inst.playerAction = StageInfo.enumPlayerAction.roundEnding;
			StartCoroutine(StageInfo.Inst.SwitchTurn());
			// Closes the end mask on every tile that has one.
			for(int i = 0 ; i < StageInfo.Inst.Tiles.Length ; i ++){
				if(StageInfo.Inst.Tiles[i].EndTileMask != null){
					StageInfo.Inst.Tiles[i].CloseEndMask();
				}
			}
		}
	}
	/// <summary>
	/// 使用翻轉回合時 旋轉一次
	/// </summary>
	/// <returns>The btn rotate.</returns>
	public IEnumerator TurnBtnRotate(){
		SoundManager.Inst.PlayAudio("Sound/Audio/BattleRound");
		TweenRotation turnRote = TurnBtn.GetComponent<TweenRotation>();
		turnRote.enabled = true;
		turnRote.ResetToBeginning();
		turnRote.PlayForward();
		
		// The button swaps between its two backgrounds 0.5 seconds into the spin.
		yield return new WaitForSeconds(.5f);
		UISprite btnSpri = TurnBtn.GetComponent<UISprite>();
		if(btnSpri.spriteName == "btn_bg_01"){
			btnSpri.spriteName = "btn_bg_02";
		}else{
			btnSpri.spriteName = "btn_bg_01";
		}
	}
	

	/// <summary>
	/// The banner shown belongs to the side whose turn follows: Enemy shows the player banner and
	/// Player shows the enemy banner. The none state set by Init shows the player banner and
	/// becomes Enemy, so a later TurnUIShowEnd takes its Enemy branch.
	/// </summary>
	public void TurnedUIShow(){
		if(StageInfo.Inst.BattleTurn == TurnEnum.Enemy){
			MyTurnTween.gameObject.SetActive(true);
			MyTurnTween.ResetToBeginning();
			MyTurnTween.PlayForward();
		}else if(StageInfo.Inst.BattleTurn == TurnEnum.Player){
			EnemyTurnTween.gameObject.SetActive(true);
			EnemyTurnTween.ResetToBeginning();
			EnemyTurnTween.PlayForward();
		}else if(StageInfo.Inst.BattleTurn == TurnEnum.none){
			MyTurnTween.gameObject.SetActive(true);
			MyTurnTween.ResetToBeginning();
			MyTurnTween.PlayForward();
			
			StageInfo.Inst.BattleTurn = TurnEnum.Enemy;
		}
	}
	/// <summary>
	/// UI介面 回合告知點點片結束時呼叫
	/// </summary>
	public void TurnUIShowEnd(){
		// Enemy: player actions reset, shadow copies with no rounds left die, then the round
		// starts. Player: the round starts. none: actions reset and the round starts. Any other
		// state, such as Ending, only sets the action state.
		if(StageInfo.Inst.BattleTurn == TurnEnum.Enemy){
			
			StageInfo.Inst.playerAction = StageInfo.enumPlayerAction.none;
			
			for(int i = 0 ; i < StageInfo.Inst.Players.Count ; i ++){
				if(StageInfo.Inst.Players[i].IsShadow && 
			       StageInfo.Inst.Players[i].ShadowLastRound <= 0){
					StageInfo.Inst.Players[i].DieProcess();
				}
			}
			
			StageInfo.Inst.StartRound();
		}else if(StageInfo.Inst.BattleTurn == TurnEnum.Player){
			StageInfo.Inst.StartRound();
		}else if(StageInfo.Inst.BattleTurn == TurnEnum.none){
			StageInfo.Inst.playerAction = StageInfo.enumPlayerAction.none;
			StageInfo.Inst.StartRound();
		}else{
			StageInfo.Inst.playerAction = StageInfo.enumPlayerAction.action;
		}
	}
	
	/// <summary>
	/// World boss battles confirm into the lose panel, which still reports the damage; other
	/// battles leave straight to the map. The settings menu is toggled either way.
	/// </summary>
	public void OnCheckLeaveGame(TweenPosition tween){
		if(GameMain.Inst.BattleType == EnumState.enumBattleType.WorldBoss){
			UI000_Common.Inst.ShowQuesConfirmDialog(DataTableManager.GetTableString(50123),delegate { StartCoroutine(OpenWorldBossLosePanel()); },null);
		}else{
			UI000_Common.Inst.ShowQuesConfirmDialog(DataTableManager.GetTableString(50123),LeaveToLocal,null);
		}
		OpenSetting(tween);
	}
	
	public void OnPauseClick(){
		ShowUI(BattleUIMember.PausePanel);
	}
	
	public void ContinueGame(){
		ShowUI(BattleUIMember.None);
	}
	
	/// <summary>
	/// Resets battle data and fades to the lobby.
	/// </summary>
	public void LeaveGame(){
		BattleMain.Inst.ResetAllData();
		UI000_Common.Inst.OpenAlphaMask(0.1f , 0 , LeaveGameFinish);
	}
	
	private void LeaveGameFinish(){
		GameMain.Inst.GotoLobby();
	}
	
	/// <summary>
	/// The turn is set to Ending first, so TurnUIShowEnd stops starting rounds while the 0.5 fade
	/// runs.
	/// </summary>
	public void LeaveToLocal(){
		StageInfo.Inst.BattleTurn = TurnEnum.Ending;
		SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
		UI000_Common.Inst.OpenAlphaMask(0.5f , 0 , LeaveToLocalFinish);
	}
	
	/// <summary>
	/// Each battle type returns to its own screen after 1 second of loading. Only the default
	/// branch counts one more battle in AdBattleCount.
	/// </summary>
	private void LeaveToLocalFinish(){
		if(GameMain.Inst.BattleType == EnumState.enumBattleType.AttributeTrial){
			BattleMain.Inst.ResetAllData();
			Resources.UnloadUnusedAssets();
			UI000_Common.Inst.ShowTipLoading(true);
			CorutineInstance.Inst.TimeWaitEventStart(null , 1f , GameMain.Inst.GotoAttributeTrial);
		}else if(GameMain.Inst.BattleType == EnumState.enumBattleType.WorldBoss){
			BattleMain.Inst.ResetAllData();
			Resources.UnloadUnusedAssets();
			UI000_Common.Inst.ShowTipLoading(true);
			CorutineInstance.Inst.TimeWaitEventStart(null , 1f , GameMain.Inst.GotoWorldBossPage);
		}else{
			GameMain.saveData.AdBattleCount++;
			BattleMain.Inst.ResetAllData();
			Resources.UnloadUnusedAssets();
			UI000_Common.Inst.ShowTipLoading(true);
			CorutineInstance.Inst.TimeWaitEventStart(null , 1f , GameMain.Inst.GotoLocalMap);
		}
	}
	
	public void CancelBtnClick(){
		ShowUI(BattleUIMember.None);
	}
	
	/// <summary>
	/// Clones the arrow under its pool, places it at the tile's converted position, then raises it
	/// 150 local units so it sits above the tile.
	/// </summary>
	public UnityEngine.GameObject InstArrow(UnityEngine.GameObject tile){
		UnityEngine.GameObject arrow = NGUITools.AddChild(PlaceArrowGaugePool.gameObject , PlaceArrow_Inst[0]);
		arrow.transform.position = BattleMain.Inst.TransPos(tile.transform.position);
		arrow.SetActive(true);
		arrow.transform.localPosition = new Vector3(arrow.transform.localPosition.x , arrow.transform.localPosition.y + 150f , arrow.transform.localPosition.z);
		return arrow;
	}
	
	/// <summary>
	/// Marks the rotate key as held and saves the camera rotation at the moment of the press.
	/// </summary>
	public void MapRotatePress(){
		BattleMain.Inst.IsKeyDown = true;
		BattleMain.Inst.MapOrignRotation = BattleMain.Inst.CamLookTrans.rotation;
	}
	
	public void MapRotateRelease(){
		BattleMain.Inst.IsKeyDown = false;
	}
	
	public void MapRotateDragOut(){
	}
	
	/// <summary>
	/// Unloads unused assets on every call, including the calls from Init and the pause handlers.
	/// </summary>
	public void ShowUI(BattleUIMember member){
		switch(member){
		case BattleUIMember.PausePanel:
			WinPanelObj.SetActive(false);
			break;
		case BattleUIMember.WinPanel:
			WinPanelObj.SetActive(true);
			break;
		case BattleUIMember.None:
			WinPanelObj.SetActive(false);
			break;
		default:
			break;
		}
		
		Resources.UnloadUnusedAssets();
	}
	
	/// <summary>
	/// Moves every active HP gauge to the unused pool and resets its bar tint to white. The count
	/// is read first and child 0 is taken each time, because reparenting removes that child from
	/// HpGaugePool.
	/// </summary>
	public void ResetAllUI(){//清除傷害數字
		
		if(HpGaugePool != null && HpGaugePool.transform.childCount > 0){
			int CounChild = HpGaugePool.transform.childCount;
			
			for(int i = 0 ; i < CounChild ; i++){
				Transform ob = HpGaugePool.GetChild(0);
				
				if(ob != null){
					ob.transform.Find("Hp").GetComponent<UISprite>().color = new Color32(255, 255, 255, 255);
					ob.gameObject.SetActive(false);
					ob.parent = HpNonUsePool;
				}
			}
		}
	}
	
	/// <summary>
	/// Shows the HP of the first shadow copy with rounds left; with none, the label keeps its last
	/// text.
	/// </summary>
	public void CopyBuffPress(){
		CopyBuffDesObj.gameObject.SetActive(true);

		for(int i = 0 ; i < StageInfo.Inst.Players.Count ; i++){
			if(StageInfo.Inst.Players[i].IsShadow && 
				StageInfo.Inst.Players[i].ShadowLastRound > 0){
				CopyBuffContentLabel.text = StageInfo.Inst.Players[i].GetHP().ToString()+"/"+StageInfo.Inst.Players[i].GetMaxHP().ToString();
				break;
			}
		}
	}
	
	public void CopyBuffRelease(){
		CopyBuffDesObj.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Shows the copy buff icon even when no shadow is found; the round label then keeps its last
	/// text.
	/// </summary>
	public void OpneSlimeCopyBuff(){
		for(int i = 0 ; i < StageInfo.Inst.Players.Count ; i++){
			if(StageInfo.Inst.Players[i].IsShadow && 
				StageInfo.Inst.Players[i].ShadowLastRound > 0){
				SetCopyRoundText(StageInfo.Inst.Players[i].ShadowLastRound.ToString());
				break;
			}
		}
		CopyBuffObj.SetActive(true);
	}
	
	public void CoseSlimeCopyBuff(){
		CopyBuffObj.SetActive(false);
		CopyBuffDesObj.SetActive(false);
	}
	
	
	public void SetCopyRoundText(string Round){
		CopyBuffRoundLabel.text = Round;
	}
	
	/// <summary>
	/// Animator test hooks on the selected unit; they need CurrentSelectMon to be set.
	/// </summary>
	public void PlayA(){
		BattleMain.Inst.CurrentSelectMon.Anim.playbackTime = 0.0f;
		BattleMain.Inst.CurrentSelectMon.Anim.Play("attack");
	}
	
	public void PlayCrossA(){
		BattleMain.Inst.CurrentSelectMon.Anim.CrossFade("attack", 0.2f);
	}
	
	public void StartPlaybackA(){
		BattleMain.Inst.CurrentSelectMon.Anim.StartPlayback();
	}
	
	public void StopPlaybackA(){
		BattleMain.Inst.CurrentSelectMon.Anim.StopPlayback();
	}
	
	public void PlayInFixedTimeA(){
		BattleMain.Inst.CurrentSelectMon.Anim.PlayInFixedTime("attack");
	}
	
	#endregion
	
	#region 血條

	/// <summary>
	/// Reuses the first parked gauge when there is one, giving it the current depth. Otherwise it
	/// raises the depth and clones the style template, so the first new gauge gets depth 2. Both
	/// paths write the occupation icon, HP fill, HP text and total attack before returning the
	/// active gauge.
	/// </summary>
	public UnityEngine.GameObject RegisterHpGauge(HpGaugeStyle style , CharacterUnit unit){
		UnityEngine.GameObject HpStyle;
		if(HpNonUsePool.transform.childCount > 0){
			HpStyle = HpNonUsePool.transform.GetChild(0).gameObject;
			HpStyle.transform.parent = HpGaugePool;
			HpStyle.GetComponent<UIPanel>().depth = HpDepthOrder;
			HpStyle.transform.Find("Occupation").GetComponent<UISprite>().spriteName = unit.MData.GetOccuIcon();
			HpStyle.transform.Find("Hp").GetComponent<UISprite>().fillAmount = unit.GetHpFillAmount();
			HpStyle.transform.Find("HpText").GetComponent<UILabel>().text = unit.GetHpString();
			HpStyle.transform.Find("AtkLabel").GetComponent<UILabel>().text = unit.TotalyAtk.ToString();
			HpStyle.SetActive(true);
			return HpStyle;
		}else{
			HpDepthOrder++;
			
			HpStyle = NGUITools.AddChild( HpGaugePool.gameObject , HpStyle_Inst[(byte)style]);
			HpStyle.GetComponent<UIPanel>().depth = HpDepthOrder;
			HpStyle.transform.Find("Occupation").GetComponent<UISprite>().spriteName = unit.MData.GetOccuIcon();
			HpStyle.transform.Find("Hp").GetComponent<UISprite>().fillAmount = unit.GetHpFillAmount();
			HpStyle.transform.Find("HpText").GetComponent<UILabel>().text = unit.GetHpString();
			HpStyle.transform.Find("AtkLabel").GetComponent<UILabel>().text = unit.TotalyAtk.ToString();
			HpStyle.SetActive(true);
			return HpStyle;
		}
	}
	
	/// <summary>
	/// Restarts every tweener on the button text. Position tweens are first snapped to their from
	/// value so the loop starts in place.
	/// </summary>
	public void OpenTurnBtnEffect(){
		UITweener[] Text = TurnBtn.transform.Find("Text").GetComponents<UITweener>();
		for(int i = 0 ; i < Text.Length ; i++){
			if(Text[i] is TweenPosition){
				(Text[i] as TweenPosition).transform.localPosition = (Text[i] as TweenPosition).from;
			}
			Text[i].enabled = true;
			Text[i].ResetToBeginning();
			Text[i].PlayForward();
		}
	}
	
	/// <summary>
	/// Stops the tweens, then restores scale 1 and the fixed text color, because disabling the
	/// tweeners does not undo the values they last set.
	/// </summary>
	public void CloseTurnBtnEffect(){
		UILabel Text = TurnBtn.transform.Find("Text").GetComponent<UILabel>();
		UITweener[] Group = TurnBtn.transform.Find("Text").GetComponents<UITweener>();
		for(int i = 0 ; i < Group.Length ; i++){
			Group[i].enabled = false;
			Group[i].ResetToBeginning();
		}
		Text.transform.localScale = new Vector3(1,1,1);
		Text.color = new Color32((byte)29,(byte)143,(byte)133,(byte)255);
	}
	#endregion

	/// <summary>
	/// The sign comes from IsAdd and the amount is shown as given, so false with "2" shows -2.
	/// </summary>
	public void OpenSlimeHpLabelAnim(bool IsAdd , string amount){
		if(IsAdd){
			HpMinosLabel.text = "+"+amount;
		}else{
			HpMinosLabel.text = "-"+amount;
		}
		TweenAlpha Talpha = HpMinosLabel.GetComponent<TweenAlpha>();
		TweenPosition Tpos = HpMinosLabel.GetComponent<TweenPosition>();
		Talpha.ResetToBeginning();
		Tpos.ResetToBeginning();
		Talpha.PlayForward();
		Tpos.PlayForward();
	}
	
	/// <summary>
	/// Same as the HP version, applied to the AP change label.
	/// </summary>
	public void OpenSlimeApLabelAnim(bool IsAdd , string amount){
		if(IsAdd){
			ApMinusLabel.text = "+"+amount;
		}else{
			ApMinusLabel.text = "-"+amount;
		}
		TweenAlpha Talpha = ApMinusLabel.GetComponent<TweenAlpha>();
		TweenPosition Tpos = ApMinusLabel.GetComponent<TweenPosition>();
		Talpha.ResetToBeginning();
		Tpos.ResetToBeginning();
		Talpha.PlayForward();
		Tpos.PlayForward();
	}
}
