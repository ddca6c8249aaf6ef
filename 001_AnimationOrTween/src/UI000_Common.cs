/****************************************************
    功能：共用 UI
*****************************************************/

using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// Shared UI layer for the game, reached by other scripts through the static Inst. Each child panel
/// is looked up by name once in Awake. Most open methods follow the same pattern: activate the
/// panel, restart its TweenScale or TweenAlpha from the beginning, fill labels with
/// DataTableManager strings, then attach one-shot EventDelegate callbacks to its buttons.
/// </summary>
public class UI000_Common : MonoBehaviour
{
    /// <summary>
    /// Assigned at the start of Awake. Every method here that calls Inst.ShowConfirmDialog or
    /// Inst.ShowTipLoading, and every outside caller, needs Awake to have run first.
    /// </summary>
    public static UI000_Common Inst;

    /// <summary>
    /// Loading overlay with a label. ShowTipLoading puts a random table string in the label each
    /// time the overlay is turned on.
    /// </summary>
    GameObject _Loading;
    UILabel _LoadingLabel;

    /// <summary>
    /// Full-screen overlay whose TweenAlpha drives the fades in both OpenAlphaMask overloads.
    /// CloseAlphaMask deactivates it when a fade ends.
    /// </summary>
    GameObject _AlphaMask;                  // 遮罩
    GameObject _DialogMsg;
    /// <summary>
    /// Drop-result panel filled by OpneSlimeGetItems and hidden by OpneSlimeGetItemsYes.
    /// </summary>
    GameObject _GetSlimeAtkItem;            // 取得黏液後出現的取得物品

    /// <summary>
    /// Awake calls Wake on the manager component of this panel and the four below it, but does not
    /// deactivate them. Their Close methods further down only hide them.
    /// </summary>
    GameObject _MonPanel;                   // :MonsterPanel
    GameObject _ItemPanel;                  // :ItemPanel
    GameObject _ItemWishPoolPanel;          // :道具許願池
    GameObject _NSkillWishPoolPanel;        // :技能許願池
    GameObject _AbilityPanel;               // :能力選擇盤

    /// <summary>
    /// Language chooser. Its star sprites mark the chosen language, and its Languages grid children
    /// are matched to language indices by position.
    /// </summary>
    Transform _LanguagePanel;               // 語言介面

    /// <summary>
    /// Result panel whose Yes button gets the caller's callback followed by CloseRewardPanel.
    /// </summary>
    Transform _RewardFlyPanel;              // 在戰鬥勝利後出現的結算轉盤

    /// <summary>
    /// Connection-wait overlay, toggled only by OpenConnectLoadingPage and CloseConnectLoadingPage.
    /// </summary>
    Transform _ServerLoadingAnmPanel;       // 網路連接中的動畫視窗

    /// <summary>
    /// Single reused hint object. A new message restarts its tweens and its DestroySelf timer
    /// instead of creating another hint.
    /// </summary>
    Transform _CommonHint;                  // 共通的提示

    /// <summary>
    /// The Yes handler list of each of these three dialogs is cleared every time the dialog is
    /// shown, so only the latest caller's callbacks run.
    /// </summary>
    Transform _ConfirmDialog;               // 是 / 否 共通門 - 只有確定視窗
    Transform _QuesConfirmDialog;           // 是 / 否 共通門 - 有兩個按鈕的視窗
    Transform _QuesConfirmTitleDialog;      // 是 / 否 共通門 - 有標題和兩個按鈕的視窗

    /// <summary>
    /// Mission dialog. It also holds the item and monster target tips that the mission-tip methods
    /// toggle.
    /// </summary>
    Transform _MissionStart;                // 任務開始的提示

    /// <summary>
    /// Store view. LateUpdate and FixedUpdate refresh its labels only while it is active.
    /// </summary>
    Transform _MapStore;                    // 地圖商店
    /// <summary>
    /// Reward panel with three sub-views (Item, NatureSkill, CoinGet). One of them is enabled per
    /// open call, and CloseGetPanel hides all three.
    /// </summary>
    Transform _GetPanel;                    // 取得物品後的表演

    /// <summary>
    /// Cached in Awake before the store is hidden, so LateUpdate can write the countdown without
    /// searching the hierarchy every frame.
    /// </summary>
    UILabel _MapStoreRemainLabel;           // 一眼看出商店刷新是還要多久商店重新整理

    /// <summary>
    /// Moved along x by its TweenPosition in PlayPassAnimation. Awake does not deactivate it.
    /// </summary>
    GameObject Smoke;                       // 用來做過場的霧

    /// <summary>
    /// Selection frame that SetChooseLight re-parents onto the clicked row of the player panel.
    /// </summary>
    Transform _ChooseLight;                 // 玩家選取框
    Transform PlayerPanel;                  // 玩家選捨

    /// <summary>
    /// Signature of the callback ShowPlayerPanel stores in onPlayerClick. ClosePlayerPanel clears
    /// it.
    /// </summary>
    public delegate void OnPlayerClick(PlayerBaseUnit unit);
    OnPlayerClick onPlayerClick;
    /// <summary>
    /// Row transforms of the player grid, kept across calls to ShowPlayerPanel so that existing
    /// rows are reused and only missing rows are cloned.
    /// </summary>
    List<Transform> PlayerInst = new List<Transform>();

    Transform _InheritPanel;                // 繼承系統
    Transform _InheritFirstPanel;           // 繼承系統 - 首頁
    Transform _BindHometPanel;              // 繼承系統 - 綁定首頁
    Transform _BindOKPanel;                 // 繼承系統 - 綁定成功視窗
    Transform _UpdateHomePanel;             // 繼承系統 - 繼承上傳首頁
    Transform _UpdateCompletePanel;         // 繼承系統 - 繼承上傳成功視窗
    Transform _InheritHomePage;             // 繼承系統 - 繼承承頁
    Transform _InheritOkPage;               // 繼承系統 - 繼承成功視窗

    /// <summary>
    /// Language picked in the panel but not yet applied. OpenLanguagePanel seeds it from the save
    /// data, LanguageChangeClick updates it, and only LanguageChangeConfirm writes it back.
    /// </summary>
    int TempLanguageIndex = 0;  // 語言 - 暫存

    /// <summary>
    /// Every lookup below uses an exact child name or path. If a child is renamed, Find returns
    /// null and the next member access throws, which stops the rest of Awake.
    /// </summary>
    void Awake()
	{
        // Set before any lookup, so Wake methods called below can already reach UI000_Common.Inst.
        Inst = this;

        // The loading label is cached from the overlay before the overlay is hidden, because
        // ShowTipLoading writes to it while the overlay may be inactive.
        _Loading = transform.Find("loadingAnm").gameObject;
        _LoadingLabel = _Loading.transform.Find("text").GetComponent<UILabel>();
        _Loading.SetActive(false);

        _AlphaMask = transform.Find("AlphaMask").gameObject;
        _AlphaMask.SetActive(false);

        _GetSlimeAtkItem = transform.Find("GetSlimeAtkItem").gameObject;
        _GetSlimeAtkItem.SetActive(false);

        // 老虎機的物件
        _MonPanel = transform.Find("MonsPanel").gameObject;
        // Wake on each manager runs here, during this component's Awake, so the panel's manager is
        // ready before any caller opens that panel.
        _MonPanel.GetComponent<MonItemManager>().Wake();

        // 老虎機的物件
        _ItemPanel = transform.Find("ItemPanel").gameObject;
        _ItemPanel.GetComponent<ItemManager>().Wake();

        // 道具許願池
        _ItemWishPoolPanel = transform.Find("ItemWishPoolPanel").gameObject;
        _ItemWishPoolPanel.GetComponent<ItemWishPoolPanel>().Wake();

        // 技能許願池
        _NSkillWishPoolPanel = transform.Find("NSkillWishPoolPanel").gameObject;
        _NSkillWishPoolPanel.GetComponent<NSkillWishPoolPanel>().Wake();

        // 能力選取盤
        _AbilityPanel = transform.Find("AbilityPanel").gameObject;
        _AbilityPanel.GetComponent<NatureAbilityManager>().Wake();

        _ConfirmDialog = transform.Find("ConfirmDialog");
        _ConfirmDialog.gameObject.SetActive(false);

        _LanguagePanel = transform.Find("LanguagePanel");
        _LanguagePanel.gameObject.SetActive(false);

        _RewardFlyPanel = transform.Find("RewardFlyPanel");
        _RewardFlyPanel.gameObject.SetActive(false);

        _QuesConfirmDialog = transform.Find("QuesConfirmDialog");
        _QuesConfirmDialog.gameObject.SetActive(false);

        _QuesConfirmTitleDialog = transform.Find("QuesConfirmTitleDialog");
        _QuesConfirmTitleDialog.gameObject.SetActive(false);

        _MissionStart = transform.Find("MissionDialog");
        // Both target tips are hidden before the dialog itself. They start hidden the first time
        // OpenMissionStart runs, and only the mission-type branches re-enable them.
        _MissionStart.Find("ItemTargetTip").gameObject.SetActive(false);
        _MissionStart.Find("MonsterTargetTip").gameObject.SetActive(false);
        _MissionStart.gameObject.SetActive(false);

        _ServerLoadingAnmPanel = transform.Find("ServerLoadingAnm");
        _ServerLoadingAnmPanel.gameObject.SetActive(false);

        _MapStore = transform.Find("MapStore");
        // The countdown label is cached here, before the store is deactivated, because LateUpdate
        // writes to it every frame the store is visible.
        _MapStoreRemainLabel = _MapStore.Find("RefreshTime").GetComponent<UILabel>();
        _MapStore.gameObject.SetActive(false);

        _GetPanel = transform.Find("GetPanel");
        _GetPanel.gameObject.SetActive(false);

        // Neither the hint nor the smoke is deactivated here. Their visibility is left to their
        // own tweens and components.
        _CommonHint = transform.Find("CommonHint");
        Smoke = transform.Find("Smoke").gameObject;

        // 繼承系統 UI
        _InheritPanel = transform.Find("InheritPanel");
        _InheritFirstPanel = transform.Find("InheritPanel/First");
        _BindHometPanel = transform.Find("InheritPanel/BindHomePage");
        _BindOKPanel = transform.Find("InheritPanel/BindOKPage");
        _UpdateHomePanel = transform.Find("InheritPanel/UploadHomePage");
        _UpdateCompletePanel = transform.Find("InheritPanel/UploadCompletePage");
        _InheritHomePage = transform.Find("InheritPanel/InheritHomePage");
        _InheritOkPage = transform.Find("InheritPanel/InheritConformPage");
    }

    public void TestRefreshStore()
    {
    }

    /// <summary>
    /// Does work only while the map store is visible. First it decides whether a refresh is due,
    /// and if so asks GameMain to refresh and save. Then it shows the time left until GameMain's
    /// cached next refresh time.
    /// </summary>
    public void LateUpdate()
    {
        // Checking activeSelf keeps the store timing code from running while the store is closed.
        if (_MapStore.gameObject.activeSelf)
        {
            // StoreLastRefreshTime is stored as DateTime ticks (100 ns units), so it is rebuilt
            // into a DateTime to pass to GameMain.
            DateTime LastRefreshTime = new DateTime(GameMain.saveData.StoreLastRefreshTime);
            DateTime Now = DateTime.Now;

            // Ticks elapsed since the last refresh. For example, two hours is 72,000,000,000
            // ticks.
            long wastedTime = (Now.Ticks - GameMain.saveData.StoreLastRefreshTime);

            // GameMain derives two boundaries from the last refresh time. Their difference in
            // ticks is the threshold compared below.
            DateTime NextRefreshTime = GameMain.Inst.FindNextRefreshStoreDateTime(LastRefreshTime);
            long RefreshTimeSpanTicks = NextRefreshTime.Ticks;

            DateTime DateTimeNow = GameMain.Inst.FindCurrentPreRefreshStoreDateTime(LastRefreshTime);
            long DateTimeNowTicks = DateTimeNow.Ticks;

            // Worked example: if the two boundaries are 18:00 and 12:00, the threshold is six
            // hours of ticks, and the refresh runs once six hours have passed since
            // StoreLastRefreshTime.
            if (wastedTime >= (RefreshTimeSpanTicks - DateTimeNowTicks))
            {
                print("進行商店刷新 1");
                GameMain.Inst.RefreshStore();
                GameMain.Inst.Save();
            }

            // The countdown targets GameMain's StoreNextRefreshTimeCatch, not the boundary
            // computed above. A zero or negative result is shown as 00:00:00.
            long reminTime = Convert.ToInt64(GameMain.Inst.StoreNextRefreshTimeCatch.Ticks - DateTime.Now.Ticks);
            if (reminTime <= 0)
            {
                _MapStoreRemainLabel.text = _MapRefreshTimeTitle + "  00:00:00";
            }
            else
            {
                // The remaining span is turned into a DateTime counted from year 1 so that Hour,
                // Minute and Second can be read out. For example, 3 h 5 min 9 s left prints
                // "03:05:09" after the title.
                DateTime _RefreChangeTimeSpan = new DateTime(reminTime);
                _MapStoreRemainLabel.text = _MapRefreshTimeTitle + "  " + _RefreChangeTimeSpan.Hour.ToString("00") + ":" + _RefreChangeTimeSpan.Minute.ToString("00") + ":" + _RefreChangeTimeSpan.Second.ToString("00");
            }
        }
    }

    /// <summary>
    /// Turning the overlay on picks a new hint text. Turning it off only hides the overlay and
    /// leaves the label text unchanged.
    /// </summary>
    public void ShowTipLoading(bool Value)
    {
        if(Value)
        {
            // Random.Range with int arguments excludes the maximum, so the table ID is drawn from
            // 50179 through 50192.
            _LoadingLabel.text = DataTableManager.GetTableString((uint)UnityEngine.Random.Range(50179, 50193));
        }
        _Loading.SetActive(Value);
    }

    #region Alpha Mask - 遮罩效果
    /// <summary>
    /// 開啟遮罩
    /// </summary>
    /// <param name="type">0 - 淡入黑畫面ｘ / 1 - 淡出黑畫面</param>
    /// <param name="evn">動畫完成後呼叫的函式</param>
    public void OpenAlphaMask(int type = 0, EventDelegate.Callback evn = null)
    {
        // The mask is activated before its tween is configured. It is activated even for a type
        // other than 0 or 1; in that case no tween is restarted.
        _AlphaMask.SetActive(true);
        TweenAlpha TA = _AlphaMask.GetComponent<TweenAlpha>();
        TA.duration = 0.5f;

        // Type 0 fades alpha from 0 to 1, and type 1 fades from 1 to 0, both over 0.5 seconds.
        switch (type)
        {
            case 0:
                TA.from = 0;
                TA.to = 1;
                // ResetToBeginning before PlayForward makes a repeated call restart from the from
                // value instead of continuing a fade already in progress.
                TA.ResetToBeginning();
                TA.PlayForward();
                // CloseAlphaMask is added as a one-shot handler, so the mask deactivates itself
                // when the fade finishes, even after a fade to full black. Because it is one-shot,
                // repeated opens do not pile up copies of the handler.
                EventDelegate.Add(TA.onFinished, CloseAlphaMask, true);
                break;
            case 1:
                TA.from = 1;
                TA.to = 0;
                TA.ResetToBeginning();
                TA.PlayForward();
                EventDelegate.Add(TA.onFinished, CloseAlphaMask, true);
                break;
        }

        // The caller's callback is queued after CloseAlphaMask, so it runs once the fade has
        // finished.
        if (evn != null)
        {
            // 設定結束時會呼叫的函式
            EventDelegate.Add(TA.onFinished, evn, true);
        }
    }

