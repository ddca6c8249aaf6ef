/*
 * Offers a rewarded video ad. Open fills the localized title and content and shows the panel, and
 * ViewADs asks ADManager whether a reward ad is ready. The success and failure callbacks hide the
 * loading tip and then either play the ad or show the Tip043 warning. When the ad ends,
 * AdRewardPlayEnd refreshes the local camp UI and closes the panel.
 */
using UnityEngine;
using System.Collections;

//==================== 類別：開啟廣告影片 (Hotel) ====================//
public class UI025_Hotel : MonoBehaviour
{
    //==================== 本Class的Public靜態物件，可以放任何東西讓你的程式可任意使用 ====================//
    public static UI025_Hotel Inst;
    //==================== 這裡放著我等一下會用到的物件(Public靜態，請看API可能已經有了你要的東西) ====================//
    //==================== 這裡放著這個這個情境可以做的事(靜態請參考API) ====================//
    UILabel ContentLabel;//翻譯標籤1
    UILabel Title;//翻譯標籤
    // Awake函式
    void Awake()
    {
        //資源分配
        //本Class的Public靜態物件放進這個自己的實體
        Inst = this;
        //抓取物件欄位
        Title = transform.Find("Title").GetComponent<UILabel>();
        ContentLabel = transform.Find("Content").GetComponent<UILabel>();
        //預設該視窗為關閉狀態
        this.gameObject.SetActive(false);
    }
    // 開啟視窗
    public void Open()
    {
        Title.text = DataTableManager.GetTableString((uint)LocalLabelID.AD1);
        ContentLabel.text = DataTableManager.GetTableString((uint)LocalLabelID.AD0);
        this.gameObject.SetActive(true);
    }

    //延遲後關閉
    IEnumerator Close()
    {
        // Closing waits 0.1 seconds first; both CancelClick and AdRewardPlayEnd close the panel
        // through this coroutine.
        yield return new WaitForSeconds(0.1f);
        this.gameObject.SetActive(false);
    }


    //點按取消鍵觸發
    public void CancelClick()
    {
        SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
        StartCoroutine(Close());
    }


    //看廣告觸發
    public void ViewADs()
    {
        //開啟影片開提示
        print("開始確認影片可否撥放");
        // The loading tip stays up until one of the two callbacks hides it.
        UI000_Common.Inst.ShowTipLoading(true);
        //設定事件
        ADManager.Inst.CheckRewardIsReady(RewardLoadComplete, RewardLoadFault);
    }
    void RewardLoadComplete()
    {
        print("回傳影片下載 - 成功");
        //關開啟影片開提示
        UI000_Common.Inst.ShowTipLoading(false);
        //撥放影片，撥完處理
        ADManager.Inst.ShowRewardAD(AdRewardPlayEnd);
    }
    void RewardLoadFault()
    {
        print("回傳影片下載 - 失敗");
        //關開啟影片開提示
        UI000_Common.Inst.ShowTipLoading(false);
        //開啟警告框，井內文字提示不可這部影片
        UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString((uint)LocalLabelID.Tip043), null);
    }

    /// <summary>
    /// Runs as the end callback passed to ShowRewardAD.
    /// </summary>
    void AdRewardPlayEnd()
    {
        //關開啟影片開提示
        UI000_Common.Inst.ShowTipLoading(false);
        //球畫面呼叫方法更新UI畫面
        UI014_LocalCamp.Inst.ReviewUI();
        //關閉畫面
        StartCoroutine(Close());
    }
}
