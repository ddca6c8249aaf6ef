/*
 * Drives the main hub screen. Awake caches NGUI widgets by hierarchy path and builds a fixed table
 * of twenty sale offers. Open either sends a player who has not finished the tutorial to the local
 * map, or calls Init to fill labels, area visibility and the slime model from GameMain.saveData.
 * Most buttons first tear down the 3D slime and area effect, then hand off to GameMain or another
 * UI singleton. The sale page picks an offer from a time slot kept in saveData, sells it for gold
 * or through IAPManager, and advances the saved index after each purchase, while FixedUpdate
 * refreshes energy, effect timers and the sale countdown.
 */
using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// Other screens reach this page through the static Inst, so only one instance is expected in the
/// scene.
/// </summary>
public class UI002_Main : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so it is null until this component has awoken, and a later instance's
    /// Awake replaces it.
    /// </summary>
    public static UI002_Main Inst;
    //----UI標籤設定----
    UILabel CoinLabel, GoldLabel, TitleLabel, PlayerLevel, HeartLabel, HeartMaxLabel, MoveLabel, MoveMaxLabel, EnergyRcTimeLabel;
    UISprite PlayerExp, MusicSprite, AudioSprite, PerformanceSprite;

    UILabel TownLabel, TeamLabel, HeroLabel, BagLabel, ShopLabel, FeedLabel;

    Transform EditPlayerNameObj;

    Transform SalePageObj;//SaleDB訊息
    UILabel SaleLastTimeLabel;//SaleDB倒數時間

    /// <summary>
    /// Set lazily by Init only while it is null, overwritten by FromLocalMapBack, and destroyed by
    /// CloseSlimeModel before most page changes.
    /// </summary>
    public GameObject Slime;//抓出Slime的3D場景
    /// <summary>
    /// Holds the pulsing effect placed on the newest reachable area; each Init or FromLocalMapBack
    /// that finds that area loads a new one into this field, and CloseSlimeModel destroys whatever
    /// it currently points to.
    /// </summary>
    FXMotion fx;
    UITexture MapMaskTexture, Mapexture;

    Transform ItemEffectTrans;
    UISprite ItemEffectIcon;
    Transform ItemEffectDesTrans;
    UILabel ItemEffectDesLabel;
    UILabel ItemEffectTimeLabel;

    Transform BuffEffectTrans;
    Transform BuffEffectDesTrans;
    UILabel BuffEffectDesLabel;
    UILabel BuffEffectTimeLabel;
    //----SaleDB設定----
    GameObject EnemyInfoObj;
    UISprite EnemyInfoAttribute, EnemyInfoOccupation;
    UILabel EnemyInfoName, EnemyInfoHpText, EnemyInfoHpLabel, EnemyInfoAtkText, EnemyInfoAtkLabel, EnemyInfoSkillTitleLabel, EnemyInfoSkillContentLabel;

    GameObject ItemTipObj;
    UILabel ItemTipContentLabel;

    /// <summary>
    /// The 3D model of the monster or item on offer, created in OpenSale and destroyed with
    /// DestroyImmediate in CloseSalePage.
    /// </summary>
    GameObject IAPMon;
    /// <summary>
    /// Set to false when the sale page opens and to true by OpenIAPComplete; CloseIAPComplete only
    /// closes the page once this is true.
    /// </summary>
    bool IsBuyComplete;
    FXMotion IAPfx;
    /// <summary>
    /// String table key for the message shown after a purchase; every purchase path sets it
    /// immediately before calling OpenIAPComplete, which reads it.
    /// </summary>
    uint IAPGetLabelStringID;

    /// <summary>
    /// Kept parallel to AreaIds: both are filled in the same loop in Awake, so entry i of each
    /// refers to the same child of MainPanel/Worlds.
    /// </summary>
    List<GameObject> AreaGameObjs = new List<GameObject>();//區域清單
    List<int> AreaIds = new List<int>();

    /// <summary>
    /// Offers sit in pairs: an even index holds the single-unit offer and the following odd index
    /// the ten-unit offer of the same ID. GetSaleDataIndex and the purchase code both depend on
    /// this pairing.
    /// </summary>
    List<SaleIAPData> SaleIAPList = new List<SaleIAPData>();//Saledb清單
    /// <summary>
    /// The offer shown by the last OpenSale; OpenMonsterInfoBoard reads it to fill the info panel.
    /// </summary>
    SaleIAPData IAPData;     //確認購買內容資料

    /// <summary>
    /// Holds the requested name between SendEditPlayerName and the upload callback; UploadComplete
    /// applies it and UploadFault clears it.
    /// </summary>
    string TempName = string.Empty;

    void Awake()
    {
        // Set before any lookup below, so other singletons can reach this page as soon as it has
        // awoken.
        Inst = this;
        // Each Find/GetComponent chain assumes the prefab hierarchy matches these paths exactly; a
        // renamed or moved child makes Find return null and the chained call throw.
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

        MusicSprite = transform.Find("UpPanel/SetObj/Btns/MusicBtn").GetComponent<UISprite>();
        AudioSprite = transform.Find("UpPanel/SetObj/Btns/AudioBtn").GetComponent<UISprite>();
        PerformanceSprite = transform.Find("UpPanel/SetObj/Btns/Perforce").GetComponent<UISprite>();

        TownLabel = transform.Find("UnderPanel/Town/TownLabel").GetComponent<UILabel>();
        TeamLabel = transform.Find("UnderPanel/Team/TeamLabel").GetComponent<UILabel>();
        HeroLabel = transform.Find("UnderPanel/Hero/HeroLabel").GetComponent<UILabel>();
        BagLabel = transform.Find("UnderPanel/BAG/BagLabel").GetComponent<UILabel>();
        ShopLabel = transform.Find("UnderPanel/Shop/ShopLabel").GetComponent<UILabel>();
        FeedLabel = transform.Find("UnderPanel/Feed/FeedLabel").GetComponent<UILabel>();

        EditPlayerNameObj = transform.Find("EditNamePage");
        //UI002-SaleDB訊息
        SalePageObj = transform.Find("SalePage");
        SaleLastTimeLabel = transform.Find("MainPanel/SaleObj/TimeLabel").GetComponent<UILabel>();

        MapMaskTexture = transform.Find("MainPanel/BgMask").GetComponent<UITexture>();
        Mapexture = transform.Find("MainPanel/Bg").GetComponent<UITexture>();

        // Every child of Worlds must be named with a plain integer, because the loop below parses
        // the names with Convert.ToInt32, which throws FormatException on any other name.
        Transform worldAreas = transform.Find("MainPanel/Worlds").transform;

        for (int index = 0; index < worldAreas.childCount; index++)
        {
            // The parsed name is the world ID that Init compares against StageData.WorldID, and
            // the ID AreaClick accepts.
            AreaIds.Add(System.Convert.ToInt32(worldAreas.GetChild(index).name));
            AreaGameObjs.Add(worldAreas.GetChild(index).gameObject);
        }

        ItemEffectTrans = transform.Find("MainPanel/ItemEffectObj");
        ItemEffectIcon = transform.Find("MainPanel/ItemEffectObj/ItemInst/Pic").GetComponent<UISprite>();

        ItemEffectDesTrans = transform.Find("MainPanel/ItemEffectObj/DescriptObj");
        ItemEffectDesLabel = transform.Find("MainPanel/ItemEffectObj/DescriptObj/DescriptLabel").GetComponent<UILabel>();
        ItemEffectTimeLabel = transform.Find("MainPanel/ItemEffectObj/TimeLabel").GetComponent<UILabel>();

        BuffEffectTrans = transform.Find("MainPanel/RewardEffectObj");
        BuffEffectDesTrans = transform.Find("MainPanel/RewardEffectObj/DescriptObj");
        BuffEffectDesLabel = transform.Find("MainPanel/RewardEffectObj/DescriptObj/DescriptLabel").GetComponent<UILabel>();
        BuffEffectTimeLabel = transform.Find("MainPanel/RewardEffectObj/TimeLabel").GetComponent<UILabel>();

        // The offer table must exist before OpenSale or FixedUpdate use it, which is why it is
        // built during Awake.
        InitSaleIAPList();
    }

    void InitSaleIAPList()
    {
        // Replaces the list created by the field initializer, so calling this again rebuilds the
        // table instead of appending to it.
        SaleIAPList = new List<SaleIAPData>();
        //炸龍魔、真暗龍優惠 - 龍1
        SaleIAPData DarkDragon_OneSale = new SaleIAPData();
        // The same ID appears on both offers of a pair; what it names depends on ContentType: 1
        // looks it up as a monster and 2 as an item.
        DarkDragon_OneSale.ID = 10148;
        DarkDragon_OneSale.ProductID = "darkdragonone";
        DarkDragon_OneSale.Amount = 1;
        // ContentType 1 sends OpenSale to GetMonsterData and the purchase code to the monster
        // branch; 2 uses the item branches.
        DarkDragon_OneSale.ContentType = 1;
        // PercentIcon 1 selects the 40-off badge sprite in OpenSale; any other value selects the
        // 50-off badge.
        DarkDragon_OneSale.PercentIcon = 1;
        // SaleType 2 makes OpenSale show the gold button with Price, and makes BuyIAPSale take the
        // gold path.
        DarkDragon_OneSale.SaleType = 2;
        // Gold price, checked against saveData.Gold and deducted on purchase; only the gold-sale
        // entries read it.
        DarkDragon_OneSale.Price = 270;
        //炸龍魔、真暗龍優惠 - 龍10
        SaleIAPData DarkDragon_TenSale = new SaleIAPData();
        DarkDragon_TenSale.ID = 10148;
        DarkDragon_TenSale.ProductID = "darkdragonten";
        DarkDragon_TenSale.Amount = 10;
        DarkDragon_TenSale.ContentType = 1;
        DarkDragon_TenSale.PercentIcon = 2;
        DarkDragon_TenSale.SaleType = 2;
        DarkDragon_TenSale.Price = 2250;
        //炸龍魔、藍暗龍優惠 - 龍1
        SaleIAPData BlueDragon_OneSale = new SaleIAPData();
        BlueDragon_OneSale.ID = 10146;
        BlueDragon_OneSale.ProductID = "bluedragonone";
        BlueDragon_OneSale.Amount = 1;
        BlueDragon_OneSale.ContentType = 1;
        BlueDragon_OneSale.PercentIcon = 1;
        BlueDragon_OneSale.SaleType = 2;
        BlueDragon_OneSale.Price = 180;
        //炸龍魔、藍暗龍優惠 - 龍10
        SaleIAPData BlueDragon_TenSale = new SaleIAPData();
        BlueDragon_TenSale.ID = 10146;
        BlueDragon_TenSale.ProductID = "bluedragonten";
        BlueDragon_TenSale.Amount = 10;
        BlueDragon_TenSale.ContentType = 1;
        BlueDragon_TenSale.PercentIcon = 2;
        BlueDragon_TenSale.SaleType = 2;
        BlueDragon_TenSale.Price = 1500;
        //炸龍魔、自然龍優惠 - 龍1
        SaleIAPData NatureDragon_OneSale = new SaleIAPData();
        NatureDragon_OneSale.ID = 10149;
        NatureDragon_OneSale.ProductID = "naturedragonone";
        NatureDragon_OneSale.Amount = 1;
        NatureDragon_OneSale.ContentType = 1;
        NatureDragon_OneSale.PercentIcon = 1;
        NatureDragon_OneSale.SaleType = 2;
        NatureDragon_OneSale.Price = 180;
        //炸龍魔、自然龍優惠 - 龍10
        SaleIAPData NatureDragon_TenSale = new SaleIAPData();
        NatureDragon_TenSale.ID = 10149;
        NatureDragon_TenSale.ProductID = "naturedragonten";
        NatureDragon_TenSale.Amount = 10;
        NatureDragon_TenSale.ContentType = 1;
        NatureDragon_TenSale.PercentIcon = 2;
        NatureDragon_TenSale.SaleType = 2;
        NatureDragon_TenSale.Price = 1500;
        //炸龍魔、水母優惠 - 水母1
        SaleIAPData Medusa_OneSale = new SaleIAPData();
        Medusa_OneSale.ID = 10139;
        Medusa_OneSale.ProductID = "medusaone";
        Medusa_OneSale.Amount = 1;
        Medusa_OneSale.ContentType = 1;
        Medusa_OneSale.PercentIcon = 1;
        Medusa_OneSale.SaleType = 2;
        Medusa_OneSale.Price = 180;
        //炸龍魔、水母優惠 - 水母10
        SaleIAPData Medusa_TenSale = new SaleIAPData();
        Medusa_TenSale.ID = 10139;
        Medusa_TenSale.ProductID = "medusaten";
        Medusa_TenSale.Amount = 10;
        Medusa_TenSale.ContentType = 1;
        Medusa_TenSale.PercentIcon = 2;
        Medusa_TenSale.SaleType = 2;
        Medusa_TenSale.Price = 1500;
        //終極巨眼妖魔球(石鋼)優惠 - 球1
        SaleIAPData WickedGiantBeholder_OneSale = new SaleIAPData();
        WickedGiantBeholder_OneSale.ID = 10170;
        WickedGiantBeholder_OneSale.ProductID = "wickedgiantbeholderone";
        WickedGiantBeholder_OneSale.Amount = 1;
        WickedGiantBeholder_OneSale.ContentType = 1;
        // SaleType 1 routes the offer through IAPManager, whose localized store price is shown
        // instead, so no Price is set for this entry.
        WickedGiantBeholder_OneSale.SaleType = 1;
        WickedGiantBeholder_OneSale.PercentIcon = 1;
        //終極巨眼妖魔球(石鋼)優惠 - 球10
        SaleIAPData WickedGiantBeholder_TenSale = new SaleIAPData();
        WickedGiantBeholder_TenSale.ID = 10170;
        WickedGiantBeholder_TenSale.ProductID = "wickedgiantbeholderten";
        WickedGiantBeholder_TenSale.Amount = 10;
        WickedGiantBeholder_TenSale.ContentType = 1;
        WickedGiantBeholder_TenSale.SaleType = 1;
        WickedGiantBeholder_TenSale.PercentIcon = 2;
        //恐慌RF機器人優惠 - RF1
        SaleIAPData HorrificRfree_OneSale = new SaleIAPData();
        HorrificRfree_OneSale.ID = 10177;
        HorrificRfree_OneSale.ProductID = "horrificrfreetone";
        HorrificRfree_OneSale.Amount = 1;
        HorrificRfree_OneSale.ContentType = 1;
        HorrificRfree_OneSale.PercentIcon = 1;
        HorrificRfree_OneSale.SaleType = 1;
        //恐慌RF機器人優惠 - RF10
        SaleIAPData HorrificRfree_TenSale = new SaleIAPData();
        HorrificRfree_TenSale.ID = 10177;
        HorrificRfree_TenSale.ProductID = "horrificrfreetten";
        HorrificRfree_TenSale.Amount = 10;
        HorrificRfree_TenSale.ContentType = 1;
        HorrificRfree_TenSale.PercentIcon = 2;
        HorrificRfree_TenSale.SaleType = 1;
        //暴怒炸龍魔(黑暗炸龍魔)優惠 - 龍1
        SaleIAPData RagingDarkDragon_OneSale = new SaleIAPData();
        RagingDarkDragon_OneSale.ID = 10182;
        RagingDarkDragon_OneSale.ProductID = "ragingdarkdragonone";
        RagingDarkDragon_OneSale.Amount = 1;
        RagingDarkDragon_OneSale.ContentType = 1;
        RagingDarkDragon_OneSale.PercentIcon = 1;
        RagingDarkDragon_OneSale.SaleType = 1;
        //暴怒炸龍魔(黑暗炸龍魔)優惠 - 龍10
        SaleIAPData RagingDarkDragon_TenSale = new SaleIAPData();
        RagingDarkDragon_TenSale.ID = 10182;
        RagingDarkDragon_TenSale.ProductID = "ragingdarkdragonten";
        RagingDarkDragon_TenSale.Amount = 10;
        RagingDarkDragon_TenSale.ContentType = 1;
        RagingDarkDragon_TenSale.PercentIcon = 2;
        RagingDarkDragon_TenSale.SaleType = 1;
        //生命之珠優惠 - 珠1
        SaleIAPData PearlOfLife_OneSale = new SaleIAPData();
        PearlOfLife_OneSale.ID = 50012;
        PearlOfLife_OneSale.ProductID = "pearloflifeone";
        PearlOfLife_OneSale.Amount = 1;
        PearlOfLife_OneSale.ContentType = 2;
        PearlOfLife_OneSale.PercentIcon = 1;
        PearlOfLife_OneSale.SaleType = 2;
        PearlOfLife_OneSale.Price = 1;
        //生命之珠優惠 - 珠10
        SaleIAPData PearlOfLife_TenSale = new SaleIAPData();
        PearlOfLife_TenSale.ID = 50012;
        PearlOfLife_TenSale.ProductID = "pearloflifeten";
        PearlOfLife_TenSale.Amount = 10;
        PearlOfLife_TenSale.ContentType = 2;
        PearlOfLife_TenSale.PercentIcon = 2;
        PearlOfLife_TenSale.SaleType = 2;
        PearlOfLife_TenSale.Price = 250;
        //潘朵拉盒優惠 - 盒1
        SaleIAPData PandorasBox_OneSale = new SaleIAPData();
        PandorasBox_OneSale.ID = 50022;
        PandorasBox_OneSale.ProductID = "pandorasboxone";
        PandorasBox_OneSale.Amount = 1;
        PandorasBox_OneSale.ContentType = 2;
        PandorasBox_OneSale.PercentIcon = 1;
        PandorasBox_OneSale.SaleType = 2;
        PandorasBox_OneSale.Price = 1;
        //潘朵拉盒優惠 - 盒10
        SaleIAPData PandorasBox_TenSale = new SaleIAPData();
        PandorasBox_TenSale.ID = 50022;
        PandorasBox_TenSale.ProductID = "pandorasboxten";
        PandorasBox_TenSale.Amount = 10;
        PandorasBox_TenSale.ContentType = 2;
        PandorasBox_TenSale.PercentIcon = 2;
        // Each entry's SaleType is read on its own, so the two offers of a pair may be sold in
        // different ways, as here: gold for one unit, store purchase for ten.
        PandorasBox_TenSale.SaleType = 1;
        //螢光雀優惠 - 雀1
        SaleIAPData FluorescentBird_OneSale = new SaleIAPData();
        FluorescentBird_OneSale.ID = 50102;
        FluorescentBird_OneSale.ProductID = "fluorescentbirdone";
        FluorescentBird_OneSale.Amount = 1;
        FluorescentBird_OneSale.ContentType = 2;
        FluorescentBird_OneSale.PercentIcon = 1;
        FluorescentBird_OneSale.SaleType = 2;
        FluorescentBird_OneSale.Price = 1;
        //螢光雀優惠 - 雀10
        SaleIAPData FluorescentBird_TenSale = new SaleIAPData();
        FluorescentBird_TenSale.ID = 50102;
        FluorescentBird_TenSale.ProductID = "fluorescentbirdten";
        FluorescentBird_TenSale.Amount = 10;
        FluorescentBird_TenSale.ContentType = 2;
        FluorescentBird_TenSale.PercentIcon = 2;
        FluorescentBird_TenSale.SaleType = 1;

        // The order of these Add calls fixes each offer's index, and therefore which pair belongs
        // to which time slot in GetSaleDataIndex; keep the one-unit offer first in each pair.
        SaleIAPList.Add(DarkDragon_OneSale);
        SaleIAPList.Add(DarkDragon_TenSale);
        SaleIAPList.Add(BlueDragon_OneSale);
        SaleIAPList.Add(BlueDragon_TenSale);
        SaleIAPList.Add(NatureDragon_OneSale);
        SaleIAPList.Add(NatureDragon_TenSale);
        SaleIAPList.Add(Medusa_OneSale);
        SaleIAPList.Add(Medusa_TenSale);
        SaleIAPList.Add(WickedGiantBeholder_OneSale);
        SaleIAPList.Add(WickedGiantBeholder_TenSale);
        SaleIAPList.Add(HorrificRfree_OneSale);
        SaleIAPList.Add(HorrificRfree_TenSale);
        SaleIAPList.Add(RagingDarkDragon_OneSale);
        SaleIAPList.Add(RagingDarkDragon_TenSale);
        SaleIAPList.Add(PearlOfLife_OneSale);
        SaleIAPList.Add(PearlOfLife_TenSale);
        SaleIAPList.Add(PandorasBox_OneSale);
        SaleIAPList.Add(PandorasBox_TenSale);
        SaleIAPList.Add(FluorescentBird_OneSale);
        SaleIAPList.Add(FluorescentBird_TenSale);
    }

    public void ResetGame()
    {
        // Delegates entirely to GameMain; this page keeps no state of its own to reset.
        GameMain.Inst.ResetGame();
    }

    //開啟 主頁 
    public void Open()
    {
        // Saves before deciding where to go, so progress is written whichever branch runs.
        GameMain.Inst.Save();

        // While the first tutorial flag is unset, the main page is skipped and the player goes
        // straight into local area 60001 on the local map.
        if (GameMain.saveData.NewTeachIsOvered_1 == false)
        {
            GameMain.Inst.LocalAreaID = 60001;
            UI006_LocalMap.Inst.GotoArea();
        }
        else
        {
            // Init must run before the state is switched to Main, so the page is filled in before
            // the loading tip is hidden.
            Init();
            GameMain.Inst.gameState = GameState.Main;
            UI000_Common.Inst.ShowTipLoading(false);
            SoundManager.Inst.PlayMusic("Sound/Music/Main");
        }
    }

    //抓資料用
    public void Init()
    {
        // The map background is loaded on every Init, not once in Awake.
        Mapexture.mainTexture = CommonFunction.LoadTextureAsset("Bg/MAP");
        CoinLabel.text = GameMain.saveData.Coin.ToString();
        GoldLabel.text = GameMain.saveData.Gold.ToString();

        // An empty Inherit_Pwd shows a fixed table string as the title; otherwise the inherited
        // name is shown after GameMain.CharacterTransfer converts it.
        if (GameMain.saveData.Inherit_Pwd == string.Empty)
        {
            TitleLabel.text = DataTableManager.GetTableString(50224);
        }
        else
        {
            TitleLabel.text = GameMain.Inst.CharacterTransfer(GameMain.saveData.Inherit_Name);
        }

        PlayerLevel.text = GameMain.saveData.Level.ToString();
        PlayerExp.fillAmount = GameMain.Inst.funcGetExpLineFloat();
        HeartLabel.text = GameMain.saveData.Hp.ToString();
        // The heart maximum is written as the fixed value 10, not read from save data.
        HeartMaxLabel.text = "/" + 10.ToString();
        MoveMaxLabel.text = "/" + GameMain.saveData.EnergyLimitValue.ToString();

        //UIicon控制
        if (GameMain.saveData.MusicState == true)
        {
            MusicSprite.spriteName = "Main_setting_music_on";
        }
        else if (GameMain.saveData.MusicState == false)
        {
            MusicSprite.spriteName = "Main_setting_music_off";
        }

        if (GameMain.saveData.AudioState == true)
        {
            AudioSprite.spriteName = "Main_setting_sound_on";
        }
        else if (GameMain.saveData.AudioState == false)
        {
            AudioSprite.spriteName = "Main_setting_sound_off";
        }

        if (GameMain.saveData.IsOpenPerformance == true)
        {
            PerformanceSprite.spriteName = "Main_setting_high";
        }
        else if (GameMain.saveData.IsOpenPerformance == false)
        {
            PerformanceSprite.spriteName = "Main_setting_low";
        }
        //Main語系
        TownLabel.text = DataTableManager.GetTableString(50105);
        TeamLabel.text = DataTableManager.GetTableString(50028);
        HeroLabel.text = DataTableManager.GetTableString(50029);
        BagLabel.text = DataTableManager.GetTableString(50030);
        ShopLabel.text = DataTableManager.GetTableString(50031);
        FeedLabel.text = DataTableManager.GetTableString(50035);

        int num;

        //先全關掉區域
        for (num = 0; num < AreaGameObjs.Count; num++)
        {
            // Every area starts hidden; the branches below turn back on only those the player has
            // reached, so areas past the newest world stay hidden.
            GameObject AreaGameObj = AreaGameObjs[num];
            AreaGameObj.SetActive(false);
        }

        // NewestStageData decides which areas are reached, and LastStageData decides whether
        // everything is unlocked.
        StageData NewestStageData = DataTableManager.GetStageData(GameMain.saveData.NewestStageID);
        StageData LastStageData = DataTableManager.GetLastStage();

        //====Slime3D模型顯示====
        if (GameMain.saveData.CurrentStageID != 0)
        {
            // The slime is placed at the SlimePos child of the area whose numeric name matches the
            // world of the stage the player is currently on; CurrentStageID 0 means no slime is
            // shown.
            var currentStageData = DataTableManager.GetStageData(GameMain.saveData.CurrentStageID);
            for (int index = 0; index < AreaGameObjs.Count; index++)
            {
                int StageWorldID = System.Convert.ToInt32(AreaGameObjs[index].name);
                if (StageWorldID == currentStageData.WorldID)
                {
                    // The null check stops a second slime from being spawned when Init runs again.
                    // After CloseSlimeModel calls Destroy, Unity's overloaded null comparison
                    // treats the destroyed object as null, so a new one is made next time.
                    if (Slime == null)
                    {
                        Slime = GameMain.Inst.funcShowTheSlime(AreaGameObjs[index].transform.Find("SlimePos"));
                    }
                }
            }
        }


        
        // Once the newest completed stage is the last stage in the table, the mask is removed and
        // every area is shown with its NewIcon on and NewLabel off.
        if (LastStageData.ID == GameMain.saveData.CompleteNewestStageID)
        {
            MapMaskTexture.mainTexture = null;
            //全開區域
            for (int i = 0; i < AreaGameObjs.Count; i++)
            {
                AreaGameObjs[i].transform.Find("NewIcon").gameObject.SetActive(true);
                AreaGameObjs[i].transform.Find("NewLabel").gameObject.SetActive(false);
                AreaGameObjs[i].SetActive(true);
            }
        }

        else
        {
            // Area index 8 starts hidden here and is turned back on only inside the loop below.
            AreaGameObjs[8].SetActive(false); //關黑海
            for (int i = 0; i < AreaGameObjs.Count; i++)
            {
                int WorldID = System.Convert.ToInt32(AreaGameObjs[i].name);

                //地圖有舊圖
                if (WorldID < NewestStageData.WorldID)
                {
                    AreaGameObjs[i].transform.Find("NewIcon").gameObject.SetActive(true);
                    AreaGameObjs[i].transform.Find("NewLabel").gameObject.SetActive(false);
                    AreaGameObjs[i].SetActive(true);
                    // Showing any already-passed area at list index 2 or higher also turns on
                    // index 8. For example, with the newest stage in world 4, the area named 3 is
                    // passed, and if it sits at index 2, index 8 becomes visible.
                    if (i >= 2)
                    {
                        AreaGameObjs[8].SetActive(true);
                    }
                }
                //地圖遮罩
                else if (WorldID == NewestStageData.WorldID)
                {
                    //區域上接狀態 - 三項星星
                    AreaGameObjs[i].transform.Find("NewIcon").gameObject.SetActive(true);
                    //最迷區域特效
                    fx = ParticlePool.Inst.LoadParticle(9827);
                    // LoadParticle may return null, in which case the area is still shown but
                    // without the effect.
                    if (fx != null)
                    {
                        fx.transform.position = AreaGameObjs[i].transform.Find("NewLabel").position;
                        fx.gameObject.SetActive(true);
                        // The effect is moved to UI layer 12 so it renders with the map.
                        NGUITools.SetLayer(fx.gameObject, 12);
                    }

                    // The mask texture is chosen by the area's position in the list, i, not by its
                    // world ID, so the mask files must follow the child order under Worlds.
                    MapMaskTexture.mainTexture = CommonFunction.LoadTextureAsset("Bg/AreaMapMash/" + i.ToString());
                    AreaGameObjs[i].SetActive(true);
                }
            }
        }

        // 左下角目前使用效果
        if (GameMain.saveData.UseItemID != 0)
        {
            // A nonzero UseItemID shows that item's icon and description in the lower-left panel;
            // FixedUpdate keeps its countdown label running.
            ItemData item = DataTableManager.GetItemData(GameMain.saveData.UseItemID);
            ItemEffectIcon.spriteName = item.Art2D;
            ItemEffectTrans.gameObject.SetActive(true);
            ItemEffectDesLabel.text = DataTableManager.GetTableString(item.FuncDescripts);
        }
        else
        {
            ItemEffectTrans.gameObject.SetActive(false);
        }

        // The ad buff has its own panel with a fixed table string; the item and the buff can both
        // show at once.
        if (GameMain.saveData.UseAdBuff)
        {
            BuffEffectTrans.gameObject.SetActive(true);
            BuffEffectDesLabel.text = DataTableManager.GetTableString(50118);
        }
        else
        {
            BuffEffectTrans.gameObject.SetActive(false);
        }

        // Both descriptions start hidden; ItemEffectPress and ItemEffectRelease show them only
        // while the panel is held.
        ItemEffectDesTrans.gameObject.SetActive(false);
        BuffEffectDesTrans.gameObject.SetActive(false);

        // Switches GameMain's 3D camera back to mode 1, the same mode CloseSalePage restores after
        // the sale page used mode 8.
        GameMain.Inst.toolToggle3DCamera(1);
    }

    //左下角目前使用效果介紹顯示
    public void ItemEffectPress()
    {
        // Each description opens only if its effect is active, which matches the panels Init made
        // visible.
        if (GameMain.saveData.UseItemID != 0)
        {
            ItemEffectDesTrans.gameObject.SetActive(true);
        }

        if (GameMain.saveData.UseAdBuff)
        {
            BuffEffectDesTrans.gameObject.SetActive(true);
        }
    }

    //左下角目前使用效果介紹關閉
    public void ItemEffectRelease()
    {
        // Uses the same conditions as ItemEffectPress, so a release only hides descriptions that a
        // press could have shown.
        if (GameMain.saveData.UseItemID != 0)
        {
            ItemEffectDesTrans.gameObject.SetActive(false);
        }

        if (GameMain.saveData.UseAdBuff)
        {
            BuffEffectDesTrans.gameObject.SetActive(false);
        }
    }

    //=====UI左上設定區=====
    public void OpenSetting(TweenPosition tween, UISprite SettingSpri)
    {
        // GameMain.SettingOpen handles the tween and sprite of the settings bar; this page only
        // plays the click sound.
        SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
        GameMain.Inst.SettingOpen(tween, SettingSpri);
    }

    public void AudioSetting(TweenPosition tween, UISprite SettingSpri)
    {
        SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
        GameMain.Inst.AudioSetting(tween, SettingSpri);
        // GameMain.AudioSetting changes saveData.AudioState, so the icon is refreshed afterwards
        // from the saved value rather than toggled locally.
        if (GameMain.saveData.AudioState == true)
        {
            AudioSprite.spriteName = "Main_setting_sound_on";
        }
        else
        {
            AudioSprite.spriteName = "Main_setting_sound_off";
        }
    }

    public void MusicSetting(TweenPosition tween, UISprite SettingSpri)
    {
        SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
        GameMain.Inst.MusicSetting(tween, SettingSpri);
        // Same pattern as AudioSetting: GameMain flips the music state first, then the icon
        // follows the stored value.
        if (GameMain.saveData.MusicState == true)
        {
            MusicSprite.spriteName = "Main_setting_music_on";

        }
        else
        {
            MusicSprite.spriteName = "Main_setting_music_off";
        }
    }

    public void FBSetting(TweenPosition tween, UISprite SettingSpri)
    {
        GameMain.Inst.FBSetting(tween, SettingSpri);
    }

    public void LanguageSetting(TweenPosition tween, UISprite SettingSpri)
    {
        // The slime model is destroyed before the language page opens.
        CloseSlimeModel();
        GameMain.Inst.LanguageSetting(tween, SettingSpri);
    }

    public void PerformanceSetting(TweenPosition tween, UISprite SettingSpri)
    {
        // No click sound here, unlike the audio and music toggles; the icon again follows
        // saveData.IsOpenPerformance after GameMain changes it.
        GameMain.Inst.PerformanceSetting(tween, SettingSpri);
        if (GameMain.saveData.IsOpenPerformance)
        {
            PerformanceSprite.spriteName = "Main_setting_high";
        }
        else
        {
            PerformanceSprite.spriteName = "Main_setting_low";
        }
    }

    //綁定使用者 
    public void BindSetting(TweenPosition tween, UISprite SettingSpri)
    {
        // As with language, the 3D slime is removed before the bind page is shown.
        CloseSlimeModel();
        GameMain.Inst.BindSetting(tween, SettingSpri);
    }

    public void FromBindPage()
    {
        // Only removes the slime and the area effect; it does not rebuild the main page.
        CloseSlimeModel();
    }

    public void AreaClick(GameObject Area, TweenPosition tween, UISprite SettingSpri)
    {
        // The area's object name is parsed as its world ID, and clicks on objects whose ID is not
        // in AreaIds are ignored.
        int AreaID = System.Convert.ToInt32(Area.name);
        if (AreaIds.Contains(AreaID))
        {
            // When the settings sprite shows its open state, OpenSetting is called with the same
            // tween and sprite before leaving, so GameMain's SettingOpen runs on the open settings
            // bar.
            if (SettingSpri.spriteName == "Main_Top_Setting_on")
            {
                OpenSetting(tween, SettingSpri);
            }
            CloseSlimeModel();
            // The chosen world is stored in GameMain before the local map opens, and the local map
            // reads it from there.
            GameMain.Inst.WorldAreaID = AreaID;
            // World 8 does not open the regular local map: a new GameObject named after
            // BLACKSEA_MAP_ID carries that ID by name into LocalAreaClick, with BlackSeaClose
            // passed as the callback.
            if (AreaID == 8)
            {
                UI006_LocalMap.Inst.LocalAreaClick(new GameObject(GameMain.Inst.BLACKSEA_MAP_ID.ToString()), new EventDelegate.Callback(UI006_LocalMap.Inst.BlackSeaClose));
            }
            else
            {
                UI006_LocalMap.Inst.Open();
            }
        }
    }

    public void CloseSlimeModel()
    {
        // Destroy takes effect at the end of the frame and neither field is cleared here; Unity's
        // null comparison treats them as null once they are gone.
        if (Slime != null)
        {
            Destroy(Slime);
        }
        if (fx != null)
        {
            Destroy(fx.gameObject);
        }
    }

    //=====UI中上設定區=====
    public void OpenTown()
    {
        SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
        CloseSlimeModel();
        // The loading tip is shown first and the switch is delayed 0.5 seconds through
        // CorutineInstance, so the tip is on screen before this page is deactivated.
        UI000_Common.Inst.ShowTipLoading(true);
        CorutineInstance.Inst.TimeWaitEventStart(null, 0.5f, new EventDelegate.Callback(OpenLocalCamp));
    }

    void OpenLocalCamp()
    {
        // Sets the local area to the town map before showing UI014_LocalCamp, then deactivates
        // this page's GameObject.
        GameMain.Inst.LocalAreaID = GameMain.Inst.TOWN_MAP_ID;
        gameObject.SetActive(false);
        GameMain.Inst.ShowUI(UIMember.UI014_LocalCamp);
    }

    public void WorldMapOpen()
    {
        // Unlike the other openers, this neither plays the click sound nor removes the slime
        // model.
        UI000_Common.Inst.OpenAlphaMask(0.3f);
        GameMain.Inst.ShowUI(UIMember.UI005_WorldMap);
    }

    public void BagOpen()
    {
        SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
        CloseSlimeModel();
        UI000_Common.Inst.OpenAlphaMask(0.3f);
        GameMain.Inst.ShowUI(UIMember.UI010_WorldBag);
    }

    public void EatOpen()
    {
        SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
        CloseSlimeModel();
        UI000_Common.Inst.OpenAlphaMask(0.3f);
        GameMain.Inst.ShowUI(UIMember.UI012_EatMain);
    }

    public void TeamOpen()
    {
        SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
        CloseSlimeModel();
        UI000_Common.Inst.OpenAlphaMask(0.3f, 1);
        GameMain.Inst.ShowUI(UIMember.UI004_BattleTeam);
    }

    /// <summary>
    /// Opening the shop first requires a connection check: success continues in
    /// CheckShopConnectSuccess, failure shows a dialog through CheckConnectFault.
    /// </summary>
    public void ShopOpen()
    {
        //優化連線
        DBControlManager.Inst.ToCheckConnect(CheckShopConnectSuccess, CheckConnectFault, true);
    }

    void CheckShopConnectSuccess()
    {
        // If the store is not initialized yet, the callbacks are registered before
        // InitializePurchasing, so the shop opens later from IAPInitComplete, or IAPInitFailed
        // shows an error.
        if (IAPManager.Inst.IsInitialized() == false)
        {
            IAPManager.Inst.onIAPInitComplete = IAPInitComplete;
            IAPManager.Inst.onIAPInitFailed = IAPInitFailed;
            IAPManager.Inst.InitializePurchasing();
        }
        else
        {
            if (IAPManager.Inst.IsInitialized() == false)
            {
                IAPManager.Inst.onIAPInitComplete = IAPInitComplete;
                IAPManager.Inst.onIAPInitFailed = IAPInitFailed;
                IAPManager.Inst.InitializePurchasing();
            }
            else
            {
                // Store already initialized: the shop opens immediately, using the same steps as
                // IAPInitComplete.
                SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
                CloseSlimeModel();
                UI000_Common.Inst.OpenAlphaMask(0.3f, 1);
                GameMain.Inst.ShowUI(UIMember.UI029_Shop);
            }
        }

    }

    void CheckConnectFault(enumErrorCode value)
    {
        // The error code is not shown; any connection failure shows the same table string.
        UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(50202), null);
    }


    public void IAPInitComplete()
    {
        SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
        CloseSlimeModel();
        UI000_Common.Inst.OpenAlphaMask(0.3f, 1);
        GameMain.Inst.ShowUI(UIMember.UI029_Shop);
        // The completion callback is cleared after use so a later store initialization cannot
        // reopen the shop; the failure callback stays registered.
        IAPManager.Inst.onIAPInitComplete = null;
    }

    public void IAPInitFailed()
    {
        UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(50203), null);
    }


    public void HeroOpen()
    {
        SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
        CloseSlimeModel();
        UI000_Common.Inst.OpenAlphaMask(0.3f, 1);
        GameMain.Inst.ShowUI(UIMember.UI020_HeroShow);
    }

    //從地圖回主場景要把區域遮罩關掉
    public void FromLocalMapBack()
    {
        // Unlike Init, this spawns the slime without checking whether one already exists; it
        // relies on the slime having been destroyed when the page was left.
        if (GameMain.saveData.CurrentStageID != 0)
        {
            var currentStageData = DataTableManager.GetStageData(GameMain.saveData.CurrentStageID);
            for (int index = 0; index < AreaGameObjs.Count; index++)
            {
                int StageWorldID = System.Convert.ToInt32(AreaGameObjs[index].name);
                if (StageWorldID == currentStageData.WorldID)
                {
                    Slime = GameMain.Inst.funcShowTheSlime(AreaGameObjs[index].transform.Find("SlimePos"));
                }
            }
        }

        StageData NewestStageData = DataTableManager.GetStageData(GameMain.saveData.NewestStageID);
        StageData LastStageData = DataTableManager.GetLastStage();

        // Runs the same unlock decision as Init, but does not hide the areas first and does not
        // handle area index 8.
        if (LastStageData.ID == GameMain.saveData.CompleteNewestStageID)
        {
            MapMaskTexture.mainTexture = null;
            //全開區域
            for (int i = 0; i < AreaGameObjs.Count; i++)
            {
                AreaGameObjs[i].transform.Find("NewIcon").gameObject.SetActive(true);
                AreaGameObjs[i].transform.Find("NewLabel").gameObject.SetActive(false);
                AreaGameObjs[i].SetActive(true);
            }
        }
        else
        {
            // Areas beyond the newest world keep whatever active state they already had, because
            // this loop never hides anything.
            for (int i = 0; i < AreaGameObjs.Count; i++)
            {
                int WorldID = System.Convert.ToInt32(AreaGameObjs[i].name);

                //地圖有舊圖
                if (WorldID < NewestStageData.WorldID)
                {
                    AreaGameObjs[i].transform.Find("NewIcon").gameObject.SetActive(true);
                    AreaGameObjs[i].transform.Find("NewLabel").gameObject.SetActive(false);
                    AreaGameObjs[i].SetActive(true);
                }
                //地圖遮罩
                else if (WorldID == NewestStageData.WorldID)
                {
                    //區域上接狀態 - 三項星星
                    AreaGameObjs[i].transform.Find("NewIcon").gameObject.SetActive(true);
                    //最迷區域特效
                    fx = ParticlePool.Inst.LoadParticle(9827);
                    if (fx != null)
                    {
                        fx.transform.position = AreaGameObjs[i].transform.Find("NewLabel").position;
                        fx.gameObject.SetActive(true);
                        NGUITools.SetLayer(fx.gameObject, 12);
                    }

                    // As in Init, the mask is chosen by list index i, not by world ID.
                    MapMaskTexture.mainTexture = CommonFunction.LoadTextureAsset("Bg/AreaMapMash/" + i.ToString());
                    AreaGameObjs[i].SetActive(true);
                }
            }
        }
    }

    //開啟探索頁面
    public void OpenExplore()
    {
        SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
        CloseSlimeModel();
        UI000_Common.Inst.OpenAlphaMask(0.3f, 1);
        GameMain.Inst.ShowUI(UIMember.UI036_Explore);
    }

    public void OpenAttributeTrial()
    {
        SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
        CloseSlimeModel();
        UI000_Common.Inst.OpenAlphaMask(0.3f, 1);
        GameMain.Inst.ShowUI(UIMember.UI040_AttributeTrial);
    }

    //設定玩家名字
    public void SetPlayerName()
    {
        // Shows Inherit_Name as stored, without the CharacterTransfer step that Init applies.
        TitleLabel.text = GameMain.saveData.Inherit_Name;
    }

    //購買體力上限
    public void PlusEnergyClick()
    {
        // The energy-limit purchase costs 500 gold and can be made only once: a nonzero
        // IAPEnergyLimitUp blocks it.
        if (GameMain.saveData.Gold < 500)
        {
            UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(50103), null);
        }
        else
        {
            if (GameMain.saveData.IAPEnergyLimitUp != 0)
            {
                UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(50566), null);
            }
            else
            {
                // Nothing changes until the player confirms; EnergyPlusIAPComplete then applies
                // the purchase.
                UI000_Common.Inst.ShowQuesConfirmDialog(DataTableManager.GetTableString(50561), EnergyPlusIAPComplete, null);
            }
        }
    }

    void EnergyPlusIAPComplete()
    {
        // The flag is set to 10, and the 500 gold is taken from the save in the same step. The
        // labels are redrawn from save data and saved right away.
        GameMain.saveData.IAPEnergyLimitUp = 10;
        //直接體力上限+10
        GameMain.saveData.Gold = GameMain.saveData.Gold - 500;
        MoveMaxLabel.text = "/" + GameMain.saveData.EnergyLimitValue.ToString();
        GoldLabel.text = GameMain.saveData.Gold.ToString();
        GameMain.Inst.Save();
    }

    void EnergyPlusComplete(string text)
    {
    }

    void EnergyPlusFault(enumErrorCode value)
    {
        // Converts the error code into a readable message through
        // DBControlManager.GeneralErrorString.
        UI000_Common.Inst.ShowConfirmDialog(DBControlManager.Inst.GeneralErrorString(value), null);
    }

    //=====UI中下- SaleDB訊息=====
    public void OpenSale()
    { 
        SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
        // Camera mode 8 is used while the sale page is open; CloseSalePage switches back to mode
        // 1.
        GameMain.Inst.toolToggle3DCamera(8);
        // The previous offer and the purchase flag are reset, so a new opening starts with the
        // purchase panel, not the result message.
        IAPData = new SaleIAPData();
        IsBuyComplete = false;
        //暫存字串
        string tempString = string.Empty;
        //取得目前SaleIndex值
        GetSaleDataIndex();
        //大於等於SaleIAPData內容物才正確,把指定的內容值傳過去，否則就使用預設值
        if (SaleIAPList.Count > GameMain.saveData.SaleIAPCurrentIndex)
        {
            // GetSaleDataIndex has just brought the saved index into line with the current time
            // slot, so this normally picks the single-unit offer of the slot's pair, or its
            // ten-unit partner after a single purchase.
            IAPData = SaleIAPList[GameMain.saveData.SaleIAPCurrentIndex];
        }
        else
        {
            // An index past the end falls back to the first offer without changing the saved
            // index.
            IAPData = SaleIAPList[0];
            print("IAP販賣怪物、道具 Index 有錯 :" + GameMain.saveData.SaleIAPCurrentIndex);
        }
        //建立SaleIAPPage的版面、設定文字和數值
        if (IAPData.PercentIcon == 1)//判斷折數
        {
            // The badge sprite comes from PercentIcon alone; the price itself is not compared.
            SalePageObj.transform.Find("Sale/SalePercentIcon").GetComponent<UISprite>().spriteName = "icon_Sale_40off";
        }
        else
        {
            SalePageObj.transform.Find("Sale/SalePercentIcon").GetComponent<UISprite>().spriteName = "icon_Sale_50off";
        }
        //判斷物件ID
        if (IAPData.ContentType == 1)//販賣的商品為怪物
        {
            // A monster offer hides the 2D item icon and shows the monster's 3D model instead.
            MonsterData monData = DataTableManager.GetMonsterData(IAPData.ID);
            tempString = DataTableManager.GetTableString(monData.NameID);

            SalePageObj.transform.Find("ItemIcon").gameObject.SetActive(false);
            IAPMon = GameMain.Inst.GetModel("Models/Monster", monData.Model);
            // Model layer 18 is also the layer used for the purchase effect in OpenIAPComplete, so
            // both render with the sale page.
            NGUITools.SetLayer(IAPMon.gameObject, 18);
            IAPMon.transform.position = new Vector3(-0.13f, -0.2f, -0.489f);//模型位置設定
            IAPMon.transform.localRotation = Quaternion.Euler(0, 180, 0);//模型角度設定
        }
        else if (IAPData.ContentType == 2)//販賣的商品為道具
        {
            // Item offers load a model from Models/Item with a different fixed position and
            // rotation.
            ItemData itemData = DataTableManager.GetItemData(IAPData.ID);
            tempString = DataTableManager.GetTableString(itemData.NameID);

            IAPMon = GameMain.Inst.GetModel("Models/Item", itemData.Art3D);
            NGUITools.SetLayer(IAPMon.gameObject, 18);
            IAPMon.transform.position = new Vector3(-0.06f, 0.45f, -3.4f);//模型位置設定
            IAPMon.transform.localRotation = Quaternion.Euler(0, 90, 0);//模型角度設定
        }
        // The page is shown before its labels are filled in; the fixed position and rotation
        // values above place the model for the sale camera.
        SalePageObj.gameObject.SetActive(true);
        SalePageObj.transform.Find("Sale/AmountLabel").GetComponent<UILabel>().text = "X" + IAPData.Amount.ToString();
        SalePageObj.transform.Find("NameLabel").GetComponent<UILabel>().text = tempString;
        SalePageObj.transform.Find("BuyEfLabel").gameObject.SetActive(false);
        SalePageObj.transform.Find("Sale").gameObject.SetActive(true);
        //取得怪物資訊內容
        EnemyInfoObj = SalePageObj.Find("Sale/EnemyInfo").gameObject;
        // The info-panel widgets are looked up on every opening, so OpenMonsterInfoBoard and
        // CloseMonsterInfoBoard must only run after at least one OpenSale.
        EnemyInfoAttribute = SalePageObj.Find("Sale/EnemyInfo/ChaAttribute").GetComponent<UISprite>();
        EnemyInfoOccupation = SalePageObj.Find("Sale/EnemyInfo/ChaOccu").GetComponent<UISprite>();
        EnemyInfoName = SalePageObj.Find("Sale/EnemyInfo/ChaName").GetComponent<UILabel>();
        EnemyInfoHpText = SalePageObj.Find("Sale/EnemyInfo/HpText").GetComponent<UILabel>();
        EnemyInfoHpLabel = SalePageObj.Find("Sale/EnemyInfo/HpLabel").GetComponent<UILabel>();
        EnemyInfoAtkText = SalePageObj.Find("Sale/EnemyInfo/AtkText").GetComponent<UILabel>();
        EnemyInfoAtkLabel = SalePageObj.Find("Sale/EnemyInfo/AtkLabel").GetComponent<UILabel>();
        EnemyInfoSkillTitleLabel = SalePageObj.Find("Sale/EnemyInfo/ChaSkillNameLabel").GetComponent<UILabel>();
        EnemyInfoSkillContentLabel = SalePageObj.Find("Sale/EnemyInfo/ChaSkillDescLabel").GetComponent<UILabel>();
        // Both info panels start hidden; OpenMonsterInfoBoard opens the one that matches the offer
        // type.
        EnemyInfoObj.gameObject.SetActive(false);
        //取得道具系統說明
        ItemTipObj = SalePageObj.Find("Sale/Tip").gameObject;
        ItemTipContentLabel = SalePageObj.Find("Sale/Tip/text").GetComponent<UILabel>();
        ItemTipObj.gameObject.SetActive(false);
        //購買方式符合玩家選擇的就顯示
        if (IAPData.SaleType == 1)
        {
            // If IAPManager.Inst is null, neither buy button is switched, so both keep their
            // previous active state.
            if (IAPManager.Inst != null)
            {
                SalePageObj.transform.Find("Sale/GoldOKBtn").gameObject.SetActive(false);
                SalePageObj.transform.Find("Sale/IAPOKBtn").gameObject.SetActive(true);
                //IAP商店價格
                if (IAPManager.Inst.GetlocalizedPrice(IAPData.ProductID) != null)
                {
                    // The store's localized price string is shown when available, otherwise just a
                    // currency sign.
                    SalePageObj.transform.Find("Sale/IAPOKBtn/Label").GetComponent<UILabel>().text = IAPManager.Inst.GetlocalizedPrice(IAPData.ProductID);
                }
                else
                {
                    SalePageObj.transform.Find("Sale/IAPOKBtn/Label").GetComponent<UILabel>().text = "$";
                }
            }
        }
        else
        {
            // Gold offers show only the gold button, labelled with the offer's Price.
            SalePageObj.transform.Find("Sale/GoldOKBtn").gameObject.SetActive(true);
            SalePageObj.transform.Find("Sale/IAPOKBtn").gameObject.SetActive(false);
            SalePageObj.transform.Find("Sale/GoldOKBtn/Label").GetComponent<UILabel>().text = IAPData.Price.ToString();
        }
        // The scale tween is rewound before playing, so every opening animates from its start.
        TweenScale tween = SalePageObj.GetComponent<TweenScale>();
        tween.ResetToBeginning();
        tween.PlayForward();
    }

    public void BuyIAPSale()
    {
        // The offer is looked up again rather than reusing IAPData, so a time slot that changed
        // while the page was open decides what is bought.
        SaleIAPData data = new SaleIAPData();
        GetSaleDataIndex();

        if (SaleIAPList.Count > GameMain.saveData.SaleIAPCurrentIndex)
        {
            data = SaleIAPList[GameMain.saveData.SaleIAPCurrentIndex];
            // SaleType 1 hands payment to IAPManager, and the goods are only granted later in
            // IAPSaleBuyComplete; any other SaleType is paid in gold right here.
            if (data.SaleType == 1)//購買方式符合玩家選擇的就顯示
            {
                if (data.ContentType == 1)
                {
                    //檢查有無該怪物
                    if (GameMain.Inst.PlayerPack.ContainsKey(data.ID))
                    {
                        //加值=100，不能儲值
                        if (GameMain.Inst.PlayerPack[data.ID].Ability.EvoCount >= 100)
                        {
                            // A monster already at an EvoCount of 100 or more is refused before
                            // any store purchase starts.
                            UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(50567), null);
                        }
                        else
                        {
                            // The loading page stays up until IAPSaleBuyComplete or
                            // IAPSaleBuyFailed closes it, so both callbacks are registered before
                            // IAPSaleDoing is called.
                            UI000_Common.Inst.OpenConnectLoadingPage();
                            IAPManager.Inst.onIAPSaleComplete = IAPSaleBuyComplete;
                            IAPManager.Inst.onIAPSaleFailed = IAPSaleBuyFailed;
                            IAPManager.Inst.IAPSaleDoing(data.ProductID, data);
                        }
                    }
                    else
                    {
                        UI000_Common.Inst.OpenConnectLoadingPage();
                        IAPManager.Inst.onIAPSaleFailed = IAPSaleBuyFailed;
                        IAPManager.Inst.onIAPSaleComplete = IAPSaleBuyComplete;
                        IAPManager.Inst.IAPSaleDoing(data.ProductID, data);
                    }

                }
                else//道具商品
                {
                    UI000_Common.Inst.OpenConnectLoadingPage();
                    IAPManager.Inst.onIAPSaleFailed = IAPSaleBuyFailed;
                    IAPManager.Inst.onIAPSaleComplete = IAPSaleBuyComplete;
                    IAPManager.Inst.IAPSaleDoing(data.ProductID, data);
                }
            }
            else//金幣販賣
            {
                //購買不出來原因 = 金幣不足則提醒 購買失敗
                if (data.Price > GameMain.saveData.Gold)
                {
                    // Price is compared only against Gold; nothing is spent when the balance is
                    // short.
                    UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(50103), null);
                }
                //成功購買怪物
                else if (data.ContentType == 1)//判斷怪物or道具
                {
                    //檢查有無該怪物
                    if (GameMain.Inst.PlayerPack.ContainsKey(data.ID))
                    {
                        //加值=100
                        if (GameMain.Inst.PlayerPack[data.ID].Ability.EvoCount >= 100)
                        {
                            UI000_Common.Inst.ShowConfirmDialog("怪物加值已滿", null);
                        }
                        else
                        {
                            // Buying a monster the player already owns adds Amount to its
                            // EvoCount. For example, EvoCount 95 plus a ten-unit offer gives 105,
                            // because only the value before the purchase is checked against 100.
                            GameMain.Inst.PlayerPack[data.ID].Ability.EvoCount = GameMain.Inst.PlayerPack[data.ID].Ability.EvoCount + data.Amount;
                            //修改SaleIndex值
                            if (GameMain.saveData.SaleIAPCurrentIndex % 2 == 0)
                            {
                                // Index advance example: a single-unit purchase at index 4 moves
                                // to 5, the ten-unit offer of the same pair, and GetSaleDataIndex
                                // keeps it because 5 / 2 still equals the current slot 2.
                                GameMain.saveData.SaleIAPCurrentIndex = GameMain.saveData.SaleIAPCurrentIndex + 1;
                            }
                            else
                            {
                                // A ten-unit purchase at an odd index moves to the next pair, and
                                // index 19 wraps to 0.
                                if (GameMain.saveData.SaleIAPCurrentIndex >= SaleIAPList.Count - 1)
                                {
                                    GameMain.saveData.SaleIAPCurrentIndex = 0;
                                }
                                else
                                {
                                    GameMain.saveData.SaleIAPCurrentIndex = GameMain.saveData.SaleIAPCurrentIndex + 1;
                                }
                                // Moving the start time back by one whole interval makes
                                // GetSaleDataIndex count one more interval, so its slot becomes
                                // the pair just advanced to. For example, slot 2 becomes 3, which
                                // matches the new index 6; the countdown keeps its remaining time.
                                GameMain.saveData.SaleIAPStartTimeTicks = GameMain.saveData.SaleIAPStartTimeTicks - GameMain.SALEIAP_RENEW_HOUR * CommonFunction.TICKS_PER_HOUR;
                            }
                            // Gold is taken only after the evolution and index changes, and
                            // everything is written by one Save.
                            GameMain.saveData.Gold = GameMain.saveData.Gold - data.Price;
                            GameMain.Inst.Save();
                            //觸發購買後購買顯示
                            if (data.Amount != 1)
                            {
                                // The result message depends on the amount bought; its text comes
                                // from the string table.
                                IAPGetLabelStringID = 50480;
                            }
                            else
                            {
                                IAPGetLabelStringID = 50479;
                            }
                            OpenIAPComplete();
                        }
                    }
                    else //無該魔物
                    {
                        // A monster the player does not own is created from the offer's ID; Amount
                        // is not used on this path.
                        PlayerBaseUnit tempPlayer = PlayerBaseUnit.CreatePlayer(data.ID);
                        GameMain.saveData.Gold = GameMain.saveData.Gold - data.Price;
                        //修改SaleIndex值
                        if (GameMain.saveData.SaleIAPCurrentIndex % 2 == 0)
                        {
                            GameMain.saveData.SaleIAPCurrentIndex = GameMain.saveData.SaleIAPCurrentIndex + 1;
                        }
                        else
                        {
                            if (GameMain.saveData.SaleIAPCurrentIndex >= SaleIAPList.Count - 1)
                            {
                                GameMain.saveData.SaleIAPCurrentIndex = 0;
                            }
                            else
                            {
                                GameMain.saveData.SaleIAPCurrentIndex = GameMain.saveData.SaleIAPCurrentIndex + 1;
                            }
                            GameMain.saveData.SaleIAPStartTimeTicks = GameMain.saveData.SaleIAPStartTimeTicks - GameMain.SALEIAP_RENEW_HOUR * CommonFunction.TICKS_PER_HOUR;
                        }
                        GameMain.Inst.Save();
                        //觸發購買後購買顯示
                        IAPGetLabelStringID = 50481;
                        OpenIAPComplete();

                        // The CreatePlayer result is checked only after gold, index and save have
                        // been updated, and a null result is only logged.
                        if (tempPlayer == null)
                        {
                            print("獲得魔物有誤");
                        }
                    }
                }
                else//購買道具
                {
                    // Item purchases are refused entirely if the item pack is full, whatever the
                    // amount.
                    if (GameMain.Inst.CheckItemPackFull())
                    {
                        UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(50130), null);
                    }
                    else
                    {
                        ItemData tempItem = DataTableManager.GetItemData(data.ID);
                        // One ItemUnit is created and added per unit, so a ten-unit offer adds ten
                        // separate items.
                        for (int i = 0; i < data.Amount; i++)
                        {
                            ItemUnit item = ItemManager.Inst.CreateItem(data.ID);
                            ItemManager.Inst.AddItem(item);
                        }
                        //修改SaleIndex值
                        if (GameMain.saveData.SaleIAPCurrentIndex % 2 == 0)
                        {
                            GameMain.saveData.SaleIAPCurrentIndex = GameMain.saveData.SaleIAPCurrentIndex + 1;
                        }
                        else
                        {
                            if (GameMain.saveData.SaleIAPCurrentIndex >= SaleIAPList.Count - 1)
                            {
                                GameMain.saveData.SaleIAPCurrentIndex = 0;
                            }
                            else
                            {
                                GameMain.saveData.SaleIAPCurrentIndex = GameMain.saveData.SaleIAPCurrentIndex + 1;
                            }
                            GameMain.saveData.SaleIAPStartTimeTicks = GameMain.saveData.SaleIAPStartTimeTicks - GameMain.SALEIAP_RENEW_HOUR * CommonFunction.TICKS_PER_HOUR;
                        }
                        // The index is advanced the same way as in the monster branches, then gold
                        // is deducted and the result saved.
                        GameMain.saveData.Gold = GameMain.saveData.Gold - data.Price;
                        GameMain.Inst.Save();
                        //觸發購買後購買顯示
                        if (data.Amount != 1)
                        {
                            IAPGetLabelStringID = 50482;
                        }
                        else
                        {
                            IAPGetLabelStringID = 50483;
                        }
                        OpenIAPComplete();
                    }
                }
            }
        }
        else
        {
            // An out-of-range index only logs the bad value; no purchase is made.
            data = SaleIAPList[0];
            print("IAP販賣怪物、道具 Index 有錯 :" + GameMain.saveData.SaleIAPCurrentIndex);
        }
    }

    //IAP Sale失敗
    public void IAPSaleBuyFailed(SaleIAPData data)
    {
        // A failed store purchase only closes the loading page; nothing is granted and no message
        // is shown.
        UI000_Common.Inst.CloseConnectLoadingPage();
    }

    //IAP Sale成功
    public void IAPSaleBuyComplete(SaleIAPData data)
    {
        // Grants the goods for a paid store purchase: it repeats the gold path's monster and item
        // logic, advancing the index the same way, but takes no gold.
        UI000_Common.Inst.CloseConnectLoadingPage();
        SaleIAPData tempData = data;
        // The goods come from the data IAPManager passes back, not from the current index, while
        // the index advance still uses saveData.SaleIAPCurrentIndex.
        if (data != null)
        {
            //判斷怪物或道具
            if (tempData.ContentType == 1)
            {
                //檢查是否有該怪物
                if (GameMain.Inst.PlayerPack.ContainsKey(tempData.ID))
                {
                    //加值=100
                    if (GameMain.Inst.PlayerPack[tempData.ID].Ability.EvoCount >= 100)
                    {
                        // The EvoCount cap is checked again here, after payment; when it is
                        // reached, only the dialog is shown.
                        UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(50567), null);
                    }
                    else
                    {
                        GameMain.Inst.PlayerPack[tempData.ID].Ability.EvoCount = GameMain.Inst.PlayerPack[tempData.ID].Ability.EvoCount + tempData.Amount;
                        //修改SaleIndex值
                        if (GameMain.saveData.SaleIAPCurrentIndex % 2 == 0)
                        {
                            GameMain.saveData.SaleIAPCurrentIndex = GameMain.saveData.SaleIAPCurrentIndex + 1;
                        }
                        else
                        {
                            if (GameMain.saveData.SaleIAPCurrentIndex >= SaleIAPList.Count - 1)
                            {
                                GameMain.saveData.SaleIAPCurrentIndex = 0;
                            }
                            else
                            {
                                GameMain.saveData.SaleIAPCurrentIndex = GameMain.saveData.SaleIAPCurrentIndex + 1;
                            }
                            GameMain.saveData.SaleIAPStartTimeTicks = GameMain.saveData.SaleIAPStartTimeTicks - GameMain.SALEIAP_RENEW_HOUR * CommonFunction.TICKS_PER_HOUR;
                        }
                        GameMain.Inst.Save();
                        //觸發購買後購買顯示
                        if (tempData.Amount != 1)
                        {
                            IAPGetLabelStringID = 50480;
                        }
                        else
                        {
                            IAPGetLabelStringID = 50479;
                        }
                        OpenIAPComplete();
                    }
                }
                else
                {
                    // As in the gold path, a monster the player does not own is created from the
                    // ID and Amount is ignored.
                    PlayerBaseUnit tempPlayer = PlayerBaseUnit.CreatePlayer(tempData.ID);
                    if (GameMain.saveData.SaleIAPCurrentIndex % 2 == 0)
                    {
                        GameMain.saveData.SaleIAPCurrentIndex = GameMain.saveData.SaleIAPCurrentIndex + 1;
                    }
                    else
                    {
                        if (GameMain.saveData.SaleIAPCurrentIndex >= SaleIAPList.Count - 1)
                        {
                            GameMain.saveData.SaleIAPCurrentIndex = 0;
                        }
                        else
                        {
                            GameMain.saveData.SaleIAPCurrentIndex = GameMain.saveData.SaleIAPCurrentIndex + 1;
                        }
                        GameMain.saveData.SaleIAPStartTimeTicks = GameMain.saveData.SaleIAPStartTimeTicks - GameMain.SALEIAP_RENEW_HOUR * CommonFunction.TICKS_PER_HOUR;
                    }
                    GameMain.Inst.Save();
                    //觸發購買後購買顯示
                    IAPGetLabelStringID = 50481;
                    OpenIAPComplete();

                    if (tempPlayer == null)
                    {
                        print("獲得魔物有誤");
                    }
                }
            }
            else//購買道具
            {
                // The pack-full check also applies after a store payment; when the pack is full
                // only the dialog is shown.
                if (GameMain.Inst.CheckItemPackFull())
                {
                    UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(50130), null);
                }
                else
                {
                    ItemData tempItem = DataTableManager.GetItemData(tempData.ID);
                    for (int i = 0; i < tempData.Amount; i++)
                    {
                        ItemUnit item = ItemManager.Inst.CreateItem(tempData.ID);
                        ItemManager.Inst.AddItem(item);
                    }
                    //修改SaleIndex值
                    if (GameMain.saveData.SaleIAPCurrentIndex % 2 == 0)
                    {
                        GameMain.saveData.SaleIAPCurrentIndex = GameMain.saveData.SaleIAPCurrentIndex + 1;
                    }
                    else
                    {
                        if (GameMain.saveData.SaleIAPCurrentIndex >= SaleIAPList.Count - 1)
                        {
                            GameMain.saveData.SaleIAPCurrentIndex = 0;
                        }
                        else
                        {
                            GameMain.saveData.SaleIAPCurrentIndex = GameMain.saveData.SaleIAPCurrentIndex + 1;
                        }
                        GameMain.saveData.SaleIAPStartTimeTicks = GameMain.saveData.SaleIAPStartTimeTicks - GameMain.SALEIAP_RENEW_HOUR * CommonFunction.TICKS_PER_HOUR;
                    }
                    GameMain.Inst.Save();
                    //觸發購買後購買顯示
                    if (tempData.Amount != 1)
                    {
                        IAPGetLabelStringID = 50482;
                    }
                    else
                    {
                        IAPGetLabelStringID = 50483;
                    }
                    OpenIAPComplete();
                }
            }
        }
        else
        {
            // A null result only logs; the loading page was already closed at the top of the
            // method.
            print("IAP 回來的 data 是空的");
        }
    }
    //道具或怪物信息
    public void OpenMonsterInfoBoard()
    {
        // Works on IAPData from the last OpenSale, and on the panel widgets cached there.
        if(IAPData!=null)
        {
            if (IAPData.ContentType == 1)
            {
                EnemyInfoObj.gameObject.SetActive(true);
                MonsterData monData = DataTableManager.GetMonsterData(IAPData.ID);
                EnemyInfoAttribute.spriteName = monData.GetAttributeIcon();
                EnemyInfoOccupation.spriteName = monData.GetOccuIcon();
                EnemyInfoName.text = DataTableManager.GetTableString(monData.NameID);
                EnemyInfoHpText.text = DataTableManager.GetTableString(50022);
                // Both sides of the HP text are the level-1 HP from PlayerBaseUnit.GetHp, shown as
                // a full bar.
                EnemyInfoHpLabel.text = PlayerBaseUnit.GetHp(monData, 1) + "/" + PlayerBaseUnit.GetHp(monData, 1);
                EnemyInfoAtkText.text = DataTableManager.GetTableString(50023);
                EnemyInfoAtkLabel.text = PlayerBaseUnit.GetAtk(monData, 1).ToString();
                //技能
                SkillData skillData = DataTableManager.GetSkillData(monData.Skill1);
                // Only the monster's first skill (Skill1) is shown.
                EnemyInfoSkillTitleLabel.text = DataTableManager.GetTableString(skillData.NameID);
                EnemyInfoSkillContentLabel.text = DataTableManager.GetTableString(skillData.Descripts);
            }
            else if (IAPData.ContentType == 2)
            {
                ItemTipObj.gameObject.SetActive(true);
                ItemData tempItem = DataTableManager.GetItemData(IAPData.ID);
                if (tempItem.UseClass == 4)
                {
                    // For UseClass 4 items, the {#a} placeholder in the description is replaced
                    // with the item's SalePrice.
                    ItemTipContentLabel.text = DataTableManager.GetTableString(tempItem.FuncDescripts).Replace("{#a}", tempItem.SalePrice.ToString());
                }
                else
                {
                    ItemTipContentLabel.text = DataTableManager.GetTableString(tempItem.FuncDescripts);
                }
            }
        } 
    }

    //關閉道具或怪物信息
    public void CloseMonsterInfoBoard()
    {
        // Hides both panels, whichever one was opened.
        EnemyInfoObj.gameObject.SetActive(false);
        ItemTipObj.gameObject.SetActive(false);
    }

    //要可留意IAP取得時，是否影響到Sale關閉
    void OpenIAPComplete()
    {
        // Marks the purchase done so that CloseIAPComplete will close the page on the next tap.
        IsBuyComplete = true;
        SalePageObj.transform.Find("Sale").gameObject.SetActive(false);
        SalePageObj.transform.Find("BuyEfLabel").gameObject.SetActive(true);
        // IAPGetLabelStringID must already be set by the calling purchase branch, since its string
        // is read here.
        SalePageObj.transform.Find("BuyEfLabel").GetComponent<UILabel>().text = DataTableManager.GetTableString(IAPGetLabelStringID);

        // The effect may be null; then only the result message is shown.
        IAPfx = ParticlePool.Inst.LoadParticle(9835);
        if (IAPfx != null)
        {
            IAPfx.gameObject.SetActive(true);
            NGUITools.SetLayer(IAPfx.gameObject, 18);
        }
    }

    //關閉東西購買完成頁面
    public void CloseIAPComplete()
    {
        // Taps before a purchase are ignored, so the result panel cannot be closed before it has
        // appeared.
        if (IsBuyComplete)
        {
            CloseSalePage();
        }
    }

    public void CloseSalePage()
    {
        // The camera goes back to mode 1, matching Init.
        GameMain.Inst.toolToggle3DCamera(1);
        SalePageObj.gameObject.SetActive(false);
        if (IAPfx != null)
        {
            // The effect is only deactivated here, not destroyed.
            IAPfx.gameObject.SetActive(false);
        }
        if (IAPMon != null)
        {
            // The model is removed at once with DestroyImmediate rather than Destroy, so it is
            // gone before the next OpenSale creates another.
            DestroyImmediate(IAPMon);
        }
        // The gold label is refreshed here because the gold purchase paths change Gold without
        // updating the label.
        GoldLabel.text = GameMain.saveData.Gold.ToString();
    }

    int GetSaleDataIndex()
    {
        // Works out which offer pair the current time falls in and writes the pair's single-unit
        // index into the save when the saved index belongs to another pair; the return value
        // repeats saveData.SaleIAPCurrentIndex, which callers read directly.
        long tempTime = 0;
        long tempDate = System.DateTime.Now.Ticks;
        tempTime = tempDate - GameMain.saveData.SaleIAPStartTimeTicks;
        int getSaleDataIndexSegment = 0;
        //取得兩個間隔的小時數
        while (tempTime >= CommonFunction.TICKS_PER_HOUR * GameMain.SALEIAP_RENEW_HOUR)
        {
            // Repeated subtraction counts how many whole intervals of SALEIAP_RENEW_HOUR hours
            // have passed since SaleIAPStartTimeTicks; a negative elapsed time gives zero.
            tempTime = tempTime - CommonFunction.TICKS_PER_HOUR * GameMain.SALEIAP_RENEW_HOUR;
            getSaleDataIndexSegment++;
        }
        //小時內讓他在歸零，變成正常的Index
        int tempNum = getSaleDataIndexSegment;
        // With 20 offers there are 10 pairs, so the slot repeats every 10 intervals.
        if (getSaleDataIndexSegment >= (SaleIAPList.Count / 2))
        {
            // Example: 23 whole intervals gives slot 23 % 10 = 3, which is pair indices 6 and 7.
            tempNum = getSaleDataIndexSegment % (SaleIAPList.Count / 2);
        }
        //判斷檢查給上面的數值，來判斷現在應該是甚麼index，與目前紀錄的不同，就改回目前應有的index
        if ((GameMain.saveData.SaleIAPCurrentIndex / 2) != tempNum)
        {
            // Any index from another pair is reset to the single-unit offer of the current slot,
            // while a saved odd index in the same pair is kept, which preserves the step to the
            // ten-unit offer after a single purchase.
            GameMain.saveData.SaleIAPCurrentIndex = tempNum * 2;
        }
        return GameMain.saveData.SaleIAPCurrentIndex;
    }


    //===============================================編輯角色頁面===============================================

    public void OpenEditPlayerName()
    {
        // Editing the name also starts with a connection check; success goes to
        // CheckEditPlayerSuccess.
        DBControlManager.Inst.ToCheckConnect(CheckEditPlayerSuccess, CheckConnectEditPlayerFault, true);
    }

    void CheckEditPlayerSuccess()
    {
        // Players without an inherit password get a dialog instead of the edit page, matching the
        // title rule in Init.
        if (GameMain.saveData.Inherit_Pwd == string.Empty)
        {
            UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(50434), null);
        }
        else
        {
            EditPlayerNameObj.gameObject.SetActive(true);
            EditPlayerNameObj.transform.Find("Title").GetComponent<UILabel>().text = DataTableManager.GetTableString(50450);
            EditPlayerNameObj.transform.Find("InputLabel").GetComponent<UILabel>().text = DataTableManager.GetTableString(50451);
            // The old name is shown from the save, the rest from the string table.
            EditPlayerNameObj.transform.Find("InputOldName").GetComponent<UILabel>().text = GameMain.saveData.Inherit_Name;
            EditPlayerNameObj.transform.Find("InputNewLabel").GetComponent<UILabel>().text = DataTableManager.GetTableString(50452);
            EditPlayerNameObj.transform.Find("Alert").GetComponent<UILabel>().text = DataTableManager.GetTableString(50472);
            EditPlayerNameObj.transform.Find("OKBtn/Label").GetComponent<UILabel>().text = DataTableManager.GetTableString(50063);
            // The new-name field is filled with a table string as placeholder text;
            // SendEditPlayerName refuses that exact text, so an untouched field cannot be
            // submitted.
            EditPlayerNameObj.transform.Find("InputNewName").GetComponent<UILabel>().text = DataTableManager.GetTableString(50345);
            // The scale tween is rewound each time so the page animates in from its start.
            TweenScale tween = EditPlayerNameObj.GetComponent<TweenScale>();
            tween.ResetToBeginning();
            tween.PlayForward();
        }
    }

    void CheckConnectEditPlayerFault(enumErrorCode value)
    {
        UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(50202), null);
    }

    public void CloseEditPlayerName()
    {
        TweenScale TweenScaleTransition = EditPlayerNameObj.GetComponent<TweenScale>();
        // Closing just deactivates the page, with no closing animation.
        EditPlayerNameObj.gameObject.SetActive(false);
    }

    public void SendEditPlayerName()
    {
        // Renaming costs 100 gold, checked before any validation.
        if (GameMain.saveData.Gold < 100)
        {
            UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(50454), null);
        }
        else
        {
            // The name is read from the UILabel text itself, the same label the placeholder was
            // written into.
            string inputName = EditPlayerNameObj.transform.Find("InputNewName").GetComponent<UILabel>().text;
            //確認空值、特殊字元、職業名稱沿用
            if (inputName != null)
            {
                // The name fails when GameMain.ValidCharacter rejects it or when it still equals
                // the placeholder text.
                if (GameMain.Inst.ValidCharacter(inputName) == false || inputName == DataTableManager.GetTableString(50345))
                {
                    UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(50362), null);
                    return;
                }

                //確認字數上限
                if (inputName.Length > 128)
                {
                    // Names longer than 128 characters are refused.
                    UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(50365), null);
                    return;
                }

                // The name is stored only after passing every check; the empty check follows.
                TempName = inputName;
            }
            else
            {
                UI000_Common.Inst.ShowConfirmDialog("名稱輸入框的內容有錯", null);
                return;
            }

            //確認有輸入內容
            if (TempName == string.Empty)
            {
                // An empty name shows a dialog; no gold is taken.
                UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(50359), null);
                return;
            }
            else
            {
                // The 100 gold is deducted before the upload; UploadFault adds it back, and
                // UploadComplete is where the save is written.
                GameMain.saveData.Gold = GameMain.saveData.Gold - 100;
                // Sends the inherit code, password and new name to the server; the name in the
                // save changes only when the upload succeeds.
                DBControlManager.Inst.SendInheritData(GameMain.saveData.Inherit_Code, GameMain.saveData.Inherit_Pwd, TempName, UploadComplete, UploadFault);
            }
        }
    }

    void UploadComplete(string text)
    {
        // On success the pending name becomes Inherit_Name, the edit page, title and gold label
        // are refreshed, and the save is written.
        UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(50453), null);
        GameMain.saveData.Inherit_Name = TempName;
        EditPlayerNameObj.transform.Find("InputOldName").GetComponent<UILabel>().text = GameMain.saveData.Inherit_Name;
        TitleLabel.text = GameMain.saveData.Inherit_Name;
        Inst.GoldLabel.text = GameMain.saveData.Gold.ToString();
        CloseEditPlayerName();
        GameMain.Inst.Save();
    }

    void UploadFault(enumErrorCode value)
    {
        // SAVE_WAITFORTIME gets its own message; every other error code shows DBControlManager's
        // general error text.
        if (value == enumErrorCode.SAVE_WAITFORTIME)
        {
            UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(50455), null);
        }
        else
        {
            //資料錯誤顯示
            UI000_Common.Inst.ShowConfirmDialog(DBControlManager.Inst.GeneralErrorString(value), null);
        }
        // The pending name is dropped and the 100 gold taken in SendEditPlayerName is refunded;
        // nothing is saved here.
        TempName = string.Empty;
        GameMain.saveData.Gold = GameMain.saveData.Gold + 100;
    }

    //----------道具、評價時間----------
    void FixedUpdate()
    {
        // Runs every physics step to keep the timers and counters live, reading everything from
        // save data.
        if (GameMain.saveData.UseItemID != 0)
        {
            long temp = GameMain.saveData.UseItemEndTime - System.DateTime.Now.Ticks;
            // Only a positive remaining time updates the label, so once the end time passes the
            // last shown value stays on screen.
            if (temp > 0)
            {
                System.TimeSpan ts = new System.TimeSpan(temp);
                // Only the Minutes and Seconds parts of the TimeSpan are printed.
                ItemEffectTimeLabel.text = ts.Minutes.ToString("00") + ":" + ts.Seconds.ToString("00");
            }
        }

        if (GameMain.saveData.UseAdBuff)
        {
            long temp = GameMain.saveData.UseAdBuffEndTime - System.DateTime.Now.Ticks;
            if (temp > 0)
            {
                System.TimeSpan ts = new System.TimeSpan(temp);
                BuffEffectTimeLabel.text = ts.Minutes.ToString("00") + ":" + ts.Seconds.ToString("00");
            }
        }

        // Energy and its recovery timer are redrawn every step, so other code can change
        // saveData.Energy without telling this page.
        MoveLabel.text = GameMain.saveData.Energy.ToString();
        EnergyRcTimeLabel.text = GameMain.Inst.funcGetRecoverEnergyTimerString();

        //自動抓時間啟動
        if (GameMain.saveData.SaleIAPStartTimeTicks != 0)
        {
            // A start time of 0 disables the sale countdown and its automatic closing.
            long tempTime = 0;
            long tempDate = System.DateTime.Now.Ticks;
            tempTime = tempDate - GameMain.saveData.SaleIAPStartTimeTicks;
            //利用間格小時數扣除出現的Ticks數，直到低於一個間隔為止，就可以知道目前該作甚麼
            while (tempTime >= CommonFunction.TICKS_PER_HOUR * GameMain.SALEIAP_RENEW_HOUR)
            {
                // Leaves tempTime as the time already spent in the current interval, the same
                // whole-interval count GetSaleDataIndex uses.
                tempTime = tempTime - CommonFunction.TICKS_PER_HOUR * GameMain.SALEIAP_RENEW_HOUR;
            }
            // Remaining time is one interval minus the time already spent, shown as hours, minutes
            // and seconds.
            System.TimeSpan ts = new System.TimeSpan(CommonFunction.TICKS_PER_HOUR * GameMain.SALEIAP_RENEW_HOUR - tempTime);
            //打開頁面時間、依序印出該時間剩時間
            SaleLastTimeLabel.text = ts.Hours.ToString("00") + ":" + ts.Minutes.ToString("00") + ":" + ts.Seconds.ToString("00");
            //計算不到一秒時，即關閉Sale頁
            if (tempTime <= (CommonFunction.TICKS_PER_SECOND))
            {
                // Whenever less than one second of the interval has passed, the sale page is
                // closed. For example, at interval plus half a second, tempTime is half a second
                // and the page closes, so an open offer is not kept across a change of slot.
                CloseSalePage();
            }
        }
    }

}
