/*
 * Shows the world map areas, which are children of Areas whose names are numeric area ids. Awake
 * records each id with its object and hides the page. Open labels each area from the world map
 * table and fades the page in, and AreaClick stores a clicked area's id in GameMain.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class UI005_WorldMap : MonoBehaviour {

	public static UI005_WorldMap Inst;
	private List<int> AreaIds = new List<int>();
	private List<GameObject> AreaGameObjs = new List<GameObject>();

	void Awake(){
		Inst = this;
		Transform Areas = transform.Find ("Areas");
		for (int aIdx = 0; aIdx < Areas.childCount; aIdx++) {
			// Convert.ToInt32 throws if a child name is not numeric, so each area child must be
			// named by its id.
			AreaIds.Add (Convert.ToInt32 (Areas.GetChild (aIdx).name));
			AreaGameObjs.Add (Areas.GetChild (aIdx).gameObject);
		}
		this.gameObject.SetActive (false);
	}

	public void Open(){
		for (int f = 0; f < AreaGameObjs.Count; f++) {
			GameObject ga = AreaGameObjs [f];
			int AreaID = 0;
			if (int.TryParse (ga.name, out AreaID)) {
				WorldMapData wmD = DataTableManager.GetWorldMapData ((uint)AreaID);
				ga.transform.Find ("NameLabel").GetComponent<UILabel> ().text = DataTableManager.GetTableString (wmD.NameID);
			}
		}
		UI000_Common.Inst.OpenAlphaMask (0.3f, 1, OpenFinish);
		
	}
	void OpenFinish(){ }
	public void Back(){
		GameMain.Inst.ShowUI (UIMember.UI002_Main);
	}
	public void AreaClick(GameObject Area){
		int TempAreaID = Convert.ToInt32 (Area.name);
		// Clicks on objects whose id was not recorded in Awake are ignored.
		if (AreaIds.Contains(TempAreaID)) {
			GameMain.Inst.WorldAreaID = TempAreaID;
		}
	}
}