    /// <summary>
    /// Same as the overload above, except the caller sets the duration and the fade runs between
    /// 0.1 and 1 instead of between 0 and 1. CloseAlphaMask is still queued, so the mask is hidden
    /// at the end of either direction.
    /// </summary>
    public void OpenAlphaMask(float duration, int type = 0, EventDelegate.Callback evn = null)
    {
        _AlphaMask.SetActive(true);
        TweenAlpha TA = _AlphaMask.GetComponent<TweenAlpha>();
        TA.duration = duration;

        switch (type)
        {
            case 0:
                TA.from = 0.1f;
                TA.to = 1;
                TA.ResetToBeginning();
                TA.PlayForward();
                EventDelegate.Add(TA.onFinished, CloseAlphaMask, true);
                break;
            case 1:
                TA.from = 1;
                TA.to = 0.1f;
                TA.ResetToBeginning();
                TA.PlayForward();
                EventDelegate.Add(TA.onFinished, CloseAlphaMask, true);
                break;
        }

        if (evn != null)
        {
            // 設定結束時會呼叫的函式
            EventDelegate.Add(TA.onFinished, evn, true);
        }
    }

    /// <summary>
    /// 關閉遮罩（直接關閉）
    /// </summary>
    public void CloseAlphaMask()
    {
        _AlphaMask.SetActive(false);
    }
    #endregion

    #region 場景轉換表演

    /// <summary>
    /// 播放場景轉換表演
    /// </summary>
    /// <param name="type">淡入 / 淡出</param>
    public void PlayPassAnimation(PassAnimationType type, EventDelegate.Callback evn = null)
    {
        // Only the x coordinates are replaced. The y and z values already stored in the tween are
        // kept.
        switch (type)
        {
            case PassAnimationType.SmokeIn:
                Smoke.SetActive(true);
                TweenPosition TP = Smoke.GetComponent<TweenPosition>();
                // SmokeIn slides the smoke from x = -1200 to 400. SmokeOut continues from 400 to
                // 2000. The smoke stays active after either one.
                TP.from.Set(-1200, TP.from.y, TP.from.z);
                TP.to.Set(400, TP.to.y, TP.to.z);
                TP.ResetToBeginning();
                TP.PlayForward();
                // The caller's callback is the only finish hook here. The smoke is not hidden when
                // the tween ends.
                if (evn != null)
                {
                    EventDelegate.Add(TP.onFinished, evn, true);
                }
                break;

            case PassAnimationType.SmokeOut:
                Smoke.SetActive(true);
                TweenPosition TP2 = Smoke.GetComponent<TweenPosition>();
                TP2.from.Set(400, TP2.from.y, TP2.from.z);
                TP2.to.Set(2000, TP2.to.y, TP2.to.z);
                TP2.ResetToBeginning();
                TP2.PlayForward();
                if (evn != null)
                {
                    EventDelegate.Add(TP2.onFinished, evn, true);
                }
                break;
        }
    }

    #endregion

    #region 淡入淡出

    /// <summary>
    /// 淡入的視窗動畫
    /// </summary>
    /// <param name="Panel">要控制的介面</param>
    /// <param name="duration">時間</param>
    /// <param name="type">0 : 淡入 / 1 : 淡出</param>
    /// <param name="evn">結束時要呼叫的函式</param>
    public void OpenPanelAlpha(UIPanel Panel, float duration, int type, EventDelegate.Callback evn = null)
    {
        // A TweenAlpha is added to the panel on first use, so any UIPanel can be passed without
        // preparing it first.
        TweenAlpha TA = Panel.GetComponent<TweenAlpha>();
        if (TA == null)
        {
            TA = Panel.gameObject.AddComponent<TweenAlpha>();
        }

        // The panel's active state is not touched. Fading out to 0 leaves the panel active but
        // invisible.
        TA.duration = duration;
        // Type 0 fades in from 0.3 rather than from 0. Type 1 fades out from 1 to 0. Any other
        // value changes only the duration.
        switch (type)
        {
            case 0:
                TA.from = 0.3f;
                TA.to = 1;
                TA.ResetToBeginning();
                TA.PlayForward();
                break;
            case 1:
                TA.from = 1;
                TA.to = 0;
                TA.ResetToBeginning();
                TA.PlayForward();
                break;
        }

        // The callback is one-shot, so it fires once for this fade and is then removed from
        // onFinished.
        if (evn != null)
        {
            // 設定結束時會呼叫的函式
            EventDelegate.Add(TA.onFinished, evn, true);
        }
    }

    #endregion

    #region Button Event - 語言設定表演

    /// <summary>
    /// 開啟語言設定視窗
    /// </summary>
    public void OpenLanguagePanel()
    {
        // 點擊按鈕的聲音
        SoundManager.Inst.PlayAudio("Sound/Audio/Click01");

        // The pending choice starts at the saved language, so confirming without clicking a
        // language changes nothing.
        _LanguagePanel.gameObject.SetActive(true);
        TempLanguageIndex = GameMain.saveData.Laguage;

        _LanguagePanel.GetComponent<TweenScale>().ResetToBeginning();
        _LanguagePanel.GetComponent<TweenScale>().PlayForward();

        _LanguagePanel.Find("Title").GetComponent<UILabel>().text = DataTableManager.GetTableString(50258);
        _LanguagePanel.Find("OKBtn/Label").GetComponent<UILabel>().text = DataTableManager.GetTableString(50063);

        // Children of the Languages grid are matched to language indices by their position in the
        // grid.
        Transform Grid = _LanguagePanel.Find("Languages");

        List<UISprite> Starlist = new List<UISprite>();
        // Each row's Start sprite is lit if its index is the saved language and darkened
        // otherwise, so exactly one star is lit when the saved index is within the grid.
        for (int i = 0; i < Grid.childCount; i++)
        {
            Starlist.Add(Grid.GetChild(i).Find("Start").GetComponent<UISprite>());
            if (i == GameMain.saveData.Laguage)
            {
                Grid.GetChild(i).Find("Start").GetComponent<UISprite>().spriteName = "Ability_star";
            }
            else
            {
                Grid.GetChild(i).Find("Start").GetComponent<UISprite>().spriteName = "Ability_star_black";
            }
        }
    }

    /// <summary>
    /// Reopens the main UI before hiding the language panel. LanguageChangeConfirm relies on this
    /// to return to the main screen.
    /// </summary>
    public void CloseLanguagePanel()
    {
        UI002_Main.Inst.Open();
        _LanguagePanel.gameObject.SetActive(false);
    }

    /// <summary>
    /// Index comes as a string from the button event. Convert.ToInt32 throws FormatException on
    /// non-numeric text and turns null into 0.
    /// </summary>
    public void LanguageChangeClick(string Index)
    {
        // 點擊按鈕的聲音
        SoundManager.Inst.PlayAudio("Sound/Audio/Click04");

        Transform Grid = _LanguagePanel.Find("Languages");

        List<UISprite> Starlist = new List<UISprite>();
        for (int i = 0; i < Grid.childCount; i++)
        {
            Starlist.Add(Grid.GetChild(i).Find("Start").GetComponent<UISprite>());

            // Only the clicked row's star is lit. The choice is held in TempLanguageIndex and is
            // not applied until confirmed.
            if (i == Convert.ToInt32(Index))
            {
                Grid.GetChild(i).Find("Start").GetComponent<UISprite>().spriteName = "Ability_star";
            }
            else
            {
                Grid.GetChild(i).Find("Start").GetComponent<UISprite>().spriteName = "Ability_star_black";
            }
        }

        TempLanguageIndex = Convert.ToInt32(Index);
    }

    /// <summary>
    /// The panel is hidden in both branches.
    /// </summary>
    public void LanguageCheckClick()
    {
        _LanguagePanel.gameObject.SetActive(false);
        // If the pending index equals the saved one, the method returns without calling
        // CloseLanguagePanel, so the main UI is not reopened from here.
        if (GameMain.saveData.Laguage == (byte)TempLanguageIndex)
        {
            return;
        }

        // The confirmation uses a null No callback, so cancelling just closes the question dialog
        // and the language is left unchanged.
        Inst.ShowQuesConfirmDialog(DataTableManager.GetTableString(50260), LanguageChangeConfirm, null);

    }

    // 再度確認之後進行表演
    public void LanguageChangeConfirm()
    {
        // 點擊按鈕的聲音
        SoundManager.Inst.PlayAudio("Sound/Audio/Click04");

        // The cast to byte matches the save field's type. The value is applied through GameSetting
        // but not saved to disk here.
        GameMain.saveData.Laguage = (byte)TempLanguageIndex;
        GameSetting.SetLanguageSetting(GameMain.saveData.Laguage);

        // Going through CloseLanguagePanel reopens the main UI after the change.
        CloseLanguagePanel();
    }

    #endregion

    #region 結算物品顯示

    /// <summary>
    /// 水果機的結算
    /// </summary>
    public void OpenRewardPanel(int buffIconID, string BuffTitle, string BuffContent, EventDelegate.Callback viewCB)
    {
        // 點擊按鈕的聲音
        SoundManager.Inst.PlayAudio("Sound/Audio/Click01");

        // The panel is activated before its scale tween restarts, so the pop-in animation is
        // visible.
        _RewardFlyPanel.gameObject.SetActive(true);

        _RewardFlyPanel.GetComponent<TweenScale>().ResetToBeginning();
        _RewardFlyPanel.GetComponent<TweenScale>().PlayForward();

        _RewardFlyPanel.Find("Title").GetComponent<UILabel>().text = DataTableManager.GetTableString(50213);
        _RewardFlyPanel.Find("RwdTitle").GetComponent<UILabel>().text = BuffTitle;
        _RewardFlyPanel.Find("RwdContent").GetComponent<UILabel>().text = BuffContent;
        // The icon sprite name is built from the ID. For example, buffIconID 3 looks up "BONUS_3"
        // in the panel's atlas.
        _RewardFlyPanel.Find("ItemInst/Pic").GetComponent<UISprite>().spriteName = ("BONUS_" + buffIconID);


        // The Yes list is cleared first, so callbacks left from a previous reward do not fire. The
        // caller's callback is then queued ahead of CloseRewardPanel, and both are one-shot.
        _RewardFlyPanel.Find("Yes").GetComponent<UIButton>().onClick.Clear();
        EventDelegate.Add(_RewardFlyPanel.Find("Yes").GetComponent<UIButton>().onClick, viewCB, true);
        EventDelegate.Add(_RewardFlyPanel.Find("Yes").GetComponent<UIButton>().onClick, CloseRewardPanel, true);
    }

    /// <summary>
    /// Hides the panel through a coroutine started on this component. If this GameObject is
    /// deactivated during the wait, Unity stops the coroutine.
    /// </summary>
    public void CloseRewardPanel()
    {
        StartCoroutine(CloseRewardPanelWait());
    }

    /// <summary>
    /// The 0.1 second wait leaves the panel visible briefly after the Yes click before deactivating
    /// it.
    /// </summary>
    IEnumerator CloseRewardPanelWait()
    {
        yield return new WaitForSeconds(0.1f);

        _RewardFlyPanel.gameObject.SetActive(false);
    }

    #endregion

    #region 提示文字

    /// <summary>
    /// 顯示一般用提示
    /// </summary>
    /// <param name="msg"></param>
    public void ShowCommonHint(string msg)
    {
        // Reactivates the shared hint and restarts both its fade and its scale, so a second
        // message shown quickly replaces the first.
        _CommonHint.gameObject.SetActive(true);

        _CommonHint.GetComponent<TweenAlpha>().ResetToBeginning();
        _CommonHint.GetComponent<TweenAlpha>().PlayForward();

        _CommonHint.GetComponent<TweenScale>().ResetToBeginning();
        _CommonHint.GetComponent<TweenScale>().PlayForward();

        // Resets the DestroySelf timer on the hint, so the timer counts again from this call.
        _CommonHint.GetComponent<DestroySelf>().ResetTime();

        // The text is set after the tweens restart. The hint shows only the latest message.
        _CommonHint.Find("Text").GetComponent<UILabel>().text = msg;
    }
    #endregion


    #region 問句視窗 - 是 / 否

    /// <summary>
    /// 只用來顯示要送出的確定視窗
    /// </summary>
    /// <param name="msg">要送出的訊息</param>
    public void ShowConfirmDialog(string msg, EventDelegate.Callback yes = null)
    {
        // 點擊按鈕的聲音
        SoundManager.Inst.PlayAudio("Sound/Audio/Click01");

        // Activated first so the scale tween plays from its start on a visible object.
        _ConfirmDialog.gameObject.SetActive(true);

        _ConfirmDialog.GetComponent<TweenScale>().ResetToBeginning();
        _ConfirmDialog.GetComponent<TweenScale>().PlayForward();

        _ConfirmDialog.Find("Text").GetComponent<UILabel>().text = msg;
        _ConfirmDialog.Find("Yes/Label").GetComponent<UILabel>().text = DataTableManager.GetTableString(50064);

        // Clearing before adding means only this call's yes and the close handler are attached.
        // Both are one-shot, so they are removed after the first click.
        _ConfirmDialog.Find("Yes").GetComponent<UIButton>().onClick.Clear();
        EventDelegate.Add(_ConfirmDialog.Find("Yes").GetComponent<UIButton>().onClick, yes, true);
        EventDelegate.Add(_ConfirmDialog.Find("Yes").GetComponent<UIButton>().onClick, CloseConfirmDialog, true);
    }

    /// <summary>
    /// Plays the close sound now and hides the dialog 0.05 seconds later through CorutineInstance.
    /// </summary>
    public void CloseConfirmDialog()
    {
        // 點擊按鈕的聲音
        SoundManager.Inst.PlayAudio("Sound/Audio/Click04");

        // The first argument is passed as null and the delay as 0.05 seconds. Close runs when the
        // wait ends.
        CorutineInstance.Inst.TimeWaitEventStart(null, 0.05f, Close);
    }

    /// <summary>
    /// Hides only the single-button confirm dialog. The two-button dialogs have their own close
    /// methods.
    /// </summary>
    void Close()
    {
        _ConfirmDialog.gameObject.SetActive(false);
    }

