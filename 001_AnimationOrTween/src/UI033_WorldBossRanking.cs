/*
 * Shows the world boss ranking screen: Open optionally parses a JSON ranking payload into
 * worldRankVo, fills the header and button labels from GameMain.saveData and DataTableManager
 * strings, and then rebuilds the board rows under BoardGrid. Rows are cloned from two templates
 * that alternate by index. They are tracked in BoardObjs so that ClearView and BoardInitialize can
 * destroy them before the next fill. The panel is left in one of three ways: Back fades to the
 * local camp, ToWorldBattlePage requests boss info and opens UI032 with the response after a
 * delay, and ToExchangerPage opens UI035 after a delay. FixedUpdate keeps the energy value and the
 * recovery timer current while the panel is active.
 */
using System.Collections.Generic;
using UnityEngine;

public class UI033_WorldBossRanking : MonoBehaviour
{
    /// <summary>
    /// Set in Awake so other screens can reach this panel; if a second instance wakes, it replaces
    /// the first.
    /// </summary>
    public static UI033_WorldBossRanking Inst;
    #region Components
    private UILabel CoinLabel, GoldLabel, TitleLabel, PlayerLevel, HeartLabel, HeartMaxLabel, MoveLabel, MoveMaxLabel, EnergyRcTimeLabel, WorldTitleLabel, BackBtnLabel,
        BattleLabel, TeamLabel, RankLabel, ChangeLabel;
    private UILabel RankTitle, NameTitle, ScoreLabel;
    private UILabel YourRankTitle, YourRankLabel, YourScoreLabel, YourStoneLabel;
    /// <summary>
    /// Row templates: BoardInst is used for even indexes and BoardDiscolorationInst for odd ones.
    /// </summary>
    private GameObject BoardInst, BoardDiscolorationInst;
    private UIGrid BoardGrid;

    #endregion
    /// <summary>
    /// Rows cloned by BoardInitialize; null until the first fill, so ClearView checks for null
    /// before destroying anything.
    /// </summary>
    private List<Transform> BoardObjs;
    private static EventDelegate.Callback su;
    /// <summary>
    /// Kept between opens, so calling Open without a payload redraws the last parsed ranking.
    /// </summary>
    private WorldRankVo worldRankVo = new WorldRankVo();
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
        WorldTitleLabel = transform.Find("Title").GetComponent<UILabel>();
        BackBtnLabel = transform.Find("UnderPanel/BackObj/BackLabel").GetComponent<UILabel>();
        BattleLabel = transform.Find("UnderPanel/BattleObj/Label").GetComponent<UILabel>();
        RankLabel = transform.Find("UnderPanel/RankObj/Label").GetComponent<UILabel>();
        ChangeLabel = transform.Find("UnderPanel/ChangeObj/Label").GetComponent<UILabel>();
        RankTitle = transform.Find("RankObj/RankTitle").GetComponent<UILabel>();
        NameTitle = transform.Find("RankObj/NameTitle").GetComponent<UILabel>();
        ScoreLabel = transform.Find("RankObj/ScoreLabel").GetComponent<UILabel>();

        YourRankTitle = transform.Find("UpPanel/RankingTitle").GetComponent<UILabel>();
        YourRankLabel = transform.Find("UpPanel/RankingLabel").GetComponent<UILabel>();
        YourScoreLabel = transform.Find("UpPanel/ScoreLabel").GetComponent<UILabel>();
        YourStoneLabel = transform.Find("UpPanel/StoneLabel").GetComponent<UILabel>();

        BoardInst = transform.Find("Board").gameObject;
        BoardDiscolorationInst = transform.Find("Board1").gameObject;
        BoardGrid = transform.Find("BoardLists/Scroll View/Grid").GetComponent<UIGrid>();
        #endregion 

