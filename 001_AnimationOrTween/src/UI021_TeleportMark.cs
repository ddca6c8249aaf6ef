/*
 * Dialog for naming a map mark at the slime's current tile. Open saves and fills the labels from
 * the string table. OKClick takes the text in ContentLabel and appends the tile ID, the area ID
 * and that text to three parallel save-data lists, one entry per mark. Close then hides the dialog
 * after a short delay.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UI021_TeleportMark : MonoBehaviour
{
    #region VAR

    //宣告靜態
    public static UI021_TeleportMark Inst;
    private UILabel ContentLabel;
    private UIInput Input;
    private UILabel Title;
    private UILabel CancelBtnLabel;
    private UILabel OKBtnLabel;

    private void Awake()
    {
        Inst = this;
        Title = this.transform.Find("Title").gameObject.GetComponent<UILabel>();
        OKBtnLabel = this.transform.Find("OKBtn/OKBtnLabel").gameObject.GetComponent<UILabel>();
        CancelBtnLabel = this.transform.Find("CanceltBtn/CanceltBtnLabel").gameObject.GetComponent<UILabel>();
        ContentLabel = this.transform.Find("Content").gameObject.GetComponent<UILabel>();
        Input = ContentLabel.GetComponent<UIInput>();
        this.gameObject.SetActive(false);
    }

    public void Open()
    {
        GameMain.Inst.Save();
        ContentLabel.text = DataTableManager.GetTableString(50218);
        Title.text = DataTableManager.GetTableString(50219);
        OKBtnLabel.text = DataTableManager.GetTableString(50064);
        CancelBtnLabel.text = DataTableManager.GetTableString(50062);
        this.gameObject.SetActive(true);
    }

    public void InputSubmit()
    {
    }

    public void OKClick()
    {
        // Nothing happens, not even a sound, unless both the slime unit and its cell exist.
        if (LocalCampStage.Inst.SlimeUint != null)
        {
            if (LocalCampStage.Inst.SlimeUint.Cell != null)
            {
                // Empty text shows a dialog and leaves this dialog open.
                if (ContentLabel.text == string.Empty)
                {
                    UI000_Common.Inst.ShowConfirmDialog(
                        DataTableManager.GetTableString(50247));
                }
                else
                {
                    SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
                    // The cell's object name is parsed as a number, and a non-numeric name makes
                    // Convert.ToUInt32 throw. The three Add calls keep one shared index per mark
                    // across the lists.
                    GameMain.saveData.MapMarkTileID.Add(Convert.ToUInt32(LocalCampStage.Inst.SlimeUint.Cell.name));
					GameMain.saveData.MapMarkSrageID.Add((ushort)GameMain.Inst.LocalAreaID);
					GameMain.saveData.MapMarkDescript.Add(ContentLabel.text);
					StartCoroutine(Close());
                }
            }
        }
    }

    private IEnumerator Close()
    {
        // Hides after 0.1 s rather than in the same frame. StartCoroutine needs this object to be
        // active, as it is while the dialog is shown.
        yield return new WaitForSeconds(0.1f);
        this.gameObject.SetActive(false);
    }

    public void CancelClick()
    {
        SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
        StartCoroutine(Close());
    }

    #endregion VAR
}
