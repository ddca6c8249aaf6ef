/*
 * Shows the world boss reward table. SetBonusData builds a fixed list of ten reward tiers once in
 * Awake, and each time Open runs the list is written into the pre-placed Board0, Board1, … rows
 * under BoardList. Open reads the player's rank from UI032_WorldBossMainPage.Inst.worldBossVo and
 * maps it to a tier index using the same rank bands as GetBonusData. It colours that tier's title
 * red and all other titles brown. Back requests fresh boss info; on success it returns to UI032
 * with the response after a delay, and on failure it shows an error dialog and leaves this panel
 * open.
 */
using System.Collections.Generic;
using UnityEngine;

public class UI034_WorldBossBonusList : MonoBehaviour
{
    /// <summary>
    /// Set in Awake so other screens can reach this panel; if a second instance wakes, it replaces
    /// the first.
    /// </summary>
    public static UI034_WorldBossBonusList Inst;
    #region Components
    private UILabel CoinLabel, GoldLabel, TitleLabel, PlayerLevel, HeartLabel, HeartMaxLabel, MoveLabel, MoveMaxLabel, EnergyRcTimeLabel;
    private UILabel WorldTitleLabel, BackBtnLabel, BattleLabel, TeamLabel, RankLabel, ChangeLabel;
    private UILabel RankTitle, NameTitle, ScoreLabel;
    private UILabel YouTitleLabel, YouRankLabel;
    private UILabel YourRankTitle, YourRankLabel, YourScoreLabel, YourStoneLabel;
    #endregion
    /// <summary>
    /// Rows found by name; Open pairs row i with BonesData[i], so BoardList must not have more than
    /// ten children.
    /// </summary>
    private List<Transform> BoardObjs;
    /// <summary>
    /// Ten tiers ordered from the best rank band to the worst; index 0 is rank 1 and index 9 is
    /// ranks 501 to 1000.
    /// </summary>
    private List<BonusVo> BonesData;
    // Use this for initialization
    void Awake()
    {
        Inst = this;
        #region GetComponents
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
        YouTitleLabel = transform.Find("YouTitleLabel").GetComponent<UILabel>();
        YouRankLabel = transform.Find("YouRankLabel").GetComponent<UILabel>();
        BoardObjs = new List<Transform>();
        Transform BoardLists = transform.Find("BoardList");
        // Looks up children named "Board0" up to "Board" plus (childCount - 1); a missing name
        // leaves a null entry in BoardObjs.
        for (int i = 0; i < BoardLists.childCount; i++)
        {
            BoardObjs.Add(BoardLists.Find("Board" + i));
        }
        // The tiers are built before the panel is hidden, so GetBonusData works as soon as Awake
        // has run.
        SetBonusData();
        #endregion
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Maps a rank to its tier. For example, rank 15 falls in 11 to 20 and returns BonesData[3],
    /// and rank 1 returns BonesData[0].
    /// </summary>
    public BonusVo GetBonusData(int rank)
    {
        if (BonesData != null)
        {
            if (rank == 1)
            {
                return BonesData[0];
            }
            else if (rank >= 2 && rank <= 3)
            {
                return BonesData[1];
            }
            else if (rank >= 4 && rank <= 10)
            {
                return BonesData[2];
            }
            else if (rank >= 11 && rank <= 20)
            {
                return BonesData[3];
            }
            else if (rank >= 21 && rank <= 30)
            {
                return BonesData[4];
            }
            else if (rank >= 31 && rank <= 50)
            {
                return BonesData[5];
            }
            else if (rank >= 51 && rank <= 100)
            {
                return BonesData[6];
            }
            else if (rank >= 101 && rank <= 200)
            {
                return BonesData[7];
            }
            else if (rank >= 201 && rank <= 500)
            {
                return BonesData[8];
            }
            else if (rank >= 501 && rank <= 1000)
            {
                return BonesData[9];
            }
        }
        else
        {
            // Reached only if SetBonusData has not run yet; a message is printed and null is
            // returned.
            print("BonusVo IS NULL");
            return null;
        }
        // Ranks below 1 or above 1000 fall through every band and get null.
        return null;
    }

    /// <summary>
    /// Hard-coded reward values; BonusTitle is displayed exactly as written, and the Add order at
    /// the end decides each tier's index.
    /// </summary>
    private void SetBonusData()
    {
        BonesData = new List<BonusVo>();
        BonusVo Middle = new BonusVo();
        Middle.BonusTitle = "1";
        Middle.SoulBonus = 15;
        Middle.ScoreBones = 10;
        Middle.StoneBonus = 10;

        BonusVo Middle_2 = new BonusVo();
        Middle_2.BonusTitle = "2-3";
        Middle_2.SoulBonus = 12;
        Middle_2.ScoreBones = 8;
        Middle_2.StoneBonus = 8;

        BonusVo Middle_3 = new BonusVo();
        Middle_3.BonusTitle = "4-10";
        Middle_3.SoulBonus = 10;
        Middle_3.ScoreBones = 6;
        Middle_3.StoneBonus = 6;

        BonusVo Middle_4 = new BonusVo();
        Middle_4.BonusTitle = "11-20";
        Middle_4.SoulBonus = 8;
        Middle_4.ScoreBones = 5;
        Middle_4.StoneBonus = 5;

        BonusVo Middle_5 = new BonusVo();
        Middle_5.BonusTitle = "21-30";
        Middle_5.SoulBonus = 7;
        Middle_5.ScoreBones = 4;
        Middle_5.StoneBonus = 4;

        BonusVo Middle_6 = new BonusVo();
        Middle_6.BonusTitle = "31-50";
        Middle_6.SoulBonus = 6;
        Middle_6.ScoreBones = 3;
        Middle_6.StoneBonus = 3;

        BonusVo Middle_7 = new BonusVo();
        Middle_7.BonusTitle = "51-100";
        Middle_7.SoulBonus = 5;
        Middle_7.ScoreBones = 3;
        Middle_7.StoneBonus = 3;

        BonusVo Middle_8 = new BonusVo();
        Middle_8.BonusTitle = "101-200";
        Middle_8.SoulBonus = 3;
        Middle_8.ScoreBones = 2;
        Middle_8.StoneBonus = 2;

        BonusVo Middle_9 = new BonusVo();
        Middle_9.BonusTitle = "201-500";
        Middle_9.SoulBonus = 2;
        Middle_9.ScoreBones = 1;
        Middle_9.StoneBonus = 1;

        BonusVo Middle_10 = new BonusVo();
        Middle_10.BonusTitle = "501-1000";
        Middle_10.SoulBonus = 1;
        Middle_10.ScoreBones = 1;
        Middle_10.StoneBonus = 1;

        // This order must stay aligned with the rank bands in GetBonusData and in Open, or the
        // wrong row gets highlighted.
        BonesData.Add(Middle);
        BonesData.Add(Middle_2);
        BonesData.Add(Middle_3);
        BonesData.Add(Middle_4);
        BonesData.Add(Middle_5);
        BonesData.Add(Middle_6);
        BonesData.Add(Middle_7);
        BonesData.Add(Middle_8);
        BonesData.Add(Middle_9);
        BonesData.Add(Middle_10);
    }

    public void Open()
    {
        CoinLabel.text = GameMain.saveData.Coin.ToString();
        GoldLabel.text = GameMain.saveData.Gold.ToString();
        TitleLabel.text = DataTableManager.GetTableString(50378);
        PlayerLevel.text = GameMain.saveData.Level.ToString();
        HeartLabel.text = GameMain.saveData.Hp.ToString();
        HeartMaxLabel.text = "/" + 10.ToString();
        MoveMaxLabel.text = "/" + GameMain.saveData.EnergyLimitValue.ToString();
        BackBtnLabel.text = DataTableManager.GetTableString(50027);
        // Relies on UI032_WorldBossMainPage.Inst and its worldBossVo being set before this panel
        // opens.
        int rank = UI032_WorldBossMainPage.Inst.worldBossVo.playerRank;
        // Stays -1 for a rank of 0, a negative rank or a rank above 1000, so no tier is
        // highlighted.
        int selectIndex = -1;
        if (rank == 1)
        {
            selectIndex = 0;
        }
        else if (rank >= 2 && rank <= 3)
        {
            selectIndex = 1;
        }
        else if (rank >= 4 && rank <= 10)
        {
            selectIndex = 2;
        }
        else if (rank >= 11 && rank <= 20)
        {
            selectIndex = 3;
        }
        else if (rank >= 21 && rank <= 30)
        {
            selectIndex = 4;
        }
        else if (rank >= 31 && rank <= 50)
        {
            selectIndex = 5;
        }
        else if (rank >= 51 && rank <= 100)
        {
            selectIndex = 6;
        }
        else if (rank >= 101 && rank <= 200)
        {
            selectIndex = 7;
        }
        else if (rank >= 201 && rank <= 500)
        {
            selectIndex = 8;
        }
        else if (rank >= 501 && rank <= 1000)
        {
            selectIndex = 9;
        }
        // Limits the red highlight to the first row whose index matches selectIndex.
        bool once = false;
        for (int i = 0; i < BoardObjs.Count; i++)
        {
            // Values are written on every open, so the rows always reflect BonesData.
            BoardObjs[i].Find("TitleLabel").GetComponent<UILabel>().text = BonesData[i].BonusTitle;
            BoardObjs[i].Find("stoneLabel").GetComponent<UILabel>().text = BonesData[i].StoneBonus.ToString();
            BoardObjs[i].Find("ScoreLabel").GetComponent<UILabel>().text = BonesData[i].ScoreBones.ToString();
            BoardObjs[i].Find("SoulLabel").GetComponent<UILabel>().text = BonesData[i].SoulBonus.ToString();

            if (i == selectIndex && !once)
            {
                // Red title marks the player's tier; for rank 15, selectIndex is 3, so the 11-20
                // row turns red.
                BoardObjs[i].Find("TitleLabel").GetComponent<UILabel>().color = new Color32(183, 13, 18, 255);
                once = true;
            }
            else
            {
                // Every non-selected row is reset to brown, so a highlight from an earlier open
                // does not remain after the rank changes.
                BoardObjs[i].Find("TitleLabel").GetComponent<UILabel>().color = new Color32(105, 73, 32, 255);
            }
        }
        // Uses the same table string as TitleLabel.
        YouTitleLabel.text = DataTableManager.GetTableString(50378);

        this.gameObject.SetActive(true);
    }

    public void Back()
    {
        // Back fetches current boss info instead of only closing, because the main page is opened
        // with the response.
        DBControlManager.Inst.GetBossInfo(GameMain.saveData.Inherit_Code, GetBossInfoComplete, GetBossInfoFault);
    }

    public void GetBossInfoComplete(string value)
    {
        this.gameObject.SetActive(false);
        SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
        UI000_Common.Inst.OpenAlphaMask(0.5f);
        // The panel is hidden, a click sound plays and a 0.5 mask opens before UI001_Login is
        // shown.
        GameMain.Inst.ShowUI(UIMember.UI001_Login);

        // After 0.4 seconds, the main page is opened with the raw response string.
        CorutineInstance.Inst.TimeWaitEventStart(null, 0.4f, () =>
        {
            UI032_WorldBossMainPage.Inst.Open(value);
        });
    }

    void GetBossInfoFault(enumErrorCode value)
    {
        // Only an error dialog is shown; this panel stays visible.
        UI000_Common.Inst.ShowConfirmDialog(DBControlManager.Inst.GeneralErrorString(value));
    }

    /// <summary>
    /// Runs only while the panel is active and refreshes the energy value and the recovery timer.
    /// </summary>
    void FixedUpdate()
    {
        //基础Label资料
        MoveLabel.text = GameMain.saveData.Energy.ToString();
        EnergyRcTimeLabel.text = GameMain.Inst.funcGetRecoverEnergyTimerString();
    }
}

/// <summary>
/// Plain holder for one reward tier, filled only by SetBonusData.
/// </summary>
public class BonusVo
{
    public string BonusTitle;
    public int SoulBonus;
    public int ScoreBones;
    public int StoneBonus;
}
