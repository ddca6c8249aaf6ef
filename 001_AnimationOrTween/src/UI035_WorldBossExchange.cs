/*
 * Runs a page where the player spends the SoulStone currency from the save data in two ways:
 * buying one of three limited-stock monsters from a rotating shop, or paying a fixed cost for a
 * weighted random draw from one of three monster pools. Awake caches the widgets and builds the
 * draw pools. Open fills the static labels, rebuilds the shop from saved state and calls InitView.
 * FixedUpdate keeps the counters live and rotates the shop every two days and the pool every seven
 * days, rewriting save data and redrawing each time. Both purchase paths check the cost and pack
 * space, then either raise EvoCount of an owned monster or create a new one, save, and show the
 * reward panel that CloseGetPage and GachaFinish dismiss.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// 世界王魔神殿商場頁面
/// </summary>
public class UI035_WorldBossExchange : MonoBehaviour
{
    /// <summary>
    /// Static handle assigned in Awake, so other pages can reach this page through it. It refers to
    /// whichever instance ran Awake last.
    /// </summary>
    public static UI035_WorldBossExchange Inst;
    //魔神之影抽卡換取的需求
    private const int SOULSTONEGACHA_ONCE_NEED = 8;

    private UILabel CoinLabel;//錢的文字
    private UILabel GoldLabel;
    private UILabel TitleLabel;

    private UILabel PlayerLevel;
    private UILabel HeartLabel;
    private UILabel HeartMaxLabel;
    private UILabel MoveLabel;//行動力的文字
    private UILabel MoveMaxLabel;
    private UILabel EnergyRcTimeLabel;
    private UILabel BackBtnLabel;
    private UILabel BattleLabel;
    private UILabel TeamLabel;
    private UILabel RankLabel;
    private UILabel ChangeLabel;
    private UILabel StoneAmountLabel;
    private UILabel StoneNeedLabel;
    private UILabel LastTimeTitle;
    private UILabel LastTimeLabel;
    private UILabel SummonNeedStoneLabel;
    private UILabel SummonBtnLabel;
    private UILabel SummonDesLabel;
    
    //老王交換的東西,每個位子都不同
    private List<List<StoneGachaVo>> StoneGachaDatas;//老王的抽獎清單
    /// <summary>
    /// Pool currently in use, taken from StoneGachaDatas. InitView, OpenMonsterInfoBoard and
    /// ToSoulStoneGacha share it, so a draw uses whichever list was assigned last. Right after
    /// Awake it still points at the third pool that InitStoneGachaData built.
    /// </summary>
    private List<StoneGachaVo> StoneGachaData;
    /// <summary>
    /// Shop contents rebuilt by InitExchangerData on every Open and every shop rotation. Slot i of
    /// Items pairs with entry i of the saved remainder list.
    /// </summary>
    private ExchangerSubject ExchangeSub;

    private GameObject EnemyInfoObj;
    private UISprite EnemyInfoAttribute;
    private UISprite EnemyInfoOccupation;
    private UILabel EnemyInfoName;
    private UILabel EnemyInfoHpText;
    private UILabel EnemyInfoHpLabel;
    private UILabel EnemyInfoAtkText;
    private UILabel EnemyInfoAtkLabel;
    private UILabel EnemyInfoSkillTitleLabel;
    private UILabel EnemyInfoSkillContentLabel;
    private Transform GachaPanel;
    /// <summary>
    /// Children of ChaRareObj in hierarchy order. Entry i is the marker for rarity i + 1, so a
    /// rarity 4 monster lights entry 3.
    /// </summary>
    private List<GameObject> Rares = new List<GameObject>();

    /// <summary>
    /// Seconds the reward panel has been open, accumulated in FixedUpdate. CloseGetPage refuses to
    /// close the panel until this reaches GachaWatiTime, which holds one second.
    /// </summary>
    private float GachaWatiTimer = 0;
    private float GachaWatiTime = 1;
    void Awake()
    {
        Inst = this;

        //Find Component
        CoinLabel = transform.Find("UpPanel/CoinLabel").GetComponent<UILabel>();
        GoldLabel = transform.Find("UpPanel/GoldLabel").GetComponent<UILabel>();
        TitleLabel = transform.Find("UpPanel/TitleLabel").GetComponent<UILabel>();          
        PlayerLevel = transform.Find("UpPanel/PlayerLvLabel").GetComponent<UILabel>();
        HeartLabel = transform.Find("UpPanel/HeartLabel").GetComponent<UILabel>();
        HeartMaxLabel = transform.Find("UpPanel/HeartMaxLabel").GetComponent<UILabel>();
        MoveLabel = transform.Find("UpPanel/MoveLabel").GetComponent<UILabel>();
        MoveMaxLabel = transform.Find("UpPanel/MoveMaxLabel").GetComponent<UILabel>();
        EnergyRcTimeLabel = transform.Find("UpPanel/EnergyRcTimeLabel").GetComponent<UILabel>();
        BackBtnLabel = transform.Find("UnderPanel/BackObj/BackLabel").GetComponent<UILabel>();
        BattleLabel = transform.Find("UnderPanel/BattleObj/Label").GetComponent<UILabel>();
        RankLabel = transform.Find("UnderPanel/RankObj/Label").GetComponent<UILabel>();
        ChangeLabel = transform.Find("UnderPanel/ChangeObj/Label").GetComponent<UILabel>();
        StoneAmountLabel = transform.Find("UpBoard/StoneAmountLabel").GetComponent<UILabel>();
        StoneNeedLabel = transform.Find("UpBoard/StoneNeedLabel").GetComponent<UILabel>();
        LastTimeTitle = transform.Find("UpPanel/LastTimeTitle").GetComponent<UILabel>();
        LastTimeLabel = transform.Find("UpPanel/LastTimeLabel").GetComponent<UILabel>();
        SummonNeedStoneLabel = transform.Find("UpBoard/SummonNeedStoneLabel").GetComponent<UILabel>();
        SummonBtnLabel = transform.Find("SummonObj/SummonBtnLabel").GetComponent<UILabel>();
        SummonDesLabel = transform.Find("UpBoard/SummonDesLabel").GetComponent<UILabel>();

        GachaPanel = transform.Find("GachaPanel");

        EnemyInfoObj = transform.Find("EnemyInfo/").gameObject;
        EnemyInfoAttribute = transform.Find("EnemyInfo/ChaAttribute").GetComponent<UISprite>();
        EnemyInfoOccupation = transform.Find("EnemyInfo/ChaOccu").GetComponent<UISprite>();
        EnemyInfoName = transform.Find("EnemyInfo/ChaName").GetComponent<UILabel>();
        EnemyInfoHpText = transform.Find("EnemyInfo/HpText").GetComponent<UILabel>();
        EnemyInfoHpLabel = transform.Find("EnemyInfo/HpLabel").GetComponent<UILabel>();
        EnemyInfoAtkText = transform.Find("EnemyInfo/AtkText").GetComponent<UILabel>();
        EnemyInfoAtkLabel = transform.Find("EnemyInfo/AtkLabel").GetComponent<UILabel>();
        EnemyInfoSkillTitleLabel = transform.Find("EnemyInfo/ChaSkillNameLabel").GetComponent<UILabel>();
        EnemyInfoSkillContentLabel = transform.Find("EnemyInfo/ChaSkillDescLabel").GetComponent<UILabel>();
        EnemyInfoObj.gameObject.SetActive(false);

        // The rarity markers must be ordered in the scene from rarity 1 upward, because ToExchange
        // and ToSoulStoneGacha match them by position.
        Transform RareObj = transform.Find("GachaPanel/Treasure/ChaRareObj");
        for (int i = 0; i < RareObj.childCount; i++)
        {
            Rares.Add(RareObj.GetChild(i).gameObject);   
        }
        // The pools are built once per Awake. Later rotations only change which pool index is
        // read, except when FixedUpdate rebuilds them after the seven-day refresh.
        InitStoneGachaData();
        // Hiding the page here keeps it invisible until Open shows it. While the object is
        // inactive, Unity also skips FixedUpdate, so no refresh or timer work runs before then.
        gameObject.SetActive(false);
    }
    
    /// <summary>
    /// 開啟
    /// </summary>
    public void Open(string Value = null)
    {
        CoinLabel.text = GameMain.saveData.Coin.ToString();
        GoldLabel.text = GameMain.saveData.Gold.ToString();
        TitleLabel.text = DataTableManager.GetTableString(50377);        
        PlayerLevel.text = GameMain.saveData.Level.ToString();
        HeartLabel.text = GameMain.saveData.Hp.ToString();
        // The heart maximum shown is a fixed 10 rather than a saved value.
        HeartMaxLabel.text = "/" + 10.ToString();
        MoveMaxLabel.text = "/" + GameMain.saveData.EnergyLimitValue.ToString();
        BackBtnLabel.text = DataTableManager.GetTableString(50027);
        BattleLabel.text = DataTableManager.GetTableString(50379);
        RankLabel.text = DataTableManager.GetTableString(50373);
        ChangeLabel.text = DataTableManager.GetTableString(50374);
        StoneNeedLabel.text = DataTableManager.GetTableString(50398);
        LastTimeTitle.text = DataTableManager.GetTableString(50401);
        // Shows the draw cost straight from the constant that ToSoulStoneGacha charges.
        SummonNeedStoneLabel.text = SOULSTONEGACHA_ONCE_NEED.ToString();
        SummonBtnLabel.text = DataTableManager.GetTableString(50400);
        SummonDesLabel.text = DataTableManager.GetTableString(50399);        

        //初始化交易所的物件
        InitExchangerData();

        //設定UI
        InitView();

        gameObject.SetActive(true);
    }

    /// <summary>
    /// 設定介面
    /// </summary>
    private void InitView()
    {
        //我的魔神之影數量
        StoneAmountLabel.text = GameMain.saveData.SoulStone.ToString();

        // Fills the shop boards and the draw-pool preview from current state. CloseGetPage and the
        // FixedUpdate refreshes call it again, so the soul stone count and the remaining stock
        // update after each purchase.
        if (ExchangeSub != null)
        {
            if (ExchangeSub.Items != null)
            {                
                //交換清單
                Transform ListArea = transform.Find("UpBoard/ExchangeItems");
                // Boards are filled only when there is at least one commodity per board. With the
                // three commodities InitExchangerData adds, a scene with more than three boards
                // under ExchangeItems leaves all of them untouched.
                if (ExchangeSub.Items.Count >= ListArea.childCount)
                {
                    for (int i = 0; i < ListArea.childCount; i++)
                    {
                        Transform Board = ListArea.GetChild(i);
                        if (Board != null)
                        {
                            //需求
                            if (ExchangeSub.Items[i] != null)
                            {
                                if (ExchangeSub.Items[i].MData != null)
                                {
                                    MonsterData _Data = ExchangeSub.Items[i].MData;

                                    Board.Find("HeadIcon").GetComponent<UISprite>().spriteName = _Data.GetArtIcon();
                                    // Formats the attribute as two digits, so attribute 3 gives
                                    // the sprite name "attri_03".
                                    Board.Find("Attribute").GetComponent<UISprite>().spriteName = "attri_" + _Data.Attribute.ToString("00");
                                    Board.Find("RareBg").GetComponent<UISprite>().spriteName = "Item_Color" + _Data.Rare;
                                    Board.Find("RemainedText").GetComponent<UILabel>().text = DataTableManager.GetTableString(50397);
                                    // Shows the stock left, which ToExchange decrements in memory,
                                    // so the number drops once InitView runs again.
                                    Board.Find("RemainedLabel").GetComponent<UILabel>().text = ExchangeSub.Items[i].Amount.ToString();
                                    Board.Find("CountLabel").GetComponent<UILabel>().text = "x" + ExchangeSub.Items[i].Price.ToString();
                                    Board.Find("BuyBtn/Lable").GetComponent<UILabel>().text = DataTableManager.GetTableString(50091);

                                    Board.Find("TitleLabel").GetComponent<UILabel>().text = DataTableManager.GetTableString(_Data.NameID);

                                }
                            }
                        }
                    }
                }
            }
        }

        #region 魔神之影抽卡
        //抽卡的內容
        if (GameMain.saveData.WBExchangeGachaCounter != -1)
        {
            // WBExchangeGachaCounter indexes StoneGachaDatas and stays within 0 to 2 once
            // InitGachaSourceData has set it. The value -1 skips the preview entirely.
            StoneGachaData = StoneGachaDatas[GameMain.saveData.WBExchangeGachaCounter];
            if (StoneGachaData != null)
            {
                Transform SoulGuys = transform.Find("BoardLists");
                for (int i = 0; i < SoulGuys.childCount; i++)
                {
                    // Preview boards are looked up by the names "0", "1" and so on, and board i
                    // shows pool entry i. The pool therefore needs at least as many entries as
                    // BoardLists has children; each pool holds ten.
                    Transform Board = SoulGuys.Find(i.ToString());
                    MonsterData _Data = StoneGachaData[i].MData;
                    Board.Find("icon").GetComponent<UISprite>().spriteName = _Data.GetArtIcon();
                    // Each pool's weights add up to 100, so the raw weight reads directly as a
                    // percentage.
                    Board.Find("LastTitle").GetComponent<UILabel>().text = StoneGachaData[i].Percent.ToString()+"%";

                    Board.Find("bg").GetComponent<UISprite>().spriteName = "bg_50";
                    // Background by rarity: 5 uses bg_40, 4 uses bg_41, and anything else uses
                    // bg_08. ToExchange and ToSoulStoneGacha use the same mapping for the reward
                    // panel.
                    if (_Data.Rare == 5)
                    {
                        Board.Find("bg").GetComponent<UISprite>().spriteName = "bg_40";
                    }
                    else if (_Data.Rare == 4)
                    {
                        Board.Find("bg").GetComponent<UISprite>().spriteName = "bg_41";
                    }
                    else
                    {
                        Board.Find("bg").GetComponent<UISprite>().spriteName = "bg_08";
                    }
                }
            }
        }        
        #endregion
    }

    /// <summary>
    /// 打開世界王神殿挑戰的頁面
    /// </summary>
    public void ToWorldBattlePage()
    {
        // Requests the boss data for the saved Inherit_Code. The page switch happens only in the
        // success callback, so a failed request leaves this page open and shows an error dialog
        // instead.
        DBControlManager.Inst.GetBossInfo(GameMain.saveData.Inherit_Code, GetBossInfoComplete, GetBossInfoFault);
    }

    public void GetBossInfoComplete(string value)
    {
        // Hides this page first, then shows UI001_Login behind the half-second fade. After 0.5
        // seconds it opens the boss page with the string returned by the request.
        this.gameObject.SetActive(false);
        
        SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
        UI000_Common.Inst.OpenAlphaMask(0.5f);

        GameMain.Inst.ShowUI(UIMember.UI001_Login);

        CorutineInstance.Inst.TimeWaitEventStart(null, 0.5f, () =>
        {
            UI032_WorldBossMainPage.Inst.Open(value);
        });
    }
    private void GetBossInfoFault(enumErrorCode value)
    {
        UI000_Common.Inst.ShowConfirmDialog(DBControlManager.Inst.GeneralErrorString(value));
    }

    /// <summary>
    /// 打開世界王神殿排名頁面
    /// </summary>
    public void ToWorldRankPage()
    {
        // Same pattern as ToWorldBattlePage: the ranking page opens only after the request
        // succeeds, and a failure shows an error dialog.
        DBControlManager.Inst.GetWorldRankingResult(GameMain.saveData.Inherit_Code, GetRankingData, GetRankingDataFault);
    }

    private void GetRankingData(string value)
    {
        this.gameObject.SetActive(false);
        // The mask opens at once and is closed inside the delayed callback, after the ranking page
        // has received the returned data.
        UI000_Common.Inst.OpenAlphaMask(0);
        CorutineInstance.Inst.TimeWaitEventStart(null, 0.5f, () =>
        {
            UI033_WorldBossRanking.Inst.Open(value);
            UI000_Common.Inst.CloseAlphaMask();
        });
    }
    private void GetRankingDataFault(enumErrorCode value)
    {
        UI000_Common.Inst.ShowConfirmDialog(DBControlManager.Inst.GeneralErrorString(value));
    }

    /// <summary>
    /// 開啟魔物資訊板
    /// </summary>
    public void OpenMonsterInfoBoard(Transform trans)
    {
        //找到序號
        int Index = Convert.ToInt32(trans.name);       

        //先初始化
        EnemyInfoObj.gameObject.SetActive(true);

        
        float width = 200f;
        float height = 300f;
        // Places the info panel 200 units right of the tapped board and clamps it against the half
        // screen width. For example, a board at x = 100 gives commonPosX = 300, and 300 + 300 is
        // tested against SCREEN_WIDTH_HALF. When that sum exceeds the half width, the panel moves
        // to SCREEN_WIDTH_HALF - 200.
        float commonPosX = trans.localPosition.x + width;

        if (commonPosX > 0)
        {
            if (commonPosX + height > GameMain.SCREEN_WIDTH_HALF)
            {
                EnemyInfoObj.transform.localPosition = new Vector3(GameMain.SCREEN_WIDTH_HALF - width, trans.localPosition.y, 0);
            }
            else
            {
                EnemyInfoObj.transform.localPosition = new Vector3(trans.localPosition.x + width, trans.localPosition.y, 0);
                
            }
        }
        else
        {
            // For boards on the left half, the panel is pushed inward to -SCREEN_WIDTH_HALF + 300
            // when 300 units left of commonPosX would pass the left edge.
            if(commonPosX - height < -GameMain.SCREEN_WIDTH_HALF)
            {
                EnemyInfoObj.transform.localPosition = new Vector3(-GameMain.SCREEN_WIDTH_HALF + height, trans.localPosition.y, 0);
            }
            else
            {
                //還有空間                
                EnemyInfoObj.transform.localPosition = new Vector3(trans.localPosition.x + width, trans.localPosition.y, 0);
            } 
        }

        if (GameMain.saveData.WBExchangeGachaCounter != -1)
        {
            // Reselects the current pool, which also updates the StoneGachaData field that
            // ToSoulStoneGacha draws from.
            StoneGachaData = StoneGachaDatas[GameMain.saveData.WBExchangeGachaCounter];
            if (StoneGachaData != null)
            {
                MonsterData _Data = StoneGachaData[Index].MData;

                EnemyInfoAttribute.spriteName = _Data.GetAttributeIcon();
                EnemyInfoOccupation.spriteName = _Data.GetOccuIcon();
                EnemyInfoName.text = DataTableManager.GetTableString(_Data.NameID);
                EnemyInfoHpText.text = DataTableManager.GetTableString(50022);
                // Shows the level 1 HP as both the current and the maximum value, since the
                // preview describes a fresh unit.
                EnemyInfoHpLabel.text = PlayerBaseUnit.GetHp(_Data, 1) + "/" + PlayerBaseUnit.GetHp(_Data, 1);
                EnemyInfoAtkText.text = DataTableManager.GetTableString(50023);
                EnemyInfoAtkLabel.text = PlayerBaseUnit.GetAtk(_Data, 1).ToString();


                // Only the first skill, Skill1, is shown.
                SkillData _SkillData = DataTableManager.GetSkillData(_Data.Skill1);
                EnemyInfoSkillTitleLabel.text = DataTableManager.GetTableString(_SkillData.NameID);
                EnemyInfoSkillContentLabel.text = DataTableManager.GetTableString(_SkillData.Descripts);
            }
        }
    }



    public void CloseMonsterInfoBoard()
    {
        EnemyInfoObj.gameObject.SetActive(false);
    }

    /// <summary>
    /// 開啟交換頁的魔物資訊板
    /// </summary>
    public void OpenTransferMonsterBoard(Transform trans)
    {
        // Index is parsed from the shop board's name, so those boards must be named "0", "1" and
        // "2" to match ExchangeSub.Items.
        int Index = Convert.ToInt32(trans.name);
        //先初始化
        EnemyInfoObj.gameObject.SetActive(true);
        // Unlike the pool preview, the shop info panel always appears at the same fixed local
        // position.
        Vector3 TargetVector3 = new Vector3(-50, -100, 0);
        EnemyInfoObj.transform.localPosition = TargetVector3;

        if (ExchangeSub != null)
        {
            if (ExchangeSub.Items != null)
            {
                if (GameMain.saveData.WBExchangIndex != -1)
                {
                    int Arg = Index;
                    if (ExchangeSub.Items[Arg] != null)
                    {
                        if (ExchangeSub.Items[Arg].MData != null)
                        {                                                        
                            MonsterData _Data = ExchangeSub.Items[Arg].MData;
                            EnemyInfoAttribute.spriteName = _Data.GetAttributeIcon();
                            EnemyInfoOccupation.spriteName = _Data.GetOccuIcon();
                            EnemyInfoName.text = DataTableManager.GetTableString(_Data.NameID);
                            EnemyInfoHpText.text = DataTableManager.GetTableString(50022);
                            EnemyInfoHpLabel.text = PlayerBaseUnit.GetHp(_Data, 1) + "/" + PlayerBaseUnit.GetHp(_Data, 1);
                            EnemyInfoAtkText.text = DataTableManager.GetTableString(50023);
                            EnemyInfoAtkLabel.text = PlayerBaseUnit.GetAtk(_Data, 1).ToString();

                            SkillData _SkillData = DataTableManager.GetSkillData(_Data.Skill1);
                            EnemyInfoSkillTitleLabel.text = DataTableManager.GetTableString(_SkillData.NameID);
                            EnemyInfoSkillContentLabel.text = DataTableManager.GetTableString(_SkillData.Descripts);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// 兌換免費道具 - 老王
    /// </summary>
    public void ToExchange(string index)
    {
        // The button passes its slot as a string. The slot indexes ExchangeSub.Items and, further
        // down, the saved remainder list.
        int Value = Convert.ToInt32(index);

        if (ExchangeSub != null)
        {            
            MonsterData MonData = ExchangeSub.Items[Value].MData;
            int price = ExchangeSub.Items[Value].Price;
            int amount = ExchangeSub.Items[Value].Amount;

            //魔神之影不足
            if (price > GameMain.saveData.SoulStone)
            {
                UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(50476));
                return;
            }

            //已經抽到光了
            if (amount <= 0)
            {
                UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(50441));
                return;
            }

            //檢查容量是否全滿
            if (GameMain.Inst.CheckPlayerPackFull())
            {
                UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(50096));
                return;
            }
            //已經擁有此夥伴
            if (GameMain.Inst.PlayerPack.ContainsKey(MonData.ID))
            {
                GameMain.saveData.SoulStone -= price;
                GameMain.Inst.PlayerPack[MonData.ID].Ability.EvoCount++;
                GameMain.Inst.Save();
            }
            //未擁有
            else
            {
                //新增魔物
                PlayerBaseUnit PlayerMonster;
                // The stones are deducted and saved only when CreatePlayer returns a unit. On
                // null, nothing is charged and only a log line is printed.
                PlayerMonster = PlayerBaseUnit.CreatePlayer(MonData.ID);
                if (PlayerMonster != null)
                {                    
                    GameMain.saveData.SoulStone -= price;
                    GameMain.Inst.Save();
                }
                else
                {
                    print("獲得魔物有誤");
                }
            }

            // Decrements both the saved remainder and the in-memory Amount. The stock survives a
            // reload through the save, and InitView shows the new count.
            GameMain.saveData.WBExchangeItemRemainderAmount[Value]--;
            //物件更新
            ExchangeSub.Items[Value].Amount--;
            
            //彈出抽中的珠子-------------------
            //打開界面
            GachaPanel.gameObject.SetActive(true);
            // The scale tween is reset before playing forward, so the reveal starts from its first
            // frame every time the panel opens.
            TweenScale GoTweenScale = GachaPanel.GetComponent<TweenScale>();
            GoTweenScale.ResetToBeginning();
            GoTweenScale.PlayForward();

            //Particle
            FXMotion FilterEffect = ParticlePool.Inst.LoadParticle(9828);
            if (FilterEffect != null)
            {
                // Converts the panel's UI position to a world position through the alert UI
                // camera, then forces z to 0 so the effect sits on the same plane.
                FilterEffect.transform.position = GameMain.Inst.UIPosTransWorldPos(GachaPanel.transform.localPosition, GameMain.Inst._UICamAlert);
                FilterEffect.transform.position = new Vector3(FilterEffect.transform.position.x, FilterEffect.transform.position.y, 0);
                FilterEffect.gameObject.SetActive(true);
            }
            //背景
            if (MonData.Rare == 5)
            {
                GachaPanel.Find("Treasure/bg").GetComponent<UISprite>().spriteName = "bg_40";
            }
            else if (MonData.Rare == 4)
            {
                GachaPanel.Find("Treasure/bg").GetComponent<UISprite>().spriteName = "bg_41";
            }
            else
            {
                GachaPanel.Find("Treasure/bg").GetComponent<UISprite>().spriteName = "bg_08";
            }

            // Turns on only the marker whose position equals the rarity minus one and turns off
            // all the others. A rarity outside the list's range leaves every marker off.
            for (int j = 0; j < Rares.Count; j++)
            {
                if (j + 1 == MonData.Rare)
                {
                    Rares[j].SetActive(true);
                }
                else
                {
                    Rares[j].SetActive(false);
                }
            }

            GachaPanel.Find("Treasure/icon").GetComponent<UISprite>().spriteName = MonData.Art;
        }
        else
        {
            print("ExchangeSub is null ...");
        }
    }

    /// <summary>
    /// 進行魔神之影的夥伴抽卡
    /// </summary>
    public void ToSoulStoneGacha()
    {
        // Uses the same check order as ToExchange, minus the stock test: the stone cost first,
        // then pack space.
        if (SOULSTONEGACHA_ONCE_NEED > GameMain.saveData.SoulStone)
        {
            UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(50476));
            return;
        }

        //檢查容量是否全滿
        if (GameMain.Inst.CheckPlayerPackFull())
        {
            UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(50096));
            return;
        }
        if (StoneGachaData != null)
        {
        }
        else
        {
            print("StoneGachaData is null");
        }

        float GachaTargetValue = 0;
        int Index = 0;
        float GachaValueSum = 0;
        int PercentTotal = 0;
        // Weighted pick: the weights are summed, a whole number from 1 to the total is drawn
        // (Random.Range with ints excludes the upper bound), and the first entry whose running sum
        // reaches it wins.
        int Count = StoneGachaData.Count;
        for(int i = 0; i< Count; i++)
        {
            PercentTotal += StoneGachaData[i].Percent;
        }
        GachaTargetValue = UnityEngine.Random.Range(1, PercentTotal + 1);
        for (int i = 0; i < Count; i++)
        {
            GachaValueSum += StoneGachaData[i].Percent;
            // With the weights 1, 5, 8, 8 and so on, a draw of 14 gives running sums 1, 6, 14, so
            // it selects index 2. A draw of 1 always selects index 0, and a draw of 100 selects
            // the last entry.
            if (GachaValueSum >= GachaTargetValue)
            {
                Index = i;
                break;
            }
        }

        MonsterData MonData = StoneGachaData[Index].MData;
        //監測是否已經抽過了
        if (GameMain.Inst.PlayerPack.ContainsKey(MonData.ID))
        {
            // Reward handling matches ToExchange: an owned monster gets EvoCount + 1, and a new
            // monster is created. The fixed draw cost is charged in either case as long as a unit
            // exists.
            GameMain.saveData.SoulStone -= SOULSTONEGACHA_ONCE_NEED;
            GameMain.Inst.PlayerPack[MonData.ID].Ability.EvoCount++;
            GameMain.Inst.Save();
        }
        else
        {
            //新增魔物
            PlayerBaseUnit PlayerMonster;
            PlayerMonster = PlayerBaseUnit.CreatePlayer(MonData.ID);
            if (PlayerMonster != null)
            {
                GameMain.saveData.SoulStone -= SOULSTONEGACHA_ONCE_NEED;
                GameMain.Inst.Save();
            }
            else
            {
                print("獲得魔物有誤");
            }
        }
   

        //彈出抽中的珠子-------------------
        //打開界面
        GachaPanel.gameObject.SetActive(true);
        TweenScale GoTweenScale = GachaPanel.GetComponent<TweenScale>();
        GoTweenScale.ResetToBeginning();
        GoTweenScale.PlayForward();

        //Particle
        FXMotion FilterEffect = ParticlePool.Inst.LoadParticle(9828);
        if (FilterEffect != null)
        {
            FilterEffect.transform.position = GameMain.Inst.UIPosTransWorldPos(GachaPanel.transform.localPosition, GameMain.Inst._UICamAlert);
            FilterEffect.transform.position = new Vector3(FilterEffect.transform.position.x, FilterEffect.transform.position.y, 0);
            FilterEffect.gameObject.SetActive(true);
        }
        //背景
        if (MonData.Rare == 5)
        {
            GachaPanel.Find("Treasure/bg").GetComponent<UISprite>().spriteName = "bg_40";
        }
        else if(MonData.Rare == 4)
        {
            GachaPanel.Find("Treasure/bg").GetComponent<UISprite>().spriteName = "bg_41";
        }
        else
        {
            GachaPanel.Find("Treasure/bg").GetComponent<UISprite>().spriteName = "bg_08";
        }

        for (int i = 0; i < Rares.Count; i++)
        {
            if (i + 1 == MonData.Rare)
            {
                Rares[i].SetActive(true);
            }
            else
            {
                Rares[i].SetActive(false);
            }
        }

        GachaPanel.Find("Treasure/icon").GetComponent<UISprite>().spriteName = MonData.Art;
    }
    /// <summary>
    /// 關掉抽中的界面
    /// </summary>
    public void CloseGetPage()
    {
        // Taps are ignored until the panel has been open for one second, which stops an early tap
        // from reversing the reveal. The timer resets so the next reward waits again.
        if (GachaWatiTimer >= GachaWatiTime)
        {
            GachaWatiTimer = 0;
            TweenScale GoTweenScale = GachaPanel.GetComponent<TweenScale>();
            // Registered as one-shot and also removed in GachaFinish, so repeated closes do not
            // pile up handlers on onFinished.
            EventDelegate.Add(GoTweenScale.onFinished, GachaFinish,true);
            GoTweenScale.PlayReverse();
            // Redraws right away so the new soul stone total and stock are visible while the panel
            // shrinks.
            InitView();
        }        
    }

    public void GachaFinish()
    {
        //打開界面
        TweenScale GoTweenScale = GachaPanel.GetComponent<TweenScale>();
        // After the reverse play ends, this rewinds the tween, hides the panel and restores scale
        // 1. The next ToExchange or ToSoulStoneGacha then starts from a known state.
        GoTweenScale.ResetToBeginning();
        EventDelegate.Remove(GoTweenScale.onFinished, GachaFinish);
        GachaPanel.gameObject.SetActive(false);
        GachaPanel.transform.localScale = new Vector3(1, 1, 1);
    }

    /// <summary>
    /// 關閉頁面
    /// </summary>
    public void Back()
    {
        this.gameObject.SetActive(false);

        SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
        // The page hides at once. When the fade finishes, CloseFinish shows the loading tip and,
        // 0.5 seconds later, OpenLocalCamp switches to the town map and camp UI.
        UI000_Common.Inst.OpenAlphaMask(0.3f,0,CloseFinish);
    }
    private void CloseFinish()
    {        
        UI000_Common.Inst.ShowTipLoading(true);
        CorutineInstance.Inst.TimeWaitEventStart(null, 0.5f, OpenLocalCamp);
    }
    private void OpenLocalCamp()
    {
        GameMain.Inst.LocalAreaID = GameMain.Inst.TOWN_MAP_ID;
        GameMain.Inst.ShowUI(UIMember.UI014_LocalCamp);
    }


    /// <summary>
    /// Runs every physics step while the page is active. It refreshes the energy text and
    /// countdown, advances the reward-panel timer, and checks both stored tick deadlines.
    /// </summary>
    private void FixedUpdate()
    {
        //行動力更新
        MoveLabel.text = GameMain.saveData.Energy.ToString();
        EnergyRcTimeLabel.text = GameMain.Inst.funcGetRecoverEnergyTimerString();
        //到期之後重新訂兌換物件
        if (GameMain.saveData.WBStoreLastRefreshTime - DateTime.Now.Ticks <= 0)
        {
            InitExchangeSourceData();
            InitExchangerData();
            InitView();
        }
        else
        {
            // The remaining ticks are shown as hours, minutes and seconds. Hours come from
            // TotalHours, so they can exceed 24: 26 h 5 m 9 s remaining shows "26:05:09". Minutes
            // and seconds are read from a DateTime built from the same tick count.
            DateTime _now = new DateTime(GameMain.saveData.WBStoreLastRefreshTime - DateTime.Now.Ticks);
            TimeSpan _LastTime = new TimeSpan(GameMain.saveData.WBStoreLastRefreshTime - DateTime.Now.Ticks);


            LastTimeLabel.text = ((int)_LastTime.TotalHours).ToString("00")+":"+_now.Minute.ToString("00") + ":" + _now.Second.ToString("00");
        }

        if(GachaPanel.gameObject.activeSelf)
        {
            // Inside FixedUpdate, Time.deltaTime returns the fixed step, so this counts physics
            // time while the panel is visible.
            GachaWatiTimer += Time.deltaTime;
        }

        // When the seven-day deadline passes, the pool index advances and the pools are rebuilt,
        // which also resets StoneGachaData. InitView then selects the new pool.
        if (GameMain.saveData.WBExchangeGachaRefreshTime - DateTime.Now.Ticks <= 0)
        {
            InitGachaSourceData();
            InitStoneGachaData();
            InitView();
        }
    }

    #region 資料異動
    /// <summary>
    /// 初始化交易所資料來源
    /// </summary>
    private void InitExchangeSourceData()
    {
        // Cycles the shop set through 0 to 6. A starting value of -1 becomes 0, and 6 wraps back
        // to 0.
        GameMain.saveData.WBExchangIndex = (GameMain.saveData.WBExchangIndex + 1) % 7;
        // Stores the next refresh as ticks two days from now. FixedUpdate compares it with
        // DateTime.Now.Ticks.
        GameMain.saveData.WBStoreLastRefreshTime = DateTime.Now.AddDays(2).Ticks;
        GameMain.saveData.WBExchangeItemRemainderAmount = new List<int>();
        // Each of the three slots gets a random stock of 1 to 3, since the upper bound of
        // Random.Range with ints is excluded. The list order must match the three AddCommodity
        // calls in InitExchangerData.
        GameMain.saveData.WBExchangeItemRemainderAmount.Add(UnityEngine.Random.Range(1, 4));
        GameMain.saveData.WBExchangeItemRemainderAmount.Add(UnityEngine.Random.Range(1, 4));
        GameMain.saveData.WBExchangeItemRemainderAmount.Add(UnityEngine.Random.Range(1, 4));
        GameMain.Inst.Save();
    }

    private void InitGachaSourceData()
    {
        // Cycles the pool index through 0, 1 and 2, matching the three lists InitStoneGachaData
        // builds. A value of -1 becomes 0.
        GameMain.saveData.WBExchangeGachaCounter = (GameMain.saveData.WBExchangeGachaCounter + 1) % 3;
        GameMain.saveData.WBExchangeGachaRefreshTime = DateTime.Now.AddDays(7).Ticks;
        GameMain.Inst.Save();
    }
    #endregion

    #region 設定交易所的資料
    private void InitExchangerData()
    {
        int Index = GameMain.saveData.WBExchangIndex;

        // A missing or empty remainder list, or an index of -1, means no shop was generated yet. A
        // new set and stock are created and saved before building.
        if (GameMain.saveData.WBExchangeItemRemainderAmount == null || GameMain.saveData.WBExchangeItemRemainderAmount.Count <= 0 || Index == -1)
        {
            InitExchangeSourceData();
            Index = GameMain.saveData.WBExchangIndex;
        }

        List<int> ExchangeItemRA = GameMain.saveData.WBExchangeItemRemainderAmount;
        ExchangeSub = new ExchangerSubject();

        // Each set lists three monsters at fixed prices, usually 50, 30 and 15 stones, with slot i
        // taking stock entry i. An index outside 0 to 6 adds nothing and leaves Items null, and
        // InitView then skips the boards.
        if (Index == 0)
        {
            ExchangeSub.AddCommodity((uint)10146, 50, ExchangeItemRA[0]);
            ExchangeSub.AddCommodity((uint)10029, 30, ExchangeItemRA[1]);
            ExchangeSub.AddCommodity((uint)10080, 15, ExchangeItemRA[2]);
        }
        else if (Index == 1)
        {
            ExchangeSub.AddCommodity((uint)10134, 50, ExchangeItemRA[0]);
            ExchangeSub.AddCommodity((uint)10072, 30, ExchangeItemRA[1]);
            ExchangeSub.AddCommodity((uint)10167, 15, ExchangeItemRA[2]);
        }
        else if (Index == 2)
        {
            ExchangeSub.AddCommodity((uint)10150, 50, ExchangeItemRA[0]);
            ExchangeSub.AddCommodity((uint)10136, 30, ExchangeItemRA[1]);
            ExchangeSub.AddCommodity((uint)10048, 15, ExchangeItemRA[2]);
        }
        else if (Index == 3)
        {
            ExchangeSub.AddCommodity((uint)10138, 50, ExchangeItemRA[0]);
            ExchangeSub.AddCommodity((uint)10046, 30, ExchangeItemRA[1]);
            ExchangeSub.AddCommodity((uint)10117, 15, ExchangeItemRA[2]);
        }
        else if (Index == 4)
        {
            ExchangeSub.AddCommodity((uint)10139, 50, ExchangeItemRA[0]);
            ExchangeSub.AddCommodity((uint)10100, 30, ExchangeItemRA[1]);
            ExchangeSub.AddCommodity((uint)10047, 15, ExchangeItemRA[2]);
        }
        //艾希克里
        else if (Index == 5)
        {
            ExchangeSub.AddCommodity((uint)10149, 50, ExchangeItemRA[0]);
            ExchangeSub.AddCommodity((uint)10022, 30, ExchangeItemRA[1]);
            ExchangeSub.AddCommodity((uint)10165, 15, ExchangeItemRA[2]);
        }
        else if (Index == 6)
        {
            // Set 6 differs from the others: its first slot costs 100 stones instead of 50.
            ExchangeSub.AddCommodity((uint)10148, 100, ExchangeItemRA[0]);
            ExchangeSub.AddCommodity((uint)10010, 30, ExchangeItemRA[1]);
            ExchangeSub.AddCommodity((uint)10156, 15, ExchangeItemRA[2]);
        }
    }
    #endregion

    #region 設定魔神之影的資料
    private void InitStoneGachaData()
    {
        // Builds three ten-entry pools in the order that WBExchangeGachaCounter indexes: 0, 1, 2.
        // Each pool's weights add up to 100.
        StoneGachaDatas = new List<List<StoneGachaVo>>();
        StoneGachaData = new List<StoneGachaVo>();
        StoneGachaData.Add(new StoneGachaVo(10182, 1));//裡龍瑪爾切斯
        StoneGachaData.Add(new StoneGachaVo(10166, 5));//法肯
        StoneGachaData.Add(new StoneGachaVo(10161, 8));//聖滅炎龍傑尼亞娜
        StoneGachaData.Add(new StoneGachaVo(10112, 8));//不死王德古拉
        StoneGachaData.Add(new StoneGachaVo(10079, 10));//烈天角龍
        StoneGachaData.Add(new StoneGachaVo(10028, 10));//鑽孔龍
        StoneGachaData.Add(new StoneGachaVo(10037, 10));//暗黑河童
        StoneGachaData.Add(new StoneGachaVo(10007, 16));//蔓隨機
        StoneGachaData.Add(new StoneGachaVo(10008, 16));//波隨機
        StoneGachaData.Add(new StoneGachaVo(10009, 16));//激隨機
        // Adds the finished pool before the field is pointed at a new list, so each
        // StoneGachaDatas entry keeps its own list.
        StoneGachaDatas.Add(StoneGachaData);

        StoneGachaData = new List<StoneGachaVo>();
        StoneGachaData.Add(new StoneGachaVo(10181, 1));//魔暗黑龍龐德拉戈拉
        StoneGachaData.Add(new StoneGachaVo(10166, 5));//法肯
        StoneGachaData.Add(new StoneGachaVo(10152, 8));//炎虎皇貝利亞
        StoneGachaData.Add(new StoneGachaVo(10029, 8));//炎龍
        StoneGachaData.Add(new StoneGachaVo(10079, 10));//烈天角龍
        StoneGachaData.Add(new StoneGachaVo(10028, 10));//鑽孔龍
        StoneGachaData.Add(new StoneGachaVo(10047, 10));//火魔鳥
        StoneGachaData.Add(new StoneGachaVo(10027, 16));//焰隨機
        StoneGachaData.Add(new StoneGachaVo(10026, 16));//火隨機
        StoneGachaData.Add(new StoneGachaVo(10025, 16));//紅蓮隨機
        StoneGachaDatas.Add(StoneGachaData);

        StoneGachaData = new List<StoneGachaVo>();
        StoneGachaData.Add(new StoneGachaVo(10179, 1));//冥皇龍魔喵喵球王
        StoneGachaData.Add(new StoneGachaVo(10166, 5));//法肯
        StoneGachaData.Add(new StoneGachaVo(10048, 8));//魔風鳥
        StoneGachaData.Add(new StoneGachaVo(10022, 8));//龍牙蟹
        StoneGachaData.Add(new StoneGachaVo(10079, 10));//烈天角龍
        StoneGachaData.Add(new StoneGachaVo(10028, 10));//鑽孔龍
        StoneGachaData.Add(new StoneGachaVo(10047, 10));//火魔鳥
        StoneGachaData.Add(new StoneGachaVo(10018, 16));//颯隨機
        StoneGachaData.Add(new StoneGachaVo(10019, 16));//風隨機
        StoneGachaData.Add(new StoneGachaVo(10021, 16));//疾隨機
        StoneGachaDatas.Add(StoneGachaData);
    }
    #endregion
}

#region 老王的交易所
/// <summary>
/// 交易所中心
/// </summary>
public class ExchangerSubject
{
    /// <summary>
    /// Adds one shop entry, creating Items on the first call. Until then Items stays null, which
    /// InitView and OpenTransferMonsterBoard check for.
    /// </summary>
    public void AddCommodity(uint MonsterID, int Price, int Amount)
    {
        if (Items == null)
            Items = new List<CommodityVo>();
        Items.Add(new CommodityVo(MonsterID, Price, Amount));
    }
    public List<CommodityVo> Items;//交易所的目標
    public void ChangeValueByIndex(int Index, int Price, int Amount)
    {
        Items[Index].Amount = Amount;
    }
}

/// <summary>
/// 交易所商品vo
/// </summary>
public class CommodityVo
{
    public CommodityVo(uint MonsterID, int Price, int Amount)
    {
        // Looks up the monster data once at construction. InitView skips a board whose MData is
        // null.
        MData = DataTableManager.GetMonsterData(MonsterID);
        this.Price = Price;
        this.Amount = Amount;
    }
    public MonsterData MData;
    public int Price;
    public int Amount;
}
#endregion

#region 老王的魔神之影抽獎
/// <summary>
/// One draw-pool entry. Percent is a relative weight that ToSoulStoneGacha sums with the other
/// entries; the pools make the weights total 100, so it also reads as a percentage.
/// </summary>
public class StoneGachaVo
{
    public StoneGachaVo(uint MonsterID, int Percent)
    {
        MData = DataTableManager.GetMonsterData(MonsterID);
        this.Percent = Percent;
    }
    public MonsterData MData;
    public int Percent;
}
#endregion
