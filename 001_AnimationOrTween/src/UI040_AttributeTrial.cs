/*
 * Builds a fixed table of 210 weekday trial stages in Awake, and on each Open shows player stats
 * and one stage slot per cost tier for today's weekday. Which slot appears depends on the saved
 * per-tier counters in AttributeTrialStageStartNumber. BattleClick runs a chain of checks,
 * including CheckEnterStageCondition, then deducts the stage cost, hands the stage to GameMain and
 * starts the battle after the start tweens. FixedUpdate keeps the energy labels current and,
 * through CheckSameDay, resets the three counters and rebuilds the slots once the local date
 * changes. Awake hides the object; MissionInitialize shows it again during Open, and Open also
 * creates the StoreObjs list that ClearPage needs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Data base class
/// </summary>
public class AttributeTrialData
{
    /// <summary>
    /// 付費方式
    /// </summary>
    public enum AttributeTriaCostType
    {
        /// <summary>
        /// The declared order gives Energy 0, EnergyAndCoin 1 and EnergyAndGold 2, and
        /// CheckEnterStageCondition casts CostType to int to index AttributeTrialStageStartNumber,
        /// so the order must match the three saved counters.
        /// </summary>
        Energy,//免費挑戰
        EnergyAndCoin,//銅錢挑戰
        EnergyAndGold//水晶挑戰
    }
    /// <summary>
    /// 付費種類
    /// </summary>
    public AttributeTriaCostType CostType;
    /// <summary>
    /// 關卡ID
    /// </summary>
    public uint StageID;
    /// <summary>
    /// 開啟的星期
    /// </summary>
    public DayOfWeek OpenWeekOfDay;
    /// <summary>
    /// 屬性
    /// </summary>
    public AttributeType Attribute;
    /// <summary>
    /// 關卡屬性限制
    /// </summary>
    public AttributeType AttributeRestrict;
    /// <summary>
    /// 關卡背景顏色
    /// </summary>
    public byte BgSprite;
    /// <summary>
    /// 關卡關卡編號
    /// </summary>
    public byte SerialNumber;
    /// <summary>
    /// 建構式
    /// </summary>
    public AttributeTrialData(uint stageid, DayOfWeek weekday, byte bgsprite, byte serialnumber, AttributeTriaCostType costtype, AttributeType attribute, AttributeType attributerestrict)
    {
        // Only copies arguments. InitAttributeTrialData passes the same value for attribute and
        // attributerestrict, so generated stages limit the team to the stage's own attribute.
        this.StageID = stageid;
        this.OpenWeekOfDay = weekday;
        this.BgSprite = bgsprite;
        this.SerialNumber = serialnumber;
        this.CostType = costtype;
        this.Attribute = attribute;
        this.AttributeRestrict = attributerestrict;
    }
}

/// <summary>
/// UI : Quest attribute trial (UI040_AttributeTrial.prefab)
/// </summary>
public class UI040_AttributeTrial : MonoBehaviour
{
    /// <summary>
    /// Set in Awake so other components can call Open, ResetItems or BattleClick without a
    /// reference; the last instance to wake replaces it.
    /// </summary>
    public static UI040_AttributeTrial Inst;

    private UILabel CoinLabel;
    private UILabel GoldLabel;

    private UILabel TitleLabel;
    private UILabel PlayerLevel;//玩家等級
    private UISprite PlayerExp;//玩家經驗值
    private UILabel HeartLabel;//血量
    private UILabel HeartMaxLabel;//血量上限
    private UILabel MoveLabel;//行動力
    private UILabel MoveMaxLabel;//行動力上限
    private UILabel EnergyRcTimeLabel;//行動力回復
    private UILabel BackBtnLabel;
    private UILabel AttriLimitLabel;
    private UISprite AttriLimitIcon;

    private GameObject MissionInst;
    private UIGrid MissionGrid;

    /// <summary>
    /// Filled once by InitAttributeTrialData; Open and MissionInitialize only filter it by weekday
    /// and never change it.
    /// </summary>
    private List<AttributeTrialData> AttributeTrialDatas = new List<AttributeTrialData>();
    /// <summary>
    /// Transforms of the slots spawned by MissionInitialize; ClearPage and ResetItems destroy them.
    /// The list stays null until Open assigns a new one.
    /// </summary>
    private List<Transform> StoreObjs;
    private GameObject GameStartlObj;//關卡出擊
    private GameObject QuesPanelObj;
    /// <summary>
    /// Slot i shows AttributeTrialDebris[i] in Open, so that saved list is expected to hold at most
    /// eight values.
    /// </summary>
    private UILabel[] AttributeDebrisLabels = new UILabel[8];

    private void Awake()
    {
        Inst = this;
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
        BackBtnLabel = transform.Find("BackObj/BackLabel").GetComponent<UILabel>();
        AttriLimitLabel = transform.Find("UpPanel/AttriLimitLabel").GetComponent<UILabel>();
        AttriLimitIcon = transform.Find("UpPanel/AttriLimitIcon").GetComponent<UISprite>();

        MissionInst = transform.Find("Board").gameObject;
        MissionGrid = transform.Find("Missions/Scroll View/Grid").GetComponent<UIGrid>();

        GameStartlObj = transform.Find("GameStart").gameObject;
        QuesPanelObj = transform.Find("QuesPanel").gameObject;
        // Looks up children named "0" to "7" under DownPanel/Labels, one per debris label.
        for (int i = 0; i < 8; ++i)
        {
            AttributeDebrisLabels[i] = transform.Find("DownPanel/Labels/" + i.ToString()).GetComponent<UILabel>();
        }
        // The data is built before the object is hidden, so Open can filter it on the first call.
        InitAttributeTrialData();
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// 創還要初始化的資料庫紀錄
    /// 暫時硬幹生，之後如果有需要再處理；因為這個規則很活，就不特別分文本檔。
    /// </summary>
    private void InitAttributeTrialData()
    {
        AttributeTrialDatas = new List<AttributeTrialData>();


        #region 用程式生產資料庫
        // Stage IDs run in sequence from this value, one per generated entry, so the last of the
        // 210 is 89470.
        uint startID = 89261;

        // This local hides the System.DayOfWeek type, which is why the Add call below writes the
        // type out in full.
        byte DayOfWeek = 0;//0:day of week
        byte BgSprite = 0;
        byte SerialNumber = 0;
        byte SerialDayNumber = 0;
        byte CostType = 0;
        // 210 entries = 7 weekdays × 3 cost tiers × 10 stages, in that order, so each weekday owns
        // 30 consecutive entries.
        for (int i = 0; i < 210; ++i)
        {
            // The weekday moves on every 30 entries; i != 0 keeps the first block on 0, which
            // casts to Sunday.
            if (i % 30 == 0 && i != 0)
            {
                DayOfWeek += 1;
            }

            // Every 10 entries the per-tier stage number restarts at 0. The cost tier restarts at
            // 0 on a new weekday and otherwise steps 0, 1, 2. Worked example for i = 45: weekday 1
            // (Monday), CostType 1 (EnergyAndCoin), SerialDayNumber 5, StageID 89306.
            if (i % 10 == 0 && i != 0)
            {
                SerialDayNumber = 0;
                if (i % 30 == 0)
                {
                    CostType = 0;
                }
                else
                {
                    CostType += 1;
                }
            }


            // Each weekday has its own background index and attribute value. The local called
            // SerialNumber holds the attribute, not the stage number.
            if (DayOfWeek == 0)
            {
                BgSprite = 0;
                SerialNumber = 2;
            }
            else if (DayOfWeek == 1)
            {
                BgSprite = 2;
                SerialNumber = 3;
            }
            else if (DayOfWeek == 2)
            {
                BgSprite = 5;
                SerialNumber = 4;
            }
            else if (DayOfWeek == 3)
            {
                BgSprite = 4;
                SerialNumber = 5;
            }
            else if (DayOfWeek == 4)
            {
                BgSprite = 6;
                SerialNumber = 6;
            }
            else if (DayOfWeek == 5)
            {
                BgSprite = 3;
                SerialNumber = 7;
            }
            else if (DayOfWeek == 6)
            {
                BgSprite = 1;
                SerialNumber = 0;
            }
            // SerialDayNumber (0–9 within a tier) goes into the SerialNumber field, and the local
            // SerialNumber is cast to AttributeType for both Attribute and AttributeRestrict.
            AttributeTrialDatas.Add(new AttributeTrialData(startID, (System.DayOfWeek)DayOfWeek, BgSprite, SerialDayNumber, (AttributeTrialData.AttributeTriaCostType)CostType, (AttributeType)SerialNumber, (AttributeType)SerialNumber));

            startID += 1;
            SerialDayNumber += 1;
        }
        #endregion
    }



    /// <summary>
    /// Open 
    /// </summary>
    public void Open()
    {
        // Saves before the screen reads saveData for display.
        GameMain.Inst.Save();
        this.CoinLabel.text = GameMain.saveData.Coin.ToString();
        this.GoldLabel.text = GameMain.saveData.Gold.ToString();
        this.PlayerLevel.text = GameMain.saveData.Level.ToString();
        PlayerExp.fillAmount = GameMain.Inst.funcGetExpLineFloat();
        this.HeartLabel.text = GameMain.saveData.Hp.ToString();
        // The heart cap is shown as a fixed 10 rather than read from saveData.
        this.HeartMaxLabel.text = "/" + "10";
        this.MoveMaxLabel.text = "/" + GameMain.saveData.EnergyLimitValue.ToString();
        TitleLabel.text = DataTableManager.GetTableString(50484);
        BackBtnLabel.text = DataTableManager.GetTableString(50027);

        List<AttributeTrialData> Datalist = new List<AttributeTrialData>();
        // Filters by the local clock's weekday. Because of how the table is built, this leaves 30
        // entries ordered by tier, then by stage number.
        Datalist = AttributeTrialDatas.Where(x => x.OpenWeekOfDay == DateTime.Now.DayOfWeek).ToList();

        AttriLimitLabel.text = DataTableManager.GetTableString(50381);
        // ToList never returns null. All entries of one weekday share the same restriction, so the
        // first entry sets the icon; a restriction value of 3 gives "attri_03".
        if (Datalist != null && Datalist.Count > 0)
        {
            AttriLimitIcon.spriteName = "attri_" + ((byte)Datalist[0].AttributeRestrict).ToString("00");
        }

        for (int i = 0; i < GameMain.saveData.AttributeTrialDebris.Count; ++i)
        {
            AttributeDebrisLabels[i].text = GameMain.saveData.AttributeTrialDebris[i].ToString();
        }

        // Rewinds the start tweens so that BattleClick's PlayForward plays them from the beginning
        // again.
        for (int i = 0; i < GameStartlObj.transform.childCount; i++)
        {
            GameStartlObj.transform.GetChild(i).GetComponent<UITweener>().ResetToBeginning();
        }
        // A new list is made here. ResetItems and CheckSameDay destroy the earlier slots before
        // calling Open.
        StoreObjs = new List<Transform>();

        // MissionInitialize also makes the screen active, so it must run for the screen to appear.
        MissionInitialize();
        ReviewUI();
    }

    /// <summary>
    /// Destroys the current slots, then runs Open again so the slots match the updated counters and
    /// currencies.
    /// </summary>
    public void ResetItems()
    {
        for (int i = 0; i < StoreObjs.Count; ++i)
        {
            GameObject.Destroy(StoreObjs[i].gameObject);
        }
        StoreObjs.Clear();
        Open();
    }
    /// <summary>
    /// 關卡關民導入
    /// </summary>
    private void MissionInitialize()
    {
        // Activating here is what makes the screen visible and starts FixedUpdate.
        this.gameObject.SetActive(true);
        //Mission
        List<AttributeTrialData> DataSortList = new List<AttributeTrialData>();
        DataSortList = AttributeTrialDatas.Where(x => x.OpenWeekOfDay == DateTime.Now.DayOfWeek).ToList();
        // Creates one slot per cost tier. A counter value k from 0 to 9 picks the tier's entry
        // whose SerialNumber equals k. A value of 10 shows the tier's first entry and skips the
        // other nine with i += 9. Example: counters {2, 10, 0} give Energy stage 2, Coin stage 0
        // and Gold stage 0.
        for (int i = 0; i < DataSortList.Count; ++i)
        {
            if (DataSortList[i].CostType == AttributeTrialData.AttributeTriaCostType.Energy)
            {
                if (GameMain.saveData.AttributeTrialStageStartNumber[0] == 10)
                {
                    GameObject item = NGUITools.AddChild(MissionGrid.gameObject, MissionInst);
                    item.GetComponent<AttributeTrialSlot>().Init(DataSortList[i]);
                    StoreObjs.Add(item.transform);
                    // After i += 9, i points at the tier's last entry, which fails the next tier's
                    // CostType test; the loop's ++i then moves i to the next tier's first entry.
                    i += 9;
                }
                else if (DataSortList[i].SerialNumber == GameMain.saveData.AttributeTrialStageStartNumber[0])
                {
                    GameObject item = NGUITools.AddChild(MissionGrid.gameObject, MissionInst);
                    item.GetComponent<AttributeTrialSlot>().Init(DataSortList[i]);
                    StoreObjs.Add(item.transform);
                    // A matched entry belongs to only one tier, so the remaining tier checks are
                    // skipped.
                    continue;
                }
            }


            if (DataSortList[i].CostType == AttributeTrialData.AttributeTriaCostType.EnergyAndCoin)
            {
                if (GameMain.saveData.AttributeTrialStageStartNumber[1] == 10)
                {
                    GameObject item = NGUITools.AddChild(MissionGrid.gameObject, MissionInst);
                    item.GetComponent<AttributeTrialSlot>().Init(DataSortList[i]);
                    StoreObjs.Add(item.transform);
                    i += 9;
                }
                else if (DataSortList[i].SerialNumber == GameMain.saveData.AttributeTrialStageStartNumber[1])
                {
                    GameObject item = NGUITools.AddChild(MissionGrid.gameObject, MissionInst);
                    item.GetComponent<AttributeTrialSlot>().Init(DataSortList[i]);
                    StoreObjs.Add(item.transform);
                    continue;
                }
            }


            if (DataSortList[i].CostType == AttributeTrialData.AttributeTriaCostType.EnergyAndGold)
            {
                if (GameMain.saveData.AttributeTrialStageStartNumber[2] == 10)
                {
                    GameObject item = NGUITools.AddChild(MissionGrid.gameObject, MissionInst);
                    item.GetComponent<AttributeTrialSlot>().Init(DataSortList[i]);
                    StoreObjs.Add(item.transform);
                    i += 9;
                }
                else if (DataSortList[i].SerialNumber == GameMain.saveData.AttributeTrialStageStartNumber[2])
                {
                    GameObject item = NGUITools.AddChild(MissionGrid.gameObject, MissionInst);
                    item.GetComponent<AttributeTrialSlot>().Init(DataSortList[i]);
                    StoreObjs.Add(item.transform);
                }
            }
        }
        // Asks the UIGrid to lay out the newly added slots again.
        MissionGrid.repositionNow = true;
    }

    /// <summary>
    /// 關卡出發
    /// </summary>
    /// <param name="uData"></param>
    public void BattleClick(AttributeTrialSlot uData)
    {
        // Stays empty if the stage attribute matches none of the branches below.
        string battleStageName = string.Empty;

        // check取出後籠子是否滿了
        if (GameMain.Inst.CheckItemPackFull())
        {
            // The checks run in a fixed order: item pack, catch storage, HP, stage conditions,
            // team, skill pack. Only the first failing check shows a message, and nothing is spent
            // until all of them pass.
            UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(50237), null);
            return;
        }

        if (GameMain.Inst.CheckPlayerCatchFull())
        {
            UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(50238), null);
            return;
        }

        if (GameMain.saveData.Hp <= 0)
        {
            UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(50240), null);
            return;
        }

        // 行動力不足
        if (CheckEnterStageCondition(uData) != UI040_AttributeTrial.enumCannotToBattleType.OK)
        {
            // Calls the check a second time to find which message to show; it reads the same
            // state, so the result matches the first call.
            UI040_AttributeTrial.enumCannotToBattleType noEnterType = CheckEnterStageCondition(uData);
            if (noEnterType == UI040_AttributeTrial.enumCannotToBattleType.Coin)
            {
                UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(50102), null);
            }
            else if (noEnterType == UI040_AttributeTrial.enumCannotToBattleType.Gold)
            {
                UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(50103), null);
            }
            else if (noEnterType == UI040_AttributeTrial.enumCannotToBattleType.Energy)
            {
                UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(50101), null);
            }
            else if (noEnterType == UI040_AttributeTrial.enumCannotToBattleType.PlayCountOver)
            {
                UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(50493), null);
            }
            else if (noEnterType == UI040_AttributeTrial.enumCannotToBattleType.IllegalAttributeOnTem)
            {
                UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(50439), null);
            }
            return;
        }

        // 上陣寶可夢為空
        if (!GameMain.Inst.CheckTeamMember())
        {
            UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(50236), null);
            return;
        }

        // 先確認特性背包已經滿
        if (GameMain.Inst.CheckNatureSkillPackFull())
        {
            UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(50252), null);
            return;
        }

        // 開始行動
        if (GameMain.saveData.Energy == GameMain.saveData.EnergyLimitValue)
        {
            // Stamps the time when energy drops from its cap, which happens on the deduction
            // below.
            GameMain.saveData.EnergyLessPointTime = DateTime.Now.Ticks;
        }
        // These amounts match the thresholds in CheckEnterStageCondition (1 energy, 30000 coin, 20
        // gold), so the checks above keep the deductions from going below zero.
        if (uData._aData.CostType == AttributeTrialData.AttributeTriaCostType.Energy)
        {
            GameMain.saveData.Energy -= 1;
        }
        else if (uData._aData.CostType == AttributeTrialData.AttributeTriaCostType.EnergyAndCoin)
        {
            GameMain.saveData.Energy -= 1;
            GameMain.saveData.Coin -= 30000;
        }
        else if (uData._aData.CostType == AttributeTrialData.AttributeTriaCostType.EnergyAndGold)
        {
            GameMain.saveData.Energy -= 1;
            GameMain.saveData.Gold -= 20;
        }

        //戰鬥準備
        GameMain.Inst.BattleType = EnumState.enumBattleType.AttributeTrial;
        // GameMain keeps the stage ID, the full data and the display name for the battle that
        // EnterBattle starts.
        GameMain.Inst.BattleCampID = uData._aData.StageID;

        if (uData._aData.Attribute == AttributeType.None)
        {
            battleStageName = DataTableManager.GetTableString(50491);
        }
        else if (uData._aData.Attribute == AttributeType.Nature)
        {
            battleStageName = DataTableManager.GetTableString(50485);
        }
        else if (uData._aData.Attribute == AttributeType.Water)
        {
            battleStageName = DataTableManager.GetTableString(50486);
        }
        else if (uData._aData.Attribute == AttributeType.Fire)
        {
            battleStageName = DataTableManager.GetTableString(50487);
        }
        else if (uData._aData.Attribute == AttributeType.Earth)
        {
            battleStageName = DataTableManager.GetTableString(50488);
        }
        else if (uData._aData.Attribute == AttributeType.Ice)
        {
            battleStageName = DataTableManager.GetTableString(50489);
        }
        else if (uData._aData.Attribute == AttributeType.Dark)
        {
            battleStageName = DataTableManager.GetTableString(50490);
        }

        GameMain.Inst.AttributeBattleData = uData._aData;
        GameMain.Inst.BattleStageName = battleStageName;
        // Slots are destroyed before the transition; BattleClick does not run Open again.
        ClearPage();

        // The first delegate plays the sound and the start tweens; EnterBattle is given as the
        // later callback with a wait of 1f.
        CorutineInstance.Inst.TimeWaitEventStart(() =>
        {
            SoundManager.Inst.PlayAudio("Sound/Audio/ToBattle");
            for (int i = 0; i < GameStartlObj.transform.childCount; i++)
            {
                GameStartlObj.transform.GetChild(i).GetComponent<UITweener>().PlayForward();
            }
        },
       1f,
       () =>
       {
           GameMain.Inst.EnterBattle();
       });
    }
    #region Pokemon info
    /// <summary>
    /// 開啟問號
    /// </summary>
    public void OpenQuestion()
    {
        // Resets the scale tween each time so the panel pops in again on every open.
        QuesPanelObj.gameObject.SetActive(true);
        QuesPanelObj.GetComponent<TweenScale>().ResetToBeginning();
        QuesPanelObj.GetComponent<TweenScale>().PlayForward();
        var labelsTra = QuesPanelObj.transform.Find("Labels");
        string desc = string.Empty;
        // Children 0–3 get their own strings. Because desc is not reset, any child after the
        // fourth gets the fourth string again.
        for (int i = 0; i < labelsTra.childCount; ++i)
        {
            if (i == 0)
            {
                desc = DataTableManager.GetTableString(50506);
            }
            else if (i == 1)
            {
                desc = DataTableManager.GetTableString(50507);
            }
            else if (i == 2)
            {
                desc = DataTableManager.GetTableString(50508);
            }
            else if (i == 3)
            {
                desc = DataTableManager.GetTableString(50509);
            }
            labelsTra.GetChild(i).GetComponent<UILabel>().text = desc;
        }
    }

    /// <summary>
    /// 關閉問號
    /// </summary>
    public void CloseQuestion()
    {
        QuesPanelObj.gameObject.SetActive(false);
    }

    /// <summary>
    /// 關卡條件檢查
    /// </summary>
    public enum enumCannotToBattleType
    {
        /// <summary>
        /// CheckEnterStageCondition returns OK only when every condition passes; each other value
        /// picks one dialog string in BattleClick.
        /// </summary>
        OK,
        Energy,
        Coin,
        Gold,
        PlayCountOver,
        IllegalAttributeOnTem
    }

    /// <summary>
    /// 關卡條件檢查
    /// </summary>
    public enumCannotToBattleType CheckEnterStageCondition(AttributeTrialSlot data)
    {
        // A counter of 10 means the tier is used up for today. This is checked before the team and
        // the cost, so a used-up tier shows PlayCountOver even when the player could pay.
        if (GameMain.saveData.AttributeTrialStageStartNumber[(int)data._aData.CostType] == 10)
        {
            return enumCannotToBattleType.PlayCountOver;
        }

        // Every non-empty team member must have the stage's restricted attribute.
        if (!CheckTeamAttribute((byte)data._aData.AttributeRestrict))
        {
            return enumCannotToBattleType.IllegalAttributeOnTem;
        }

        if (data._aData.CostType == AttributeTrialData.AttributeTriaCostType.Energy)
        {
            if (GameMain.saveData.Energy < 1)
            {
                return enumCannotToBattleType.Energy;
            }
            else
            {
                return enumCannotToBattleType.OK;
            }
        }
        else if (data._aData.CostType == AttributeTrialData.AttributeTriaCostType.EnergyAndCoin)
        {
            // When energy and coin are both short, the energy message wins.
            if (GameMain.saveData.Energy < 1 || GameMain.saveData.Coin < 30000)
            {
                if (GameMain.saveData.Energy < 1)
                {
                    return enumCannotToBattleType.Energy;
                }
                else
                {
                    return enumCannotToBattleType.Coin;
                }
            }
            else
            {
                return enumCannotToBattleType.OK;
            }
        }
        else if (data._aData.CostType == AttributeTrialData.AttributeTriaCostType.EnergyAndGold)
        {
            if (GameMain.saveData.Energy < 1 || GameMain.saveData.Gold < 20)
            {
                if (GameMain.saveData.Energy < 1)
                {
                    return enumCannotToBattleType.Energy;
                }
                else
                {
                    return enumCannotToBattleType.Gold;
                }
            }
            else
            {
                return enumCannotToBattleType.OK;
            }
        }
        // Reached only by CostType values outside the three declared ones.
        return enumCannotToBattleType.OK;
    }


    private bool CheckTeamAttribute(int Condition)
    {
        // Reads the active party as a list of unit IDs, where 0 marks an empty slot.
        List<uint> Team = GameMain.Inst.Partys[GameMain.saveData.NowPartyIndex];
        for (int i = 0; i < Team.Count; ++i)
        {
            // Empty slots are skipped, so an all-empty party passes this check. BattleClick
            // rejects such a party later with CheckTeamMember.
            if (Team[i] == 0) { continue; }
            // Looks up each member in PlayerPack by ID to read its attribute.
            PlayerBaseUnit unit = GameMain.Inst.PlayerPack[Team[i]];
            // Returns false as soon as one member's attribute differs from Condition.
            if (unit.MData.Attribute != Condition)
            {
                return false;
            }
        }
        return true;
    }
    #endregion

    /// <summary>
    /// 更新UI
    /// </summary>
    public void ReviewUI()
    {
        // Refreshes only currencies and the experience bar. Open sets the other labels.
        CoinLabel.text = GameMain.saveData.Coin.ToString();
        GoldLabel.text = GameMain.saveData.Gold.ToString();
        PlayerExp.fillAmount = GameMain.Inst.funcGetExpLineFloat();
    }


    /// <summary>
    /// 返回按鈕
    /// </summary>
    public void Back()
    {
        // Destroys the slots and hides the screen before the fade, then BackFinish shows the main
        // UI once OpenAlphaMask calls it.
        SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
        ClearPage();
        this.gameObject.SetActive(false);
        UI000_Common.Inst.OpenAlphaMask(0.3f, 0, BackFinish);
    }

    /// <summary>
    /// 關閉畫面
    /// </summary>
    private void ClearPage()
    {
        for (int i = 0; i < StoreObjs.Count; ++i)
        {
            GameObject.Destroy(StoreObjs[i].gameObject);
        }
        StoreObjs.Clear();
    }

    /// <summary>
    /// 返回完成
    /// </summary>
    private void BackFinish()
    {
        GameMain.Inst.ShowUI(UIMember.UI002_Main);
    }
    /// <summary>
    /// Runs only while the object is active, so the energy text and the day check update only while
    /// this screen is open.
    /// </summary>
    private void FixedUpdate()
    {
        this.MoveLabel.text = GameMain.saveData.Energy.ToString();
        this.EnergyRcTimeLabel.text = GameMain.Inst.funcGetRecoverEnergyTimerString();

        //過天清除動作
        CheckSameDay();

    }

    /// <summary>
    /// 檢查是否換日了
    /// 如果有換日的話，會是清除已闖關的index資料為0
    /// </summary>
    private void CheckSameDay()
    {
        // The stored ticks are local midnight of the day the counters were last reset; only the
        // date parts are compared.
        DateTime dt = new DateTime(GameMain.saveData.AttributeTrialDayTicks);
        DateTime todayDT = DateTime.Now;
        // Example: stored Tuesday 00:00, now Wednesday 00:01. The dates differ, so the counters
        // reset and the slot list is rebuilt for Wednesday.
        if (todayDT.Date != dt.Date)
        {
            // Storing today's midnight means later calls on the same date find no change, so the
            // reset happens once per day.
            GameMain.saveData.AttributeTrialDayTicks = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 0, 0, 0).Ticks;
            // Three zero counters, one per cost tier in AttributeTrialCostType order, so the first
            // stage of each tier is shown.
            GameMain.saveData.AttributeTrialStageStartNumber = new List<byte>();
            GameMain.saveData.AttributeTrialStageStartNumber.Add((byte)0);
            GameMain.saveData.AttributeTrialStageStartNumber.Add((byte)0);
            GameMain.saveData.AttributeTrialStageStartNumber.Add((byte)0);

            //刷新
            ClearPage();
            Open();
            return;
        }
    }
}
