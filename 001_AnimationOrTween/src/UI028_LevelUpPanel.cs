/*
 * Shows the level-up reward panel. Open saves the game and fills the labels: the coin reward is
 * Level*500, the gold reward is a fixed base, and two optional lines appear only on certain
 * levels. Open also replays three intro tweens, loads a particle effect and places a slime model
 * on layer 18. ViewAds runs the rewarded-ad check; if the ad plays to its end, IsViewAds is set
 * and the gold label doubles. ConformClick adds coin and gold (doubled after an ad), removes the
 * slime and effects, restores camera mode 0, hides the panel and then runs the callback passed to
 * Open.
 */
using UnityEngine;

public class UI028_LevelUpPanel : MonoBehaviour
{
    public static UI028_LevelUpPanel Inst;
    private UILabel CoinLabel;
    private UILabel GoldLabel;
    private UILabel TitleLabel;
    private UILabel HpLabel;
    private UILabel EnergyLabel;
    private UILabel APLabel;
	private UILabel AbilityPoingLabel;
    private UILabel WatchContentLabel;
    private UILabel OKBtnLabel;
    /// <summary>
    /// Base gold for each level-up; ConformClick and AdRewardPlayEnd double it once the reward ad
    /// has finished.
    /// </summary>
    private int LevelUpGetGold = 10;
    /// <summary>
    /// Only AdRewardPlayEnd sets this and Open clears it, so the doubling applies to one level-up;
    /// it also stops ViewAds from requesting a second ad.
    /// </summary>
    private bool IsViewAds = false;
	
	private TweenAlpha StartTa;
	private TweenScale BoardTs;
	private TweenScale BtnTs;
	
	public delegate void OnLevelUpEndToDo();
	/// <summary>
	/// Stored by Open and run as the last step of ConformClick, after the reward is granted and the
	/// panel is hidden.
	/// </summary>
	public OnLevelUpEndToDo LevelUpEndDel;
	
	private FXMotion fx;
	private FXMotion fx1;
	private GameObject Slime;
    /// <summary>
    /// Caches labels and tweens by hierarchy path; if a child path is missing, Find returns null
    /// and the GetComponent call throws.
    /// </summary>
    void Awake()
    {
        Inst = this;

        TitleLabel = transform.Find("ClearVew/front/Board/TitleLabel").GetComponent<UILabel>();
        CoinLabel = transform.Find("ClearVew/front/Board/CoinLabel").GetComponent<UILabel>();
        GoldLabel = transform.Find("ClearVew/front/Board/GoldLabel").GetComponent<UILabel>();
        HpLabel = transform.Find("ClearVew/front/Board/HpLabel").GetComponent<UILabel>();
        EnergyLabel = transform.Find("ClearVew/front/Board/EnergyLabel").GetComponent<UILabel>();
        APLabel = transform.Find("ClearVew/front/Board/APLabel").GetComponent<UILabel>();
		AbilityPoingLabel = transform.Find("ClearVew/front/Board/ABPLabel").GetComponent<UILabel>();
        WatchContentLabel = transform.Find("ClearVew/front/Board/WatchLabel").GetComponent<UILabel>();
        OKBtnLabel = transform.Find("ClearVew/front/BtnObj/Label").GetComponent<UILabel>();
		
		StartTa = transform.Find("ClearVew").GetComponent<TweenAlpha>();
		BoardTs = transform.Find("ClearVew/front/Board").GetComponent<TweenScale>();
		BtnTs = transform.Find("ClearVew/front/BtnObj").GetComponent<TweenScale>();
		
		// The panel starts hidden but keeps Inst and the cached references, so Open can be called
		// later.
		gameObject.SetActive(false);
    }
    public void Open(OnLevelUpEndToDo del)
    {
        GameMain.Inst.Save();
		
		LevelUpEndDel = del;
        TitleLabel.text = DataTableManager.GetTableString(50068);
        // ConformClick adds the same Level*500 amount, e.g. level 4 shows and grants 2000.
        CoinLabel.text = (GameMain.saveData.Level * 500).ToString();
        GoldLabel.text = LevelUpGetGold.ToString();
        HpLabel.text = DataTableManager.GetTableString(50217);
        EnergyLabel.text = DataTableManager.GetTableString(50217);
        WatchContentLabel.text = DataTableManager.GetTableString(50211);
        // Levels 30, 60 and so on get this line; level 10 gets an empty label.
        if (GameMain.saveData.Level % 30 == 0)
        {
            APLabel.text = DataTableManager.GetTableString(50256);
        }
        else
        {
            APLabel.text = string.Empty;
        }

		// Every fifth level gets this line, e.g. 5, 10 or 30; at level 30 both optional lines
		// show.
		if (GameMain.saveData.Level % 5 == 0) {
			AbilityPoingLabel.text = DataTableManager.GetTableString(50255);
		} else {
			AbilityPoingLabel.text = string.Empty;
		}

        OKBtnLabel.text = DataTableManager.GetTableString(50063);
		
		// Each tween is rewound before it plays, so reopening the panel replays the intro instead
		// of staying at its end state.
		StartTa.ResetToBeginning();
		StartTa.PlayForward();
		StartTa.enabled = true;
		
		BoardTs.ResetToBeginning();
		BoardTs.PlayForward();
		BoardTs.enabled = true;
		
		BtnTs.ResetToBeginning();
		BtnTs.enabled = true;
		BtnTs.PlayForward();
		
        gameObject.SetActive(true);
        // Cleared on each open, so an ad watched on an earlier level-up does not double this
        // reward.
        IsViewAds = false;
		
		fx1 = ParticlePool.Inst.LoadParticle(9816);
		if(fx1 != null)
		{
			fx1.gameObject.SetActive(true);
			fx1.transform.position = new Vector3(0.06f,-0.33f,-1.16f);
			NGUITools.SetLayer(fx1.gameObject,18);
		}
		
		// ConformClick destroys this object, so each Open takes a new one from GameMain.
		Slime = GameMain.Inst.toolGetSlimeFromData();
		
		GameMain.Inst.toolToggle3DCamera(8);
		Slime.transform.position = new Vector3(-0.02f,0.88f,1.16f);
		Slime.transform.localRotation = Quaternion.Euler(16.99f,180f,4.256898e-13f);
		Slime.transform.localScale = new Vector3(4f,4f,4f);
        NGUITools.SetLayer(Slime, 18);
		
		SoundManager.Inst.PlayAudio("Sound/Audio/Slime_LEVELUP");
		
    }

