/*
 * Shows a summary popup for one player unit: attribute, rarity, level, cost, race, HP and ATK with
 * their bonus percentages, class, flying icon, skill and name. Awake registers the static Inst,
 * caches each child widget by its hierarchy path and hides the object. Open fills those widgets
 * from a PlayerBaseUnit, remembers the unit, starts a panel fade through UI000_Common and
 * activates the object. Cancel fades the panel with the same helper, while Detials hides the popup
 * at once and passes the remembered unit to UI009_MemberDetials, so Open must run before Detials.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI008_MemberInfo : MonoBehaviour {

	/// <summary>
	/// Assigned in Awake, so it points at the most recently awakened instance.
	/// </summary>
	public static UI008_MemberInfo Inst;

	/// <summary>
	/// Unit from the last Open call; it stays null until Open runs, and Detials forwards it as is.
	/// </summary>
	PlayerBaseUnit _pbData;

	UISprite CharaInfoAttribute;		// 屬性
	/// <summary>
	/// One object per rarity level, in the child order of ChaRareObj; index i stands for rarity
	/// i+1.
	/// </summary>
	List<GameObject> CharaInfoRare=new List<GameObject>();			// 稀有度
	UILabel CharaInfoLVLabel;			// Lv.
	UILabel CharaInfoCostLable;			// 곤충P
	UILabel CharaInfoRaceLable;			// 종족
	UILabel CharaInfoHpLable;			// HP
	UILabel CharaInfoAtkLable;			// ATK
	UILabel CharaInfoOccuLable;			// 클래스
	UISprite CharaInfoSkillIcon;		// 스킬아이콘
	UILabel CharaInfoSkillName;		// 스킬이름
	UILabel CharaInfoSkillDescription;	// 스킬설명
	UILabel  CharaInfoHpTierLable;      // hp 加成
	UILabel  CharaInfoAtkTierLable;     // atk 加成
	UISprite CharaInfoOccuIcon;			// 클래스 아이콘
	UISprite CharaInfoFlyIcon;			// 비행 아이콘
	UILabel  CharaInfoMonNameLabel;     // 怪物名字

	UILabel ChaLVText;					// ChaLVText
	UILabel ChaCostText;				// ChaCostText
	UILabel ChaAtkText;					// ChaAtkText
	UILabel ChaHpText;					// ChaHpText
	UILabel ChaRaceText;				// ChaRaceText
	UILabel ChaClassText;				// ChaClassText

	UILabel DetailsLabel;				// DetailsLabel
	UILabel CancelLabel;				// CancelLabel

	void Awake()
	{
		Inst=this;

		// Each lookup expects its path to exist: Transform.Find returns null for a missing child,
		// and reading .gameObject on it throws here in Awake.
		CharaInfoAttribute=transform.Find("CharaInfo/ChaAttribute").gameObject.GetComponent<UISprite>();

		Transform trans=transform.Find("CharaInfo/ChaRareObj");

		for (int i = 0; i < trans.childCount; i++) {
			 CharaInfoRare.Add(trans.GetChild(i).gameObject);
		}


		CharaInfoLVLabel=transform.Find("CharaInfo/ChaLVLabel").gameObject.GetComponent<UILabel>();

		CharaInfoCostLable=transform.Find("CharaInfo/ChaLCostabel").gameObject.GetComponent<UILabel>();


		CharaInfoRaceLable=transform.Find("CharaInfo/ChaRaceLabel").gameObject.GetComponent<UILabel>();

		CharaInfoHpLable=transform.Find("CharaInfo/ChaLHpabel").gameObject.GetComponent<UILabel>();

		CharaInfoHpTierLable=transform.Find("CharaInfo/ChaHpTierLable").gameObject.GetComponent<UILabel>();

		CharaInfoAtkLable=transform.Find("CharaInfo/ChaLAtkLabel").gameObject.GetComponent<UILabel>();

		CharaInfoAtkTierLable=transform.Find("CharaInfo/ChaAtkTierLable").gameObject.GetComponent<UILabel>();


		CharaInfoOccuLable=transform.Find("CharaInfo/ChaClassLabel").gameObject.GetComponent<UILabel>();

		CharaInfoOccuIcon=transform.Find("CharaInfo/ChaOccu").gameObject.GetComponent<UISprite>();

		CharaInfoFlyIcon=transform.Find("CharaInfo/ChaFly").gameObject.GetComponent<UISprite>();

		ChaLVText=transform.Find("CharaInfo/ChaLVText").gameObject.GetComponent<UILabel>();

		ChaCostText=transform.Find("CharaInfo/ChaCostText").gameObject.GetComponent<UILabel>();

		ChaAtkText=transform.Find("CharaInfo/ChaAtkText").gameObject.GetComponent<UILabel>();

		ChaHpText=transform.Find("CharaInfo/ChaHpText").gameObject.GetComponent<UILabel>();

		ChaRaceText=transform.Find("CharaInfo/ChaRaceText").gameObject.GetComponent<UILabel>();

		ChaClassText=transform.Find("CharaInfo/ChaClassText").gameObject.GetComponent<UILabel>();

		CharaInfoSkillIcon=transform.Find("CharaInfo/SkillIcon").gameObject.GetComponent<UISprite>();

		CharaInfoSkillName=transform.Find("CharaInfo/ChaSkillNameLabel").gameObject.GetComponent<UILabel>();

		CharaInfoSkillDescription=transform.Find("CharaInfo/ChaSkillDescLabel").gameObject.GetComponent<UILabel>();

		CharaInfoMonNameLabel = transform.Find("NameLabel").gameObject.GetComponent<UILabel>();

		DetailsLabel=transform.Find("DetailsObj/DetailsLabel").gameObject.GetComponent<UILabel>();

		CancelLabel=transform.Find("CancelBtnObj/CancelLabel").gameObject.GetComponent<UILabel>();

		// Hidden right after caching so the popup starts closed; Inst and the cached widgets are
		// already set for later Open calls.
		gameObject.SetActive(false);
    }

	/// <summary>
	/// 開啟畫面
	/// </summary>
	public void Open(PlayerBaseUnit pbData)
	{
	    _pbData = pbData;


		CharaInfoAttribute.spriteName = pbData.MData.GetAttributeIcon();

		// Only the child matching Rare is shown, e.g. Rare 3 activates index 2 and hides the rest;
		// a Rare outside 1..Count hides every child.
		for (int i = 0; i < CharaInfoRare.Count; i++) {
			if(i+1 == pbData.MData.Rare)
				CharaInfoRare[i].SetActive(true);
			else
				CharaInfoRare[i].SetActive(false);
		}


        CharaInfoOccuIcon.spriteName = pbData.MData.GetOccuIcon();
        CharaInfoFlyIcon.spriteName = pbData.MData.GetFlyIcon();
        CharaInfoLVLabel.text = pbData.Lv.ToString();
        CharaInfoCostLable.text = pbData.MData.Cost.ToString();

        CharaInfoRaceLable.text = DataTableManager.GetTableString(pbData.MData.Race);
		CharaInfoHpLable.text = pbData.GetHp().ToString();

        CharaInfoOccuLable.text = pbData.MData.GetOccuStr();
        CharaInfoAtkLable.text = pbData.GetAtk().ToString();

        SkillData skill = DataTableManager.GetSkillData(pbData.MData.Skill1);
        CharaInfoSkillIcon.spriteName  =  skill.Art;

        CharaInfoSkillName.text  = pbData.DetialSkillTitle();

		CharaInfoSkillDescription.text  = DataTableManager.GetTableString(skill.Descripts);

        DetailsLabel.text =  DataTableManager.GetTableString(50065);//詳細

        CancelLabel.text = DataTableManager.GetTableString(50062);//取消

		// hp, atk 物種加成
		if(pbData.Ability.Tier == 0 && pbData.Ability.EvoCount == 0){
			CharaInfoHpTierLable.text = string.Empty;
			CharaInfoAtkTierLable.text = string.Empty;
		}else{
			int pctTotal = 0;
			int pctBase = 0;

			// The percentage per tier depends on rarity; a rarity other than 1 to 5 leaves pctBase
			// at 0, so only evolutions add to the total.
			if(pbData.MData.Rare == 1) pctBase = 15;
			else if(pbData.MData.Rare == 2) pctBase = 12;
			else if(pbData.MData.Rare == 3) pctBase = 6;
			else if(pbData.MData.Rare == 4) pctBase = 5;
			else if(pbData.MData.Rare == 5) pctBase = 5;

			// Example: Rare 2, Tier 3, EvoCount 1 gives 3 * 12 + 1 * 3 = 39, shown as "+39%" on
			// both the HP and ATK labels.
			pctTotal = pbData.Ability.Tier * pctBase;
			pctTotal += pbData.Ability.EvoCount * 3;

			CharaInfoHpTierLable.text = "+" + pctTotal + "%";
			CharaInfoAtkTierLable.text = "+" + pctTotal + "%";
		}

        CharaInfoMonNameLabel.text = DataTableManager.GetTableString(pbData.MData.NameID);

		// Cancel calls the same helper with the last argument 1 instead of 0.
		UI000_Common.Inst.OpenPanelAlpha (gameObject.GetComponent<UIPanel> (), 0.1f, 0);

		gameObject.SetActive(true);
    }

	/// <summary>
	/// 取消
	/// </summary>
	public void Cancel()
	{
		SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
		// Unlike Detials, this method does not call SetActive(false) itself.
		UI000_Common.Inst.OpenPanelAlpha (gameObject.GetComponent<UIPanel> (), 0.1f, 1);
	}

	/// <summary>
	/// 详细
	/// </summary>
	public void Detials()
	{
		SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
		// The popup is hidden at once without a fade before the detail screen opens with the unit
		// stored by Open.
		gameObject.SetActive (false);
		UI000_Common.Inst.OpenAlphaMask (0.3f, 1);
        UI009_MemberDetials.Inst.Open(_pbData,true);
	}
}