    /// <summary>
    /// 只用來顯示要送出的確定視窗
    /// </summary>
    /// <param name="msg">要送出的訊息</param>
    public void ShowQuesConfirmDialog(string msg, EventDelegate.Callback yes, EventDelegate.Callback no = null)
    {
        // 點擊按鈕的聲音
        SoundManager.Inst.PlayAudio("Sound/Audio/Click01");

        // The two-button question dialog. Both buttons always get CloseQuesConfirmDialog, so
        // either choice closes it.
        _QuesConfirmDialog.gameObject.SetActive(true);

        _QuesConfirmDialog.GetComponent<TweenScale>().ResetToBeginning();
        _QuesConfirmDialog.GetComponent<TweenScale>().PlayForward();

        _QuesConfirmDialog.Find("Text").GetComponent<UILabel>().text = msg;
        _QuesConfirmDialog.Find("Yes/Label").GetComponent<UILabel>().text = DataTableManager.GetTableString(50064);
        _QuesConfirmDialog.Find("No/Label").GetComponent<UILabel>().text = DataTableManager.GetTableString(50062);

        // Both handler lists are cleared before rebinding, so earlier questions' callbacks cannot
        // fire on this one.
        _QuesConfirmDialog.Find("Yes").GetComponent<UIButton>().onClick.Clear();
        _QuesConfirmDialog.Find("No").GetComponent<UIButton>().onClick.Clear();

        // A null yes or no is skipped, and that button only closes the dialog. LanguageCheckClick
        // passes a null No in this way.
        if (yes != null)
        {
            EventDelegate.Add(_QuesConfirmDialog.Find("Yes").GetComponent<UIButton>().onClick, yes, true);
        }
        // The close handler is added after the caller's callback, so the callback runs while the
        // dialog is still active.
        EventDelegate.Add(_QuesConfirmDialog.Find("Yes").GetComponent<UIButton>().onClick, CloseQuesConfirmDialog, true);

        if (no != null)
        {
            EventDelegate.Add(_QuesConfirmDialog.Find("No").GetComponent<UIButton>().onClick, no, true);
        }
        EventDelegate.Add(_QuesConfirmDialog.Find("No").GetComponent<UIButton>().onClick, CloseQuesConfirmDialog, true);
    }

    public void CloseQuesConfirmDialog()
    {
        // 點擊按鈕的聲音
        SoundManager.Inst.PlayAudio("Sound/Audio/Click04");

        _QuesConfirmDialog.gameObject.SetActive(false);
    }

    /// <summary>
    /// 只用來顯示要送出的確定視窗
    /// </summary>
    /// <param name="msg">要送出的訊息</param>
    public void ShowQuesConfirmTitleDialog(
        string msg, string TitleText,
        EventDelegate.Callback yes, EventDelegate.Callback no,
        string YesText = "", string NoText = "")
    {
        // Unlike the other dialogs, this one plays no sound when opened.
        _QuesConfirmTitleDialog.gameObject.SetActive(true);

        _QuesConfirmTitleDialog.GetComponent<TweenScale>().ResetToBeginning();
        _QuesConfirmTitleDialog.GetComponent<TweenScale>().PlayForward();

        _QuesConfirmTitleDialog.Find("Text").GetComponent<UILabel>().text = msg;
        _QuesConfirmTitleDialog.Find("Title").GetComponent<UILabel>().text = TitleText;

        // An empty YesText or NoText falls back to the table's default button labels. Any other
        // string is shown as given.
        if (YesText == string.Empty)
        {
            _QuesConfirmTitleDialog.Find("Yes/Label").GetComponent<UILabel>().text = DataTableManager.GetTableString(50064);
        }
        else
        {
            _QuesConfirmTitleDialog.Find("Yes/Label").GetComponent<UILabel>().text = YesText;
        }

        if (NoText == string.Empty)
        {
            _QuesConfirmTitleDialog.Find("No/Label").GetComponent<UILabel>().text = DataTableManager.GetTableString(50062);
        }
        else
        {
            _QuesConfirmTitleDialog.Find("No/Label").GetComponent<UILabel>().text = NoText;
        }

        // Both lists are cleared before rebinding, so only this call's yes and no are attached.
        _QuesConfirmTitleDialog.Find("Yes").GetComponent<UIButton>().onClick.Clear();
        _QuesConfirmTitleDialog.Find("No").GetComponent<UIButton>().onClick.Clear();

        // The caller's yes and no are added to the buttons directly, each followed by
        // CloseQuesConfirmTitleDialog.
        EventDelegate.Add(_QuesConfirmTitleDialog.Find("Yes").GetComponent<UIButton>().onClick, yes, true);
        EventDelegate.Add(_QuesConfirmTitleDialog.Find("Yes").GetComponent<UIButton>().onClick, CloseQuesConfirmTitleDialog, true);

        EventDelegate.Add(_QuesConfirmTitleDialog.Find("No").GetComponent<UIButton>().onClick, no, true);
        EventDelegate.Add(_QuesConfirmTitleDialog.Find("No").GetComponent<UIButton>().onClick, CloseQuesConfirmTitleDialog, true);

    }

    public void CloseQuesConfirmTitleDialog()
    {
        // 點擊按鈕的聲音
        SoundManager.Inst.PlayAudio("Sound/Audio/Click04");

        _QuesConfirmTitleDialog.gameObject.SetActive(false);
    }

    #endregion

    #region 玩家選擇視窗

    /// <summary>
    /// 開啟玩家選擇視窗
    /// </summary>
    public void ShowPlayerPanel(Dictionary<ushort, PlayerBaseUnit> pack, OnPlayerClick clickCallback = null)
    {
        // Stores the callback for the duration of this selection. ClosePlayerPanel resets it to
        // null.
        onPlayerClick = clickCallback;

        PlayerPanel.gameObject.SetActive(true);

        // 目前有的
        Transform Grid = PlayerPanel.Find("Main/Scroll View/Grid");
        UIScrollView Scroll = PlayerPanel.Find("Main/Scroll View").GetComponent<UIScrollView>();

        // The first grid child is the template copied for any extra rows. The grid must have at
        // least one child, or GetChild(0) throws.
        GameObject Itempfb = Grid.GetChild(0).gameObject;

        // Row count before any clones are added this call.
        int count = Grid.transform.childCount;

        // Starting at PlayerInst.Count adds only children not already cached, so rows cloned by
        // earlier calls are not listed twice.
        for (int i = PlayerInst.Count; i < count; i++)
        {
            PlayerInst.Add(Grid.GetChild(i));
        }

        // Clones the template once for each entry beyond the existing rows. For example, 3 rows
        // and 5 players add 2 clones, and PlayerInst grows to 5.
        if (pack.Count > count)
        {
            for (int i = 0; i < pack.Count - count; i++)
            {
                GameObject go = NGUITools.AddChild(Grid.gameObject, Itempfb);
                PlayerInst.Add(go.transform);
            }
        }

        // Repositions after adding clones so new rows are laid out, and resets the scroll view to
        // its start.
        Grid.GetComponent<UIGrid>().Reposition();
        Scroll.ResetPosition();

        // Rows are filled in the dictionary's enumeration order. Each row is named with the unit
        // ID and shows "Lv." plus its level. Rows beyond pack.Count keep whatever a previous call
        // wrote into them.
        int index = 0;
        foreach (PlayerBaseUnit _pair in pack.Values)
        {
            PlayerInst[index].name = _pair.ID.ToString();
            PlayerInst[index].transform.Find("Lv").GetComponent<UILabel>().text = "Lv." + _pair.Ability.Lv;

            index++;
        }
    }


    // 當玩家選到的時候
    public void PlayerClick()
    {
        // Converts the mouse position through the UI camera that raised the current event, so rows
        // can be compared with it in world space.
        Vector3 tempVec3 = UICamera.currentCamera.ScreenToWorldPoint(Input.mousePosition);

        // The first row within 0.2 world units of the click gets the selection frame. A click near
        // no row changes nothing.
        for (int i = 0; i < PlayerInst.Count; i++)
        {
            float distance = (PlayerInst[i].transform.position - tempVec3).magnitude;

            if (distance < 0.2f)
            {
                SetChooseLight(PlayerInst[i].transform);
                break;
            }
        }
    }

    /// <summary>
    /// Moves the frame onto the given row, centred at zero local position.
    /// </summary>
    public void SetChooseLight(Transform parent)
    {
        // The frame is deactivated before re-parenting and reactivated afterwards.
        _ChooseLight.gameObject.SetActive(false);
        _ChooseLight.parent = parent;
        _ChooseLight.localPosition = Vector3.zero;
        _ChooseLight.gameObject.SetActive(true);
    }

    /// <summary>
    /// Hides the panel and drops the stored callback.
    /// </summary>
    public void ClosePlayerPanel()
    {
        PlayerPanel.gameObject.SetActive(false);
        onPlayerClick = null;
    }

    #endregion

    #region 關閉怪物道具能力選擇轉盤

    /// <summary>
    /// These close methods only deactivate their panels. They reset no state in the panels'
    /// managers.
    /// </summary>
    public void CloseMonPanel()
    {
        _MonPanel.SetActive(false);
    }

    public void CloseItemPanel()
    {
        _ItemPanel.SetActive(false);
    }

    public void CloseItemWishPoolPanel()
    {
        _ItemWishPoolPanel.SetActive(false);
    }

    public void CloseNSkillWishPoolPanel()
    {
        _NSkillWishPoolPanel.SetActive(false);
    }

    public void CloseAbilitySelectPanel()
    {
        _AbilityPanel.SetActive(false);
    }
    #endregion

    #region 傳喚各個視窗

    /// <summary>
    /// 取得「已經開啟的對話框」的 GameObject
    /// </summary>
    /// <returns></returns>
    public GameObject GetMissionDialogueObj()
    {
        // These getters return the panel GameObjects without changing their state.
        return _MissionStart.gameObject;
    }

    public GameObject GetMapStore()
    {
        return _MapStore.gameObject;
    }

    public GameObject GetGetPanel()
    {
        return _GetPanel.gameObject;
    }

    public GameObject GetConfirmDialog()
    {
        return _ConfirmDialog.gameObject;
    }

    public GameObject GetRewardPanel()
    {
        return _RewardFlyPanel.gameObject;
    }

    public GameObject GetServerLoadingPanel()
    {
        return _ServerLoadingAnmPanel.gameObject;
    }

    #endregion

    /// <summary>
    /// 打黏液後的掉落物
    /// </summary>
    /// <param name="items">物品列表</param>
    /// <param name="yes">確定關閉後的事件</param>
    public void OpneSlimeGetItems(List<ItemData> items, EventDelegate.Callback yes)
    {
        // 點擊按鈕的聲音
        SoundManager.Inst.PlayAudio("Sound/Audio/Click01");


        // The scale tween is restarted every time the panel opens.
        _GetSlimeAtkItem.SetActive(true);
        TweenScale TS = _GetSlimeAtkItem.GetComponent<TweenScale>();
        TS.ResetToBeginning();
        TS.PlayForward();
        TS.enabled = true;

        // Counts drops by item ID. For example, the list [A, A, B] becomes {A: 2, B: 1} and fills
        // two slots.
        Dictionary<uint, int> ItemDict = new Dictionary<uint, int>();

        for (int i = 0; i < items.Count; i++)
        {
            if (ItemDict.ContainsKey(items[i].ID))
            {
                ItemDict[items[i].ID] = ItemDict[items[i].ID] + 1;
            }
            else
            {
                ItemDict.Add(items[i].ID, 1);
            }
        }

        // All slots are first reset to the item atlas with empty icon and amount, so slots left
        // over from an earlier, larger drop show nothing.
        List<GameObject> tempList = new List<GameObject>();

        Transform itemPanel = _GetSlimeAtkItem.transform.Find("Items");
        for (int i = 0; i < itemPanel.childCount; i++)
        {
            Transform itemObj = itemPanel.GetChild(i);
            itemObj.transform.Find("Pic").GetComponent<UISprite>().atlas = GameMain.Inst.UIAtlas_ItemIcon;
            itemObj.transform.Find("Pic").GetComponent<UISprite>().spriteName = string.Empty;
            itemObj.transform.Find("Amount").GetComponent<UILabel>().text = string.Empty;

            tempList.Add(itemObj.gameObject);
        }

        // Slots are filled in dictionary order, one per distinct ID. The number of distinct IDs
        // must not exceed the number of slot children, or tempList[j] throws.
        int j = 0;
        foreach (KeyValuePair<uint, int> pair in ItemDict)
        {
            ItemData _item = DataTableManager.GetItemData(pair.Key);

            tempList[j].transform.Find("Pic").GetComponent<UISprite>().spriteName = _item.Art2D;
            tempList[j].transform.Find("Amount").GetComponent<UILabel>().text = pair.Value.ToString();

            j++;
        }

        _GetSlimeAtkItem.transform.Find("Yes/Label").GetComponent<UILabel>().text = DataTableManager.GetTableString(50417);
        // Both handlers are one-shot. The caller's yes runs first, then OpneSlimeGetItemsYes plays
        // the sound and hides the panel.
        EventDelegate.Add(_GetSlimeAtkItem.transform.Find("Yes").GetComponent<UIButton>().onClick, yes, true);
        EventDelegate.Add(_GetSlimeAtkItem.transform.Find("Yes").GetComponent<UIButton>().onClick, OpneSlimeGetItemsYes, true);
    }

    /// <summary>
    /// 打黏液後的掉落物 - yes
    /// </summary>
    public void OpneSlimeGetItemsYes()
    {
        // 點擊按鈕的聲音
        SoundManager.Inst.PlayAudio("Sound/Audio/Click04");


        // Hides the drop panel after the caller's callback has run.
        _GetSlimeAtkItem.SetActive(false);
    }

    #region 任務視窗
    /// <summary>
    /// The two speech panels are fetched in OpenMissionStart. DialogueClick depends on them, so it
    /// must not run before a mission dialog has been opened.
    /// </summary>
    GameObject LeftDialogue;
    GameObject RightDialogue;

    /// <summary>
    /// Index of the dialogue line on screen. It is -1 before the first DialogueClick and keeps
    /// rising on clicks past the last line.
    /// </summary>
    int dialogueIndex;

    /// <summary>
    /// Mission last passed to OpenMissionStart. The target-tip methods read it after the dialog is
    /// open.
    /// </summary>
    MissionData MissionData;
    /// <summary>
    /// Lines for the current conversation, taken from either the start or the end dialogue ID.
    /// </summary>
    List<DialogueData> dialogueList = new List<DialogueData>();

    /// <summary>
    /// Tip opened by OpneMissionTargetItemTip, kept so CloseMissionTargetItemTip can hide it.
    /// </summary>
    public GameObject CurrentTip;           // 目前開啟的提示

    // 在背景顯示對話者的模型 - 左邊的怪物對話模型
    GameObject DialogueMonster;
    /// <summary>
    /// Fixed world positions and rotations for the speaking 3D model, one pair for left-side lines
    /// and one for right-side lines.
    /// </summary>
    Vector3 LeftDiaMonsterVec = new Vector3(-33.24f, -11.4f, -26.72f);
    Vector3 LeftDiaMonsterAngle = new Vector3(-20, -50, 0);
    Vector3 RightDiaMonsterVec = new Vector3(-38.26f, -9.56f, -26.57f);
    Vector3 RightDiaMonsterAngle = new Vector3(0, 30, 0);

