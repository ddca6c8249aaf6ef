/*
 * Drives a mail screen. It builds one slot per mail from a server-supplied list, shows a chosen
 * mail's text and up to five attachment icons, and lets the player mark a mail read, claim its
 * attachments, delete it, or write and send a new one. Every server call goes through
 * DBControlManager with the save data's Inherit_Code and Inherit_Pwd. Each call sets the shared
 * InLoad flag, and its success or fault callback clears it, so the read, claim, delete, reply and
 * send handlers return early while a request is pending. Success callbacks pass their work to
 * CorutineInstance.TimeWaitEventStart. The read, claim and delete callbacks act on LoadingMail
 * rather than CurrentMail. Open must run before the list, delete or Back paths, because it creates
 * MailObjs.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class UI042_MailList : MonoBehaviour 
{
    /// <summary>
    /// Static reference set in Awake before the object is hidden, so it can be reached while the
    /// screen is inactive.
    /// </summary>
    public static UI042_MailList Inst;
    /// <summary>
    /// Current mail list. It is replaced only when Open receives JSON and is otherwise kept between
    /// Open calls; DeleteMailComplete relies on this to reopen with the deleted mail removed.
    /// </summary>
    [HideInInspector]
    public ReturnVo MailVos = new ReturnVo(); 
    #region <宣告>
    /// <summary>
    /// 信件標題字元數上限
    /// </summary>
    const int MAIL_TITLE_LIMITCHAR = 40;
    /// <summary>
    /// 信件內容字元數上限
    /// </summary>
    const int MAIL_CONTEN_LIMITCHAR = 200;

    /// <summary>
    /// Header widgets under UpPanel. ReviewUI fills most of them from GameMain.saveData, while
    /// MoveLabel and EnergyRcTimeLabel are written every FixedUpdate instead.
    /// </summary>
    UILabel CoinLabel;
    UILabel GoldLabel;
    UILabel TitleLabel;
    UILabel PlayerLevel;
    UISprite PlayerExp;
    UILabel HeartLabel;
    UILabel HeartMaxLabel;
    UILabel MoveLabel;
    UILabel MoveMaxLabel;
    UILabel EnergyRcTimeLabel;
    UILabel BackBtnLabel;
    UISprite MusicSprite;
    UISprite AudioSprite;

    /// <summary>
    /// Template slot under Board. MailInitialize clones it into MailGrid once per mail, and each
    /// clone must carry a MailSlot component.
    /// </summary>
    GameObject BoardInst;
    /// <summary>
    /// The list page. It forms one of three pages with MailContentObj and MailReplyObj, and the
    /// handlers switch between them by toggling their active state.
    /// </summary>
    GameObject MialList;
    UIGrid MailGrid;
    /// <summary>
    /// Mail shown on the read page, or null while the list or a new-mail compose page is up.
    /// MailOrReplyClick and CloseReplyPage use null to tell a new mail from a reply.
    /// </summary>
    MailVo CurrentMail = null;
    // The mail of the read, claim or delete request in flight; InLoad lets only one run at a time.
    MailVo LoadingMail = null;
    /// <summary>
    /// Slot transforms created by MailInitialize, in the same order as MailVos.mail.
    /// DeleteMailComplete and Back destroy and clear them.
    /// </summary>
    List<Transform> MailObjs;

    GameObject MailContentObj;
    GameObject MailReplyObj;

    GameObject DeleteBtn;
    GameObject ReceiveBtn;
    GameObject ReplyBtn;
    GameObject SendBtn;
    GameObject WriteBtn;
    UILabel ContentLabel;
    UILabel TipText;
    UILabel AttchmentText;
    UILabel SendTipText;
    UILabel PostCoinText;

    /// <summary>
    /// True from the moment a request is issued. Fault callbacks clear it at once; success
    /// callbacks clear it inside their deferred work.
    /// </summary>
    bool InLoad = false;
    #endregion

    #region <公開方法>
    /// <summary>
    /// Caches every widget by its path under this transform. Renaming or moving a child in the
    /// prefab makes the matching Find return null, and the chained GetComponent then throws. The
    /// final SetActive(false) hides the screen until MailInitialize activates it again.
    /// </summary>
    private void Awake() 
    {
        Inst = this;
        CoinLabel = this.transform.Find("UpPanel/CoinLabel").GetComponent<UILabel>();
        GoldLabel = this.transform.Find("UpPanel/GoldLabel").GetComponent<UILabel>();
        TitleLabel = this.transform.Find("UpPanel/TitleLabel").GetComponent<UILabel>();
        PlayerLevel = this.transform.Find("UpPanel/PlayerLvLabel").GetComponent<UILabel>();
        PlayerExp = this.transform.Find("UpPanel/ExpUpLine").GetComponent<UISprite>();
        HeartLabel = this.transform.Find("UpPanel/HeartLabel").GetComponent<UILabel>();
        HeartMaxLabel = this.transform.Find("UpPanel/HeartMaxLabel").GetComponent<UILabel>();
        MoveLabel = this.transform.Find("UpPanel/MoveLabel").GetComponent<UILabel>();
        MoveMaxLabel = this.transform.Find("UpPanel/MoveMaxLabel").GetComponent<UILabel>();
        EnergyRcTimeLabel = this.transform.Find("UpPanel/EnergyRcTimeLabel").GetComponent<UILabel>();
        MailContentObj = this.transform.Find("MailContentObj").gameObject;
        MailReplyObj = this.transform.Find("MailReplyObj").gameObject;
        BackBtnLabel = this.transform.Find("BackObj/BackLabel").GetComponent<UILabel>();

        MusicSprite = this.transform.Find("UpPanel/SetObj/Btns/MusicBtn").GetComponent<UISprite>();
        AudioSprite = this.transform.Find("UpPanel/SetObj/Btns/AudioBtn").GetComponent<UISprite>(); 
        
        DeleteBtn = this.transform.Find("MailContentObj/DeleteBtn").gameObject;
        ReceiveBtn = this.transform.Find("MailContentObj/ReceiveBtn").gameObject;
        ReplyBtn = this.transform.Find("MailContentObj/ReplyBtn").gameObject;
        SendBtn = this.transform.Find("MailReplyObj/SendeBtn").gameObject;
        WriteBtn = this.transform.Find("MialList/WriteBtn").gameObject;
        PostCoinText = this.transform.Find("MailReplyObj/PostCoinText").GetComponent<UILabel>();
        ContentLabel = this.transform.Find("MailContentObj/ContentLabel").GetComponent<UILabel>();
        TipText = this.transform.Find("MailContentObj/TipText").GetComponent<UILabel>();
        AttchmentText = this.transform.Find("MailContentObj/AttchmentText").GetComponent<UILabel>();
        SendTipText = this.transform.Find("MailReplyObj/TipText").GetComponent<UILabel>();

        BoardInst = this.transform.Find("Board").gameObject;
        MialList = this.transform.Find("MialList").gameObject;
        MailGrid = this.transform.Find("MialList/Scroll View/Grid").GetComponent<UIGrid>();
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// Entry point for showing the screen. It saves the game, optionally replaces MailVos, resets
    /// CurrentMail, builds the slots, refreshes labels and ends on the list page.
    /// </summary>
    public void Open(string Value = null)
    {
        GameMain.Inst.Save();
        // A null value keeps the previous MailVos. A non-null value is parsed by JsonUtility into
        // a new ReturnVo.
        if (Value != null )
        {
            MailVos = JsonUtility.FromJson<ReturnVo>(Value);
        }
        CurrentMail = null;
        // Open allocates a new list here instead of clearing the old one and does not destroy
        // existing slots. Callers that reopen the screen destroy the old slots first, as
        // DeleteMailComplete does.
        MailObjs = new List<Transform>();
        MailInitialize();
        ReviewUI();
        MailContentObj.gameObject.SetActive(false);
        MailReplyObj.gameObject.SetActive(false);
        MialList.gameObject.SetActive(true);
    }

    /// <summary>
    /// DB 伺服器配發來的部件資料進行瀏覽
    /// </summary>
    private void MailInitialize()
    {
        // Activating here is what makes the screen visible after Awake or Back hid it.
        this.gameObject.SetActive(true);
        for (int i = 0; i < MailVos.mail.Count; i++)
        {
            // NGUITools.AddChild instantiates the template under the grid, so slot i is built from
            // MailVos.mail[i].
            GameObject FirstInst = NGUITools.AddChild(MailGrid.gameObject, BoardInst);
            MailObjs.Add(FirstInst.transform);
            MailVo vo = MailVos.mail[i];

            FirstInst.GetComponent<MailSlot>().Init(vo);
        }
        // Tells the UIGrid to lay out the new children on its next update.
        MailGrid.repositionNow = true;
    }

    /// <summary>
    /// Works only while a mail is open on the read page. With CurrentMail null, the click does
    /// nothing at all, not even the sound.
    /// </summary>
    public void MailDeleteClick()
    {
        if (InLoad)
            return;

        if (CurrentMail != null)
        {
            SoundManager.Inst.PlayAudio("Sound/Audio/Click01");
            if (!InLoad)
            {
                InLoad = true;
                LoadingMail = CurrentMail;
                DBControlManager.Inst.DeleteMail(GameMain.saveData.Inherit_Code, GameMain.saveData.Inherit_Pwd, CurrentMail.id, DeleteMailComplete, DeleteMailFault);
            }
        }
    }

    /// <summary>
    /// On success, removes the mail from MailVos, destroys every slot and rebuilds the whole screen
    /// through Open(null), which also clears CurrentMail and returns to the list page. InLoad stays
    /// true until the rebuild has run, so the other mail handlers stay blocked until then.
    /// </summary>
    public void DeleteMailComplete(string value)
    {
        CorutineInstance.Inst.TimeWaitEventStart(null, 0.1F, delegate
        {
            // Removal finds LoadingMail by reference, which works because LoadingMail is the same
            // object held in MailVos.mail.
            MailVos.mail.Remove(LoadingMail);
            for (int i = 0; i < MailObjs.Count; i++)
            {
                Destroy(MailObjs[i].gameObject);
            }
            MailObjs.Clear();
            Open(null);
            InLoad = false;
        });
    }

    /// <summary>
    /// A failed delete clears InLoad at once and shows the server error text. MailVos and the slots
    /// stay as they were.
    /// </summary>
    private void DeleteMailFault(enumErrorCode value)
    {
        InLoad = false;
        UI000_Common.Inst.ShowConfirmDialog(DBControlManager.Inst.GeneralErrorString(value), null);
    }

    /// <summary>
    /// Opens the read page for vo. It fills the labels from the string table and the mail, draws
    /// the attachments, chooses buttons by vo.state, and for states 1 and 3 reports the read to the
    /// server. In the code, states 1 and 3 become 2 and 4 once read, 3 and 4 can be claimed, and a
    /// successful claim sets 5.
    /// </summary>
    public void MailClick(MailVo vo)
    {
        if (InLoad)
            return;

        if (vo != null)
        {
            CurrentMail = vo;
            SoundManager.Inst.PlayAudio("Sound/Audio/Click01");
            MailContentObj.SetActive(true);
            MialList.gameObject.SetActive(false);

            MailContentObj.transform.Find("TitleLabel").GetComponent<UILabel>().text = DataTableManager.GetTableString(50533);
            MailContentObj.transform.Find("FromNameText").GetComponent<UILabel>().text = DataTableManager.GetTableString(50534);
            MailContentObj.transform.Find("FromNameLabel").GetComponent<UILabel>().text = vo.sender;
            MailContentObj.transform.Find("FromTimeText").GetComponent<UILabel>().text = DataTableManager.GetTableString(50535);
            MailContentObj.transform.Find("FromTimeLabel").GetComponent<UILabel>().text = vo.sendTime;
            MailContentObj.transform.Find("FromTitleText").GetComponent<UILabel>().text = DataTableManager.GetTableString(50536);
            MailContentObj.transform.Find("FromTitleLabel").GetComponent<UILabel>().text = vo.title;
            MailContentObj.transform.Find("ContentLabel").GetComponent<UILabel>().text = vo.content;

            // The attachment grid and all button setup below depend on vo.item being non-null.
            // When it is null, the grid and buttons keep the state the previous mail left them in.
            if (vo.item != null)
            {
                UISprite ItemSprite;
                Transform FirstGrid = MailContentObj.transform.Find("RewardObjs");
                // States 1 and 2 hide the grid and the attachment caption. The loop below still
                // assigns icons to the hidden grid, but only states other than 1 and 2 clear them
                // first.
                if (vo.state == "1" || vo.state == "2")
                {
                    FirstGrid.gameObject.SetActive(false);
                    AttchmentText.gameObject.SetActive(false);
                }
                else
                {
                    FirstGrid.gameObject.SetActive(true);
                    AttchmentText.gameObject.SetActive(true);
                    //先清空資料
                    for (int i = 0; i < FirstGrid.childCount; i++)
                    {
                        FirstGrid.GetChild(i).Find("Pic").GetComponent<UISprite>().spriteName = string.Empty;
                        FirstGrid.GetChild(i).Find("Amount").GetComponent<UILabel>().text = string.Empty;
                    }
                }

                // Draws attachment i into grid child i, so RewardObjs needs a child for each
                // attachment drawn. A mail with more than five attachments shows only the first
                // five.
                for (int i = 0; i < vo.item.Count; i++)
                {
                    //資料有問題就中斷不顯示
                    if (i >= 5)
                    {
                        break;
                    }

                    // Categories 1 to 3 use fixed currency icons; ReceiveMailComplete credits them
                    // to Coin, Gold and SoulStone. Categories 4 to 6 look up an icon by the table
                    // ID in targetID. Any other category leaves its slot untouched.
                    if (vo.item[i].category == "1")
                    {
                        ItemSprite = FirstGrid.GetChild(i).Find("Pic").GetComponent<UISprite>();
                        ItemSprite.atlas = GameMain.Inst.UI000_Common_AtlasRef;
                        ItemSprite.spriteName = "icon_coin";
                        ItemSprite.width = 124;
                        ItemSprite.height = 116;
                        FirstGrid.GetChild(i).Find("Amount").GetComponent<UILabel>().text = vo.item[i].amount.ToString();
                    }
                    else if (vo.item[i].category == "2")
                    {
                        ItemSprite = FirstGrid.GetChild(i).Find("Pic").GetComponent<UISprite>();
                        ItemSprite.atlas = GameMain.Inst.UI000_Common_AtlasRef;
                        ItemSprite.spriteName = "icon_coin_mall";
                        ItemSprite.width = 124;
                        ItemSprite.height = 116;
                        FirstGrid.GetChild(i).Find("Amount").GetComponent<UILabel>().text = vo.item[i].amount.ToString();
                    }
                    else if (vo.item[i].category == "3")
                    {
                        ItemSprite = FirstGrid.GetChild(i).Find("Pic").GetComponent<UISprite>();
                        ItemSprite.atlas = GameMain.Inst.UI002_Main_Atlas;
                        ItemSprite.spriteName = "SpritStone_icon";
                        ItemSprite.width = 154;
                        ItemSprite.height = 154;
                        FirstGrid.GetChild(i).Find("Amount").GetComponent<UILabel>().text = vo.item[i].amount.ToString();
                    }
                    else if (vo.item[i].category == "4")
                    {
                        // Convert.ToUInt32 turns targetID into a table key, so "1001" becomes
                        // 1001. A value it cannot convert is logged and its slot is skipped, while
                        // the remaining attachments are still drawn.
                        uint tableValue = 0;
                        try
                        {
                            tableValue = Convert.ToUInt32(vo.item[i].targetID);
                        }
                        catch (Exception)
                        {
                            print("信件附件 - 怪物ID有錯 : " + vo.item[i].targetID);
                            continue;
                        }
                        // The monster row's Art names the sprite within the head icon atlas. Table
                        // icons are sized 180 by 204, unlike the 124 by 116 coin icons.
                        MonsterData data = DataTableManager.GetMonsterData(tableValue);
                        ItemSprite = FirstGrid.GetChild(i).Find("Pic").GetComponent<UISprite>();
                        ItemSprite.atlas = GameMain.Inst.UIAtlas_HeadIcon;
                        ItemSprite.spriteName = data.Art;
                        ItemSprite.width = 180;
                        ItemSprite.height = 204;
                        FirstGrid.GetChild(i).Find("Amount").GetComponent<UILabel>().text = vo.item[i].amount.ToString();
                    }
                    else if (vo.item[i].category == "5")
                    {
                        uint tableValue = 0;
                        try
                        {
                            tableValue = Convert.ToUInt32(vo.item[i].targetID);
                        }
                        catch (Exception)
                        {
                            print("信件附件 - 道具ID有錯 : " + vo.item[i].targetID);
                            continue;
                        }
                        // Same conversion and skip rule as the monster case. The item row supplies
                        // Art2D for the item icon atlas.
                        ItemData data = DataTableManager.GetItemData(tableValue);
                        ItemSprite = FirstGrid.GetChild(i).Find("Pic").GetComponent<UISprite>();
                        ItemSprite.atlas = GameMain.Inst.UIAtlas_ItemIcon;
                        ItemSprite.spriteName = data.Art2D;
                        ItemSprite.width = 180;
                        ItemSprite.height = 204;
                        FirstGrid.GetChild(i).Find("Amount").GetComponent<UILabel>().text = vo.item[i].amount.ToString();
                    }
                    else if (vo.item[i].category == "6")
                    {
                        uint tableValue = 0;
                        try
                        {
                            tableValue = Convert.ToUInt32(vo.item[i].targetID);
                        }
                        catch (Exception)
                        {
                            print("信件附件 - 天生技能ID有錯 : " + vo.item[i].targetID);
                            continue;
                        }
                        // Innate skill attachments take their sprite from the skill row's Art in
                        // the ability skill atlas.
                        SkillData data = DataTableManager.GetSkillData(tableValue);
                        ItemSprite = FirstGrid.GetChild(i).Find("Pic").GetComponent<UISprite>();
                        ItemSprite.atlas = GameMain.Inst.UIAtlas_AbilitySkill;
                        ItemSprite.spriteName = data.Art;
                        ItemSprite.width = 180;
                        ItemSprite.height = 204;
                        FirstGrid.GetChild(i).Find("Amount").GetComponent<UILabel>().text = vo.item[i].amount.ToString();
                    }
                }

                // All three buttons are reset to the BTN_TURN background, and the receive label to
                // string 50538, before the state branch. This stops state 5's BTN_TURN2 look and
                // 50539 label from carrying over to the next mail opened.
                DeleteBtn.transform.Find("Background").GetComponent<UISprite>().spriteName = "BTN_TURN";
                ReceiveBtn.transform.Find("Background").GetComponent<UISprite>().spriteName = "BTN_TURN";
                ReceiveBtn.transform.Find("Label").GetComponent<UILabel>().text = DataTableManager.GetTableString(50538);
                ReplyBtn.transform.Find("Background").GetComponent<UISprite>().spriteName = "BTN_TURN";

                // States 1 and 2 offer delete and reply. States 3 and 4 offer delete and claim.
                // State 5 keeps the claim button visible with the claimed look and label. Any
                // other state leaves the buttons as they were.
                if (vo.state == "1")
                {
                    DeleteBtn.SetActive(true);
                    ReceiveBtn.SetActive(false);
                    ReplyBtn.SetActive(true);
                }
                else if (vo.state == "2")
                {
                    DeleteBtn.SetActive(true);
                    ReceiveBtn.SetActive(false);
                    ReplyBtn.SetActive(true);
                }
                else if (vo.state == "3")
                {
                    //開啟收取
                    DeleteBtn.SetActive(true);
                    ReceiveBtn.SetActive(true);
                    ReplyBtn.SetActive(false);
                }
                else if (vo.state == "4")
                {
                    //開啟收取
                    DeleteBtn.SetActive(true);
                    ReceiveBtn.SetActive(true);
                    ReplyBtn.SetActive(false);
                }
                else if (vo.state == "5")
                {
                    //開啟收取
                    DeleteBtn.SetActive(true);
                    ReceiveBtn.SetActive(true);
                    ReceiveBtn.transform.Find("Background").GetComponent<UISprite>().spriteName = "BTN_TURN2";
                    ReceiveBtn.transform.Find("Label").GetComponent<UILabel>().text = DataTableManager.GetTableString(50539);
                    ReplyBtn.SetActive(false);
                }
            }

            // Only the two unread states send ReadMail. The page is already showing, so the reply
            // only advances the stored state. Setting InLoad also blocks claim and delete clicks
            // until the reply arrives.
            if (vo.state == "1" || vo.state == "3")
            {
                if (!InLoad)
                {
                    InLoad = true;
                    LoadingMail = CurrentMail;
                    DBControlManager.Inst.ReadMail(GameMain.saveData.Inherit_Code, GameMain.saveData.Inherit_Pwd, CurrentMail.id, ReadMailComplete, ReadMailFault);
                }
            }
        }
    }

    /// <summary>
    /// Advances the mail held in LoadingMail from 1 to 2, or from 3 to 4. The local variable named
    /// CurrentMail refers to LoadingMail, not the field. The list slot shows the new state once
    /// CloseMailReadPage re-initialises it.
    /// </summary>
    public void ReadMailComplete(string value)
    {
        CorutineInstance.Inst.TimeWaitEventStart(null, 0.1F, delegate
        {
            MailVo CurrentMail = LoadingMail;
            InLoad = false;
            if (CurrentMail.state == "1")
            {
                CurrentMail.state = "2";
            }
            else if (CurrentMail.state == "3")
            {
                CurrentMail.state = "4";
            }
        });
    }

    /// <summary>
    /// A failed read leaves the state unread, so opening the same mail again sends ReadMail once
    /// more.
    /// </summary>
    private void ReadMailFault(enumErrorCode value)
    {
        InLoad = false;
        UI000_Common.Inst.ShowConfirmDialog(DBControlManager.Inst.GeneralErrorString(value), null);
    }


    /// <summary>
    /// Claims attachments from the open mail when its state is 3 or 4; other states make the click
    /// only play the sound. Every attachment is checked before any request is sent. An
    /// unconvertible ID in category 4, 5 or 6, or an item or skill pack that is already full for
    /// category 5 or 6, shows a dialog and returns without a request.
    /// </summary>
    public void MailReceiveClick()
    {
        if (InLoad)
            return;

        if (CurrentMail != null)
        {
            SoundManager.Inst.PlayAudio("Sound/Audio/Click01");
            if (CurrentMail.state == "3" || CurrentMail.state == "4")
            {
                // 收領的資料可能會因為背包容量不夠而失敗
                for (int i = 0; i < CurrentMail.item.Count; i++)
                {
                    // Monster attachments are checked only for a valid ID, not for pack space.
                    if (CurrentMail.item[i].category == "4")
                    {
                        uint tableValue = 0;
                        try
                        {
                            tableValue = Convert.ToUInt32(CurrentMail.item[i].targetID);
                        }
                        catch (Exception)
                        {
                            UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(50569) + CurrentMail.item[i].targetID,null);
                            return;
                        }
                    }
                    else if (CurrentMail.item[i].category == "5")
                    {
                        uint tableValue = 0;
                        try
                        {
                            tableValue = Convert.ToUInt32(CurrentMail.item[i].targetID);
                        }
                        catch (Exception)
                        {
                            UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(50570) + CurrentMail.item[i].targetID, null);
                            return;
                        }
                        ItemData data = DataTableManager.GetItemData(tableValue);
                        if (GameMain.Inst.CheckItemPackFull())
                        {
                            UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(50130),null);
                            return;
                        }
                    }
                    else if (CurrentMail.item[i].category == "6")
                    {
                        uint tableValue = 0;
						try
						{
							tableValue = Convert.ToUInt32(CurrentMail.item[i].targetID);
						}
						catch (Exception)
						{
							UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(50568) + CurrentMail.item[i].targetID, null);
                            return;
						}
                        if (GameMain.Inst.CheckNatureSkillPackFull())
                        {
                            UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(50130), null);
                            return;
                        }
                    }  
                }

                // Reached only when every attachment passed. LoadingMail pins the claimed mail,
                // because CloseMailReadPage does not check InLoad and may clear CurrentMail before
                // the reply arrives.
                if (!InLoad)
                {
                    InLoad = true;
                    LoadingMail = CurrentMail;
                    DBControlManager.Inst.ReceiveMail(GameMain.saveData.Inherit_Code, GameMain.saveData.Inherit_Pwd, CurrentMail.id,ReceiveMailComplete, ReceiveMailFault);
                }
            }

        }
    }

    /// <summary>
    /// After the server accepts a claim, sets the mail to state 5 and credits each attachment
    /// locally. Attachments with unconvertible IDs are logged and skipped, and the others are still
    /// credited. The dialog, save and header refresh run only after every attachment has been
    /// processed.
    /// </summary>
    public void ReceiveMailComplete(string value)
    {
        CorutineInstance.Inst.TimeWaitEventStart(delegate
        {
            MailVo CurrentMail = LoadingMail;
            CurrentMail.state = "5";
            ReceiveBtn.transform.Find("Background").GetComponent<UISprite>().spriteName = "BTN_TURN2";
            if (CurrentMail.item != null)
            {
                for (int i = 0; i < CurrentMail.item.Count; i++)
                {
                    // Currency amounts are added straight to saveData, e.g. Coin 100 plus an
                    // attachment amount of 50 gives 150.
                    if (CurrentMail.item[i].category == "1")
                    {
                        GameMain.saveData.Coin += CurrentMail.item[i].amount;
                    }
                    else if (CurrentMail.item[i].category == "2")
                    {
                        GameMain.saveData.Gold += CurrentMail.item[i].amount;
                    }
                    else if (CurrentMail.item[i].category == "3")
                    {
                        GameMain.saveData.SoulStone += CurrentMail.item[i].amount;
                    }
					else if (CurrentMail.item[i].category == "4")
					{
						uint tableValue = 0;
						try
						{
							tableValue = Convert.ToUInt32(CurrentMail.item[i].targetID);
						}
						catch (Exception)
						{
							print("信件附件 - 怪物ID有錯 : " + CurrentMail.item[i].targetID);
							continue;
						}
                        // An owned monster gains amount in EvoCount unless it is already at 100 or
                        // more. The check runs before the addition, so EvoCount 98 with amount 5
                        // ends at 103.
                        if (GameMain.Inst.PlayerPack.ContainsKey(tableValue))
                        {
                            // 滿突破就不再增加
                            if (GameMain.Inst.PlayerPack[tableValue].Ability.EvoCount >= 100)
                            {
                                
                            }
                            else
                            {
                                GameMain.Inst.PlayerPack[tableValue].Ability.EvoCount += CurrentMail.item[i].amount;
                            }
                        }
                        else
                        {
                            // For a monster not yet owned, the first unit is the creation itself
                            // and the rest goes to EvoCount. Amount 3 creates it and adds 2;
                            // amount 1 adds nothing. The indexing below expects PlayerPack to hold
                            // an entry under tableValue once CreatePlayer returns.
                            PlayerBaseUnit tableValueData = PlayerBaseUnit.CreatePlayer(tableValue);
                            int temp = CurrentMail.item[i].amount - 1;
                            if(temp > 0)
                            {
                                GameMain.Inst.PlayerPack[tableValue].Ability.EvoCount += temp;
                            }
                        }
					}
					else if (CurrentMail.item[i].category == "5")
					{
						uint tableValue = 0;
						try
						{
							tableValue = Convert.ToUInt32(CurrentMail.item[i].targetID);
						}
						catch (Exception)
						{
							print("信件附件 - 道具ID有錯 : " + CurrentMail.item[i].targetID);
							continue;
						}
						ItemData data = DataTableManager.GetItemData(tableValue);
                        // Creates and adds one ItemUnit per unit of amount, so amount 4 adds four
                        // separate items and an amount of 0 or less adds none.
                        for (int j = 0; j < CurrentMail.item[i].amount; j++)
                        {
                            ItemUnit item = ItemManager.Inst.CreateItem(tableValue);
                            ItemManager.Inst.AddItem(item);
                        }
					}
					else if (CurrentMail.item[i].category == "6")
					{
						uint tableValue = 0;
						try
						{
							tableValue = Convert.ToUInt32(CurrentMail.item[i].targetID);
						}
						catch (Exception)
						{
							print("信件附件 - 天生技能ID有錯 : " + CurrentMail.item[i].targetID);
							continue;
						}
                        // Innate skills are created and added one per unit through
                        // NSkillWishPoolPanel.Inst, so that panel's instance must exist when a
                        // claim completes.
                        for (int j = 0; j < CurrentMail.item[i].amount;j++ )
                        {
                            NatureAbilityUnit Ability = NSkillWishPoolPanel.Inst.CreateItem(tableValue);
                            NSkillWishPoolPanel.Inst.AddItem(Ability);
                        }
					}  
                }
            }
            // The label switches to 50539 to match MailClick's state 5 look. Save then persists
            // the credited rewards, and ReviewUI shows the new Coin and Gold.
            UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(50069), null);
            ReceiveBtn.transform.Find("Label").GetComponent<UILabel>().text = DataTableManager.GetTableString(50539);
            GameMain.Inst.Save();
            ReviewUI();
            InLoad = false;
        },0.1F);
    }

    /// <summary>
    /// A failed claim leaves the mail in state 3 or 4 and credits nothing, so the player can try
    /// again.
    /// </summary>
    private void ReceiveMailFault(enumErrorCode value)
    {
        InLoad = false;
        UI000_Common.Inst.ShowConfirmDialog(DBControlManager.Inst.GeneralErrorString(value), null);
    }

    /// <summary>
    /// Opens the compose page. With no current mail it starts a new mail with an empty recipient;
    /// from the read page it fills the recipient with the sender. Title and content always start
    /// empty.
    /// </summary>
    public void MailOrReplyClick()
    {
        if (InLoad)
            return;

        MailReplyObj.gameObject.SetActive(true);
        MailContentObj.gameObject.SetActive(false);
        MialList.gameObject.SetActive(false);

        if (CurrentMail == null)
        {
            MailReplyObj.transform.Find("TitleLabel").GetComponent<UILabel>().text = DataTableManager.GetTableString(50544);
            MailReplyObj.transform.Find("FromNameText").GetComponent<UILabel>().text = DataTableManager.GetTableString(50552);
            MailReplyObj.transform.Find("InputNewName").GetComponent<UILabel>().text = string.Empty;
            MailReplyObj.transform.Find("FromTimeText").GetComponent<UILabel>().text = DataTableManager.GetTableString(50535);
            DateTime time = DateTime.Now;
            // The local date shows the year and month unpadded and the day padded to two digits,
            // so day 5 appears as 05.
            MailReplyObj.transform.Find("FromTimeLabel").GetComponent<UILabel>().text = time.Year + "/" + time.Month + "/" + time.Day.ToString("00");
            MailReplyObj.transform.Find("FromTitleText").GetComponent<UILabel>().text = DataTableManager.GetTableString(50536);
            MailReplyObj.transform.Find("InputTitleLabel").GetComponent<UILabel>().text = string.Empty;
            MailReplyObj.transform.Find("InputContentLabel").GetComponent<UILabel>().text = string.Empty;
        }
        else
        {
            MailReplyObj.transform.Find("TitleLabel").GetComponent<UILabel>().text = DataTableManager.GetTableString(50544);
            MailReplyObj.transform.Find("FromNameText").GetComponent<UILabel>().text = DataTableManager.GetTableString(50552);
            MailReplyObj.transform.Find("InputNewName").GetComponent<UILabel>().text = CurrentMail.sender;
            MailReplyObj.transform.Find("FromTimeText").GetComponent<UILabel>().text = DataTableManager.GetTableString(50535);
            DateTime time = DateTime.Now;
            MailReplyObj.transform.Find("FromTimeLabel").GetComponent<UILabel>().text = time.Year + "/" + time.Month + "/" + time.Day.ToString("00");
            MailReplyObj.transform.Find("FromTitleText").GetComponent<UILabel>().text = DataTableManager.GetTableString(50536);
            MailReplyObj.transform.Find("InputTitleLabel").GetComponent<UILabel>().text = string.Empty;
            MailReplyObj.transform.Find("InputContentLabel").GetComponent<UILabel>().text = string.Empty;
        }
    }

    /// <summary>
    /// Checks the compose fields in order and shows only the first failing message: empty
    /// recipient, empty title, empty content, title over 40 bytes, content over 200 bytes, then
    /// Gold under 10. Lengths are counted in Encoding.Default bytes, not characters, so a character
    /// that encodes to several bytes counts more than once toward the limit.
    /// </summary>
    public void SendMailClick()
    {
        if (InLoad)
            return;

        string newName = MailReplyObj.transform.Find("InputNewName").GetComponent<UILabel>().text;
        string title = MailReplyObj.transform.Find("InputTitleLabel").GetComponent<UILabel>().text;
        string contents = MailReplyObj.transform.Find("InputContentLabel").GetComponent<UILabel>().text;
        if (newName == string.Empty)
        {
            UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(50553), null);
        }
        else if (title == string.Empty)
        {
            UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(50554), null);
        }
        else if (contents == string.Empty)
        {
            UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(50555), null);
        }
        else if (System.Text.Encoding.Default.GetBytes(title).Length > MAIL_TITLE_LIMITCHAR)
        {
            UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(50549), null);
        }
        else if (System.Text.Encoding.Default.GetBytes(contents).Length > MAIL_CONTEN_LIMITCHAR)
        {
            UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(50550), null);
        }
        else if (GameMain.saveData.Gold < 10)
        {
            UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(50103), null);
        }
        else
        {
            // LoadingMail is not set, because sending involves no listed mail. The 10 Gold cost is
            // charged only in SendMailComplete, so a failed send costs nothing.
            InLoad = true;
            DBControlManager.Inst.SendMail(GameMain.saveData.Inherit_Code, GameMain.saveData.Inherit_Pwd, newName,title, contents, SendMailComplete, SendMailFault);
        }
    }

    /// <summary>
    /// Charges the same 10 Gold that SendMailClick required, e.g. 25 Gold leaves 15. It then saves
    /// and refreshes the header so the balance shows at once.
    /// </summary>
    public void SendMailComplete(string value)
    {
        CorutineInstance.Inst.TimeWaitEventStart(delegate
        {
            UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(50556), null);
            GameMain.saveData.Gold -= 10;
            InLoad = false;
            GameMain.Inst.Save();
            ReviewUI();
        }, 0.1F);
    }

    private void SendMailFault(enumErrorCode value)
    {
        InLoad = false;
        UI000_Common.Inst.ShowConfirmDialog(DBControlManager.Inst.GeneralErrorString(value), null);
    }

    /// <summary>
    /// Returns from the read page to the list. It re-initialises the slot whose _mainData.id equals
    /// the open mail's id, so state changes from reading or claiming appear in the list. Slots
    /// without a MailSlot component are skipped.
    /// </summary>
    public void CloseMailReadPage()
    {
        if (CurrentMail != null)
        {
            for (int i = 0; i < MailObjs.Count; i++)
            {
                MailSlot slot = MailObjs[i].GetComponent<MailSlot>();
                if (slot != null)
                {
                    if (slot._mainData.id == CurrentMail.id)
                    {
                        slot.Init(CurrentMail);
                        break;
                    }
                }
            }
        }
        CurrentMail = null;

        MialList.gameObject.SetActive(true);
        MailContentObj.gameObject.SetActive(false);
        MailReplyObj.gameObject.SetActive(false);
    }

    /// <summary>
    /// Leaves the compose page. A new mail goes back to the list; a reply goes back to the read
    /// page of CurrentMail, which stays set. The slot refresh works as in CloseMailReadPage.
    /// </summary>
    public void CloseReplyPage()
    {
        if (CurrentMail != null)
        {
            for (int i = 0; i < MailObjs.Count; i++)
            {
                MailSlot slot = MailObjs[i].GetComponent<MailSlot>();
                if (slot != null)
                {
                    if (slot._mainData.id == CurrentMail.id)
                    {
                        slot.Init(CurrentMail);
                        break;
                    }
                }
            }
        }

        if (CurrentMail == null)
        {
            CurrentMail = null;
            MialList.gameObject.SetActive(true);
            MailReplyObj.gameObject.SetActive(false);
            MailContentObj.gameObject.SetActive(false);
        }
        else
        {
            MialList.gameObject.SetActive(false);
            MailReplyObj.gameObject.SetActive(false);
            MailContentObj.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Refreshes header values from saveData and every localized label from the string table. It
    /// runs on Open and after each change to Coin or Gold. The heart maximum is written as a fixed
    /// 10, while the energy maximum comes from EnergyLimitValue.
    /// </summary>
    public void ReviewUI()
    {
        CoinLabel.text = GameMain.saveData.Coin.ToString();
        GoldLabel.text = GameMain.saveData.Gold.ToString();
        PlayerLevel.text = GameMain.saveData.Level.ToString();
        PlayerExp.fillAmount = GameMain.Inst.funcGetExpLineFloat();
        HeartLabel.text = GameMain.saveData.Hp.ToString();
        HeartMaxLabel.text = "/" + 10.ToString();
        MoveMaxLabel.text = "/" + GameMain.saveData.EnergyLimitValue.ToString();
        TitleLabel.text = DataTableManager.GetTableString(50532);
        BackBtnLabel.text = DataTableManager.GetTableString(50027);
        DeleteBtn.transform.Find("Label").GetComponent<UILabel>().text = DataTableManager.GetTableString(50541);
        ReplyBtn.transform.Find("Label").GetComponent<UILabel>().text = DataTableManager.GetTableString(50540);
        SendBtn.transform.Find("Label").GetComponent<UILabel>().text = DataTableManager.GetTableString(50545);
        WriteBtn.transform.Find("Label").GetComponent<UILabel>().text = DataTableManager.GetTableString(50544);
        PostCoinText.text = DataTableManager.GetTableString(50546);
        SendTipText.text = DataTableManager.GetTableString(50547);
        TipText.text = DataTableManager.GetTableString(50548);
        AttchmentText.text = DataTableManager.GetTableString(50537);
        // The same sprite choice is repeated in MusicSetting and AudioSetting, so the icons follow
        // saveData whichever path updates them.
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
    }

    /// <summary>
    /// Destroys all slots, hides the screen and refreshes the camp UI; the next Open rebuilds the
    /// slots from MailVos. When a LocalCampStage instance exists, it also passes CheckPostState to
    /// the server connection check.
    /// </summary>
    public void Back()
    {
        SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
        for (int i = 0; i < MailObjs.Count; i++)
        {
            Destroy(MailObjs[i].gameObject);
        }
        MailObjs.Clear();

        this.gameObject.SetActive(false);
        UI014_LocalCamp.Inst.ReviewUI();
        if (LocalCampStage.Inst != null)
        {
            DBControlManager.Inst.CheckServerConnect(LocalCampStage.Inst.CheckPostState, false);
        }
    }

    /// <summary>
    /// Shows the loading tip, then passes OpenLocalCamp to CorutineInstance with a 0.5 value.
    /// </summary>
    private void CloseFinish()
    {
        UI000_Common.Inst.ShowTipLoading(true);
        CorutineInstance.Inst.TimeWaitEventStart(null, 0.5F, OpenLocalCamp);
    }

    /// <summary>
    /// Sets LocalAreaID to the town map ID before asking GameMain to show UI014_LocalCamp.
    /// </summary>
    private void OpenLocalCamp()
    {
        GameMain.Inst.LocalAreaID = GameMain.Inst.TOWN_MAP_ID;
        GameMain.Inst.ShowUI(UIMember.UI014_LocalCamp);
    }

    /// <summary>
    /// Plays the click sound and passes the tween and sprite on to GameMain.SettingOpen.
    /// </summary>
    public void OpenSetting(TweenPosition tween, UISprite SettingSpri)
    {
        SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
        GameMain.Inst.SettingOpen(tween, SettingSpri);
    }

    /// <summary>
    /// The icon is chosen from AudioState after GameMain.AudioSetting returns, so it reflects
    /// whatever that call left in saveData.
    /// </summary>
    public void AudioSetting(TweenPosition tween, UISprite SettingSpri)
    {
        SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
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

    /// <summary>
    /// Same pattern as AudioSetting, using MusicState and the music icon names.
    /// </summary>
    public void MusicSetting(TweenPosition tween, UISprite SettingSpri)
    {
        SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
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

    /// <summary>
    /// Passes straight through to GameMain without playing a click sound.
    /// </summary>
    public void FBSetting(TweenPosition tween, UISprite SettingSpri)
    {
        GameMain.Inst.FBSetting(tween, SettingSpri);
    }

    /// <summary>
    /// Energy and its recovery timer change over time, so they are refreshed on every physics step
    /// instead of in ReviewUI. Unity calls FixedUpdate only while the object is active, so this
    /// stops when the screen is hidden.
    /// </summary>
    private void FixedUpdate()
    {
        MoveLabel.text = GameMain.saveData.Energy.ToString();
        EnergyRcTimeLabel.text = GameMain.Inst.funcGetRecoverEnergyTimerString();
    }

    #endregion
}
