/*
 * Runs a timed shop panel whose six offers are drawn at random by weight and kept in
 * GameMain.saveData. Open redraws the offers only when the current hour falls in a configured
 * window and the stored end time is zero or past. It then clones one slot per saved offer and
 * refreshes the header labels. TradeConfirm checks bag space, removes the slot's required
 * monsters, items, currency or skills, grants the offer, marks it bought and rebuilds every slot.
 * LateUpdate counts down to the stored end time and closes the panel when it is reached; Back
 * destroys the clones and hides the panel.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class UI026_SecretStoreList : MonoBehaviour {
    /// <summary>
    /// Set in Awake so other panels can reach this one, for example to call Open or ReviewUI.
    /// </summary>
    public static UI026_SecretStoreList Inst;

    /// <summary>
    /// Hidden template child named Board; MissionInitialize clones it once per saved offer.
    /// </summary>
    private GameObject MissionInst;
    private UIGrid MissionGrid;

    /// <summary>
    /// Clones made for the current offers; recreated in Open and emptied by Back and TradeConfirm,
    /// which destroy each object before clearing the list.
    /// </summary>
    private List<Transform> StoreObjs;

    //[連線,返回營地,返回大廳... 等來自 上UI面板] start===================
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

    //[連線,返回營地,返回大廳... 等來自 上UI面板] End =====================

    //[列表 中央 滑動視窗,時間更新] start===================
    private UILabel TimeLabel;
    /// <summary>
    /// Countdown prefix, read from the string table in ReviewUI and placed before the remaining
    /// time on each LateUpdate; ReviewUI runs in Open right after activation, so the prefix is set
    /// before the first countdown frame.
    /// </summary>
    private string _MapRefreshTimeTitle = string.Empty;
    //[列表 中央 滑動視窗,時間更新] End ===================

    //[音樂音效設定] Start========================================================
    private UISprite MusicSprite;
    private UISprite AudioSprite;
    //[音樂音效設定] End==========================================================

    private void Awake()
    {
        // Every lookup below depends on the exact child paths of the prefab; if a child is renamed
        // or missing, Find returns null and the following GetComponent call throws.
        Inst = this;

        //[UI面板] start===================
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
        //[UI面板] End =====================

        //[列表 中央 滑動視窗,時間更新] start===================
        TimeLabel = transform.Find("TimeLabel").GetComponent<UILabel>();
        //[列表 中央 滑動視窗,時間更新] End ===================

        MissionInst = transform.Find("Board").gameObject;
        MissionGrid = transform.Find("Missions/Scroll View/Grid").GetComponent<UIGrid>();

        // Hidden right after caching so the panel stays off until MissionInitialize activates it.
        gameObject.SetActive(false);
    }

    public void Open()
    {
        // A fresh list each time; the previous clones were destroyed by Back, which LateUpdate
        // also calls when the countdown ends.
        StoreObjs = new List<Transform>();
        if (SecretStoreCheckInOpenTime())
        {
            // A zero end time means no offers have been drawn or the countdown already ran out in
            // LateUpdate. Example: offers drawn in a window at hour 14 end at 16:00; opening at
            // 20:05 with 20 configured redraws them, while opening at 15:30 keeps the current
            // offers and buy flags.
            if (GameMain.saveData.SecretStoreEndTime == 0 || DateTime.Now.Ticks > GameMain.saveData.SecretStoreEndTime)
            {
                RefreshSrcretStore();
            }
        }
        
        // Runs even outside the window and shows whatever offers are saved; if no redraw happened
        // and the stored end time is zero or past, LateUpdate sees a negative remainder and closes
        // the panel on the first frame.
        MissionInitialize();
        ReviewUI();
    }

    /// <summary>
    /// True when the current hour equals a configured hour H or is the hour after it. Example: H =
    /// 14 accepts 14:00 to 15:59; H = 23 accepts only 23:00 to 23:59, because the hour never
    /// reaches 24. An empty configured list gives false.
    /// </summary>
    public bool SecretStoreCheckInOpenTime()
    {
        DateTime TimeNow = DateTime.Now;
        for (int i = 0; i < GameMain.Inst.SecretStoreRefreshTimeHour.Count; i++)
        {
            var HourCheck = GameMain.Inst.SecretStoreRefreshTimeHour[i];
            if ((TimeNow.Hour == HourCheck) || (TimeNow.Hour > HourCheck && TimeNow.Hour < HourCheck + 2))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Draws up to six distinct offers and resets the buy flags, keeping the two save lists
    /// parallel so index i of one matches index i of the other. The end time comes from the
    /// matching window, and the result is saved through GameMain.Inst.Save.
    /// </summary>
    private void RefreshSrcretStore()
    {
        // Both lists are replaced outright, so earlier purchases no longer count.
        GameMain.saveData.SecretStoreCommodityRecord = new List<ushort>();
        GameMain.saveData.SecretStoreBuyRecord = new List<bool>();
        DateTime TimeNow = DateTime.Now;
        for (int i = 0; i < GameMain.Inst.SecretStoreRefreshTimeHour.Count; i++)
        {
            var HourCheck = GameMain.Inst.SecretStoreRefreshTimeHour[i];
            // 如果正好是時間抓要結束的時間(2)
            if ((TimeNow.Hour == HourCheck) || (TimeNow.Hour > HourCheck && TimeNow.Hour < HourCheck + 2))
            {
                // The end time is H+2 hours after today's midnight, so H = 22 or 23 ends the next day.
                // For example, H = 14 gives 16:00 today. If more
                // than one configured hour matches, the last match in the list sets the end time.
                DateTime TimeTag = new DateTime(TimeNow.Year, TimeNow.Month, TimeNow.Day).AddHours(HourCheck + 2);
                GameMain.saveData.SecretStoreEndTime = TimeTag.Ticks;
            }
        }

        // Weights per commodity; position k holds the weight of commodity ID k + 1, as the Add
        // below shows.
        List<byte> CommRates = DataTableManager.GetSecretCommodityRates();
        int TotalRate = 0;
        int RateAdd = 0;
        int RandNum = 0;
        // Weighted pick without replacement. Each pass sums the remaining weights, draws RandNum
        // in [0, TotalRate) and takes the first entry whose running sum exceeds it. Example:
        // weights 5, 3, 2 sum to 10; RandNum 6 passes 5, reaches 8 at index 1 and picks ID 2.
        for(int i = 0; i < 6; i++)
        {
            TotalRate = 0;
            RateAdd = 0;
            for(int j = 0; j < CommRates.Count; j++)
            {
                TotalRate += CommRates[j];
            }
            RandNum = UnityEngine.Random.Range(0, TotalRate);
            for(int k = 0; k < CommRates.Count; k++)
            {
                RateAdd += CommRates[k];
                if (RateAdd > RandNum)
                {
                    // Zeroed so later passes cannot pick it again. If every weight is already
                    // zero, TotalRate is 0, Random.Range(0, 0) returns 0, no running sum exceeds
                    // it and that pass adds nothing, so fewer than six offers are saved.
                    CommRates[k] = 0;
                    GameMain.saveData.SecretStoreCommodityRecord.Add((ushort)(k + 1));
                    GameMain.saveData.SecretStoreBuyRecord.Add(false);
                    break;
                }
            }
            
        }
        GameMain.Inst.Save();
    }

    //[UI 列表] Start ================================================
    private void MissionInitialize()
    {
        // Activating here, before the clones are added, is what makes the panel visible when Open
        // runs.
        gameObject.SetActive(true);

        for (int i = 0; i < GameMain.saveData.SecretStoreCommodityRecord.Count; i++)
        {
            var CopyObj = NGUITools.AddChild(MissionGrid.gameObject, MissionInst);
            StoreObjs.Add(CopyObj.transform);

            // The offer ID and the sold-out flag are read at the same index i, which relies on the
            // two save lists staying parallel.
            SecretstoreData Cdata = DataTableManager.GetSecretstoreData(GameMain.saveData.SecretStoreCommodityRecord[i]);
            SecretStoreSlotData Sdata = new SecretStoreSlotData(Cdata);
            Sdata.IsSoldOut = GameMain.saveData.SecretStoreBuyRecord[i];
            CopyObj.GetComponent<SecretStoreSlot>().Init(Sdata);
        }
        // Asks the NGUI grid to lay out the new children on its next update.
        MissionGrid.repositionNow = true;
    }

    /// <summary>
    /// Sdata is the clicked slot component and sData is its slot data. Each failed check shows a
    /// dialog and returns before anything is removed; once all checks pass, the costs are removed
    /// first and the offer is granted after that.
    /// </summary>
    public void TradeConfirm(SecretStoreSlot Sdata)
    {
        if (Sdata != null)
        {
            var sData = Sdata._sData;
            if (!Sdata.IsCommFill)
            {
                UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(50251),null); // "購買條件不足" 
                return;
            }

            // The bag check depends on the offer's type: 1 checks the monster bag, 2 the item bag
            // and 5 the nature skill bag; types 3 and 4 add currency and need no room.
            if(sData.SData.CommodityType == 1 && GameMain.Inst.CheckPlayerPackFull())
            {
                UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(50277), null); // 精靈背包已滿
                return;
            }

            if(sData.SData.CommodityType == 2 && GameMain.Inst.CheckItemPackFull())
            {
                UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(50278), null); // 道具背包已滿
                return;
            }

            if (sData.SData.CommodityType == 5 && GameMain.Inst.CheckNatureSkillPackFull())
            {
                UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(50279), null);
                return;
            }

            SoundManager.Inst.PlayAudio("Sound/Audio/Coin");

            //扣除條件
            for (int i = 0; i < sData.Requests.Count; i++)
            {
                // Each request is removed according to its type: 1 caught monsters, 2 items, 3
                // Gold, 4 Coin, 5 nature skills.
                if(sData.Requests[i].RequestType == 1)
                {
                    List<uint> DeleteUIDList = new List<uint>();
                    var CharData = DataTableManager.GetMonsterData(sData.Requests[i].RequestCommID);
                    // Collects at most RequestAmount UIDs of caught monsters with the required ID
                    // and deletes them after the loop, so the pack is not changed while it is
                    // being enumerated.
                    foreach (var player in GameMain.Inst.CatchPack)
                    {
                        if (player.Value.ID == CharData.ID)
                        {
                            DeleteUIDList.Add(player.Value.Ability.UID);
                            if (DeleteUIDList.Count >= sData.Requests[i].RequestAmount)
                            {
                                break;
                            }
                        }
                    }

                    for(int j = 0; j < DeleteUIDList.Count; j++)
                    {
                        PlayerBaseUnit.DeleteCatchPlayer(DeleteUIDList[j]);
                    }
                } else if (sData.Requests[i].RequestType == 2)
                {
                    var ItemData = DataTableManager.GetItemData(sData.Requests[i].RequestCommID);
                    uint DeleteUID = 0;
                    // Only the first item entry with the required ID is taken, and the whole
                    // amount, cast to byte, is deleted from that one entry.
                    foreach (var item in GameMain.Inst.ItemPack)
                    {
                        if (item.Value.ID == ItemData.ID)
                        {
                            DeleteUID = item.Key;
                            break;
                        }
                    }

                    ItemManager.Inst.DeleteItem(DeleteUID, (byte)sData.Requests[i].RequestAmount);
                } else if (sData.Requests[i].RequestType == 3)
                {
                    GameMain.saveData.Gold -= (int)sData.Requests[i].RequestAmount;
                } else if (sData.Requests[i].RequestType == 4)
                {
                    GameMain.saveData.Coin -= (int)sData.Requests[i].RequestAmount;
                } else if (sData.Requests[i].RequestType == 5)
                {
                    // Same collect-then-delete pattern as type 1, applied to nature skills matched
                    // by skill ID.
                    List<uint> DeleteUIDList = new List<uint>();
                    var SkillData = DataTableManager.GetSkillData(sData.Requests[i].RequestCommID);
                    foreach (var Ability in GameMain.Inst.NaturePack)
                    {
                        if (Ability.Value.ID == SkillData.ID)
                        {
                            DeleteUIDList.Add(Ability.Value.Ability.Uid);
                            if (DeleteUIDList.Count >= sData.Requests[i].RequestAmount)
                            {
                                break;
                            }
                        }
                    }

                    for (int j = 0; j < DeleteUIDList.Count; j++)
                    {
                        NatureAbilityUnit.DeleteNatureSkill(DeleteUIDList[j]);
                    }
                }
            }

            //交易實行
            if(sData.SData.CommodityType == 1) // 拿到精靈
            {
                for (int j = 0; j < sData.SData.CommAmount; j++)
                {
                    // If a monster with the offered ID is already owned, each unit raises its
                    // EvoCount by one instead of creating another, up to 100; units beyond that
                    // only log a message. Example: EvoCount 99 and CommAmount 3 gives 100 plus two
                    // log lines.
                    if (GameMain.Inst.PlayerPack.ContainsKey(sData.SData.CommodityID))
                    {
                        if (GameMain.Inst.PlayerPack[sData.SData.CommodityID].Ability.EvoCount < 100)
                        {
                            GameMain.Inst.PlayerPack[sData.SData.CommodityID].Ability.EvoCount += 1;
                        }
                        else
                        {
                            print("怪物加值已滿");
                        }
                    }
                    else
                    {
                        PlayerBaseUnit.CreatePlayer(sData.SData.CommodityID);
                    }
                }
            }
            else if(sData.SData.CommodityType == 2) // 拿到道具
            {
                for (int j = 0; j < sData.SData.CommAmount; j++)
                {
                    ItemUnit Item = ItemManager.Inst.CreateItem(sData.SData.CommodityID);
                    ItemManager.Inst.AddItem(Item);
                }
            }
            else if(sData.SData.CommodityType == 3) // 拿到金幣
            {
                GameMain.saveData.Gold += (int)sData.SData.CommAmount;
            }
            else if(sData.SData.CommodityType == 4) // 拿到金幣
            {
                GameMain.saveData.Coin += (int)sData.SData.CommAmount;
            }
            else if (sData.SData.CommodityType == 5)
            {
                for (int j = 0; j < sData.SData.CommAmount; j++)
                {
                    NatureAbilityUnit Ability = NatureAbilityManager.Inst.CreateItem(sData.SData.CommodityID);
                    NatureAbilityManager.Inst.AddItem(Ability);
                }
            }

            // IndexOf finds the offer's position among the saved offers; a redraw never repeats an
            // ID, so this flags exactly the bought slot.
            GameMain.saveData.SecretStoreBuyRecord[GameMain.saveData.SecretStoreCommodityRecord.IndexOf(sData.SData.ID)] = true;
            // The slot is also updated in place, although the rebuild below replaces it with a
            // fresh clone.
            Sdata._sData.IsSoldOut = true;
            Sdata.SetBuy(Sdata._sData);

            //清除現有儲存物件，重新依照現在資料創建
            for (int i = 0; i < StoreObjs.Count; i++)
            {
                // Every clone is destroyed and rebuilt from the save lists, so each slot is
                // initialised again from the updated save data.
                Destroy(StoreObjs[i].gameObject);
            }
            StoreObjs.Clear();
            MissionInitialize();
            ReviewUI();
            // The camp panel's ReviewUI is called as well, so that panel refreshes after the
            // trade.
            UI014_LocalCamp.Inst.ReviewUI();
        }
    }
    //[UI 列表] End ================================================

    public void ReviewUI()
    {
        //[UI面板] start===================
        CoinLabel.text = GameMain.saveData.Coin.ToString();
        GoldLabel.text = GameMain.saveData.Gold.ToString();
        PlayerLevel.text = GameMain.saveData.Level.ToString();
        HeartLabel.text = GameMain.saveData.Hp.ToString();
        // The heart maximum is shown as a fixed 10, not read from the save.
        HeartMaxLabel.text = "/" + 10.ToString();
        MoveMaxLabel.text = "/" + GameMain.saveData.EnergyLimitValue.ToString();

        TitleLabel.text = DataTableManager.GetTableString(50089); // "秘密商店"

        BackBtnLabel.text = DataTableManager.GetTableString(50027); // "返回"
        //[UI面板] End =====================
        //[列表 中央 滑動視窗,時間更新] start===================
        _MapRefreshTimeTitle = DataTableManager.GetTableString(50113); // 距刷新
        //[列表 中央 滑動視窗,時間更新] End ===================

        //[音樂音效設定-圖片] Start========================================================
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
        //[音樂音效設定-圖片] End==========================================================
    }

    //[UI互動] Start================================
    public void Back()
    {
        // Also reached from LateUpdate when the countdown ends, so the click sound plays then too.
        SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
        for (int i = 0; i < StoreObjs.Count; i++)
        {
            Destroy(StoreObjs[i].gameObject);
        }
        StoreObjs.Clear();
        gameObject.SetActive(false);
    }
    //[UI互動] End======================================
    public void LateUpdate()
    {
        // The remainder is the stored end time minus now, in 100-nanosecond DateTime ticks.
        if (gameObject.activeSelf)
        {
            long Epoch = System.Convert.ToInt64(GameMain.saveData.SecretStoreEndTime - DateTime.Now.Ticks);
            if (Epoch <= 0)
            {
                // Cleared so that the next Open inside a window redraws the offers; the camp's
                // store decoration is switched off before the panel closes.
                GameMain.saveData.SecretStoreEndTime = 0;
                LocalCampStage.Inst.SetSecretStoreDecorateDisable();
                Back();
            }
            else
            {
                // The remaining ticks are turned into a time of day, so Hour, Minute and Second
                // read as the remaining duration. This holds while the remainder is under 24
                // hours, which the window of at most two hours keeps. Example: 1 h 5 min 3 s left
                // shows the title, two spaces and 01:05:03.
                DateTime ZeroTime = new DateTime(Epoch);
                TimeLabel.text = _MapRefreshTimeTitle + "  " + ZeroTime.Hour.ToString("00") + ":" + ZeroTime.Minute.ToString("00") + ":" + ZeroTime.Second.ToString("00");
            }
        }
    }
    
    //[音樂音效設定] Start========================================================
    public void OpenSetting(TweenPosition tween, UISprite SettingSpri)
    {
        SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
        GameMain.Inst.SettingOpen(tween, SettingSpri);
    }

    public void AudioSetting(TweenPosition tween, UISprite SettingSpri)
    {
        SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
        // The sprite is set after GameMain.AudioSetting, so it shows the state that call leaves in
        // the save.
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
        // As with audio, the sprite follows the music state left by GameMain.MusicSetting.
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

    public  void FBSetting(TweenPosition tween, UISprite SettingSpri)
    {
        // Unlike the other settings handlers, this one plays no click sound.
        GameMain.Inst.FBSetting(tween, SettingSpri);
    }
    //[音樂音效設定] End==========================================================

    private void FixedUpdate()
    {
        //[體力實時刷新]
        MoveLabel.text = GameMain.saveData.Energy.ToString();
        // Energy and its recovery timer are rewritten every physics step while the panel is
        // active, so they follow energy as it recovers.
        EnergyRcTimeLabel.text = GameMain.Inst.funcGetRecoverEnergyTimerString();
    }
}
