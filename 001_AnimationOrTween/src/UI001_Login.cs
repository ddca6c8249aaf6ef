/*
 * Runs the login screen. On start it loads every data table from encrypted JSON resources; a tap
 * then either builds a fresh guest save or, when a player name already exists, goes straight to
 * the lobby. GuestLogin fills GameMain.saveData and the manager packs with starting values, saves,
 * and fades into WaitForStart, which enters the lobby and destroys this UI. A second path restores
 * a backed-up save: OpenInhiritPanel shows the input page, SendInherit checks the name and
 * password and asks DBControlManager for the data, InheritComplete and OpenInheritConfirmPage show
 * a preview, and InheritSaveAndResetGame replaces the save. TempName, TempPwd and TempInheritData
 * carry state between these steps.
 */
using System;
using System.IO;
using System.Text;
using UnityEngine;

/// <summary>
/// UI001_Login
/// </summary>
public class UI001_Login : MonoBehaviour
{
	/// <summary>
	/// static instance
	/// </summary>
	public static UI001_Login Inst;

	/// <summary>
	/// ClickToStartColli
	/// </summary>
	[HideInInspector]
	public BoxCollider ClickToStartColli;

	/// <summary>
	/// VersionLabel
	/// </summary>
	[HideInInspector]
	public UILabel VersionLabel;

	/// <summary>
	/// Raw text from InheritComplete, replaced by its CharacterTransfer result in
	/// OpenInheritConfirmPage; InheritSaveAndResetGame parses whatever is stored here, so the
	/// confirm page must have run first.
	/// </summary>
	private string TempInheritData;

	/// <summary>
	/// 讀取歸襲資料要用到的字串
	/// </summary>
	string TempName = string.Empty;
	string TempPwd = string.Empty;

	/// <summary>
	/// Input page and confirm page of the inherit panel, looked up once in Awake and switched on
	/// and off by the inherit methods.
	/// </summary>
	private Transform _InheritHomePage;
	private Transform _InheritOkPage;

	/// <summary>
	/// Awake
	/// </summary>
	void Awake()
	{
		// Assigned in Awake, so the singleton is set before any Start or button handler reads it.
		Inst = this;
		// transform.Find returns null when a child path is missing, and GetComponent on that null
		// throws, so these paths must match the prefab hierarchy.
		VersionLabel = transform.Find("Version").GetComponent<UILabel>();
		ClickToStartColli = transform.Find("ClickToStart/Text (1)").GetComponent<BoxCollider>();
		_InheritHomePage = transform.Find("InheritPanel/InheritHomePage");
		_InheritOkPage = transform.Find("InheritPanel/InheritConformPage");
		System.GC.Collect();
	}

	/// <summary>
	/// Start
	/// </summary>
	void Start()
	{
		// Runs in Start rather than Awake, so GameMain.Inst is already set up when this screen
		// appears.
		GameMain.Inst.gameState = GameState.Login;

		VersionLabel.text = "Ver " + Application.version;
		GameMain.Inst.toolToggle3DCamera(16);

		// Fills the data tables that GetTableString reads later, for example when the inherit
		// panel sets its labels.
		LoadTableFromResources();
	}

	public void ClickToStart()
	{
		// An empty PlayerName means no save exists yet, so a new guest save is built; otherwise
		// the stored save is used as is.
		if (string.IsNullOrEmpty(GameMain.saveData.PlayerName))
		{
			UI000_Common.Inst.ShowTipLoading(true);
			GuestLogin();
		}
		else
		{
			UI000_Common.Inst.ShowTipLoading(true);
			WaitForStart();
		}
	}

	public void RunLoadingBar(float DataCount, float Now, string msg = "下載更新檔")
	{
	}

	/// <summary>
	/// 檢查完成
	/// </summary>
	public void WaitForStart()
	{
		// Enters the lobby first, then destroys this login UI; both guest login (through the fade
		// callback) and an existing save come here.
		GameMain.Inst.EnterLobby();
		GameMain.Inst.DestroyUI(UIMember.UI001_Login);
	}

