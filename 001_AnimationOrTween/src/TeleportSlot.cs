/*
 * Fills one teleport entry from the saved map mark at ListIndex, showing the stage's world icon,
 * area name and description, and names the GameObject after the index.
 */
using UnityEngine;

public class TeleportSlot : MonoBehaviour 
{
    UISprite _Pic;
    UILabel _Title;
    UILabel _Content;

    void Awake()
    {
        _Pic = transform.Find("icon").GetComponent<UISprite>();
        _Title = transform.Find("TitleLabel").GetComponent<UILabel>();
        _Content = transform.Find("ContentLabel").GetComponent<UILabel>();
    }

    public void Init(int ListIndex)
    {
        StageData Mapdata = DataTableManager.GetStageData(GameMain.saveData.MapMarkSrageID[ListIndex]);
        // The sprite name is WorldID followed by "s", e.g. world 2 gives "2s".
        _Pic.spriteName = Mapdata.WorldID + "s";
        _Title.text = DataTableManager.GetTableString(Mapdata.AreaNameID);
        _Content.text = GameMain.saveData.MapMarkDescript[ListIndex];

        name = ListIndex.ToString();
    }
}