        // Hidden right after the lookups, so the panel only appears once Open is called.
        gameObject.SetActive(false);
    }

    /// <summary>
    /// {"rank":[{"name":"1043","integral":88},{"name":"1042","integral":87}],"playerRank":1043,"playerIntegral":88}
    /// </summary>
    /// <param name="Value"></param>
    public void Open(string Value = null)
    {
        // A null payload keeps the previous worldRankVo instead of resetting it.
        if (Value != null)
        {
            worldRankVo = JsonUtility.FromJson<WorldRankVo>(Value);
        }
        ClearView();
        CoinLabel.text = GameMain.saveData.Coin.ToString();
        GoldLabel.text = GameMain.saveData.Gold.ToString();
        TitleLabel.text = DataTableManager.GetTableString(50376);
        PlayerLevel.text = GameMain.saveData.Level.ToString();
        HeartLabel.text = GameMain.saveData.Hp.ToString();
        // The heart maximum is written as a fixed 10, not read from save data.
        HeartMaxLabel.text = "/" + 10.ToString();
        MoveMaxLabel.text = "/" + GameMain.saveData.EnergyLimitValue.ToString();
        BackBtnLabel.text = DataTableManager.GetTableString(50027);
        BattleLabel.text = DataTableManager.GetTableString(50379);
        RankLabel.text = DataTableManager.GetTableString(50373);
        ChangeLabel.text = DataTableManager.GetTableString(50374);
        RankTitle.text = DataTableManager.GetTableString(50386);
        NameTitle.text = DataTableManager.GetTableString(50387);
        ScoreLabel.text = DataTableManager.GetTableString(50391);

        YourRankTitle.text = DataTableManager.GetTableString(50403);
        // Only ranks 1 to 100 are shown as numbers; anything else, including 0 or a negative
        // value, shows "100+". For example, a playerRank of 1043 displays "100+".
        if (worldRankVo.playerRank >= 1 && worldRankVo.playerRank <= 100)
        {
            YourRankLabel.text = worldRankVo.playerRank.ToString();
        }
        else
        {
            YourRankLabel.text = "100+";
        }
        YourScoreLabel.text = worldRankVo.playerIntegral.ToString();

        YourStoneLabel.text = GameMain.saveData.SoulStone.ToString();

        WorldTitleLabel.text = DataTableManager.GetTableString(50402);
        BoardInitialize();
        gameObject.SetActive(true);
    }

    private void BoardInitialize()
    {
        if (BoardObjs == null)
        {
            BoardObjs = new List<Transform>();
        }
        // The panel is activated before rows are cloned into it; Open activates it again at the
        // end.
        gameObject.SetActive(true);

        for (int i = 0; i < BoardObjs.Count; i++)
        {
            Destroy(BoardObjs[i].gameObject);
        }
        BoardObjs.Clear();

        for (int i = 0; i < worldRankVo.rank.Count; i++)
        {
            GameObject objInst;
            // With i = 0, 2, 4 the first template is used, so displayed ranks 1, 3, 5 share one
            // look and 2, 4, 6 the other.
            if (i % 2 == 0)
            {
                objInst = NGUITools.AddChild(BoardGrid.gameObject, BoardInst);
            }
            else
            {
                objInst = NGUITools.AddChild(BoardGrid.gameObject, BoardDiscolorationInst);
            }
            BoardObjs.Add(objInst.transform);
            // The rank shown is the list position plus one, so the order of the payload's rank
            // array decides the numbering.
            objInst.transform.Find("Ranking").GetComponent<UILabel>().text = (i + 1).ToString();
            objInst.transform.Find("Name").GetComponent<UILabel>().text = worldRankVo.rank[i].name;
            objInst.transform.Find("Score").GetComponent<UILabel>().text = worldRankVo.rank[i].integral.ToString();
            // Clones are activated explicitly, so they show even when the template object is
            // inactive.
            objInst.SetActive(true);
        }
        // Asks the NGUI grid to lay out the new children on its next update.
        BoardGrid.repositionNow = true;
    }

    public void ToWorldBattlePage()
    {
        // The panel stays open until the request answers: success goes to GetBossInfoComplete and
        // failure to GetBossInfoFault.
        DBControlManager.Inst.GetBossInfo(GameMain.saveData.Inherit_Code, GetBossInfoComplete, GetBossInfoFault);
    }

    public void GetBossInfoComplete(string value)
    {
        // Hides the panel and destroys the rows before handing over to the main page.
        this.gameObject.SetActive(false);
        ClearView();
        SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
        UI000_Common.Inst.OpenAlphaMask(0.5f);
        GameMain.Inst.ShowUI(UIMember.UI001_Login);

        // After 0.5 seconds, UI032 is opened with the raw response string from GetBossInfo.
        CorutineInstance.Inst.TimeWaitEventStart(null, 0.5f, () =>
        {
            UI032_WorldBossMainPage.Inst.Open(value);
        });
    }

    void GetBossInfoFault(enumErrorCode value)
    {
        // Only an error dialog is shown; this panel stays visible.
        UI000_Common.Inst.ShowConfirmDialog(DBControlManager.Inst.GeneralErrorString(value));
    }

    public void ToExchangerPage()
    {
        ClearView();
        this.gameObject.SetActive(false);
        UI000_Common.Inst.OpenAlphaMask();
        // The alpha mask opened just above is closed inside the same delayed callback, after UI035
        // opens.
        CorutineInstance.Inst.TimeWaitEventStart(null, 0.5f, () =>
        {
            UI035_WorldBossExchange.Inst.Open();
            UI000_Common.Inst.CloseAlphaMask();
        });
    }

    private void ClearView()
    {
        if (BoardObjs != null)
        {
            for (int i = 0; i < BoardObjs.Count; i++)
            {
                Destroy(BoardObjs[i].gameObject);
            }
            BoardObjs.Clear();
        }
    }

    public void Back()
    {
        ClearView();
        this.gameObject.SetActive(false);
        SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
        // CloseFinish is passed as the mask's evn callback, so the loading tip and the camp switch
        // follow from the mask call.
        UI000_Common.Inst.OpenAlphaMask(0.3f, evn: CloseFinish);
    }

    private void CloseFinish()
    {
        UI000_Common.Inst.ShowTipLoading(true);
        CorutineInstance.Inst.TimeWaitEventStart(null, 0.5f, OpenLocalCamp);
    }

    void OpenLocalCamp()
    {
        // LocalAreaID is set before ShowUI, so the camp screen is shown with the town map id
        // already in place.
        GameMain.Inst.LocalAreaID = GameMain.Inst.TOWN_MAP_ID;
        GameMain.Inst.ShowUI(UIMember.UI014_LocalCamp);
    }

    /// <summary>
    /// Runs only while the panel is active; the energy value and timer change over time, so they
    /// are refreshed here instead of in Open.
    /// </summary>
    void FixedUpdate()
    {
        //基础Label资料
        MoveLabel.text = GameMain.saveData.Energy.ToString();
        EnergyRcTimeLabel.text = GameMain.Inst.funcGetRecoverEnergyTimerString();
    }
}

/// <summary>
/// Field names must match the JSON keys rank, playerRank and playerIntegral for
/// JsonUtility.FromJson in Open to fill them.
/// </summary>
public class WorldRankVo
{
    public List<RankingData> rank;
    public int playerRank;
    public int playerIntegral;
}

/// <summary>
/// Marked serializable so JsonUtility can fill the elements of WorldRankVo.rank.
/// </summary>
[System.Serializable]
public class RankingData
{
    public string name;
    public int integral;
}