	/// <summary>
	/// Load Table From Resource Folder
	/// </summary>
	void LoadTableFromResources()
	{
		//oh~ 我是指 就不用再檢查要load哪個csv,照著EnumDataTables的順序load即可, 像labels.csv排第一, 在DataSort那邊有用到DataTableManager.GetStr()的呼叫,那時就會讀取Label Table,如果Label Table有排在EnumDataTable的後面, 呼叫時是找不到的

		//csv檔已改為json格式, 因為csv每次修改localize檔, unity就會重新編譯一次, 嚴重影響程式員開發, 改json格式 只要修改後存取檔案就會複製過去unity, 但是添加檔案就要airway重新編譯,再上傳到client

		foreach (EnumDataTables datatablename in Enum.GetValues(typeof(EnumDataTables)))
		{
			// The enum is walked in declaration order, and each value maps to an EnumClassValue
			// whose FileName names a TextAsset under Resources/json.
			EnumClassValue value = CommonFunction.RetrieveEnum<EnumClassValue>(datatablename);

			UnityEngine.TextAsset tbTable = Resources.Load("json/" + value.FileName, typeof(TextAsset)) as TextAsset;
			// A table whose asset is missing is skipped entirely; no load call is made for it.
			if (tbTable != null)
			{
				string TableText = string.Empty;
				byte[] bJSON = null;
				using (MemoryStream strInput = new MemoryStream(tbTable.bytes))
				{
					// A MemoryStream built from a byte array is readable and writable, so this
					// passes; were it to fail, TableText would stay empty and that empty string
					// would still be loaded.
					if (strInput.CanRead && strInput.CanWrite)
					{
						// The asset bytes are AES-encrypted; the decrypted bytes are read as UTF-8
						// JSON text.
						bJSON = TelnoVio.AesTools.DecodeByAES(strInput);
						TableText = Encoding.UTF8.GetString(bJSON);
					}
				}
				DataTableManager.Instance.LoadIntoTable(datatablename, TableText);
			}
		}
		LoadCompelete();
	}

	public void LoadCompelete()
	{
		
	}