    /// <summary>
    /// 開啟任務對談視窗
    /// </summary>
    /// <param name="mData"></param>
    public void OpenMissionStart(MissionData mData, EventDelegate.Callback yes = null, EventDelegate.Callback no = null, bool IsComplete = false)
    {
        // The new list is replaced at once by the table lookup. DialogueClick checks for a null
        // result.
        dialogueList = new List<DialogueData>();

        this.MissionData = mData;
        string btnString = string.Empty;

        // 開始對話 / 完成任務對話
        if (IsComplete)
        {
            // A completed mission uses the end dialogue and its own button text. Otherwise the
            // start dialogue and the default button text are used.
            dialogueList = DataTableManager.GetDialogue(mData.EndDialogueID);

            btnString = DataTableManager.GetTableString(50069);
        }
        else
        {
            dialogueList = DataTableManager.GetDialogue(mData.StartDialogueID);

            btnString = DataTableManager.GetTableString(50064);
        }

        // Atlases are set before any sprite names, because the head icons and item icons come from
        // different atlases.
        _MissionStart.Find("MonsterTargetTip/Pic").GetComponent<UISprite>().atlas = GameMain.Inst.UIAtlas_HeadIcon;
        _MissionStart.Find("ItemTargetTip/Pic").GetComponent<UISprite>().atlas = GameMain.Inst.UIAtlas_ItemIcon;

        UILabel TitLabel = _MissionStart.Find("TitleLabel").GetComponent<UILabel>();
        UILabel ContLabel = _MissionStart.Find("ContentLabel").GetComponent<UILabel>();
        UILabel TxtLabel = _MissionStart.Find("TargetTextLabel").GetComponent<UILabel>();
        UILabel TarLabel = _MissionStart.Find("TargetLabel").GetComponent<UILabel>();
        UILabel ExpLabel = _MissionStart.Find("ExpLabel").GetComponent<UILabel>();
        UILabel RetLabel = _MissionStart.Find("RewardText").GetComponent<UILabel>();
        UILabel CobLabel = _MissionStart.Find("CoinLabel").GetComponent<UILabel>();
        UILabel GodLabel = _MissionStart.Find("GoldLabel").GetComponent<UILabel>();
        GameObject ItemT = _MissionStart.Find("ItemTargetTip").gameObject;
        GameObject MonsT = _MissionStart.Find("MonsterTargetTip").gameObject;

        // Both target tips are hidden here. Only the matching mission-type branch further down
        // turns one back on.
        ItemT.SetActive(false);
        MonsT.SetActive(false);

        RetLabel.text = DataTableManager.GetTableString(50068);
        TxtLabel.text = DataTableManager.GetTableString(50072);
        TitLabel.text = DataTableManager.GetTableString(mData.Name);
        ContLabel.text = DataTableManager.GetTableString(mData.Discript);
        ExpLabel.text = mData.Exp.ToString();
        CobLabel.text = mData.Coin.ToString();
        GodLabel.text = mData.Gold.ToString();

        LeftDialogue = _MissionStart.Find("DialogueLeft").gameObject;
        RightDialogue = _MissionStart.Find("DialogueRight").gameObject;

        List<UISprite> RewardItemPic = new List<UISprite>();
        List<UILabel> RewardItemAmount = new List<UILabel>();
        List<Transform> RewardItemInst = new List<Transform>();

        // Every reward slot is hidden and its icon and amount components are collected. Each
        // parsed reward below re-enables one slot, in order.
        Transform RewardObjs = _MissionStart.Find("RewardObjs").transform;
        for (int i = 0; i < RewardObjs.childCount; i++)
        {
            UISprite ItemPicSpr = RewardObjs.GetChild(i).Find("Pic").GetComponent<UISprite>();
            ItemPicSpr.atlas = GameMain.Inst.UIAtlas_ItemIcon;
            RewardItemPic.Add(ItemPicSpr);
            RewardItemAmount.Add(RewardObjs.GetChild(i).Find("Amount").GetComponent<UILabel>());
            RewardItemInst.Add(RewardObjs.GetChild(i));
            RewardObjs.GetChild(i).gameObject.SetActive(false);
        }

        // Items is a comma-separated list of ID and amount pairs. For example, "10,3,11,1" shows
        // item 10 ×3 in slot 0 and item 11 ×1 in slot 1. An empty ID entry is skipped without
        // using a slot.
        if (mData.Items != null)
        {
            string[] Items = mData.Items.Split(',');

            int RewardItemCnt = 0;
            for (int a = 0; a < Items.Length; a = a + 2)
            {
                if (Items[a] != string.Empty)
                {
                    uint itemID = Convert.ToUInt32(Items[a]);
                    int amount = Convert.ToInt32(Items[a + 1]);

                    RewardItemInst[RewardItemCnt].gameObject.SetActive(true);
                    ItemData itemData = DataTableManager.GetItemData(itemID);
                    // If the item lookup fails, the slot still shows its amount but keeps whatever
                    // icon it had.
                    if (itemData != null)
                    {
                        RewardItemPic[RewardItemCnt].spriteName = itemData.Art2D;
                    }
                    RewardItemAmount[RewardItemCnt].text = amount.ToString();
                    RewardItemCnt++;
                }
            }
        }

        // Builds the target sentence by mission type. Types 1 to 4 replace the "{#a}" placeholder
        // in the template with the looked-up name. Any other type leaves the label as it was.
        if (mData.Type == 0)
        {
            TarLabel.text = DataTableManager.GetTableString(19000);
        }
        else if (mData.Type == 1)
        {
            MonsterData _monData = DataTableManager.GetMonsterData(mData.Request);
            string txt = DataTableManager.GetTableString(19001).Replace("{#a}", DataTableManager.GetTableString(_monData.NameID));
            TarLabel.text = txt;
        }
        else if (mData.Type == 2)
        {
            ItemData _itemData = DataTableManager.GetItemData(mData.Request);
            string txt = DataTableManager.GetTableString(19002).Replace("{#a}", DataTableManager.GetTableString(_itemData.NameID));
            TarLabel.text = txt;
        }
        else if (mData.Type == 3)
        {
            StageData _sData = DataTableManager.GetStageData(mData.Request);
            string areaName = DataTableManager.GetTableString(_sData.AreaNameID);
            string txt = DataTableManager.GetTableString(19003).Replace("{#a}", areaName);
            TarLabel.text = txt;
        }
        else if (mData.Type == 4)
        {
            MonsterData _mosterData = DataTableManager.GetMonsterData(mData.Request);
            string txt = DataTableManager.GetTableString(19004).Replace("{#a}", DataTableManager.GetTableString(_mosterData.NameID));
            TarLabel.text = txt;
        }

        // Progress counters are shown only for types 1, 2 and 4.
        if (mData.Type == 0)
        {
        }
        else if (mData.Type == 1)      // 打贏怪物
        {
            MonsT.SetActive(true);
            UILabel MonsLabel = MonsT.transform.Find("TargetCount").GetComponent<UILabel>();

            // MissionActionRecord and MissionCourseRecord are parallel lists: index k holds a
            // mission ID in the first and that mission's progress in the second. Each non-matching
            // entry writes "0/Param" and the match writes "count/Param". For example, records [7,
            // 12], progress [2, 5] and Param 10 show "5/10" for mission 12. With an empty record
            // list, the label keeps its previous text.
            for (int k = 0; k < GameMain.saveData.MissionActionRecord.Count; k++)
            {
                if (GameMain.saveData.MissionActionRecord[k] == mData.ID)
                {
                    ushort count = GameMain.saveData.MissionCourseRecord[k];
                    string txt;
                    txt = count.ToString() + "/" + mData.Param;
                    MonsLabel.text = txt;
                    break;
                }
                else
                {
                    string txt;
                    txt = "0" + "/" + mData.Param;
                    MonsLabel.text = txt;
                }
            }

            // The monster tip icon comes from the requested monster's art icon.
            MonsterData _monData = DataTableManager.GetMonsterData(mData.Request);
            MonsT.transform.Find("Pic").GetComponent<UISprite>().spriteName = _monData.GetArtIcon();

        }
        else if (mData.Type == 2)      // 收集道具
        {
            ItemT.SetActive(true);
            UILabel ItemLabel = ItemT.transform.Find("TargetCount").GetComponent<UILabel>();

            for (int k = 0; k < GameMain.saveData.MissionActionRecord.Count; k++)
            {
                if (GameMain.saveData.MissionActionRecord[k] == mData.ID)
                {
                    ushort count = GameMain.saveData.MissionCourseRecord[k];
                    string txt;

                    txt = count.ToString() + "/" + mData.Param;
                    ItemLabel.text = txt;
                    break;
                }
                else
                {
                    string txt;
                    txt = "0" + "/" + mData.Param;
                    ItemLabel.text = txt;
                }
            }

            ItemData _itemData = DataTableManager.GetItemData(mData.Request);
            ItemT.transform.Find("Pic").GetComponent<UISprite>().spriteName = _itemData.Art2D;
        }
        else if (mData.Type == 3)      // 到達地區
        {
        }
        else if (mData.Type == 4)      // 特變戰勝利
        {
            // A type 4 mission reuses the monster target tip and the same progress lookup as type
            // 1.
            MonsT.SetActive(true);
            UILabel MonsLabel = MonsT.transform.Find("TargetCount").GetComponent<UILabel>();

            for (int k = 0; k < GameMain.saveData.MissionActionRecord.Count; k++)
            {
                if (GameMain.saveData.MissionActionRecord[k] == mData.ID)
                {
                    string txt = GameMain.saveData.MissionCourseRecord[k] + "/" + mData.Param;
                    MonsLabel.text = txt;

                    break;
                }
                else
                {
                    string txt;
                    txt = "0" + "/" + mData.Param;
                    MonsLabel.text = txt;
                }
            }

            MonsterData _monData = DataTableManager.GetMonsterData(mData.Request);
            MonsT.transform.Find("Pic").GetComponent<UISprite>().spriteName = _monData.GetArtIcon();
        }

        dialogueIndex = -1;

        // The click hints are re-enabled because an earlier conversation hid them when it reached
        // its last line.
        LeftDialogue.transform.Find("ClickTip").gameObject.SetActive(true);
        RightDialogue.transform.Find("ClickTip").gameObject.SetActive(true);
        // Shows the first line and spawns its speaker model.
        DialogueClick();

        // 確認按鈕
        if (no == null)
        {
            // 只有「開始任務」
            _MissionStart.Find("OneCheck").gameObject.SetActive(true);
            // With no No callback, only the single Yes layout is shown. Its text depends on
            // IsComplete.
            _MissionStart.Find("TwoCheck").gameObject.SetActive(false);

            // 判斷是開始任務還是結束任務
            UILabel yesLabel = _MissionStart.Find("OneCheck/Yes/Label").GetComponent<UILabel>();
            yesLabel.text = btnString;

            // The caller's yes runs first, then CloseMissionConfirmDialog. Both are one-shot.
            EventDelegate.Add(_MissionStart.Find("OneCheck/Yes").GetComponent<UIButton>().onClick, yes, true);
            EventDelegate.Add(_MissionStart.Find("OneCheck/Yes").GetComponent<UIButton>().onClick, CloseMissionConfirmDialog, true);
        }
        else
        {
            // 三個按鈕
            _MissionStart.Find("OneCheck").gameObject.SetActive(false);
            // With both callbacks given, the two-button layout uses the default Yes and No labels.
            _MissionStart.Find("TwoCheck").gameObject.SetActive(true);

            _MissionStart.Find("TwoCheck/Yes/Label").GetComponent<UILabel>().text = DataTableManager.GetTableString(50064);
            _MissionStart.Find("TwoCheck/No/Label").GetComponent<UILabel>().text = DataTableManager.GetTableString(50062);

            // Each button runs its callback first, then CloseMissionConfirmDialog.
            EventDelegate.Add(_MissionStart.Find("TwoCheck/Yes").GetComponent<UIButton>().onClick, yes, true);
            EventDelegate.Add(_MissionStart.Find("TwoCheck/Yes").GetComponent<UIButton>().onClick, CloseMissionConfirmDialog, true);

            EventDelegate.Add(_MissionStart.Find("TwoCheck/No").GetComponent<UIButton>().onClick, no, true);
            EventDelegate.Add(_MissionStart.Find("TwoCheck/No").GetComponent<UIButton>().onClick, CloseMissionConfirmDialog, true);
        }

        // The dialog is activated only after all its contents are filled, and then the 3D camera
        // is switched.
        _MissionStart.gameObject.SetActive(true);

        // 設定為對話鏡頭
        GameMain.Inst.toolToggle3DCamera(4);
    }

    /// <summary>
    /// 關閉任務開始視窗
    /// </summary>
    public void CloseMissionConfirmDialog()
    {
        // The speaker model is destroyed immediately. The dialog itself is hidden 0.1 seconds
        // later by the coroutine.
        Destroy(DialogueMonster);
        StartCoroutine(CloseMissionConfirmDialogWait());
    }

    /// <summary>
    /// Unity stops this coroutine if this GameObject is deactivated before the wait ends.
    /// </summary>
    IEnumerator CloseMissionConfirmDialogWait()
    {
        yield return new WaitForSeconds(0.1f);

        _MissionStart.gameObject.SetActive(false);
    }

    /// <summary>
    /// 開啟任務目標視窗
    /// </summary>
    public void OpenMissionTargetTip()
    {
        // Does nothing before any mission has been opened. Types other than 1, 2 and 4 show no
        // tip.
        if (this.MissionData != null)
        {
            if (this.MissionData.Type == 1)       // 打贏怪物
            {
                MonsterData _monData = DataTableManager.GetMonsterData(this.MissionData.Request);
                _MissionStart.Find("MonsterTargetTip").gameObject.SetActive(true);
                _MissionStart.Find("MonsterTargetTip/Pic").GetComponent<UISprite>().spriteName = _monData.GetArtIcon();

            }
            else if (this.MissionData.Type == 2)       // 收集道具
            {
                ItemData _itemData = DataTableManager.GetItemData(this.MissionData.Request);
                _MissionStart.Find("ItemTargetTip").gameObject.SetActive(true);
                _MissionStart.Find("ItemTargetTip/Pic").GetComponent<UISprite>().spriteName = _itemData.Art2D;
            }
            else if (this.MissionData.Type == 4)       // 特變戰勝利
            {
                MonsterData _monData = DataTableManager.GetMonsterData(this.MissionData.Request);
                _MissionStart.Find("MonsterTargetTip").gameObject.SetActive(true);
                _MissionStart.Find("MonsterTargetTip/Pic").GetComponent<UISprite>().spriteName = _monData.GetArtIcon();
            }
        }
    }

    /// <summary>
    /// Hides both tips whatever the mission type.
    /// </summary>
    public void CloseMissionTargetTip()
    {
        _MissionStart.Find("MonsterTargetTip").gameObject.SetActive(false);
        _MissionStart.Find("ItemTargetTip").gameObject.SetActive(false);
    }

    // 對談中物品的提示                  
    public void OpneMissionTargetItemTip(GameObject obj)
    {
        // Only item-collection missions (type 2) have a drop-source tip.
        if (this.MissionData != null)
        {
            if (this.MissionData.Type == 2)       // 收集道具
            {

                ItemData _itemData = DataTableManager.GetItemData(this.MissionData.Request);
                _MissionStart.Find("ItemTargetTip").gameObject.SetActive(true);
                _MissionStart.Find("ItemTargetTip/Pic").GetComponent<UISprite>().spriteName = _itemData.Art2D;

                // DropMons is a comma-separated list of monster IDs. Every entry must parse as an
                // unsigned number, or Convert.ToUInt32 throws.
                string[] DropMons = _itemData.DropMons.Split(',');

                string DropMonString = string.Empty;
                for (int k = 0; k < DropMons.Length; k++)
                {
                    MonsterData _MonData = DataTableManager.GetMonsterData(Convert.ToUInt32(DropMons[k]));
                    // IDs whose lookup returns null, or a record with ID 0, are left out of the
                    // list.
                    if (_MonData != null && _MonData.ID != 0)
                    {
                        // Names are separated by newlines, and no newline is added after the last
                        // entry's name.
                        if (k == DropMons.Length - 1)
                        {
                            DropMonString += DataTableManager.GetTableString(_MonData.NameID);
                        }
                        else
                        {
                            DropMonString += DataTableManager.GetTableString(_MonData.NameID) + "\n";
                        }
                    }
                }

                // The tip is a child of the clicked object, not of the mission dialog.
                obj.transform.Find("Tip").gameObject.SetActive(true);
                obj.transform.Find("Tip/Name").GetComponent<UILabel>().text = DropMonString;
                // Remembered so CloseMissionTargetItemTip can hide this particular tip later.
                CurrentTip = obj.transform.Find("Tip").gameObject;
            }
        }
    }

