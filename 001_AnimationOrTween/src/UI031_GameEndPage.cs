/*
 * Shows a credits-style end page whose board scrolls upward and then waits for a click to return
 * to the main screen. Awake caches the labels and the board, then calls Open, which fills every
 * label from the string table and starts the board at y = -2000. FixedUpdate raises the board
 * until it reaches y = 0, where it stops and shows the final title and click prompt. The press and
 * release handlers change the scroll speed, and EndClick only acts once the board has stopped,
 * fading out before switching to the main UI.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


using MiniJSON;

public class UI031_GameEndPage : MonoBehaviour 
{
	/// <summary>
	/// Set in Awake, so it points at the most recently awakened instance.
	/// </summary>
	public static UI031_GameEndPage Inst;


	UILabel TitleLabel;
	UILabel PgTitleLabel;
	UILabel ArtTitleLabel;
	UILabel DesTitleLabel;
	UILabel TransTitleLabel;
	UILabel MusiTitleLabel;
	UILabel LastTitle;
	UILabel LastClick;
	UILabel UnderLabelTitle;
	UILabel UnderLabelTitle2;

	UILabel Name0;
	UILabel Name1;
	UILabel Name2;
	UILabel Name3;
	UILabel Name4;
	UILabel Name5;
	UILabel Name6;
	UILabel Name7;
	UILabel Name8;
	UILabel Name9;
	UILabel Name10;
	UILabel Name11;

	Transform BoardTrans;
	/// <summary>
	/// Scroll speed in local units per second; it is reset to 40 on release.
	/// </summary>
	float ScrollFact=40;




	void Awake()
	{
		// Set before any lookups so other code can reach the page right away.
		Inst=this;

		// Each lookup expects this exact child path under the page; a missing child makes Find
		// return null and GetComponent throw.
		TitleLabel=transform.Find("ClearVew/front/Board/TitleLabel").GetComponent<UILabel>();
		PgTitleLabel=transform.Find("ClearVew/front/Board/PgTitleLabel").GetComponent<UILabel>();
		ArtTitleLabel=transform.Find("ClearVew/front/Board/ArtTitleLabel").GetComponent<UILabel>();
		DesTitleLabel=transform.Find("ClearVew/front/Board/DesTitleLabel").GetComponent<UILabel>();
		TransTitleLabel=transform.Find("ClearVew/front/Board/TransTitleLabel").GetComponent<UILabel>();
		MusiTitleLabel=transform.Find("ClearVew/front/Board/MusiTitleLabel").GetComponent<UILabel>();
		LastTitle=transform.Find("ClearVew/front/Board/LastTitle").GetComponent<UILabel>();
		LastClick=transform.Find("ClearVew/front/Board/LastClick").GetComponent<UILabel>();
		UnderLabelTitle=transform.Find("ClearVew/front/Board/UnderLabelTitle").GetComponent<UILabel>();
		UnderLabelTitle2=transform.Find("ClearVew/front/Board/UnderLabelTitle2").GetComponent<UILabel>();

		BoardTrans=transform.Find("ClearVew/front/Board");

		Name0=transform.Find("ClearVew/front/Board/Names/0").GetComponent<UILabel>();
		Name1=transform.Find("ClearVew/front/Board/Names/1").GetComponent<UILabel>();
		Name2=transform.Find("ClearVew/front/Board/Names/2").GetComponent<UILabel>();
		Name3=transform.Find("ClearVew/front/Board/Names/3").GetComponent<UILabel>();
		Name4=transform.Find("ClearVew/front/Board/Names/4").GetComponent<UILabel>();
		Name5=transform.Find("ClearVew/front/Board/Names/5").GetComponent<UILabel>();
		Name6=transform.Find("ClearVew/front/Board/Names/6").GetComponent<UILabel>();
		Name7=transform.Find("ClearVew/front/Board/Names/7").GetComponent<UILabel>();
		Name8=transform.Find("ClearVew/front/Board/Names/8").GetComponent<UILabel>();
		Name9=transform.Find("ClearVew/front/Board/Names/9").GetComponent<UILabel>();
		Name10=transform.Find("ClearVew/front/Board/Names/10").GetComponent<UILabel>();
		Name11=transform.Find("ClearVew/front/Board/Names/11").GetComponent<UILabel>();




		// Deactivated and then reactivated inside Open, so the page always ends Awake active with
		// its board reset.
		gameObject.SetActive(false);
		Open();

	}

	public void Open()
	{
		TitleLabel.text=DataTableManager.GetTableString(50314);
		PgTitleLabel.text=DataTableManager.GetTableString(50315);
		ArtTitleLabel.text=DataTableManager.GetTableString(50317);
		DesTitleLabel.text=DataTableManager.GetTableString(50326);
		TransTitleLabel.text=DataTableManager.GetTableString(50328);
		MusiTitleLabel.text=DataTableManager.GetTableString(50330);
		LastTitle.text=DataTableManager.GetTableString(50334);
		LastClick.text=DataTableManager.GetTableString(50335);
		UnderLabelTitle.text=DataTableManager.GetTableString(50332);
		UnderLabelTitle2.text=DataTableManager.GetTableString(50333);

		// The string-table keys for names sit between the keys used for the section titles, which
		// is why the sequence skips 50317, 50326, 50328 and 50330.
		Name0.text=DataTableManager.GetTableString(50316);
		Name1.text=DataTableManager.GetTableString(50318);
		Name2.text=DataTableManager.GetTableString(50319);
		Name3.text=DataTableManager.GetTableString(50320);
		Name4.text=DataTableManager.GetTableString(50321);
		Name5.text=DataTableManager.GetTableString(50322);
		Name6.text=DataTableManager.GetTableString(50323);
		Name7.text=DataTableManager.GetTableString(50324);
		Name8.text=DataTableManager.GetTableString(50325);
		Name9.text=DataTableManager.GetTableString(50327);
		Name10.text=DataTableManager.GetTableString(50329);
		Name11.text=DataTableManager.GetTableString(50331);





		gameObject.SetActive(true);
		// Starts the board 2000 units below rest; at the default speed of 40 it takes 50 seconds
		// to reach 0.
		BoardTrans.localPosition=new Vector3(0,-2000,0);

	}

	void FixedUpdate()
	{
		if(BoardTrans.localPosition.y<0)
		{
			// Speed scales by elapsed time, so the scroll rate does not depend on the physics
			// step.
			BoardTrans.localPosition=new Vector3(0,BoardTrans.localPosition.y+Time.deltaTime*ScrollFact,0);
		}
		else
		{
			// Clamps any overshoot to exactly 0. The EndClick check relies on y being at least 0
			// here.
			BoardTrans.localPosition=new Vector3(0,0,0);
			LastTitle.gameObject.SetActive(true);
			LastClick.gameObject.SetActive(true);
		}
	}


	public void AddSpeedPress()
	{
		// Compounds on every call without a release: 40, then 120, then 360.
		ScrollFact=ScrollFact*3.0f;
	}

	public void AddSpeedRelease()
	{
		ScrollFact=40;
	}

	public void EndClick()
	{
		// Clicks during the scroll are ignored.
		if(BoardTrans.localPosition.y>=0)
		{
			UI000_Common.Inst.OpenAlphaMask(3,0,(EventDelegate.Callback)null);
			StartCoroutine(WaitForAlpha());
		}
	}

	IEnumerator WaitForAlpha()
	{
		// Waits 3 seconds before switching to the main UI.
		yield return new WaitForSeconds(3);
		GameMain.Inst.ShowUI(UIMember.UI002_Main);
	}


}