	public void GuestLogin()
	{
		//遊戲開始的初始化數值都在這邊
		var _RefreshTime = DateTime.Now;
		//資料時間
		var dateTimeNow = _RefreshTime.Ticks;
		
		// Fixed starting account values for a guest; Version records the build that wrote the
		// save.
		GameMain.saveData.PlayerName = "Snowfarer";	//貼心
		GameMain.saveData.Account = "100000001";
		GameMain.saveData.Password = "123456";
		GameMain.saveData.Version = Application.version; //目前版本 未來如有更版必須強制玩家 重刷檔案

		// Clearing every pack first means nothing from an earlier session mixes into the new save.
		GameMain.Inst.ItemPack.Clear();
		GameMain.Inst.PlayerPack.Clear();
		GameMain.Inst.CatchPack.Clear();
		GameMain.Inst.NaturePack.Clear();
		GameMain.Inst.Partys.Clear();
		
		// Seven starting nature abilities, each created from a table ID and then added.
		NatureAbilityManager.Inst.AddItem(NatureAbilityManager.Inst.CreateItem(80042));	//星星兵法1
		NatureAbilityManager.Inst.AddItem(NatureAbilityManager.Inst.CreateItem(80045));	//星星兵法2
		NatureAbilityManager.Inst.AddItem(NatureAbilityManager.Inst.CreateItem(80005));	//攻擊力提昇
		NatureAbilityManager.Inst.AddItem(NatureAbilityManager.Inst.CreateItem(80037));	//速度UP!!!
		NatureAbilityManager.Inst.AddItem(NatureAbilityManager.Inst.CreateItem(80071));	//輕鬆掉寶!
		NatureAbilityManager.Inst.AddItem(NatureAbilityManager.Inst.CreateItem(80011));	//整體恢復
		NatureAbilityManager.Inst.AddItem(NatureAbilityManager.Inst.CreateItem(80085));	//可愛的後援

		//隊伍
		GameMain.Inst.Partys=new System.Collections.Generic.List<System.Collections.Generic.List<uint>> ();
		// Builds three parties of five empty slots each (ID 0); slot list 0 is then replaced
		// below.
		for (int i = 0; i < 3; i++)
		{
			var list= new System.Collections.Generic.List<uint> (new uint[5]);
			GameMain.Inst.Partys.Add(list);
		}
		//玩家預設寶可夢
		System.Collections.Generic.List<uint> party_1 = new System.Collections.Generic.List<uint>();
		party_1.Add(PlayerBaseUnit.CreatePlayer(10002).ID);//蘿蔔
		party_1.Add(PlayerBaseUnit.CreatePlayer(10003).ID);//茄子
		party_1.Add(PlayerBaseUnit.CreatePlayer(10005).ID);//米
		party_1.Add(PlayerBaseUnit.CreatePlayer(10004).ID);//豆子
		// Party 0 becomes a four-entry list of the created units' IDs, so it is shorter than the
		// five-slot parties 1 and 2.
		GameMain.Inst.Partys[0] = party_1;

		// Four more units are created through the catch path; none of them is placed in a party.
		PlayerBaseUnit.CreateCatchPlayer(10046);//玉米
		PlayerBaseUnit.CreateCatchPlayer(10042);//魚
		PlayerBaseUnit.CreateCatchPlayer(10022);//肉
		PlayerBaseUnit.CreateCatchPlayer(10100);//菜頭

		//玩家預設道具
		for (int i = 0; i < 5; i++)
		{
			// Five of item 50022, then ten each of four ball items, gives 45 starting items in
			// all.
			ItemUnit item = ItemManager.Inst.CreateItem(50022);
			ItemManager.Inst.AddItem(item);
		}
		for (int i = 0; i < 10; i++)
		{
			ItemUnit item = ItemManager.Inst.CreateItem(50012); //引誘球
			ItemManager.Inst.AddItem(item);
			
			ItemUnit item2 = ItemManager.Inst.CreateItem(50017);    //高級球
			ItemManager.Inst.AddItem(item2);
			
			ItemUnit item3 = ItemManager.Inst.CreateItem(50029);    //深黑球	
			ItemManager.Inst.AddItem(item3);
			
			ItemUnit item4 = ItemManager.Inst.CreateItem(50028);    //TopBall	
			ItemManager.Inst.AddItem(item4);
		}

		//啟始數值
		
		GameMain.saveData.Level = 1;
		GameMain.saveData.LevelPercent = 0.0F;
		GameMain.saveData.Coin = 5000;
		GameMain.saveData.Gold = 30;
		GameMain.saveData.Hp = 10;
		GameMain.saveData.Energy = 20;
		// The store refresh time is stored as DateTime ticks of the last refresh point before now,
		// as worked out by GameMain.
		GameMain.saveData.StoreLastRefreshTime = GameMain.Inst.FindCurrentPreRefreshStoreDateTime(DateTime.Now).Ticks;//商店刷新 使用.Ticks轉換

		//史萊姆寶箱
		GameMain.saveData.SlimeTreasureFinishTime=dateTimeNow+GameMain.TreasureWaitTime[0];
		GameMain.saveData.SlimeTreasureStartTime=dateTimeNow;
		GameMain.saveData.SlimeTreasureBrokeTime=new System.Collections.Generic.List<long>();
		// The (long) cast truncates, so a wait of 4001 ticks gives a 25% break of 1000, not
		// 1000.25.
		GameMain.saveData.SlimeTreasureBrokeTime.Add(dateTimeNow+(long)(GameMain.TreasureWaitTime[0]*0.25));
		GameMain.saveData.SlimeTreasureBrokeTime.Add(dateTimeNow+(long)(GameMain.TreasureWaitTime[0]*0.5));
		GameMain.saveData.SlimeTreasureBrokeTime.Add(dateTimeNow+(long)(GameMain.TreasureWaitTime[0]*0.75));
		GameMain.saveData.SlimeTreasureRare=0;
		GameMain.saveData.SlimeType = 0;
		GameMain.saveData.NewestStageID = 60001;//初始關卡ID

		//玩家天賦
		GameMain.saveData.TalentLevel=new System.Collections.Generic.List<byte>();
		// Nine talent entries, all starting at level 0.
		GameMain.saveData.TalentLevel.Add(0);
		GameMain.saveData.TalentLevel.Add(0);
		GameMain.saveData.TalentLevel.Add(0);
		GameMain.saveData.TalentLevel.Add(0);
		GameMain.saveData.TalentLevel.Add(0);
		GameMain.saveData.TalentLevel.Add(0);
		GameMain.saveData.TalentLevel.Add(0);
		GameMain.saveData.TalentLevel.Add(0);
		GameMain.saveData.TalentLevel.Add(0);
		
		// Urgent-mission lists start empty rather than null, so later code can add to them.
		GameMain.saveData.UrgentOpenSort=new System.Collections.Generic.List<ushort>();
		GameMain.saveData.UrgentMissionPlayRound=new System.Collections.Generic.List<int>();
		GameMain.saveData.UrgentMissionCanPlay=new System.Collections.Generic.List<bool>();
		GameMain.saveData.UrgentStartTime=new System.Collections.Generic.List<long>();

		// Both energy times start at now, so no offline energy is counted at the first launch.
		GameMain.saveData.EnergyRecoverFullTime=dateTimeNow;
		GameMain.saveData.EnergyOffLineTime=dateTimeNow;

		//--------圖像高規模式--------
		GameMain.saveData.IsOpenPerformance = false;

		//--------世界盃輪盤--------
		GameMain.saveData.WBExchangIndex = -1;

		//--------戰鬥動畫跳數--------
		GameMain.saveData.BattleFrameRate = 2f;
		
		//系統語言取得 2=英文 0=中文

		if (Application.systemLanguage == SystemLanguage.Chinese || Application.systemLanguage == SystemLanguage.ChineseSimplified || Application.systemLanguage == SystemLanguage.ChineseTraditional)
		{
			// Any Chinese variant (generic, Simplified or Traditional) maps to 0; every other
			// system language maps to 2, and GameSetting is told right away.
			GameMain.saveData.Laguage=0; //其他中文語系
			GameSetting.SetLanguageSetting (GameMain.saveData.Laguage);
		}
		else
		{
			GameMain.saveData.Laguage=2; //安卓非中文語系都設為 英文系統!
			GameSetting.SetLanguageSetting (GameMain.saveData.Laguage);
		}

		GameMain.saveData.SearchAreaData = new System.Collections.Generic.List<SearchingData>();
		// Eight search areas, each with five monster slots set to 0 and empty event lists.
		for (int i = 0; i < 8; i++)
		{
            SearchingData datas = new SearchingData();
			datas.SearchAreaMonsterID.Add(0);
			datas.SearchAreaMonsterID.Add(0);
			datas.SearchAreaMonsterID.Add(0);
			datas.SearchAreaMonsterID.Add(0);
			datas.SearchAreaMonsterID.Add(0);
			datas.EventList=new System.Collections.Generic.List<int>();
			datas.EventContent=new System.Collections.Generic.List<uint>();
			datas.ViewADCounter=0;
			GameMain.saveData.SearchAreaData.Add(datas);
		}

		// Saves before the fade, so the new profile is stored before WaitForStart changes scene
		// state.
		GameMain.Inst.Save();
		// WaitForStart is passed as the callback, so the lobby is entered through the fade rather
		// than right away.
		UI000_Common.Inst.OpenAlphaMask(0, WaitForStart);
	}