    // 對談中物品的提示   - 關閉                 
    public void CloseMissionTargetItemTip()
    {
        // Safe to call before any item tip has been opened, since a null CurrentTip is skipped.
        if (CurrentTip != null)
        {
            CurrentTip.SetActive(false);
        }
    }
    #endregion

    // 對話向前進
    public void DialogueClick()
    {
        // The index advances even when the list is null or already finished.
        dialogueIndex++;

        if (dialogueList != null)
        {
            // Clicks past the last line return here, leaving the last line and its model on
            // screen.
            if (dialogueList.Count <= dialogueIndex)
            {
                return;
            }
            else if (dialogueList.Count == dialogueIndex + 1)
            {
                // On the last line the click hints are hidden to show there is nothing further.
                LeftDialogue.transform.Find("ClickTip").gameObject.SetActive(false);
                RightDialogue.transform.Find("ClickTip").gameObject.SetActive(false);
            }

            // The previous speaker model is removed before the next one is spawned, so at most one
            // model is kept in DialogueMonster.
            if (DialogueMonster != null)
            {
                Destroy(DialogueMonster);
            }

            // Position 0 puts the line in the left panel and the model at the left pose. Any other
            // value uses the right side.
            if (dialogueList[dialogueIndex].Position == 0)
            {
                // The speaker is looked up by NPCID in the monster table and its model comes from
                // "Models/Monster".
                MonsterData _monData = DataTableManager.GetMonsterData(dialogueList[dialogueIndex].NPCID);
                DialogueMonster = GameMain.Inst.GetModel("Models/Monster", _monData.Model);
                // If the model cannot be loaded, "monster_001" is used instead.
                if (DialogueMonster == null)
                {
                    DialogueMonster = GameMain.Inst.GetModel("Models/Monster", "monster_001");
                }

                // The model is placed at fixed world coordinates, not relative to the UI.
                DialogueMonster.transform.position = LeftDiaMonsterVec;
                DialogueMonster.transform.eulerAngles = LeftDiaMonsterAngle;

                LeftDialogue.SetActive(true);
                RightDialogue.SetActive(false);
                LeftDialogue.transform.Find("Title").GetComponent<UILabel>().text = DataTableManager.GetTableString(dialogueList[dialogueIndex].Title);
                LeftDialogue.transform.Find("Content").GetComponent<UILabel>().text = DataTableManager.GetTableString(dialogueList[dialogueIndex].Contant);

                // The typewriter component is removed and a fresh one is added, so the typing
                // effect restarts on the new text.
                TypewriterEffect tew = LeftDialogue.transform.Find("Content").GetComponent<TypewriterEffect>();
                if (tew)
                {
                    Destroy(tew);
                }
                tew = LeftDialogue.transform.Find("Content").gameObject.AddComponent<TypewriterEffect>();
            }
            else
            {
                // Same steps as the left branch, using the right panel and the right pose.
                MonsterData _monData = DataTableManager.GetMonsterData(dialogueList[dialogueIndex].NPCID);
                DialogueMonster = GameMain.Inst.GetModel("Models/Monster", _monData.Model);
                if (DialogueMonster == null)
                {
                    DialogueMonster = GameMain.Inst.GetModel("Models/Monster", "monster_001");
                }

                DialogueMonster.transform.position = RightDiaMonsterVec;
                DialogueMonster.transform.eulerAngles = RightDiaMonsterAngle;

                LeftDialogue.SetActive(false);
                RightDialogue.SetActive(true);
                RightDialogue.transform.Find("Title").GetComponent<UILabel>().text = DataTableManager.GetTableString(dialogueList[dialogueIndex].Title);
                RightDialogue.transform.Find("Content").GetComponent<UILabel>().text = DataTableManager.GetTableString(dialogueList[dialogueIndex].Contant);

                TypewriterEffect tew = RightDialogue.transform.Find("Content").GetComponent<TypewriterEffect>();
                if (tew)
                {
                    Destroy(tew);
                }
                tew = RightDialogue.transform.Find("Content").gameObject.AddComponent<TypewriterEffect>();
            }
        }
    }
    #region 商店 ---
    /// <summary>
    /// Each store owns 15 consecutive slots in StoreCommodityRecord and StoreBuyRecord. Store ID n
    /// uses indices (n − 1) × 15 through (n − 1) × 15 + 14, so ID 3 uses 30 to 44.
    /// </summary>
    const int STORE_COMMODITY_COUNT = 15;
    /// <summary>
    /// Template row cloned into the grid for each offered commodity.
    /// </summary>
    GameObject StoreBoardInst;

    UIGrid StoreGrid;
    /// <summary>
    /// Clones made for the current store. CloseMapStore and ViewADsRefreshMapSotre destroy them.
    /// </summary>
    List<Transform> StoreBoardObjs;

    /// <summary>
    /// Last StoreData shown. RefreshMapStore and the ad refresh rebuild the view from it.
    /// </summary>
    public StoreData CurrentStoreData;

    /// <summary>
    /// Cached in OpenMapStore and written every FixedUpdate while the store is open.
    /// </summary>
    UILabel MapStoreMoveLabel;
    UILabel MapStoreEnergyRcTimeLabel;

    /// <summary>
    /// Title prefix for the countdown, set in OpenMapStore and used by LateUpdate.
    /// </summary>
    string _MapRefreshTimeTitle = string.Empty;

    /// <summary>
    /// 開啟商店
    /// </summary>
    public void OpenMapStore(StoreData data)
    {
        // Stored first so RefreshMapStore and the ad refresh can rebuild this same store later.
        CurrentStoreData = data;

        UILabel CoinLabel = _MapStore.transform.Find("UpPanel/CoinLabel").GetComponent<UILabel>();
        UILabel GoldLabel = _MapStore.transform.Find("UpPanel/GoldLabel").GetComponent<UILabel>();
        UILabel Title = _MapStore.transform.Find("UpPanel/TitleLabel").GetComponent<UILabel>();
        UILabel PlayerLvLabel = _MapStore.transform.Find("UpPanel/PlayerLvLabel").GetComponent<UILabel>();
        UILabel HeartLabel = _MapStore.transform.Find("UpPanel/HeartLabel").GetComponent<UILabel>();
        UILabel HeartMaxLabel = _MapStore.transform.Find("UpPanel/HeartMaxLabel").GetComponent<UILabel>();
        MapStoreMoveLabel = _MapStore.transform.Find("UpPanel/MoveLabel").GetComponent<UILabel>();
        UILabel MoveMaxLabel = _MapStore.transform.Find("UpPanel/MoveMaxLabel").GetComponent<UILabel>();
        MapStoreEnergyRcTimeLabel = _MapStore.transform.Find("UpPanel/EnergyRcTimeLabel").GetComponent<UILabel>();

        UILabel BackLabel = _MapStore.transform.Find("BackObj/BackLabel").GetComponent<UILabel>();
        UILabel RefeashLabel = _MapStore.transform.Find("RefeashObj/Label").GetComponent<UILabel>();

        // Template icon 0 takes item art and icon 1 takes skill art. StoreSlot clones inherit
        // these atlases.
        _MapStore.transform.Find("StoreBoard/CommIcons/0").GetComponent<UISprite>().atlas = GameMain.Inst.UIAtlas_ItemIcon;
        _MapStore.transform.Find("StoreBoard/CommIcons/1").GetComponent<UISprite>().atlas = GameMain.Inst.UIAtlas_AbilitySkill;

        // Cached for MapStoreBuyClick, so the store must be opened before any purchase is handled.
        MoneyTipObj = _MapStore.transform.Find("MoneyTip");

        CoinLabel.text = GameMain.saveData.Coin.ToString();
        GoldLabel.text = GameMain.saveData.Gold.ToString();
        PlayerLvLabel.text = GameMain.saveData.Level.ToString();
        HeartLabel.text = GameMain.saveData.Hp.ToString();
        // The maximum heart count shown is a fixed 10, while the move maximum comes from the save
        // data.
        HeartMaxLabel.text = "/" + 10.ToString();
        MoveMaxLabel.text = "/" + GameMain.saveData.EnergyLimitValue.ToString();

        Title.text = DataTableManager.GetTableString(50031);
        // Read by LateUpdate, so the countdown title only appears after the store has been opened
        // once.
        _MapRefreshTimeTitle = DataTableManager.GetTableString(50113);
        BackLabel.text = DataTableManager.GetTableString(50027);
        RefeashLabel.text = DataTableManager.GetTableString(50477);

        List<string> StoreComms;
        List<string> RealComms = new List<string>();
        List<bool> IsBought = new List<bool>();

        // A fresh list for this opening's clones.
        StoreBoardObjs = new List<Transform>();

        // Despite its name, this is the store's offset into the shared records, not a random seed.
        // For example, ID 2 gives offset 15.
        int RandomSeed = (data.ID - 1) * STORE_COMMODITY_COUNT;

        StoreBoardInst = _MapStore.transform.Find("StoreBoard").gameObject;

        StoreGrid = _MapStore.transform.Find("Store/Scroll View/Grid").GetComponent<UIGrid>();

        // GetCommodityStr must return at least 15 entries, since the loop below indexes entries 0
        // through 14.
        StoreComms = data.GetCommodityStr();
        for (int i = 0; i < STORE_COMMODITY_COUNT; i++)
        {
            // Commodities not offered this cycle become the placeholder "YY", so RealComms and
            // IsBought stay index-aligned with the 15 record slots.
            if (GameMain.saveData.StoreCommodityRecord[i + RandomSeed] == true)
            {
                RealComms.Add(StoreComms[i]);
            }
            else
            {
                RealComms.Add("YY");
            }

            if (GameMain.saveData.StoreBuyRecord[i + RandomSeed] == true)
            {
                IsBought.Add(true);
            }
            else
            {
                IsBought.Add(false);
            }
        }

        // Only offered commodities get a row, but each row keeps its slot position i for Index.
        for (int i = 0; i < RealComms.Count; i++)
        {
            if (RealComms[i] == "YY") continue;

            StoreSlotData _data = new StoreSlotData();

            string[] TempStoreComm = RealComms[i].Split(',');

            // A commodity string begins with an ID. An ID whose first character is '5' is an item
            // (SlotType 5). Any other ID is a nature skill (SlotType 8).
            if (TempStoreComm[0].Substring(0, 1) == "5")
            {
                _data.SlotType = 5;
                _data.Item = DataTableManager.GetItemData(Convert.ToUInt32(TempStoreComm[0]));
            }
            else
            {
                _data.SlotType = 8;
                _data.NatureSkill = DataTableManager.GetSkillData(Convert.ToUInt32(TempStoreComm[0]));
            }
            // The second field is the quantity sold in the bundle. MapStoreBuyClick multiplies the
            // price by it.
            _data.Count = Convert.ToInt32(TempStoreComm[1]);
            _data.IsSoldOut = IsBought[i];
            _data.SData = data;
            // The absolute record index, so a purchase can flag StoreBuyRecord for exactly this
            // slot.
            _data.Index = RandomSeed + i;

            // NGUITools.AddChild clones the template under the grid. The clone is tracked for
            // later destruction.
            GameObject obj = NGUITools.AddChild(StoreGrid.gameObject, StoreBoardInst);
            StoreBoardObjs.Add(obj.transform);

            obj.GetComponent<StoreSlot>().Init(_data);
        }
        // Reposition lays out all added rows before the store becomes visible.
        StoreGrid.Reposition();

        _MapStore.gameObject.SetActive(true);
    }

