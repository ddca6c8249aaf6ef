/*
 * Opens and closes the item wish pool page. Open fills the shared panel with the bag's items and
 * fades in a mask. Back closes the panel, hides this page and returns to the local camp after a
 * half-second wait.
 */
using UnityEngine;

public class UI038_ItemWishPool : MonoBehaviour
{
    #region Instance
    public static UI038_ItemWishPool Inst;
    #endregion

    private void Awake()
    {
        Inst = this;
    }

    public void Open()
    {
        // The pool is the bag's items in the selector, by the wish pool's own sort.
        ItemWishPoolPanel.Inst.ShowItem(GameMain.Inst.ItemPack, GameMain.Inst.WishPoolSortItem);
        UI000_Common.Inst.OpenAlphaMask(0.3f, 1, null);
    }

    public void Back()
    {
        SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
        UI000_Common.Inst.CloseItemWishPoolPanel();
        gameObject.SetActive(false);
        UI000_Common.Inst.ShowTipLoading(true);
        CorutineInstance.Inst.TimeWaitEventStart(null, 0.5f, OpenLocalCamp);
    }

    private void OpenLocalCamp()
    {
        // The area is set before ShowUI, so the camp opens on the town map.
        GameMain.Inst.LocalAreaID = GameMain.Inst.TOWN_MAP_ID;
        GameMain.Inst.ShowUI(UIMember.UI014_LocalCamp);
    }
}
