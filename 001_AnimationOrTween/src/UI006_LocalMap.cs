/*
 * Drives the local (area) map screen for the current world. Awake caches the stage containers and
 * the clear-notice widgets. Open/Init then show only the container named after
 * GameMain.Inst.WorldAreaID, and mark each stage node as cleared, new or hidden by comparing its
 * numeric name with the save data's stage IDs. From this map the player either enters an area
 * (LocalAreaClick → GotoArea → OpenLocalCamp) or watches the slime walk between two nodes
 * (NextStage → MovementAnimation). ClearStage plays either the world-cleared notice or the ending
 * sequence. IsMoveing is shared by these paths and blocks clicks and Back while a notice or a walk
 * is in progress.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using EnumTable = EnumTableStructure;

public class UI006_LocalMap : MonoBehaviour {

	public static	UI006_LocalMap		Inst;
	/// <summary>
	/// Children of the "Stages" node, one per world; each is matched by its object name against
	/// WorldAreaID.
	/// </summary>
	List<GameObject>					stages;
	UITexture							BgTexture;
	UILabel								LocalMapName;
	TweenAlpha							Tween;
	UIPanel								Panel;
	/// <summary>
	/// Slime marker spawned by Init on the node of CurrentStageID; NextStage and MovementAnimation
	/// move it, and it is destroyed when leaving the map.
	/// </summary>
	GameObject							Slime;
	/// <summary>
	/// True while the clear notice is shown or the slime is walking; LocalAreaClick and Back return
	/// early while it is set.
	/// </summary>
	bool								IsMoveing;

	// 擊敗全關通知畫面
	GameObject							ClearVew;
	UILabel								ClearVewTitle;
	UILabel								ClearVewContent;
	UILabel								ClearVewBtnLabel;
	TweenScale							ClearVewBoardTs;

	/// <summary>
	/// Stage ID parsed from the clicked node's name; ChangeArea reads it after the confirm dialog
	/// closes.
	/// </summary>
	int									ClickStageID;

	// 擊破關卡演出
	FXMotion 		fx;
	/// <summary>
	/// Second particle effect of the clear notice; ClearAnimation destroys both effects.
	/// </summary>
	FXMotion 		fx1;
	/// <summary>
	/// Ending sequence instance created in StartEDView and destroyed in OnEDEnd.
	/// </summary>
	GameObject		ED;

	/// <summary>
	/// Unity runs Awake only on an active object, so the object must start active; it hides itself
	/// at the end and waits for Open.
	/// </summary>
	void Awake() {

		Inst		= this;
		stages		= new List<GameObject>();
		Transform 	stagesTrans = transform.Find("Stages").transform;
		for (int i = 0; i < stagesTrans.childCount; i++) {
			stages.Add(stagesTrans.GetChild(i).gameObject);
		}
		BgTexture			= transform.Find("Others/Bg").GetComponent<UITexture>();
		Tween				= GetComponent<TweenAlpha>();
		Panel				= GetComponent<UIPanel>();
		LocalMapName		= transform.Find("Others/TitleNamr").GetComponent<UILabel>();

		ClearVew			= transform.Find("ClearVew").gameObject;
		ClearVewTitle		= transform.Find("ClearVew/front/Board/TitleLabel").GetComponent<UILabel>();
		ClearVewContent		= transform.Find("ClearVew/front/Board/ContentLabel").GetComponent<UILabel>();
		ClearVewBtnLabel	= transform.Find("ClearVew/front/Board/BtnObj/Label").GetComponent<UILabel>();
		ClearVewBoardTs		= transform.Find("ClearVew/front/Board/").GetComponent<TweenScale>();

		ClearVew.SetActive(false);
		gameObject.SetActive(false);
	}

	public void Open() {
		Init();
	}

	void Init() {

		// Alpha starts at 0 so the OpenPanelAlpha call at the end fades the panel in over 0.3
		// seconds.
		Panel.alpha				= 0;
		WorldMapData ld			= DataTableManager.GetWorldMapData((uint)GameMain.Inst.WorldAreaID);
		LocalMapName.text		= DataTableManager.GetTableString(ld.NameID);
		BgTexture.mainTexture	= CommonFunction.LoadTextureAsset("Bg/LocalMap/L_" + ld.BgID);

		GameObject currStage	= null;
		for (int i = 0; i < stages.Count; i++) {
			stages[i].SetActive(false);
		}
		// Only the first container whose name equals WorldAreaID is shown; if none matches,
		// currStage stays null and the else branch logs it.
		for (int i = 0; i < stages.Count; i++) {
			if (stages[i].name == GameMain.Inst.WorldAreaID.ToString()) {
				currStage = stages[i];
				currStage.SetActive(true);
				break;
			}
		}
		if (currStage) {
			// First every node and its icons are reset, so a reopened map does not keep state from
			// an earlier visit.
			for (int i = 0; i < currStage.transform.childCount; i++) {
				GameObject obj = currStage.transform.GetChild(i).gameObject;
				obj.SetActive(false);
				obj.transform.Find("NewIcon").gameObject.SetActive(false);
				obj.transform.Find("ClearIcon").gameObject.SetActive(false);
			}
			for (int i = 0; i < currStage.transform.childCount; i++) {
				GameObject	 obj = currStage.transform.GetChild(i).gameObject;
				int			 key = 0;
				// Nodes whose names are not numbers leave key at 0 and are skipped, and stay
				// hidden.
				int.TryParse(obj.name, out key);
				if (key != 0) {
					StageData	sd	= DataTableManager.GetStageData((uint)key);
					UILabel		nl	= obj.transform.Find("NameLabel").GetComponent<UILabel>();
					GameObject  ni	= obj.transform.Find("NewIcon").gameObject;
					GameObject	ci	= obj.transform.Find("ClearIcon").gameObject;
					// 這是已過關的
					if (key < GameMain.saveData.NewestStageID) {
						obj.SetActive(true);
						nl.text = DataTableManager.GetTableString(sd.AreaNameID);
						ci.gameObject.SetActive(true);
					}
					// 這是最新一個未過關
					else if (key == GameMain.saveData.NewestStageID) {
						// 已經完成過該座標
						if (key == GameMain.saveData.CompleteNewestStageID) {
							obj.SetActive(true);
							nl.text = DataTableManager.GetTableString(sd.AreaNameID);
							ci.gameObject.SetActive(true);
						} else {
							obj.SetActive(true);
							nl.text = DataTableManager.GetTableString(sd.AreaNameID);
							ni.gameObject.SetActive(true);
						}
					}
					if (key == GameMain.saveData.CurrentStageID) {
						// The slime is created only once; later Init calls keep the existing
						// instance where it is.
						if (Slime == null) {
							Slime 		= GameMain.Inst.funcShowTheSlime(obj.transform);
						}
					}
				}
			}
		} else {
			print("區域地圖ID有錯 : " + GameMain.Inst.WorldAreaID);
		}
		gameObject.SetActive(true);
		UI000_Common.Inst.OpenPanelAlpha(Panel, 0.3f, (int)EnumState.OpenPanelState.Null);
	}

	void OpenFinish() {
	}

	public void ClearStage() {
		// The ending branch runs only when the newest stage is the table's last stage; otherwise
		// the world-cleared notice is shown.
		if (DataTableManager.GetLastStage().ID == GameMain.saveData.NewestStageID) {
			GameMain.Inst.PLAYER_MONSTER_LEVEL_LIMIT			= 70;	// 過所有世界就週提升玩家等級上限
			GameMain.saveData.PeckLimitUpCount_Energy			= 10;	// 過所有世界就週提升耗體情境可點擊次數上限
			Inst.Open();
			UI002_Main.Inst.CloseSlimeModel();
			StartCoroutine(StartEDView());
		} else {
			print("過世界");
			UI002_Main.Inst.CloseSlimeModel();
			GameMain.Inst.ShowUI(UIMember.UI002_Main);
			GameMain.Inst.toolToggle3DCamera((int)EnumState.enumCamera3D.RitchTextCamera);
			Inst.Open();
			// Set before the notice appears so map clicks are ignored until ClearFinish clears it.
			IsMoveing	= true;
			ClearVew.SetActive(true);
			ClearVewTitle.text		= DataTableManager.GetTableString(50160u);

			StageData TgWorld 		= DataTableManager.GetStageData(GameMain.saveData.NewestStageID);
			// The content template's "{#a}" placeholder is replaced with the name of the world
			// that holds the newest stage.
			ClearVewContent.text	= DataTableManager.GetTableString(50178u).Replace("{#a}", DataTableManager.GetTableString(DataTableManager.GetWorldMapData(TgWorld.WorldID).NameID));

			ClearVewBtnLabel.text	= DataTableManager.GetTableString(50063u);
			// Resetting before PlayForward makes the board scale in again each time the notice is
			// shown.
			ClearVewBoardTs.ResetToBeginning();
			ClearVewBoardTs.PlayForward();


			fx = ParticlePool.Inst.LoadParticle(9813);
			if (fx != null) {
				fx.gameObject.SetActive(true);
				NGUITools.SetLayer(fx.gameObject, (int)EnumState.UI_LAYER.UIPivot);
			}

			fx1 = ParticlePool.Inst.LoadParticle(9814);
			if (fx1 != null) {
				fx1.gameObject.SetActive(true);
				NGUITools.SetLayer(fx1.gameObject, (int)EnumState.UI_LAYER.UIPivot);
			}

			SoundManager.Inst.PlayAudio("Sound/Audio/ClearStage");

		}
	}

	/// <summary>
	/// Starts the ending music and prefab and hooks OnEDEnd to the director's end callback. Both
	/// maps are hidden only if the director component is found.
	/// </summary>
	IEnumerator StartEDView() {
		SoundManager.Inst.PlayMusic("Sound/Music/ED");
		ED					= MonoBehaviour.Instantiate(CommonFunction.LoadGameObject("OPED", "ED"));
		Director_ED Dir		= ED.GetComponentInChildren<Director_ED>();
		if (Dir) {
			Dir.OnEDDirEnd	= OnEDEnd;
			// 關閉大地圖
			Inst.gameObject.SetActive(false);
			// 關閉小地圖
			UI014_LocalCamp.Inst.gameObject.SetActive(false);
		} else {
			print("ED的腳本丟了");
		}
		yield return null;
	}

	void OnEDEnd() {
		if (ED != null) {
			Destroy(ED.gameObject);
		}

		GameMain.Inst.ShowUI(UIMember.UI031_GameEndPage);
	}

	// 擊破關卡演出
	public void ClearAnimation() {

		if (fx != null) {
			Destroy(fx.gameObject);
		}

		if (fx1 != null) {
			Destroy(fx1.gameObject);
		}

		UI000_Common.Inst.OpenPanelAlpha(Panel, 0.3f, (int)EnumState.OpenPanelState.Close, ClearFinish);
	}

	void ClearFinish() {
		// Clearing IsMoveing here re-enables clicks and Back after the notice.
		ClearVew.SetActive(false);
		IsMoveing			= false;
		if (Slime != null) {
			Destroy(Slime);
		}
		UI002_Main.Inst.CloseSlimeModel();
		UI002_Main.Inst.Init();
	}

	public void NextStageTest() {
	}

	/// <summary>
	/// Walks the slime from the previous stage node to the current one. It relies on Init having
	/// created Slime and on a container matching WorldAreaID.
	/// </summary>
	public void NextStage() {
		GameMain.Inst.ShowUI(UIMember.UI002_Main);
		if (UI002_Main.Inst != null) {
			UI002_Main.Inst.CloseSlimeModel();
		}
		Inst.Open();
		GameMain.Inst.toolToggle3DCamera((int)EnumState.enumCamera3D.RitchTextCamera);
		NGUITools.SetLayer(Slime.gameObject, (int)EnumState.UI_LAYER.UI3DPet);
		GameObject currStage	= null;
		for (int i = 0; i < stages.Count; i++) {
			if (stages[i].name == GameMain.Inst.WorldAreaID.ToString()) {
				currStage = stages[i];
				currStage.SetActive(true);
				break;
			}
		}
		// Example: CurrentStageID 12 gives old 11 and cur 12; the walk happens only if both nodes
		// exist in the container.
		ushort old	= (ushort)(GameMain.saveData.CurrentStageID - (ushort)1);
		ushort cur	= (ushort)GameMain.saveData.CurrentStageID;
		GameObject f		= null;
		GameObject t		= null;
		for (int i = 0; i < currStage.transform.childCount; i++) {
			GameObject	 bj = currStage.transform.GetChild(i).gameObject;
			int			 key = 0;
			int.TryParse(bj.name, out key);
			if (key == old) {
				f = bj;
			} else if (key == cur) {
				t = bj;
			}
		}
		if (f != null && t != null) {
			Camera C	= GameMain.Inst.toolGet3DCamera(EnumState.enumCamera3D.UI3DCamera);
			// Node local positions are converted through the UI 3D camera so the slime, which is
			// on the UI3DPet layer, lines up with the UI nodes.
			Vector3 fl	= GameMain.Inst.UIPosTransWorldPos(f.transform.localPosition, C);
			Vector3 tl	= GameMain.Inst.UIPosTransWorldPos(t.transform.localPosition, C);
			Slime.transform.position = fl;
			StartCoroutine(MovementAnimation(fl, tl));
		}
	}

	protected virtual	IEnumerator	MovementAnimation(Vector3 from, Vector3 to) {

		Slime.GetComponentInChildren<Animator>().Play("move");
		float	dis		= Vector3.Distance(from, to);
		bool	IsFinish = false;
		IsMoveing		= true;
		while (!IsFinish) {
			// The slime moves at most 0.03 world units per frame, so a 0.3-unit gap takes 10
			// frames. MoveTowards returns the target exactly once within one step, so the equality
			// test ends the loop.
			Slime.transform.position	= Vector3.MoveTowards(Slime.transform.position, to, 0.03f);
			if (Slime.transform.position == to) {
				IsFinish = true;
			}
			yield return null;
		}
		IsMoveing		= false;
		if (Slime != null) {
			Destroy(Slime);
		}
		UI002_Main.Inst.CloseSlimeModel();
		gameObject.SetActive(false);

		// After the walk the current stage becomes the local area, and the local camp screen
		// opens.
		GameMain.Inst.LocalAreaID = GameMain.saveData.CurrentStageID;
		GameMain.Inst.ShowUI(UIMember.UI014_LocalCamp);
	}

	public void LocalAreaClick(GameObject stage, EventDelegate.Callback CloseBack = null) {
		if (IsMoveing) {
			return;
		}
		// Node names must be numeric; Convert.ToInt32 throws on any other name.
		ClickStageID		= Convert.ToInt32(stage.name);
		// Picking a different stage while a current stage is set asks for confirmation first:
		// "{#a}" becomes the current area name and "{#b}" the target. Confirming calls ChangeArea.
		if (ClickStageID != GameMain.saveData.CurrentStageID && GameMain.saveData.CurrentStageID != 0) {
			string content				= DataTableManager.GetTableString(50128u);
			StageData	cData			= DataTableManager.GetStageData(GameMain.saveData.CurrentStageID);
			StageData	tData			= DataTableManager.GetStageData((ushort)ClickStageID);
			if (cData != null && tData != null) {
				string cStage				= DataTableManager.GetTableString(cData.AreaNameID);
				string tStage				= DataTableManager.GetTableString(tData.AreaNameID);
				content						= content.Replace("{#a}", cStage);
				content						= content.Replace("{#b}", tStage);
				UI000_Common.Inst.ShowQuesConfirmDialog(content, ChangeArea, CloseBack);
			} else {
				print("區域地圖資料有錯 : cData : " + cData + " , tData : " + tData);
			}
		} else if (ClickStageID != 0) {
			GameMain.Inst.LocalAreaID	= ClickStageID;
			// 進去小地圖
			SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
			GotoArea();
		} else {
			print("區域地圖ID有錯 : " + GameMain.Inst.LocalAreaID);
		}
	}

	public void GotoArea() {
		GameMain.saveData.CurrentStageID	= (ushort)GameMain.Inst.LocalAreaID;	// 寫入最後所在過關ID
		// NewestStageID only moves forward, and never to BLACKSEA_MAP_ID. Example: newest 10,
		// entering 12 sets newest 12; entering 8 leaves it at 10.
		if (GameMain.saveData.NewestStageID <= (ushort)GameMain.Inst.LocalAreaID && GameMain.Inst.LocalAreaID != GameMain.Inst.BLACKSEA_MAP_ID) {
			GameMain.saveData.NewestStageID = (ushort)GameMain.Inst.LocalAreaID;	// 開啟新關
		}
		// 有進世界的任務判斷
		for (int i = 0; i < GameMain.saveData.MissionActionRecord.Count; i++) {
			MissionData md	= DataTableManager.GetMissionData(GameMain.saveData.MissionActionRecord[i]);
			if (md != null) {
				if (md.Type == (ushort)EnumTable.TargetType.GotoStage) {
					if (md.Request == GameMain.saveData.CurrentStageID) {
						// MissionCourseRecord is indexed in step with MissionActionRecord; a
						// GotoStage mission whose Request equals the entered stage is marked 1.
						GameMain.saveData.MissionCourseRecord[i] = 1;
					}
				}
			}
		}

		UI000_Common.Inst.ShowTipLoading(true);	// 保證關燈
		// The loading cover is shown first, and the local camp opens after a 0.5 second wait.
		CorutineInstance.Inst.TimeWaitEventStart(null, 0.5f, OpenLocalCamp);
	}

	void OpenLocalCamp() {
		if (Slime) {
			Destroy(Slime);
		}
		gameObject.SetActive(false);
		GameMain.Inst.ShowUI(UIMember.UI014_LocalCamp);
	}

	void ChangeArea() {
		GameMain.Inst.LocalAreaID			= ClickStageID;
		// Changing area resets the saved camp tile to 0 before entering.
		GameMain.saveData.LocalCampTileID	= 0;
		GotoArea();
	}

	public void Back() {
		if (IsMoveing) {
			return;
		}
		// The first callback starts the fade-out; the last one destroys the slime, returns to the
		// main screen and hides this map.
		CorutineInstance.Inst.TimeWaitEventStart(() => {
			UI000_Common.Inst.OpenPanelAlpha(Panel, 0.3f, (int)EnumState.OpenPanelState.Close);
		}, 0, () => {
			if (Slime != null) {
				Destroy(Slime);
			}
			UI002_Main.Inst.FromLocalMapBack();
			gameObject.SetActive(false);
		} );
		SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
	}

	/// <summary>
	/// Returns to the main screen without the fade or sound used by Back.
	/// </summary>
	public void BlackSeaClose() {
		UI002_Main.Inst.FromLocalMapBack();
		gameObject.SetActive(false);
	}
}
