/*
 * Lists the saved map marks as teleport slots and handles jumping to a mark, deleting one, and
 * buying more space. The marks live in three parallel save-data lists (MapMarkSrageID,
 * MapMarkTileID, MapMarkDescript) that share one index, and each slot's GameObject name is read
 * back as that index. Open, RemoveTeleportMark and PlusPeckClickYes each rebuild the slots: they
 * destroy the old ones, re-run MissionInitialize and refresh the labels through ReviewUI.
 * GotoMapMark charges gold, moves to the stored area and tile, updates matching missions and
 * reloads the local camp after a delay.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UI022_TeleportList : MonoBehaviour
{
    #region VAR

    //宣告靜態
    public static UI022_TeleportList Inst;
    private GameObject BoardInst;
    private UIGrid BoardGrid;
    /// <summary>
    /// Slots created by MissionInitialize. The list is null until the first Open, so Back and
    /// RemoveTeleportMark depend on Open having run.
    /// </summary>
    private List<Transform> BoardParentObjs;
    private UILabel CoinLabel;
    private UILabel GoldLabel;
    private UILabel TitleLabel;
    private UILabel PlayerLevel;
    private UILabel HeartLabel;
    private UILabel HeartMaxLabel;
    private UILabel MoveLabel;
    private UILabel MoveMaxLabel;
    private UILabel EnergyRcTimeLabel;
    private UISprite MusicSprite;
    private UISprite AudioSprite;
    private UILabel BackBtnLabel;
    private UILabel CostTitleLabel;
    private UILabel TeleprtLimitLabel;
    private UILabel TeleprtLimitTitleLabel;

    private void Awake()
    {
        Inst = this;
        CoinLabel = this.transform.Find("UpPanel/CoinLabel").GetComponent<UILabel>();
        GoldLabel = this.transform.Find("UpPanel/GoldLabel").GetComponent<UILabel>();
        TitleLabel = this.transform.Find("UpPanel/TitleLabel").GetComponent<UILabel>();
        PlayerLevel = this.transform.Find("UpPanel/PlayerLvLabel").GetComponent<UILabel>();
        HeartLabel = this.transform.Find("UpPanel/HeartLabel").GetComponent<UILabel>();
        HeartMaxLabel = this.transform.Find("UpPanel/HeartMaxLabel").GetComponent<UILabel>();
        MoveLabel = this.transform.Find("UpPanel/MoveLabel").GetComponent<UILabel>();
        MoveMaxLabel = this.transform.Find("UpPanel/MoveMaxLabel").GetComponent<UILabel>();
        EnergyRcTimeLabel = this.transform.Find("UpPanel/EnergyRcTimeLabel").GetComponent<UILabel>();
        MusicSprite = this.transform.Find("UpPanel/SetObj/Btns/MusicBtn").GetComponent<UISprite>();
        AudioSprite = this.transform.Find("UpPanel/SetObj/Btns/AudioBtn").GetComponent<UISprite>();
        BackBtnLabel = this.transform.Find("BackObj/BackLabel").GetComponent<UILabel>();
        CostTitleLabel = this.transform.Find("CostTitleLabel").GetComponent<UILabel>();
        TeleprtLimitLabel = this.transform.Find("TeleprtLimitLabel").GetComponent<UILabel>();
        TeleprtLimitTitleLabel = this.transform.Find("TeleprtLimitTitleLabel").GetComponent<UILabel>();
        // Template object that is cloned once for each mark.
        BoardInst = this.transform.Find("Board").gameObject;
        BoardGrid = this.transform.Find("BoardLists/Scroll View/Grid").GetComponent<UIGrid>();

        this.gameObject.SetActive(false);
    }

    public void Open()
    {
        GameMain.Inst.Save();
        // Old slots are destroyed before the list is replaced, so repeated opens don't stack
        // duplicate slots.
        if (BoardParentObjs != null)
        {
            for (int i = 0; i < BoardParentObjs.Count; i++)
            {
                Destroy(BoardParentObjs[i].gameObject);
            }

            BoardParentObjs.Clear();
        }

        BoardParentObjs = new List<Transform>();
        MissionInitialize();
        ReviewUI();
    }

    private void MissionInitialize()//初始化
    {
        // The panel is activated before the slots are built, so the grid and each slot's Init run
        // in an active hierarchy.
        this.gameObject.SetActive(true);
        // The loop counts MapMarkSrageID alone and passes i to each slot's Init as its index. It
        // relies on the other two lists having the same length.
        for (int i = 0; i < GameMain.saveData.MapMarkSrageID.Count; i++)
        {
            GameObject obj_A = NGUITools.AddChild(BoardGrid.gameObject, BoardInst);
            BoardParentObjs.Add(obj_A.transform);
            obj_A.GetComponent<TeleportSlot>().Init(i);
        }
        // Asks the grid to lay out the newly added children.
        BoardGrid.repositionNow = true;
    }

    public void ReviewUI()
    {
        CoinLabel.text = GameMain.saveData.Coin.ToString();
        GoldLabel.text = GameMain.saveData.Gold.ToString();
        PlayerLevel.text = GameMain.saveData.Level.ToString();
        HeartLabel.text = GameMain.saveData.Hp.ToString();
        HeartMaxLabel.text = "/" + 10.ToString();
        MoveMaxLabel.text = "/" + GameMain.saveData.EnergyLimitValue.ToString();
        TitleLabel.text = DataTableManager.GetTableString(50220);
        BackBtnLabel.text = DataTableManager.GetTableString(50027);
        CostTitleLabel.text = DataTableManager.GetTableString(50221);
        // The limit title is blanked; only the count label below shows the limit.
        TeleprtLimitTitleLabel.text = string.Empty;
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
        // Shows the used marks against the current limit; for example, 3 marks with a limit of 10
        // gives "3 / 10".
        TeleprtLimitLabel.text = GameMain.saveData.MapMarkSrageID.Count +
                                 " / " +
                                 GameMain.Inst.GetTeleportPeckLimit();
    }

    public void Back()
    {
        SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
        // Only destroys the slots and leaves the save data unchanged, so the marks reappear on the
        // next Open.
        for (int i = 0; i < BoardParentObjs.Count; i++)
        {
            Destroy(BoardParentObjs[i].gameObject);
        }

        BoardParentObjs.Clear();
        this.gameObject.SetActive(false);
    }

    public void GotoMapMark(GameObject obj)
    {
        if (obj != null)
        {
            // The clicked slot's name is parsed as its list index, and a non-numeric name throws
            // in Convert.ToInt32.
            int Index = Convert.ToInt32(obj.name);
            if (Index >= GameMain.saveData.MapMarkSrageID.Count)
            {
                print("這個 Teleport index 有錯 ListIndex : " + Index);
                return;
            }
            // Clicks are ignored while the slime is moving, so no gold is spent mid-move.
            if (LocalCampStage.Inst.SlimeAction == LocalCampStage.enumSlimeAction.moveing) return;
            // A teleport costs 2 gold. With less, only the dialog shows and nothing else changes.
            if (GameMain.saveData.Gold < 2)
            {
                UI000_Common.Inst.ShowConfirmDialog(
                        DataTableManager.GetTableString(50248));
                return;
            }
            // Back runs before the state changes. It only destroys the slots and hides the panel,
            // so the saved lists read below are untouched.
            Back();

            #region CheckFinishMission

            // The area and the tile come from the same index, keeping the pair together. The area
            // ID is also narrowed to ushort for CurrentStageID.
            int localAreaID = GameMain.saveData.MapMarkSrageID[Index];//地圖的關卡ID
            GameMain.Inst.LocalAreaID = localAreaID;
            GameMain.saveData.CurrentStageID = (ushort)localAreaID;
            GameMain.saveData.LocalCampTileID = GameMain.saveData.MapMarkTileID[Index];
            GameMain.saveData.Gold -= 2;

            // Each recorded mission of type 3 whose Request equals the new stage has its course
            // record at the same index set to 1. This treats MissionCourseRecord as indexed in
            // step with MissionActionRecord.
            for (int j = 0; j < GameMain.saveData.MissionActionRecord.Count; j++)//記錄玩家的任務
            {
                MissionData Data =
                    DataTableManager.GetMissionData(GameMain.saveData.MissionActionRecord[j]);
                if (Data != null)
                {
                    if (Data.Type == 3)
                    {
                        if (Data.Request == GameMain.saveData.CurrentStageID)
                        {
                            GameMain.saveData.MissionCourseRecord[j] = 1;//因為前往的關卡符合,直接跳任務是否成功.
                        }
                    }
                }
            }
            #endregion CheckFinishMission

            // The camp is released and a loading tip is shown, then OpenLocalCamp runs after 0.5 s
            // through CorutineInstance.
            UI014_LocalCamp.Inst.ReleaseAll();
            UI000_Common.Inst.ShowTipLoading(true);
            CorutineInstance.Inst.TimeWaitEventStart(null, 0.5f, OpenLocalCamp);
        }
    }

    private void OpenLocalCamp()
    {
        this.gameObject.SetActive(false);
        GameMain.Inst.ShowUI(UIMember.UI014_LocalCamp);
    }

    public void RemoveTeleportMark(GameObject obj)
    {
        if (obj != null)
        {
            int Index = Convert.ToInt32(obj.name);
            if (Index >= GameMain.saveData.MapMarkSrageID.Count)
            {
                print("這個 Teleport index 有錯 ListIndex : " + Index);
                return;
            }
            SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
            // Removing the same index from all three lists keeps them aligned. The slots are then
            // rebuilt because every later mark's index shifts down by one.
            GameMain.saveData.MapMarkSrageID.RemoveAt(Index);
            GameMain.saveData.MapMarkTileID.RemoveAt(Index);
            GameMain.saveData.MapMarkDescript.RemoveAt(Index);

            for (int i = 0; i < BoardParentObjs.Count; i++)
            {
                Destroy(BoardParentObjs[i].gameObject);
            }

            BoardParentObjs.Clear();
            MissionInitialize();
            ReviewUI();
        }
    }

    public void PlusPeckClick()
    {
        // Gold is checked first, so with under 200 gold the limit message never shows, even at the
        // cap of 30.
        if (GameMain.saveData.Gold < 200)
        {
            UI000_Common.Inst.ShowConfirmDialog(
                    DataTableManager.GetTableString(50103));
        }
        else if (GameMain.Inst.GetTeleportPeckLimit() >= 30)
        {
            UI000_Common.Inst.ShowConfirmDialog(
                    DataTableManager.GetTableString(50566));
        }
        else
        {
            string contexrTxt = DataTableManager.GetTableString(50559);

            // Fills the message with the current limit and that limit plus 4; for example, a limit
            // of 10 gives "10" and "14".
            contexrTxt = contexrTxt.Replace("{#a}", GameMain.Inst.GetTeleportPeckLimit().ToString());
            contexrTxt = contexrTxt.Replace("{#b}", (GameMain.Inst.GetTeleportPeckLimit() + 4).ToString());
            UI000_Common.Inst.ShowQuesConfirmDialog(
                                contexrTxt, PlusPeckClickYes, null);
        }
    }

    private void PlusPeckClickYes()
    {
        // Deducts 200 gold and increments MapMarkExpandAmount, then Open rebuilds the slots and
        // labels.
        GameMain.saveData.Gold -= 200;
        GameMain.saveData.MapMarkExpandAmount++;
        Open();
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
        // The sprite is set from the save state after GameMain.Inst.AudioSetting returns, so it
        // shows the value that call left.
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
        GameMain.Inst.MusicSetting(tween, SettingSpri);
        // As with audio, the music sprite is read from the save state after
        // GameMain.Inst.MusicSetting has run.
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

    private void FixedUpdate()
    {
        // Refreshes the energy count and recovery timer each physics step while the panel is
        // active.
        MoveLabel.text = GameMain.saveData.Energy.ToString();
        EnergyRcTimeLabel.text = GameMain.Inst.funcGetRecoverEnergyTimerString();
    }
    #endregion VAR
}
