/*
 * Runs the game's client side of a PHP backend. Each public request method first confirms the
 * network is reachable, then starts a coroutine that posts a WWWForm to Server plus a script name
 * and turns the plain-text reply into either a success callback with the raw text or an
 * enumErrorCode. ToCheckConnect gates every request: it checks the device's network state and then
 * pings ServerIP through PingConnect, which sets IsServerConnected before running the
 * continuation. Request coroutines wait on WaitingLoadPage, which drives the loading page and sets
 * the shared ConnectToLong flag when a reply takes too long. All endpoints share one
 * error-callback field that each call replaces, while each endpoint has its own success field. The
 * inherit upload briefly edits GameMain.saveData so its JSON carries the new inherit details, and
 * keeps them locally only once the server accepts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Derives from MonoBehaviour so the request coroutines can be started with StartCoroutine. The
/// component must sit on an active object for those coroutines to run.
/// </summary>
public class DBControlManager : MonoBehaviour
{
    public enumErrorCode ErrorCode;

    //網路狀態
    public const int NotReachable = 0;
    /// <summary>
    /// These values mirror Unity's NetworkReachability and are what ConnectionStatus returns.
    /// ToCheckConnect compares the result only against NotReachable, so both reachable kinds lead
    /// to the same server ping.
    /// </summary>
    public const int ReachableViaLocalAreaNetwork = 1;
    public const int ReachableViaCarrierDataNetwork = 2;

    /// <summary>
    /// The success delegate always gets the server's reply text unparsed. Callers decode it
    /// themselves, because only the listed error replies are intercepted here.
    /// </summary>
    public delegate void OnRequestCallback(string data);
    public delegate void OnRequesErrortCallback(enumErrorCode data);

    //PHPFILK變子
    public const string SAVE_PHP = "save.php";
    /// <summary>
    /// Script names that are appended to Server to build each request URL. SAVE_PHP serves both
    /// GetInheritCode and the inherit bind/upload; the server tells them apart only by the form
    /// fields that are sent.
    /// </summary>
    public const string LOAD_PHP = "load.php";

    public const string GETBOSSINFO_PHP = "getBossInfo.php";
    public const string GETBOSSADWATCH_PHP = "adWatch.php";
    public const string GETBOSSATTACK_PHP = "attackBoss.php";
    public const string GETRANK_PHP = "getRank.php";
    public const string SENDRECEIVE_PHP = "receive.php";
    public const string IAPTEAMUNLOCK_PHP = "iap.php";

    public const string GETMAIL_PHP = "getMail.php";
    public const string DELETEMAIL_PHP = "deleteMail.php";
    public const string READMAIL_PHP = "readMail.php";
    public const string RECEIVEMAIL_PHP = "receiveMail.php";
    public const string SENDMAIL_PHP = "mail.php";
    public const string CHECKNEWMAIL_PHP = "checkMail.php";

    //SERVER變數
    bool ConnectToLong = false;

    //繼承伺服器IP
    public string ServerIP
    {
        // Used only by PingConnect to check reachability, apart from the HTTP root in Server. A
        // host that answers pings but not HTTP passes the gate, and the request then fails inside
        // its own coroutine.
        get { return "203.0.113.10"; }
    }

    //繼承伺服器根目錄
    public string Server
    {
        // Every request URL is this root followed by one of the *_PHP constants, e.g. Server +
        // GETMAIL_PHP. The root must end with a slash for that concatenation to work.
        get { return "http://www.game-server.example/game/"; }
    }

    /// <summary>
    /// Assigned in Awake. PingConnect writes IsServerConnected through this reference rather than
    /// through this, so the instance held here is the one whose connection state is read.
    /// </summary>
    public static DBControlManager Inst;
    /// <summary>
    /// One success callback per endpoint, stored inside the ToCheckConnect continuation just before
    /// its coroutine starts. A second call to the same endpoint before the first finishes replaces
    /// the stored callback, so both replies go to the newer one.
    /// </summary>
    OnRequestCallback onGetInheritCodeCallback;
    OnRequestCallback onInheritCallback;
    OnRequestCallback onGetInfoCallback;
    OnRequestCallback onGetBossInfoCallback;
    OnRequestCallback onGetBossAdWatch;
    OnRequestCallback onSendBossBattleResult;
    OnRequestCallback onGetWorldRankingResult;
    OnRequestCallback onSendWorldBossRewardGet;
    OnRequestCallback onSearchTeamUnlockResult;
    OnRequestCallback onGetMailCallback;
    OnRequestCallback onDeleteMailCallback;
    OnRequestCallback onReadMailCallback;
    OnRequestCallback onReceiveMailCallback;
    OnRequestCallback onSendMailCallback;
    OnRequestCallback onCheckNewMailCallback;

    /// <summary>
    /// The only error sink for all endpoints; every public request method overwrites it.
    /// WaitingLoadPage also calls it on timeout, so whichever caller set it last receives errors
    /// from any coroutine still running.
    /// </summary>
    OnRequesErrortCallback onErrorCallBack;
    /// <summary>
    /// Set to false when a ping starts and to true only when the ping finishes within the wait
    /// limit. ToCheckConnect reads it after PingConnect has run its continuation.
    /// </summary>
    public bool IsServerConnected = false; //判斷是否有喇喇

    private void Awake()
    {
        // Last Awake wins if more than one instance exists. Code that uses Inst before this runs
        // will see null.
        Inst = this;
    }

    #region 引繼碼屬性(Get, Send, Load)
    /// <summary>
    /// Stores the callbacks and starts the coroutine only after the reachability check passes. If
    /// that check fails, the errorCallBack given here is called directly and the stored fields keep
    /// their old values.
    /// </summary>
    public void GetInheritCode(string code, OnRequestCallback callback, OnRequesErrortCallback errorCallBack)
    {
        ToCheckConnect(() =>
        {
            onGetInheritCodeCallback = callback;
            onErrorCallBack = errorCallBack;
            StartCoroutine(IEnumGetInheritCode(code));
        }, errorCallBack);
    }
    /// <summary>
    /// 從server取得對應的Inherit資訊(Code)
    /// </summary>
    /// <param name="code">對應的prefeb code</param>
    IEnumerator IEnumGetInheritCode(string code)
    {
        // Posts only the code field to the save script. IEnumGetInheritCode does not check for any
        // reply values, so every reply that gets through the transport checks goes to the success
        // callback.
        string url = Server + SAVE_PHP;

        WWWForm wwwform = new WWWForm();
        wwwform.AddField("code", code);

        using (WWW www = new WWW(url, wwwform))
        {
            // Runs WaitingLoadPage to completion before going on, so ConnectToLong reflects this
            // request by the time it is tested below.
            yield return StartCoroutine(WaitingLoadPage(www));

            if (www == null)//連線失敗
            {
                onErrorCallBack(enumErrorCode.CONNECT_DISPOSE);
                yield break;
            }

            if (ConnectToLong)
            {
                onErrorCallBack(enumErrorCode.CONNECT_OVERTIME);
                yield break;
            }

            // Yielding the WWW itself resumes once the download has finished; after
            // WaitingLoadPage this normally continues at once.
            yield return www;

            // A transport or HTTP failure ends here with CONNECT_WWWERROR, so the reply text is
            // never read in that case.
            if (www.error != null)
            {
                onErrorCallBack(enumErrorCode.CONNECT_WWWERROR);
                yield break;
            }

            // Reached for any reply that passes the transport checks. The text is handed on
            // exactly as received.
            onGetInheritCodeCallback(www.text);
        }
    }

    /// <summary>
    /// Same gate-then-start pattern as the other requests. The error callback passed here becomes
    /// the shared onErrorCallBack for the upload's reply codes.
    /// </summary>
    public void SendInheritData(string code, string password, string name, OnRequestCallback callback, OnRequesErrortCallback ErrorCallBack)
    {
        ToCheckConnect(() =>
         {
             onInheritCallback = callback;
             onErrorCallBack = ErrorCallBack;
             StartCoroutine(SendBindOrUpdloadData(code, password, name));
         }, ErrorCallBack);
    }

    /// <summary>
    /// 綁定引繼資料(以及上傳玩家數據)
    /// </summary>
    /// <param name="code">引繼碼</param>
    /// <param name="password">密碼</param>
    /// <param name="name">暱稱</param>
    IEnumerator SendBindOrUpdloadData(string code, string password, string name)
    {
        // Binds or updates inherit credentials and uploads the whole save in one request to the
        // save script.
        string url = Server + SAVE_PHP;
        //暫存原本的資料
        string TempInheritName = GameMain.saveData.Inherit_Name;
        string TempInheritCode = GameMain.saveData.Inherit_Code;
        string TempInheritPwd = GameMain.saveData.Inherit_Pwd;
        // The current inherit fields are kept so the live save can be put back once the form has
        // been built.
        long TempInheritTime = GameMain.saveData.Inherit_Time;

        //修改資料
        GameMain.saveData.Inherit_Time = System.DateTime.Now.Ticks;
        // Ticks count 100-nanosecond steps of local time, so the stored timestamp grows with each
        // upload, e.g. an upload one second later stores a value 10,000,000 higher.
        GameMain.saveData.Inherit_Code = code;
        GameMain.saveData.Inherit_Name = name;
        GameMain.saveData.Inherit_Pwd = password;

        WWWForm wwwform = new WWWForm();
        wwwform.AddField("code", code);
        wwwform.AddField("password", password);
        wwwform.AddField("name", name);

        // Serialized after the edits above, so the uploaded JSON already contains the new code,
        // name, password and time even though the local copy is reverted next.
        string jsonData = JsonUtility.ToJson(GameMain.saveData);
        wwwform.AddField("data", jsonData);
        // Kept so that the success path writes back exactly the timestamp the server received, not
        // a fresh one.
        long NewInheritTime = GameMain.saveData.Inherit_Time;

        //送出後先還原，伺服器確認後再寫入
        GameMain.saveData.Inherit_Time = TempInheritTime;
        // Reverting before the network wait means that timeouts, transport errors and every
        // rejection leave GameMain.saveData with the inherit fields it had before the call.
        GameMain.saveData.Inherit_Code = TempInheritCode;
        GameMain.saveData.Inherit_Name = TempInheritName;
        GameMain.saveData.Inherit_Pwd = TempInheritPwd;

        using (WWW www = new WWW(url, wwwform))
        {
            // Waits on the request with the loading page shown. On timeout the error callback is
            // called with CONNECT_OVERTIME, and again by the ConnectToLong check below.
            yield return StartCoroutine(WaitingLoadPage(www));

            if (www == null)//連線失敗
            {
                onErrorCallBack(enumErrorCode.CONNECT_DISPOSE);
                yield break;
            }

            if (ConnectToLong)
            {
                onErrorCallBack(enumErrorCode.CONNECT_OVERTIME);
                yield break;
            }

            yield return www;


            if (www.error != null)
            {
                onErrorCallBack(enumErrorCode.CONNECT_WWWERROR);
                yield break;
            }

            if (ConnectToLong)
            {
                onErrorCallBack(enumErrorCode.CONNECT_OVERTIME);
                yield break;
            }

            // Only this exact reply string counts as acceptance. Any other text, including an
            // empty one, goes through the restore branch.
            if (www.text == "9487")
            {
                // The new inherit fields are written locally only now, using the same values that
                // were serialized into the upload.
                GameMain.saveData.Inherit_Time = NewInheritTime;
                GameMain.saveData.Inherit_Code = code;
                GameMain.saveData.Inherit_Name = name;
                GameMain.saveData.Inherit_Pwd = password;
                // The callback runs before Save, so a callback that reads saveData already sees
                // the new inherit details, but they are persisted only after it returns.
                onInheritCallback(www.text);
                GameMain.Inst.Save();    //存檔碼
            }
            else
            {
                //還原資料階段
                GameMain.saveData.Inherit_Time = TempInheritTime;
                GameMain.saveData.Inherit_Code = TempInheritCode;
                GameMain.saveData.Inherit_Name = TempInheritName;
                GameMain.saveData.Inherit_Pwd = TempInheritPwd;

                // Replies "1" to "4" map to SAVE_NONECODE, SAVE_PWDERROR, SAVE_WAITFORTIME and
                // SAVE_SAMENAME. Anything else is reported as CONNECT_WWW_WARRING.
                if (www.text == "1")//引繼碼null
                {
                    onErrorCallBack(enumErrorCode.SAVE_NONECODE);
                }
                else if (www.text == "2")//密碼錯誤
                {
                    onErrorCallBack(enumErrorCode.SAVE_PWDERROR);
                }
                else if (www.text == "3")//未超過規定時間
                {
                    onErrorCallBack(enumErrorCode.SAVE_WAITFORTIME);
                }
                else if (www.text == "4")//有相同暱稱
                {
                    onErrorCallBack(enumErrorCode.SAVE_SAMENAME);
                }
                else
                {
                    onErrorCallBack(enumErrorCode.CONNECT_WWW_WARRING);
                }
            }
        }
    }

    /// <summary>
    /// The callback is passed to the coroutine as well, but the reply is delivered through
    /// onGetInfoCallback set here.
    /// </summary>
    public void GetInheritData(string code, string password, OnRequestCallback callback, OnRequesErrortCallback errorCallBack)
    {
        ToCheckConnect(() =>
        {
            onGetInfoCallback = callback;
            onErrorCallBack = errorCallBack;
            StartCoroutine(IEnumGetInheritData(code, password, callback));
        }, errorCallBack);
    }

    /// <summary>
    /// 引繼碼資料
    /// </summary>
    /// <param name="code">對應的引繼碼</param>
    /// <param name="password">對應的密碼</param>
    IEnumerator IEnumGetInheritData(string code, string password, OnRequestCallback callback)
    {
        // Posts code and password to the load script. Replies "1" and "2" are errors; any other
        // text goes to the success callback.
        string url = Server + LOAD_PHP;

        WWWForm wwwform = new WWWForm();
        wwwform.AddField("code", code);
        wwwform.AddField("password", password);

        // Writes the inherit code to the Unity console on every load request.
        print("繼承碼 : " + code);

        using (WWW www = new WWW(url, wwwform))
        {
            yield return StartCoroutine(WaitingLoadPage(www));

            if (www == null) //連線失敗
            {
                onErrorCallBack(enumErrorCode.CONNECT_DISPOSE);
                yield break;
            }

            if (ConnectToLong)
            {
                onErrorCallBack(enumErrorCode.CONNECT_OVERTIME);
                yield break;
            }

            yield return www;

            if (www.error != null)
            {
                onErrorCallBack(enumErrorCode.CONNECT_WWWERROR);
                yield break;
            }

            // Both error replies are tested as exact strings, so leading or trailing whitespace
            // from the server would send them to the success callback.
            if (www.text == "1")    //code為空
            {
                onErrorCallBack(enumErrorCode.LOAD_NONECODE);
                yield break;
            }

            if (www.text == "2")    //load週期內
            {
                onErrorCallBack(enumErrorCode.LOAD_LOADIN24HOURS);
                yield break;
            }
            // The reply text is passed on unparsed; turning it into save data is left to the
            // caller.
            onGetInfoCallback(www.text);
        }
    }
    #endregion

    #region BOSS

    /// <summary>
    /// Fetches boss data for an inherit code. Stores the callbacks only after the reachability gate
    /// passes.
    /// </summary>
    public void GetBossInfo(string code, OnRequestCallback callback, OnRequesErrortCallback ErrorCallBack)
    {
        ToCheckConnect(() =>
        {
            onGetBossInfoCallback = callback;
            onErrorCallBack = ErrorCallBack;
            StartCoroutine(IEnumGetBossInfo(code));
        }, ErrorCallBack);
    }

    /// <summary>
    /// Same wait-then-check sequence as the other requests. Replies "1" and "2" mean an empty code
    /// and no matching record.
    /// </summary>
    IEnumerator IEnumGetBossInfo(string code)
    {
        string url = Server + GETBOSSINFO_PHP;

        WWWForm wwwform = new WWWForm();
        wwwform.AddField("code", code);

        using (WWW www = new WWW(url, wwwform))
        {
            yield return StartCoroutine(WaitingLoadPage(www));
            if (www == null) //連線失敗
            {
                onErrorCallBack(enumErrorCode.CONNECT_DISPOSE);
                yield break;
            }
            if (ConnectToLong)
            {
                onErrorCallBack(enumErrorCode.CONNECT_OVERTIME);
                yield break;
            }
            yield return www;
            if (www.error != null)
            {
                onErrorCallBack(enumErrorCode.CONNECT_WWWERROR);
                yield break;
            }
            // The boss, ad-watch, ranking and reward endpoints all use "1" and "2" for these two
            // general errors.
            if (www.text == "1")//引繼碼空
            {
                onErrorCallBack(enumErrorCode.GENERAL_CODEISZERO);
                yield break;
            }
            if (www.text == "2")//找不到引繼碼
            {
                onErrorCallBack(enumErrorCode.GENERAL_NOTFONDDATA);
                yield break;
            }
            // Any reply other than "1" or "2" is treated as boss data.
            onGetBossInfoCallback(www.text);
        }
    }

    /// <summary>
    /// 送出看廣告紀錄 並且 如果前11次無撥放廣告將扣除1次限制次數(補Boss前)
    /// <para>作用:計算Boss掉落Berry</para>
    /// </summary>
    /// <param name="code">引繼碼</param>
    /// <param name="callback">回傳值</param>
    public void GetBossAdWatch(string code, OnRequestCallback callback, OnRequesErrortCallback onErrorCallBack)
    {
        // The parameter has the same name as the field, hence the this. prefix that stores it into
        // the shared error callback.
        ToCheckConnect(() =>
        {
            onGetBossAdWatch = callback;
            this.onErrorCallBack = onErrorCallBack;
            StartCoroutine(IEnumGetBossAdWatch(code));
        }, onErrorCallBack);
    }

    /// <summary>
    /// Posts only the code field to the ad-watch script and uses the same "1"/"2" error replies as
    /// the boss info request.
    /// </summary>
    IEnumerator IEnumGetBossAdWatch(string code)
    {
        string url = Server + GETBOSSADWATCH_PHP;

        WWWForm wwwform = new WWWForm();
        wwwform.AddField("code", code);

        using (WWW www = new WWW(url, wwwform))
        {
            yield return StartCoroutine(WaitingLoadPage(www));
            if (www == null) //連線失敗
            {
                onErrorCallBack(enumErrorCode.CONNECT_DISPOSE);
                yield break;
            }
            if (ConnectToLong)
            {
                onErrorCallBack(enumErrorCode.CONNECT_OVERTIME);
                yield break;
            }
            yield return www;
            if (www.error != null)
            {
                onErrorCallBack(enumErrorCode.CONNECT_WWWERROR);
                yield break;
            }
            if (www.text == "1")//引繼碼空
            {
                onErrorCallBack(enumErrorCode.GENERAL_CODEISZERO);
                yield break;
            }
            if (www.text == "2")//找不到引繼碼
            {
                onErrorCallBack(enumErrorCode.GENERAL_NOTFONDDATA);
                yield break;
            }

            // The returned text goes to the ad-watch callback unparsed.
            onGetBossAdWatch(www.text);
        }
    }


    /// <summary>
    /// 輸入挑戰後,將傷害量輸送至伺服器(Boss補前)
    /// </summary>
    /// <param name="code">引繼碼</param>
    /// <param name="damage">傷害量</param>
    /// <param name="callback">回傳值</param>
    /// <param name="errorCallBack">錯誤回傳值</param>
    public void SendBossBattleResult(string code, int damage, OnRequestCallback callback, OnRequesErrortCallback errorCallBack)
    {
        // Sends one battle's damage total. The error callback is the one that receives the
        // boss-specific rejections below.
        ToCheckConnect(() =>
        {
            onSendBossBattleResult = callback;
            onErrorCallBack = errorCallBack;
            StartCoroutine(IEnumSendBossBattleResult(code, damage));
        }, errorCallBack);
    }

    IEnumerator IEnumSendBossBattleResult(string code, int damage)
    {
        string url = Server + GETBOSSATTACK_PHP;

        WWWForm wwwform = new WWWForm();
        wwwform.AddField("code", code);
        // Damage is sent as its decimal string, e.g. 1500 becomes "1500"; negative values are sent
        // with a leading minus.
        wwwform.AddField("damage", damage.ToString());

        using (WWW www = new WWW(url, wwwform))
        {
            yield return StartCoroutine(WaitingLoadPage(www));
            if (www == null) //連線失敗
            {
                onErrorCallBack(enumErrorCode.CONNECT_DISPOSE);
                yield break;
            }
            if (ConnectToLong)
            {
                onErrorCallBack(enumErrorCode.CONNECT_OVERTIME);
                yield break;
            }
            yield return www;
            if (www.error != null)
            {
                onErrorCallBack(enumErrorCode.CONNECT_WWWERROR);
                yield break;
            }
            if (www.text == "1")//引繼碼空
            {
                onErrorCallBack(enumErrorCode.GENERAL_CODEISZERO);
                yield break;
            }
            if (www.text == "2")//找不到引繼碼
            {
                onErrorCallBack(enumErrorCode.GENERAL_NOTFONDDATA);
                yield break;
            }
            // Replies "3" to "6" are boss-state rejections: boss dead, boss time over, daily
            // attack limit reached, and attacks refused during ad time.
            if (www.text == "3")//BOSS已死亡
            {
                onErrorCallBack(enumErrorCode.BOSSATTACK_BOSSDEAD);
                yield break;
            }
            if (www.text == "4")//BOSS結束時間已到
            {
                onErrorCallBack(enumErrorCode.BOSSATTACK_BOSSTIMEEND);
                yield break;
            }
            if (www.text == "5")//今日攻擊至上限
            {
                onErrorCallBack(enumErrorCode.BOSSATTACK_ATKCOUNTLIMIT);
                yield break;
            }
            if (www.text == "6")//為看廣告時間，拒絕攻擊
            {
                onErrorCallBack(enumErrorCode.BOSSATTACK_ADSTIME);
                yield break;
            }

            // Only replies outside "1" to "6" reach the success callback.
            onSendBossBattleResult(www.text);
        }
    }

    /// <summary>
    /// 取得世界排名資訊(Boss補前)
    /// </summary>
    /// <param name="code">引繼碼</param>
    /// <param name="callback">回傳值</param>
    /// <param name="errorCallBack">錯誤回傳值</param>
    public void GetWorldRankingResult(string code, OnRequestCallback callback, OnRequesErrortCallback errorCallBack)
    {
        // Requests world ranking data for the given code through the reachability gate.
        ToCheckConnect(() =>
        {
            onGetWorldRankingResult = callback;
            onErrorCallBack = errorCallBack;
            StartCoroutine(IEnumGetWorldRankingResult(code));
        }, errorCallBack);
    }

    IEnumerator IEnumGetWorldRankingResult(string code)
    {
        string url = Server + GETRANK_PHP;

        WWWForm wwwform = new WWWForm();
        wwwform.AddField("code", code);

        using (WWW www = new WWW(url, wwwform))
        {
            yield return StartCoroutine(WaitingLoadPage(www));
            if (www == null) //連線失敗
            {
                onErrorCallBack(enumErrorCode.CONNECT_DISPOSE);
                yield break;
            }
            if (ConnectToLong)
            {
                onErrorCallBack(enumErrorCode.CONNECT_OVERTIME);
                yield break;
            }
            yield return www;
            if (www.error != null)
            {
                onErrorCallBack(enumErrorCode.CONNECT_WWWERROR);
                yield break;
            }
            if (www.text == "1")//引繼碼空
            {
                onErrorCallBack(enumErrorCode.GENERAL_CODEISZERO);
                yield break;
            }
            if (www.text == "2")//找不到引繼碼
            {
                onErrorCallBack(enumErrorCode.GENERAL_NOTFONDDATA);
                yield break;
            }
            // Ranking text is handed on as received; the format is defined by the server script.
            onGetWorldRankingResult(www.text);
        }
    }
    /// <summary>
    /// 領取排名獎勵(Berry)(Boss補後)
    /// </summary>
    /// <param name="code">引繼碼</param>
    /// <param name="callback">回傳值</param>
    /// <param name="errorCallback">錯誤回傳值</param>
    public void SendWorldBossRewardGet(string code, OnRequestCallback callback, OnRequesErrortCallback errorCallback)
    {
        // Claims the ranking reward for the code; uses the receive script with the standard
        // "1"/"2" errors.
        ToCheckConnect(() =>
        {
            onSendWorldBossRewardGet = callback;
            onErrorCallBack = errorCallback;
            StartCoroutine(IEnumSendWorldBossRewardGet(code));
        }, errorCallback);
    }

    IEnumerator IEnumSendWorldBossRewardGet(string code)
    {
        string url = Server + SENDRECEIVE_PHP;

        WWWForm wwwform = new WWWForm();
        wwwform.AddField("code", code);

        using (WWW www = new WWW(url, wwwform))
        {
            yield return StartCoroutine(WaitingLoadPage(www));
            if (www == null) //連線失敗
            {
                onErrorCallBack(enumErrorCode.CONNECT_DISPOSE);
                yield break;
            }
            if (ConnectToLong)
            {
                onErrorCallBack(enumErrorCode.CONNECT_OVERTIME);
                yield break;
            }
            yield return www;
            if (www.error != null)
            {
                onErrorCallBack(enumErrorCode.CONNECT_WWWERROR);
                yield break;
            }
            if (www.text == "1")//引繼碼空
            {
                onErrorCallBack(enumErrorCode.GENERAL_CODEISZERO);
                yield break;
            }
            if (www.text == "2")//找不到引繼碼
            {
                onErrorCallBack(enumErrorCode.GENERAL_NOTFONDDATA);
                yield break;
            }
            // A successful claim returns the server text; counting rewards is left to the
            // callback.
            onSendWorldBossRewardGet(www.text);
        }
    }

    /// <summary>
    /// ESLite解鎖購買驗證
    /// </summary>
    /// <param name="code">引繼碼</param>
    /// <param name="quest">隨機字串</param>
    /// <param name="callback">回傳值</param>
    /// <param name="errorCallBack">錯誤回傳值</param>
    public void GetSearchTeamUnlockResult(string code, int quest, OnRequestCallback callback, OnRequesErrortCallback errorCallBack)
    {
        // Verifies a team unlock purchase. quest is posted as an integer form field alongside the
        // code.
        ToCheckConnect(() =>
        {
            onSearchTeamUnlockResult = callback;
            onErrorCallBack = errorCallBack;
            StartCoroutine(IEnumGetSearchTeamUnlockResult(code, quest));
        }, errorCallBack);
    }

    IEnumerator IEnumGetSearchTeamUnlockResult(string code, int quest)
    {
        string url = Server + IAPTEAMUNLOCK_PHP;

        WWWForm wwwform = new WWWForm();
        wwwform.AddField("code", code);
        // WWWForm's integer overload sends the number as its decimal text.
        wwwform.AddField("quest", quest);

        using (WWW www = new WWW(url, wwwform))
        {
            yield return StartCoroutine(WaitingLoadPage(www));
            if (www == null) //連線失敗
            {
                onErrorCallBack(enumErrorCode.CONNECT_DISPOSE);
                yield break;
            }
            if (ConnectToLong)
            {
                onErrorCallBack(enumErrorCode.CONNECT_OVERTIME);
                yield break;
            }
            yield return www;
            if (www.error != null)
            {
                onErrorCallBack(enumErrorCode.CONNECT_WWWERROR);
                yield break;
            }
            // Unlike the other endpoints, this script replies with E01 to E03 for its errors, so
            // plain digit replies go to the success callback.
            if (www.text == "E01")//code為0
            {
                onErrorCallBack(enumErrorCode.GENERAL_CODEISZERO);
                yield break;
            }
            if (www.text == "E02")//解鎖資料有誤
            {
                onErrorCallBack(enumErrorCode.IAPTEAMUNLOCK_QUESTISEMPTY);
                yield break;
            }
            if (www.text == "E03")//無法在DB中找到相對應的資料
            {
                onErrorCallBack(enumErrorCode.GENERAL_NOTFONDDATA);
                yield break;
            }
            // Any reply that is not one of the three E-codes is treated as success.
            onSearchTeamUnlockResult(www.text);
        }
    }
    #endregion
    #region 自己連自己，proc檢查
    /// <summary>
    /// Gate used by every request. It first asks the device whether any network exists, then pings
    /// the server, and runs callback only when IsServerConnected ends up true. IsOpenLoading only
    /// controls whether the ping shows the loading page.
    /// </summary>
    public void ToCheckConnect(EventDelegate.Callback callback, OnRequesErrortCallback fault, bool IsOpenLoading = true)
    {
        // ConnectionStatus returns -1 for unknown states; that is not NotReachable, so such cases
        // go on to the ping.
        int status = ConnectionStatus(); //檢查網路狀態
        if (status == NotReachable)
        {
            if (fault != null)
                fault(enumErrorCode.CONNECT_NOTREACHABLE);
        }
        else
        {
            // The continuation runs once PingConnect ends, whether the ping finished or timed out,
            // so it must read IsServerConnected to tell which.
            CheckServerConnect(() =>
            {
                // Closes the loading page even when the ping was quick enough that it never
                // opened.
                UI000_Common.Inst.CloseConnectLoadingPage();
                if (IsServerConnected)
                {
                    if (callback != null)
                    {
                        callback();
                    }
                }
                else
                {
                    // With no fault handler, the failure is shown to the player as a confirm
                    // dialog using table string 50446, the same text used for CONNECT_DISPOSE.
                    if (fault != null)
                        fault(enumErrorCode.CONNECT_NOTREACHABLE);
                    else
                        UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(50446), null);
                }
            }, IsOpenLoading);
        }
    }

    /// <summary>
    /// 檢查伺服器連線
    /// </summary>
    /// <param name="evn">Func內含 true : 連線成功  false : 連線失敗</param>
    /// <param name="UseLoadingPage">詢問loadingPage要不要有效果</param>
    public void CheckServerConnect(EventDelegate.Callback evn, bool UseLoadingPage = true)
    {
        // Only starts the ping coroutine and returns at once; the result comes back through evn.
        StartCoroutine(PingConnect(evn, UseLoadingPage));
    }
    /// <summary>
    /// Ping伺服器連線
    /// </summary>
    /// <param name="evn">傳回連線結果</param>
    /// <param name="UseLoadingPage">傳入loadingpage</param>
    public IEnumerator PingConnect(EventDelegate.Callback evn, bool UseLoadingPage = true)
    {
        // Reset first so that a timeout leaves the flag false for the continuation.
        Inst.IsServerConnected = false;
        // Pings the fixed ServerIP. This checks ICMP reachability, not whether the PHP scripts
        // respond.
        Ping ping = new Ping(Inst.ServerIP);
        int nTime = 0;

        while (!ping.isDone)
        {
            yield return new WaitForSeconds(0.1f);
            // nTime reaches 2 on the third 0.1-second wait, so the loading page appears only for
            // pings still pending after about 0.3 seconds.
            if (nTime == 2)
            {
                if (UseLoadingPage)
                    UI000_Common.Inst.OpenConnectLoadingPage();
            }

            // The check runs after each wait and before the increment, so it first passes on the
            // 102nd wait, about 10.2 seconds in. evn then runs with IsServerConnected still false.
            if (nTime > 100)
            {
                nTime = 0;
                Debug.Log("連線失敗 : " + ping.time);
                if (evn != null)
                    evn();
                else
                    print("連線回傳EVN是 null 1");
                yield break;
            }
            nTime++;
        }

        // Reached only when the ping finished before the limit; the continuation then sees a
        // connected state.
        Inst.IsServerConnected = true;
        if (evn != null)
            evn();
        else
            print("連線回傳EVN是 null 2");
        yield return ping.time;
    }

    /// <summary>
    /// Waits for a WWW with a timeout and sets ConnectToLong for the calling coroutine. It must be
    /// awaited before the caller checks ConnectToLong.
    /// </summary>
    public IEnumerator WaitingLoadPage(WWW www, bool UseLoadingPage = true)
    {
        // Fast replies that finish within this first 0.3 seconds never open the loading page.
        yield return new WaitForSeconds(0.3f);

        // Reset here for each request, so the caller's ConnectToLong check reflects the request it
        // just made.
        ConnectToLong = false;

        // The loading page is opened only for a request still pending after the first wait, and
        // closed at the end of this block.
        if (!www.isDone)
        {
            if (UseLoadingPage)
                UI000_Common.Inst.OpenConnectLoadingPage();

            int nTime = 0;
            while (!www.isDone)
            {
                yield return new WaitForSeconds(0.1f);
                // Same count as PingConnect: the limit trips after about 102 waits of 0.1 seconds,
                // roughly 10.5 seconds in all with the first 0.3-second wait.
                if (nTime > 100)
                {
                    nTime = 0;
                    ConnectToLong = true;
                    if (UseLoadingPage)
                        UI000_Common.Inst.CloseConnectLoadingPage();
                    // Reports the timeout here. The caller then sees ConnectToLong and reports
                    // CONNECT_OVERTIME through the same callback as well.
                    if (onErrorCallBack != null)
                        onErrorCallBack(enumErrorCode.CONNECT_OVERTIME);
                    yield break;
                }
                nTime++;
            }

            // Closes the loading page only on the normal path; the timeout path has already closed
            // it.
            if (UseLoadingPage)
                UI000_Common.Inst.CloseConnectLoadingPage();
        }
    }

    /// <summary>
    /// 網路連線狀態
    /// </summary>
    /// <returns>0 : 沒有網路, 1 : 利用區域網路連上網際網路, 2 : 透過上網方案連線</returns>
    public static int ConnectionStatus()
    {
        // Reads Unity's reachability, which reports whether a network route exists, not whether
        // the server answers.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            return NotReachable;
        }
        else if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
        {
            return ReachableViaLocalAreaNetwork;
        }
        else if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork)
        {
            return ReachableViaCarrierDataNetwork;
        }
        // Returned for any reachability value not matched above; callers treat it as reachable.
        return -1;
    }

    #endregion
    #region 郵件系統
    /// <summary>
    /// 取得自己信件
    /// </summary>
    /// <param name="code">引繼碼</param>
    /// <param name="pwd">密碼</param>
    /// <param name="callback">回傳值(String)</param>
    /// <param name="ErrorCallBack">錯誤回傳值(enumErrorCode)</param>
    public void GetMail(string code, string pwd, OnRequestCallback callback, OnRequesErrortCallback ErrorCallBack)
    {
        // Fetches the player's mail with code and password. Replies "1" to "4" are credential
        // errors.
        ToCheckConnect(() =>
        {
            onGetMailCallback = callback;
            onErrorCallBack = ErrorCallBack;
            StartCoroutine(IEnumGetMail(code, pwd));
        }, ErrorCallBack);
    }

    IEnumerator IEnumGetMail(string code, string pwd)
    {
        string url = Server + GETMAIL_PHP;

        WWWForm wwwform = new WWWForm();
        wwwform.AddField("code", code);
        wwwform.AddField("password", pwd);

        using (WWW www = new WWW(url, wwwform))
        {
            yield return StartCoroutine(WaitingLoadPage(www));
            if (www == null) //連線失敗
            {
                onErrorCallBack(enumErrorCode.CONNECT_DISPOSE);
                yield break;
            }
            if (ConnectToLong)
            {
                onErrorCallBack(enumErrorCode.CONNECT_OVERTIME);
                yield break;
            }
            yield return www;
            if (www.error != null)
            {
                onErrorCallBack(enumErrorCode.CONNECT_WWWERROR);
                yield break;
            }

            // Mail scripts use "1" empty code, "2" bad code length, "3" bad password length, "4"
            // account or password not found.
            if (www.text == "1")//code為空
            {
                onErrorCallBack(enumErrorCode.GENERAL_CODEISZERO);
                yield break;
            }

            if (www.text == "2")//code長度
            {
                onErrorCallBack(enumErrorCode.GENERAL_CODESIZEFAULT);
                yield break;
            }

            if (www.text == "3")//pwd長度
            {
                onErrorCallBack(enumErrorCode.GENERAL_PWDLENGHTFAULT);
                yield break;
            }

            if (www.text == "4")//找無此帳號
            {
                onErrorCallBack(enumErrorCode.GENERAL_ACCOORPWDFAULT);
                yield break;
            }
            // The mail list text is passed on unparsed.
            onGetMailCallback(www.text);
        }
    }

    /// <summary>
    /// 刪除信件
    /// </summary>
    /// <param name="code">自己的引繼碼</param>
    /// <param name="pwd">自己的密碼</param>
    /// <param name="id">被刪的信件編號</param>
    /// <param name="callback">回傳值</param>
    /// <param name="ErrorCallBack">錯誤回傳值</param>
    public void DeleteMail(string code, string pwd, string id, OnRequestCallback callback, OnRequesErrortCallback ErrorCallBack)
    {
        // Deletes one mail by id after the credential checks; replies "5" and "6" are
        // mail-specific rejections.
        ToCheckConnect(() =>
         {
             onDeleteMailCallback = callback;
             onErrorCallBack = ErrorCallBack;
             StartCoroutine(IEnumDeleteMail(code, pwd, id));
         }, ErrorCallBack);
    }

    IEnumerator IEnumDeleteMail(string code, string pwd, string id)
    {
        string url = Server + DELETEMAIL_PHP;

        WWWForm wwwform = new WWWForm();
        wwwform.AddField("code", code);
        wwwform.AddField("password", pwd);
        wwwform.AddField("id", id);

        using (WWW www = new WWW(url, wwwform))
        {
            yield return StartCoroutine(WaitingLoadPage(www));
            if (www == null) //連線失敗
            {
                onErrorCallBack(enumErrorCode.CONNECT_DISPOSE);
                yield break;
            }
            if (ConnectToLong)
            {
                onErrorCallBack(enumErrorCode.CONNECT_OVERTIME);
                yield break;
            }
            yield return www;
            if (www.error != null)
            {
                onErrorCallBack(enumErrorCode.CONNECT_WWWERROR);
                yield break;
            }

            if (www.text == "1")//code為空
            {
                onErrorCallBack(enumErrorCode.GENERAL_CODEISZERO);
                yield break;
            }

            if (www.text == "2")//code長度
            {
                onErrorCallBack(enumErrorCode.GENERAL_CODESIZEFAULT);
                yield break;
            }

            if (www.text == "3")//pwd長度
            {
                onErrorCallBack(enumErrorCode.GENERAL_PWDLENGHTFAULT);
                yield break;
            }

            if (www.text == "4")//找無此帳號
            {
                onErrorCallBack(enumErrorCode.GENERAL_ACCOORPWDFAULT);
                yield break;
            }

            // "5": no such mail, or it belongs to another player. "6": unread, or an attachment
            // has not been claimed.
            if (www.text == "5")//找不到信件or信件所有人不是自己
            {
                onErrorCallBack(enumErrorCode.MAIL_NOTFINDMAILORNOTSELF);
                yield break;
            }

            if (www.text == "6")//信件未讀or附帶物品未領取
            {
                onErrorCallBack(enumErrorCode.MAIL_NOTREADORHAVEITEM);
                yield break;
            }
            // Replies outside "1" to "6" count as a successful delete.
            onDeleteMailCallback(www.text);
        }
    }
    
    /// <summary>
    /// 讀信
    /// </summary>
    /// <param name="code">引繼碼</param>
    /// <param name="pwd">密碼</param>
    /// <param name="id">信件ID</param>
    /// <param name="callback">回傳值</param>
    /// <param name="ErrorCallBack">錯誤回傳值</param>
    public void ReadMail(string code, string pwd, string id, OnRequestCallback callback, OnRequesErrortCallback ErrorCallBack)
    {
        // Marks or reads one mail by id, with the same reply codes as DeleteMail.
        ToCheckConnect(() =>
         {
             onReadMailCallback = callback;
             onErrorCallBack = ErrorCallBack;
             StartCoroutine(IEnumReadMail(code, pwd, id));
         }, ErrorCallBack);
    }

    IEnumerator IEnumReadMail(string code, string pwd, string id)
    {
        string url = Server + READMAIL_PHP;

        WWWForm wwwform = new WWWForm();
        wwwform.AddField("code", code);
        wwwform.AddField("password", pwd);
        wwwform.AddField("id", id);

        using (WWW www = new WWW(url, wwwform))
        {
            yield return StartCoroutine(WaitingLoadPage(www));
            if (www == null) //連線失敗
            {
                onErrorCallBack(enumErrorCode.CONNECT_DISPOSE);
                yield break;
            }
            if (ConnectToLong)
            {
                onErrorCallBack(enumErrorCode.CONNECT_OVERTIME);
                yield break;
            }
            yield return www;
            if (www.error != null)
            {
                onErrorCallBack(enumErrorCode.CONNECT_WWWERROR);
                yield break;
            }

            if (www.text == "1")//code為空
            {
                onErrorCallBack(enumErrorCode.GENERAL_CODEISZERO);
                yield break;
            }

            if (www.text == "2")//code長度
            {
                onErrorCallBack(enumErrorCode.GENERAL_CODESIZEFAULT);
                yield break;
            }

            if (www.text == "3")//pwd長度
            {
                onErrorCallBack(enumErrorCode.GENERAL_PWDLENGHTFAULT);
                yield break;
            }

            if (www.text == "4")//找無此帳號
            {
                onErrorCallBack(enumErrorCode.GENERAL_ACCOORPWDFAULT);
                yield break;
            }

            if (www.text == "5")//找不到信件or信件所有人不是自己
            {
                onErrorCallBack(enumErrorCode.MAIL_NOTFINDMAILORNOTSELF);
                yield break;
            }

            if (www.text == "6")//信件未讀or附帶物品未領取
            {
                onErrorCallBack(enumErrorCode.MAIL_NOTREADORHAVEITEM);
                yield break;
            }
            // The mail contents come back as raw text for the caller.
            onReadMailCallback(www.text);
        }
    }

    /// <summary>
    /// 領取
    /// </summary>
    /// <param name="code">引繼碼</param>
    /// <param name="pwd">密碼</param>
    /// <param name="id">信件ID</param>
    /// <param name="callback">回傳值</param>
    /// <param name="ErrorCallBack">錯誤回傳值</param>
    public void ReceiveMail(string code, string pwd, string id, OnRequestCallback callback, OnRequesErrortCallback ErrorCallBack)
    {
        // Claims a mail's attachment. Its reply codes match ReadMail's, except for the meaning of
        // "6".
        ToCheckConnect(() =>
        {
            onReceiveMailCallback = callback;
            onErrorCallBack = ErrorCallBack;
            StartCoroutine(IEnumReceiveMail(code, pwd, id));
        }, ErrorCallBack);
    }

    IEnumerator IEnumReceiveMail(string code, string pwd, string id)
    {
        string url = Server + RECEIVEMAIL_PHP;

        WWWForm wwwform = new WWWForm();
        wwwform.AddField("code", code);
        wwwform.AddField("password", pwd);
        wwwform.AddField("id", id);

        using (WWW www = new WWW(url, wwwform))
        {
            yield return StartCoroutine(WaitingLoadPage(www));
            if (www == null) //連線失敗
            {
                onErrorCallBack(enumErrorCode.CONNECT_DISPOSE);
                yield break;
            }
            if (ConnectToLong)
            {
                onErrorCallBack(enumErrorCode.CONNECT_OVERTIME);
                yield break;
            }
            yield return www;
            if (www.error != null)
            {
                onErrorCallBack(enumErrorCode.CONNECT_WWWERROR);
                yield break;
            }

            if (www.text == "1")//code為空
            {
                onErrorCallBack(enumErrorCode.GENERAL_CODEISZERO);
                yield break;
            }

            if (www.text == "2")//code長度
            {
                onErrorCallBack(enumErrorCode.GENERAL_CODESIZEFAULT);
                yield break;
            }

            if (www.text == "3")//pwd長度
            {
                onErrorCallBack(enumErrorCode.GENERAL_PWDLENGHTFAULT);
                yield break;
            }

            if (www.text == "4")//找無此帳號
            {
                onErrorCallBack(enumErrorCode.GENERAL_ACCOORPWDFAULT);
                yield break;
            }

            if (www.text == "5")//找不到信件or信件所有人不是自己
            {
                onErrorCallBack(enumErrorCode.MAIL_NOTFINDMAILORNOTSELF);
                yield break;
            }

            // For this script "6" maps to MAIL_NOTATTACHMENT (no attachment, or already claimed),
            // not the unread error used by delete and read.
            if (www.text == "6")//信件未讀or附帶物品未領取
            {
                onErrorCallBack(enumErrorCode.MAIL_NOTATTACHMENT);
                yield break;
            }
            // Any other reply is the claim result, handed on as text.
            onReceiveMailCallback(www.text);
        }
    }

    /// <summary>
    /// 寄送信件
    /// </summary>
    /// <param name="code">引繼碼</param>
    /// <param name="pwd">密碼</param>
    /// <param name="callback">回傳值(String)</param>
    /// <param name="ErrorCallBack">錯誤回傳值(enumErrorCode)</param>
    public void SendMail(string code, string pwd, string address,string title,string content, OnRequestCallback callback, OnRequesErrortCallback ErrorCallBack)
    {
        // Sends a mail from the given account to address, with title and content.
        ToCheckConnect(() =>
         {
             onSendMailCallback = callback;
             onErrorCallBack = ErrorCallBack;
             StartCoroutine(IEnumSendMail(code, pwd, address,title,content));
         }, ErrorCallBack);
    }

    IEnumerator IEnumSendMail(string code, string pwd,string address,string title,string content)
    {
        string url = Server + SENDMAIL_PHP;

        WWWForm wwwform = new WWWForm();
        wwwform.AddField("code", code);
        wwwform.AddField("password", pwd);
        // The recipient is posted under the field name addressee; reply "5" means no such
        // recipient.
        wwwform.AddField("addressee", address);
        wwwform.AddField("title", title);
        wwwform.AddField("content", content);

        using (WWW www = new WWW(url, wwwform))
        {
            yield return StartCoroutine(WaitingLoadPage(www));
            if (www == null) //連線失敗
            {
                onErrorCallBack(enumErrorCode.CONNECT_DISPOSE);
                yield break;
            }
            if (ConnectToLong)
            {
                onErrorCallBack(enumErrorCode.CONNECT_OVERTIME);
                yield break;
            }
            yield return www;
            if (www.error != null)
            {
                onErrorCallBack(enumErrorCode.CONNECT_WWWERROR);
                yield break;
            }

            if (www.text == "1")//code為空
            {
                onErrorCallBack(enumErrorCode.GENERAL_CODEISZERO);
                yield break;
            }

            if (www.text == "2")//code長度
            {
                onErrorCallBack(enumErrorCode.GENERAL_CODESIZEFAULT);
                yield break;
            }

            if (www.text == "3")//pwd長度
            {
                onErrorCallBack(enumErrorCode.GENERAL_PWDLENGHTFAULT);
                yield break;
            }

            if (www.text == "4")//找無此帳號
            {
                onErrorCallBack(enumErrorCode.GENERAL_ACCOORPWDFAULT);
                yield break;
            }

            if (www.text == "5")//找不到對方
            {
                onErrorCallBack(enumErrorCode.MAIL_NOTFINDADDRESS);
                yield break;
            }
            // Replies outside "1" to "5" count as a successful send.
            onSendMailCallback(www.text);
        }
    }

    /// <summary>
    /// 檢查信件
    /// </summary>
    /// <param name="code">自己的引繼碼</param>
    /// <param name="pwd">自己的密碼</param>
    /// <param name="callback">回傳值</param>
    /// <param name="ErrorCallBack">錯誤回傳值</param>
    public void CheckNewMail(string code, string pwd, OnRequestCallback callback, OnRequesErrortCallback ErrorCallBack)
    {
        // Passes false so the reachability ping never opens the loading page, which lets this
        // check run without blocking the screen.
        ToCheckConnect(() =>
        {
            onCheckNewMailCallback = callback;
            onErrorCallBack = ErrorCallBack;
            StartCoroutine(IEnumCheckNewMail(code, pwd));
        }, ErrorCallBack, false);
    }

    IEnumerator IEnumCheckNewMail(string code, string pwd)
    {
        string url = Server + CHECKNEWMAIL_PHP;

        WWWForm wwwform = new WWWForm();
        wwwform.AddField("code", code);
        wwwform.AddField("password", pwd);

        using (WWW www = new WWW(url, wwwform))
        {
            // false here also keeps the loading page hidden while waiting for the reply.
            yield return StartCoroutine(WaitingLoadPage(www,false));
            if (www == null) //連線失敗
            {
                onErrorCallBack(enumErrorCode.CONNECT_DISPOSE);
                yield break;
            }
            if (ConnectToLong)
            {
                onErrorCallBack(enumErrorCode.CONNECT_OVERTIME);
                yield break;
            }
            yield return www;
            if (www.error != null)
            {
                onErrorCallBack(enumErrorCode.CONNECT_WWWERROR);
                yield break;
            }

            // This script uses "0" for an empty code; a "1" reply goes to the success callback.
            if (www.text == "0")//code為空
            {
                onErrorCallBack(enumErrorCode.GENERAL_CODEISZERO);
                yield break;
            }
            onCheckNewMailCallback(www.text);
        }
    }
    #endregion
    #region 錯誤代碼
    /// <summary>
    /// Maps an error code to display text, either from DataTableManager by string id or from fixed
    /// strings. Codes with no case return string.Empty.
    /// </summary>
    public string GeneralErrorString(enumErrorCode errorCode)
    {
        string erroCodestr = string.Empty;
        // SAVE_WAITFORTIME and LOAD_LOADIN24HOURS both use table string 50349, so players see the
        // same message for both waits.
        switch (errorCode)
        {
            #region 連線層級(0XXXX)
            case enumErrorCode.CONNECT_DISPOSE:
                erroCodestr = DataTableManager.GetTableString(50446);
                break;
            case enumErrorCode.CONNECT_OVERTIME:
                erroCodestr = DataTableManager.GetTableString(50366);
                break;
            case enumErrorCode.CONNECT_NOTREACHABLE:
                erroCodestr = DataTableManager.GetTableString(50202);
                break;
            case enumErrorCode.CONNECT_WWWERROR:
                // The two transport codes return fixed short strings rather than table text.
                erroCodestr = "WWWERROR";
                break;
            case enumErrorCode.CONNECT_WWW_WARRING:
                erroCodestr = "WWW_WRAAING";
                break;
            #endregion
            #region 一般狀況(8XXXX)
            case enumErrorCode.GENERAL_CODEISZERO:
                erroCodestr = DataTableManager.GetTableString(50434);
                break;
            case enumErrorCode.GENERAL_CODESIZEFAULT:
                erroCodestr = "引繼碼長度不正確";
                break;
            case enumErrorCode.GENERAL_PWDLENGHTFAULT:
                erroCodestr = "密碼長度不正確";
                break;
            case enumErrorCode.GENERAL_ACCOORPWDFAULT:
                erroCodestr = "帳號 or 密碼錯誤";
                break;
            case enumErrorCode.GENERAL_NOTFONDDATA:
                erroCodestr = DataTableManager.GetTableString(50433);
                break;
            #endregion
            #region BOSS(3XXXX)
            case enumErrorCode.BOSSATTACK_BOSSDEAD:
                erroCodestr = DataTableManager.GetTableString(50438);
                break;
            case enumErrorCode.BOSSATTACK_BOSSTIMEEND:
                erroCodestr = DataTableManager.GetTableString(50435);
                break;
            case enumErrorCode.BOSSATTACK_ATKCOUNTLIMIT:
                erroCodestr = DataTableManager.GetTableString(50437);
                break;
            case enumErrorCode.BOSSATTACK_ADSTIME:
                erroCodestr = DataTableManager.GetTableString(50443);
                break;
            #endregion
            #region SAVE(4XXXX)
            case enumErrorCode.SAVE_NONECODE:
                erroCodestr = DataTableManager.GetTableString(50367);
                break;
            case enumErrorCode.SAVE_PWDERROR:
                erroCodestr = DataTableManager.GetTableString(50368);
                break;
            case enumErrorCode.SAVE_WAITFORTIME:
                // Shares its text id with LOAD_LOADIN24HOURS below.
                erroCodestr = DataTableManager.GetTableString(50349);
                break;
            case enumErrorCode.SAVE_SAMENAME:
                erroCodestr = DataTableManager.GetTableString(50369);
                break;
            #endregion
            #region LOAD(5XXXX)
            case enumErrorCode.LOAD_NONECODE:
                erroCodestr = DataTableManager.GetTableString(50370);
                break;
            case enumErrorCode.LOAD_LOADIN24HOURS:
                erroCodestr = DataTableManager.GetTableString(50349);
                break;
            #endregion
            #region IAP(9XXXX)
            case enumErrorCode.IAPTEAMUNLOCK_QUESTISEMPTY:
                erroCodestr = "解鎖隊伍資料有錯";
                break;
            #endregion
            #region MAIL(10XXXX)
            case enumErrorCode.MAIL_NOTFINDMAILORNOTSELF:
                erroCodestr = "找無信件 or 信件所有人並不是自己";
                break;
            case enumErrorCode.MAIL_NOTREADORHAVEITEM:
                erroCodestr = "非已讀信件 or 附帶物品未領取";
                break;
            case enumErrorCode.MAIL_NOTATTACHMENT:
                erroCodestr = "信件沒有附帶物品 or 已經領取";
                break;
            case enumErrorCode.MAIL_NOTFINDADDRESS:
                erroCodestr = DataTableManager.GetTableString(50547);
                break;
            #endregion
        }
        // Callers showing this should expect an empty string for any code not listed in the
        // switch.
        return erroCodestr;
    }
    #endregion
}