    /// <summary>
    /// 購買小孔
    /// </summary>
    /// <param name="data"></param>
    public void MapStoreBuyClick(StoreSlot data)
    {
        // A sold-out slot only shows a message. No currency or record changes.
        if (data._sData.IsSoldOut == true)
        {
            SoundManager.Inst.PlayAudio("Sound/Audio/Click01");
            ShowConfirmDialog(DataTableManager.GetTableString(50276), null);

            return;
        }

        // 物品
        if (data._sData.SlotType == 5)
        {
            // 購買價格不是0 - 用金幣買
            if (data._sData.Item.BuyPrice != 0)
            {
                // Total price is the unit price times the bundle count. For example, 120 × 3 = 360
                // coins.
                uint RealPrice = data._sData.Item.BuyPrice * (uint)data._sData.Count;

                // 能否購買
                if (GameMain.saveData.Coin >= RealPrice && GameMain.Inst.ItemPack.Count < GameMain.Inst.GetItemPeckLimit())
                {
                    // 點擊按鈕的聲音
                    SoundManager.Inst.PlayAudio("Sound/Audio/Coin");

                    // Marks the record, deducts the currency, flags the slot sold and refreshes
                    // its view, before the items are created. The change is not saved to disk
                    // here.
                    GameMain.saveData.StoreBuyRecord[data._sData.Index] = true;
                    GameMain.saveData.Coin -= (int)RealPrice;
                    data._sData.IsSoldOut = true;
                    data.SetBuy(data._sData);

                    // One item is created and added per unit in the bundle.
                    for (int i = 0; i < data._sData.Count; i++)
                    {
                        ItemUnit _item = ItemManager.Inst.CreateItem(data._sData.Item.ID);
                        ItemManager.Inst.AddItem(_item);
                    }

                    // Shows a floating "-360" style cost tip with the coin icon.
                    if (MoneyTipObj != null)
                    {
                        MoneyTipObj.gameObject.SetActive(true);
                        MoneyTipObj.Find("MoneyLabel").GetComponent<UILabel>().text = "-" + RealPrice;
                        MoneyTipObj.Find("MoneyIcon").GetComponent<UISprite>().spriteName = "icon_coin";

                        UIPlayTween _TW = MoneyTipObj.GetComponent<UIPlayTween>();
                        _TW.Play(true);
                    }
                }
                else
                {
                    // On failure, a full item pack takes priority over insufficient coin when
                    // choosing the message.
                    if (GameMain.Inst.ItemPack.Count >= GameMain.Inst.GetItemPeckLimit())
                    {
                        Inst.ShowConfirmDialog(DataTableManager.GetTableString(50130), null);
                    }
                    else
                    {
                        Inst.ShowConfirmDialog(DataTableManager.GetTableString(50102), null);
                    }
                }
            }
            // 購買價格不是0 - 用Gold買
            else if (data._sData.Item.SaleGold != 0)
            {
                // Items with no coin price are charged in gold. Only when both prices are 0 is
                // nothing bought and only a log line is printed.
                uint RealPrice = data._sData.Item.SaleGold * (uint)data._sData.Count;

                // 能否購買
                if (GameMain.saveData.Gold >= RealPrice && GameMain.Inst.ItemPack.Count < GameMain.Inst.GetItemPeckLimit())
                {
                    // 點擊按鈕的聲音
                    SoundManager.Inst.PlayAudio("Sound/Audio/Coin");

                    GameMain.saveData.StoreBuyRecord[data._sData.Index] = true;
                    GameMain.saveData.Gold -= (int)RealPrice;
                    data._sData.IsSoldOut = true;
                    data.SetBuy(data._sData);

                    for (int i = 0; i < data._sData.Count; i++)
                    {
                        ItemUnit _item = ItemManager.Inst.CreateItem(data._sData.Item.ID);
                        ItemManager.Inst.AddItem(_item);
                    }


                    // Same cost tip, with the gold icon. This branch reads MoneyTipObj directly.
                    MoneyTipObj.gameObject.SetActive(true);
                    MoneyTipObj.Find("MoneyLabel").GetComponent<UILabel>().text = "-" + RealPrice;
                    MoneyTipObj.Find("MoneyIcon").GetComponent<UISprite>().spriteName = "icon_coin_mall";

                    UIPlayTween _TW = MoneyTipObj.GetComponent<UIPlayTween>();
                    _TW.Play(true);
                }
                else
                {
                    if (GameMain.Inst.ItemPack.Count >= GameMain.Inst.GetItemPeckLimit())
                    {
                        Inst.ShowConfirmDialog(DataTableManager.GetTableString(50130), null);
                    }
                    else
                    {
                        Inst.ShowConfirmDialog(DataTableManager.GetTableString(50103), null);
                    }
                }
            }
            else
            {
                // Reached when both prices are 0. Nothing is bought and only a log line is
                // printed.
                print("購買中 兩種貨幣都不是");
            }
        }
        // 能力
        else
        {
            // 購買價格不是0 - 用金幣買
            if (data._sData.NatureSkill.BuyCoinPrice != 0)
            {
                // Nature skills are checked against a cap of 200 including the bundle. For
                // example, 198 owned plus a bundle of 2 is refused.
                uint RealPrice = data._sData.NatureSkill.BuyCoinPrice * (uint)data._sData.Count;

                // 能否購買
                if (GameMain.saveData.Coin >= RealPrice && GameMain.Inst.NaturePack.Count + data._sData.Count < 200)
                {
                    // 點擊按鈕的聲音
                    SoundManager.Inst.PlayAudio("Sound/Audio/Coin");

                    // Same order as for items: record, currency, slot state, then one skill per
                    // unit through NatureAbilityManager.
                    GameMain.saveData.StoreBuyRecord[data._sData.Index] = true;
                    GameMain.saveData.Coin -= (int)RealPrice;
                    data._sData.IsSoldOut = true;
                    data.SetBuy(data._sData);

                    for (int i = 0; i < data._sData.Count; i++)
                    {
                        NatureAbilityManager.Inst.AddItem(NatureAbilityManager.Inst.CreateItem(data._sData.NatureSkill.ID));
                    }

                    MoneyTipObj.gameObject.SetActive(true);
                    MoneyTipObj.Find("MoneyLabel").GetComponent<UILabel>().text = "-" + RealPrice;
                    MoneyTipObj.Find("MoneyIcon").GetComponent<UISprite>().spriteName = "icon_coin";

                    UIPlayTween _TW = MoneyTipObj.GetComponent<UIPlayTween>();
                    _TW.Play(true);
                }
                else
                {
                    // The message shown depends on whether the 200 cap, rather than the currency,
                    // caused the refusal.
                    if (GameMain.Inst.NaturePack.Count + data._sData.Count >= 200)
                    {
                        Inst.ShowConfirmDialog(DataTableManager.GetTableString(50130), null);
                    }
                    else
                    {
                        Inst.ShowConfirmDialog(DataTableManager.GetTableString(50102), null);
                    }
                }
            }
            // 購買價格不是0 - 用Gold買
            else if (data._sData.NatureSkill.BuyGoldPrice != 0)
            {
                uint RealPrice = data._sData.NatureSkill.BuyGoldPrice * (uint)data._sData.Count;

                // 能否購買
                if (GameMain.saveData.Gold >= RealPrice && GameMain.Inst.NaturePack.Count + data._sData.Count < 200)
                {
                    // 點擊按鈕的聲音
                    SoundManager.Inst.PlayAudio("Sound/Audio/Coin");

                    GameMain.saveData.StoreBuyRecord[data._sData.Index] = true;
                    GameMain.saveData.Gold -= (int)RealPrice;
                    data._sData.IsSoldOut = true;
                    data.SetBuy(data._sData);

                    for (int i = 0; i < data._sData.Count; i++)
                    {
                        NatureAbilityManager.Inst.AddItem(NatureAbilityManager.Inst.CreateItem(data._sData.NatureSkill.ID));
                    }

                    MoneyTipObj.gameObject.SetActive(true);
                    MoneyTipObj.Find("MoneyLabel").GetComponent<UILabel>().text = "-" + RealPrice;
                    MoneyTipObj.Find("MoneyIcon").GetComponent<UISprite>().spriteName = "icon_coin_mall";

                    UIPlayTween _TW = MoneyTipObj.GetComponent<UIPlayTween>();
                    _TW.Play(true);
                }
                else
                {
                    if (GameMain.Inst.NaturePack.Count + data._sData.Count >= 200)
                    {
                        Inst.ShowConfirmDialog(DataTableManager.GetTableString(50130), null);
                    }
                    else
                    {
                        Inst.ShowConfirmDialog(DataTableManager.GetTableString(50102), null);
                    }
                }
            }
            else
            {
                print("購買中 兩種貨幣都不是");
            }
        }

        // Currency labels are refreshed on every path, including refusals and sold-out clicks that
        // return earlier do not reach here.
        UILabel CoinLabel = _MapStore.transform.Find("UpPanel/CoinLabel").GetComponent<UILabel>();
        UILabel GoldLabel = _MapStore.transform.Find("UpPanel/GoldLabel").GetComponent<UILabel>();
        CoinLabel.text = GameMain.saveData.Coin.ToString();
        GoldLabel.text = GameMain.saveData.Gold.ToString();
    }

    /// <summary>
    /// 關閉商店
    /// </summary>
    public void CloseMapStore()
    {
        // DestroyImmediate removes the clones at once rather than at the end of the frame.
        // StoreBoardObjs must have been created by an earlier OpenMapStore.
        for (int i = 0; i < StoreBoardObjs.Count; i++)
        {
            DestroyImmediate(StoreBoardObjs[i].gameObject);
        }
        // The list is cleared after the clones are destroyed.
        StoreBoardObjs.Clear();

        _MapStore.gameObject.SetActive(false);
    }

    /// <summary>
    /// Rebuilds the view by running OpenMapStore again with the stored data.
    /// </summary>
    public void RefreshMapStore()
    {
        OpenMapStore(CurrentStoreData);
    }
    #endregion

    #region 設定下拉菜單介面

    /// <summary>
    /// These settings handlers pass the tween and sprite straight to GameMain.
    /// </summary>
    public void OpenSetting(TweenPosition tween, UISprite SettingSpri)
    {
        GameMain.Inst.SettingOpen(tween, SettingSpri);
    }

    // 音效開闢切換
    public void AudioSetting(TweenPosition tween, UISprite SettingSpri)
    {
        GameMain.Inst.AudioSetting(tween, SettingSpri);
    }

    // 音樂開闢切換
    public void MusicSetting(TweenPosition tween, UISprite SettingSpri)
    {
        GameMain.Inst.MusicSetting(tween, SettingSpri);
    }

    public void FBSetting(TweenPosition tween, UISprite SettingSpri)
    {
        GameMain.Inst.FBSetting(tween, SettingSpri);
    }

    #endregion

    #region 廣告撥放結束
    /// <summary>
    /// Shows the loading overlay, then asks ADManager whether a rewarded ad is ready. The two
    /// callbacks below handle the answer.
    /// </summary>
    public void ViewADs()
    {
        print("開始確認影片可否撥放");
        Inst.ShowTipLoading(true);
        // Success leads to RewardLoadComplete and failure to RewardLoadFault.
        ADManager.Inst.CheckRewardIsReady(RewardLoadComplete, RewardLoadFault);
    }

    /// <summary>
    /// The ad is played. AdRewardPlayEnd runs when it ends, and the loading overlay stays up until
    /// then.
    /// </summary>
    void RewardLoadComplete()
    {
        print("回傳影片下載 - 成功");
        ADManager.Inst.ShowRewardAD(AdRewardPlayEnd);
    }

    /// <summary>
    /// Removes the loading overlay before showing the failure message.
    /// </summary>
    void RewardLoadFault()
    {
        print("回傳影片下載 - 失敗");
        Inst.ShowTipLoading(false);
        Inst.ShowConfirmDialog(DataTableManager.GetTableString(50288), null);
    }

    /// <summary>
    /// After the ad, the current store's offer is re-rolled and saved.
    /// </summary>
    void AdRewardPlayEnd()
    {
        print("完成影片 刷新商店");
        Inst.ShowTipLoading(false);
        ViewADsRefreshMapSotre();
    }

    void ADCheckFault(enumErrorCode value)
    {
        Inst.ShowConfirmDialog(DBControlManager.Inst.GeneralErrorString(value), null);
    }

    /// <summary>
    /// 還原數據成功
    /// </summary>
    /// <param name="value"></param>
    void ADDataRestoreDataComplete(enumErrorCode value)
    {
        Inst.ShowConfirmDialog(DBControlManager.Inst.GeneralErrorString(value), null);
    }

    /// <summary>
    /// 觀看廣告刷新商店
    /// </summary>
    public void ViewADsRefreshMapSotre()
    {
        // Does nothing if no store has been opened.
        StoreData data = CurrentStoreData;
        if (data != null)
        {
            // Store IDs of 0 or less would give a negative offset, so they are rejected with a log
            // line.
            if (data.ID - 1 < 0)
            {
                print("ViewADsRefreshMapSotre 商店資料有錯 : " + data.ID);
                return;
            }

            // Same per-store offset as in OpenMapStore.
            int RandomSeed = (data.ID - 1) * STORE_COMMODITY_COUNT;

            // Clears both the offered and bought flags for every commodity of this store, so items
            // bought earlier can be offered again.
            for (int i = 0, count = data.GetCommodityStr().Count; i < count; i++)
            {
                GameMain.saveData.StoreCommodityRecord[RandomSeed + i] = false;
                GameMain.saveData.StoreBuyRecord[RandomSeed + i] = false;
            }

            // 開始刷新商店
            List<string> StoreCommsType = data.GetCommodityStr();
            // Weights come from the third field of each of the 15 commodity strings and must fit
            // in a byte (0 to 255).
            List<byte> Weight = new List<byte>();

            List<int> finalComms = new List<int>();

            for (int i = 0; i < STORE_COMMODITY_COUNT; i++)
            {
                string[] TempCommodity = StoreCommsType[i].Split(',');

                byte chance = Convert.ToByte(TempCommodity[2]);
                Weight.Add(chance);
            }

            // Draws 6 distinct commodities by weighted random selection.
            for (int a = 0; a < 6; a++)
            {
                int RandomWeight = 0;
                int RandSum = 0;
                int rand = 0;

                // Each round sums the remaining weights, since drawn entries have been zeroed.
                for (int i = 0; i < Weight.Count; i++)
                {
                    RandSum += Weight[i];
                }
                // The int form of Random.Range excludes the maximum, so rand lies in 1 through
                // RandSum − 1.
                rand = UnityEngine.Random.Range(1, RandSum);
                // Walks the cumulative weights until they reach rand. For example, weights [5, 3,
                // 2] give totals 5, 8, 10, so rand 7 picks index 1.
                for (int i = 0; i < Weight.Count; i++)
                {
                    RandomWeight += Weight[i];
                    if (RandomWeight >= rand)
                    {
                        finalComms.Add(i);      // 抽出單一商店元素
                        // Zeroing the picked weight removes that entry from later rounds, so no
                        // commodity is drawn twice.
                        Weight[i] = 0;          // 重複物品清為 0
                        break;
                    }
                }

            }
            // Only the drawn indices are marked as offered for this store.
            for (int i = 0; i < finalComms.Count; i++)
            {
                GameMain.saveData.StoreCommodityRecord[RandomSeed + finalComms[i]] = true;
            }


            // The old rows are destroyed before rebuilding, so the grid holds only the new offer.
            for (int i = 0; i < StoreBoardObjs.Count; i++)
            {
                DestroyImmediate(StoreBoardObjs[i].gameObject);
            }
            StoreBoardObjs.Clear();

            List<string> StoreComms;
            List<string> RealComms = new List<string>();
            List<bool> IsBought = new List<bool>();

            StoreBoardObjs = new List<Transform>();

            StoreBoardInst = _MapStore.transform.Find("StoreBoard").gameObject;

            StoreGrid = _MapStore.transform.Find("Store/Scroll View/Grid").GetComponent<UIGrid>();

            // This rebuild follows the same steps as OpenMapStore, reading the records just
            // written.
            StoreComms = data.GetCommodityStr();
            for (int i = 0; i < STORE_COMMODITY_COUNT; i++)
            {
                if (GameMain.saveData.StoreCommodityRecord[i + RandomSeed] == true)
                {
                    RealComms.Add(StoreComms[i]);
                }
                else
                {
                    RealComms.Add("YY");
                }

                if (GameMain.saveData.StoreBuyRecord[i + RandomSeed] == true)
                {
                    IsBought.Add(true);
                }
                else
                {
                    IsBought.Add(false);
                }
            }

            // Placeholders are skipped, and each row keeps its absolute record index for
            // purchases.
            for (int i = 0; i < RealComms.Count; i++)
            {
                if (RealComms[i] == "YY") continue;

                StoreSlotData _data = new StoreSlotData();

                string[] TempStoreComm = RealComms[i].Split(',');

                if (TempStoreComm[0].Substring(0, 1) == "5")
                {
                    _data.SlotType = 5;
                    _data.Item = DataTableManager.GetItemData(Convert.ToUInt32(TempStoreComm[0]));
                }
                else
                {
                    _data.SlotType = 8;
                    _data.NatureSkill = DataTableManager.GetSkillData(Convert.ToUInt32(TempStoreComm[0]));
                }
                _data.Count = Convert.ToInt32(TempStoreComm[1]);
                _data.IsSoldOut = IsBought[i];
                _data.SData = data;
                _data.Index = RandomSeed + i;

                GameObject obj = NGUITools.AddChild(StoreGrid.gameObject, StoreBoardInst);
                StoreBoardObjs.Add(obj.transform);

                obj.GetComponent<StoreSlot>().Init(_data);
            }
            StoreGrid.Reposition();

            _MapStore.gameObject.SetActive(true);

            // Saves only after the records and the view have both been updated.
            GameMain.Inst.Save();
        }
    }

    #endregion

    #region 地圖上的回復時間 - 精確到秒

