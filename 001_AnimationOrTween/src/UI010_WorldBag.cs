/*
 * A bag screen that lists the player's items, lets the player pick one and a count, and applies
 * that many units of its effect. Awake caches child widgets and hides the panel. Open saves, runs
 * Init and shows the panel. Init redraws the labels and the sorted item list, clears the selection
 * and registers the click callbacks. ItemClick, the slider handlers and the plus and minus buttons
 * keep CurrentAmountValue and the slider value in step. SellOut uses that count, shows a floating
 * text, deletes the units and runs Init again; OpenSort and FilterSelect change the sort order.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

public class UI010_WorldBag : MonoBehaviour {
	
	/// <summary>
	/// Set in Awake, so the most recently awakened instance wins.
	/// </summary>
	public static UI010_WorldBag Inst;
	private UILabel CoinLabel;
	private UILabel GoldLabel;
	private UILabel TitleLabel;
	private UILabel PlayerLevel;
	private UILabel HeartLabel;
	private UILabel HeartMaxLabel;
	private UILabel MoveLabel;
	private UILabel MoveMaxLabel;
	private UILabel EnergyRcTimeLabel;
	private UISprite FilterArrow; // 排序面板的箭頭.
	private UISprite FilterIcon;  // 目前排序的圖示.
	private UISprite URBtn_Bg;    // UR排序Btn.
	private UISprite AttriBtn_Bg; // 屬性排序Btn.
	private UISprite SkillGreenBtn_Bg;     // 孢子值排序Btn.
	private UISprite NoBtn_Bg;
	/// <summary>
	/// False while the sort panel is closed. OpenSort flips it on each call and uses it to pick
	/// whether the tween plays forward or in reverse.
	/// </summary>
	private bool CurrentFilterOpenState;
	private UILabel AmountLabel;
	private UILabel OkLabelLabel;
	private UILabel BackBtnLabel;
	private UISlider SliderComp;
	private UILabel SliderAmountLabel;
	private UILabel DesTiileLabel;
	private UILabel DesLabel;

	/// <summary>
	/// The number of units of the selected item to use. The plus and minus buttons keep it between
	/// 0 and the item's Amount.
	/// </summary>
	private int CurrentAmountValue = 0;
	/// <summary>
	/// Init resets this to false. FilterSelect flips it when the same sort key is chosen twice in a
	/// row.
	/// </summary>
	private bool IsReverse = false;
	/// <summary>
	/// Null until an item is clicked, and Init sets it back to null. SliderChange and SellOut do
	/// nothing while it is null.
	/// </summary>
	private ItemUnit CurrentSelectItemUnit;

	private UILabel MoneyPlusLabel;
	private GameObject MoneyPlusPool;
	/// <summary>
	/// Holds the text of each floating message still on screen. Each ItemEffStrShow run adds one
	/// entry and removes the oldest one three seconds later.
	/// </summary>
	private List<string> ItemEffStrPut = new List<string>();

	/// <summary>
	/// Each widget is found by a fixed child path. If a child is renamed, Find returns null and the
	/// GetComponent call on it fails.
	/// </summary>
	private void Awake () {
		Inst = this;
		CoinLabel = transform.Find("UpPanel/CoinLabel").GetComponent<UILabel>();
		GoldLabel = transform.Find("UpPanel/GoldLabel").GetComponent<UILabel>();
		TitleLabel = transform.Find("UpPanel/TitleLabel").GetComponent<UILabel>();
		PlayerLevel = transform.Find("UpPanel/PlayerLvLabel").GetComponent<UILabel>();
		HeartLabel = transform.Find("UpPanel/HeartLabel").GetComponent<UILabel>();
		HeartMaxLabel = transform.Find("UpPanel/HeartMaxLabel").GetComponent<UILabel>();
		MoveLabel = transform.Find("UpPanel/MoveLabel").GetComponent<UILabel>();
		MoveMaxLabel = transform.Find("UpPanel/MoveMaxLabel").GetComponent<UILabel>();
		EnergyRcTimeLabel = transform.Find("UpPanel/EnergyRcTimeLabel").GetComponent<UILabel>();
		URBtn_Bg = transform.Find("UpPanel/SetObj/Btns/UR/Btn").GetComponent<UISprite>();
		AttriBtn_Bg = transform.Find("UpPanel/SetObj/Btns/Attri/Btn").GetComponent<UISprite>();
		SkillGreenBtn_Bg = transform.Find("UpPanel/SetObj/Btns/EatPoint/Btn").GetComponent<UISprite>();
		NoBtn_Bg = transform.Find("UpPanel/SetObj/Btns/No/Btn").GetComponent<UISprite>();
		FilterIcon = transform.Find("UpPanel/SortBtn").GetComponent<UISprite>();
		FilterArrow = transform.Find("UpPanel/SortArrow").GetComponent<UISprite>();
		AmountLabel = transform.Find("UpPanel/AmountLabel").GetComponent<UILabel>();
		OkLabelLabel = transform.Find("UnderObj/BtnObj/Label").GetComponent<UILabel>();
		BackBtnLabel = transform.Find("BackObj/Label").GetComponent<UILabel>();
		SliderComp = transform.Find("Slider").GetComponent<UISlider>();
		SliderAmountLabel = transform.Find("Slider/Thumb/Label").GetComponent<UILabel>();
		DesTiileLabel = transform.Find("UnderObj/DesTiileLabel").GetComponent<UILabel>();
		DesLabel = transform.Find("UnderObj/DesLabel").GetComponent<UILabel>();
		MoneyPlusLabel = transform.Find("UnderPanel/MoneyPlusLabel").GetComponent<UILabel>();
		// The label is a template that ItemEffStrShow clones into MoneyPlusPool, so the original
		// stays hidden.
		MoneyPlusLabel.gameObject.SetActive(false);
		MoneyPlusPool = transform.Find("UnderPanel/MoneyPlusPool").gameObject;
		
		// The panel stays hidden until Open is called.
		gameObject.SetActive(false);
	}

	public void Open () {
		// The save runs before Init redraws anything, and Init runs before the panel becomes
		// visible.
		GameMain.Inst.Save();
		Init();
		gameObject.SetActive(true);

		UI000_Common.Inst.OpenAlphaMask(0.3f);

		//播放新手教學 Step 6.
		if (UI030_NewLession.Inst != null) {
			// Tutorial step 6 opens only when the tutorial UI exists and that step has not been
			// finished.
			if (GameMain.saveData.NewTeachIsOvered_6 == false) { //開啟新教學.
				UI030_NewLession.Inst.Open("6");	
			}
		}
	}
	
	/// <summary>
	/// Refreshes every label from the save data and clears the selection and the slider. It then
	/// rebuilds the item list in the current sort order. SellOut and PlusPeckClickYes call it again
	/// after they change the data.
	/// </summary>
	private void Init () {
		CoinLabel.text = GameMain.saveData.Coin.ToString();
		GoldLabel.text = GameMain.saveData.Gold.ToString();
		TitleLabel.text = DataTableManager.GetTableString(50030);
		PlayerLevel.text = GameMain.saveData.Level.ToString();
		HeartLabel.text = GameMain.saveData.Hp.ToString();
		// The heart maximum is fixed at 10 here, unlike the energy maximum, which comes from the
		// save.
		HeartMaxLabel.text = "/" + 10.ToString();
		MoveMaxLabel.text = "/" + GameMain.saveData.EnergyLimitValue.ToString();
		BackBtnLabel.text = DataTableManager.GetTableString(50027);
		OkLabelLabel.text = DataTableManager.GetTableString(50064);
	
		IsReverse = false;

		//數量文字 背包上限.
		AmountLabel.text = GameMain.Inst.ItemPack.Count + " / " + GameMain.Inst.GetItemPeckLimit();
		//道具資訊.
		DesTiileLabel.text = string.Empty;
		DesLabel.text = string.Empty;
		//滑桿.
		SliderAmountLabel.text = string.Empty;
		SliderComp.value = 0;
		CurrentAmountValue = 0;
		// The slider stays hidden until ItemClick selects an item.
		SliderComp.gameObject.SetActive(false);
		CurrentSelectItemUnit = null;

		//設置目前的排序圖示.
		if (GameMain.Inst.SortItem == SortItem.UR) {
			FilterIcon.spriteName = "icons_filter_rarity";
		} else if (GameMain.Inst.SortItem == SortItem.Attribute) {
			FilterIcon.spriteName = "icons_filter_attributes";
		} else if (GameMain.Inst.SortItem == SortItem.EatPoint){
			FilterIcon.spriteName = "icon_skill_green";
		}

		// Both here and in FilterSelect, the click callbacks are registered right after ShowItem
		// runs.
		ItemManager.Inst.ShowItem(GameMain.Inst.ItemPack, GameMain.Inst.SortItem, IsReverse);
		//設置道具功能.
		ItemManager.Inst.AddEventCallbacks(ItemClick, ItemPress, ItemRelease);

		//追加滑桿的事件.
		SliderComp.onDragFinished = OnSlidDragFinish;
	}

	/// <summary>
	/// All three branches end the same way: show the item's name and description, then set the
	/// count and slider to one unit.
	/// </summary>
	private void ItemClick (ItemUnit IU) {
		SoundManager.Inst.PlayAudio("Sound/Audio/Click04");

		//如果第一次選取.
		if (CurrentSelectItemUnit == null) {
			CurrentSelectItemUnit = IU;
			ItemManager.Inst.SetHilight(IU.Uid);

			DesTiileLabel.text = DataTableManager.GetTableString (IU.IData.NameID);
			// A UseClass 4 description has an {#a} placeholder, which is filled with the sale
			// price.
			if (IU.IData.UseClass == 4) {
				DesLabel.text = DataTableManager.GetTableString (IU.IData.FuncDescripts).Replace("{#a}", IU.IData.SalePrice.ToString());
			}
			else {
				DesLabel.text = DataTableManager.GetTableString (IU.IData.FuncDescripts);
			}
			SliderAmountLabel.text = "1";
			// The slider value is count divided by Amount. For example, with an Amount of 4, one
			// unit sets the slider to 0.25.
			SliderComp.value = 1.0f / IU.Abilty.Amount;
			CurrentAmountValue = 1;
			SliderComp.gameObject.SetActive(true);
		} else {
			//如果按到同一個.
			if (CurrentSelectItemUnit.Uid == IU.Uid) {
				DesTiileLabel.text = DataTableManager.GetTableString (IU.IData.NameID);
				if (IU.IData.UseClass == 4) {
					DesLabel.text = DataTableManager.GetTableString (IU.IData.FuncDescripts).Replace("{#a}", IU.IData.SalePrice.ToString());
				}
				else {
					DesLabel.text = DataTableManager.GetTableString (IU.IData.FuncDescripts);
				}
				SliderAmountLabel.text = "1";
				SliderComp.value = 1.0f / IU.Abilty.Amount;
				CurrentAmountValue = 1;
				SliderComp.gameObject.SetActive(true);
			//如果按到不同個.
			} else {
				//先將舊的取消提亮.
				ItemManager.Inst.SetHilightDisable(CurrentSelectItemUnit.Uid);

				// The old highlight is removed before the selection moves, so only one item stays
				// lit.
				CurrentSelectItemUnit = IU;
				ItemManager.Inst.SetHilight(IU.Uid);
				
				DesTiileLabel.text = DataTableManager.GetTableString (IU.IData.NameID);
				if (IU.IData.UseClass == 4) {
					DesLabel.text = DataTableManager.GetTableString (IU.IData.FuncDescripts).Replace("{#a}", IU.IData.SalePrice.ToString());
				}
				else {
					DesLabel.text = DataTableManager.GetTableString (IU.IData.FuncDescripts);
				}
				SliderAmountLabel.text = "1";
				CurrentAmountValue = 1;
				SliderComp.value = 1.0f / IU.Abilty.Amount;
				SliderComp.gameObject.SetActive(true);
			}
		}
	}

	/// <summary>
	/// Left empty, but still passed to ItemManager with the other two callbacks.
	/// </summary>
	private void ItemPress (ItemUnit IU) {
	}

	private void ItemRelease (ItemUnit IU) {
	}

	// 滑桿拖曳完成
	private void OnSlidDragFinish () {
		//調整存檔點儲存的數量.
		CurrentAmountValue = (int) (SliderComp.value * CurrentSelectItemUnit.Abilty.Amount);
		
		//滑桿數值捨進整數.
		float SliderValueInt = (float) Math.Round((float) CurrentAmountValue / CurrentSelectItemUnit.Abilty.Amount, 2);
		// The count is cut to a whole number, and the slider snaps back to count divided by
		// Amount, rounded to two decimals. For example, with Amount 3 and value 0.8, 2.4 becomes 2
		// and the slider snaps to 0.67.
		SliderComp.value = SliderValueInt;
		SliderAmountLabel.text = CurrentAmountValue.ToString();
	}

	//數量滑桿.
	public void SliderChange () {
		if (CurrentSelectItemUnit != null) {
			// This rounds rather than cutting the fraction, so with Amount 3 and value 0.9, 2.7
			// becomes 3. Math.Round uses banker's rounding, so 2.5 becomes 2.
			CurrentAmountValue = (int)Math.Round(SliderComp.value * CurrentSelectItemUnit.Abilty.Amount);
			SliderAmountLabel.text = CurrentAmountValue.ToString();
		}
	}

	// ＋按鈕.
	public void PlusSliderClick () {
		// When the count is at or above Amount, the slider is pinned at 1 and the count stays the
		// same. Otherwise the count goes up by one, so 2 of 3 sets the slider to 0.67.
		if (CurrentAmountValue >= CurrentSelectItemUnit.Abilty.Amount) {
			SliderComp.value = 1;
			SliderAmountLabel.text = CurrentAmountValue.ToString();
		} else {
			CurrentAmountValue++;
			float PlusValue = (float) Math.Round((float) CurrentAmountValue / CurrentSelectItemUnit.Abilty.Amount, 2);
			SliderComp.value = PlusValue;
			SliderAmountLabel.text = CurrentAmountValue.ToString();
		}
	}

	// － 按鈕.
	public void MinusSliderClick () {
		// The count stops at 0. For example, 1 of 4 goes to 0 and the slider to 0.
		if (CurrentAmountValue <= 0) {
			SliderComp.value = 0;
			SliderAmountLabel.text = CurrentAmountValue.ToString();
		} else {
			CurrentAmountValue--;
			float MinusValue = (float) Math.Round((float) CurrentAmountValue / CurrentSelectItemUnit.Abilty.Amount, 2);
			SliderComp.value = MinusValue;
			SliderAmountLabel.text = CurrentAmountValue.ToString();
		}
	}

	//回到主選單.
	public void Back () {
		SoundManager.Inst.PlayAudio("Sound/Audio/Click04");

		UI000_Common.Inst.CloseItemPanel();

		// Drops the list of floating texts and destroys the clones left in the pool. Unity's
		// Destroy waits until the end of the frame, so childCount does not shrink while the loop
		// runs.
		ItemEffStrPut = new List<string>();
		if (MoneyPlusPool != null) {
			for (int i = 0; i < MoneyPlusPool.transform.childCount; i++) {
				Destroy(MoneyPlusPool.transform.GetChild(i).gameObject);
			}
		}
		// Returns to the main screen in the Main state and to the local camp screen in any other
		// state.
		if(GameMain.Inst.gameState == GameState.Main){
			GameMain.Inst.ShowUI (UIMember.UI002_Main);
		}else{
			GameMain.Inst.ShowUI (UIMember.UI014_LocalCamp);
		}
	}

	//開啟排序選單.
	public void OpenSort (TweenPosition tween) {
		SoundManager.Inst.PlayAudio("Sound/Audio/Click04");

		// The tween component is enabled before PlayForward or PlayReverse is called on it.
		tween.enabled = true;
		
		// Every sort button is first reset to the unselected sprite, and then only the current
		// key's button is marked.
		URBtn_Bg.spriteName = "BTN_TURN2";
		AttriBtn_Bg.spriteName = "BTN_TURN2";
		SkillGreenBtn_Bg.spriteName = "BTN_TURN2";
		NoBtn_Bg.spriteName = "BTN_TURN2";
		
		//依當前排序設定圖示與標籤.
		if (GameMain.Inst.SortItem == SortItem.UR) {
			FilterIcon.spriteName = "icons_filter_rarity";
			URBtn_Bg.spriteName = "BTN_TURN";
		} else if (GameMain.Inst.SortItem == SortItem.Attribute) {
			FilterIcon.spriteName = "icons_filter_attributes";
			AttriBtn_Bg.spriteName = "BTN_TURN";
		} else if (GameMain.Inst.SortItem == SortItem.EatPoint){
			FilterIcon.spriteName = "icon_skill_green";
			SkillGreenBtn_Bg.spriteName = "BTN_TURN";
		} else if (GameMain.Inst.SortItem == SortItem.ID){
			FilterIcon.spriteName = "No2";
			 NoBtn_Bg.spriteName = "BTN_TURN";
		}
		// A closed panel plays the tween forward with the arrow pointing down; an open panel plays
		// it in reverse with the arrow up.
		if(CurrentFilterOpenState == false){
			FilterArrow.spriteName = "btn_filter_down";
			tween.PlayForward();
		} else {
			FilterArrow.spriteName = "btn_filter_up";
			tween.PlayReverse();
		}
		CurrentFilterOpenState = !CurrentFilterOpenState;
	}

	// 選擇排序.
	public void FilterSelect (TweenPosition tween, string name) {
		SoundManager.Inst.PlayAudio("Sound/Audio/Click04");

		// Choosing the current key again reverses the order, and choosing a new key starts in
		// normal order. An unknown name leaves the key unchanged but still redraws the list.
		if (name == "UR") {
			if (GameMain.Inst.SortItem == SortItem.UR) {
				IsReverse = !IsReverse;
			} else {
				IsReverse = false;
			}
			GameMain.Inst.SortItem = SortItem.UR;
			FilterIcon.spriteName = "icons_filter_rarity";
		} else if (name == "Attri") {
			if (GameMain.Inst.SortItem == SortItem.Attribute) {
				IsReverse = !IsReverse;
			} else {
				IsReverse = false;
			}
			GameMain.Inst.SortItem = SortItem.Attribute;
			FilterIcon.spriteName = "icons_filter_attributes";
		} else if (name == "EatPoint") {
			if (GameMain.Inst.SortItem == SortItem.EatPoint) {
				IsReverse = !IsReverse;
			} else {
				IsReverse = false;
			}
			GameMain.Inst.SortItem = SortItem.EatPoint;
			FilterIcon.spriteName = "icon_skill_green";
		} else if (name == "No") {
            if (GameMain.Inst.SortItem == SortItem.ID) {
                IsReverse = !IsReverse;
            }
            else {
                IsReverse = false;
            }
            GameMain.Inst.SortItem = SortItem.ID;
            FilterIcon.spriteName = "No2";
        }
		ItemManager.Inst.ShowItem(GameMain.Inst.ItemPack, GameMain.Inst.SortItem, IsReverse);
		ItemManager.Inst.AddEventCallbacks(ItemClick, ItemPress, ItemRelease);
		// OpenSort flips the panel state, which closes the panel when it was open.
		OpenSort(tween);
	}

	private void FixedUpdate () {
		// Energy and its recovery timer are refreshed on each physics step while the panel is
		// active. Init does not set MoveLabel.
		MoveLabel.text = GameMain.saveData.Energy.ToString();
		EnergyRcTimeLabel.text = GameMain.Inst.funcGetRecoverEnergyTimerString();
	}

	//出售物品.
	public void SellOut () {
		// Applies the selected item's effect scaled by the chosen count, shows the result text,
		// then deletes those units.
		if (CurrentSelectItemUnit != null) {

			// A count of 0 shows a message and uses nothing.
			if (CurrentAmountValue <= 0) {
				UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(50243), null);
				return;
			}

			SoundManager.Inst.PlayAudio("Sound/Audio/UseItem");

			string str = string.Empty;
			// The count as a byte multiplies each effect and is also the number of units deleted.
			byte Csoia = (byte) CurrentAmountValue;

			// UseClass picks the effect: 1 adds hp, 2 recovers energy, 4 adds coins, 5 adds gold,
			// 6 sets fixed slime values whatever the count, 3/9/10 and 7/8 start a timed item, and
			// 11 adds random gold.
			if (CurrentSelectItemUnit.IData.UseClass == 1) {
				GameMain.saveData.Hp += (int) CurrentSelectItemUnit.IData.ParamA * Csoia;
				str = DataTableManager.GetTableString(CurrentSelectItemUnit.IData.UseDescript);
			} else if (CurrentSelectItemUnit.IData.UseClass == 2) {
				GameMain.Inst.funcSlimeRecoverEnergy((int) CurrentSelectItemUnit.IData.ParamA * Csoia);
				str = DataTableManager.GetTableString(CurrentSelectItemUnit.IData.UseDescript);
			} else if (CurrentSelectItemUnit.IData.UseClass == 4) {
				SoundManager.Inst.PlayAudio("Sound/Audio/Coin");

				int sP = ((int) CurrentSelectItemUnit.IData.ParamA) * Csoia;
				GameMain.saveData.Coin += sP;
				str = DataTableManager.GetTableString(CurrentSelectItemUnit.IData.UseDescript).Replace("{#a}", sP.ToString());
			} else if (CurrentSelectItemUnit.IData.UseClass == 5) {
				SoundManager.Inst.PlayAudio("Sound/Audio/Coin");
				GameMain.saveData.Gold += (int) CurrentSelectItemUnit.IData.ParamA * Csoia;
				str = DataTableManager.GetTableString(CurrentSelectItemUnit.IData.UseDescript);
			} else if (CurrentSelectItemUnit.IData.UseClass == 6) {
				GameMain.saveData.SlimeType = 13;
				GameMain.saveData.EatMonElement = 50;
				str = DataTableManager.GetTableString(CurrentSelectItemUnit.IData.UseDescript);
			} else if (CurrentSelectItemUnit.IData.UseClass == 3 ||
				CurrentSelectItemUnit.IData.UseClass == 9 ||
				CurrentSelectItemUnit.IData.UseClass == 10) {
				// A timed item cancels the ad buff and replaces the active item. Its end time does
				// not add up across units. ParamB is in minutes, so ParamB 30 lasts 30 minutes.
				GameMain.saveData.UseAdBuff = false;
				GameMain.saveData.UseAdBuffEndTime = 0;
				GameMain.saveData.UseItemID = CurrentSelectItemUnit.ID;
				DateTime DT = DateTime.Now;
				GameMain.saveData.UseItemEndTime = DT.Ticks  + CurrentSelectItemUnit.IData.ParamB * TimeSpan.TicksPerMinute;
				str = DataTableManager.GetTableString(CurrentSelectItemUnit.IData.UseDescript);
			} else if (CurrentSelectItemUnit.IData.UseClass == 7 ||
				CurrentSelectItemUnit.IData.UseClass == 8) {
				// Works the same as classes 3, 9 and 10, but the duration comes from ParamC
				// minutes.
				GameMain.saveData.UseAdBuff = false;
				GameMain.saveData.UseAdBuffEndTime = 0;
				GameMain.saveData.UseItemID = CurrentSelectItemUnit.ID;
				DateTime DT = DateTime.Now;
				GameMain.saveData.UseItemEndTime = DT.Ticks  + CurrentSelectItemUnit.IData.ParamC * TimeSpan.TicksPerMinute;
				str = DataTableManager.GetTableString(CurrentSelectItemUnit.IData.UseDescript);
			} else if (CurrentSelectItemUnit.IData.UseClass == 11) {
				int rP = 0;
				// Makes one random roll per unit between ParamA and ParamB, and each roll is cut
				// to an int. For example, a roll of 14.7 adds 14.
				for (int i = 0; i < Csoia; i++) {
					rP = rP + (int) UnityEngine.Random.Range((float) CurrentSelectItemUnit.IData.ParamA, 
						(float) CurrentSelectItemUnit.IData.ParamB);
				}
				GameMain.saveData.Gold += rP;
				str = DataTableManager.GetTableString(CurrentSelectItemUnit.IData.UseDescript).Replace("{#a}", rP.ToString());
			} else { //等於12, 沒有使用功能.
				// Other classes only log a message, but their units are still deleted below.
				print("什麼都沒有的物品屬性 : " + CurrentSelectItemUnit.IData.UseClass);
			}

			// The floating text starts before Init clears the selection.
			StartCoroutine( ItemEffStrShow(str) );

			ItemManager.Inst.DeleteItem(CurrentSelectItemUnit.Uid, Csoia); //銷毀道具.
			Init();
		}
	}

	/// <summary>
	/// Clones the hidden template into the pool, sets its text and plays its fade and move tweens
	/// from the start. The clone is destroyed after three seconds. Several clones can overlap, and
	/// each one removes the oldest list entry.
	/// </summary>
	public IEnumerator ItemEffStrShow (string EffString) {
		
		ItemEffStrPut.Add(EffString);

		GameObject MoneyPlus = NGUITools.AddChild(MoneyPlusPool , MoneyPlusLabel.gameObject);
		MoneyPlus.GetComponent<UILabel>().text = EffString.ToString();

		TweenAlpha TweenA = MoneyPlus.GetComponent<TweenAlpha>();
		TweenPosition TweenP =MoneyPlus.GetComponent<TweenPosition>();
		TweenA.ResetToBeginning();
		TweenP.ResetToBeginning();
		TweenA.PlayForward();
		TweenP.PlayForward();

		MoneyPlus.SetActive(true);

		yield return new WaitForSeconds(3f);

		Destroy(MoneyPlus);
		ItemEffStrPut.RemoveAt(0);
	}

	//增加存檔位.
	public void PlusPeckClick () {

		//進金幣對話方塊.
		if (GameMain.saveData.Gold < 100) {
			// Adding space costs 100 gold. The check happens here, before the confirm dialog
			// opens.
			UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(50103)); //金幣數量不足

		} else {

			//上限已經爆表.
			if (GameMain.Inst.GetItemPeckLimit() >= 300) {
				// No more space is offered once the limit reaches 300.
				UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(50566)); //空間已達上限
			} else {
				//上限問題.
				string str = DataTableManager.GetTableString(50557);
				// The prompt shows the current limit and that limit plus 10, for example 100 and
				// 110.
				str = str.Replace("{#a}", GameMain.Inst.GetItemPeckLimit().ToString());
				str = str.Replace("{#b}", (GameMain.Inst.GetItemPeckLimit() + 10).ToString());
				UI000_Common.Inst.ShowQuesConfirmDialog(str, PlusPeckClickYes);
			}	
		}
	}

	/// <summary>
	/// Runs only when the question dialog is confirmed. It takes 100 gold, counts one more upgrade,
	/// redraws the labels with Init, then saves.
	/// </summary>
	private void PlusPeckClickYes () {
		GameMain.saveData.Gold -= 100;
		GameMain.saveData.PeckLimitUpCount_Item += 1;
		Init();
		GameMain.Inst.Save();
	}

}
