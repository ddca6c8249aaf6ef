/*
 * A Unity screen for choosing up to five items as "eat" materials. Awake caches the labels,
 * sprites and slot objects and hides the screen; Open saves, rebuilds it through Init and shows
 * it. Taps in the item list fill slots in TempMaterialUIDs, and RemoveMaterial empties them; after
 * each change UnderMaterial redraws the slots and the summed MutationRate. EatClick checks limits,
 * then hides the screen and passes the slot list to UI012_EatMain. The sort panel, the bag-size
 * purchase and the settings buttons go through GameMain, whose SortItem and save data are shared
 * with other screens.
 */
using System.Collections.Generic;
using UnityEngine;

public class UI013_EatMaterialEdit : MonoBehaviour
{
	/// <summary>
	/// Set in Awake to the most recently awakened instance, so other code can reach this screen.
	/// </summary>
	public static UI013_EatMaterialEdit Inst;

	UILabel CoinLabel;
	UILabel GoldLabel;
	UILabel TitleLabel;
	UILabel PlayerLevel;
	UILabel HeartLabel;
	UILabel HeartMaxLabel;
	UILabel MoveLabel;
	UILabel MoveMaxLabel;
	UILabel EnergyRcTimeLabel;
	UILabel AmountLabel;
	//SORT
	UISprite FilterArrow;
	UISprite FilterIcon;
	UISprite URBtn_Bg;
	UISprite AttriBtn_Bg;
	UISprite SkillGreenBtn_Bg;
	UISprite NoBtn_Bg;

	/// <summary>
	/// Whether the sort panel is open; OpenSort flips it after each forward or reverse tween.
	/// </summary>
	bool CurrentFilterOpenState;
	UILabel EatPointLabel;
	
	/// <summary>
	/// Slot objects taken from the children of "Team", in child order; UnderMaterial indexes
	/// TempMaterialUIDs by these positions, so "Team" must have no more children than the list has
	/// entries.
	/// </summary>
	List<GameObject> Materials = new List<GameObject> ();
	
	/// <summary>
	/// Chosen item Uids, one per slot, with 0 meaning empty. Init resets it to five zeros;
	/// RemoveMaterial keeps filled slots packed at the front.
	/// </summary>
	List<uint> TempMaterialUIDs = new List<uint> ();
	
	/// <summary>
	/// Sort direction passed to ItemManager.ShowItem; Init sets it to false, and FilterSelect
	/// toggles it when the current sort key is picked again.
	/// </summary>
	bool IsReverse;
	
	UILabel EatOkkLabelLabel;
	UILabel BackBtnLabel;
	