	/// <summary>
	/// 繼承開起 後使用者輸入 歸襲帳號密碼 後 與Server互動
	/// </summary>
	public void OpenInhiritPanel()
	{
		// The labels are refilled and the inputs cleared on every open, so a reopened panel never
		// shows old input.
		_InheritHomePage.gameObject.SetActive(true);
		// 標題
		_InheritHomePage.transform.Find("Title").GetComponent<UILabel>().text = DataTableManager.GetTableString(50339);
		// 設定 項目1 帳號輸入要求
		_InheritHomePage.transform.Find("InputLabel").GetComponent<UILabel>().text = DataTableManager.GetTableString(50342);
		// 設定 項目2 密碼輸入要求
		_InheritHomePage.transform.Find("PwdLabel").GetComponent<UILabel>().text = DataTableManager.GetTableString(50343);
		// 設定 項目 密碼輸入警訊
		_InheritHomePage.transform.Find("PwdAlert").GetComponent<UILabel>().text = DataTableManager.GetTableString(50354);
		// 設定 項目1 帳號輸入
		_InheritHomePage.transform.Find("InputName").GetComponent<UILabel>().text = string.Empty;
		// An empty defaultText keeps any placeholder text out of the label that SendInherit reads
		// back.
		_InheritHomePage.transform.Find("InputName").GetComponent<UIInput>().defaultText = string.Empty;
		// 設定 項目2 密碼輸入
		_InheritHomePage.transform.Find("InputPwd").GetComponent<UILabel>().text = string.Empty;
		_InheritHomePage.transform.Find("InputPwd").GetComponent<UIInput>().defaultText = string.Empty;
		// 設定 Ok 按鈕 文字
		_InheritHomePage.transform.Find("OKBtn/Label").GetComponent<UILabel>().text = DataTableManager.GetTableString(50344);

		// Set to half scale, then rewound and played forward, so the pop-in animation replays on
		// every open.
		TweenScale TweenScaleInherit = _InheritHomePage.GetComponent<TweenScale>();
		TweenScaleInherit.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
		TweenScaleInherit.enabled = true;
		TweenScaleInherit.ResetToBeginning();
		TweenScaleInherit.PlayForward();
	}

