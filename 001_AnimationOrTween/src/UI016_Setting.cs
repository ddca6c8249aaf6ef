/*
 * Awake registers Inst and hides the panel, and Open shows it again. Back starts UI000_Common's
 * alpha mask with CloseFinish as its callback, which switches to the main UI.
 */
using UnityEngine;

public class UI016_Setting : MonoBehaviour {

    public static UI016_Setting Inst;

    public void Awake()
    {
        Inst = this;
        gameObject.SetActive(false);
    }

    public void Open()
    {
        gameObject.SetActive(true);
    }

    public void MusicClick()
    {

    }

    public void VolumeClick()
    {
       
    }

    public void FBClick()
    {
        
    }

    public void GameClick()
    {
       
    }

    public void Back()
    {
        UI000_Common.Inst.OpenAlphaMask(0.3f, 0, CloseFinish);
    }

    private void CloseFinish()
    {
        GameMain.Inst.ShowUI(UIMember.UI002_Main);
    }
}