	void Awake ()
	{
		Inst = this;
		CoinLabel = transform.Find ("UpPanel/CoinLabel").GetComponent<UILabel> ();
		GoldLabel = transform.Find ("UpPanel/GoldLabel").GetComponent<UILabel> ();
		TitleLabel = transform.Find ("UpPanel/TitleLabel").GetComponent<UILabel> ();
		PlayerLevel = transform.Find ("UpPanel/PlayerLvLabel").GetComponent<UILabel> ();
		HeartLabel = transform.Find ("UpPanel/HeartLabel").GetComponent<UILabel> ();
		HeartMaxLabel = transform.Find ("UpPanel/HeartMaxLabel").GetComponent<UILabel> ();
		MoveLabel = transform.Find ("UpPanel/MoveLabel").GetComponent<UILabel> ();
		MoveMaxLabel = transform.Find ("UpPanel/MoveMaxLabel").GetComponent<UILabel> ();
		EnergyRcTimeLabel = transform.Find ("UpPanel/EnergyRcTimeLabel").GetComponent<UILabel> ();
		//SORT--
		URBtn_Bg = transform.Find ("UpPanel/SetObj/Btns/UR/Btn").GetComponent<UISprite> ();
		AttriBtn_Bg = transform.Find ("UpPanel/SetObj/Btns/Attri/Btn").GetComponent<UISprite> ();
		SkillGreenBtn_Bg = transform.Find ("UpPanel/SetObj/Btns/EatPoint/Btn").GetComponent<UISprite> ();
		NoBtn_Bg = transform.Find ("UpPanel/SetObj/Btns/No/Btn").GetComponent<UISprite> ();
		
		FilterIcon = transform.Find ("UpPanel/SortBtn").GetComponent<UISprite> ();
		FilterArrow = transform.Find ("UpPanel/SortArrow").GetComponent<UISprite> ();
		AmountLabel = transform.Find ("UpPanel/AmountLabel").GetComponent<UILabel> ();
		EatPointLabel = transform.Find ("SkillAmountLabel").GetComponent<UILabel> ();
		EatOkkLabelLabel = transform.Find ("okBtnObj/okkLabel").GetComponent<UILabel> ();
		BackBtnLabel = transform.Find ("BackObj/BackLabel").GetComponent<UILabel> ();
		
		Transform team = transform.Find ("Team");
		for (int i = 0; i < team.childCount; i++) {
			Materials.Add (team.GetChild (i).gameObject);
		}
		// Starts hidden; the screen is only shown through Open.
		gameObject.SetActive (false);
	}

	public void Open ()
	{
		// The game is saved before the screen is rebuilt and shown.
		GameMain.Inst.Save ();
		Init();
		gameObject.SetActive (true);
		UI000_Common.Inst.OpenAlphaMask (0.3f, 1, null);
	}

	void Init ()
	{
		CoinLabel.text = GameMain.saveData.Coin.ToString ();
		GoldLabel.text = GameMain.saveData.Gold.ToString ();
		TitleLabel.text = DataTableManager.GetTableString (50030);
		PlayerLevel.text = GameMain.saveData.Level.ToString ();
		
		HeartLabel.text = GameMain.saveData.Hp.ToString ();
		// The maximum shown for hearts is the fixed value 10, not a save-data field.
		HeartMaxLabel.text = "/" + 10.ToString ();
		MoveMaxLabel.text = "/" + GameMain.saveData.EnergyLimitValue.ToString ();
		
		EatOkkLabelLabel.text = DataTableManager.GetTableString (50063);
		BackBtnLabel.text = DataTableManager.GetTableString (50027);
		
		// Every Init clears the chosen materials and the reverse flag, including when
		// PlusPeckClickYes calls it after a purchase.
		IsReverse = false;
		
		TempMaterialUIDs = new List<uint>() { 0, 0, 0, 0, 0 };
		
		AmountLabel.text = GameMain.Inst.ItemPack.Count + " / " + GameMain.Inst.GetItemPeckLimit ().ToString ();
		UnderMaterial ();
		
		FilterArrow.spriteName = "btn_filter_up";
		if (GameMain.Inst.SortItem == SortItem.UR) {
			FilterIcon.spriteName = "icons_filter_rarity";
		} else if (GameMain.Inst.SortItem == SortItem.Attribute) {
			FilterIcon.spriteName = "icons_filter_attributes";
		} else if (GameMain.Inst.SortItem == SortItem.EatPoint) {
			FilterIcon.spriteName = "icon_skill_green";
		}
		ItemManager.Inst.ShowItem (GameMain.Inst.ItemPack, GameMain.Inst.SortItem, IsReverse);
		ItemManager.Inst.AddEventCallbacks (ItemClick, ItemPress, ItemRelease);
		// Clears highlights for the all-zero list, then applies highlights for the same list.
		ItemManager.Inst.CloseItemHilight (TempMaterialUIDs);
		ItemManager.Inst.HilightItems (TempMaterialUIDs);

		//---新手教学7_4
		if (UI030_NewLession.Inst != null &&
			GameMain.saveData.NewTeachIsOvered_7_4 == false
			)
		{
			UI030_NewLession.Inst.Open("7_4");
		}
	}