    /// <summary>
    /// Runs on the physics timestep and only while the store is open. It keeps the move count and
    /// the energy recovery timer current.
    /// </summary>
    void FixedUpdate()
    {
        // MapStoreMoveLabel is set in OpenMapStore, so the store must have been opened through
        // that method before it becomes active.
        if (_MapStore.gameObject.activeSelf)
        {
            MapStoreMoveLabel.text = GameMain.saveData.Energy.ToString();
            MapStoreEnergyRcTimeLabel.text = GameMain.Inst.funcGetRecoverEnergyTimerString();
        }

    }

    #endregion

    #region 購買物品
    /// <summary>
    /// Floating cost tip, set in OpenMapStore and read by MapStoreBuyClick.
    /// </summary>
    Transform MoneyTipObj;

    /// <summary>
    /// Selects which currency or stat icon GetNormalPanel shows.
    /// </summary>
    public enum NormalGetClass : int
    {
        Coin,
        Gold,
        Energy,
        Hp
    }

    // 取得普通的
    public void LossNormalPanel(NormalGetClass GetClass, uint Amount)
    {
    }

    /// <summary>
    /// Uses the CoinGet sub-view and shows the amount as a plain number.
    /// </summary>
    public void GetNormalPanel(NormalGetClass GetClass, uint Amount)
    {
        // Other sub-views are not hidden here. CloseGetPanel hides all three together.
        Transform itemShow = _GetPanel.transform.Find("CoinGet");
        itemShow.gameObject.SetActive(true);
        itemShow.Find("Title").GetComponent<UILabel>().text = DataTableManager.GetTableString(50160);
        itemShow.Find("Num").GetComponent<UILabel>().text = Amount.ToString();

        itemShow.Find("GetBtn/Label").GetComponent<UILabel>().text = DataTableManager.GetTableString(50063);
        UISprite _icon = itemShow.Find("Icon").GetComponent<UISprite>();

        // Each enum value maps to one icon sprite. An unlisted value keeps the previous icon.
        if (GetClass == NormalGetClass.Coin)
        {
            _icon.spriteName = "icon_coin";
        }
        else if (GetClass == NormalGetClass.Gold)
        {
            _icon.spriteName = "icon_coin_mall";
        }
        else if (GetClass == NormalGetClass.Energy)
        {
            _icon.spriteName = "icon_main_move";
        }
        else if (GetClass == NormalGetClass.Hp)
        {
            _icon.spriteName = "icon_hp_green";
        }

        _GetPanel.gameObject.SetActive(true);

        // The whole panel's scale tween is restarted so it pops in again on each call.
        TweenScale TS = _GetPanel.GetComponent<TweenScale>();

        TS.enabled = true;
        TS.ResetToBeginning();
        TS.PlayForward();
    }

    /// <summary>
    /// Uses the Item sub-view with the item atlas. The Amount parameter is not written to any label
    /// here.
    /// </summary>
    public void OpenGetItemPanel(ItemData iData, uint Amount)
    {
        Transform itemShow = _GetPanel.transform.Find("Item");

        // The atlas is set before the sprite name so the name is looked up in the item atlas.
        itemShow.Find("ItemIcon").GetComponent<UISprite>().atlas = GameMain.Inst.UIAtlas_ItemIcon;

        itemShow.gameObject.SetActive(true);
        itemShow.Find("ItemIcon").GetComponent<UISprite>().spriteName = iData.Art2D;
        itemShow.Find("Title").GetComponent<UILabel>().text = DataTableManager.GetTableString(50160);
        itemShow.Find("GetBtn/Label").GetComponent<UILabel>().text = DataTableManager.GetTableString(50063);

        TweenScale TS = _GetPanel.GetComponent<TweenScale>();

        TS.ResetToBeginning();
        TS.PlayForward();
        TS.enabled = true;

        _GetPanel.gameObject.SetActive(true);
    }

    /// <summary>
    /// Same steps as OpenGetItemPanel, but for the NatureSkill sub-view and the ability-skill
    /// atlas.
    /// </summary>
    public void OpenGetNatureSkillPanel(SkillData sData, uint Amount)
    {
        Transform itemShow = _GetPanel.transform.Find("NatureSkill");

        itemShow.gameObject.SetActive(true);
        itemShow.Find("ItemIcon").GetComponent<UISprite>().atlas = GameMain.Inst.UIAtlas_AbilitySkill;
        itemShow.Find("ItemIcon").GetComponent<UISprite>().spriteName = sData.Art;
        itemShow.Find("Title").GetComponent<UILabel>().text = DataTableManager.GetTableString(50160);
        itemShow.Find("GetBtn/Label").GetComponent<UILabel>().text = DataTableManager.GetTableString(50063);

        TweenScale TS = _GetPanel.GetComponent<TweenScale>();
        TS.ResetToBeginning();
        TS.PlayForward();
        TS.enabled = true;

        _GetPanel.gameObject.SetActive(true);
    }

    /// <summary>
    /// Hides the three sub-views at once and the whole panel 0.1 seconds later, so the next open
    /// starts with only the sub-view it enables.
    /// </summary>
    public void CloseGetPanel()
    {
        _GetPanel.Find("Item").gameObject.SetActive(false);
        _GetPanel.Find("NatureSkill").gameObject.SetActive(false);
        _GetPanel.Find("CoinGet").gameObject.SetActive(false);

        // 點擊按鈕的聲音
        SoundManager.Inst.PlayAudio("Sound/Audio/Click04");

        // Unity stops this coroutine if this GameObject is deactivated before the wait ends.
        StartCoroutine(CloseGetPanelWait());
    }

    IEnumerator CloseGetPanelWait()
    {
        yield return new WaitForSeconds(0.1f);

        _GetPanel.gameObject.SetActive(false);
    }
    #endregion

    #region 繼承系統 - UI

    /// <summary>
    /// Saves first, so the data that may be uploaded from this menu is current.
    /// </summary>
    public void OpenInheritPanel()
    {
        // 進入存檔功能
        GameMain.Inst.Save();

        // Shows the root and the first page. The other sub-pages keep their current active states.
        _InheritPanel.gameObject.SetActive(true);

        _InheritFirstPanel.gameObject.SetActive(true);

        _InheritFirstPanel.transform.Find("Title").GetComponent<UILabel>().text = DataTableManager.GetTableString(50336);
        _InheritFirstPanel.transform.Find("updateBtn/Body/Label").GetComponent<UILabel>().text = DataTableManager.GetTableString(50337);
        _InheritFirstPanel.transform.Find("InheritText").GetComponent<UILabel>().text = DataTableManager.GetTableString(50349);
        _InheritFirstPanel.transform.Find("InherttBtn/Body/Label").GetComponent<UILabel>().text = DataTableManager.GetTableString(50338);
        // Shows the stored code. It is an empty string before TakeHomePage has obtained one.
        _InheritFirstPanel.transform.Find("CodeShow").GetComponent<UILabel>().text = GameMain.saveData.Inherit_Code;
        _InheritFirstPanel.transform.Find("OKBtn/Label").GetComponent<UILabel>().text = DataTableManager.GetTableString(50216);


        // The page is set to half scale before its scale tween restarts.
        TweenScale TS = _InheritFirstPanel.GetComponent<TweenScale>();
        TS.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
        TS.enabled = true;

        TS.ResetToBeginning();
        TS.PlayForward();
    }

    /// <summary>
    /// Three cases: with no code yet, a code is requested from the server; with a code but no name
    /// and no password, the bind page opens; otherwise the upload page opens.
    /// </summary>
    public void TakeHomePage()
    {
        // 檢察當下是不是沒有數據
        if (GameMain.saveData.Inherit_Code == string.Empty)
        {
            // The result is handled by GetInheritCodeCallbackComplete or
            // GetInheritCodeCallbackFault.
            DBControlManager.Inst.GetInheritCode("0", GetInheritCodeCallbackComplete, GetInheritCodeCallbackFault);
        }
        else if (GameMain.saveData.Inherit_Name == string.Empty && GameMain.saveData.Inherit_Pwd == string.Empty)
        {
            // A name and password are only bound after a code exists, so this case comes second.
            OpenBindHomePage();
        }
        else
        {
            // Reached when a code exists and either a name or a password is already stored.
            OpenUploadHomePage();
        }
    }

    /// <summary>
    /// Stores the code only if none was stored while the request was pending. Otherwise it just
    /// logs.
    /// </summary>
    void GetInheritCodeCallbackComplete(string text)
    {
        // 檢察當下是不是沒有數據
        if (GameMain.saveData.Inherit_Code == string.Empty)
        {
            // The code is saved immediately, so it survives even if binding never completes.
            GameMain.saveData.Inherit_Code = text;
            GameMain.Inst.Save();

            // 取得 Code 之後要發送密碼和 Code 去網路綁定起來
            OpenBindHomePage();
        }
        else
        {
            // An existing code is kept, and the bind page is not opened in this case.
            print("取得繼承 Code 後發現已經有 Code");
        }


    }

    /// <summary>
    /// Shows the error text DBControlManager produces for the returned code.
    /// </summary>
    void GetInheritCodeCallbackFault(enumErrorCode value)
    {
        Inst.ShowConfirmDialog(DBControlManager.Inst.GeneralErrorString(value), null);
    }

    /// <summary>
    /// Switches from the first page to the bind page and clears any name or password from an
    /// earlier attempt.
    /// </summary>
    public void OpenBindHomePage()
    {
        _InheritFirstPanel.gameObject.SetActive(false);
        _BindHometPanel.gameObject.SetActive(true);

        // TempName and TempPwd are shared with SendInherit, so they are cleared when this flow
        // starts.
        TempName = string.Empty;
        TempPwd = string.Empty;

        _BindHometPanel.transform.Find("Title").GetComponent<UILabel>().text = DataTableManager.GetTableString(50336);

        _BindHometPanel.transform.Find("InputLabel").GetComponent<UILabel>().text = DataTableManager.GetTableString(50356);
        _BindHometPanel.transform.Find("PwdLabel").GetComponent<UILabel>().text = DataTableManager.GetTableString(50343);
        _BindHometPanel.transform.Find("PwdAlert").GetComponent<UILabel>().text = DataTableManager.GetTableString(50346);

        // The name field is pre-filled with the table hint both as its text and as its default
        // text.
        _BindHometPanel.transform.Find("InputName").GetComponent<UILabel>().text = DataTableManager.GetTableString(50345);
        _BindHometPanel.transform.Find("InputName").GetComponent<UIInput>().defaultText = DataTableManager.GetTableString(50345);

        // The password field starts empty.
        _BindHometPanel.transform.Find("InputPwd").GetComponent<UILabel>().text = string.Empty;
        _BindHometPanel.transform.Find("InputPwd").GetComponent<UIInput>().defaultText = string.Empty;

        _BindHometPanel.transform.Find("OKBtn/Label").GetComponent<UILabel>().text = DataTableManager.GetTableString(50340);

        TweenScale TS = _BindHometPanel.GetComponent<TweenScale>();
        TS.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
        TS.enabled = true;

        TS.ResetToBeginning();
        TS.PlayForward();
    }

    /// <summary>
    /// Values from the bind or inherit form. SendBind and SendInherit fill them, and several close
    /// and open methods clear them.
    /// </summary>
    string TempName = string.Empty;
    string TempPwd = string.Empty;

    /// <summary>
    /// 發送綁定
    /// </summary>
    public void SendBind()
    {
        // Reads the text shown in the field's UILabel, not UIInput.value.
        string TempInheritCodeName = _BindHometPanel.transform.Find("InputName").GetComponent<UILabel>().text;
        if (TempInheritCodeName != null)
        {
            // Names that fail GameMain.ValidCharacter are rejected, and both the field and
            // TempName are cleared.
            if (!GameMain.Inst.ValidCharacter(TempInheritCodeName))
            {
                ShowConfirmDialog(DataTableManager.GetTableString(50362), null);
                _BindHometPanel.transform.Find("InputName").GetComponent<UILabel>().text = string.Empty;
                TempName = string.Empty;
                return;
            }

            // Names longer than 128 characters are rejected the same way.
            if (TempInheritCodeName.Length > 128)
            {
                ShowConfirmDialog(DataTableManager.GetTableString(50365), null);
                _BindHometPanel.transform.Find("InputName").GetComponent<UILabel>().text = string.Empty;
                TempName = string.Empty;
                return;
            }

            // TempName is stored only after both checks pass.
            TempName = TempInheritCodeName;
        }
        else
        {
            ShowConfirmDialog("名稱輸入框的內容有錯", null);
            return;
        }

        // The password must be exactly 4 characters. For example, "123" and "12345" are refused
        // and the field is cleared.
        string TempInheritPwd = _BindHometPanel.transform.Find("InputPwd").GetComponent<UILabel>().text;
        if (TempInheritPwd != null)
        {
            // Only the length is checked here, not the kind of characters.
            if (TempInheritPwd.Length != 4)
            {
                ShowConfirmDialog(DataTableManager.GetTableString(50361), null);
                _BindHometPanel.transform.Find("InputPwd").GetComponent<UILabel>().text = string.Empty;
                TempPwd = string.Empty;
                return;
            }
            TempPwd = TempInheritPwd;
        }
        else
        {
            ShowConfirmDialog("名稱輸入框的內容有錯", null);
            return;
        }

        // 送出
        if (GameMain.saveData.Inherit_Code == string.Empty)
        {
            // A missing code is reported before any check of the form fields, and nothing is sent.
            Inst.ShowConfirmDialog("繼承碼是空的但卻可以送出綁定", null);
        }
        else if (TempPwd == string.Empty)
        {
            // These checks repeat the earlier ones in a fixed order: password, name, then length.
            // Only when all pass is the binding sent.
            Inst.ShowConfirmDialog(DataTableManager.GetTableString(50359), null);
        }
        else if (TempName == string.Empty)
        {
            Inst.ShowConfirmDialog(DataTableManager.GetTableString(50371), null);
        }
        else if (TempPwd.Length != 4)
        {
            // On success the data goes to the server with the saved code, and the result comes
            // back through InheritBindComplete or InheritBindFault.
            Inst.ShowConfirmDialog(DataTableManager.GetTableString(50361), null);
        }
        else
        {
            // 發送上傳程序
            DBControlManager.Inst.SendInheritData(GameMain.saveData.Inherit_Code, TempPwd, TempName, InheritBindComplete, InheritBindFault);
        }

    }
    /// <summary>
    /// 發送上傳
    /// </summary>
    public void SendUpload()
    {
        // Re-uploads using the name and password already in the save data, and shares the bind
        // path's fault handler.
        DBControlManager.Inst.SendInheritData(GameMain.saveData.Inherit_Code, GameMain.saveData.Inherit_Pwd, GameMain.saveData.Inherit_Name, UploadComplete, InheritBindFault);
    }

    /// <summary>
    /// The server's string is not used. The page shows the saved code instead.
    /// </summary>
    public void UploadComplete(string Value)
    {
        _UpdateHomePanel.gameObject.SetActive(false);
        _UpdateCompletePanel.gameObject.SetActive(true);

        // The label joins the table text and the code with a colon.
        _UpdateCompletePanel.transform.Find("UploadAlertLabel1").GetComponent<UILabel>().text = DataTableManager.GetTableString(50342) + ":" + GameMain.saveData.Inherit_Code;
        _UpdateCompletePanel.transform.Find("UploadAlertLabel2").GetComponent<UILabel>().text = DataTableManager.GetTableString(50348);

        _UpdateCompletePanel.transform.Find("OKBtn/Label").GetComponent<UILabel>().text = DataTableManager.GetTableString(50064);

        TweenScale TS = _UpdateCompletePanel.GetComponent<TweenScale>();
        TS.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
        TS.enabled = true;

        TS.ResetToBeginning();
        TS.PlayForward();

    }

