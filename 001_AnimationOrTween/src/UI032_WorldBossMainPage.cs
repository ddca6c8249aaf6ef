/*
 * Runs the world boss main screen. Open fills every label from a WorldBossVo: it parses the JSON
 * it is given, or reuses the stored one when there is none. It then rebuilds the ranking board,
 * shows either the unclaimed reward panel or the battle and watch buttons, and spawns the boss
 * model through CorutineInstance with a zero delay. Button handlers send requests through
 * DBControlManager and continue in paired success and fault callbacks, and several of these chains
 * end by calling Open again with fresh server JSON. ClearView runs before the page is hidden or
 * rebuilt, so the 3D model and cloned board rows do not pile up. Between refreshes, FixedUpdate
 * counts bossTime and playerTime down locally, one step per accumulated second.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Inst is assigned in Awake, so other screens and this page's own delayed callbacks reach it
/// without a reference.
/// </summary>
public class UI032_WorldBossMainPage : MonoBehaviour
{
	public static UI032_WorldBossMainPage Inst;
	/// <summary>
	/// State shared by Open, the battle and reward callbacks, and FixedUpdate, which decrements
	/// bossTime and playerTime on this same object. It starts as a new instance, so Open with no
	/// argument reads default field values rather than null.
	/// </summary>
	public WorldBossVo worldBossVo = new WorldBossVo();

	UILabel CoinLabel;
	UILabel GoldLabel;
	UILabel TitleLabel;
	UILabel PlayerLevel;
	UILabel HeartLabel;
	UILabel HeartMaxLabel;
	UILabel MoveLabel;
	UILabel MoveMaxLabel;
	UILabel EnergyRcTimeLabel;
	UILabel BossNameLabel;
	UILabel BackBtnLabel;
	UILabel BattleLabel;
	UILabel TeamLabel;
	UILabel RankLabel;
	UILabel ChangeLabel;
	UILabel BossRankLabel;
	UILabel BossLVLabel;
	UILabel BossTimeLeftText;
	UILabel BossTimeLeftLabel;
	UILabel BossHpTitleLable;
	UILabel BossHpLable;
	UILabel BossMaxHpLable;
	UILabel RankOurTitle;
	UILabel RankOurRankLabel;
	UILabel RankOurDmgLabel;
	UILabel RankTitle;
	UILabel NameTitle;
	UILabel DmgLabel;
	UILabel VideoLabel;
	UILabel BossNextTimeTitle;
	UILabel BossNextTimeLabel;
	UILabel BattleBtnLabel;
	UILabel BonusBtnLabel;
	UILabel BossConditionText;
	UISprite BossConditionIcon;
	UISprite BossSuccessIcon;
	/// <summary>
	/// Template row cloned once per ranking entry. It is never added to BoardObjs, so clearing the
	/// board leaves it in place.
	/// </summary>
	GameObject BoardInst;
	UIGrid BoardGrid;
	/// <summary>
	/// Created lazily in BoardInitialize and holds only the cloned rows, which is what ClearView
	/// and BoardInitialize destroy.
	/// </summary>
	List<Transform> BoardObjs;

	/// <summary>
	/// Each child carries a UITweener for the start animation, and its BoxCollider is enabled only
	/// while StartAnim plays those tweens.
	/// </summary>
	GameObject GameStartlObj;
	/// <summary>
	/// Set only in Open's delayed callback. ToWorldBattle does nothing while it is null, so no
	/// battle request goes out before the model exists.
	/// </summary>
	GameObject CharacModel;
	GameObject RewardObj;
	UILabel RewardRankLabel;
	UILabel RewardRewardTitle;
	UILabel RewardStoneLabel;
	UILabel RewardScoreLabel;
	UILabel RewardSoulLabel;
	UILabel RewardGetRewardBtnLabel;
	GameObject WatchObj;
	GameObject BattleObj;
	GameObject QuesPanelObj;

	/// <summary>
	/// Blocks a second GetBossInfo request from ToWorldBattle while one is pending. Both the
	/// success and the fault callback clear it.
	/// </summary>
	bool InLoad = false;
	/// <summary>
	/// Accumulates Time.deltaTime in FixedUpdate until it passes OneSec, then restarts at 0.
	/// </summary>
	float Timer;
	float OneSec = 1;

	/// <summary>
	/// Finds every child by its hierarchy path. If a child is renamed or moved, Find returns null
	/// and the GetComponent call on that result throws.
	/// </summary>
	void Awake()
	{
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
		BossNameLabel = transform.Find("UpPanel/BossNameLabel").GetComponent<UILabel>();
				
		BackBtnLabel = transform.Find("UnderPanel/BackObj/BackLabel").GetComponent<UILabel>();
		BattleLabel = transform.Find("UnderPanel/BattleObj/Label").GetComponent<UILabel>();
		TeamLabel = transform.Find("UnderPanel/TeamObj/Label").GetComponent<UILabel>();
		RankLabel = transform.Find("UnderPanel/RankObj/Label").GetComponent<UILabel>();
		ChangeLabel = transform.Find("UnderPanel/ChangeObj/Label").GetComponent<UILabel>();
		BossRankLabel = transform.Find("BossRankLabel").GetComponent<UILabel>();

		BossLVLabel = transform.Find("BossLVLabel").GetComponent<UILabel>();
		BossTimeLeftText = transform.Find("BossTimeLeftText").GetComponent<UILabel>();
		BossTimeLeftLabel = transform.Find("BossTimeLabel").GetComponent<UILabel>();
		BossHpTitleLable = transform.Find("BossHpTitleLable").GetComponent<UILabel>();
		BossHpLable = transform.Find("BossHpLable").GetComponent<UILabel>();
		BossMaxHpLable = transform.Find("BossMaxHpLable").GetComponent<UILabel>();
		RankOurTitle = transform.Find("RankOurObj/RankTitle").GetComponent<UILabel>();
		RankOurRankLabel = transform.Find("RankOurObj/RankLabel").GetComponent<UILabel>();
		RankOurDmgLabel = transform.Find("RankOurObj/DmgLabel").GetComponent<UILabel>();
		RankTitle = transform.Find("RankObj/RankTitle").GetComponent<UILabel>();
		NameTitle = transform.Find("RankObj/NameTitle").GetComponent<UILabel>();
		DmgLabel = transform.Find("RankObj/DmgLabel").GetComponent<UILabel>();
		VideoLabel = transform.Find("VideoLabel").GetComponent<UILabel>();
		BossNextTimeTitle = transform.Find("BossNextTimeTitle").GetComponent<UILabel>();
		BossNextTimeLabel = transform.Find("BossNextTimeLabel").GetComponent<UILabel>();
		BattleBtnLabel = transform.Find("BattleObj/Label").GetComponent<UILabel>();
		BonusBtnLabel = transform.Find("BonusObj/Label").GetComponent<UILabel>();
		BossConditionText = transform.Find("BossConditionText").GetComponent<UILabel>();
		BossConditionIcon = transform.Find("BossConditionIcon").GetComponent<UISprite>();
		BossSuccessIcon = transform.Find("UpPanel/BossSuccess/Icon").GetComponent<UISprite>();

		BoardInst = transform.Find("Board").gameObject;
		BoardGrid = transform.Find("BoardLists/Scroll View/Grid").GetComponent<UIGrid>();

		RewardObj = transform.Find("UnderPanel/RewardObj").gameObject;
		RewardRankLabel = transform.Find("UnderPanel/RewardObj/RankLabel").GetComponent<UILabel>();
		RewardRewardTitle = transform.Find("UnderPanel/RewardObj/RewardTitle").GetComponent<UILabel>();
		RewardStoneLabel = transform.Find("UnderPanel/RewardObj/StoneLabel").GetComponent<UILabel>();
		RewardScoreLabel = transform.Find("UnderPanel/RewardObj/ScoreLabel").GetComponent<UILabel>();
		RewardSoulLabel = transform.Find("UnderPanel/RewardObj/SoulLabel").GetComponent<UILabel>();
		RewardGetRewardBtnLabel = transform.Find("UnderPanel/RewardObj/GetRewardBtn/Label").GetComponent<UILabel>();
		WatchObj = transform.Find("WatchObj").gameObject;
		BattleObj = transform.Find("BattleObj").gameObject;
		QuesPanelObj = transform.Find("QuesPanel").gameObject;
		GameStartlObj = transform.Find("GameStart").gameObject;
		// The page stays hidden after Awake until Open activates it.
		this.gameObject.SetActive(false);
	}

	/// <summary>
	/// When Value is null the stored worldBossVo is reused as is, including any countdown
	/// FixedUpdate has already applied to it.
	/// </summary>
	public void Open(string Value = null)
	{
		if (Value != null)
		{
			worldBossVo = JsonUtility.FromJson<WorldBossVo>(Value);
		}

		// mData supplies the title text and is also captured by the delayed model-spawning lambda
		// further down.
		MonsterData mData = DataTableManager.GetMonsterData(worldBossVo.bossId);

		// Cleared first so a reopen, such as after an ad or a reward claim, removes the old model
		// and rows before new ones are made.
		ClearView();
		CoinLabel.text = GameMain.saveData.Coin.ToString();
		GoldLabel.text = GameMain.saveData.Gold.ToString();
		TitleLabel.text = DataTableManager.GetTableString(mData.NameID);
		PlayerLevel.text = GameMain.saveData.Level.ToString();
		HeartLabel.text = GameMain.saveData.Hp.ToString();
		// The heart maximum is fixed at 10 here rather than read from save data.
		HeartMaxLabel.text = "/" + 10.ToString();
		MoveMaxLabel.text = "/"+GameMain.saveData.EnergyLimitValue.ToString();

		BackBtnLabel.text = DataTableManager.GetTableString(50027);
		BossConditionText.text= DataTableManager.GetTableString(50381);
		// Formatted with two digits, so condition 3 gives "attri_03" and 99 gives "attri_99".
		BossConditionIcon.spriteName = "attri_" + worldBossVo.bossCondition.ToString("00");
		BattleLabel.text = DataTableManager.GetTableString(50379);
		RankLabel.text = DataTableManager.GetTableString(50373);
		ChangeLabel.text = DataTableManager.GetTableString(50374);
		BossRankLabel.text = worldBossVo.bossRank.ToString();
		BossLVLabel.text = worldBossVo.bossLv.ToString();
		if (worldBossVo.bossTime > 0)
		{
			BossTimeLeftText.text = DataTableManager.GetTableString(50380);
			// bossTime is in seconds. For example, 3725 s shows as 01:02:05. Only the Hours component
			// is shown, so whole days are dropped.
			TimeSpan dtime = new TimeSpan(worldBossVo.bossTime * TimeSpan.TicksPerSecond);
			BossTimeLeftLabel.text = dtime.Hours.ToString("00") + ":" + dtime.Minutes.ToString("00") + ":" + dtime.Seconds.ToString("00");
		}
		else {
			BossTimeLeftText.text = DataTableManager.GetTableString(50449);
			// Here bossTime is zero or negative, meaning seconds since the fight ended.
			// The label counts down an hour from the end. For example, -600 shows 00:50:00.
			TimeSpan dtime = new TimeSpan(TimeSpan.TicksPerHour + worldBossVo.bossTime * TimeSpan.TicksPerSecond);
			BossTimeLeftLabel.text = dtime.Hours.ToString("00") + ":" + dtime.Minutes.ToString("00") + ":" + dtime.Seconds.ToString("00");
		}

		BossHpTitleLable.text = "HP";
		// A negative HP shows as 0, while the maximum is printed as received.
		if (worldBossVo.bossHp < 0)
		{
			BossHpLable.text = "0";
		}
		else 
		{
			BossHpLable.text = worldBossVo.bossHp.ToString();
		}
		BossMaxHpLable.text = worldBossVo.bossMaxHp.ToString();
		// Ranks 1 through 100 show the number, and 0, negative values or anything above 100 show
		// "100+".
		if (worldBossVo.playerRank >= 1 && worldBossVo.playerRank <= 100)
		{
			RankOurTitle.text = worldBossVo.playerRank.ToString();
		}
		else
		{
			RankOurTitle.text = "100+";
		}    
		RankOurRankLabel.text = GameMain.saveData.Inherit_Name;
		RankOurDmgLabel.text = worldBossVo.playerDamage.ToString();
		RankTitle.text = DataTableManager.GetTableString(50386);
		NameTitle.text = DataTableManager.GetTableString(50387);
		DmgLabel.text = DataTableManager.GetTableString(50388);
		VideoLabel.text = DataTableManager.GetTableString(50382);
			BossNextTimeTitle.text = DataTableManager.GetTableString(50383);
			// playerTime is in seconds but only hours and minutes are shown, so 3725 displays as
			// 01:02.
			TimeSpan ttime = new TimeSpan(worldBossVo.playerTime * TimeSpan.TicksPerSecond);
			BossNextTimeLabel.text = ttime.Hours.ToString("00") + ":" + ttime.Minutes.ToString("00");
			// Only exactly zero hides the cooldown pair; any other value, negative included, shows
			// it.
			if (worldBossVo.playerTime == 0)
			{
				BossNextTimeTitle.gameObject.SetActive(false);
				BossNextTimeLabel.gameObject.SetActive(false);
			}
			else
			{
				BossNextTimeTitle.gameObject.SetActive(true);
				BossNextTimeLabel.gameObject.SetActive(true);
			}
		BattleBtnLabel.text = DataTableManager.GetTableString(50379);
		BonusBtnLabel.text = DataTableManager.GetTableString(50378);


		// Rewinds each intro tween so StartAnim can play it forward from the start. Every child
		// needs a UITweener, or the call on the null component throws.
		for (int j = 0; j < GameStartlObj.transform.childCount; j++)
		{
			GameStartlObj.transform.GetChild(j).GetComponent<UITweener>().ResetToBeginning();
		}
		GameStartlObj.GetComponent<BoxCollider>().enabled = false;

		this.gameObject.SetActive(true);

		BoardInitialize();

		//-- 檢查獲勝者獎勵
		if (worldBossVo.playerNotReceive > 0)
		{
			RewardObj.gameObject.SetActive(true);
			TweenPosition MyTP = RewardObj.GetComponent<TweenPosition>();
			MyTP.enabled = true;
			MyTP.ResetToBeginning();
			MyTP.PlayReverse();
			RewardRankLabel.text = worldBossVo.playerBossRank.ToString();
			WatchObj.SetActive(false);
			BattleObj.SetActive(false);
			VideoLabel.gameObject.SetActive(false);
			// Record ranks 1 through 1000 look up their bonus row by rank in UI034. Any other
			// record shows 0 stones and 0 souls but still shows the unclaimed score.
			if (worldBossVo.playerRankRecord >= 1 && worldBossVo.playerRankRecord <= 1000)
			{
				RewardRewardTitle.text = DataTableManager.GetTableString(50403) + "  [FFDE85FF]" + worldBossVo.playerRankRecord.ToString() + "[-]";

				RewardStoneLabel.text = UI034_WorldBossBonusList.Inst.GetBonusData(worldBossVo.playerRankRecord).StoneBonus.ToString();
				RewardScoreLabel.text = worldBossVo.playerNotReceive.ToString();
				RewardSoulLabel.text = UI034_WorldBossBonusList.Inst.GetBonusData(worldBossVo.playerRankRecord).SoulBonus.ToString();
			}
			else
			{
				RewardRewardTitle.text = DataTableManager.GetTableString(50199);

				RewardStoneLabel.text = "0";
				RewardScoreLabel.text = worldBossVo.playerNotReceive.ToString();
				RewardSoulLabel.text = "0";
			}

			RewardGetRewardBtnLabel.text = DataTableManager.GetTableString(50063);

		}
		else
		{
			RewardObj.gameObject.SetActive(false);
			WatchObj.SetActive(true);
			BattleObj.SetActive(true);
			VideoLabel.gameObject.SetActive(true);
		}


		// An alive boss with time left hides the icon, an alive boss with time used up shows
		// "BOSS_lose", and HP at or below 0 shows "BOSS_win" whatever the time.
		if (worldBossVo.bossHp > 0)
		{

			if (worldBossVo.bossTime > 0)
			{
				BossSuccessIcon.gameObject.SetActive(false);
			}
			else
			{
				BossSuccessIcon.gameObject.SetActive(true);
				BossSuccessIcon.spriteName = "BOSS_lose";
			}

		}
		else
		{
			BossSuccessIcon.gameObject.SetActive(true);
			BossSuccessIcon.spriteName = "BOSS_win";
		}


		// The model is placed at a fixed world position and moved to layer 16. This runs after the
		// page is already active.
		CorutineInstance.Inst.TimeWaitEventStart(null, 0f, delegate ()
		{

			CharacModel = GameMain.Inst.GetModel("Models/Monster", mData.Model);
			CharacModel.transform.position = new Vector3(-35.68f, -4.06f, -26.12f);

			GameMain.Inst.toolToggle3DCamera(1);
			NGUITools.SetLayer(CharacModel.gameObject, 16);

		});

		this.gameObject.SetActive(true);
	}

	/// <summary>
	/// Replaces the board with one row per rank entry. Rows are numbered by list position (i+1),
	/// not by any field, so entry 0 is always labelled 1. An empty list leaves the grid empty.
	/// </summary>
	void BoardInitialize()
	{
		if (BoardObjs == null) BoardObjs = new List<Transform>();

		this.gameObject.SetActive(true);

		//---- 清除所有的
		for (int i = 0; i < BoardObjs.Count; i++)
		{
			// Destroy takes effect at the end of the frame, and Clear drops the references so the
			// destroyed rows are never touched again.
			Destroy(BoardObjs[i].gameObject);
		}

		BoardObjs.Clear();

		for (int i = 0; i < worldBossVo.rank.Count; i++)
		{
			GameObject board = NGUITools.AddChild(BoardGrid.gameObject, BoardInst);
			BoardObjs.Add(board.transform);
			board.transform.Find("Ranking").GetComponent<UILabel>().text = (i+1).ToString();
			board.transform.Find("Name").GetComponent<UILabel>().text = worldBossVo.rank[i].name;
			board.transform.Find("Dmg").GetComponent<UILabel>().text = worldBossVo.rank[i].damage.ToString();
			board.SetActive(true);
		}

		// Asks the UIGrid to lay out the newly added rows.
		BoardGrid.repositionNow = true;

	}


	//-- Battle
	public void ToWorldBattle()
	{
		// Ignored while a request is pending or before the boss model has spawned.
		if (!InLoad && CharacModel != null)
		{
			InLoad = true;
			DBControlManager.Inst.GetBossInfo(GameMain.saveData.Inherit_Code, new DBControlManager.OnRequestCallback(ToGetBattleInfoComplete), new DBControlManager.OnRequesErrortCallback(ToGetBattleInfoCompleteFault));
		}
	}

	/// <summary>
	/// Checks run in order against fresh server data. The first one that fails shows its message
	/// and stops; only when all pass is energy spent and the battle started.
	/// </summary>
	void ToGetBattleInfoComplete(string Value)
	{
		InLoad = false;
		WorldBossVo tVo = JsonUtility.FromJson<WorldBossVo>(Value);

		if (tVo.bossTime <= 0)
		{
			UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(50435), null);
		}
		else if (tVo.playerTime != 0)
		{
			UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(50436), null);
		}
		else if (tVo.playerDamage / tVo.bossBattleHpMax >= 100)
		{
			UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(50437), null);
		}
		else if (tVo.bossHp <= 0)
		{
			UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(50438), null);
		}
		else if (!GameMain.Inst.CheckTeamMember())
		{
			UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(50236), null);
		}
		else if (!CheckTeamAttribute(tVo.bossCondition))
		{
			UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(50439), null);
		}
		else if (GameMain.saveData.Energy < 2)
		{
			UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(50478), null);
		}
		else
		{
			// Spending from a full bar stamps the moment recovery should begin. For example, with
			// a limit of 10 and energy at 10, the time is recorded and energy drops to 8.
			if (GameMain.saveData.Energy == GameMain.saveData.EnergyLimitValue)
			{
				GameMain.saveData.EnergyLessPointTime = DateTime.Now.Ticks;
			}
			GameMain.saveData.Energy -= 2;
			// The freshly fetched tVo, not the displayed worldBossVo, becomes the battle data.
			GameMain.Inst.WorldBossData = tVo;
			GameMain.Inst.BattleType = EnumState.enumBattleType.WorldBoss;
			StartWorldBossBattle();
		}
	}

	/// <summary>
	/// Clearing InLoad here lets the battle button send a new request after an error.
	/// </summary>
	void ToGetBattleInfoCompleteFault(enumErrorCode value)
	{
		InLoad = false;
		UI000_Common.Inst.ShowConfirmDialog(DBControlManager.Inst.GeneralErrorString(value), null);
	}

	/// <summary>
	/// Condition 99 accepts any team. Otherwise every filled slot, skipping id 0, must match the
	/// boss attribute; a party with no filled slots passes here, and CheckTeamMember is checked
	/// before this.
	/// </summary>
	bool CheckTeamAttribute(int bossCondition)
	{
		if (bossCondition == 99)
		{
			return true;
		}

		List<uint> tParty = GameMain.Inst.Partys[(int)GameMain.saveData.NowPartyIndex];
		for (int i = 0; i < tParty.Count; i++)
		{
			if (tParty[i] == 0)
			{
				continue;
			}

			PlayerBaseUnit tUnit = GameMain.Inst.PlayerPack[tParty[i]];
			if (tUnit.MData.Attribute != bossCondition)
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Removes the model and rows before the start animation runs.
	/// </summary>
	public void StartWorldBossBattle()
	{
		ClearView();
		StartCoroutine(StartAnim());
	}

	/// <summary>
	/// Plays the battle sound, waits 0.05 s, then plays every intro tween forward. After 1.5 s it
	/// hides the page and hands control to GameMain.
	/// </summary>
	IEnumerator StartAnim()
	{
		SoundManager.Inst.PlayAudio("Sound/Audio/ToBattle");
		yield return new WaitForSeconds(0.05f);

		GameStartlObj.GetComponent<BoxCollider>().enabled = true;
		for (int i = 0; i < GameStartlObj.transform.childCount; i++)
		{
			GameStartlObj.transform.GetChild(i).GetComponent<UITweener>().PlayForward();
		}

		yield return new WaitForSeconds(1.5f);

		GameStartlObj.GetComponent<BoxCollider>().enabled = false;
		// No yield follows this point, so deactivating the page does not stop OnBossReady from
		// being called.
		this.gameObject.SetActive(false);
		GameMain.Inst.OnBossReady();
	}


	//-- Ads
	public void ViewADs()
	{

		print("開始確認影片可否撥放");
		UI000_Common.Inst.ShowTipLoading(true);
		ADManager.Inst.CheckRewardIsReady(new ADManager.OnAdRewardLoadComplete(RewardLoadComplete), new ADManager.OnAdRewardLoadFault(RewardLoadFault));
	}

	void RewardLoadComplete()
	{
		print("回傳影片下載 - 成功");
		ADManager.Inst.ShowRewardAD(new ADManager.OnAdRewardFinishCallBack(AdRewardPlayEnd));
	}

	void RewardLoadFault()
	{
		print("回傳影片下載 - 失敗");
		UI000_Common.Inst.ShowTipLoading(false);
		UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(50288), null);
	}

	void AdRewardPlayEnd()
	{

		print("完成影片 允許戰鬥");
		UI000_Common.Inst.ShowTipLoading(false);

		// Reports the completed watch to the server before fetching boss info again, so the
		// reopened page shows the server's updated state.
		DBControlManager.Inst.GetBossAdWatch(GameMain.saveData.Inherit_Code, new DBControlManager.OnRequestCallback(ADCheckComplete), new DBControlManager.OnRequesErrortCallback(ADCheckFault));
	}

	//-- 玩家確實看廣告了
	void ADCheckComplete(string value)
	{
		print("後端確認完畢 修正畫面");
		// Both callbacks are overloads named ADDataRestoreDataComplete, and each delegate type
		// picks the overload whose signature matches it.
		DBControlManager.Inst.GetBossInfo(GameMain.saveData.Inherit_Code, new DBControlManager.OnRequestCallback(ADDataRestoreDataComplete), new DBControlManager.OnRequesErrortCallback(ADDataRestoreDataComplete));
	}

	void ADCheckFault(enumErrorCode value)
	{
		UI000_Common.Inst.ShowConfirmDialog(DBControlManager.Inst.GeneralErrorString(value), null);
	}

	void ADDataRestoreDataComplete(string value)
	{
		print("完成影片新資料 修改畫面 ");
		// Rebuilds the whole page from the JSON the server returned.
		Open(value);
	}

	void ADDataRestoreDataComplete(enumErrorCode value)
	{
		UI000_Common.Inst.ShowConfirmDialog(DBControlManager.Inst.GeneralErrorString(value), null);
	}


	/// <summary>
	/// Hides this page, shows the mask, then after 0.5 s opens the exchange page and removes the
	/// mask. The ranking and reward-list pages follow the same pattern.
	/// </summary>
	public void ToExchangerPage()
	{
		ClearView();
		this.gameObject.SetActive(false);
		UI000_Common.Inst.OpenAlphaMask(0, null);
		CorutineInstance.Inst.TimeWaitEventStart(null, 0.5f, delegate ()
		{
			UI035_WorldBossExchange.Inst.Open();
			UI000_Common.Inst.CloseAlphaMask();
		});
	}

	/// <summary>
	/// The page is hidden only in the success callback, so after a fault it stays visible with the
	/// error dialog over it.
	/// </summary>
	public void ToWorldRankPage()
	{
		DBControlManager.Inst.GetWorldRankingResult(GameMain.saveData.Inherit_Code, new DBControlManager.OnRequestCallback(GetRankingDataComplete), new DBControlManager.OnRequesErrortCallback(GetRankingDataFault));
	}





	//-- RANKING
	void GetRankingDataComplete(string value)
	{
		ClearView();
		this.gameObject.SetActive(false);
		UI000_Common.Inst.OpenAlphaMask(0, null);
		CorutineInstance.Inst.TimeWaitEventStart(null, 0.5f, delegate ()
		{

			UI033_WorldBossRanking.Inst.Open(value);
			UI000_Common.Inst.CloseAlphaMask();
		});
	}

	public void GetRankingDataFault(enumErrorCode value)
	{
		UI000_Common.Inst.ShowConfirmDialog(DBControlManager.Inst.GeneralErrorString(value), null);
	}



	//-- 領取獎勵
	public void GetReward()
	{
		if (GameMain.Inst.CheckPlayerCatchFull())
		{
			UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(50442), DirectorToEatMain);
		}
		else
		{
			DBControlManager.Inst.SendWorldBossRewardGet(GameMain.saveData.Inherit_Code, new DBControlManager.OnRequestCallback(GetRewardComplete), new DBControlManager.OnRequesErrortCallback(GetRewardFault));
		}
	}

	//-- 額滿了 直接退到吃怪
	void DirectorToEatMain()
	{
		ClearView();
		this.gameObject.SetActive(false);

		SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
		GameMain.Inst.ShowUI(UIMember.UI012_EatMain);
	}

	/// <summary>
	/// The third EventDelegate.Add argument makes GetRewardFinished a one-shot listener on the
	/// tween, which then refetches boss info. The rewards themselves are applied locally from the
	/// worldBossVo loaded by the last Open.
	/// </summary>
	void GetRewardComplete(string value)
	{
		RewardObj.gameObject.SetActive(true);
		TweenPosition MyTP = RewardObj.GetComponent<TweenPosition>();
		MyTP.enabled = true;
		MyTP.PlayForward();
		EventDelegate.Add(MyTP.onFinished, GetRewardFinished, true);

		//---- 獲勝的部分
		if (worldBossVo.playerRankRecord >= 1 && worldBossVo.playerRankRecord <= 1000)
		{
			//---- 獲得勝利象獎勵
			//-- 給獎勵
			GameMain.saveData.SoulStone += UI034_WorldBossBonusList.Inst.GetBonusData(worldBossVo.playerRankRecord).StoneBonus;

			// i holds the SoulBonus count and ind counts up to it. For example, SoulBonus 3 makes
			// three CreateCatchPlayer calls for playerBossRecord, while an unknown monster id
			// prints a message on each pass instead.
			for (int i = UI034_WorldBossBonusList.Inst.GetBonusData(worldBossVo.playerRankRecord).SoulBonus, ind = 0; ind < i; ind++)
			{
				MonsterData tData = DataTableManager.GetMonsterData((uint)worldBossVo.playerBossRecord);
				if (tData != null && tData.ID != 0)
				{
					PlayerBaseUnit.CreateCatchPlayer((uint)worldBossVo.playerBossRecord);
				}
				else
				{
					print("後端來的 有錯 : " + worldBossVo.playerBossRecord);
				}
			}
		}

		// The dialog appears at once, while the panel tween may still be playing.
		UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(50418), null);

	}

	void GetRewardFault(enumErrorCode value)
	{
		UI000_Common.Inst.ShowConfirmDialog(DBControlManager.Inst.GeneralErrorString(value), null);
	}

	/// <summary>
	/// Called once, when the forward tween on the reward panel finishes.
	/// </summary>
	void GetRewardFinished()
	{
		//-- 再次向後端抓取資料
		DBControlManager.Inst.GetBossInfo(GameMain.saveData.Inherit_Code, new DBControlManager.OnRequestCallback(GetBossInfoComplete), new DBControlManager.OnRequesErrortCallback(GetBossInfoFault));
	}

	/// <summary>
	/// Reopens the page inside the mask callback, using the server JSON just received.
	/// </summary>
	public void GetBossInfoComplete(string value)
	{
		//重新開
		UI000_Common.Inst.OpenAlphaMask(0.3f, 0, delegate () {
			Inst.Open(value);
		});
	}

	void GetBossInfoFault(enumErrorCode value)
	{
		UI000_Common.Inst.ShowConfirmDialog(DBControlManager.Inst.GeneralErrorString(value), null);
	}

	//-- 獎勵頁面
	public void ToRewardPage()
	{
		ClearView();
		this.gameObject.SetActive(false);
		UI000_Common.Inst.OpenAlphaMask(0, null);
		CorutineInstance.Inst.TimeWaitEventStart(null, 0.5f, delegate ()
		{
			UI034_WorldBossBonusList.Inst.Open();
			UI000_Common.Inst.CloseAlphaMask();
		});
	}
	


	/// <summary>
	/// The model is removed with DestroyImmediate so it is gone before Open spawns a new one. Board
	/// rows use deferred Destroy. The null check covers calls made before BoardInitialize has
	/// created the list.
	/// </summary>
	void ClearView()
	{
		if (CharacModel != null)
		{
			CharacModel.SetActive(false);
			DestroyImmediate(CharacModel);
		}


		//---- 清除所有的
		if (BoardObjs != null)
		{
			for (int i = 0; i < BoardObjs.Count; i++)
			{
				Destroy(BoardObjs[i].gameObject);
			}
			BoardObjs.Clear();
		}

	}

	/// <summary>
	/// Chain: the mask runs, then CloseFinish shows the loading tip and waits 0.5 s, then
	/// OpenLocalCamp switches the area to the town map and shows the camp screen.
	/// </summary>
	public void Back()
	{
		ClearView();
		this.gameObject.SetActive(false);
		SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
		UI000_Common.Inst.OpenAlphaMask(0.3f, 0, CloseFinish);
	}
	void CloseFinish()
	{
		UI000_Common.Inst.ShowTipLoading(true);
		CorutineInstance.Inst.TimeWaitEventStart(null, 0.5f, OpenLocalCamp);
	}
	void OpenLocalCamp()
	{
		GameMain.Inst.LocalAreaID = GameMain.Inst.TOWN_MAP_ID;
		GameMain.Inst.ShowUI(UIMember.UI014_LocalCamp);
	}

	#region=== 問號說明
	/// <summary>
	/// Fills the labels by child index with strings 50506 to 50509. tstring keeps its last value,
	/// so any child past the fourth repeats 50509; with five children, the fifth shows the fourth's
	/// text.
	/// </summary>
	public void OpenQuestion()
	{
		QuesPanelObj.gameObject.SetActive(true);
		QuesPanelObj.GetComponent<TweenScale>().ResetToBeginning();
		QuesPanelObj.GetComponent<TweenScale>().PlayForward();
		Transform tLabels = QuesPanelObj.transform.Find("Labels");
		string tstring = string.Empty;
		for (int i = 0; i < tLabels.childCount; i++)
		{
			if (i == 0)
			{
				tstring = DataTableManager.GetTableString(50506);
			}
			else if (i == 1)
			{
				tstring = DataTableManager.GetTableString(50507);
			}
			else if (i == 2)
			{
				tstring = DataTableManager.GetTableString(50508);
			}
			else if (i == 3)
			{
				tstring = DataTableManager.GetTableString(50509);
			}
		

			tLabels.GetChild(i).GetComponent<UILabel>().text = tstring;

		}
	}

	public void CloseQuestion()
	{
		QuesPanelObj.gameObject.SetActive(false);
	}
	#endregion



	/// <summary>
	/// Energy and recovery text refresh on every fixed step. The countdowns advance only when Timer
	/// exceeds OneSec, and the tick step itself adds no time, so each countdown step spans slightly
	/// more than one second.
	/// </summary>
	void FixedUpdate()
	{
		//----兩個更新

		MoveLabel.text = GameMain.saveData.Energy.ToString();
		EnergyRcTimeLabel.text = GameMain.Inst.funcGetRecoverEnergyTimerString();

		if (Timer > OneSec)
		{
			Timer = 0;

			// bossTime keeps falling below zero and switches to the post-fight label. For example,
			// 1 becomes 0 and shows 00:00:00, then the next tick takes the else branch, makes it
			// -1 and shows 00:59:59.
			if (worldBossVo.bossTime > 0)
			{
				BossTimeLeftText.text = DataTableManager.GetTableString(50380);
				worldBossVo.bossTime--;
				TimeSpan dtime = new TimeSpan(worldBossVo.bossTime * TimeSpan.TicksPerSecond);
				BossTimeLeftLabel.text = dtime.Hours.ToString("00") + ":" + dtime.Minutes.ToString("00") + ":" + dtime.Seconds.ToString("00");
			}
			else
			{
				BossTimeLeftText.text = DataTableManager.GetTableString(50449);
				worldBossVo.bossTime--;
				TimeSpan dtime = new TimeSpan(TimeSpan.TicksPerHour + worldBossVo.bossTime * TimeSpan.TicksPerSecond);
				BossTimeLeftLabel.text = dtime.Hours.ToString("00") + ":" + dtime.Minutes.ToString("00") + ":" + dtime.Seconds.ToString("00");
			}

			// playerTime stops at 0, and the label stays visible at 00:00 until the next Open
			// hides it.
			if (worldBossVo.playerTime > 0)
			{
				worldBossVo.playerTime--;
				TimeSpan ttime = new TimeSpan(worldBossVo.playerTime * TimeSpan.TicksPerSecond);
				BossNextTimeLabel.text = ttime.Hours.ToString("00") + ":" + ttime.Minutes.ToString("00");
			}
		}
		else
		{

			Timer += Time.deltaTime;
		}
	}
}
