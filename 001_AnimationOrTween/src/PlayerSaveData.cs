/*
 * Keeps the player's persistent state as plain fields: currencies, level and energy, owned items
 * and monsters, party and map records, long-valued timers and tutorial flags. Most collections
 * start as empty arrays or lists, so a fresh object can be iterated at once. A few properties
 * clamp their private backing fields, and GetNewUid hands out rising IDs from UdidGerarator.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnityEngine;

/// <summary>
/// Sequential layout keeps the fields in declaration order when the object is marshalled.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
public class PlayerSaveData
{
	public string PlayerName = string.Empty;
	
	[SerializeField]
	private int coin;
	
	[SerializeField]
	private int gold;
	
	[SerializeField]
	private int level = 1;
	
	[SerializeField]
	private float levelpercent;

	[SerializeField]
	private uint exp;
	
	[SerializeField]
	private int hp;
		
	
	/// <summary>
	/// Both counters raise the cap computed by EnergyLimitValue.
	/// </summary>
	public int PeckLimitUpCount_Energy = 0;
	public int IAPEnergyLimitUp = 0;

	[SerializeField]
	private int energylimitvalue;
		
	[SerializeField]
	private int energy;

	[SerializeField]
	private byte eatMonElement;

	public byte SlimeType;

	public string Account = string.Empty;
	
	public string Password = string.Empty;

	public string Version = string.Empty;

	public int BundleVerson = 0;

	public float BattleFrameRate = 1.0f ;

    /// <summary>
    /// Counter behind GetNewUid; it is incremented before use, so from the default of 1 the first
    /// ID handed out is 2.
    /// </summary>
    public uint UdidGerarator = 1 ;


	//所持アイテム
	public ItemAbility[] ItemAB = new ItemAbility[0];

	//所持モンスター
	public PlayerAbility[] PlayerAB = new PlayerAbility[0] ;

	//捕獲モンスター
	public PlayerAbility[] CatchPlayerAB = new PlayerAbility[0] ;

	public NatureAbilityAB[] PlayerNatureAB = new NatureAbilityAB[0] ;

	//パーティーリスト
	public uint[] Partys = new uint[0];

	public bool MusicState = true;
	
	public bool AudioState = true;

	// ローカルキャンプ.
	public uint LocalCampTileID ;

	/// <summary>
	/// These lists start allocated, so Add or Contains work on a new object without null checks.
	/// </summary>
	public List<uint> TreasureTakeRecord = new List<uint>();
	
	public List<uint> ChanceTakeRecord = new List<uint>();

	public List<ushort> MissionActionRecord = new List<ushort>();
	public List<ushort> MissionCompleteRecord = new List<ushort>();
	public List<ushort> MissionCourseRecord = new List<ushort>();

	// 地図机ルート.
	public List<ushort> MapMarkSrageID = new List<ushort>(); // ローカル
	public List<uint>   MapMarkTileID = new List<uint>(); // ローカル
	public List<string> MapMarkDescript = new List<string>() ; // ローカル
	// ジェネラルのない地図机用スロット拡張度.
	public byte MapMarkExpandAmount;

	// 取引所.
	public List<ushort> SecretStoreCommodityRecord = new List<ushort> () ;
	public List<bool> SecretStoreBuyRecord = new List<bool> () ;
	public long SecretStoreEndTime ;

	// 緊急.
	public List<ushort> UrgentOpenSort = new List<ushort>() ;
	public List<int>  UrgentMissionPlayRound = new List<int>() ;
	public List<bool> UrgentMissionCanPlay = new List<bool>() ;
	public List<long> UrgentStartTime = new List<long>();

	// ジェネラルレベルステージ. 
	public List<uint> GeneralLevelWinID = new List<uint>();
	// クールダウン、前回設定したクールダウン時間.
	public List<long> GeneralLevelColdDownTime = new List<long>();

	// PickUpコミュニティストア.
	public List<bool> StoreCommodityRecord = new List<bool> () ;
	public List<bool> StoreBuyRecord = new List<bool> () ;
	public long StoreLastRefreshTime = 0 ;

	public uint UseItemID ;
	public long UseItemEndTime ;
	public bool UseAdBuff ;
	public long UseAdBuffEndTime ;

	public byte Laguage ;

	public byte AdMoveCount ;
	public byte AdBattleCount ;

	public long EnergyOffLineTime ;
	public long EnergyRecoverFullTime ;
	public long EnergyLessPointTime ;

	public ushort CurrentStageID ;
		
	public ushort NewestStageID ;
	
	public ushort CompleteNewestStageID;

	public List< byte > TalentLevel = new List<byte>();
	
	public long SlimeTreasureStartTime;
	
	public long SlimeTreasureFinishTime;
	
	public List< long > SlimeTreasureBrokeTime = new List<long>();
	
	public int SlimeTreasureRare;

	public byte NowPartyIndex;

	public List< uint > EattedItems = new List<uint>();

	public bool IsOPViewed ;

	public bool NewTeachIsOvered_1 ;
	public bool NewTeachIsOvered_2 ; // チュートリアルバトル.
	public bool NewTeachIsOvered_3 ; // ゲーム中にモンスターを捕獲できるか.
	public bool NewTeachIsOvered_4 ; // ゲーム中にガチャを回す.
	public bool NewTeachIsOvered_5 ; // ガチャ後のモンスターを確認できるか.
	public bool NewTeachIsOvered_5_1 ;
	public bool NewTeachIsOvered_6 ; // ゲーム中にEJを確認できるか.
	public bool NewTeachIsOvered_7 ; // モンスター一覧から、織宙を見ることが出来るか.
	public bool NewTeachIsOvered_7_1 ; // チュートリアルバトルの後.
	public bool NewTeachIsOvered_7_2 ; // モンスター進化.
	public bool NewTeachIsOvered_7_3 ; // 能力.
	public bool NewTeachIsOvered_7_4 ; // 固有.
	public bool NewTeachIsOvered_7_5 ; // 階層間.
	public bool NewTeachIsOvered_8 ; // 戦闘が終る.
	public bool NewTeachIsOvered_9 ; // ゲーム中にパーティー編成できるか.
	public bool NewTeachIsOvered_9_1 ;
	public bool NewTeachIsOvered_9_2 ;

	public bool IsOpenPerformance = false;

	#region ★Inherit用
	public string Inherit_Code = string.Empty;

	public string Inherit_Name = string.Empty;

	public string Inherit_Pwd = string.Empty;

	public long Inherit_Time = 0 ;

	#endregion

	public int SoulStone = 0 ;
	
	
	public int WBExchangIndex = -1;
	public long WBStoreLastRefreshTime = 0;
	
	public int WBExchangeGachaCounter = -1;
	public long WBExchangeGachaRefreshTime = 0;
	
	// スキャンで本日取得した回数.
	public List<int> WBExchangeItemRemainderAmount = new List <int> ();

	// 探索計測データ.
	public List < SearchingData > SearchAreaData ;

	// セールのインデックス.
	public int SaleIAPCurrentIndex ;
	public long SaleIAPStartTimeTicks ;

	public int TreasureNotificationID ;


	// ウィッシュポイント
	public ushort WishPoolItemScore ;
	public int WishPoolItemWishCounter ;
	public long WishPoolItemStartTimeTicks ;
	public uint WishPoolItemTargetItemID ;

	public ushort WishPoolNSkillScore ;
	public int WishPoolNSkillWishCounter ;
	public long WishPoolNSkillStartTimeTicks ;
	public uint WishPoolNSkillTargetSkillID ;

	// 属性試練の挑戦済みの日付 
	public long AttributeTrialDayTicks ;
	// 各階級の何ステージ目から始まるか.
	public List < byte > AttributeTrialStageStartNumber = new List < byte >();
	// 試練用のネジ.
	public List < ushort > AttributeTrialDebris = new List < ushort >();

	// ★ レイド(値引交換)
	public List < uint> RaidsRecordStage = new List < uint >();
	public long RaidsDayTicks ;
    public long RaidsRemainingCount = 0 ;

	public int PeckLimitUpCount_Item = 0;
	public int PeckLimitUpCount_CatchMon = 0;
	
	public long BlackSeaDayTicks = 0 ;

	/// <summary>
	/// Every int passes the comparison with int.MaxValue, so the setter stores the value as given,
	/// negatives included. Gold and Exp behave the same for their types.
	/// </summary>
	public int Coin 
	{
		get { return this.coin; }
		set { if (value <= int.MaxValue) { this.coin = value; } else { this.coin = int.MaxValue; } }
	}

	public int Gold 
	{
		get { return this.gold; }
		set { if (value <= int.MaxValue) { this.gold = value; } else { this.gold = int.MaxValue; } }
	}

	/// <summary>
	/// Capped at 100 from above only; values below 1 are stored as given.
	/// </summary>
	public int Level 
	{
		get { return this.level; }
		set { if (value <= 100){ this.level = value; } else { this.level = 100; } }
	}
	
	/// <summary>
	/// Mathf.Clamp01 keeps the fraction in 0..1, e.g. 1.3 stores 1 and -0.2 stores 0.
	/// </summary>
	public float LevelPercent
	{
		get { return this.levelpercent ;}
		set { this.levelpercent = Mathf.Clamp01(value); }
	}
	
	public uint Exp 
	{
		get { return this.exp; }
		set { if (value <= uint.MaxValue) { this.exp = value; } else { this.exp = uint.MaxValue; } }
	}
	
	/// <summary>
	/// Clamped to 0..10: 12 stores 10 and -3 stores 0.
	/// </summary>
	public int Hp 
	{
		get { return this.hp; }
		set { if (value >= 10) { this.hp = 10; } else 
		if(value < 0 ){ this.hp = 0 ; } else { this.hp = value; } }
	}

	/// <summary>
	/// Computed on each read as 20 plus both counters, e.g. 20 + 2 + 5 = 27; the serialized
	/// energylimitvalue field is not read here.
	/// </summary>
	public int EnergyLimitValue 
	{
		get { return 20 + PeckLimitUpCount_Energy + IAPEnergyLimitUp ; }
	}

	/// <summary>
	/// Clamped to 0..EnergyLimitValue at the moment of assignment. A later change to the cap does
	/// not revisit the stored energy, so the energy can sit above a lowered cap until it is set
	/// again.
	/// </summary>
	public int Energy 
	{
		get { return this.energy; }
		set { if (value >= this.EnergyLimitValue) { this.energy = this.EnergyLimitValue; } else
			if(value < 0){ this.energy = 0 ;}	else { this.energy = value; } }
	}

	/// <summary>
	/// A byte is never below 0, so only the cap applies: 150 stores 100.
	/// </summary>
	public byte EatMonElement 
	{
		get { return this.eatMonElement; }
		set { if (value > 100) { this.eatMonElement = 100; } else
			if(value < 0){ this.eatMonElement = 0 ;}	else { this.eatMonElement = value; } }
	}

	/// <summary>
	/// Advances UdidGerarator and returns the new value, so successive calls give 2, 3, 4 from the
	/// default. The counter lives in this object, so it persists only with it.
	/// </summary>
	public uint GetNewUid()
	{
		UdidGerarator ++ ;
		return UdidGerarator ;
	}
	
	/// <summary>
	/// Always returns 0.
	/// </summary>
	public uint GetNewUidBiggestValue()
	{
		return 0 ; // 要らなくなった.
	}
}
