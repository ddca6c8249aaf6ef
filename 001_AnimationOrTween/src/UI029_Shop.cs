/*
 * Runs the shop screen. Open saves the game, clones the Board template once for each ShopData
 * entry into the grid, refreshes the header through ReviewUI and fades in a mask. Purchases go
 * through IAPManager: ReviewUI is the success callback and also closes the connect-loading page,
 * while a failure only closes that page. Back destroys the cloned slots, refreshes the local camp
 * UI and returns to either the main screen or the camp, depending on the game state. The settings
 * buttons forward to GameMain and then set the icons from the saved state, and FixedUpdate keeps
 * the energy labels current.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI029_Shop : MonoBehaviour
{
    public static UI029_Shop Inst;
    private GameObject BoardInst;
    private UIGrid MissionGrid;
    private MissionData CurrentMission;
    /// <summary>
    /// Holds the slots created by MissionInitialize; Back destroys them and clears the list, and
    /// each Open replaces the list.
    /// </summary>
    private List<Transform> StoreObjs;

    private UILabel CoinLabel;
    private UILabel GoldLabel;
    private UILabel TitleLabel;
    private UILabel PlayerLevel;
    private UILabel HeartLabel;
    private UILabel HeartMaxLabel;
    private UILabel MoveLabel;
    private UILabel MoveMaxLabel;
    private UILabel EnergyRcTimeLabel;
    private UILabel BackBtnLabel;
	private UISprite MusicSprite;
	private UISprite AudioSprite;
    
    public UIInput purchaseDataLabel;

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

		MusicSprite = transform.Find("UpPanel/SetObj/Btns/MusicBtn").GetComponent<UISprite>();
		AudioSprite = transform.Find("UpPanel/SetObj/Btns/AudioBtn").GetComponent<UISprite>();

        BackBtnLabel = transform.Find("BackObj/BackLabel").GetComponent<UILabel>();

        // Template cloned for each shop slot; it is not added to StoreObjs, so Back leaves it in
        // place.
        BoardInst = transform.Find("Board").gameObject;
        MissionGrid = transform.Find("Missions/Scroll View/Grid").GetComponent<UIGrid>();

        purchaseDataLabel = transform.Find("GameObject/InputNewName").GetComponent<UIInput>();
        gameObject.SetActive(false);
    }

    public void Open()
    {
        GameMain.Inst.Save();
        
        // A new list on each open; Back is the step that destroys the slots from the previous
        // open.
        StoreObjs = new List<Transform>();
        MissionInitialize();

        ReviewUI();

        gameObject.SetActive(true);
        UI000_Common.Inst.OpenAlphaMask(0.3f, 1, null);

    }

    private void MissionInitialize()
    {
        // The panel is active while the slots are created and initialized; Open activates it again
        // afterwards.
        gameObject.SetActive(true);

        for (int i = 0; i < GameMain.Inst.ShopData.Count; i++)
        {
            GameObject tempMis = NGUITools.AddChild(MissionGrid.gameObject, BoardInst);
            StoreObjs.Add(tempMis.transform);
            tempMis.GetComponent<ShopSlot>().Init(GameMain.Inst.ShopData[i]);
        }
        // Asks the UIGrid to lay out the new children on its next update instead of immediately.
        MissionGrid.repositionNow = true;
    }
    /// <summary>
    /// Refreshes the screen after Open and after a successful purchase, so it also closes the
    /// connect-loading page and hides the loading tip.
    /// </summary>
    public void ReviewUI()
    {
        UI000_Common.Inst.CloseConnectLoadingPage();


        CoinLabel.text = GameMain.saveData.Coin.ToString();
        GoldLabel.text = GameMain.saveData.Gold.ToString();
        PlayerLevel.text = GameMain.saveData.Level.ToString();
        HeartLabel.text = GameMain.saveData.Hp.ToString();
        // The heart maximum is fixed at 10 here, while the move maximum comes from the saved
        // EnergyLimitValue.
        HeartMaxLabel.text = "/" + 10.ToString();
        MoveMaxLabel.text = "/" + GameMain.saveData.EnergyLimitValue.ToString();

        TitleLabel.text = DataTableManager.GetTableString(50031);
        BackBtnLabel.text = DataTableManager.GetTableString(50027);
		
		// Picks the on or off icon from the saved state; AudioSetting and MusicSetting repeat the
		// same mapping.
		if(GameMain.saveData.MusicState)
		{
			MusicSprite.spriteName = "Main_setting_music_on";
		}
		else
		{
			MusicSprite.spriteName = "Main_setting_music_off";
		}
		
		if(GameMain.saveData.AudioState)
		{
			AudioSprite.spriteName = "Main_setting_sound_on";
		}
		else
		{
			AudioSprite.spriteName = "Main_setting_sound_off";
		}
		
		UI000_Common.Inst.ShowTipLoading(false);
    }

    public void Back()
    {
	SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
        for (int i = 0; i < StoreObjs.Count; i++)
        {
            Destroy(StoreObjs[i].gameObject);
        }
        // The camp UI is refreshed whichever screen is shown next.
        UI014_LocalCamp.Inst.ReviewUI();
        StoreObjs.Clear();
        
        // Goes to the main UI in the Main state; any other state returns to the local camp.
        if (GameMain.Inst.gameState == GameState.Main)
        {
            GameMain.Inst.ShowUI(UIMember.UI002_Main);
        }
        else
        {
            GameMain.Inst.ShowUI(UIMember.UI014_LocalCamp);
        }
    }

    public void BuyIAP(ShopSlotData data)
    {
        // Null data does nothing, and no loading page is opened.
        if(data != null)
        {
            UI000_Common.Inst.OpenConnectLoadingPage();
            IAPManager.Inst.StoreIAPDoing(data.ProductID,Inst.ReviewUI ,BuyIAPFailed);
        }
    }

    private void BuyIAPFailed()
    {
        UI000_Common.Inst.CloseConnectLoadingPage();
    }

    public void BuyTest()
    {
    }

    public void OpenSetting(TweenPosition tween, UISprite SettingSpri)
    {
		SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
        GameMain.Inst.SettingOpen(tween, SettingSpri);
    }

    public void AudioSetting(TweenPosition tween, UISprite SettingSpri)
    {
		SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
        GameMain.Inst.AudioSetting(tween, SettingSpri);
		
		// The state is read after GameMain.AudioSetting runs, so the icon shows the saved state
		// that call leaves.
		if(GameMain.saveData.AudioState)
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
		
		if(GameMain.saveData.MusicState)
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
    /// <summary>
    /// ReviewUI does not set these two labels; they are refreshed on every physics step while the
    /// shop is active.
    /// </summary>
    void FixedUpdate()
    {
        MoveLabel.text = GameMain.saveData.Energy.ToString();
        EnergyRcTimeLabel.text = GameMain.Inst.funcGetRecoverEnergyTimerString();
    }
}
