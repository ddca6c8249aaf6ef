/*
 * Runs the slime feeding screen. A 3D slime wanders between preset points. Taps earn coins and
 * pull a treasure rock's finish time earlier. Feeding it materials or a caught monster adds
 * experience and fills a gauge capped at 100, and a full gauge plus coins spawns a monster picked
 * by weighted rolls that all read saveData.EattedItems. Init must run before the slime is touched,
 * since it rebuilds the model and the talent-derived tap values. Exits to other screens go through
 * CloseUIClear, which destroys the slime and stops the move timer.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class UI012_EatMain : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so it refers to the instance that woke most recently; other screens and
    /// callbacks reach this panel through it.
    /// </summary>
    public static UI012_EatMain Inst;

    /// <summary>
    /// Current slime activity. checkSlimeCanDoingState compares the enum ordinals, so the
    /// declaration order below is part of the rules. Evolutioning also blocks the treasure, the
    /// navigation buttons and generation.
    /// </summary>
    private EatSlimeState SlimeState;
    private enum EatSlimeState
    {
        /// <summary>
        /// Ordinals are Move 0, Attacking 1, Evolution 2, Evolutioning 3. A tap attack goes through
        /// only while the current ordinal is 1 or lower.
        /// </summary>
        Move,Attacking,Evolution,Evolutioning
    }

    public uint MonsterID;

    #region 上邊UI

    #region 腳色資訊面板
    private UILabel CoinLabel;
    private UILabel GoldLabel;
    private UILabel TitleLabel;
    private UILabel PlayerLevel;
    private UISprite PlayerExp;
    private UILabel HeartLabel;
    private UILabel HeartMaxLabel;
    private UILabel MoveLabel;
    private UILabel MoveMaxLabel;
    private UILabel EnergyRcTimeLabel;
    #endregion

    #endregion

    #region 下方面板
    private UILabel EatCoinLabel;
    private UILabel EatBtnLabel;
    private UILabel MonElementLabel;
    private UILabel MonItemsLabel;
    private UISprite SlimeTypeIcon;
    /// <summary>
    /// Pulse tween on the generation button. It is enabled and replayed whenever the gauge is at
    /// 100; otherwise it is disabled and the scale is reset to 1 so it doesn't freeze mid-pulse.
    /// </summary>
    private TweenScale EatBtnTweenS;

    private UILabel BackBtnLabel;
    private UILabel AbilityBtnLabel;
    private UILabel ItemBtnLabel;
    private UILabel PeryBtnLabel;

    /// <summary>
    /// Hidden template that PlayGetItemAnimation clones into GetItemPool, one clone per dropped
    /// item kind; CloseUIClear destroys the pool's children.
    /// </summary>
    private GameObject GetItemInst;
    private GameObject GetItemPool;

    /// <summary>
    /// Badge on the talent button, shown by Init only while unspent talent points remain.
    /// </summary>
    private GameObject TalentPointObj;
    private UILabel TalentPointLabel;

    #endregion

    /// <summary>
    /// Countdown label, mask, icon and background of the treasure rock; LateUpdate rewrites the
    /// label and mask every frame.
    /// </summary>
    private UILabel SlimeTreasureTimeLabel;
    private UISprite SlimeTreasureIcon;
    private UISprite SlimeTreasureIconMask;
    private UISprite SlimeClickTapIcon;
    private UISprite TreasureResultTip;
    private UISprite SlimeTreasureBg;

    /// <summary>
    /// Child named Hp_offset on the slime. LateUpdate keeps the tap hint over it; it is null until
    /// Init builds the slime.
    /// </summary>
    private Transform SlimeTapOriginTransfrom;
    private Animator SlimeStoneRackAnim;

    #region 史萊姆
    /// <summary>
    /// Ticks left until the treasure opens, recomputed each LateUpdate from
    /// saveData.SlimeTreasureFinishTime. Exactly 0 means ready, and that exact value is what
    /// OpenTreasure and LateUpdate test.
    /// </summary>
    private long SlimeLessOpenTimeTicks;
    /// <summary>
    /// Coins per completed tap, computed in Init from the base amount, talent 7 and the slime
    /// level.
    /// </summary>
    private int SlimeClickCoin;
    /// <summary>
    /// Bonus gold chance per tap on a 1/10000 scale, compared with a roll of 1 to 10000 in
    /// SlimeAttackFinish. Init computes it from the base rate plus talent 8.
    /// </summary>
    private int GetGoldRate;
    /// <summary>
    /// Slime model built by Init and destroyed by CloseUIClear, so each reinitialisation gets a
    /// fresh instance and fresh child references.
    /// </summary>
    private GameObject Slime;
    private bool IsMoving;
    private bool IsEvoing;
    /// <summary>
    /// Child named Atk_offset on the slime; tap effects start here.
    /// </summary>
    private Transform SlimeAttackPosTransform;
    /// <summary>
    /// Destination picked by SlimeMoveDecide and used by the following SlimeStartMove.
    /// </summary>
    private Transform SlimeNextPoint;
    /// <summary>
    /// Animator found in the slime's children. The movement, tap and eat code drive it by state
    /// names such as idle, move, attack, eat and evolution.
    /// </summary>
    private Animator SlimeAnim;
    #endregion

    #region 3D動畫物件
    private GameObject MaterialRateObj;
    private Transform ExpPlusValue;
    private Transform MonElementPlusValue;

    /// <summary>
    /// Taps counted while the 5x bonus is off. When the count reaches SlimeClickAdShowLimit a
    /// rewarded ad is offered and the count restarts at 0.
    /// </summary>
    private int SlimeClickCounter;
    /// <summary>
    /// Particle instances shared by the eat and evolve coroutines. fx1 also parents the eaten 3D
    /// models, and because these are fields, a second coroutine started before the first ends
    /// replaces the references.
    /// </summary>
    private FXMotion fx;
    private FXMotion fx1;
    private FXMotion fx2;

    /// <summary>
    /// Set when experience gained while eating raises the slime level. Open and the eat coroutines
    /// then hand over to the level-up panel, and LevelUpEnd clears it.
    /// </summary>
    private bool IsLevelUp;

    private GameObject Coin5Obj;
    private UILabel Coin5Label;
    /// <summary>
    /// Tick time at which the 5x tap bonus ends, with 0 or less meaning no bonus. AdRewardPlayEnd
    /// sets it, and Init or LateUpdate zero it once it has passed.
    /// </summary>
    private long Coin5EndTime;

    #endregion

    private void Awake()
    {
        // Every UI reference is cached here by hierarchy path. Renaming or moving a child in the
        // prefab makes its Find return null, and the GetComponent call on it then throws.
        Inst = this;
        #region 腳色狀態面板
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
        #endregion

        #region 天賦點數
        TalentPointObj = transform.Find("UnderPanel/AbilityObj/TalentPoint").gameObject;
        TalentPointLabel = transform.Find("UnderPanel/AbilityObj/TalentPoint/TalentPointLabel").GetComponent<UILabel>();
        #endregion

        #region 下方面板
        EatCoinLabel = transform.Find("UnderPanel/EatCoinLabel").GetComponent<UILabel>();
        EatBtnLabel = transform.Find("UnderPanel/EatBtnObj/EatBtnLabel").GetComponent<UILabel>();
        MonElementLabel = transform.Find("UnderPanel/MonElementLabel").GetComponent<UILabel>();
        SlimeTypeIcon = transform.Find("UnderPanel/SlimeEvoAttri").GetComponent<UISprite>();
        MonItemsLabel = transform.Find("UnderPanel/MonItemsLabel").GetComponent<UILabel>();
        EatBtnTweenS = transform.Find("UnderPanel/EatBtnObj").GetComponent<TweenScale>();
        // The floating gain labels, drop template and rate panel start hidden; the eat paths and
        // the rate view turn them on when needed.
        MonItemsLabel.gameObject.SetActive(false);

        GetItemInst = transform.Find("GetItemObj").gameObject;
        GetItemInst.SetActive(false);
        GetItemPool = transform.Find("GetItemPool").gameObject;

        BackBtnLabel = transform.Find("UnderPanel/BackObj/BackLabel").GetComponent<UILabel>();
        AbilityBtnLabel = transform.Find("UnderPanel/AbilityObj/BackLabel").GetComponent<UILabel>();
        ItemBtnLabel = transform.Find("UnderPanel/ItemObj/BackLabel").GetComponent<UILabel>();
        PeryBtnLabel = transform.Find("UnderPanel/PeryBg/BackLabel").GetComponent<UILabel>();
        #endregion

        MonElementPlusValue = transform.Find("MonElementPlusValue");
        MonElementPlusValue.gameObject.SetActive(false);
        ExpPlusValue = transform.Find("ExpPlusValue");
        ExpPlusValue.gameObject.SetActive(false);

        MaterialRateObj = transform.Find("EatMaterialRateVew").gameObject;
        MaterialRateObj.SetActive(false);

        Coin5Obj = transform.Find("Con5Obj").gameObject;
        Coin5Label = transform.Find("Con5Obj/rockTime").GetComponent<UILabel>();

        // The panel starts hidden, and Init turns it back on at its end. The lookups after this
        // still succeed because Awake keeps running and Transform.Find also finds inactive
        // children.
        gameObject.SetActive(false);

        SlimeTreasureTimeLabel = transform.Find("rackObj/rockTime").GetComponent<UILabel>();
        SlimeTreasureIcon = transform.Find("rackObj/rockTreasure").GetComponent<UISprite>();
        SlimeTreasureIconMask = transform.Find("rackObj/rockCDMask").GetComponent<UISprite>();
        SlimeTreasureBg = transform.Find("rackObj/rockBg").GetComponent<UISprite>();
        SlimeClickTapIcon = transform.Find("TapTip").GetComponent<UISprite>();
        TreasureResultTip = transform.Find("TreasureResultTip").GetComponent<UISprite>();
        SlimeStoneRackAnim = transform.Find("rackObj").GetComponent<Animator>();
        // The rock animator stays disabled until the first completed tap turns it on to play the
        // rocker clip.
        SlimeStoneRackAnim.enabled = false;
        // Move points come from GameMain's scene object in child order. Index 0 is the spawn and
        // evolution spot used throughout this class.
        for (int i = 0; i < GameMain.Inst.SlimeEatMovePoints.transform.childCount; i++)
        {
            SlimeMovePoints.Add(GameMain.Inst.SlimeEatMovePoints.transform.GetChild(i));
        }
    }

    /// <summary>
    /// Filled once in Awake. SlimeMoveDecide steps to a neighbouring index, so it needs at least
    /// two points to find one that differs from the slime's position.
    /// </summary>
    private List<Transform> SlimeMovePoints = new List<Transform>();
    /// <summary>
    /// Number of counted taps after which ViewADs is called.
    /// </summary>
    private int SlimeClickAdShowLimit = 500;
    /// <summary>
    /// Items from the latest ToEatting call. ToEattingAnimation builds its 3D models from this
    /// field rather than from its parameter.
    /// </summary>
    private List<ItemUnit> LastMaterialItems = new List<ItemUnit>();
    /// <summary>
    /// 3D models attached for an eat animation and destroyed once that animation has shown them.
    /// </summary>
    private List<GameObject> Animation3DObjs = new List<GameObject>();
    /// <summary>
    /// 史萊姆平時的採收間隔時間 10000000f = 1sec
    /// </summary>
    private long ClickSubtrackTime = TimeSpan.TicksPerSecond;

    /// <summary>
    /// 開啟
    /// </summary>
    public void Open()
    {
        // Saves, then lets Init build the slime before SlimeMoveOnSchedule uses it. The order
        // matters because SlimeMoveDecide reads Slime and SlimeAnim, which only Init assigns.
        GameMain.Inst.Save();
        Init();
        SlimeMoveOnSchedule();
        UI000_Common.Inst.OpenAlphaMask(0.3f, 1);

        // IsLevelUp can still be set from an earlier eat when the panel reopens. In that case the
        // scene is torn down and the level-up panel shows instead; LevelUpEnd rebuilds the scene
        // afterwards.
        if (IsLevelUp)
        {
            CloseUIClear();
            UI028_LevelUpPanel.Inst.Open(LevelUpEnd);
        }
        else
        {
            // Tutorial step 7 comes first. Step 7_2 follows only once 7 is done and the gauge
            // stands at exactly 100.
            if (UI030_NewLession.Inst != null && GameMain.saveData.NewTeachIsOvered_7 == false)
            {
                UI030_NewLession.Inst.Open("7");
            }
            if (UI030_NewLession.Inst != null && GameMain.saveData.NewTeachIsOvered_7_2 == false && GameMain.saveData.NewTeachIsOvered_7 == true && GameMain.saveData.EatMonElement == 100)
            {
                UI030_NewLession.Inst.Open("7_2");
            }
            // Steps 7_4 and 7_5 point at the material and monster buttons. The argument is 1 when
            // both are pending, 2 when only 7_4 is, and 3 when only 7_5 is.
            if (UI030_NewLession.Inst != null && GameMain.saveData.NewTeachIsOvered_7)
            {
                if (!(GameMain.saveData.NewTeachIsOvered_7_4 && GameMain.saveData.NewTeachIsOvered_7_5))
                {
                    if (!GameMain.saveData.NewTeachIsOvered_7_4 && !GameMain.saveData.NewTeachIsOvered_7_5)
                    {
                        UI030_NewLession.Inst.NewLession7_Open(1);
                    }
                    else if (!GameMain.saveData.NewTeachIsOvered_7_4)
                    {
                        UI030_NewLession.Inst.NewLession7_Open(2);
                    }
                    else if (!GameMain.saveData.NewTeachIsOvered_7_5)
                    {
                        UI030_NewLession.Inst.NewLession7_Open(3);
                    }
                }
            }
        }
    }

    /// <summary>
    /// 讀取初始內容
    /// </summary>
    private void Init()
    {
        //UILabel變更事件
        CoinLabel.text = GameMain.saveData.Coin.ToString();
        // Every label is refreshed from saveData. Init runs on each open and again at the start of
        // each eat, so the labels always show the saved values at that moment.
        GoldLabel.text = GameMain.saveData.Gold.ToString();
        TitleLabel.text = DataTableManager.GetTableString(50046);//稱號-溫泉區
        PlayerLevel.text = GameMain.saveData.Level.ToString();
        PlayerExp.fillAmount = GameMain.Inst.funcGetExpLineFloat();
        HeartLabel.text = GameMain.saveData.Hp.ToString();
        // The heart maximum is shown as a fixed 10.
        HeartMaxLabel.text = "/" + 10.ToString();
        MoveMaxLabel.text = "/" + GameMain.saveData.EnergyLimitValue.ToString();
        //下邊面板
        EatBtnLabel.text = DataTableManager.GetTableString(50039);//紅色反應
        //後退按鈕
        BackBtnLabel.text = DataTableManager.GetTableString(50027);//後退
        AbilityBtnLabel.text = DataTableManager.GetTableString(50040);//史萊姆天賦
        ItemBtnLabel.text = DataTableManager.GetTableString(50104);//史萊姆道具
        PeryBtnLabel.text = DataTableManager.GetTableString(50044);//週年慶活動開啟前提示
        //100%開啟紅色反應
        //如果愛屬性值有超過
        //YES:開啟紅色特效且可以點擊
        //No:反應鍵轉換為灰色，且不可點擊
        MonElementLabel.text = GameMain.saveData.EatMonElement.ToString() + " / " + 100;
        // At 100 or more the generation button pulses from the start of its tween; below 100 the
        // pulse is stopped and the scale reset.
        if (GameMain.saveData.EatMonElement >= 100)
        {
            EatBtnTweenS.enabled = true;
            EatBtnTweenS.ResetToBeginning();
            EatBtnTweenS.PlayForward();
        }
        else
        {
            EatBtnTweenS.enabled = false;
            EatBtnTweenS.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        }

        // Restores the bonus countdown. An expired end time is zeroed here and LateUpdate hides
        // the object on its next pass; until then the label keeps its previous text.
        if (Coin5EndTime <= 0)
            Coin5Obj.SetActive(false);
        else
        {
            Coin5Obj.SetActive(true);
            if (Coin5EndTime - DateTime.Now.Ticks <= 0)
            {
                Coin5EndTime = 0;
            }
            else
            {
                TimeSpan Temp = new TimeSpan(Coin5EndTime - DateTime.Now.Ticks);
                // Only minutes and seconds are shown, which covers the 30 second bonus that
                // AdRewardPlayEnd grants.
                Coin5Label.text = Temp.Minutes.ToString("00") + ":" + Temp.Seconds.ToString("00");
            }
        }

        ChangeSlimeTypeIcon();

        EatCoinLabel.text = getTalentGeneralCoin().ToString();
        SlimeClickTapIcon.gameObject.SetActive(true);
        MonElementPlusValue.gameObject.SetActive(false);
        MonItemsLabel.gameObject.SetActive(false);
        // The badge count comes from UI017_Talent, which is read twice here.
        if (UI017_Talent.Inst.GetTalentPointAmount() > 0)
        {
            TalentPointObj.SetActive(true);
            TalentPointLabel.text = UI017_Talent.Inst.GetTalentPointAmount().ToString();
        }
        else
        {
            TalentPointObj.SetActive(false);
        }

        //3D
        GameMain.Inst.toolToggle3DCamera(16);
        Slime = GameMain.Inst.toolGetSlimeFromData();
        SlimeAnim = Slime.GetComponentInChildren<Animator>();
        // Each Init puts the new slime at move point 0, the same spot the evolution animations
        // use.
        Slime.transform.position = SlimeMovePoints[0].position;
        SlimeAttackPosTransform = Slime.transform.Find("Atk_offset");
        SlimeTapOriginTransfrom = Slime.transform.Find("Hp_offset");
        NGUITools.SetLayer(Slime, 16);

        SlimeClickCounter = 0;
        SlimeState = EatSlimeState.Move;

        // SlimeStartMove and SlimeAttackClick act only while this tween exists. The generation
        // coroutines destroy it, which keeps the slime from walking or being tapped during them.
        if (Slime.GetComponent<TweenPosition>() == null)
        {
            Slime.AddComponent<TweenPosition>().enabled = false;
        }
        {
            TalentData tTemp = DataTableManager.GetTalentData(7);
            // Example: a base of 10, a talent 7 value of 3 and slime level 27 give 10 + 3 + 27 / 5
            // = 18 coins per tap, since integer division drops the remainder.
            SlimeClickCoin = GameMain.Inst.SlimeClickBaseMoney + tTemp.GetTalentPercect(GameMain.saveData.TalentLevel[7]) + (int)GameMain.Inst.getSlimeLevel(0) / 5;
            TalentData tTemp2 = DataTableManager.GetTalentData(6);
            // Talent 6 lengthens the time cut per tap. With a one second base and a 25 percent
            // talent, the cut is 1s + 1s × 25 / 100 = 1.25 seconds of ticks.
            ClickSubtrackTime = GameMain.Inst.SlimeClickBaseSubtrackTime + (long)(GameMain.Inst.SlimeClickBaseSubtrackTime * (int)tTemp2.GetTalentPercect(GameMain.saveData.TalentLevel[6]) / 100.0f);
            TalentData tTemp3 = DataTableManager.GetTalentData(8);
            // The talent value is added as raw units on the 1/10000 scale, so a value of 20 adds
            // 0.2 percentage points.
            GetGoldRate = GameMain.Inst.SlimeClickBaseGetGoldRate + tTemp3.GetTalentPercect(GameMain.saveData.TalentLevel[8]);

            // Negative remaining time is clamped to 0, which marks the treasure as ready.
            SlimeLessOpenTimeTicks = GameMain.saveData.SlimeTreasureFinishTime - DateTime.Now.Ticks;
            // The sprite name is built from the stored rarity index, so each rarity 0 to 4 needs a
            // matching TreasR sprite.
            SlimeTreasureIcon.spriteName = "TreasR" + GameMain.saveData.SlimeTreasureRare;
            if (SlimeLessOpenTimeTicks < 0)
            {
                SlimeLessOpenTimeTicks = 0;
                SlimeTreasureTimeLabel.text = "00:00:00";
            }
            else
            {
                // Remaining ticks are formatted through a DateTime, so only the hour-of-day part
                // appears and the label runs up to 23:59:59.
                DateTime Temp = new DateTime(SlimeLessOpenTimeTicks);
                SlimeTreasureTimeLabel.text = Temp.Hour.ToString("00") + ":" + Temp.Minute.ToString("00") + ":" + Temp.Second.ToString("00");
            }

            // Picks the cracked-rock stage from the three break marks at 25, 50 and 75 percent of
            // the wait. The loop runs from the last mark down, so the lowest index still after the
            // finish time wins. A finish pulled below the 75 percent mark shows rock_02, below 50
            // rock_03, and below 25 rock_04.
            SlimeTreasureBg.spriteName = "rock_01";
            int Tcount = GameMain.saveData.SlimeTreasureBrokeTime.Count;
            for (int i = Tcount - 1; i >= 0; i--)
            {
                if (GameMain.saveData.SlimeTreasureFinishTime < GameMain.saveData.SlimeTreasureBrokeTime[i])
                {
                    if (i == 0)
                    {
                        SlimeTreasureBg.spriteName = "rock_04";
                    }
                    else if (i == 1)
                    {
                        SlimeTreasureBg.spriteName = "rock_03";
                    }
                    else if (i == 2)
                    {
                        SlimeTreasureBg.spriteName = "rock_02";
                    }
                }
            }
            // The panel is shown only after all state above is ready, undoing the SetActive(false)
            // from Awake.
            gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Rolls a treasure rarity 0 to 4 from five 20-point bands. The int roll is 0 to 100, because
    /// Range excludes its max, so band 0 takes 21 values and the others 20 each. A roll of 45
    /// passes the running totals 20 and 40 and stops at 60, giving 2.
    /// </summary>
    private int GetTreasureRare()
    {
        List<int> RareRate = new List<int>();
        int RareSelector = 0;
        int RareRateCondition = 0;
        int reward = 0;
        RareRate.Add(20);
        RareRate.Add(20);
        RareRate.Add(20);
        RareRate.Add(20);
        RareRate.Add(20);

        RareSelector = UnityEngine.Random.Range(0, 101);
        for (int i = 0; i < RareRate.Count; i++)
        {
            RareRateCondition += RareRate[i];
            if (RareRateCondition >= RareSelector)
            {
                reward = i;
                break;
            }
        }
        return reward;
    }


    /// <summary>
    /// 點擊寶箱領取
    /// </summary>
    public void OpenTreasure()
    {
        // Ignored during an evolution, and until the countdown is exactly 0.
        if (SlimeState == EatSlimeState.Evolutioning)
            return;
        if (SlimeLessOpenTimeTicks == 0)
        {
            // A full item pack only shows a notice. The countdown stays at 0, so the treasure can
            // be opened again later.
            if (GameMain.Inst.CheckItemPackFull())
            {
                UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(50130));
            }
            else
            {
                List<ItemData> DataList = new List<ItemData>();
                // The stored rarity is 0-based, while the table lookup takes rarity + 1; 8 items
                // are requested.
                DataList = DataTableManager.GetItemFromRare(GameMain.saveData.SlimeTreasureRare + 1, 8);
                // The items go into the pack right after the dialog opens. GetNewTreasure, passed
                // as the dialog callback, starts the next countdown.
                UI000_Common.Inst.OpneSlimeGetItems(DataList, GetNewTreasure);
                for (int i = 0; i < DataList.Count; i++)
                {
                    ItemUnit iu = ItemManager.Inst.CreateItem(DataList[i].ID);
                    ItemManager.Inst.AddItem(iu);
                }
            }
        }
    }

    /// <summary>
    /// Starts a new treasure. It rolls a rarity, sets the start and finish times from
    /// TreasureWaitTime for that rarity, and records three break marks that drive the rock sprites.
    /// For a 4 hour wait starting at S, the marks fall at S + 1h, S + 2h and S + 3h.
    /// </summary>
    public void GetNewTreasure()
    {
        int Rare = GetTreasureRare();

        long Now = System.DateTime.Now.Ticks;
        GameMain.saveData.SlimeTreasureFinishTime = Now + GameMain.TreasureWaitTime[Rare];
        GameMain.saveData.SlimeTreasureStartTime = Now;
        // A fresh list replaces the old marks; the broken-rock sprite is reset to the whole stone
        // to match.
        GameMain.saveData.SlimeTreasureBrokeTime = new List<long>();
        GameMain.saveData.SlimeTreasureBrokeTime.Add(Now + (long)(GameMain.TreasureWaitTime[Rare] * 0.25));
        GameMain.saveData.SlimeTreasureBrokeTime.Add(Now + (long)(GameMain.TreasureWaitTime[Rare] * 0.5));
        GameMain.saveData.SlimeTreasureBrokeTime.Add(Now + (long)(GameMain.TreasureWaitTime[Rare] * 0.75));	//END
        SlimeTreasureBg.spriteName = "rock_01";

        GameMain.saveData.SlimeTreasureRare = Rare;
        // A non-zero value re-arms the countdown, and the next LateUpdate recomputes it from the
        // saved finish time.
        SlimeLessOpenTimeTicks = GameMain.TreasureWaitTime[Rare];
        SlimeTreasureIcon.spriteName = "TreasR" + GameMain.saveData.SlimeTreasureRare;
    }

    //倒數寶箱時間
    private void LateUpdate()
    {
        // Runs every frame. While the remaining time is 0 the ready tip stays visible and nothing
        // is recounted. Otherwise the remaining time is recomputed from the saved finish time, so
        // taps that move the finish time take effect on the next frame.
        if (SlimeLessOpenTimeTicks == 0)
        {
            SlimeTreasureTimeLabel.text = "00:00:00";
            SlimeTreasureIconMask.fillAmount = 0;
            TreasureResultTip.gameObject.SetActive(true);
        }
        else
        {
            SlimeLessOpenTimeTicks = GameMain.saveData.SlimeTreasureFinishTime - DateTime.Now.Ticks;
            TreasureResultTip.gameObject.SetActive(false);
            if (SlimeLessOpenTimeTicks <= 0)
            {
                SlimeLessOpenTimeTicks = 0;
                SlimeTreasureTimeLabel.text = "00:00:00";
                SlimeTreasureIconMask.fillAmount = 0;
            }
            else
            {
                DateTime Temp = new DateTime(SlimeLessOpenTimeTicks);
                SlimeTreasureTimeLabel.text = Temp.Hour.ToString("00") + ":" + Temp.Minute.ToString("00") + ":" + Temp.Second.ToString("00");
                // The mask fill is the remaining time over the full wait for the current rarity:
                // 15 minutes left of a 1 hour wait gives 0.25.
                SlimeTreasureIconMask.fillAmount = ((float)SlimeLessOpenTimeTicks) / GameMain.TreasureWaitTime[GameMain.saveData.SlimeTreasureRare];
            }
        }

        if (SlimeTapOriginTransfrom != null)
        {
            // Keeps the tap hint over the slime's Hp_offset child by projecting its world position
            // through the slime-eat camera into UI coordinates.
            SlimeClickTapIcon.transform.localPosition = GameMain.Inst.WorldPosTransUIPos(SlimeTapOriginTransfrom.position, GameMain.Inst.UI3DSlimeEatCamera.GetComponent<Camera>());
        }

        // The bonus clears itself: once the end time passes it is set to 0, and the object is
        // hidden on the following frame.
        if (Coin5EndTime <= 0)
            Coin5Obj.SetActive(false);
        else
        {
            Coin5Obj.SetActive(true);
            TimeSpan Temp = new TimeSpan(Coin5EndTime - DateTime.Now.Ticks);
            if (Temp.Ticks <= 0)
            {
                Coin5EndTime = 0;
            }
            else
            {
                Coin5Label.text = Temp.Minutes.ToString("00") + ":" + Temp.Seconds.ToString("00");
            }
        }

        // Energy and its recovery timer are refreshed every frame because they change over time
        // while this panel is open.
        MoveLabel.text = GameMain.saveData.Energy.ToString();
        EnergyRcTimeLabel.text = GameMain.Inst.funcGetRecoverEnergyTimerString();
    }

    /// <summary>
    /// 攻擊史萊姆
    /// </summary>
    public void SlimeAttackClick()
    {
        // A tap goes through only when GameMain's UI-state check on the tutorial panel passes and
        // checkSlimeCanDoingState allows Attacking, that is, while the slime is moving or already
        // attacking.
        if (GameMain.Inst.toolCheckUIState(UI030_NewLession.Inst.transform, false) && checkSlimeCanDoingState(EatSlimeState.Attacking))
        {
            if (Slime == null || Slime.GetComponent<TweenPosition>() == null)
            {
                print(" checkSlimeCanDoingState : " + checkSlimeCanDoingState(EatSlimeState.Attacking));
                return;
            }

            // Cancels the pending move timer and stops the walk tween so the slime stays put for
            // the attack. SlimeAttackFinish reschedules the movement.
            SlimeState = EatSlimeState.Attacking;
            CorutineInstance.Inst.TimeWaitEventStop();
            Slime.GetComponent<TweenPosition>().enabled = false;
            FXMotion hitFx = ParticlePool.Inst.LoadParticle(9820);
            if (hitFx != null)
            {
                NGUITools.SetLayer(hitFx.gameObject, 16);
                hitFx.transform.position = SlimeAttackPosTransform.position;
                hitFx.gameObject.SetActive(true);
            }

            FXMotion clickFx000 = ParticlePool.Inst.LoadParticle(9822);
            if (clickFx000 != null)
            {
                NGUITools.SetLayer(clickFx000.gameObject, 16);
                clickFx000.transform.position = SlimeAttackPosTransform.position;
                clickFx000.gameObject.SetActive(true);
            }

            // The click effect flies from the attack point to a fixed point at (-200, 0, 3) over
            // 0.5 seconds. A pooled effect reuses its existing TweenPosition. Its one-shot finish
            // handler, SlimeAttackFinish, pays the reward, so the payout comes when the effect
            // arrives, not at the tap.
            TweenPosition tempPT;
            if (clickFx000.GetComponent<TweenPosition>() == null)
                tempPT = clickFx000.gameObject.AddComponent<TweenPosition>();
            else
                tempPT = clickFx000.GetComponent<TweenPosition>();
            tempPT.from = SlimeAttackPosTransform.position;
            Vector3 CoinPos = new Vector3(-200, 0, 3);
            tempPT.to = CoinPos; //-200, 0, 3
            tempPT.duration = 0.5f;
            EventDelegate.Add(tempPT.onFinished, SlimeAttackFinish, true);
            tempPT.enabled = true;
            tempPT.ResetToBeginning();
            tempPT.PlayForward();

            // The slime turns toward the same fixed point the effect flies to, then plays its
            // attack clip.
            Slime.transform.LookAt(new Vector3(-200, 0, 3));
            SlimeAnim.Play("attack");

        }
    }

    /// <summary>
    /// Pays out one tap and advances the treasure. Without the bonus, a tap adds SlimeClickCoin and
    /// counts toward the ad limit. With the 5x bonus active, it adds five times that and isn't
    /// counted. A gold roll follows, the rock animation plays, the finish time moves earlier, and
    /// wandering is rescheduled.
    /// </summary>
    private void SlimeAttackFinish()
    {
        SoundManager.Inst.PlayAudio("Sound/Audio/SlimeClickCoin");
        if (Coin5EndTime <= 0)
        {
            SlimeClickCounter++;

            if (SlimeClickCounter >= SlimeClickAdShowLimit)
            {
                ViewADs();
                SlimeClickCounter = 0;
            }

            GameMain.saveData.Coin += SlimeClickCoin;
        }
        else
        {
            GameMain.saveData.Coin += SlimeClickCoin * 5;
        }

        // Gold roll of 1 to 10000 against GetGoldRate: a rate of 50 pays one gold on rolls 1 to
        // 50, a 0.5 percent chance. Each branch plays a different effect at the same spot.
        int GoldRateExpect = UnityEngine.Random.Range(1, 10001);
        if (GetGoldRate >= GoldRateExpect)
        {
            GameMain.saveData.Gold += 1;
            GoldLabel.text = GameMain.saveData.Gold.ToString();
            print("恭喜得到商城幣 ! 機率 : " + ((float)GetGoldRate / 10000.0f));
            FXMotion GoldFx = ParticlePool.Inst.LoadParticle(9826);
            if (GoldFx != null)
            {
                GoldFx.transform.position = new Vector3(-200, 0.59f, 4.11f);
                GoldFx.gameObject.SetActive(true);
            }
        }
        else
        {
            FXMotion GoldFx = ParticlePool.Inst.LoadParticle(9821);
            if (GoldFx != null)
            {
                GoldFx.transform.position = new Vector3(-200, 0.59f, 4.11f);
                GoldFx.gameObject.SetActive(true);
            }
        }
        CoinLabel.text = GameMain.saveData.Coin.ToString();

        SlimeStoneRackAnim.enabled = true;
        SlimeStoneRackAnim.Play("rocker");
        // The finish time before this tap is kept so the loop below can tell which break mark this
        // tap crossed.
        long OldUnLockTime = GameMain.saveData.SlimeTreasureFinishTime;
        long Temp = GameMain.saveData.SlimeTreasureFinishTime - DateTime.Now.Ticks;
        if (GameMain.saveData.SlimeTreasureFinishTime <= ClickSubtrackTime)
        {
            GameMain.saveData.SlimeTreasureFinishTime = DateTime.Now.Ticks;
        }
        else
        {
            // Each tap moves the finish time ClickSubtrackTime earlier, but only while the finish
            // time is not before the recorded start time. LateUpdate shows the shorter remaining
            // time on the next frame.
            if (GameMain.saveData.SlimeTreasureStartTime <= GameMain.saveData.SlimeTreasureFinishTime)
            {
                GameMain.saveData.SlimeTreasureFinishTime -= ClickSubtrackTime;
            }
            // A mark counts as crossed when the old finish time was at or after it and the new one
            // is before it. Only the first crossed mark in list order gets the break effect and
            // sprite, and then the loop stops.
            for (int i = 0; i < GameMain.saveData.SlimeTreasureBrokeTime.Count; i++)
            {
                if (OldUnLockTime >= GameMain.saveData.SlimeTreasureBrokeTime[i] && GameMain.saveData.SlimeTreasureFinishTime < GameMain.saveData.SlimeTreasureBrokeTime[i])
                {
                    FXMotion tempFx = ParticlePool.Inst.LoadParticle(9823);
                    if (tempFx != null)
                    {
                        tempFx.transform.position = new Vector3(-200, 0.59f, 4.11f);
                        tempFx.gameObject.SetActive(true);
                    }

                    if (i == 0)
                    {
                        SlimeTreasureBg.spriteName = "rock_04";
                    }
                    else if (i == 1)
                    {
                        SlimeTreasureBg.spriteName = "rock_03";
                    }
                    else if (i == 2)
                    {
                        SlimeTreasureBg.spriteName = "rock_02";
                    }
                    break;
                }
            }
        }
        // Restarts the idle-then-walk cycle that SlimeAttackClick cancelled.
        SlimeMoveOnSchedule();
    }

    #region 廣告系統

    void ADInterstitialLoadComplete()
    {
        // Shows the interstitial once its load has completed.
        ADManager.Inst.DisplayInterstitial();
    }

    void ADInterstitialLoadFail()
    {
        // On a failed interstitial load the tap count restarts, so the next try needs another full
        // run of taps.
        SlimeClickCounter = 0;
        print("插頁廣告下載失敗");
    }

    public void ViewADs()
    {
        // Asks ADManager whether a rewarded video is ready. The loading tip stays up until
        // RewardLoadFault or AdRewardPlayEnd hides it.
        print("開始確認影片可否撥放");
        UI000_Common.Inst.ShowTipLoading(true);
        ADManager.Inst.CheckRewardIsReady(RewardLoadComplete, RewardLoadFault);
    }

    void RewardLoadComplete()
    {
        print("回傳影片下載 - 成功");
        // Plays the ready video; the bonus is granted only when AdRewardPlayEnd runs.
        ADManager.Inst.ShowRewardAD(AdRewardPlayEnd);
    }

    void RewardLoadFault()
    {
        print("回傳影片下載 - 失敗");
        // Hides the loading tip and shows the unavailable notice; no bonus is granted.
        UI000_Common.Inst.ShowTipLoading(false);
        UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(50288));
    }

    void AdRewardPlayEnd()
    {
        print("完成影片 給獎勵");
        //給予獎勵
        UI000_Common.Inst.ShowTipLoading(false);
        // Grants the 5x tap bonus. 300000000 ticks at 10,000,000 ticks per second is 30 seconds
        // from now, which Init and LateUpdate count down as 00:30.
        Coin5EndTime = new DateTime((DateTime.Now.Ticks + (300000000 * 1))).Ticks;
    }

    #endregion

    private void ADCheckFault(enumErrorCode value)
    {
        // Shows the text that DBControlManager.GeneralErrorString builds from the given error
        // code; the handler below does the same.
        UI000_Common.Inst.ShowConfirmDialog(DBControlManager.Inst.GeneralErrorString(value));
    }

    private void ADDataRestoreDataComplete(enumErrorCode value)
    {
        UI000_Common.Inst.ShowConfirmDialog(DBControlManager.Inst.GeneralErrorString(value));
    }

    #region Slime Random Move

    /// <summary>
    /// 計劃移動
    /// </summary>
    private void SlimeMoveOnSchedule()
    {
        // One round of the wander loop. It picks an idle clip and the next point now, then after a
        // random 1 to 8 second wait SlimeStartMove walks there, and the walk's finish calls this
        // method again. TimeWaitEventStop in the tap, close and generation paths breaks the loop.
        SlimeMoveDecide();
        CorutineInstance.Inst.TimeWaitEventStart(null, UnityEngine.Random.Range(1.0f, 8.0f), SlimeStartMove);
    }

    private void SlimeStartMove()
    {
        // Skips the walk if the slime or its tween is gone, for example after a generation
        // coroutine destroyed the tween or CloseUIClear destroyed the slime. The loop then stays
        // stopped until SlimeMoveOnSchedule is called again.
        if (SlimeAnim != null && Slime != null && Slime.GetComponent<TweenPosition>() != null)
        {
            // Setting Move here also lifts the Attacking state left by the last tap.
            SlimeState = EatSlimeState.Move;
            SlimeAnim.SetBool("ToMove", true);
            SlimeAnim.CrossFade("move", 0.1f);
            Slime.transform.LookAt(SlimeNextPoint);
            TweenPosition tempPT = Slime.gameObject.GetComponent<TweenPosition>();
            tempPT.from = Slime.transform.position;
            tempPT.to = SlimeNextPoint.position;
            // Each walk takes 3 to 7 seconds whatever the distance, so a farther point means a
            // faster walk.
            tempPT.duration = UnityEngine.Random.Range(3.0f, 7.0f);
            // The handler is one-shot, so each walk registers exactly one callback and handlers
            // don't pile up on the reused tween.
            EventDelegate.Add(tempPT.onFinished, SlimeMoveOnSchedule, true);
            tempPT.enabled = true;
            tempPT.ResetToBeginning();
            tempPT.PlayForward();
        }
    }

    private void SlimeMoveDecide()
    {
        // Resets the facing and leaves the walking state before blending to idle.
        Slime.transform.rotation = Quaternion.Euler(0, 0, 0);
        SlimeAnim.SetBool("ToMove", false);
        string SlimeIdleAnimName = string.Empty;
        // The int roll is 1 to 4: 1 plays idle, and 2 to 4 play idle_02 to idle_04.
        int selecotr = UnityEngine.Random.Range(1, 5);
        if (selecotr == 1)
            SlimeIdleAnimName = "idle";
        else
            SlimeIdleAnimName = "idle_0" + selecotr;
        SlimeAnim.CrossFade(SlimeIdleAnimName, 0.5f);

        // Avoids the point the slime already stands on: the last index steps back one and any
        // other index steps forward one. With 4 points and the slime on point 3, a roll of 3
        // becomes 2; on point 0, a roll of 0 becomes 1. The test is exact position equality, so a
        // slime stopped between points never triggers it.
        int MoveSelector = UnityEngine.Random.Range(0, SlimeMovePoints.Count);
        if (SlimeMovePoints[MoveSelector].position == Slime.transform.position)
        {
            if (MoveSelector + 1 == SlimeMovePoints.Count)
            {
                MoveSelector--;
            }
            else if (MoveSelector == 0)
            {
                MoveSelector++;
            }
            else
            {
                MoveSelector++;
            }
        }
        SlimeNextPoint = SlimeMovePoints[MoveSelector];
    }

    #endregion

    /// <summary>
    /// 關閉UI的時候記得清空要珊除的物件
    /// </summary>
    private void CloseUIClear()
    {
        // Tears down the 3D scene before another screen opens. It destroys the slime, restores
        // camera layer 0, stops the pending move timer and removes spawned drop entries. Init
        // rebuilds all of it on the next open.
        if (Slime != null)
        {
            Destroy(Slime.gameObject);
        }
        GameMain.Inst.toolToggle3DCamera(0);
        CorutineInstance.Inst.TimeWaitEventStop();
        GameMain.Inst.toolDestoryAllChild(GetItemPool.transform);
    }

    #region Monster Share Funtion

    /// <summary>
    /// 開啟素材編輯UI
    /// </summary>
    public void MaterialOpen()
    {
        // While the tutorial panel is active, the button works only as the target of step 7_4:
        // that step must be unfinished and the current lesson not 7_2_open. Otherwise it is
        // blocked during an evolution. Both paths fade, tear down the scene and show the material
        // editor.
        if (GameMain.Inst.toolCheckUIState(UI030_NewLession.Inst.transform, true))
        {
            if (!GameMain.saveData.NewTeachIsOvered_7_4 && UI030_NewLession.Inst.CurrentLession != "7_2_open")
            {
                UI030_NewLession.Inst.CloseAllOthers();
                SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
                UI000_Common.Inst.OpenAlphaMask(0.3f, 0, () =>
                {
                    CloseUIClear();
                    GameMain.Inst.ShowUI(UIMember.UI013_EatMaterialEdit);
                });
            }
        }
        else
        {
            if (SlimeState == EatSlimeState.Evolutioning)
                return;
            SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
            UI000_Common.Inst.OpenAlphaMask(0.3f, 0, () =>
            {
                CloseUIClear();
                GameMain.Inst.ShowUI(UIMember.UI013_EatMaterialEdit);
            });
        }
    }

    /// <summary>
    /// 開啟爆炸伴隨的怪物查欄
    /// </summary>
    public void MonsterOpen()
    {
        // Same gating as MaterialOpen, but for tutorial step 7_5, and it leads to the
        // caught-monster list.
        if (GameMain.Inst.toolCheckUIState(UI030_NewLession.Inst.transform, true))
        {
            if (!GameMain.saveData.NewTeachIsOvered_7_5 && UI030_NewLession.Inst.CurrentLession != "7_2_open")
            {
                UI030_NewLession.Inst.CloseAllOthers();
                SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
                UI000_Common.Inst.OpenAlphaMask(0.3f, 0, () =>
                {
                    CloseUIClear();
                    GameMain.Inst.ShowUI(UIMember.UI018_EatCatchMon);
                });
            }
        }
        else
        {
            if (SlimeState == EatSlimeState.Evolutioning)
                return;
            SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
            UI000_Common.Inst.OpenAlphaMask(0.3f, 0, () =>
            {
                CloseUIClear();
                GameMain.Inst.ShowUI(UIMember.UI018_EatCatchMon);
            });
        }
    }

    /// <summary>
    /// 後退到前一UI
    /// </summary>
    public void Back()
    {
        // Blocked while the tutorial panel or an evolution is active. After the fade it returns to
        // the main UI when GameMain is in the Main state, and to the local camp otherwise.
        if (GameMain.Inst.toolCheckUIState(UI030_NewLession.Inst.transform, true))
            return;
        if (SlimeState == EatSlimeState.Evolutioning)
            return;
        SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
        UI000_Common.Inst.OpenAlphaMask(0.3f, 0, () =>
        {
            if (GameMain.Inst.gameState == GameState.Main)
            {
                CloseUIClear();
                GameMain.Inst.ShowUI(UIMember.UI002_Main);
            }
            else
            {
                CloseUIClear();
                GameMain.Inst.ShowUI(UIMember.UI014_LocalCamp);
            }
        });
    }

    /// <summary>
    /// Test helper. It rolls the slime type 100 times with the same 50/25/25 split as SlimeGetTire
    /// and prints how many rolls landed on each attribute type. It writes saveData.SlimeType on
    /// every roll, so the last roll stays in the save data.
    /// </summary>
    public void TestAddSlimeTire()
    {
        Dictionary<int, int> Recorder = new Dictionary<int, int>();
        for (int i = 0; i < 14; i++)
        {
            Recorder.Add(i, 0);
        }
        for (int i = 0; i < 100; i++)
        {
            int ClassA = UnityEngine.Random.Range(1, 101);
            if (ClassA <= 50)
            {
                int Select = GetAttriResult();
                if (Select == 0)
                {
                    GameMain.saveData.SlimeType = 1;
                }
                else if (Select == 2)
                {
                    GameMain.saveData.SlimeType = 3;
                }
                else if (Select == 3)
                {
                    GameMain.saveData.SlimeType = 4;
                }
                else if (Select == 4)
                {
                    GameMain.saveData.SlimeType = 5;
                }
                else if (Select == 5)
                {
                    GameMain.saveData.SlimeType = 6;
                }
                else if (Select == 6)
                {
                    GameMain.saveData.SlimeType = 7;
                }
                else if (Select == 7)
                {
                    GameMain.saveData.SlimeType = 8;
                }
            }
            else if (ClassA > 50 && ClassA <= 75)
            {
                int Random = GetBodyType();
                if (Random + 1 == 1)
                {
                    GameMain.saveData.SlimeType = 9;
                }
                else if (Random + 1 == 2)
                {
                    GameMain.saveData.SlimeType = 10;
                }
                else if (Random + 1 == 3)
                {
                    GameMain.saveData.SlimeType = 11;
                }
            }
            else if (ClassA > 75 && ClassA <= 100)
            {
                int Random = GetMoveType();
                if (Random == 0)
                {
                    GameMain.saveData.SlimeType = 12;
                }
                else if (Random == 1)
                {
                    GameMain.saveData.SlimeType = 13;
                }
            }
            if (GameMain.saveData.SlimeType == 0)
            {
                print("");
            }
            // The count is keyed by the current SlimeType. Keys 0 to 13 cover every value the
            // branches above can leave behind.
            Recorder[GameMain.saveData.SlimeType]++;
        }
        foreach (KeyValuePair<int, int> T in Recorder)
        {
            if (T.Key == 1)
                print("無屬性 : " + T.Value);
            else if (T.Key == 2)
                print("金屬性 : " + T.Value);
            else if (T.Key == 3)
                print("木屬性 : " + T.Value);
            else if (T.Key == 4)
                print("水屬性 : " + T.Value);
            else if (T.Key == 5)
                print("火屬性 : " + T.Value);
            else if (T.Key == 6)
                print("土屬性 : " + T.Value);
            else if (T.Key == 7)
                print("冰屬性 : " + T.Value);
            else if (T.Key == 8)
                print("暗屬性 : " + T.Value);
        }
    }

    /// <summary>
    /// Test helper. It runs ToGeneration's fallback lookup 100 times for the current slime type and
    /// counts the results by monster attribute 0 to 7.
    /// </summary>
    public void TestMutation()
    {
        Dictionary<int, int> iii = new Dictionary<int, int>();
        iii.Add(0, 0);
        iii.Add(1, 0);
        iii.Add(2, 0);
        iii.Add(3, 0);
        iii.Add(4, 0);
        iii.Add(5, 0);
        iii.Add(6, 0);
        iii.Add(7, 0);

        for (int i = 0; i < 100; i++)
        {
            int[] AllMutation = GetEatParas();
            MonsterData mData = null;
            if (GameMain.saveData.SlimeType == 13)
            {
                mData = DataTableManager.GetEatMonsterMoveType(1, AllMutation[1], AllMutation[2], AllMutation[0], AllMutation[4]);
            }
            else if (GameMain.saveData.SlimeType == 12)
            {
                mData = DataTableManager.GetEatMonsterMoveType(0, AllMutation[1], AllMutation[2], AllMutation[0], AllMutation[4]);
            }
            else if (GameMain.saveData.SlimeType == 9)
            {
                mData = DataTableManager.GetEatMonsterBodyType(1, AllMutation[0], AllMutation[4]);
            }
            else if (GameMain.saveData.SlimeType == 10)
            {
                mData = DataTableManager.GetEatMonsterBodyType(2, AllMutation[0], AllMutation[4]);
            }
            else if (GameMain.saveData.SlimeType == 11)
            {
                mData = DataTableManager.GetEatMonsterBodyType(3, AllMutation[0], AllMutation[4]);
            }
            else if (GameMain.saveData.SlimeType == 1)
            {
                mData = DataTableManager.GetEatMonsterAttribute(0, AllMutation[0], AllMutation[4]);
            }
            else if (GameMain.saveData.SlimeType == 3)
            {
                mData = DataTableManager.GetEatMonsterAttribute(2, AllMutation[0], AllMutation[4]);
            }
            else if (GameMain.saveData.SlimeType == 4)
            {
                mData = DataTableManager.GetEatMonsterAttribute(3, AllMutation[0], AllMutation[4]);
            }
            else if (GameMain.saveData.SlimeType == 5)
            {
                mData = DataTableManager.GetEatMonsterAttribute(4, AllMutation[0], AllMutation[4]);
            }
            else if (GameMain.saveData.SlimeType == 6)
            {
                mData = DataTableManager.GetEatMonsterAttribute(5, AllMutation[0], AllMutation[4]);
            }
            else if (GameMain.saveData.SlimeType == 7)
            {
                mData = DataTableManager.GetEatMonsterAttribute(6, AllMutation[0], AllMutation[4]);
            }
            else if (GameMain.saveData.SlimeType == 8)
            {
                mData = DataTableManager.GetEatMonsterAttribute(7, AllMutation[0], AllMutation[4]);
            }
            else
            {
                print("不屬於任何一個可進化選擇 : " + GameMain.saveData.SlimeType);
                GameMain.saveData.SlimeType = 12;
            }

            iii[mData.Attribute]++;
        }
        foreach (KeyValuePair<int, int> T in iii)
        {
            print(T.Key + " : " + T.Value);
        }
    }

    /// <summary>
    /// Test helper. It repeats ToGeneration's race-based filtering, then rolls 100 times and prints
    /// every candidate whose weight reaches the roll.
    /// </summary>
    public void TestItemGetMonster()
    {
        MonsterData mData = null;

        Dictionary<uint, float> ItemToMon = GetItemToMonRate();
        Dictionary<uint, float> CondiMon = new Dictionary<uint, float>();
        //先排除非條件內的魔物
        if (ItemToMon != null && ItemToMon.Count > 0)
        {
            foreach (KeyValuePair<uint, float> T in ItemToMon)
            {
                MonsterData TryM = DataTableManager.GetMonsterData(T.Key);
                if (TryM.ID != 0)
                {
                    if (GameMain.saveData.SlimeType == 13)
                    {
                        if (TryM.MoveType == 1)
                        {
                            CondiMon.Add(T.Key, T.Value);
                        }
                    }
                    else if (GameMain.saveData.SlimeType == 12)
                    {
                        if (TryM.MoveType == 0)
                        {
                            CondiMon.Add(T.Key, T.Value);
                        }
                    }
                    else if (GameMain.saveData.SlimeType == 9)
                    {
                        if (TryM.BodType == 1)
                        {
                            CondiMon.Add(T.Key, T.Value);
                        }
                    }
                    else if (GameMain.saveData.SlimeType == 10)
                    {
                        if (TryM.BodType == 2)
                        {
                            CondiMon.Add(T.Key, T.Value);
                        }
                    }
                    else if (GameMain.saveData.SlimeType == 11)
                    {
                        if (TryM.BodType == 3)
                        {
                            CondiMon.Add(T.Key, T.Value);
                        }
                    }
                    else if (GameMain.saveData.SlimeType == 1)
                    {
                        if (TryM.Attribute == 0)
                        {
                            CondiMon.Add(T.Key, T.Value);
                        }
                    }
                    else if (GameMain.saveData.SlimeType == 2)
                    {
                        if (TryM.Attribute == 1)
                        {
                            CondiMon.Add(T.Key, T.Value);
                        }
                    }
                    else if (GameMain.saveData.SlimeType == 3)
                    {
                        if (TryM.Attribute == 2)
                        {
                            CondiMon.Add(T.Key, T.Value);
                        }
                    }
                    else if (GameMain.saveData.SlimeType == 4)
                    {
                        if (TryM.Attribute == 3)
                        {
                            CondiMon.Add(T.Key, T.Value);
                        }
                    }
                    else if (GameMain.saveData.SlimeType == 5)
                    {
                        if (TryM.Attribute == 4)
                        {
                            CondiMon.Add(T.Key, T.Value);
                        }
                    }
                    else if (GameMain.saveData.SlimeType == 6)
                    {
                        if (TryM.Attribute == 5)
                        {
                            CondiMon.Add(T.Key, T.Value);
                        }
                    }
                    else if (GameMain.saveData.SlimeType == 7)
                    {
                        if (TryM.Attribute == 6)
                        {
                            CondiMon.Add(T.Key, T.Value);
                        }
                    }
                    else if (GameMain.saveData.SlimeType == 8)
                    {
                        if (TryM.Attribute == 7)
                        {
                            CondiMon.Add(T.Key, T.Value);
                        }
                    }
                }
            }
        }

        if (CondiMon.Count > 0)
        {
            for (int x = 0; x < 100; x++)
            {
                // Unlike ToGeneration, this loop does not stop at the first match, so each roll
                // can print several candidates.
                float RandomRate = UnityEngine.Random.Range(1f, 100f);
                foreach (KeyValuePair<uint, float> itemToMon in CondiMon)
                {
                    if (itemToMon.Value >= RandomRate)
                    {
                        print("增生 物品生怪物 隨出來的機率 : " + itemToMon.Value + " , 怪物機率 : " + itemToMon.Value);
                        mData = DataTableManager.GetMonsterData(itemToMon.Key);
                    }
                }
            }

        }
    }

    /// <summary>
    /// 顯示素材機率
    /// </summary>
    public void TestGetNatureSkill()
    {
        // Shows the current weight tables for occupation, attribute, movement, rarity and body
        // size on the material-rate panel. The numbers are raw weights. Only the occupation and
        // body bases sum to 100, so the other tables read as relative weights rather than
        // percentages.
        MaterialRateObj.gameObject.SetActive(true);
        List<float> Occu = OccuRateCaculator();
        Transform OccuParent = MaterialRateObj.transform.Find("Occus/rate");
        for (int i = 0; i < OccuParent.childCount; i++)
        {
            // Occupation labels are named from 1, the other tables' labels from 0. Each loop runs
            // over the label count, so every label needs a matching weight entry.
            OccuParent.Find((i + 1).ToString()).GetComponent<UILabel>().text = Occu[i].ToString() + "%";
        }

        List<float> Attri = AttriRateCaculator();
        Transform AttriParent = MaterialRateObj.transform.Find("Attris/rate");
        for (int i = 0; i < AttriParent.childCount; i++)
        {
            AttriParent.Find(i.ToString()).GetComponent<UILabel>().text = Attri[i].ToString() + "%";
        }

        List<float> MovType = MoveTypeRateCaculator();
        Transform MovTypeParent = MaterialRateObj.transform.Find("Fly/rate");
        for (int i = 0; i < MovTypeParent.childCount; i++)
        {
            MovTypeParent.Find(i.ToString()).GetComponent<UILabel>().text = MovType[i].ToString() + "%";
        }

        float[] Rare = RareRateCaculator();
        Transform RareParent = MaterialRateObj.transform.Find("Rare/rate");
        for (int i = 0; i < RareParent.childCount; i++)
        {
            RareParent.Find(i.ToString()).GetComponent<UILabel>().text = Rare[i].ToString() + "%";
        }

        List<float> BodType = BodyTypeRateCaculator();
        Transform BodTypeParent = MaterialRateObj.transform.Find("Size/rate");
        for (int i = 0; i < BodTypeParent.childCount; i++)
        {
            BodTypeParent.Find(i.ToString()).GetComponent<UILabel>().text = BodType[i].ToString() + "%";
        }
    }

    /// <summary>
    /// 設定史萊姆的Icon
    /// </summary>
    private void ChangeSlimeTypeIcon()
    {
        // Maps SlimeType to its icon. Types 1 and 3 to 8 use attri_00 and attri_02 to attri_07,
        // that is, type minus one; 9 to 11 use the three body icons, 12 the ground icon and 13 the
        // flying icon. Type 0, and any type without a branch here such as 2, gets an empty name.
        string IconSpriteName = string.Empty;
        if (GameMain.saveData.SlimeType == 0)
        {
            IconSpriteName = string.Empty;
        }
        else if (GameMain.saveData.SlimeType == 1)
            IconSpriteName = "attri_00";
        else if (GameMain.saveData.SlimeType == 3)
            IconSpriteName = "attri_02";
        else if (GameMain.saveData.SlimeType == 4)
            IconSpriteName = "attri_03";
        else if (GameMain.saveData.SlimeType == 5)
            IconSpriteName = "attri_04";
        else if (GameMain.saveData.SlimeType == 6)
            IconSpriteName = "attri_05";
        else if (GameMain.saveData.SlimeType == 7)
            IconSpriteName = "attri_06";
        else if (GameMain.saveData.SlimeType == 8)
            IconSpriteName = "attri_07";
        else if (GameMain.saveData.SlimeType == 9)
            IconSpriteName = "icons_attributes_body_01";
        else if (GameMain.saveData.SlimeType == 10)
            IconSpriteName = "icons_attributes_body_02";
        else if (GameMain.saveData.SlimeType == 11)
            IconSpriteName = "icons_attributes_body_03";
        else if (GameMain.saveData.SlimeType == 12)
            IconSpriteName = "icons_attributes_move";
        else if (GameMain.saveData.SlimeType == 13)
            IconSpriteName = "icons_attributes_fly";
        SlimeTypeIcon.spriteName = IconSpriteName;
    }

    /// <summary>
    /// 撿回魔物封包
    /// </summary>
    public void ToRetrive(PlayerBaseUnit pab)
    {
        // Feeds a caught monster to the slime. Init first rebuilds the scene. Then item drops,
        // experience and gauge are granted, and a roll decides whether the slime turns into that
        // monster through an evolve coroutine or simply eats it. The caught unit is deleted and
        // the game saved at the end in every case.
        Init();
        SlimeClickTapIcon.gameObject.SetActive(false);
        //ToRetrive Animation
        Dictionary<uint, int> DropItem = new Dictionary<uint, int>();
        Dictionary<uint, byte> DataItem = new Dictionary<uint, byte>();
        string GetItemString = string.Empty;

        // Each entry maps an item ID to its drop chance in percent.
        DataItem = MonsterData.GetMonsterDropItem(pab.MData.Item);
        TalentData tempT = DataTableManager.GetTalentData(3);
        byte bTemp = tempT.GetTalentPercect(GameMain.saveData.TalentLevel[3]);
        float AddRate = bTemp / 100.0f;
        foreach (KeyValuePair<uint, byte> item in DataItem)
        {
            byte RandomRate = Convert.ToByte(UnityEngine.Random.Range(1, 101));
            byte FinalRate = item.Value;
            // Talent 3 scales each drop chance. A 30 percent item with a 20 percent talent becomes
            // 30 + 6 = 36. The roll of 1 to 100 must be strictly below that, so rolls 1 to 35 drop
            // the item, a 35 percent chance.
            FinalRate += (byte)(FinalRate * AddRate);
            if (RandomRate < FinalRate)
            {
                ItemData iD = DataTableManager.GetItemData(item.Key);
                if (DropItem.ContainsKey(iD.ID))
                    DropItem[iD.ID]++;
                else
                    DropItem.Add(iD.ID, 1);
            }
        }

        // The animation gets the grouped counts; the loop below then creates every counted copy as
        // its own item unit.
        PlayGetItemAnimation(DropItem);
        foreach (KeyValuePair<uint, int> item in DropItem)
        {
            for (int i = 0; i < item.Value; i++)
            {
                ItemUnit iu = ItemManager.Inst.CreateItem(item.Key);
                ItemManager.Inst.AddItem(iu);
                GetItemString += DataTableManager.GetTableString(iu.IData.NameID) + "\n";
            }
        }

        int FromSlimeExp = pab.MData.Exp;
        int OldLevel = GameMain.Inst.getSlimeLevel(GameMain.saveData.Exp);

        // Talent 5 adds a rounded percentage of the monster's experience: 80 with a 15 percent
        // talent adds 12, for 92 in total.
        FromSlimeExp += Mathf.RoundToInt(pab.MData.Exp * (DataTableManager.GetTalentData(5).GetTalentPercect(GameMain.saveData.TalentLevel[5]) / 100.0f));
        GameMain.Inst.AddSlimeExp((uint)FromSlimeExp);

        PlayerExp.fillAmount = GameMain.Inst.funcGetExpLineFloat();
        PlayLabelAnimation(ExpPlusValue, "+ " + FromSlimeExp.ToString());
        PlayerLevel.text = GameMain.Inst.getSlimeLevel(0).ToString();

        // A level rise flags the level-up panel, and the eat coroutine shows it in place of its
        // animation.
        if (GameMain.Inst.getSlimeLevel(0) > OldLevel)
        {
            IsLevelUp = true;
        }

        int OldMonsterElement = GameMain.saveData.EatMonElement;
        // The gauge gain is rarity × 5, capped so the gauge ends at 100. At 90 with a rarity 3
        // monster, 15 becomes 10, and the +label shows the capped 10.
        int FromSlimeMonElement = pab.MData.Rare * 5;
        if (GameMain.saveData.EatMonElement + FromSlimeMonElement > 100)
        {
            FromSlimeMonElement = 100 - GameMain.saveData.EatMonElement;
            GameMain.saveData.EatMonElement = 100;
        }
        else
        {
            GameMain.saveData.EatMonElement += (byte)FromSlimeMonElement;
        }
        // Crossing 50 from below rolls the slime's type, once per crossing. The type then stays
        // until a generation or evolution resets it to 0.
        if (OldMonsterElement < 50 && GameMain.saveData.EatMonElement >= 50)
        {
            SlimeGetTire();
        }
        MonElementLabel.text = GameMain.saveData.EatMonElement + " / " + 100;
        PlayLabelAnimation(MonElementPlusValue, "+ " + FromSlimeMonElement.ToString());
        if (GameMain.saveData.EatMonElement >= 100)
        {
            EatBtnTweenS.enabled = true;
            EatBtnTweenS.ResetToBeginning();
            EatBtnTweenS.PlayForward();
        }
        //魔物隨機變化
        TalentData tempT2 = DataTableManager.GetTalentData(4);
        byte TempRate = Convert.ToByte(UnityEngine.Random.Range(1, 101));
        // Chance in percent that the slime turns into the eaten monster: 10 minus rarity squared
        // plus talent 4, with a floor of 1. Rarity 2 with a talent of 5 gives 10 - 4 + 5 = 11, so
        // rolls 1 to 11 succeed. Rarity 4 gives -6 plus the talent, which stays at the floor of 1
        // while talent 4 is 7 or less.
        int FinalRate2 = 10 - (int)Mathf.Pow(pab.MData.Rare, 2) + tempT2.GetTalentPercect(GameMain.saveData.TalentLevel[4]);
        if (FinalRate2 < 1)
        {
            FinalRate2 = 1;
        }
        if (FinalRate2 >= TempRate)
        {
            // If a unit with this ID is already owned, the owned unit gets the extra evolution.
            // Otherwise a new unit is created and saved before the animation starts.
            if (GameMain.Inst.PlayerPack.ContainsKey(pab.ID))
            {
                StartCoroutine(ToRetriveAnimationGetSameMonster(GameMain.Inst.PlayerPack[pab.ID], pab));
            }
            else
            {
                PlayerBaseUnit NewMons = PlayerBaseUnit.CreatePlayer(pab.MData.ID);
                GameMain.Inst.Save();
                StartCoroutine(ToRetriveAnimationGetNewMonster(pab, NewMons));
            }
        }
        else
        {
            // Tutorial steps 7_1 and 7_2 trigger here only when no level-up panel is about to take
            // over; LevelUpEnd runs the same checks afterwards.
            if (!IsLevelUp)
            {
                if (UI030_NewLession.Inst != null && GameMain.saveData.NewTeachIsOvered_7_1 == false)
                {
                    UI030_NewLession.Inst.Open("7_1");
                }
                if (UI030_NewLession.Inst != null && GameMain.saveData.NewTeachIsOvered_7_2 == false && GameMain.saveData.NewTeachIsOvered_7_1 == true && GameMain.saveData.EatMonElement >= 100)
                {
                    UI030_NewLession.Inst.Open("7_2");
                }
            }
            StartCoroutine(ToRetriveAnimationNoneMon(pab));
        }
        // Runs right after the animation coroutine has started. A coroutine's code before its
        // first yield runs inside StartCoroutine, so the model lookup has already happened by this
        // point.
        PlayerBaseUnit.DeleteCatchPlayer(pab.Ability.UID);
        GameMain.Inst.Save();


    }

    /// <summary>
    /// Evolve animation used when the eaten monster's ID is already owned. The eaten model appears
    /// inside the effect, is hidden after 0.4 seconds and destroyed 3 seconds later, and the slime
    /// then plays evolution at point 0. After 3 more seconds the owned unit's evolution count
    /// rises, the gauge, type and eaten list reset, and the details open.
    /// </summary>
    private IEnumerator ToRetriveAnimationGetSameMonster(PlayerBaseUnit OriginMon, PlayerBaseUnit NewMons)
    {
        SoundManager.Inst.PlayAudio("Sound/Audio/ToRetrive");
        Animation3DObjs = new List<GameObject>();
        // Evolutioning blocks taps, the treasure and navigation for the rest of this animation.
        // Init sets Move again on the next open.
        SlimeState = EatSlimeState.Evolutioning;
        fx = ParticlePool.Inst.LoadParticle(9817);
        fx1 = ParticlePool.Inst.LoadParticle(9819);
        if (fx != null)
        {
            fx.transform.parent = Slime.transform;
            fx.transform.localPosition = Vector3.zero;
            // The inverse of the slime's scale keeps the parented effect at its own size.
            fx.transform.localScale = new Vector3(1.0f / Slime.transform.localScale.x, 1.0f / Slime.transform.localScale.y, 1.0f / Slime.transform.localScale.z);
            fx.gameObject.SetActive(true);
        }

        if (fx1 != null)
        {
            fx1.transform.parent = Slime.transform;
            fx1.transform.localPosition = Vector3.zero;
            fx1.transform.localScale = new Vector3(1.0f / Slime.transform.localScale.x, 1.0f / Slime.transform.localScale.y, 1.0f / Slime.transform.localScale.z);
            fx1.gameObject.SetActive(true);
        }
        GameObject MonD = GameMain.Inst.GetModel("Models/Monster", OriginMon.MData.Model);
        // Yielding an ordinary object only waits one frame before continuing.
        yield return MonD;
        MonD.SetActive(true);
        // The eaten model is parented under the effect's EatItem_99 child so it moves with the
        // effect.
        Transform Parent = fx1.transform.Find("EatItem_99");

        GameMain.Inst.toolSetChild(Parent.gameObject, MonD);
        NGUITools.SetLayer(MonD, 16);
        Animation3DObjs.Add(MonD);
        SlimeAnim.Play("eat");
        yield return new WaitForSeconds(0.4f);

        for (int i = 0; i < Animation3DObjs.Count; i++)
        {
            Animation3DObjs[i].SetActive(false);
        }
        yield return new WaitForSeconds(3f);
        //清除動畫物件
        for (int i = 0; i < Animation3DObjs.Count; i++)
        {
            Destroy(Animation3DObjs[i]);
        }
        if (fx != null)
        {
            Destroy(fx.gameObject);
        }
        if (fx1 != null)
        {
            Destroy(fx1.gameObject);
        }
        yield return new WaitForSeconds(0.5f);
        Slime.transform.position = SlimeMovePoints[0].position;
        SlimeAnim.Play("evolution");
        fx2 = ParticlePool.Inst.LoadParticle(9818);
        if (fx2 != null)
        {
            fx2.transform.localPosition = SlimeMovePoints[0].position;
            fx2.transform.localScale = Vector3.one;
            fx2.gameObject.SetActive(true);
        }
        yield return new WaitForSeconds(3f);

        // Deactivating this object stops its coroutines at their next yield. None follows here, so
        // the rest of this method still runs in this frame.
        gameObject.SetActive(false);
        OriginMon.Ability.EvoCount += 1;
        // The gauge, type and eaten-item list reset together. The next round of rate tables starts
        // from the base weights.
        GameMain.saveData.EatMonElement = 0;
        GameMain.saveData.SlimeType = 0;
        GameMain.saveData.EattedItems = new List<uint>();
        CloseUIClear();
        // The detail screen opens inside the fade callback, with the origin marked so it knows it
        // came from a catch-and-eat.
        UI000_Common.Inst.OpenAlphaMask(0.3f, 1, () =>
        {
            GameMain.Inst.MonDetailFromState = MonDetailFrom.UI018_EatCatchMon_GetNewMon;
            UI009_MemberDetials.Inst.Open(NewMons, true);
        });
    }

    /// <summary>
    /// Same eat sequence for a monster not yet owned, whose new unit the caller created and saved.
    /// After the evolution the slime hides, and the new model plays its attack at point 0 for the
    /// clip's length. Then the gauge, type and eaten list reset and the new unit's details open.
    /// </summary>
    private IEnumerator ToRetriveAnimationGetNewMonster(PlayerBaseUnit OriginMon, PlayerBaseUnit NewMons)
    {
        SoundManager.Inst.PlayAudio("Sound/Audio/ToRetrive");
        Animation3DObjs = new List<GameObject>();
        SlimeState = EatSlimeState.Evolutioning;
        fx = ParticlePool.Inst.LoadParticle(9817);
        fx1 = ParticlePool.Inst.LoadParticle(9819);
        if (fx != null)
        {
            fx.transform.parent = Slime.transform;
            fx.transform.localPosition = Vector3.zero;
            fx.transform.localScale = new Vector3(1.0f / Slime.transform.localScale.x, 1.0f / Slime.transform.localScale.y, 1.0f / Slime.transform.localScale.z);
            fx.gameObject.SetActive(true);
        }
        if (fx1 != null)
        {
            fx1.transform.parent = Slime.transform;
            fx1.transform.localPosition = Vector3.zero;
            fx1.transform.localScale = new Vector3(1.0f / Slime.transform.localScale.x, 1.0f / Slime.transform.localScale.y, 1.0f / Slime.transform.localScale.z);
            fx1.gameObject.SetActive(true);
        }
        GameObject MonD = GameMain.Inst.GetModel("Models/Monster", OriginMon.MData.Model);
        yield return MonD;
        MonD.SetActive(true);
        Transform Parent = fx1.transform.Find("EatItem_99");

        GameMain.Inst.toolSetChild(Parent.gameObject, MonD);
        NGUITools.SetLayer(MonD, 16);
        Animation3DObjs.Add(MonD);
        SlimeAnim.Play("eat");
        yield return new WaitForSeconds(0.4f);

        for (int i = 0; i < Animation3DObjs.Count; i++)
        {
            Animation3DObjs[i].SetActive(false);
        }
        yield return new WaitForSeconds(3f);
        //清除動畫物件
        for (int i = 0; i < Animation3DObjs.Count; i++)
        {
            Destroy(Animation3DObjs[i]);
        }
        if (fx != null)
        {
            Destroy(fx.gameObject);
        }
        if (fx1 != null)
        {
            Destroy(fx1.gameObject);
        }
        yield return new WaitForSeconds(0.5f);

        Slime.transform.rotation = SlimeMovePoints[0].rotation;
        SlimeAnim.Play("evolution");
        fx2 = ParticlePool.Inst.LoadParticle(9818);
        if (fx2 != null)
        {
            fx2.transform.localPosition = SlimeMovePoints[0].position;
            fx2.transform.localScale = Vector3.one;
            fx2.gameObject.SetActive(true);
        }
        yield return new WaitForSeconds(3f);

        Slime.SetActive(false);
        // The new model is created directly at point 0 and destroyed again before the panel
        // closes.
        GameObject NewMonster = GameMain.Inst.GetModel("Models/Monster", NewMons.MData.Model);
        NewMonster.transform.position = SlimeMovePoints[0].position;
        Animator NewMonAnim = NewMonster.GetComponentInChildren<Animator>();
        NGUITools.SetLayer(NewMonster, 16);
        NewMonAnim.Play("attack");
        // Waits a frame so the attack state is active before its speed is read.
        yield return new WaitForSeconds(0.01f);
        float AttackTime = 0;
        AnimationClip[] clips = NewMonAnim.runtimeAnimatorController.animationClips;
        for (int i = 0; i < clips.Length; i++)
        {
            if (clips[i].name.Contains("attack"))
            {
                // The wait is the clip length divided by the state speed, so a 1.2 second clip at
                // speed 2 takes 0.6 seconds. If several clips contain attack in their name, the
                // last one found sets the time.
                float RealSpeed = 1.0f / NewMonAnim.GetCurrentAnimatorStateInfo(0).speed;
                AttackTime = clips[i].length * RealSpeed;
            }
        }
        yield return new WaitForSeconds(AttackTime);
        GameMain.saveData.EatMonElement = 0;
        GameMain.saveData.SlimeType = 0;
        GameMain.saveData.EattedItems = new List<uint>();

        gameObject.SetActive(false);
        Destroy(NewMonster.gameObject);

        CloseUIClear();
        UI000_Common.Inst.OpenAlphaMask(0.3f, 1, () =>
        {
            GameMain.Inst.MonDetailFromState = MonDetailFrom.UI018_EatCatchMon_GetNewMon;
            UI009_MemberDetials.Inst.Open(NewMons, true);
        });
    }

    /// <summary>
    /// Eat animation when no transformation happens. With a pending level-up it goes straight to
    /// the level-up panel. Otherwise it shows the eaten model in the effect for 0.5 seconds, clears
    /// the effects 3 seconds later and restarts wandering.
    /// </summary>
    private IEnumerator ToRetriveAnimationNoneMon(PlayerBaseUnit OriginMon)
    {
        //離開UI並停止所有動作清除GameObject 並回到Main UI
        if (IsLevelUp)
        {
            CloseUIClear();
            UI028_LevelUpPanel.Inst.Open(LevelUpEnd);
        }
        else
        {
            SoundManager.Inst.PlayAudio("Sound/Audio/ToRetrive");
            // Move keeps taps allowed while this animation plays.
            SlimeState = EatSlimeState.Move;
            fx = ParticlePool.Inst.LoadParticle(9817);
            fx1 = ParticlePool.Inst.LoadParticle(9819);
            if (fx != null)
            {
                fx.transform.parent = Slime.transform;
                fx.transform.localPosition = Vector3.zero;
                fx.transform.localScale = new Vector3(1.0f / Slime.transform.localScale.x, 1.0f / Slime.transform.localScale.y, 1.0f / Slime.transform.localScale.z);
                fx.gameObject.SetActive(true);
            }
            if (fx1 != null)
            {
                fx1.transform.parent = Slime.transform;
                fx1.transform.localPosition = Vector3.zero;
                fx1.transform.localScale = new Vector3(1.0f / Slime.transform.localScale.x, 1.0f / Slime.transform.localScale.y, 1.0f / Slime.transform.localScale.z);
                fx1.gameObject.SetActive(true);
            }
            GameObject MonD = GameMain.Inst.GetModel("Models/Monster", OriginMon.MData.Model);
            yield return MonD;
            MonD.SetActive(true);
            Transform Parent = fx1.transform.Find("EatItem_99");

            GameMain.Inst.toolSetChild(Parent.gameObject, MonD);
            NGUITools.SetLayer(MonD, 16);
            Animation3DObjs.Add(MonD);
            SlimeAnim.Play("eat");
            yield return new WaitForSeconds(0.5f);

            //清除動畫物件
            for (int i = 0; i < Animation3DObjs.Count; i++)
            {
                Destroy(Animation3DObjs[i]);
            }
            yield return new WaitForSeconds(3f);

            if (fx != null)
            {
                Destroy(fx.gameObject);
            }
            if (fx1 != null)
            {
                Destroy(fx1.gameObject);
            }

            SlimeMoveOnSchedule();
        }

    }

    #endregion

    #region 3.0 史萊姆新吃法

    /// <summary>
    /// 進入史萊姆吃法 : 吃飯
    /// </summary>
    public void ToEatting(List<uint> materialUIDs)
    {
        // Feeds the selected materials. UIDs of 0 are empty slots and are skipped. Each found item
        // goes into LastMaterialItems, and its ID is appended to saveData.EattedItems, the list
        // every later rate table adds weights from. Experience and gauge values are summed, the
        // items are deleted, and the animation starts.
        Init();
        SlimeClickTapIcon.gameObject.SetActive(false);
        int AddExp = 0;
        int AddMon = 0;
        LastMaterialItems = new List<ItemUnit>();
        for (int i = 0; i < materialUIDs.Count; i++)
        {
            if (materialUIDs[i] == 0)
                continue;
            ItemUnit iu = ItemManager.Inst.GetItem(materialUIDs[i]);
            if (iu != null)
            {
                LastMaterialItems.Add(iu);
                // The eaten list keeps item IDs, not UIDs, so feeding two copies of one item adds
                // its tags twice.
                GameMain.saveData.EattedItems.Add(iu.ID);
            }
        }
        for (int i = 0; i < LastMaterialItems.Count; i++)
        {
            AddExp += (int)LastMaterialItems[i].Exp;
            AddMon += LastMaterialItems[i].MutationRate;
        }
        TalentData tempT = DataTableManager.GetTalentData(2);
        // Talent 2 adds a rounded share: items worth 40 and 60 experience with a 10 percent talent
        // give 100 + 10 = 110.
        AddExp += Mathf.RoundToInt(AddExp * (tempT.GetTalentPercect(GameMain.saveData.TalentLevel[2]) / 100.0f));

        // The level is read before AddSlimeExp and compared after it; a rise sets IsLevelUp.
        int OldLevel = GameMain.Inst.getSlimeLevel(0);
        GameMain.Inst.AddSlimeExp((uint)AddExp);

        PlayerExp.fillAmount = GameMain.Inst.funcGetExpLineFloat();
        PlayLabelAnimation(ExpPlusValue, "+ " + AddExp.ToString());
        PlayerLevel.text = GameMain.Inst.getSlimeLevel(0).ToString();

        if (GameMain.Inst.getSlimeLevel(0) > OldLevel)
        {
            IsLevelUp = true;
        }
        int OldMonsterElement = GameMain.saveData.EatMonElement;
        // Same cap as ToRetrive: the gauge never passes 100, and the shown gain is cut to the
        // amount that fit.
        if (GameMain.saveData.EatMonElement + AddMon > 100)
        {
            AddMon = 100 - GameMain.saveData.EatMonElement;
            GameMain.saveData.EatMonElement = 100;
        }
        else
        {
            GameMain.saveData.EatMonElement += (byte)AddMon;
        }
        if (OldMonsterElement < 50 && GameMain.saveData.EatMonElement >= 50)
        {
            SlimeGetTire();
        }
        MonElementLabel.text = GameMain.saveData.EatMonElement + " / " + 100;
        PlayLabelAnimation(MonElementPlusValue, "+ " + AddMon.ToString());
        if (GameMain.saveData.EatMonElement >= 100)
        {
            EatBtnTweenS.enabled = true;
            EatBtnTweenS.ResetToBeginning();
            EatBtnTweenS.PlayForward();
        }
        // Deletion comes after every value has been read from the items, and only non-empty slots
        // are deleted, one unit each.
        for (int i = 0; i < materialUIDs.Count; i++)
        {
            if (materialUIDs[i] == 0)
                continue;
            ItemManager.Inst.DeleteItem(materialUIDs[i], 1);
        }
        StartCoroutine(ToEattingAnimation(LastMaterialItems));
        if (!IsLevelUp)
        {
            if (UI030_NewLession.Inst != null && GameMain.saveData.NewTeachIsOvered_7_1 == false)
            {
                UI030_NewLession.Inst.Open("7_1");
            }
            if (UI030_NewLession.Inst != null && GameMain.saveData.NewTeachIsOvered_7_2 == false && GameMain.saveData.NewTeachIsOvered_7_1 == true && GameMain.saveData.EatMonElement >= 100)
            {
                UI030_NewLession.Inst.Open("7_2");
            }
        }
    }
    /// <summary>
    /// Eat animation for materials. A pending level-up goes to the level-up panel first. Otherwise
    /// each material's 3D model is placed under the effect child with the same index, the slime
    /// plays eat, the models are destroyed after 0.5 seconds and the effects 3 seconds later, and
    /// wandering resumes.
    /// </summary>
    private IEnumerator ToEattingAnimation(List<ItemUnit> Items)
    {
        if (IsLevelUp)
        {
            CloseUIClear();
            UI028_LevelUpPanel.Inst.Open(LevelUpEnd);
        }
        else
        {
            SoundManager.Inst.PlayAudio("Sound/Audio/ToEatting");
            SlimeState = EatSlimeState.Move;
            fx = ParticlePool.Inst.LoadParticle(9817);
            fx1 = ParticlePool.Inst.LoadParticle(9819);
            if (fx != null)
            {
                fx.transform.parent = Slime.transform;
                fx.transform.localPosition = Vector3.zero;
                fx.transform.localScale = new Vector3(1.0f / Slime.transform.localScale.x, 1.0f / Slime.transform.localScale.y, 1.0f / Slime.transform.localScale.z);
                fx.gameObject.SetActive(true);
            }
            if (fx1 != null)
            {
                fx1.transform.parent = Slime.transform;
                fx1.transform.localPosition = Vector3.zero;
                fx1.transform.localScale = new Vector3(1.0f / Slime.transform.localScale.x, 1.0f / Slime.transform.localScale.y, 1.0f / Slime.transform.localScale.z);
                fx1.gameObject.SetActive(true);
            }

            Animation3DObjs = new List<GameObject>();
            for (int i = 0; i < LastMaterialItems.Count; i++)
            {
                // Skipped entries still use up their index, so each model stays paired with the
                // fx1 child at its list position. fx1 needs at least as many children as there are
                // items.
                if (LastMaterialItems[i].IData.ID == 0)
                    continue;
                GameObject Item3D = GameMain.Inst.GetModel("Models/Item", LastMaterialItems[i].Art3D);
                // One frame's wait per model loaded.
                yield return Item3D;
                Item3D.SetActive(true);
                Transform Parent = fx1.transform.GetChild(i);

                GameMain.Inst.toolSetChild(Parent.gameObject, Item3D);
                NGUITools.SetLayer(Item3D, 16);
                Animation3DObjs.Add(Item3D);
            }

            SlimeAnim.Play("eat");
            yield return new WaitForSeconds(0.5f);

            //清除動畫物件
            for (int i = 0; i < Animation3DObjs.Count; i++)
            {
                Destroy(Animation3DObjs[i]);
            }
            yield return new WaitForSeconds(3f);

            if (fx != null)
            {
                Destroy(fx.gameObject);
            }
            if (fx1 != null)
            {
                Destroy(fx1.gameObject);
            }

            SlimeMoveOnSchedule();
        }
    }

    /// <summary>
    /// 進入史萊姆吃法 : 變化
    /// </summary>
    /// <returns></returns>
    private void SlimeGetTire()
    {
        // Rolls the slime's type when the gauge first passes 50. Rolls 1 to 50 (50 percent) give
        // an attribute type, 51 to 75 a body type, and 76 to 100 a movement type. GetAttriResult
        // never returns 1, because its table holds weight 0 there, so type 2 is not reached from
        // here.
        int ClassA = UnityEngine.Random.Range(1, 101);
        if (ClassA <= 50)
        {
            int Result = GetAttriResult();
            if (Result == 0)
            {
                GameMain.saveData.SlimeType = 1;
            }
            else if (Result == 1)
            {
                GameMain.saveData.SlimeType = 2;
            }
            else if (Result == 2)
            {
                GameMain.saveData.SlimeType = 3;
            }
            else if (Result == 3)
            {
                GameMain.saveData.SlimeType = 4;
            }
            else if (Result == 4)
            {
                GameMain.saveData.SlimeType = 5;
            }
            else if (Result == 5)
            {
                GameMain.saveData.SlimeType = 6;
            }
            else if (Result == 6)
            {
                GameMain.saveData.SlimeType = 7;
            }
            else if (Result == 7)
            {
                GameMain.saveData.SlimeType = 8;
            }
            else
            {
                GameMain.saveData.SlimeType = 7;
                print("50%決定屬性有誤 Result : " + Result);
            }

        }
        else if (ClassA > 50 && ClassA <= 75)
        {
            int Type = GetBodyType();
            if (Type + 1 == 1)
            {
                GameMain.saveData.SlimeType = 9;
            }
            else if (Type + 1 == 2)
            {
                GameMain.saveData.SlimeType = 10;
            }
            else if (Type + 1 == 3)
            {
                GameMain.saveData.SlimeType = 11;
            }
            else
            {
                GameMain.saveData.SlimeType = 10;
                print("50%決定體型有誤 Result : " + Type);
            }
        }
        else if (ClassA > 75)
        {
            int Result = GetMoveType();
            if (Result == 0)
            {
                GameMain.saveData.SlimeType = 12;
            }
            else if (Result == 1)
            {
                GameMain.saveData.SlimeType = 13;
            }
            else
            {
                GameMain.saveData.SlimeType = 13;
                print("50%決定飛行有誤 Result : " + Result);
            }
        }
        else
        {
            print("進行第一階段變化有錯 : ClassA" + ClassA);
            GameMain.saveData.SlimeType = 12;
        }

        // The icon is refreshed at once so the new type shows right away.
        ChangeSlimeTypeIcon();
    }

    /// <summary>
    /// 進入史萊姆吃法 : 生殖
    /// ToGeneration
    /// </summary>
    /// <returns></returns>
    public void ToGeneration()
    {
        // Spends a full gauge and coins to create a monster. While the tutorial panel is up, the
        // button only closes lesson 7_2_open once steps 7_4 and 7_5 are done, and it never
        // generates then. An evolution in progress blocks it as well.
        if (GameMain.Inst.toolCheckUIState(UI030_NewLession.Inst.transform, true))
        {
            if (GameMain.saveData.NewTeachIsOvered_7_4 && GameMain.saveData.NewTeachIsOvered_7_5 && UI030_NewLession.Inst.CurrentLession == "7_2_open")
            {
                UI030_NewLession.Inst.CloseAllOthers();
                return;
            }
            else
            {
                return;
            }
        }
        else if (SlimeState == EatSlimeState.Evolutioning)
            return;
        // The cost is checked now but taken only once a monster has actually been chosen.
        int TalentCoin = getTalentGeneralCoin();

        if (GameMain.saveData.EatMonElement < 100)
        {
            string Temp = DataTableManager.GetTableString(50106);
            // The notice fills {#a} with the missing amount: a gauge of 70 shows 30.
            string LackNum = (100 - GameMain.saveData.EatMonElement).ToString();
            Temp = Temp.Replace("{#a}", LackNum);
            UI000_Common.Inst.ShowConfirmDialog(Temp);
            return;
        }
        else if (GameMain.saveData.Coin < TalentCoin)
        {
            UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(50102));
            return;
        }
        else if (GameMain.Inst.CheckPlayerPackFull())
        {
            UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(50096));
            return;
        }

        int[] AllMutation = GetEatParas();
        MonsterData mData = null;

        // First attempt: the monsters tied to the races of eaten items. Each race value is looked
        // up as monster data and kept only if it fits the slime's type. Types 13 and 12 need
        // flying or ground movement, 9 to 11 body 1 to 3, and 1 to 8 attribute type minus one.
        Dictionary<uint, float> ItemToMon = GetItemToMonRate();
        Dictionary<uint, float> CondiMon = new Dictionary<uint, float>();
        //先排除非條件內的魔物
        if (ItemToMon != null && ItemToMon.Count > 0)
        {
            foreach (KeyValuePair<uint, float> T in ItemToMon)
            {
                MonsterData TryM = DataTableManager.GetMonsterData(T.Key);
                if (TryM.ID != 0)
                {
                    if (GameMain.saveData.SlimeType == 13)
                    {
                        if (TryM.MoveType == 1)
                        {
                            CondiMon.Add(T.Key, T.Value);
                        }
                    }
                    else if (GameMain.saveData.SlimeType == 12)
                    {
                        if (TryM.MoveType == 0)
                        {
                            CondiMon.Add(T.Key, T.Value);
                        }
                    }
                    else if (GameMain.saveData.SlimeType == 9)
                    {
                        if (TryM.BodType == 1)
                        {
                            CondiMon.Add(T.Key, T.Value);
                        }
                    }
                    else if (GameMain.saveData.SlimeType == 10)
                    {
                        if (TryM.BodType == 2)
                        {
                            CondiMon.Add(T.Key, T.Value);
                        }
                    }
                    else if (GameMain.saveData.SlimeType == 11)
                    {
                        if (TryM.BodType == 3)
                        {
                            CondiMon.Add(T.Key, T.Value);
                        }
                    }
                    else if (GameMain.saveData.SlimeType == 1)
                    {
                        if (TryM.Attribute == 0)
                        {
                            CondiMon.Add(T.Key, T.Value);
                        }
                    }
                    else if (GameMain.saveData.SlimeType == 2)
                    {
                        if (TryM.Attribute == 1)
                        {
                            CondiMon.Add(T.Key, T.Value);
                        }
                    }
                    else if (GameMain.saveData.SlimeType == 3)
                    {
                        if (TryM.Attribute == 2)
                        {
                            CondiMon.Add(T.Key, T.Value);
                        }
                    }
                    else if (GameMain.saveData.SlimeType == 4)
                    {
                        if (TryM.Attribute == 3)
                        {
                            CondiMon.Add(T.Key, T.Value);
                        }
                    }
                    else if (GameMain.saveData.SlimeType == 5)
                    {
                        if (TryM.Attribute == 4)
                        {
                            CondiMon.Add(T.Key, T.Value);
                        }
                    }
                    else if (GameMain.saveData.SlimeType == 6)
                    {
                        if (TryM.Attribute == 5)
                        {
                            CondiMon.Add(T.Key, T.Value);
                        }
                    }
                    else if (GameMain.saveData.SlimeType == 7)
                    {
                        if (TryM.Attribute == 6)
                        {
                            CondiMon.Add(T.Key, T.Value);
                        }
                    }
                    else if (GameMain.saveData.SlimeType == 8)
                    {
                        if (TryM.Attribute == 7)
                        {
                            CondiMon.Add(T.Key, T.Value);
                        }
                    }
                }
            }
        }

        if (CondiMon.Count > 0)
        {
            //先取得總機率值
            float RandomRate = UnityEngine.Random.Range(1f, 100f);
            // One roll of 1 to 100 serves all candidates. Entries are checked in dictionary order,
            // and the first whose weight reaches the roll wins. Weights are 1.5 per eaten item of
            // that race, so three such items give 4.5 and win on rolls up to 4.5, about a 3.5
            // percent chance.
            print("增生 物品隨出來的總機率 : " + RandomRate);
            foreach (KeyValuePair<uint, float> itemToMon in CondiMon)
            {
                print(itemToMon.Key + " 的個別機率 : " + itemToMon.Value);
                if (itemToMon.Value >= RandomRate)
                {
                    print("物品增生成功 ! 隨出來的機率 : " + RandomRate + " , 怪物機率 : " + itemToMon.Value);
                    mData = DataTableManager.GetMonsterData(itemToMon.Key);
                    break;
                }
            }
        }
        else
        {
            print("物品沒有對應到怪物");
        }

        // Fallback by slime type using the rolled parameters. Movement types pass attribute, body,
        // rarity and occupation; body and attribute types pass rarity and occupation. A type with
        // no branch is set to 12.
        if (mData == null)
        {
            if (GameMain.saveData.SlimeType == 13)
            {
                mData = DataTableManager.GetEatMonsterMoveType(1, AllMutation[1], AllMutation[2], AllMutation[0], AllMutation[4]);
            }
            else if (GameMain.saveData.SlimeType == 12)
            {
                mData = DataTableManager.GetEatMonsterMoveType(0, AllMutation[1], AllMutation[2], AllMutation[0], AllMutation[4]);
            }
            else if (GameMain.saveData.SlimeType == 9)
            {
                mData = DataTableManager.GetEatMonsterBodyType(1, AllMutation[0], AllMutation[4]);
            }
            else if (GameMain.saveData.SlimeType == 10)
            {
                mData = DataTableManager.GetEatMonsterBodyType(2, AllMutation[0], AllMutation[4]);
            }
            else if (GameMain.saveData.SlimeType == 11)
            {
                mData = DataTableManager.GetEatMonsterBodyType(3, AllMutation[0], AllMutation[4]);
            }
            else if (GameMain.saveData.SlimeType == 1)
            {
                mData = DataTableManager.GetEatMonsterAttribute(0, AllMutation[0], AllMutation[4]);
            }
            else if (GameMain.saveData.SlimeType == 3)
            {
                mData = DataTableManager.GetEatMonsterAttribute(2, AllMutation[0], AllMutation[4]);
            }
            else if (GameMain.saveData.SlimeType == 4)
            {
                mData = DataTableManager.GetEatMonsterAttribute(3, AllMutation[0], AllMutation[4]);
            }
            else if (GameMain.saveData.SlimeType == 5)
            {
                mData = DataTableManager.GetEatMonsterAttribute(4, AllMutation[0], AllMutation[4]);
            }
            else if (GameMain.saveData.SlimeType == 6)
            {
                mData = DataTableManager.GetEatMonsterAttribute(5, AllMutation[0], AllMutation[4]);
            }
            else if (GameMain.saveData.SlimeType == 7)
            {
                mData = DataTableManager.GetEatMonsterAttribute(6, AllMutation[0], AllMutation[4]);
            }
            else if (GameMain.saveData.SlimeType == 8)
            {
                mData = DataTableManager.GetEatMonsterAttribute(7, AllMutation[0], AllMutation[4]);
            }
            else
            {
                print("不屬於任何一個可進化選擇 : " + GameMain.saveData.SlimeType);
                GameMain.saveData.SlimeType = 12;
            }
        }

        // Still no monster: the type becomes 12 and the press ends with nothing charged, so the
        // next press uses the ground-movement lookup.
        if (mData == null)
        {
            print("增生出錯誤的怪物");
            print("Paras [0] : " + AllMutation[0]);
            print("Paras [1] : " + AllMutation[1]);
            print("Paras [2] : " + AllMutation[2]);
            print("Paras [3] : " + AllMutation[3]);
            print("Paras [4] : " + AllMutation[4]);
            print("Paras [5] : " + AllMutation[5]);
            GameMain.saveData.SlimeType = 12;
            return;
        }

        SoundManager.Inst.PlayAudio("Sound/Audio/Click04");

        // Already owned: the gauge, type and eaten list reset, the coins are charged, the owned
        // unit gains an evolution count, and the game saves before the animation.
        if (GameMain.Inst.PlayerPack.ContainsKey(mData.ID))
        {

            GameMain.saveData.EatMonElement = 0;
            GameMain.saveData.SlimeType = 0;
            GameMain.saveData.Coin -= TalentCoin;
            GameMain.saveData.EattedItems = new List<uint>();

            GameMain.Inst.PlayerPack[mData.ID].Ability.EvoCount += 1;
            GameMain.Inst.Save();
            StartCoroutine(ToGenerationAnimationGetSameMonster(mData));
        }
        else if (mData.ID == 10000)
        {
            print("增生出 10000 的怪物");
            print("Paras [0] : " + AllMutation[0]);
            print("Paras [1] : " + AllMutation[1]);
            print("Paras [2] : " + AllMutation[2]);
            print("Paras [3] : " + AllMutation[3]);
            print("Paras [4] : " + AllMutation[4]);
            print("Paras [5] : " + AllMutation[5]);
        }
        else if (mData.ID == 10999)
        {
            print("增生出 10999 的怪物");
            print("Paras [0] : " + AllMutation[0]);
            print("Paras [1] : " + AllMutation[1]);
            print("Paras [2] : " + AllMutation[2]);
            print("Paras [3] : " + AllMutation[3]);
            print("Paras [4] : " + AllMutation[4]);
            print("Paras [5] : " + AllMutation[5]);
        }
        else
        {
            PlayerBaseUnit NewMons = PlayerBaseUnit.CreatePlayer(mData.ID);
            // The charge and reset happen only when CreatePlayer returns a unit.
            if (NewMons != null)
            {
                GameMain.saveData.EatMonElement = 0;
                GameMain.saveData.SlimeType = 0;
                GameMain.saveData.Coin -= TalentCoin;
                GameMain.saveData.EattedItems = new List<uint>();
                GameMain.Inst.Save();
                StartCoroutine(ToGenerationAnimationGetNewMonter(NewMons));
            }
            else
            {
                print("獲得魔物有誤");
            }
        }
    }

    /// <summary>
    /// Generation animation for an owned monster. It stops the move timer, parks the slime at point
    /// 0 and destroys its walk tween, so neither walking nor tapping can start. It plays evolution
    /// for 3 seconds, then closes the panel and opens the owned unit's details.
    /// </summary>
    private IEnumerator ToGenerationAnimationGetSameMonster(MonsterData Mon)
    {
        SoundManager.Inst.PlayAudio("Sound/Audio/ToGeneration");
        CorutineInstance.Inst.TimeWaitEventStop();
        SlimeState = EatSlimeState.Evolutioning;
        SlimeClickTapIcon.gameObject.SetActive(false);

        Slime.transform.position = SlimeMovePoints[0].position;
        Slime.transform.rotation = SlimeMovePoints[0].rotation;
        NGUITools.SetLayer(Slime.gameObject, 16);
        TweenPosition tween = Slime.GetComponent<TweenPosition>();
        if (tween != null)
        {
            Destroy(tween);
        }
        IsEvoing = true;
        SlimeAnim.Play("evolution");
        fx2 = ParticlePool.Inst.LoadParticle(9818);
        if (fx2 != null)
        {
            fx2.transform.localPosition = SlimeMovePoints[0].position;
            fx2.transform.localScale = Vector3.one;
            fx2.gameObject.SetActive(true);
            NGUITools.SetLayer(fx2.gameObject, 16);
        }

        yield return new WaitForSeconds(3f);
        IsEvoing = false;
        gameObject.SetActive(false);
        GameMain.Inst.MonSelectNatureFromState = MonSelectNatureSkillFrom.UI012_EatMain;
        CloseUIClear();
        GameMain.Inst.MonDetailFromState = MonDetailFrom.UI012_EatMain_General;
        UI009_MemberDetials.Inst.Open(GameMain.Inst.PlayerPack[Mon.ID], true);
    }

    /// <summary>
    /// Generation animation for a new monster. It runs the same 3 second evolution. Then the slime
    /// hides, and the new model, or a fixed fallback model if that one can't load, plays its attack
    /// for the clip's length. Finally the panel closes and the new unit's details open.
    /// </summary>
    private IEnumerator ToGenerationAnimationGetNewMonter(PlayerBaseUnit NewMons)
    {
        SoundManager.Inst.PlayAudio("Sound/Audio/ToGeneration");
        SlimeState = EatSlimeState.Evolutioning;
        CorutineInstance.Inst.TimeWaitEventStop();
        SlimeClickTapIcon.gameObject.SetActive(false);

        Slime.transform.position = SlimeMovePoints[0].position;
        Slime.transform.rotation = SlimeMovePoints[0].rotation;
        TweenPosition tween = Slime.GetComponent<TweenPosition>();
        if (tween != null)
        {
            Destroy(tween);
        }
        IsEvoing = true;
        SlimeAnim.Play("evolution");
        fx2 = ParticlePool.Inst.LoadParticle(9818);
        if (fx2 != null)
        {
            fx2.transform.localPosition = SlimeMovePoints[0].position;
            fx2.transform.localScale = Vector3.one;
            fx2.gameObject.SetActive(true);
            NGUITools.SetLayer(fx2.gameObject, 16);
        }
        yield return new WaitForSeconds(3f);

        Slime.SetActive(false);
        GameObject NewMonster = GameMain.Inst.GetModel("Models/Monster", NewMons.MData.Model);
        // The fallback keeps the attack sequence below from running on a null model.
        if (NewMonster == null)
        {
            NewMonster = GameMain.Inst.GetModel("Models/Monster", "monster_071");
        }
        NGUITools.SetLayer(NewMonster, 16);
        NewMonster.transform.position = SlimeMovePoints[0].position;
        Animator NewMonAnim = NewMonster.GetComponentInChildren<Animator>();
        NewMonAnim.Play("attack");
        yield return new WaitForSeconds(0.01f);
        float AttackTime = 0;
        AnimationClip[] clips = NewMonAnim.runtimeAnimatorController.animationClips;
        for (int i = 0; i < clips.Length; i++)
        {
            if (clips[i].name.Contains("attack"))
            {
                float RealSpeed = 1.0f / NewMonAnim.GetCurrentAnimatorStateInfo(0).speed;
                AttackTime = clips[i].length * RealSpeed;
            }
        }
        yield return new WaitForSeconds(AttackTime);

        IsEvoing = false;
        gameObject.SetActive(false);
        Destroy(NewMonster.gameObject);
        CloseUIClear();
        UI000_Common.Inst.OpenAlphaMask(0.5f, 1);
        GameMain.Inst.MonDetailFromState = MonDetailFrom.UI012_EatMain_General;
        UI009_MemberDetials.Inst.Open(NewMons, true);
    }

    /// <summary>
    /// 亂數取得自然技能
    /// </summary>
    /// <param name="mData">魔物數據檔</param>
    /// <returns></returns>
    private uint GetNaturalSkill(MonsterData mData)
    {
        // Rolls a natural-skill tier from a six-entry table per rarity, each summing to 100, with
        // a roll of 1 to 100 against running totals. For rarity 3 the totals are 5, 15, 30, 80,
        // 95, 100, so a roll of 40 gives tier 3. Tier 0 returns the fixed ID 80000; other tiers
        // return a random ability of that tier.
        List<int> ConditiozRate = new List<int>();
        if (mData.Rare == 1)
        {
            ConditiozRate.Add(15);
            ConditiozRate.Add(50);
            ConditiozRate.Add(20);
            ConditiozRate.Add(10);
            ConditiozRate.Add(3);
            ConditiozRate.Add(2);
        }
        if (mData.Rare == 2)
        {
            ConditiozRate.Add(10);
            ConditiozRate.Add(15);
            ConditiozRate.Add(50);
            ConditiozRate.Add(20);
            ConditiozRate.Add(3);
            ConditiozRate.Add(2);
        }
        if (mData.Rare == 3)
        {
            ConditiozRate.Add(5);
            ConditiozRate.Add(10);
            ConditiozRate.Add(15);
            ConditiozRate.Add(50);
            ConditiozRate.Add(15);
            ConditiozRate.Add(5);
        }
        if (mData.Rare == 4)
        {
            ConditiozRate.Add(0);
            ConditiozRate.Add(0);
            ConditiozRate.Add(10);
            ConditiozRate.Add(30);
            ConditiozRate.Add(50);
            ConditiozRate.Add(10);
        }
        if (mData.Rare == 5)
        {
            ConditiozRate.Add(0);
            ConditiozRate.Add(0);
            ConditiozRate.Add(0);
            ConditiozRate.Add(20);
            ConditiozRate.Add(30);
            ConditiozRate.Add(50);
        }

        int RandomSelector = UnityEngine.Random.Range(1, 101);
        int ConditionRate = 0;
        int reward = 0;
        for (int i = 0; i < ConditiozRate.Count; i++)
        {
            ConditionRate += ConditiozRate[i];
            if (ConditionRate >= RandomSelector)
            {
                reward = i;
                break;
            }
        }
        // A rarity outside 1 to 5 leaves the table empty, so the loop never runs and tier 0 is
        // returned.
        if (reward == 0)
            return 80000;
        return DataTableManager.GetRandomNaturalAbility(reward).ID;
    }

    /// <summary>
    /// 吃完飯後的動作控制
    /// </summary>
    private void GetEatFinish()
    {
        Init();
    }

    /// <summary>
    /// Rolls every generation parameter at once: [0] rarity 1 to 5, [1] attribute index, [2] body
    /// index 0 to 2, [3] movement 0 or 1, [4] occupation index, [5] always 0. Each roll reads the
    /// eaten-item list, so this must run before the list is reset.
    /// </summary>
    private int[] GetEatParas()
    {
        int[] AllCondition = new int[6];
        AllCondition[0] = GetRareResult();
        AllCondition[1] = GetAttriResult();
        AllCondition[2] = GetBodyType();
        AllCondition[3] = GetMoveType();
        AllCondition[4] = GetOccuResult();
        AllCondition[5] = 0;
        return AllCondition;
    }

    /// <summary>
    /// 回傳稀有度結果
    /// </summary>
    public int GetRareResult()
    {
        // Weighted rarity roll returning 1 to 5. With a talent bonus of 2 and no eaten items, the
        // weights 30, 30, 22, 11, 3 sum to 96. A roll of 65 passes the totals 30 and 60 and stops
        // at 82, giving rarity 3.
        float[] RareRateCondition = new float[5];
        float RareCondition = 0;
        float RareRateExpect = 0;
        int reward = 0;
        float NowTotalCondition = 0;

        RareRateCondition = RareRateCaculator();
        for (int i = 0; i < RareRateCondition.Length; i++)
        {
            RareCondition += RareRateCondition[i];
        }
        RareRateExpect = UnityEngine.Random.Range(0, RareCondition);
        print("RareRandom : " + RareRateExpect);
        for (int i = 0; i < RareRateCondition.Length; i++)
        {
            NowTotalCondition += RareRateCondition[i];
            if (NowTotalCondition >= RareRateExpect)
            {
                reward = i + 1;
                break;
            }
        }
        return reward;
    }

    /// <summary>
    /// Base weights are 30, 30, 20, 9, 1. Talent 0 adds its value to the top three rarities, and
    /// each eaten item adds 0.8 to the weights of its Rare and Rare2 tags. The tags are 1-based (1
    /// to 5), with 99 meaning no tag.
    /// </summary>
    private float[] RareRateCaculator()
    {
        float[] TempCondition = new float[5];
        TempCondition[0] = 30;
        TempCondition[1] = 30;
        TempCondition[2] = 20;
        TempCondition[3] = 9;
        TempCondition[4] = 1;

        byte RareUp = DataTableManager.GetTalentData(0).GetTalentPercect(GameMain.saveData.TalentLevel[0]);
        TempCondition[2] += RareUp;
        TempCondition[3] += RareUp;
        TempCondition[4] += RareUp;

        for (int i = 0; i < GameMain.saveData.EattedItems.Count; i++)
        {
            ItemData Temp = DataTableManager.GetItemData(GameMain.saveData.EattedItems[i]);
            if (Temp.Rare != 99)
            {
                TempCondition[Temp.Rare - 1] += 0.8f;
            }
            if (Temp.Rare2 != 99)
            {
                if (Temp.Rare2 == 0)
                {
                    print(Temp.ID);
                }
                TempCondition[Temp.Rare2 - 1] += 0.8f;
            }
        }

        for (int i = 0; i < TempCondition.Length; i++)
        {
            print("RareCondition : " + TempCondition[i]);
        }
        return TempCondition;
    }

    /// <summary>
    /// Weighted body roll returning 0 to 2, where the total sums the first BodyType-enum-count
    /// weights. With base weights 45, 30, 25, a roll of 60 passes 45 and stops at 75, giving 1.
    /// </summary>
    public int GetBodyType()
    {
        float TempSelector = 0;
        int reward = 0;
        float TotalRate = 0;
        float TotalCondition = 0;

        int CountOfBody = Enum.GetValues(typeof(BodyType)).Length;
        List<float> AllBodyTypeRate = BodyTypeRateCaculator();

        for (int i = 0; i < CountOfBody; i++)
        {
            TotalCondition += AllBodyTypeRate[i];
        }

        TempSelector = UnityEngine.Random.Range(0, TotalCondition);
        for (int i = 0; i < AllBodyTypeRate.Count; i++)
        {
            TotalRate += AllBodyTypeRate[i];
            if (TotalRate >= TempSelector)
            {
                reward = i;
                break;
            }
        }

        return reward;
    }

    /// <summary>
    /// Each eaten item with a body tag of 1 to 3 adds 0.8 to that weight; 99 means untagged.
    /// </summary>
    private List<float> BodyTypeRateCaculator()
    {
        List<float> TempCondition = new List<float>();

        TempCondition.Add(45);	//貧乏體型機率
        TempCondition.Add(30);	//普通體型機率
        TempCondition.Add(25);	//急肥體型機率

        for (int i = 0; i < GameMain.saveData.EattedItems.Count; i++)
        {
            ItemData Temp = DataTableManager.GetItemData(GameMain.saveData.EattedItems[i]);
            if (Temp.BodyType != 99)
            {
                TempCondition[Temp.BodyType - 1] += 0.8f;
            }
        }
        return TempCondition;
    }

    /// <summary>
    /// Weighted movement roll: 0 is ground and 1 is flying, per the weight table's comments. With
    /// the base 30 and 10 plus two flying items, the weights are 30 and 11.6, so rolls above 30
    /// give flying, about 28 percent of the time.
    /// </summary>
    public int GetMoveType()
    {
        float TempSelector = 0;
        int reward = 0;
        float TotalRate = 0;
        float TotalCondition = 0;

        int CountOfMov = Enum.GetValues(typeof(MonsterMoveType)).Length;
        List<float> AllMoveTypeRate = MoveTypeRateCaculator();

        for (int i = 0; i < CountOfMov; i++)
        {
            TotalCondition += AllMoveTypeRate[i];
        }

        TempSelector = UnityEngine.Random.Range(0, TotalCondition);
        for (int i = 0; i < AllMoveTypeRate.Count; i++)
        {
            TotalRate += AllMoveTypeRate[i];
            if (TotalRate >= TempSelector)
            {
                reward = i;
                break;
            }
        }
        return reward;
    }

    /// <summary>
    /// Movement tags are 0-based, unlike the body, rarity and occupation tags, and each adds 0.8.
    /// </summary>
    private List<float> MoveTypeRateCaculator()
    {
        List<float> TempCondition = new List<float>();

        TempCondition.Add(30);	//地面移動類型機率
        TempCondition.Add(10);	//飛行類型機率

        for (int i = 0; i < GameMain.saveData.EattedItems.Count; i++)
        {
            ItemData Temp = DataTableManager.GetItemData(GameMain.saveData.EattedItems[i]);
            if (Temp.MoveType != 99)
            {
                TempCondition[Temp.MoveType] += 0.8f;
            }
        }

        for (int i = 0; i < TempCondition.Count; i++)
        {
            print("Condition : " + TempCondition[i]);
        }

        return TempCondition;
    }

    /// <summary>
    /// 以職業類型增生
    /// </summary>
    /// <param name="Except">要排除的魔物ID</param>
    /// <returns>職業Enum</returns>
    public int GetOccuResult(List<int> Except = null)
    {
        // Weighted occupation roll returning a 0-based index. With the base weights 15, 20, 25,
        // 15, 25, a roll of 50 passes 15 and 35 and stops at 60, giving 2.
        float TempSelector = 0;
        int reward = 0;
        float TotalRate = 0;
        float TotalCondition = 0;

        int CountOfOcc = Enum.GetValues(typeof(MonsterOccupation)).Length;
        List<float> AllOccupRate = OccuRateCaculator();
        for (int i = 0; i < CountOfOcc; i++)
        {
            TotalCondition += AllOccupRate[i];
        }

        TempSelector = UnityEngine.Random.Range(0, TotalCondition);
        for (int i = 0; i < AllOccupRate.Count; i++)
        {
            TotalRate += AllOccupRate[i];
            if (TotalRate >= TempSelector)
            {
                reward = i;
                break;
            }
        }
        return reward;
    }

    /// <summary>
    /// Occupation tags are 1-based (1 to 5) and each adds 0.8; 99 means untagged.
    /// </summary>
    private List<float> OccuRateCaculator()
    {
        List<float> TempCondition = new List<float>();
        TempCondition.Add(15);	//攻撃職機率
        TempCondition.Add(20);	//防禦職機率
        TempCondition.Add(25);	//輔助類機率
        TempCondition.Add(15);	//偷職機率
        TempCondition.Add(25);	//製作類機率

        for (int i = 0; i < GameMain.saveData.EattedItems.Count; i++)
        {
            ItemData Temp = DataTableManager.GetItemData(GameMain.saveData.EattedItems[i]);

            if (Temp.Occupation != 99)
            {
                TempCondition[Temp.Occupation - 1] += 0.8f;
            }
        }

        return TempCondition;
    }

    /// <summary>
    /// 取得屬性結果
    /// </summary>
    /// <param name="Except">要排除的魔物ID</param>
    /// <returns>屬性Enum</returns>
    public int GetAttriResult(List<int> Except = null)
    {
        // Weighted attribute roll over eight weights. Weight 1 is always 0, so only 0 and 2 to 7
        // come back. With no eaten items each other weight is 1, so a roll of 2.5 passes the
        // totals 1, 1 and 2 and stops at index 3.
        float TempSelector = 0;
        int reward = 0;
        float TotalRate = 0;
        float TotalCondition = 0;

        int CountOfAtri = Enum.GetValues(typeof(AttributeType)).Length;
        List<float> AllAttriRate = AttriRateCaculator();
        for (int i = 0; i < CountOfAtri; i++)
        {
            TotalCondition += AllAttriRate[i];
        }

        TempSelector = UnityEngine.Random.Range(0, TotalCondition);
        print("屬性隨機結果 : " + TempSelector);

        for (int i = 0; i < AllAttriRate.Count; i++)
        {
            TotalRate += AllAttriRate[i];
            if (TotalRate >= TempSelector)
            {
                reward = i;
                break;
            }
        }
        return reward;
    }

    /// <summary>
    /// Attribute tags are 0-based (0 to 7) and each adds 0.8. Index 1 is set to 0 after the item
    /// pass, so even items tagged 1 cannot make it selectable.
    /// </summary>
    private List<float> AttriRateCaculator()
    {
        List<float> TempCondition = new List<float>();

        TempCondition.Add(1);
        TempCondition.Add(0);
        TempCondition.Add(1);
        TempCondition.Add(1);
        TempCondition.Add(1);
        TempCondition.Add(1);
        TempCondition.Add(1);
        TempCondition.Add(1);

        for (int i = 0; i < GameMain.saveData.EattedItems.Count; i++)
        {
            ItemData Temp = DataTableManager.GetItemData(GameMain.saveData.EattedItems[i]);
            if (Temp.Attribute != 99)
            {
                TempCondition[Temp.Attribute] += 0.8f;
            }
        }

        TempCondition[1] = 0;

        for (int i = 0; i < TempCondition.Count; i++)
        {
            print("屬性 " + i + " " + TempCondition[i]);
        }

        return TempCondition;
    }
    /// <summary>
    /// 依物品內的魔物族性增生魔物用的總字典表
    /// </summary>
    /// <returns></returns>
    public Dictionary<uint, float> GetItemToMonRate()
    {
        // Builds a map from race value to weight, adding 1.5 for every eaten item of that race (99
        // means none), so two items of one race give 3.0. ToGeneration looks the keys up as
        // monsters and uses the weights as percent thresholds.
        Dictionary<uint, float> TempCondition = new Dictionary<uint, float>();
        for (int i = 0; i < GameMain.saveData.EattedItems.Count; i++)
        {
            ItemData Temp = DataTableManager.GetItemData(GameMain.saveData.EattedItems[i]);
            if (Temp.Race != 99)
            {
                if (TempCondition.ContainsKey(Temp.Race))
                {
                    TempCondition[Temp.Race] += 1.50f;
                }
                else
                {
                    TempCondition.Add(Temp.Race, 1.50f);
                }
            }
        }

        return TempCondition;
    }

    /// <summary>
    /// Weighted race roll returning 5000 plus the index. The roll can reach total + 1, above every
    /// running total; then no index matches and the result is 0.
    /// </summary>
    public int GetRaceResult(List<int> Except = null)
    {
        float TempSelector = 0;
        int reward = 0;
        float TotalRate = 0;
        float TotalCondition = 0;

        int CountOfAtri = Enum.GetValues(typeof(Race)).Length;
        List<float> AllAttriRate = RaceRateCaculator();
        for (int i = 0; i < CountOfAtri; i++)
        {
            TotalCondition += AllAttriRate[i];
        }

        TempSelector = UnityEngine.Random.Range(0, TotalCondition + 1);

        for (int i = 0; i < AllAttriRate.Count; i++)
        {
            TotalRate += AllAttriRate[i];
            if (TotalRate >= TempSelector)
            {
                reward = i + 5000;
                break;
            }
        }
        return reward;
    }

    /// <summary>
    /// A base of 100 split evenly across the Race enum, so four races would get 25 each, plus 1 per
    /// eaten item at index race minus 5000.
    /// </summary>
    private List<float> RaceRateCaculator()
    {
        int CountOfAtri = Enum.GetValues(typeof(Race)).Length;
        float RateOfAtri = 100f / CountOfAtri;
        List<float> TempCondition = new List<float>();
        for (int i = 0; i < CountOfAtri; i++)
        {
            TempCondition.Add(RateOfAtri);
        }

        for (int i = 0; i < GameMain.saveData.EattedItems.Count; i++)
        {
            ItemData Temp = DataTableManager.GetItemData(GameMain.saveData.EattedItems[i]);
            if (Temp.Race != 99)
            {
                TempCondition[(int)(Temp.Race - 5000)] += 1;
            }
        }

        return TempCondition;
    }

    #endregion

    /// <summary>
    /// 開啟天賦
    /// </summary>
    public void OpenTalent()
    {
        // Blocked during the tutorial or an evolution. After the fade it tears down the scene and
        // shows the talent screen, with FromEatMainOrLocalMap set to 1 beforehand.
        if (GameMain.Inst.toolCheckUIState(UI030_NewLession.Inst.transform, true))
            return;
        if (SlimeState == EatSlimeState.Evolutioning)
            return;
        UI000_Common.Inst.OpenAlphaMask(0.3f, 0, () =>
        {
            SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
            UI017_Talent.Inst.FromEatMainOrLocalMap = 1;//天賦進行時會隱藏的頁面
            CloseUIClear();
            GameMain.Inst.ShowUI(UIMember.UI017_Talent);
        });
    }

    #region Animation Method

    /// <summary>
    /// Creates one entry per distinct item from the hidden template, stacked 80 units upward, with
    /// staggered tweens. The third entry (index 2) sits 160 above the template, starts rotating
    /// after 0.6 seconds and fades after 2.8 seconds. The entries stay in GetItemPool until
    /// CloseUIClear destroys them.
    /// </summary>
    private void PlayGetItemAnimation(Dictionary<uint, int> Items)
    {
        int index = 0;
        int OffSetOfY = 80;
        foreach (KeyValuePair<uint, int> item in Items)
        {
            ItemData mData = DataTableManager.GetItemData(item.Key);
            GameObject itemTemp = NGUITools.AddChild(GetItemPool.gameObject, GetItemInst);
            itemTemp.SetActive(true);
            // The background sprite is chosen by item rarity, so each rarity needs a matching
            // Item_Color sprite. Counts above one get an x suffix.
            itemTemp.transform.Find("Bg").GetComponent<UISprite>().spriteName = "Item_Color" + mData.Rare;
            if (item.Value > 1)
                itemTemp.transform.Find("Label").GetComponent<UILabel>().text = DataTableManager.GetTableString(mData.NameID) + " x" + item.Value.ToString();
            else
                itemTemp.transform.Find("Label").GetComponent<UILabel>().text = DataTableManager.GetTableString(mData.NameID);
            itemTemp.transform.localPosition = new Vector3(GetItemInst.transform.localPosition.x, GetItemInst.transform.localPosition.y + index * OffSetOfY, 0);

            TweenRotation tR = itemTemp.GetComponent<TweenRotation>();
            tR.enabled = true;
            tR.delay = index * 0.3f;
            TweenAlpha tA = itemTemp.GetComponent<TweenAlpha>();
            tA.enabled = true;
            tA.delay = 2 + index * 0.4f;
            index++;
        }
    }

    /// <summary>
    /// 取得數值的動畫表演
    /// </summary>
    /// <param name="label"></param>
    /// <param name="Content"></param>
    public void PlayLabelAnimation(Transform label, string Content)
    {
        // Restarts the rise and fade tweens on a floating +value label. Both tweens must already
        // be on the label, since neither is added here.
        label.gameObject.SetActive(true);
        label.GetComponent<UILabel>().text = Content;
        TweenPosition tP = label.GetComponent<TweenPosition>();
        tP.ResetToBeginning();
        tP.PlayForward();
        tP.enabled = true;
        TweenAlpha tA = label.GetComponent<TweenAlpha>();
        tA.ResetToBeginning();
        tA.PlayForward();
        tA.enabled = true;
    }


    /// <summary>
    /// Returns a six-entry weight table for rarity 1 to 5, each summing to 100; any other rarity
    /// gives an empty list.
    /// </summary>
    private List<byte> GetRareNatureSkillData(byte Rare)
    {
        List<byte> TempCondition = new List<byte>();
        if (Rare == 1)
        {
            TempCondition.Add(50);
            TempCondition.Add(25);
            TempCondition.Add(17);
            TempCondition.Add(5);
            TempCondition.Add(2);
            TempCondition.Add(1);
        }
        else if (Rare == 2)
        {
            TempCondition.Add(40);
            TempCondition.Add(20);
            TempCondition.Add(25);
            TempCondition.Add(11);
            TempCondition.Add(3);
            TempCondition.Add(1);
        }
        else if (Rare == 3)
        {
            TempCondition.Add(30);
            TempCondition.Add(10);
            TempCondition.Add(23);
            TempCondition.Add(30);
            TempCondition.Add(5);
            TempCondition.Add(2);
        }
        else if (Rare == 4)
        {
            TempCondition.Add(20);
            TempCondition.Add(5);
            TempCondition.Add(12);
            TempCondition.Add(28);
            TempCondition.Add(30);
            TempCondition.Add(5);
        }
        else if (Rare == 5)
        {
            TempCondition.Add(10);
            TempCondition.Add(2);
            TempCondition.Add(3);
            TempCondition.Add(30);
            TempCondition.Add(35);
            TempCondition.Add(20);
        }
        return TempCondition;
    }
    #endregion

    #region Input

    /// <summary>
    /// 加滿愛道具值
    /// </summary>
    public void AddAllEatValue()
    {
        // Fills the gauge to 100 and reruns Init, which starts the generation button pulse. The
        // type roll at 50 does not run on this path.
        GameMain.saveData.EatMonElement = 100;
        Init();
    }

    /// <summary>
    /// 關掉素材偽算拷貝
    /// </summary>
    public void CloseMaterialView()
    {
        // Hides the material-rate panel that TestGetNatureSkill opened.
        MaterialRateObj.gameObject.SetActive(false);
    }

    /// <summary>
    /// Callback from the level-up panel. It clears the flag, runs the tutorial checks skipped while
    /// the level-up was pending, rebuilds the slime scene that CloseUIClear tore down, and restarts
    /// wandering.
    /// </summary>
    public void LevelUpEnd()
    {
        IsLevelUp = false;
        if (UI030_NewLession.Inst != null && GameMain.saveData.NewTeachIsOvered_7_1 == false)
        {
            UI030_NewLession.Inst.Open("7_1");
        }
        if (UI030_NewLession.Inst != null && GameMain.saveData.NewTeachIsOvered_7_2 == false && GameMain.saveData.NewTeachIsOvered_7_1 == true && GameMain.saveData.EatMonElement >= 100)
        {
            UI030_NewLession.Inst.Open("7_2");
        }

        Init();
        SlimeMoveOnSchedule();
    }

    /// <summary>
    /// Generation cost: slime level × 100, reduced by talent 1's percentage and truncated. Level 12
    /// with a 10 percent talent costs 1200 - 120 = 1080.
    /// </summary>
    private int getTalentGeneralCoin()
    {
        int Coin = GameMain.Inst.getSlimeLevel(0) * 100;
        TalentData tDataCoin = DataTableManager.GetTalentData(1);
        Coin -= (int)(Coin * (tDataCoin.GetTalentPercect(GameMain.saveData.TalentLevel[1]) / 100.0f));
        return Coin;
    }

    /// <summary>
    /// True when the wanted state's ordinal is at least the current one. Asked for Attacking, it
    /// allows Move (0) and Attacking (1) and refuses Evolution (2) and Evolutioning (3).
    /// </summary>
    private bool checkSlimeCanDoingState(EatSlimeState Wantstate)
    {
        if ((int)Wantstate >= (int)SlimeState)
        {
            return true;
        }
        return false;
    }
    #endregion
}