    /// <summary>
    /// Swaps the bind page for the success page.
    /// </summary>
    void InheritBindComplete(string text)
    {
        _BindHometPanel.gameObject.SetActive(false);
        _BindOKPanel.gameObject.SetActive(true);

        _BindOKPanel.transform.Find("Title").GetComponent<UILabel>().text = DataTableManager.GetTableString(50336);
        _BindOKPanel.transform.Find("InheritOKText").GetComponent<UILabel>().text = DataTableManager.GetTableString(50347);

        _BindOKPanel.transform.Find("NameLabelTitle").GetComponent<UILabel>().text = DataTableManager.GetTableString(50356);
        _BindOKPanel.transform.Find("CodeLabelTitle").GetComponent<UILabel>().text = DataTableManager.GetTableString(50342);

        // Name and code are read from the save data, not from TempName.
        _BindOKPanel.transform.Find("NameLabel").GetComponent<UILabel>().text = GameMain.saveData.Inherit_Name;
        _BindOKPanel.transform.Find("CodeLabel").GetComponent<UILabel>().text = GameMain.saveData.Inherit_Code;

        _BindOKPanel.transform.Find("BindOKAlertLabel").GetComponent<UILabel>().text = DataTableManager.GetTableString(50350);

        _BindOKPanel.transform.Find("OKBtn/Label").GetComponent<UILabel>().text = DataTableManager.GetTableString(50216);

        TweenScale TS = _BindOKPanel.GetComponent<TweenScale>();
        TS.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
        TS.enabled = true;

        TS.ResetToBeginning();
        TS.PlayForward();
    }

    /// <summary>
    /// Shared error display for both bind and upload failures.
    /// </summary>
    void InheritBindFault(enumErrorCode value)
    {
        Inst.ShowConfirmDialog(DBControlManager.Inst.GeneralErrorString(value), null);
    }

    /// <summary>
    /// Switches from the first page to the upload explanation page. SendUpload is the upload
    /// action.
    /// </summary>
    public void OpenUploadHomePage()
    {
        _InheritFirstPanel.gameObject.SetActive(false);
        _UpdateHomePanel.gameObject.SetActive(true);

        _UpdateHomePanel.transform.Find("Title").GetComponent<UILabel>().text = DataTableManager.GetTableString(50337);

        _UpdateHomePanel.transform.Find("UploadAlertLabel1").GetComponent<UILabel>().text = DataTableManager.GetTableString(50351);
        _UpdateHomePanel.transform.Find("UploadAlertLabel2").GetComponent<UILabel>().text = DataTableManager.GetTableString(50352);
        _UpdateHomePanel.transform.Find("UploadAlertLabel3").GetComponent<UILabel>().text = DataTableManager.GetTableString(50353);

        _UpdateHomePanel.transform.Find("OKBtn/Label").GetComponent<UILabel>().text = DataTableManager.GetTableString(50063);

        TweenScale TS = _UpdateHomePanel.GetComponent<TweenScale>();
        TS.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
        TS.enabled = true;

        TS.ResetToBeginning();
        TS.PlayForward();
    }

    /// <summary>
    /// Opens the page for entering a code and password to take over data from another device.
    /// </summary>
    public void OpenInheritHomePage()
    {
        _InheritFirstPanel.gameObject.SetActive(false);
        _InheritHomePage.gameObject.SetActive(true);

        _InheritHomePage.transform.Find("Title").GetComponent<UILabel>().text = DataTableManager.GetTableString(50339);

        _InheritHomePage.transform.Find("InputLabel").GetComponent<UILabel>().text = DataTableManager.GetTableString(50342);
        _InheritHomePage.transform.Find("PwdLabel").GetComponent<UILabel>().text = DataTableManager.GetTableString(50343);
        _InheritHomePage.transform.Find("PwdAlert").GetComponent<UILabel>().text = DataTableManager.GetTableString(50354);

        // Both fields and their default texts are cleared, so no earlier entry is shown.
        _InheritHomePage.transform.Find("InputName").GetComponent<UILabel>().text = string.Empty;
        _InheritHomePage.transform.Find("InputName").GetComponent<UIInput>().defaultText = string.Empty;

        _InheritHomePage.transform.Find("InputPwd").GetComponent<UILabel>().text = string.Empty;
        _InheritHomePage.transform.Find("InputPwd").GetComponent<UIInput>().defaultText = string.Empty;

        _InheritHomePage.transform.Find("OKBtn/Label").GetComponent<UILabel>().text = DataTableManager.GetTableString(50344);

        TweenScale TS = _InheritHomePage.GetComponent<TweenScale>();
        TS.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
        TS.enabled = true;

        TS.ResetToBeginning();
        TS.PlayForward();
    }

    /// <summary>
    /// Parses the downloaded data for preview only. The live save is not replaced until
    /// InheritSaveAndResetGame.
    /// </summary>
    public void OpenInheritConfirmPage()
    {
        _InheritHomePage.gameObject.SetActive(false);
        _InheritOkPage.gameObject.SetActive(true);

        // TempInheritData is overwritten with the transformed text, so InheritSaveAndResetGame
        // later parses this transformed version.
        TempInheritData = GameMain.Inst.CharacterTransfer(TempInheritData);

        // Uses the runtime type of the current save data as the JSON target and casts the result
        // to PlayerSaveData.
        PlayerSaveData TempData = (PlayerSaveData)UnityEngine.JsonUtility.FromJson(TempInheritData, GameMain.saveData.GetType());

        print("TempData.UdidGerarator : " + TempData.UdidGerarator);

        _InheritOkPage.transform.Find("Title").GetComponent<UILabel>().text = DataTableManager.GetTableString(50339);

        _InheritOkPage.transform.Find("InheritTitle1").GetComponent<UILabel>().text = DataTableManager.GetTableString(50342) + ":";
        _InheritOkPage.transform.Find("InheritTitle2").GetComponent<UILabel>().text = DataTableManager.GetTableString(50356) + ":";
        _InheritOkPage.transform.Find("InheritTitle3").GetComponent<UILabel>().text = DataTableManager.GetTableString(50021) + ":";
        _InheritOkPage.transform.Find("InheritTitle4").GetComponent<UILabel>().text = DataTableManager.GetTableString(6644) + ":";
        _InheritOkPage.transform.Find("InheritTitle5").GetComponent<UILabel>().text = DataTableManager.GetTableString(6645) + ":";    // 遊戲幣
        _InheritOkPage.transform.Find("InheritTitle6").GetComponent<UILabel>().text = DataTableManager.GetTableString(50357) + ":";    // 上傳時間

        // The first line shows the code the player typed, taken from TempName.
        _InheritOkPage.transform.Find("InheritContectLabel1").GetComponent<UILabel>().text = TempName;
        _InheritOkPage.transform.Find("InheritContectLabel2").GetComponent<UILabel>().text = TempData.Inherit_Name;

        _InheritOkPage.transform.Find("InheritContectLabel3").GetComponent<UILabel>().text = TempData.Level.ToString();
        _InheritOkPage.transform.Find("InheritContectLabel4").GetComponent<UILabel>().text = TempData.Coin.ToString();
        _InheritOkPage.transform.Find("InheritContectLabel5").GetComponent<UILabel>().text = TempData.Gold.ToString();
        // Inherit_Time is read as DateTime ticks and shown as year/month/day without zero padding.
        DateTime UTime = new DateTime(TempData.Inherit_Time);
        _InheritOkPage.transform.Find("InheritContectLabel6").GetComponent<UILabel>().text = UTime.Year.ToString() + "/" + UTime.Month + "/" + UTime.Day;  // 上傳時間

        _InheritOkPage.transform.Find("InhertiAlertLabel").GetComponent<UILabel>().text = DataTableManager.GetTableString(50354);

        _InheritOkPage.transform.Find("OKBtn/Label").GetComponent<UILabel>().text = DataTableManager.GetTableString(50339);

        TweenScale TS = _InheritHomePage.GetComponent<TweenScale>();
        TS.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
        TS.enabled = true;

        TS.ResetToBeginning();
        TS.PlayForward();
    }

    /// <summary>
    /// Replaces the whole live save with the downloaded data, reloads items from it, then resets
    /// the game.
    /// </summary>
    public void InheritSaveAndResetGame()
    {
        // Relies on TempInheritData having been set by InheritComplete and transformed by
        // OpenInheritConfirmPage.
        GameMain.saveData = (PlayerSaveData)UnityEngine.JsonUtility.FromJson(TempInheritData, GameMain.saveData.GetType());
        print("繼承後物品數量 : " + GameMain.saveData.ItemAB.Length);
        // Items are reloaded before the reset, so the reset starts from the inherited item data.
        GameMain.Inst.LoadItem();
        GameMain.Inst.ResetGame();
    }

    /// <summary>
    /// Downloaded save text, held between InheritComplete and InheritSaveAndResetGame.
    /// </summary>
    string TempInheritData;

    /// <summary>
    /// Validates the code and password typed on the inherit page, then requests the stored data
    /// from the server.
    /// </summary>
    public void SendInherit()
    {
        // Reads the text shown in the field's UILabel.
        string TempInheritCodeName = _InheritHomePage.transform.Find("InputName").GetComponent<UILabel>().text;
        if (TempInheritCodeName != null)
        {
            // Codes containing a space or a semicolon are refused.
            if (TempInheritCodeName.Contains(" ") || TempInheritCodeName.Contains(";"))
            {
                ShowConfirmDialog(DataTableManager.GetTableString(50362), null);
                return;
            }

            // Codes must be exactly 6 characters.
            if (TempInheritCodeName.Length != 6)
            {
                ShowConfirmDialog(DataTableManager.GetTableString(50363), null);
                return;
            }


            // The code is upper-cased both in the field and in TempName. For example, "ab12cd"
            // becomes "AB12CD".
            _InheritHomePage.transform.Find("InputName").GetComponent<UILabel>().text = TempInheritCodeName.ToUpper();
            TempName = TempInheritCodeName.ToUpper();
        }
        else
        {
            ShowConfirmDialog("名稱輸入框的內容有錯", null);
            return;
        }

        // The password must be exactly 4 characters, as on the bind page.
        string TempInheritPwd = _InheritHomePage.transform.Find("InputPwd").GetComponent<UILabel>().text;
        if (TempInheritPwd != null)
        {
            if (TempInheritPwd.Length != 4)
            {
                ShowConfirmDialog(DataTableManager.GetTableString(50361), null);
                return;
            }
            TempPwd = TempInheritPwd;
        }
        else
        {
            ShowConfirmDialog("名稱輸入框的內容有錯", null);
            return;
        }

        // A final check in the order code, password, length. Only when all pass does
        // GetInheritData run, with InheritComplete or InheritFault as the result.
        if (TempName == string.Empty)
        {
            Inst.ShowConfirmDialog(DataTableManager.GetTableString(50359), null);
        }
        else if (TempPwd == string.Empty)
        {
            Inst.ShowConfirmDialog(DataTableManager.GetTableString(50360), null);
        }
        else if (TempPwd.Length != 4)
        {
            Inst.ShowConfirmDialog(DataTableManager.GetTableString(50361), null);
        }
        else
        {
            // 發送繼承程序
            DBControlManager.Inst.GetInheritData(TempName, TempPwd, InheritComplete, InheritFault);
        }
    }

    /// <summary>
    /// Keeps the downloaded text and opens the confirm page, which parses it.
    /// </summary>
    public void InheritComplete(string value)
    {
        _InheritHomePage.gameObject.SetActive(false);

        // Stored before OpenInheritConfirmPage, which reads and then replaces it.
        TempInheritData = value;

        OpenInheritConfirmPage();
    }

    /// <summary>
    /// Shows the error text for a failed inherit request.
    /// </summary>
    public void InheritFault(enumErrorCode value)
    {
        Inst.ShowConfirmDialog(DBControlManager.Inst.GeneralErrorString(value), null);
    }

    /// <summary>
    /// Going back from the inherit page returns to the first page.
    /// </summary>
    public void CloseInheritHomePage()
    {
        _InheritHomePage.gameObject.SetActive(false);
        OpenInheritPanel();
    }

    /// <summary>
    /// Plays the given tween in reverse and hides the first page in the same call.
    /// </summary>
    public void CloseFirstPage(TweenScale ts)
    {
        ts.enabled = true;
        ts.PlayReverse();

        _InheritFirstPanel.gameObject.SetActive(false);
    }

    /// <summary>
    /// Leaving the confirm page clears the entered code and password and reopens the input page.
    /// </summary>
    public void CloseInheritOkPage()
    {
        _InheritOkPage.gameObject.SetActive(false);
        TempName = string.Empty;
        TempPwd = string.Empty;
        OpenInheritHomePage();
    }

    /// <summary>
    /// The bind and upload pages both return to the first page when closed.
    /// </summary>
    public void CloseBindHomePage()
    {
        _BindHometPanel.gameObject.SetActive(false);
        OpenInheritPanel();
    }

    public void CloseUploadHomePage()
    {
        _UpdateHomePanel.gameObject.SetActive(false);
        OpenInheritPanel();
    }

    /// <summary>
    /// Closing the upload result also closes the inherit panel and notifies the main UI.
    /// </summary>
    public void CloseUploadConfirmPage()
    {
        _UpdateCompletePanel.gameObject.SetActive(false);
        CloseInheritPanel();

    }

    /// <summary>
    /// Plays the page's scale tween in reverse and hides the page in the same call.
    /// </summary>
    public void UploadCompleteConfrim()
    {
        TweenScale TS = _UpdateCompletePanel.GetComponent<TweenScale>();
        TS.enabled = true;

        TS.ResetToBeginning();
        TS.PlayReverse();

        _UpdateCompletePanel.gameObject.SetActive(false);
    }

    /// <summary>
    /// Same as UploadCompleteConfrim for the bind result page.
    /// </summary>
    public void BindCompleteConfirm()
    {
        TweenScale TS = _BindOKPanel.GetComponent<TweenScale>();
        TS.enabled = true;

        TS.ResetToBeginning();
        TS.PlayReverse();

        _BindOKPanel.gameObject.SetActive(false);

        // Tells the main UI to refresh the player name after binding.
        UI002_Main.Inst.SetPlayerName();
    }

    /// <summary>
    /// Hides the inherit root and tells the main UI that the player has left the bind pages.
    /// </summary>
    public void CloseInheritPanel()
    {
        _InheritPanel.gameObject.SetActive(false);

        UI002_Main.Inst.FromBindPage();
    }
    #endregion

    #region 連線動畫填補視窗
    /// <summary>
    /// 開啟網路連接視窗
    /// </summary>
    public void OpenConnectLoadingPage()
    {
        // Only toggles the overlay. Nothing here counts how many callers have opened it.
        _ServerLoadingAnmPanel.gameObject.SetActive(true);
    }

    /// <summary>
    /// 關閉網路連接視窗
    /// </summary>
    public void CloseConnectLoadingPage()
    {
        // One close hides the overlay even if several callers opened it.
        _ServerLoadingAnmPanel.gameObject.SetActive(false);
    }

    #endregion
}