	/// <summary>
	/// Redraws each slot from TempMaterialUIDs and writes the total MutationRate of the chosen
	/// items to EatPointLabel. Filled slots get the item's Art2D picture and a "rare_" star sprite
	/// with a two-digit rarity, so rarity 3 becomes "rare_03". Empty slots get blank sprites.
	/// </summary>
	void UnderMaterial ()
	{
		List<uint> TempMaterialUIDInts = TempMaterialUIDs;
		// Byte sum of MutationRate across the filled slots.
		byte mutationRate = 0;
		for (int m = 0; m < Materials.Count; m++) {
			if (TempMaterialUIDInts [m] != 0) {
				ItemUnit item = ItemManager.Inst.GetItem (TempMaterialUIDInts [m]);
				ItemData itemData = DataTableManager.GetItemData (item.ID);
				mutationRate += itemData.MutationRate;
				var trans = Materials [m].transform;
				trans.Find ("Pic").GetComponent<UISprite> ().spriteName = itemData.Art2D;
				var starSpri = trans.Find ("Star").GetComponent<UISprite> ();
				starSpri.spriteName = "rare_" + itemData.Rare.ToString ("00");
				starSpri.MakePixelPerfect ();
			} else {
				var trans = Materials [m].transform;
				trans.Find ("Pic").GetComponent<UISprite> ().spriteName = string.Empty;
				var starSpri = trans.Find ("Star").GetComponent<UISprite> ();
				starSpri.spriteName = string.Empty;
			}
		}
		EatPointLabel.text = mutationRate.ToString ();
	}

	/// <summary>
	/// Handles a tap in the item list. It ignores items whose ID or Uid is 0, and it stops once the
	/// number of slots holding IU.Abilty.Uid reaches IU.Abilty.Amount. Otherwise it puts IU.Uid in
	/// the first empty slot; if all five are full, nothing changes but the redraw.
	/// </summary>
	void ItemClick (ItemUnit IU)
	{
		List<uint> TempMaterialUIDInts = TempMaterialUIDs;
		if(IU.ID == 0 || IU.Uid == 0)
			return;
		int findCount = 0;
		for (int f = 0; f < TempMaterialUIDInts.Count; f++) {
			if (TempMaterialUIDInts [f] == IU.Abilty.Uid) {
				findCount++;
			}
		}
		if (findCount >= IU.Abilty.Amount)
			return;
		
		SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
		
		// ItemClick always fills the first 0, so slots fill from left to right.
		if (TempMaterialUIDInts.Contains (0)) {
			int index = TempMaterialUIDInts.IndexOf (0);
			TempMaterialUIDInts [index] = IU.Uid;
			ItemManager.Inst.HilightItems (TempMaterialUIDInts);
		}
		UnderMaterial ();
	}

	/// <summary>
	/// Checks happen in order: an EatMonElement of 100 or more shows message 50098; five empty
	/// slots shows 50097; otherwise the slot list goes to UI012_EatMain.ToEatting.
	/// </summary>
	public void EatClick ()
	{
		if (GameMain.saveData.EatMonElement >= 100) {
			UI000_Common.Inst.ShowConfirmDialog (DataTableManager.GetTableString (50098), null);
		} else if (TempMaterialUIDs.FindAll (x => x == 0).Count >= 5) {
			UI000_Common.Inst.ShowConfirmDialog (DataTableManager.GetTableString (50097), null);
		} else {
			SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
			UI000_Common.Inst.OpenAlphaMask (0.3f, 1, null);
			gameObject.SetActive (false);
			UI000_Common.Inst.CloseItemPanel ();
			UI012_EatMain.Inst.ToEatting (TempMaterialUIDs);
		}
	}
	
