/*
 * Runs the team-edit screen, where the player builds the active party out of owned monsters. Open
 * records this screen as the origin for detail views and calls Init, which saves, fills the header
 * labels and asks MonItemManager to list GameMain.Inst.PlayerPack in the current sort order. Init
 * also highlights party members and monsters that are assigned to search areas. The active party
 * is a List<uint> of fixed-size slots in which 0 marks an empty slot. ItemClick and RemoveMaterial
 * edit that list in place, and UnderTeamMember redraws the slot icons from it. OpenSort and
 * FilterSelect work the sort drop-down, and FixedUpdate keeps the energy labels current.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using EnumTable		= EnumTableStructure;

public class UI007_TeamEdit : MonoBehaviour {

	// Single
	public static		UI007_TeamEdit		Inst;
	UILabel				CoinLabel;		// 撥號點
	UILabel				GoldLabel;		// 金錢
	UILabel				TitleLabel;		// 上方標題
	UILabel				PlayerLevel;	// 玩家等級
	UILabel				HeartLabel;		// 態度
	UILabel				HeartMaxLabel;	// 態度限制
	UILabel				MoveLabel;		// 耗體
	UILabel				MoveMaxLabel;	// 耗體限制
	UILabel				EnergyRcTimeLabel;	// 耗體回覆時間
	/* 排序按鈕 */
	// Sort
	UISprite			FilterArrow;
	UISprite			FilterIcon;		// 當前篩選圖示
	UISprite			URBtn_Bg;
	UISprite			AttriBtn_Bg;
	UISprite			LvBtn_Bg;
	UISprite			PlusBtn_Bg;
	UISprite			NoBtn_Bg;
	/// <summary>
	/// True while the sort drop-down is open; OpenSort flips it each time it plays the tween.
	/// </summary>
	bool				CurrentFilterOpenState;
	// Other
	UILabel				AmountLabel;	// 收藏數量
	UILabel				OkkLabelLabel;	// 完成文字
	UILabel				BackBtnLabel;	// 返回文字
	/* 當前隊伍成員 */
	List<GameObject>	TeamMembers		= new List<GameObject>();

	// More
	bool				IsReverse;

	void Awake() {

		Inst				= this;

		CoinLabel			= transform.Find("UpPanel/CoinLabel").GetComponent<UILabel>();
		GoldLabel			= transform.Find("UpPanel/GoldLabel").GetComponent<UILabel>();
		TitleLabel			= transform.Find("UpPanel/TitleLabel").GetComponent<UILabel>();
		PlayerLevel			= transform.Find("UpPanel/PlayerLvLabel").GetComponent<UILabel>();
		HeartLabel			= transform.Find("UpPanel/HeartLabel").GetComponent<UILabel>();
		HeartMaxLabel		= transform.Find("UpPanel/HeartMaxLabel").GetComponent<UILabel>();
		MoveLabel			= transform.Find("UpPanel/MoveLabel").GetComponent<UILabel>();
		MoveMaxLabel		= transform.Find("UpPanel/MoveMaxLabel").GetComponent<UILabel>();
		EnergyRcTimeLabel	= transform.Find("UpPanel/EnergyRcTimeLabel").GetComponent<UILabel>();

		URBtn_Bg			= transform.Find("UpPanel/SetObj/Btns/UR/Btn").GetComponent<UISprite>();
		AttriBtn_Bg			= transform.Find("UpPanel/SetObj/Btns/Attri/Btn").GetComponent<UISprite>();
		LvBtn_Bg			= transform.Find("UpPanel/SetObj/Btns/Lv/Btn").GetComponent<UISprite>();
		PlusBtn_Bg			= transform.Find("UpPanel/SetObj/Btns/Plus/Btn").GetComponent<UISprite>();
		NoBtn_Bg			= transform.Find("UpPanel/SetObj/Btns/No/Btn").GetComponent<UISprite>();
		FilterIcon			= transform.Find("UpPanel/SortBtn").GetComponent<UISprite>();
		FilterArrow			= transform.Find("UpPanel/SortArrow").GetComponent<UISprite>();

		AmountLabel			= transform.Find("UpPanel/AmountLabel").GetComponent<UILabel>();

		OkkLabelLabel		= transform.Find("okBtnObj/okkLabel").GetComponent<UILabel>();

		BackBtnLabel		= transform.Find("BackObj/BackLabel").GetComponent<UILabel>();

		Transform team		= transform.Find("Team");
		for (int i = 0; i < team.childCount; i++) {
			TeamMembers.Add(team.GetChild(i).gameObject);
		}
		gameObject.SetActive(false);
	}

	public void Open() {
		GameMain.Inst.MonDetailFromState = MonDetailFrom.UI007_TeamEdit;
		Init();
		gameObject.SetActive(true);
		UI000_Common.Inst.OpenPanelAlpha(GetComponent<UIPanel>(), 0.1f, (int)EnumState.OpenPanelState.Null);
	}

	void Init() {
		// The game is saved each time this screen opens.
		GameMain.Inst.Save();
		IsReverse			= false;
		// 當前撥號點
		CoinLabel.text		= GameMain.saveData.Coin.ToString();
		// 當前金幣
		GoldLabel.text		= GameMain.saveData.Gold.ToString();
		// 上方標題
		TitleLabel.text		= DataTableManager.GetTableString(50037u);
		// 寶可夢選取介面裡面的玩家系統數值
		PlayerLevel.text	= GameMain.saveData.Level.ToString();
		HeartLabel.text		= GameMain.saveData.Hp.ToString();
		// The heart maximum is a fixed value, not read from save data.
		HeartMaxLabel.text	= "/" + 10;
		MoveMaxLabel.text	= "/" + GameMain.saveData.EnergyLimitValue.ToString();

		// 確定文字
		OkkLabelLabel.text	= DataTableManager.GetTableString(50063u);
		// 返回文字
		BackBtnLabel.text	= DataTableManager.GetTableString(50027u);
		// Shows the pack size against a fixed 127.
		AmountLabel.text	= GameMain.Inst.PlayerPack.Count + " / " + 127.ToString();
		UnderTeamMember();
		// 作用的ItemSort Icon圖示
		FilterArrow.spriteName	= "btn_filter_up";
		if (GameMain.Inst.MonsterSortItem == SortItem.Lv) {
			FilterIcon.spriteName = "icons_filter_lv";
		} else if (GameMain.Inst.MonsterSortItem == SortItem.UR) {
			FilterIcon.spriteName = "icons_filter_rarity";
		} else if (GameMain.Inst.MonsterSortItem == SortItem.Attribute) {
			FilterIcon.spriteName = "icons_filter_attributes";
		} else if (GameMain.Inst.MonsterSortItem == SortItem.PlusValue) {
			FilterIcon.spriteName = "icons_upgrade";
		} else if (GameMain.Inst.MonsterSortItem == SortItem.ID) {
			FilterIcon.spriteName = "No2";
		}
		// 當前凸物
		MonItemManager.Inst.ShowItem(GameMain.Inst.PlayerPack, GameMain.Inst.MonsterSortItem, false, MonItemSlotType.Normal);
		// Item callbacks are added again after each ShowItem, here and in FilterSelect.
		MonItemManager.Inst.AddEventCallbacks(ItemClick, ItemPress, ItemRelease);
		MonItemManager.Inst.HilightItems(GameMain.Inst.Partys[GameMain.Inst.NowPartyIndex]);
		for (int i = 0; i < GameMain.saveData.SearchAreaData.Count; i++) {
			for (int j = 0; j < GameMain.saveData.SearchAreaData[i].SearchAreaMonsterID.Count; j++) {
				MonItemManager.Inst.HilightInSearch(GameMain.saveData.SearchAreaData[i].SearchAreaMonsterID);
			}
		}
	}

	void ItemClick(PlayerBaseUnit IU) {
		SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
		var list = GameMain.Inst.Partys[GameMain.Inst.NowPartyIndex];
		// Clicks on an item with ID 0 are ignored.
		if (IU.ID == 0) {
			return;
		}
		// Monsters assigned to any search area cannot join or leave the party here.
		for (int i = 0; i < GameMain.saveData.SearchAreaData.Count; i++) {
			for (int j = 0; j < GameMain.saveData.SearchAreaData[i].SearchAreaMonsterID.Count; j++) {
				if (GameMain.saveData.SearchAreaData[i].SearchAreaMonsterID[j] == IU.ID) {
					return;
				}
			}
		}

		// Clicking a member removes it and appends 0, so later members shift left and the slot
		// count stays the same. Example: [5, 8, 0] with 8 clicked becomes [5, 0, 0].
		if (list.Contains(IU.ID)) {
			// Highlights for the old list are cleared before the edit, then set again from the
			// edited list.
			MonItemManager.Inst.CloseTeamHilight(GameMain.Inst.Partys[GameMain.Inst.NowPartyIndex]);
			list.RemoveAll(x => {
				if (IU.ID == x) {
					return true;
				}
				return false;
			});
			list.Add(0);
			MonItemManager.Inst.HilightItems(list);
		} else if (list.Contains(0)) {
			int index	= list.IndexOf(0);
			list[index]	= IU.ID;
			MonItemManager.Inst.HilightItems(list);
		}
		UnderTeamMember();
	}

	public void RemoveMaterial(string index) {
		// The slot index comes in as a string and is parsed here. Example: [5, 3, 7] with "1"
		// becomes [5, 7, 0]; an empty slot is left as it is.
		int SelIndex	= Convert.ToInt32(index);
		var list		= GameMain.Inst.Partys[GameMain.Inst.NowPartyIndex];
		if (list[SelIndex] != 0) {
			MonItemManager.Inst.CloseTeamHilight(list);
			list.RemoveAt(SelIndex);
			list.Add(0);
			MonItemManager.Inst.HilightItems(list);
		}
		UnderTeamMember();
	}

	// Item Press l連下的Tip
	void ItemPress(PlayerBaseUnit Pb) {
		UI008_MemberInfo.Inst.Open(Pb);
	}

	// Item Release 離開的Tip
	void ItemRelease(PlayerBaseUnit Pb) {
	}

	/// <summary>
	/// Reads party entry i for every slot widget, so the party list needs at least as many entries
	/// as there are slots. Empty entries clear both sprites.
	/// </summary>
	void UnderTeamMember() {

		List<uint>	list = GameMain.Inst.Partys[GameMain.Inst.NowPartyIndex];
		for (int i = 0; i < TeamMembers.Count; i++) {
			if (list[i] != 0) {
				MonsterData		md						= DataTableManager.GetMonsterData(list[i]);
				Transform 		trans					= TeamMembers[i].transform;
				UISprite		picIcon					= trans.Find("Pic").GetComponent<UISprite>();
				picIcon.spriteName						= md.GetArtIcon();
				UISprite		starIcon				= trans.Find("Star").GetComponent<UISprite>();
				// Rarity is padded to two digits, e.g. Rare 3 gives "rare_03".
				starIcon.spriteName						= "rare_" + md.Rare.ToString("00");
				starIcon.MakePixelPerfect();
			} else {
				Transform 		trans					= TeamMembers[i].transform;
				UISprite		picIcon					= trans.Find("Pic").GetComponent<UISprite>();
				picIcon.spriteName						= string.Empty;
				UISprite		starIcon				= trans.Find("Star").GetComponent<UISprite>();
				starIcon.spriteName						= string.Empty;
			}
		}
	}

	// 按下確定
	public void OKPress() {
		SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
		// Confirming requires at least one non-zero entry; otherwise a dialog is shown and the
		// screen stays open.
		var list		= GameMain.Inst.Partys[(int)GameMain.saveData.NowPartyIndex];
		bool hasMosnter	= false;
		for (int i = 0; i < list.Count; i++) {
			if (list[i] != 0) {
				hasMosnter	= true;
				break;
			}
		}
		if (!hasMosnter) {
			UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(50236u));
			return;
		}
		UI000_Common.Inst.CloseMonPanel();
		GameMain.Inst.ShowUI(UIMember.UI004_BattleTeam);
	}

	// 按下Back
	public void Back() {

		// Back uses GameMain's own team check and shows the same dialog as OKPress when it fails.
		if (!GameMain.Inst.CheckTeamMember()) {
			UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(50236u));
			return;
		}

		SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
		UI000_Common.Inst.CloseMonPanel();
		GameMain.Inst.ShowUI(UIMember.UI004_BattleTeam);
	}

	// 打開或關閉篩選排序器面板
	public void OpenSort(TweenPosition tween) {
		SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
		// The tween is enabled before playing so PlayForward or PlayReverse takes effect.
		tween.enabled = true;
		// Every sort button is set to the unselected sprite first, then only the active sort key's
		// button gets "BTN_TURN".
		URBtn_Bg.spriteName = "BTN_TURN2";
		AttriBtn_Bg.spriteName = "BTN_TURN2";
		LvBtn_Bg.spriteName = "BTN_TURN2";
		PlusBtn_Bg.spriteName = "BTN_TURN2";
		NoBtn_Bg.spriteName = "BTN_TURN2";

		if (GameMain.Inst.MonsterSortItem == SortItem.UR)
		{
			FilterIcon.spriteName = "icons_filter_rarity";
			URBtn_Bg.spriteName = "BTN_TURN";
		}
		else if (GameMain.Inst.MonsterSortItem == SortItem.Attribute)
		{
			FilterIcon.spriteName = "icons_filter_attributes";
			AttriBtn_Bg.spriteName = "BTN_TURN";
		}
		else if (GameMain.Inst.MonsterSortItem == SortItem.Lv)
		{
			FilterIcon.spriteName = "icons_filter_lv";
			LvBtn_Bg.spriteName = "BTN_TURN";
		}
		else if (GameMain.Inst.MonsterSortItem == SortItem.PlusValue)
		{
			FilterIcon.spriteName = "icons_upgrade";
			PlusBtn_Bg.spriteName = "BTN_TURN";
		}
		else if (GameMain.Inst.MonsterSortItem == SortItem.ID)
		{
			FilterIcon.spriteName = "No2";
			NoBtn_Bg.spriteName = "BTN_TURN";
		}

		// The drop-down opens when it was closed and closes when it was open, with the arrow
		// sprite switched to match.
		if (!CurrentFilterOpenState) {
			FilterArrow.spriteName = "btn_filter_down";
			tween.PlayForward();
		} else {
			FilterArrow.spriteName = "btn_filter_up";
			tween.PlayReverse();
		}
		CurrentFilterOpenState = !CurrentFilterOpenState;
	}

	// 點選下拉式的選項, 開始為篩選
	public void FilterSelect(TweenPosition tween, string	name) {
		SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
		// Picking the active key again reverses the order, and picking another key starts it
		// unreversed. Example: Lv, then Lv gives reversed level order; then UR gives normal rarity
		// order.
		if (name == "Lv") {
			if (GameMain.Inst.MonsterSortItem == SortItem.Lv) {
				IsReverse = !IsReverse;
			} else {
				IsReverse = false;
			}
			GameMain.Inst.MonsterSortItem	= SortItem.Lv;
			FilterIcon.spriteName = "icons_filter_lv";
		} else if (name == "UR") {
			if (GameMain.Inst.MonsterSortItem == SortItem.UR) {
				IsReverse = !IsReverse;
			} else {
				IsReverse = false;
			}
			GameMain.Inst.MonsterSortItem	= SortItem.UR;
			FilterIcon.spriteName = "icons_filter_rarity";
		} else if (name == "Attri") {
			if (GameMain.Inst.MonsterSortItem == SortItem.Attribute) {
				IsReverse = !IsReverse;
			} else {
				IsReverse = false;
			}
			GameMain.Inst.MonsterSortItem	= SortItem.Attribute;
			FilterIcon.spriteName = "icons_filter_attributes";
		} else if (name == "Plus") {
			if (GameMain.Inst.MonsterSortItem == SortItem.PlusValue) {
				IsReverse = !IsReverse;
			} else {
				IsReverse = false;
			}
			GameMain.Inst.MonsterSortItem	= SortItem.PlusValue;
			FilterIcon.spriteName = "icons_upgrade";
		} else if (name == "No") {
			if (GameMain.Inst.MonsterSortItem == SortItem.ID) {
				IsReverse = !IsReverse;
			} else {
				IsReverse = false;
			}
			GameMain.Inst.MonsterSortItem	= SortItem.ID;
			FilterIcon.spriteName = "No2";
		}

		MonItemManager.Inst.ShowItem(GameMain.Inst.PlayerPack, GameMain.Inst.MonsterSortItem, IsReverse, MonItemSlotType.Normal);
		MonItemManager.Inst.AddEventCallbacks(ItemClick, ItemPress, ItemRelease);
		MonItemManager.Inst.HilightItems(GameMain.Inst.Partys[GameMain.Inst.NowPartyIndex]);
		for (int i = 0; i < GameMain.saveData.SearchAreaData.Count; i++) {
			// This loop skips the search area at UI036_Explore's CurrentStageIndex, so its
			// monsters are not marked as in search after re-sorting.
			if (i == UI036_Explore.Inst.CurrentStageIndex) {
				continue;
			}
			for (int j = 0; j < GameMain.saveData.SearchAreaData[i].SearchAreaMonsterID.Count; j++) {
				MonItemManager.Inst.HilightInSearch(GameMain.saveData.SearchAreaData[i].SearchAreaMonsterID);
			}
		}
		// OpenSort flips the drop-down state, so a choice made while the drop-down is open closes
		// it.
		OpenSort(tween);
	}


	/// <summary>
	/// Energy and its recovery timer change over time, so they are refreshed on every fixed step
	/// while the screen is active.
	/// </summary>
	void FixedUpdate() {
		MoveLabel.text	= GameMain.saveData.Energy.ToString();
		EnergyRcTimeLabel.text = GameMain.Inst.funcGetRecoverEnergyTimerString();
	}
}