	public void SendInherit()
	{
		// The name is read from the input's UILabel text, the same label cleared when the panel
		// opens.
		string OKName = _InheritHomePage.transform.Find("InputName").GetComponent<UILabel>().text;
		if (OKName != null)
		{
			// A space or semicolon is rejected before the length check.
			if (OKName.Contains(" ") || OKName.Contains(";"))
			{
				UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(50362), null);
				return;
			}
			else if (OKName.Length < 6)
			{
				// Together with the next branch this demands exactly six characters; both cases
				// show the same message.
				UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(50363), null);
				return;
			}
			else if (OKName.Length > 6)
			{
				UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(50363), null);
				return;
			}

			// The name is upper-cased both in the label and in TempName, so "ab12cd" is sent as
			// "AB12CD".
			_InheritHomePage.transform.Find("InputName").GetComponent<UILabel>().text = OKName.ToUpper();
			TempName = OKName.ToUpper();
		}
		else
		{
			UI000_Common.Inst.ShowConfirmDialog("名稱輸入框的內容有錯", null);
			return;
		}

		string OKPwd = _InheritHomePage.transform.Find("InputPwd").GetComponent<UILabel>().text;
		if (OKPwd != null)
		{
			// Together with the next branch the password must be exactly four characters long.
			if (OKPwd.Length < 4)
			{
				UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(50361), null);
				return;
			}
			else if (OKPwd.Length > 4)
			{
				UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(50361), null);
				return;
			}
			
			TempPwd = OKPwd;
		}
		else
		{
			UI000_Common.Inst.ShowConfirmDialog("名稱輸入框的內容有錯", null);
			return;
		}

		// TempName and TempPwd are fields, so these checks run on the values just set above.
		if (TempName == string.Empty)
		{
			UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(50359), null);
		}
		else if (TempPwd == string.Empty)
		{
			UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(50360), null);
		}
		else if (TempPwd.Length < 4)
		{
			UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(50361), null);
		}
		else
		{
			// The request is asynchronous; the result comes back through InheritComplete on
			// success or InheritFault with an error code.
			DBControlManager.Inst.GetInheritData( TempName, TempPwd, InheritComplete, InheritFault);
		}
	}

	public void OpenInheritConfirmPage()
	{
		// The input page is hidden and the confirm page shown before the preview fields are
		// filled.
		_InheritHomePage.gameObject.SetActive(false);
		_InheritOkPage.gameObject.SetActive(true);
		// TempInheritData is overwritten with the transformed text, and InheritSaveAndResetGame
		// later parses this same string.
		TempInheritData = GameMain.Inst.CharacterTransfer(TempInheritData);
		//Unity無法解讀AES加密，因此存檔時才編碼，解碼時已經有Server解完提供 固使用此行做單次解析
		PlayerSaveData ServerSaveData_Json = JsonUtility.FromJson(TempInheritData, GameMain.saveData.GetType()) as PlayerSaveData;

		// 標題
		_InheritOkPage.transform.Find("Title").GetComponent<UILabel>().text = DataTableManager.GetTableString(50339);
		// 項目 備份帳號
		_InheritOkPage.transform.Find("InheritTitle1").GetComponent<UILabel>().text = DataTableManager.GetTableString(50342)+":";
		// 項目 等級
		_InheritOkPage.transform.Find("InheritTitle2").GetComponent<UILabel>().text = DataTableManager.GetTableString(50356)+":";
		// 項目 原帳號
		_InheritOkPage.transform.Find("InheritTitle3").GetComponent<UILabel>().text = DataTableManager.GetTableString(50021)+":";
		// 項目 原帳號
		_InheritOkPage.transform.Find("InheritTitle4").GetComponent<UILabel>().text = DataTableManager.GetTableString(6644)+":";
		// 項目 原帳號
		_InheritOkPage.transform.Find("InheritTitle5").GetComponent<UILabel>().text = DataTableManager.GetTableString(6645) + ":";
		// 項目 備份日期
		_InheritOkPage.transform.Find("InheritTitle6").GetComponent<UILabel>().text = DataTableManager.GetTableString(50357) + ":";
		//設備份帳號
		_InheritOkPage.transform.Find("InheritContectLabel1").GetComponent<UILabel>().text = TempName;
		//設內容項目
		_InheritOkPage.transform.Find("InheritContectLabel2").GetComponent<UILabel>().text = ServerSaveData_Json.Inherit_Name;
		// The preview only reads the parsed copy; GameMain.saveData is untouched until the player
		// confirms.
		_InheritOkPage.transform.Find("InheritContectLabel3").GetComponent<UILabel>().text = ServerSaveData_Json.Level.ToString();
		_InheritOkPage.transform.Find("InheritContectLabel4").GetComponent<UILabel>().text = ServerSaveData_Json.Coin.ToString();
		_InheritOkPage.transform.Find("InheritContectLabel5").GetComponent<UILabel>().text = ServerSaveData_Json.Gold.ToString();
		// Inherit_Time is read as DateTime ticks; the date is shown as year/month/day with no zero
		// padding, so month 3 shows as "3".
		DateTime savedate=new DateTime(ServerSaveData_Json.Inherit_Time);
		_InheritOkPage.transform.Find("InheritContectLabel6").GetComponent<UILabel>().text = savedate.Year+"/"+savedate.Month+"/"+savedate.Day;
		// 設定 項目 最終警訊
		_InheritOkPage.transform.Find("InhertiAlertLabel").GetComponent<UILabel>().text = DataTableManager.GetTableString(50354);
		// 設定 Ok 按鈕 文字
		_InheritOkPage.transform.Find("OKBtn/Label").GetComponent<UILabel>().text = DataTableManager.GetTableString(50339);

		// Replays the same half-scale pop-in as OpenInhiritPanel.
		TweenScale TweenScaleInherit = _InheritHomePage.GetComponent<TweenScale>();
		TweenScaleInherit.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
		TweenScaleInherit.enabled = true;
		TweenScaleInherit.ResetToBeginning();
		TweenScaleInherit.PlayForward();
	}

	public void InheritComplete(string value)
	{
		// The raw server string is stored before the confirm page transforms and parses it.
		_InheritHomePage.gameObject.SetActive(false);
		TempInheritData = value;
		OpenInheritConfirmPage();
	}

	public void InheritFault(enumErrorCode value)
	{
		// The error code is turned into a message by DBControlManager and shown in a confirm
		// dialog.
		UI000_Common.Inst.ShowConfirmDialog(DBControlManager.Inst.GeneralErrorString(value), null);
	}

	public void CloseInheritHomePage()
	{
		_InheritHomePage.gameObject.SetActive(false);
	}

	public void CloseInheritOkPage()
	{
		_InheritOkPage.gameObject.SetActive(false);
		// Clearing the stored name and password before reopening means the next SendInherit starts
		// over.
		TempName = string.Empty;
		TempPwd = string.Empty;
		OpenInhiritPanel();
	}

	public void InheritSaveAndResetGame()
	{
		// The runtime type of the current save is used for parsing, so GameMain.saveData must not
		// be null here; the "as" cast gives null if the result is not a PlayerSaveData.
		GameMain.saveData = JsonUtility.FromJson(TempInheritData, GameMain.saveData.GetType()) as PlayerSaveData;
		// Items are reloaded from the new save before the game is reset.
		GameMain.Inst.LoadItem();
		GameMain.Inst.ResetGame();
	}
}