	/// <summary>
	/// Takes the slot index as a string, as sent by the slot button. Removing from a list of
	/// [7,9,3,0,0] with "1" gives [7,3,0,0,0]: the entry is dropped and a 0 is added at the end, so
	/// the list stays at five entries. Highlights are cleared for the old contents before the
	/// change and applied to the new contents after it.
	/// </summary>
	public void RemoveMaterial (string index)
	{
		int locIndex = System.Convert.ToInt32 (index);
		List<uint> MaterialUIDs = TempMaterialUIDs;
		if (MaterialUIDs [locIndex] != 0) {
			ItemManager.Inst.CloseItemHilight (MaterialUIDs);
			MaterialUIDs.RemoveAt (locIndex);
			MaterialUIDs.Add (0);
			ItemManager.Inst.HilightItems (MaterialUIDs);
		}
		UnderMaterial ();
	}
	
	/// <summary>
	/// Pressing an item shows its hint, and releasing it closes the hint.
	/// </summary>
	void ItemPress (ItemUnit IU)
	{
		ItemManager.Inst.ShowItemHint (IU);
	}
	
	void ItemRelease (ItemUnit IU)
	{
		ItemManager.Inst.CloseItemHint ();
	}

	public void Back ()
	{
		SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
		// The second argument is 0 here, where Open and EatClick pass 1.
		UI000_Common.Inst.OpenAlphaMask (0.3f, 0, null);
		UI000_Common.Inst.CloseItemPanel ();
		GameMain.Inst.ShowUI (UIMember.UI012_EatMain);
	}
	
	/// <summary>
	/// Toggles the sort panel. Every sort button background is first set to the unselected sprite,
	/// then the current SortItem's button and filter icon are marked. The panel slides forward when
	/// closed and back when open.
	/// </summary>
	public void OpenSort (TweenPosition tween)
	{
		SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
		tween.enabled = true;
		
		URBtn_Bg.spriteName = "BTN_TURN2";
		AttriBtn_Bg.spriteName = "BTN_TURN2";
		SkillGreenBtn_Bg.spriteName = "BTN_TURN2";
		NoBtn_Bg.spriteName = "BTN_TURN2";
		
		if (GameMain.Inst.SortItem == SortItem.UR) {
			FilterIcon.spriteName = "icons_filter_rarity";
			URBtn_Bg.spriteName = "BTN_TURN";
		} else if (GameMain.Inst.SortItem == SortItem.Attribute) {
			FilterIcon.spriteName = "icons_filter_attributes";
			AttriBtn_Bg.spriteName = "BTN_TURN";
		} else if (GameMain.Inst.SortItem == SortItem.EatPoint) {
			FilterIcon.spriteName = "icon_skill_green";
			SkillGreenBtn_Bg.spriteName = "BTN_TURN";
		} else if (GameMain.Inst.SortItem == SortItem.ID) {
			FilterIcon.spriteName = "No2";
			NoBtn_Bg.spriteName = "BTN_TURN";
		}
		
		if (CurrentFilterOpenState == false) {
			FilterArrow.spriteName = "btn_filter_down";
			tween.PlayForward ();
		} else {
			FilterArrow.spriteName = "btn_filter_up";
			tween.PlayReverse ();
		}
		CurrentFilterOpenState = !CurrentFilterOpenState;
	}
	