    public void ConformClick()
    {
		SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
		
        // The amount is recomputed from the current Level, so it matches the label shown by Open
        // while the level stays unchanged.
        GameMain.saveData.Coin += (GameMain.saveData.Level * 500);
        int GetGold = LevelUpGetGold;
        if (IsViewAds)
        {
            GetGold = LevelUpGetGold * 2;
        }
        GameMain.saveData.Gold += GetGold;
		GameMain.Inst.funcSlimePowerFull();
		
		
		// Each object is checked first; fx1 stays null if the pool returned nothing.
		if(Slime != null)
		{
			Destroy(Slime);
		}
		if(fx != null)
		{
			fx.gameObject.SetActive(false);
		}
		if(fx1 != null)
		{
			fx1.gameObject.SetActive(false);
		}
		// The camera goes back to mode 0 and the panel hides before the callback runs, so the
		// callback sees the panel closed.
		GameMain.Inst.toolToggle3DCamera(0);
        gameObject.SetActive(false);
        
        if (LevelUpEndDel != null)
        {
            LevelUpEndDel();
        }
    }
    public void ViewAds()
    {
        // Once a reward has been earned, further taps do nothing.
        if (IsViewAds) { return; }
        print("開始確認影片可否撥放");
        SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
        UI000_Common.Inst.ShowTipLoading(true);

        // Exactly one of the two callbacks continues the flow, and each hides the loading tip
        // again.
        ADManager.Inst.CheckRewardIsReady(RewardLoadComplete, RewardLoadFault);
    }
    private void RewardLoadComplete()
    {
        print("回傳影片下載 - 成功");
        UI000_Common.Inst.ShowTipLoading(false);
        ADManager.Inst.ShowRewardAD(AdRewardPlayEnd);
    }
    private void RewardLoadFault()
    {
        print("回傳影片下載 - 失敗");
        UI000_Common.Inst.ShowTipLoading(false);
        UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(50288), null);
    }
    private void AdRewardPlayEnd()
    {
        UI000_Common.Inst.ShowTipLoading(false);
        IsViewAds = true;
        // Only the label changes here; the gold itself is added in ConformClick.
        GoldLabel.text = (LevelUpGetGold * 2).ToString();
    }
}
