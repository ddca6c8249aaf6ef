/*
 * Shows the player's active missions as a grid of boards and pays out mission rewards. Awake
 * caches the panel's labels and sprites and hides the panel. Open rebuilds the boards from
 * saveData.MissionActionRecord and refreshes the header. A board click stores its MissionData in
 * CurrentMission and opens the shared mission dialog. That dialog's callback either clears the
 * selection (MissionCheck) or pays out and moves the mission to the complete record
 * (MissionComplete), and each saveData change is followed by ReviewUI.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI015_MissionList : MonoBehaviour {

    private UILabel CoinLabel;
    private UILabel GoldLabel;
    private UILabel TitleLabel;
    /*Player Status*/
    private UILabel PlayerLevel;
    private UISprite PlayerExp;
    private UILabel HeartLabel;
    private UILabel HeartMaxLabel;
    private UILabel MoveLabel;
    private UILabel MoveMaxLabel;
    private UILabel EnergyRcTimeLabel;
    private UILabel BackBtnLabel;
    /*Reward plus labels*/
    private UILabel CoinPlusLabel;
    private UILabel GoldPlusLabel;
    private UILabel ExpPlusLabel;
    /*Btns*/
    private UISprite MusicSprite;
    private UISprite AudioSprite;


    public static UI015_MissionList Inst;
    /// <summary>
    /// Template board that MissionInitialize clones under MissionGrid once per active mission.
    /// </summary>
    private GameObject MissionInst;
    private UIGrid MissionGrid;
    /// <summary>
    /// Mission chosen by the last board click; MissionComplete needs it set and clears it after
    /// paying out, MissionCheck clears it without reward.
    /// </summary>
    private MissionData CurrentMission;
    /// <summary>
    /// Board clones made by MissionInitialize, kept so MissionComplete and Back can destroy them.
    /// </summary>
    private List<Transform> MissionObjs;
    private UILabel ItemsPlusLabel;
    private GameObject QuesEmptyObj;


    void Awake()
    {
        Inst = this;
        // Paths are relative to this panel; a renamed child makes Find return null and the
        // GetComponent call throw.
        CoinLabel = transform.Find("UpPanel/CoinLabel").GetComponent<UILabel>();
        GoldLabel = transform.Find("UpPanel/GoldLabel").GetComponent<UILabel>();
        TitleLabel = transform.Find("UpPanel/TitleLabel").GetComponent<UILabel>();
        /*Player Status*/
        PlayerLevel = transform.Find("UpPanel/PlayerLvLabel").GetComponent<UILabel>();
        PlayerExp = transform.Find("UpPanel/ExpUpLine").GetComponent<UISprite>();
        HeartLabel = transform.Find("UpPanel/HeartLabel").GetComponent<UILabel>();
        HeartMaxLabel = transform.Find("UpPanel/HeartMaxLabel").GetComponent<UILabel>();
        MoveLabel = transform.Find("UpPanel/MoveLabel").GetComponent<UILabel>();
        MoveMaxLabel = transform.Find("UpPanel/MoveMaxLabel").GetComponent<UILabel>();
        EnergyRcTimeLabel = transform.Find("UpPanel/EnergyRcTimeLabel").GetComponent<UILabel>();
        BackBtnLabel = transform.Find("BackObj/BackLabel").GetComponent<UILabel>();
        /*Btns*/
        MusicSprite = transform.Find("UpPanel/SetObj/Btns/MusicBtn").GetComponent<UISprite>();
        AudioSprite = transform.Find("UpPanel/SetObj/Btns/AudioBtn").GetComponent<UISprite>();

        /*Reward plus label*/
        CoinPlusLabel = transform.Find("CoinPlusLabel").gameObject.GetComponent<UILabel>();
        GoldPlusLabel = transform.Find("GoldPlusLabel").gameObject.GetComponent<UILabel>();
        ExpPlusLabel = transform.Find("ExpPlusLabel").gameObject.GetComponent<UILabel>();
        /*Question empty*/
        QuesEmptyObj = transform.Find("QuesEmpty").gameObject;
        QuesEmptyObj.SetActive(false);

        MissionInst = transform.Find("MissionBoard").gameObject;
        MissionGrid = transform.Find("Missions/Scroll View/Grid").GetComponent<UIGrid>();
        // The panel starts hidden; MissionInitialize activates it when Open runs.
        gameObject.SetActive(false);
    }


    public void Open()
    {

        GameMain.Inst.Save();
        CurrentMission = null;
        MissionObjs = new List<Transform>();

        // The reward labels start each opening hidden; only MissionComplete passes them to
        // PlayLabelAnimation.
        CoinPlusLabel.gameObject.SetActive(false);
        GoldPlusLabel.gameObject.SetActive(false);
        ExpPlusLabel.gameObject.SetActive(false);

        MissionInitialize();
        ReviewUI();

    }


    /// <summary>
    /// Adds one board per ID in MissionActionRecord, in list order, without removing existing
    /// boards, so MissionComplete destroys MissionObjs before calling it again.
    /// </summary>
    private void MissionInitialize()
    {
        gameObject.SetActive(true);
        
        for (int i = 0; i < GameMain.saveData.MissionActionRecord.Count; i++)//放入所有原本已經挑戰過的任務到介面裡
        {

            GameObject MissionBoard = NGUITools.AddChild(MissionGrid.gameObject, MissionInst);
            MissionObjs.Add(MissionBoard.transform);
            UILabel announceString = MissionBoard.transform.Find("Confirm/ConfirmLable").GetComponent<UILabel>();
            announceString.text = DataTableManager.GetTableString(50063);
            // The record holds mission IDs; the table lookup turns each into the MissionData that
            // the slot shows and hands back on click.
            MissionData missionData = DataTableManager.GetMissionData(GameMain.saveData.MissionActionRecord[i]);
            MissionBoard.GetComponent<MissionSlot>().Init(missionData);
        }

        // Asks the UIGrid to lay out the new children on its next update.
        MissionGrid.repositionNow = true;

    }


    public void MissionClick(GameObject obj)
    {

        if (obj != null)
        {
            SoundManager.Inst.PlayAudio("Sound/Audio/Click01");
            MissionData MData = obj.GetComponent<MissionSlot>()._mData;
            CurrentMission = MData;
            // Opens the dialog with false and MissionCheck as callback, so closing it only
            // discards the selection.
            UI000_Common.Inst.OpenMissionStart(MData, new EventDelegate.Callback(MissionCheck),null,false);
        }

    }


    public void MissionConfirmClick(GameObject obj)
    {

        if (obj != null)
        {
            SoundManager.Inst.PlayAudio("Sound/Audio/Click01");
            MissionData MData = obj.GetComponent<MissionSlot>()._mData;
            CurrentMission = MData;
            // Opens the dialog with true and MissionComplete as callback, so confirming pays out
            // the stored CurrentMission.
            UI000_Common.Inst.OpenMissionStart(MData, new EventDelegate.Callback(MissionComplete),null,true);
        }

    }


    public void MissionCheck()
    {
        SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
        CurrentMission = null;
    }


    public void MissionComplete()
    {
        try
        {
            // Guards against the callback running after MissionCheck or an earlier completion
            // cleared the selection.
            if (CurrentMission == null)
            {
                print("The mission is null");
                return;
            }

            // A full item pack aborts before any reward or record change, leaving the mission
            // active and still selected.
            if (GameMain.Inst.CheckItemPackFull()){return;}

            SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
            if (CurrentMission.Coin != 0)
            {
                // Mission rewards are unsigned and are cast to int to add to the saved totals.
                GameMain.saveData.Coin += (int)CurrentMission.Coin;
                UI012_EatMain.Inst.PlayLabelAnimation(CoinPlusLabel.transform, "+ " + CurrentMission.Coin.ToString());              
            }
            if (CurrentMission.Gold != 0)
            {
                GameMain.saveData.Gold += (int)CurrentMission.Gold;
                UI012_EatMain.Inst.PlayLabelAnimation(GoldPlusLabel.transform, "+ " + CurrentMission.Gold.ToString());              
            }			

			if(CurrentMission.Exp!=0)
			{
				// The level is read before the experience is added, so a jump from level 4 to 5 is
				// detected and opens UI028_LevelUpPanel, which calls LevelUpEnd when it ends.
				int oldLevel=GameMain.Inst.getSlimeLevel(GameMain.saveData.Exp);
				GameMain.Inst.AddSlimeExp(CurrentMission.Exp);
				GameMain.saveData.Level=GameMain.Inst.getSlimeLevel(0);
				UI012_EatMain.Inst.PlayLabelAnimation(ExpPlusLabel.transform, "+ " + CurrentMission.Exp.ToString());
				// is level up?
				if(GameMain.Inst.getSlimeLevel(0)>oldLevel)
				{
					// show level up UI			
					UI028_LevelUpPanel.Inst.Open(LevelUpEnd);
				}
			}
			
			//add item 
			if (CurrentMission.Items != null)
            {
                // Items is a flat comma list of id,count pairs: "101,2,205,1" creates and adds two
                // of item 101, then one of item 205.
                string[] items = CurrentMission.Items.Split(',');
				string rewards = string.Empty;
				for(int i=0;i<items.Length;)
				{
					string idStr = items[i];
					// An empty id, as a trailing comma produces, skips its pair; the index still
					// advances by two.
					if(idStr!=string.Empty)
					{
						uint id=System.Convert.ToUInt32(idStr);
						// The count is the entry after the id; an id with no count throws
						// IndexOutOfRangeException, caught at the end of the method.
						int num = System.Convert.ToInt32(items[i+1]);
						for (int j = 0; j < num; j++)
						{
							ItemUnit item=ItemManager.Inst.CreateItem(id);
							ItemManager.Inst.AddItem(item);
							rewards += DataTableManager.GetTableString(item.IData.NameID)+"\n";
						}
					}
					i = i+ 2;
				}                
            }

			//delete recort
			for(int i = 0; i<GameMain.saveData.MissionActionRecord.Count;i++)
			{
				// MissionCourseRecord is kept index-aligned with MissionActionRecord, so the
				// course entry is removed at the index where the action record holds this ID.
				if(GameMain.saveData.MissionActionRecord[i]==CurrentMission.ID)
				{
					GameMain.saveData.MissionCourseRecord.RemoveAt(i);
				}
			}

			// List.Remove drops only the first matching ID, which is then appended to the complete
			// record.
			GameMain.saveData.MissionActionRecord.Remove(CurrentMission.ID);
			GameMain.saveData.MissionCompleteRecord.Add(CurrentMission.ID);

            CurrentMission = null;
            // Boards are rebuilt from scratch: the old ones are destroyed and the list cleared
            // before MissionInitialize adds the missions still active.
            for (int i = 0; i < MissionObjs.Count; i++)
            {
                GameObject.Destroy(MissionObjs[i].gameObject);
            }
            MissionObjs.Clear();
            MissionInitialize();
            ReviewUI();

        }
		catch(System.IndexOutOfRangeException e)
		{
			// Only index errors are caught; rewards and record changes made before the throw stay
			// applied.
			print("Mission complete exception : " + e);
		}

    }

    private void LevelUpEnd()
    {
        // Refreshes the camp view underneath as well as this panel so both show the new level.
        UI014_LocalCamp.Inst.ReviewUI();
        ReviewUI();
    }

	public void ReviewUI()
    {
        // Energy is left to FixedUpdate, which rewrites it every step.
        CoinLabel.text = GameMain.saveData.Coin.ToString();
        GoldLabel.text = GameMain.saveData.Gold.ToString();
        PlayerLevel.text = GameMain.saveData.Level.ToString();
        PlayerExp.fillAmount = GameMain.Inst.funcGetExpLineFloat();

        HeartLabel.text = GameMain.saveData.Hp.ToString();
        // The heart maximum is a fixed 10, while the energy maximum comes from saveData.
        HeartMaxLabel.text = "/" + 10.ToString();
        MoveMaxLabel.text = "/" + GameMain.saveData.EnergyLimitValue.ToString();

        TitleLabel.text = DataTableManager.GetTableString(50070);
        BackBtnLabel.text = DataTableManager.GetTableString(50027);

        if (GameMain.saveData.MusicState)
        {
            MusicSprite.spriteName = "Main_setting_music_on";
        }
        else
        {
            MusicSprite.spriteName = "Main_setting_music_off";
        }

        if (GameMain.saveData.AudioState)
        {
            AudioSprite.spriteName = "Main_setting_sound_on";
        }
        else
        {
            AudioSprite.spriteName = "Main_setting_sound_off";
        }

        // The empty-list notice shows only when no mission is active.
        if (GameMain.saveData.MissionActionRecord.Count > 0)
        {
            QuesEmptyObj.SetActive(false);
        }
        else
        {
            QuesEmptyObj.SetActive(true);
        }

        GameMain.Inst.toolToggle3DCamera(2);

    }


    public void Back()
    {
        SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
        // Destroys the boards through GameMain's helper before clearing the list, so no clones
        // stay under the grid.
        GameMain.Inst.toolDestoryAllListTransform(MissionObjs);
        UI014_LocalCamp.Inst.ReviewUI();
        MissionObjs.Clear();
        gameObject.SetActive(false);
    }


    public void OpenSetting(TweenPosition tween, UISprite SettingSpri)
    {
        SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
        GameMain.Inst.SettingOpen(tween, SettingSpri);
    }


    public void AudioSetting(TweenPosition tween, UISprite SettingSpri)
    {
        SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
        // GameMain toggles the saved state first; the sprite is then set from the new value.
        GameMain.Inst.AudioSetting(tween, SettingSpri);

        if (GameMain.saveData.AudioState)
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
        // Same order as AudioSetting: toggle through GameMain, then read MusicState back.
        GameMain.Inst.MusicSetting(tween, SettingSpri);

        if (GameMain.saveData.MusicState)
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


    void FixedUpdate()
    {
        // Runs every physics step while the panel is active, so the energy count and recovery
        // timer update without ReviewUI being called.
        MoveLabel.text = GameMain.saveData.Energy.ToString();
        EnergyRcTimeLabel.text = GameMain.Inst.funcGetRecoverEnergyTimerString();
    }
}