	/// <summary>
	/// Picking the current sort key again reverses the order; picking a new key sorts it in normal
	/// order. The list is redrawn, callbacks are registered again, and chosen items are highlighted
	/// again. The closing OpenSort call toggles the panel, so a pick from the open panel closes it.
	/// </summary>
	public void FilterSelect(TweenPosition tween, string name)
	{
		SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
		if (name == "UR") {
			if (GameMain.Inst.SortItem == SortItem.UR) {
				IsReverse = !IsReverse;
			} else
				IsReverse = false;
			GameMain.Inst.SortItem = SortItem.UR;
			FilterIcon.spriteName = "icons_filter_rarity";
		} else if (name == "Attri") {
			if (GameMain.Inst.SortItem == SortItem.Attribute) {
				IsReverse = !IsReverse;
			} else
				IsReverse = false;
			GameMain.Inst.SortItem = SortItem.Attribute;
			FilterIcon.spriteName = "icons_filter_attributes";
		} else if (name == "EatPoint") {
			if (GameMain.Inst.SortItem == SortItem.EatPoint) {
				IsReverse = !IsReverse;
			} else
				IsReverse = false;
			GameMain.Inst.SortItem = SortItem.EatPoint;
			FilterIcon.spriteName = "icon_skill_green";
		} else if (name == "No") {
			if (GameMain.Inst.SortItem == SortItem.ID) {
				IsReverse = !IsReverse;
			} else
				IsReverse = false;
			GameMain.Inst.SortItem = SortItem.ID;
			FilterIcon.spriteName = "No2";
		}
		
		ItemManager.Inst.ShowItem (GameMain.Inst.ItemPack, GameMain.Inst.SortItem, IsReverse);
		ItemManager.Inst.AddEventCallbacks (ItemClick, ItemPress, ItemRelease);
		ItemManager.Inst.HilightItems (TempMaterialUIDs);
		
		OpenSort (tween);
	}
	
	/// <summary>
	/// Bag expansion costs 100 gold and is refused when the limit is already 300 or more. The
	/// prompt text has {#a} replaced by the current limit and {#b} by the limit plus 10, so a limit
	/// of 120 is shown as 120 to 130.
	/// </summary>
	public void PlusPeckClick ()
	{
		if (GameMain.saveData.Gold < 100) {
			UI000_Common.Inst.ShowConfirmDialog (DataTableManager.GetTableString (50103), null);
			return;
		}
		if (GameMain.Inst.GetItemPeckLimit () >= 300) {
			UI000_Common.Inst.ShowConfirmDialog (DataTableManager.GetTableString (50566), null);
			return;
		}
		string str = DataTableManager.GetTableString (50557);
		str = str.Replace ("{#a}", (GameMain.Inst.GetItemPeckLimit ()).ToString ());
		str = str.Replace ("{#b}", (GameMain.Inst.GetItemPeckLimit () + 10).ToString ());
		UI000_Common.Inst.ShowQuesConfirmDialog (str, PlusPeckClickYes, null);
	}

	/// <summary>
	/// Spends the gold and raises the upgrade count, then rebuilds the screen and saves. Init also
	/// clears any chosen materials.
	/// </summary>
	void PlusPeckClickYes ()
	{
		GameMain.saveData.Gold -= 100;
		GameMain.saveData.PeckLimitUpCount_Item++;
		Init ();
		GameMain.Inst.Save ();
	}
	
	/// <summary>
	/// The four settings handlers pass their tween and sprite straight to GameMain.
	/// </summary>
	public void OpenSetting (TweenPosition tween, UISprite SettingSpri)
	{
		GameMain.Inst.SettingOpen (tween, SettingSpri);
	}
	
	public void AudioSetting (TweenPosition tween, UISprite SettingSpri)
	{
		GameMain.Inst.AudioSetting (tween, SettingSpri);
	}
	
	public void MusicSetting (TweenPosition tween, UISprite SettingSpri)
	{
		GameMain.Inst.MusicSetting (tween, SettingSpri);
	}
	
	public void FBSetting (TweenPosition tween, UISprite SettingSpri)
	{
		GameMain.Inst.FBSetting (tween, SettingSpri);
	}
	
	/// <summary>
	/// Refreshes the energy value and its recovery timer on every physics step while the screen is
	/// active.
	/// </summary>
	void FixedUpdate ()
	{
		MoveLabel.text = GameMain.saveData.Energy.ToString ();
		EnergyRcTimeLabel.text = GameMain.Inst.funcGetRecoverEnergyTimerString ();
	}
}
