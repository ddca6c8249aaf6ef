/*
 * Fills one mission row in a list: Awake caches the child widgets, and Init writes the mission's
 * title, icon and progress into them. Progress comes from two save-data lists read at the same
 * index. MissionActionRecord holds mission IDs, and MissionCourseRecord holds the progress count
 * for each. The mission Type picks the icon, the progress text format and the rule for showing the
 * completed icon and confirm object.
 */
using UnityEngine;

public class MissionSlot : MonoBehaviour {

	void Awake()
	{
		// These lookups must finish before Init runs, because Init writes through the cached
		// fields without null checks.
		_Pic=transform.Find("icon").GetComponent<UISprite>();
		_Title=transform.Find("MissionTitleLabel").GetComponent<UILabel>();
		_Course=transform.Find("MissionTargetLabel").GetComponent<UILabel>();
		_CompleteIcon=transform.Find("FinishIcion").GetComponent<UISprite>();
		_ConfirmObj=transform.Find("Confirm").gameObject;
	}
	
	/// <summary>
	/// Keeps the mission last passed to Init, so other code can tell which mission the row shows.
	/// </summary>
	public MissionData _mData;
	
	
	
	
	private UISprite _Pic;
	private UILabel _Title;
	private UILabel _Course;
	private UISprite _CompleteIcon;
	private GameObject _ConfirmObj;
	
	public void Init(MissionData mData)
	{
		// The icon is cleared first. A Type matching no branch therefore leaves the icon blank
		// rather than showing the previous mission's icon.
		_Pic.spriteName=string.Empty;
		
		_mData=mData;
		
		_Title.text=DataTableManager.GetTableString(mData.Name);
		
		
		//LargerAdventures = 0,LargerKill = 1, LargerCollection = 2, WorldCruiser = 3, WorldHunter = 4
		
		//LargerAdventures
		if (mData.Type==0)
		{
			// Type 0 does not check the save data, so it always shows as complete with the confirm
			// object visible.
			_Pic.spriteName="icon_mission_story";
			_Course.text=DataTableManager.GetTableString(19000);
			_CompleteIcon.gameObject.SetActive(true);
			_ConfirmObj.gameObject.SetActive(true);
		}
		//LargerKill
		else if (mData.Type==1)
		{
			_Pic.spriteName="icon_mission_kill";
			// Scans for the save-data index that holds this mission ID. If none matches, the
			// progress text and both completion objects keep whatever state the row had before.
			for(int a=0; a<GameMain.saveData.MissionActionRecord.Count; a++)
			{
				if (GameMain.saveData.MissionActionRecord[a]==mData.ID)
				{
					// For example, a monster name "Slime" with a record count of 3 and Param 5
					// gives "Slime : 3 / 5".
					string strss=DataTableManager.GetTableString(DataTableManager.GetMonsterData(mData.Request).NameID)
					+" : "+GameMain.saveData.MissionCourseRecord[a].ToString()
					+" / "+mData.Param;
					_Course.text=strss;
						
					// Uses exact equality, so a count above Param does not show as complete.
					if (GameMain.saveData.MissionCourseRecord[a]==mData.Param)
					{
						_CompleteIcon.gameObject.SetActive(true);
						_ConfirmObj.gameObject.SetActive(true);
					}
					else
					{
						_CompleteIcon.gameObject.SetActive(false);
						_ConfirmObj.gameObject.SetActive(false);
					}
					
					break;
				}
			}
		}
		//LargerCollection
		else if (mData.Type==2)
		{
			_Pic.spriteName="icon_mission_collect";
			for(int a=0; a<GameMain.saveData.MissionActionRecord.Count; a++)
			{
				if (GameMain.saveData.MissionActionRecord[a]==mData.ID)
				{
					string strss=DataTableManager.GetTableString(DataTableManager.GetItemData(mData.Request).NameID)
						+" : "+GameMain.saveData.MissionCourseRecord[a].ToString()
							+" / "+mData.Param;
					_Course.text=strss;			
					
					if (GameMain.saveData.MissionCourseRecord[a]==mData.Param)
					{
						_CompleteIcon.gameObject.SetActive(true);
						_ConfirmObj.gameObject.SetActive(true);
					}
					else
					{
						_CompleteIcon.gameObject.SetActive(false);
						_ConfirmObj.gameObject.SetActive(false);
					}
					
					break;
				}
			}			
		}
		//WorldCruiser
		else if (mData.Type==3)
		{
			_Pic.spriteName="icon_mission_area";
			for(int a=0; a<GameMain.saveData.MissionActionRecord.Count; a++)
			{				
				if (GameMain.saveData.MissionActionRecord[a]==mData.ID)
				{
					StageData sd=DataTableManager.GetStageData(mData.Request);
					string strss=DataTableManager.GetTableString(sd.AreaNameID);
					// Substitutes the area name for the {#a} placeholder in the table string.
					_Course.text=DataTableManager.GetTableString(19003).Replace("{#a}", strss); 
		
					// Type 3 counts as complete only when its record equals 1; Param is not used
					// here.
					if (GameMain.saveData.MissionCourseRecord[a]==1)
					{
						_CompleteIcon.gameObject.SetActive(true);
						_ConfirmObj.gameObject.SetActive(true);
					}
					else
					{
						_CompleteIcon.gameObject.SetActive(false);
						_ConfirmObj.gameObject.SetActive(false);
					}
					
					break;
				}
			}			
		}
		else if (mData.Type==4)
		{
			_Pic.spriteName="icon_mission_capture";
			for(int a=0; a<GameMain.saveData.MissionActionRecord.Count; a++)
			{
				if (GameMain.saveData.MissionActionRecord[a]==mData.ID)
				{
					string strss=DataTableManager.GetTableString(DataTableManager.GetMonsterData(mData.Request).NameID)
						+" : "+GameMain.saveData.MissionCourseRecord[a].ToString()
							+" / "+mData.Param;
					// Puts the whole "name : count / Param" text into the {#a} placeholder of
					// another table string.
					_Course.text=DataTableManager.GetTableString(19004).Replace("{#a}", strss); 	
					
					// As with type 1, the shown count is compared with Param.
					if (GameMain.saveData.MissionCourseRecord[a]==mData.Param)
					{
						_CompleteIcon.gameObject.SetActive(true);
						_ConfirmObj.gameObject.SetActive(true);
					}
					else
					{
						_CompleteIcon.gameObject.SetActive(false);
						_ConfirmObj.gameObject.SetActive(false);
					}
					
					break;
				}
			}			
		}
	}
	
	void Update () {
		
	}
}
