/*
 * Drives a tutorial overlay that shows a titled dialogue, a monster model and optional extra
 * panels under "OtherEnd", chosen by a lesson key. Awake caches child objects. Open sets the texts
 * and layout for the key and shows the panel, then the OpenEnd coroutine slides the dialogue and
 * model in after a short delay. EndLessionClick uses the same key to set save flags and either
 * move on to a sub-step (1_3_1, 1_5_1, 1_6_1, 7_open, 7_2_open) or destroy the model and hide the
 * panel. CurrentLession is the shared state, and each sub-step Open/Close method acts only when it
 * holds the expected key, so the call order matters.
 */
using System.Collections;
using UnityEngine;

public class UI030_NewLession : MonoBehaviour
{
	/// <summary>
	/// Set in Awake; the 7_1 branch of EndLessionClick also calls back through it.
	/// </summary>
	public static UI030_NewLession Inst;

	private UILabel TitleLabel;

	private UILabel ContentLabel;

	/// <summary>
	/// Model created by each Open call and destroyed by the close paths; it is only moved
	/// off-screen while a follow-up panel is shown.
	/// </summary>
	private GameObject _3DUnit;

	private GameObject Dialogue;

	private GameObject UnderGress;

	private GameObject BgObj;

	/// <summary>
	/// Never assigned in this class, so it must be set before the 1_3_1 or 1_5_1 step reads its
	/// Hp_offset child and ListIndex.
	/// </summary>
	public CharacterUnit MonsterUnit;

	private TweenPosition DialogueTween;

	/// <summary>
	/// Lesson key that every branch here compares against; the sub-step methods rewrite it (for
	/// example "1_3" becomes "1_3_1") so a later click matches the right branch.
	/// </summary>
	public string CurrentLession;

	/// <summary>
	/// World positions for the model; TYPE_2 sits higher and is used only by lesson 1_2.
	/// </summary>
	private Vector3 _3DPOS_TYPE_1 = new Vector3(0.394f, -0.975f, -0.8f);

	private Vector3 _3DPOS_TYPE_2 = new Vector3(0.394f, -0.404f, -0.8f);

	/// <summary>
	/// Local positions of the dialogue; Open compares the dialogue's position against these to pick
	/// the slide-in tween's endpoints.
	/// </summary>
	private Vector3 _DIALOGUE_TYPE_1 = new Vector3(-260f, 0f, 0f);

	private Vector3 _DIALOGUE_TYPE_2 = new Vector3(-260f, 650f, 0f);

	/// <summary>
	/// Background offsets; TYPE_1 is the default set by Open, TYPE_2 is used by 1_2 and the
	/// full-screen follow-up panels, TYPE_3 by lessons with an extra panel.
	/// </summary>
	private Vector3 _DIALOGUEBG_TYPE_1 = new Vector3(0f, -900f, 0f);

	private Vector3 _DIALOGUEBG_TYPE_2 = new Vector3(0f, 1339f, 0f);

	private Vector3 _DIALOGUEBG_TYPE_3 = new Vector3(0f, 900f, 0f);

	/// <summary>
	/// Every child path found here must exist or the GetComponent/gameObject calls fail; the panel
	/// ends hidden until Open activates it.
	/// </summary>
	private void Awake()
	{
		Inst = this;
		TitleLabel = base.transform.Find("Dialogue/Title").GetComponent<UILabel>();
		ContentLabel = base.transform.Find("Dialogue/Content").GetComponent<UILabel>();
		Dialogue = base.transform.Find("Dialogue").gameObject;
		UnderGress = base.transform.Find("UnderBg").gameObject;
		BgObj = base.transform.Find("Bg").gameObject;
		DialogueTween = Dialogue.GetComponent<TweenPosition>();
		base.gameObject.SetActive(false);
	}

	/// <summary>
	/// For example, Open("1_2") gives content string 50291, places the dialogue at (-260, 650),
	/// moves the background to TYPE_2, shows OtherEnd/1_2 and hides UnderBg.
	/// </summary>
	public void Open(string LessionStr)
	{
		CurrentLession = LessionStr;
		// Every transform under the model is moved to layer 22, which is the only layer the light
		// made in OpenEnd affects.
		_3DUnit = GameMain.Inst.GetModel("Models/Monster", "monster_158");
		Transform[] componentsInChildren = _3DUnit.GetComponentsInChildren<Transform>(true);
		foreach (Transform transform in componentsInChildren)
		{
			transform.gameObject.layer = 22;
		}
		_3DUnit.layer = 22;
		_3DUnit.transform.localRotation = Quaternion.Euler(0.9f, -168f, -0.000353666f);
		_3DUnit.transform.localScale = new Vector3(0.25f, 0.25f, 0.25f);
		// Defaults set before the branch: lessons that do not override them keep background TYPE_1
		// and a visible UnderBg, and the model stays hidden until OpenEnd.
		BgObj.transform.localPosition = _DIALOGUEBG_TYPE_1;
		UnderGress.SetActive(true);
		_3DUnit.SetActive(false);
		// A key that matches no branch changes no text or position here, so the labels and
		// dialogue keep whatever the previous lesson left.
		if (CurrentLession == "1_1")
		{
			TitleLabel.text = DataTableManager.GetTableString(50289u);
			ContentLabel.text = DataTableManager.GetTableString(50290u);
			_3DUnit.transform.position = _3DPOS_TYPE_1;
			Dialogue.transform.localPosition = _DIALOGUE_TYPE_1;
		}
		else if (CurrentLession == "1_2")
		{
			TitleLabel.text = DataTableManager.GetTableString(50289u);
			ContentLabel.text = DataTableManager.GetTableString(50291u);
			_3DUnit.transform.position = _3DPOS_TYPE_2;
			Dialogue.transform.localPosition = _DIALOGUE_TYPE_2;
			BgObj.transform.localPosition = _DIALOGUEBG_TYPE_2;
			// This panel is closed by NewLession1_2Ans, not by EndLessionClick.
			base.transform.Find("OtherEnd/1_2").gameObject.SetActive(true);
			UnderGress.SetActive(false);
		}
		else if (CurrentLession == "1_3")
		{
			TitleLabel.text = DataTableManager.GetTableString(50289u);
			ContentLabel.text = DataTableManager.GetTableString(50292u);
			_3DUnit.transform.position = _3DPOS_TYPE_1;
			Dialogue.transform.localPosition = _DIALOGUE_TYPE_1;
			base.transform.Find("OtherEnd/1_3").gameObject.SetActive(true);
			// Besides showing its panel, this lesson fills that panel's label.
			base.transform.Find("OtherEnd/1_3/0").GetComponent<UILabel>().text = DataTableManager.GetTableString(50204u);
		}
		else if (CurrentLession == "1_4")
		{
			TitleLabel.text = DataTableManager.GetTableString(50289u);
			ContentLabel.text = DataTableManager.GetTableString(50293u);
			// The 1_4 panel is shown before the model and dialogue are positioned; the order has
			// no effect because nothing here reads them.
			base.transform.Find("OtherEnd/1_4").gameObject.SetActive(true);
			_3DUnit.transform.position = _3DPOS_TYPE_1;
			Dialogue.transform.localPosition = _DIALOGUE_TYPE_1;
			BgObj.transform.localPosition = _DIALOGUEBG_TYPE_3;
		}
		else if (CurrentLession == "1_5")
		{
			TitleLabel.text = DataTableManager.GetTableString(50289u);
			ContentLabel.text = DataTableManager.GetTableString(50294u);
			// Labels 0 to 5 of the 1_5 panel are filled before the panel is activated.
			base.transform.Find("OtherEnd/1_5/0").GetComponent<UILabel>().text = DataTableManager.GetTableString(50003u);
			base.transform.Find("OtherEnd/1_5/1").GetComponent<UILabel>().text = DataTableManager.GetTableString(50004u);
			base.transform.Find("OtherEnd/1_5/2").GetComponent<UILabel>().text = DataTableManager.GetTableString(50005u);
			base.transform.Find("OtherEnd/1_5/3").GetComponent<UILabel>().text = DataTableManager.GetTableString(50007u);
			base.transform.Find("OtherEnd/1_5/4").GetComponent<UILabel>().text = DataTableManager.GetTableString(50006u);
			base.transform.Find("OtherEnd/1_5/5").GetComponent<UILabel>().text = DataTableManager.GetTableString(50295u);
			base.transform.Find("OtherEnd/1_5").gameObject.SetActive(true);
			_3DUnit.transform.position = _3DPOS_TYPE_1;
			Dialogue.transform.localPosition = _DIALOGUE_TYPE_1;
			BgObj.transform.localPosition = _DIALOGUEBG_TYPE_3;
		}
		else if (CurrentLession == "1_6")
		{
			TitleLabel.text = DataTableManager.GetTableString(50289u);
			ContentLabel.text = DataTableManager.GetTableString(50197u);
			_3DUnit.transform.position = _3DPOS_TYPE_1;
			Dialogue.transform.localPosition = _DIALOGUE_TYPE_1;
			BgObj.transform.localPosition = _DIALOGUEBG_TYPE_1;
		}
		else if (CurrentLession == "1_7")
		{
			TitleLabel.text = DataTableManager.GetTableString(50289u);
			ContentLabel.text = DataTableManager.GetTableString(50196u);
			_3DUnit.transform.position = _3DPOS_TYPE_1;
			Dialogue.transform.localPosition = _DIALOGUE_TYPE_1;
			BgObj.transform.localPosition = _DIALOGUEBG_TYPE_1;
		}
		else if (CurrentLession == "2_1")
		{
			TitleLabel.text = DataTableManager.GetTableString(50289u);
			ContentLabel.text = DataTableManager.GetTableString(50296u);
			base.transform.Find("OtherEnd/2_1/0").GetComponent<UILabel>().text = DataTableManager.GetTableString(50297u);
			base.transform.Find("OtherEnd/2_1").gameObject.SetActive(true);
			_3DUnit.transform.position = _3DPOS_TYPE_1;
			Dialogue.transform.localPosition = _DIALOGUE_TYPE_1;
			BgObj.transform.localPosition = _DIALOGUEBG_TYPE_3;
		}
		else if (CurrentLession == "3")
		{
			TitleLabel.text = DataTableManager.GetTableString(50289u);
			ContentLabel.text = DataTableManager.GetTableString(50298u);
			_3DUnit.transform.position = _3DPOS_TYPE_1;
			Dialogue.transform.localPosition = _DIALOGUE_TYPE_1;
		}
		else if (CurrentLession == "4")
		{
			TitleLabel.text = DataTableManager.GetTableString(50289u);
			ContentLabel.text = DataTableManager.GetTableString(50299u);
			base.transform.Find("OtherEnd/4/0").GetComponent<UILabel>().text = DataTableManager.GetTableString(50300u);
			base.transform.Find("OtherEnd/4").gameObject.SetActive(true);
			_3DUnit.transform.position = _3DPOS_TYPE_1;
			Dialogue.transform.localPosition = _DIALOGUE_TYPE_1;
			BgObj.transform.localPosition = _DIALOGUEBG_TYPE_3;
		}
		else if (CurrentLession == "5")
		{
			TitleLabel.text = DataTableManager.GetTableString(50289u);
			ContentLabel.text = DataTableManager.GetTableString(50301u);
			_3DUnit.transform.position = _3DPOS_TYPE_1;
			Dialogue.transform.localPosition = _DIALOGUE_TYPE_1;
			BgObj.transform.localPosition = _DIALOGUEBG_TYPE_1;
		}
		else if (CurrentLession == "5_1")
		{
			TitleLabel.text = DataTableManager.GetTableString(50289u);
			ContentLabel.text = DataTableManager.GetTableString(50302u);
			// The 5_1 panel has a named LvText label as well as a numbered one.
			base.transform.Find("OtherEnd/5_1/LvText").GetComponent<UILabel>().text = DataTableManager.GetTableString(50303u);
			base.transform.Find("OtherEnd/5_1/0").GetComponent<UILabel>().text = DataTableManager.GetTableString(50304u);
			base.transform.Find("OtherEnd/5_1").gameObject.SetActive(true);
			_3DUnit.transform.position = _3DPOS_TYPE_1;
			Dialogue.transform.localPosition = _DIALOGUE_TYPE_1;
			BgObj.transform.localPosition = _DIALOGUEBG_TYPE_3;
		}
		else if (CurrentLession == "6")
		{
			TitleLabel.text = DataTableManager.GetTableString(50289u);
			ContentLabel.text = DataTableManager.GetTableString(50305u);
			_3DUnit.transform.position = _3DPOS_TYPE_1;
			Dialogue.transform.localPosition = _DIALOGUE_TYPE_1;
			BgObj.transform.localPosition = _DIALOGUEBG_TYPE_1;
		}
		else if (CurrentLession == "7")
		{
			TitleLabel.text = DataTableManager.GetTableString(50289u);
			ContentLabel.text = DataTableManager.GetTableString(50306u);
			_3DUnit.transform.position = _3DPOS_TYPE_1;
			Dialogue.transform.localPosition = _DIALOGUE_TYPE_1;
			BgObj.transform.localPosition = _DIALOGUEBG_TYPE_1;
		}
		else if (CurrentLession == "7_1")
		{
			TitleLabel.text = DataTableManager.GetTableString(50289u);
			ContentLabel.text = DataTableManager.GetTableString(50307u);
			_3DUnit.transform.position = _3DPOS_TYPE_1;
			Dialogue.transform.localPosition = _DIALOGUE_TYPE_1;
			BgObj.transform.localPosition = _DIALOGUEBG_TYPE_1;
		}
		else if (CurrentLession == "7_2")
		{
			TitleLabel.text = DataTableManager.GetTableString(50289u);
			ContentLabel.text = DataTableManager.GetTableString(50308u);
			_3DUnit.transform.position = _3DPOS_TYPE_1;
			Dialogue.transform.localPosition = _DIALOGUE_TYPE_1;
			BgObj.transform.localPosition = _DIALOGUEBG_TYPE_1;
		}
		else if (CurrentLession == "7_3")
		{
			TitleLabel.text = DataTableManager.GetTableString(50289u);
			ContentLabel.text = DataTableManager.GetTableString(50309u);
			_3DUnit.transform.position = _3DPOS_TYPE_1;
			Dialogue.transform.localPosition = _DIALOGUE_TYPE_1;
			BgObj.transform.localPosition = _DIALOGUEBG_TYPE_1;
		}
		else if (CurrentLession == "7_4")
		{
			TitleLabel.text = DataTableManager.GetTableString(50289u);
			ContentLabel.text = DataTableManager.GetTableString(50194u);
			_3DUnit.transform.position = _3DPOS_TYPE_1;
			Dialogue.transform.localPosition = _DIALOGUE_TYPE_1;
			BgObj.transform.localPosition = _DIALOGUEBG_TYPE_1;
		}
		else if (CurrentLession == "7_5")
		{
			TitleLabel.text = DataTableManager.GetTableString(50289u);
			ContentLabel.text = DataTableManager.GetTableString(50195u);
			_3DUnit.transform.position = _3DPOS_TYPE_1;
			Dialogue.transform.localPosition = _DIALOGUE_TYPE_1;
			BgObj.transform.localPosition = _DIALOGUEBG_TYPE_1;
		}
		else if (CurrentLession == "8")
		{
			TitleLabel.text = DataTableManager.GetTableString(50289u);
			ContentLabel.text = DataTableManager.GetTableString(50310u);
			_3DUnit.transform.position = _3DPOS_TYPE_1;
			Dialogue.transform.localPosition = _DIALOGUE_TYPE_1;
			BgObj.transform.localPosition = _DIALOGUEBG_TYPE_1;
		}
		else if (CurrentLession == "9")
		{
			TitleLabel.text = DataTableManager.GetTableString(50289u);
			ContentLabel.text = DataTableManager.GetTableString(50311u);
			_3DUnit.transform.position = _3DPOS_TYPE_1;
			Dialogue.transform.localPosition = _DIALOGUE_TYPE_1;
			BgObj.transform.localPosition = _DIALOGUEBG_TYPE_1;
		}
		else if (CurrentLession == "9_1")
		{
			TitleLabel.text = DataTableManager.GetTableString(50289u);
			ContentLabel.text = DataTableManager.GetTableString(50312u);
			_3DUnit.transform.position = _3DPOS_TYPE_1;
			Dialogue.transform.localPosition = _DIALOGUE_TYPE_1;
			BgObj.transform.localPosition = _DIALOGUEBG_TYPE_1;
		}
		else if (CurrentLession == "9_2")
		{
			TitleLabel.text = DataTableManager.GetTableString(50289u);
			ContentLabel.text = DataTableManager.GetTableString(50313u);
			_3DUnit.transform.position = _3DPOS_TYPE_1;
			Dialogue.transform.localPosition = _DIALOGUE_TYPE_1;
			BgObj.transform.localPosition = _DIALOGUEBG_TYPE_1;
		}
		// The tween starts at x = -1350 at the resting y, so the dialogue slides in horizontally;
		// for TYPE_2 it runs from (-1350, 650) to (-260, 650). Disabling its object hides the
		// dialogue until OpenEnd turns it back on. If the position matches neither type, the tween
		// keeps its earlier endpoints.
		if (Dialogue.transform.localPosition == _DIALOGUE_TYPE_1)
		{
			DialogueTween.gameObject.SetActive(false);
			DialogueTween.from = new Vector3(-1350f, _DIALOGUE_TYPE_1.y, 0f);
			DialogueTween.to = new Vector3(_DIALOGUE_TYPE_1.x, _DIALOGUE_TYPE_1.y, 0f);
		}
		else if (Dialogue.transform.localPosition == _DIALOGUE_TYPE_2)
		{
			DialogueTween.gameObject.SetActive(false);
			DialogueTween.from = new Vector3(-1350f, _DIALOGUE_TYPE_2.y, 0f);
			DialogueTween.to = new Vector3(_DIALOGUE_TYPE_2.x, _DIALOGUE_TYPE_2.y, 0f);
		}
		// The panel is activated before StartCoroutine, since Unity cannot start a coroutine on an
		// inactive object.
		base.gameObject.SetActive(true);
		StartCoroutine(OpenEnd());
	}

	/// <summary>
	/// After 0.3 s, replays the dialogue slide from its start. It then adds a directional light
	/// that only lights layer 22 and parents it to the model, so the light is destroyed along with
	/// the model. Last, it slides the model from 0.385 units to the right back to the position Open
	/// chose, over 0.3 s.
	/// </summary>
	private IEnumerator OpenEnd()
	{
		yield return new WaitForSeconds(0.3f);
		DialogueTween.gameObject.SetActive(true);
		DialogueTween.ResetToBeginning();
		DialogueTween.PlayForward();
		GameObject LigObj = new GameObject();
		Light LightComp = LigObj.AddComponent<Light>();
		LightComp.type = LightType.Directional;
		LightComp.renderMode = LightRenderMode.ForceVertex;
		LightComp.cullingMask = 1 << 22;
		LigObj.transform.parent = _3DUnit.transform;
		// Open creates a new model each time, so the TweenPosition added here is always a new one
		// on that model.
		TweenPosition _3DTween = _3DUnit.AddComponent<TweenPosition>();
		_3DTween.from = new Vector3(_3DUnit.transform.position.x + 0.385f, _3DUnit.transform.position.y, _3DUnit.transform.position.z);
		_3DTween.to = new Vector3(_3DUnit.transform.position.x, _3DUnit.transform.position.y, _3DUnit.transform.position.z);
		_3DTween.duration = 0.3f;
		_3DUnit.SetActive(true);
		_3DTween.PlayForward();
	}

	/// <summary>
	/// FlagCloseAll starts true, so any key without its own branch, including "1_4_1", "7_2_open"
	/// or an empty key, falls through to destroying the model and hiding the panel.
	/// </summary>
	public void EndLessionClick()
	{
		bool FlagCloseAll = true;
		// 1_2 is closed only through NewLession1_2Ans, so a click here leaves it open.
		if (CurrentLession == "1_2")
		{
			FlagCloseAll = false;
		}
		else if (CurrentLession == "1_3")
		{
			base.transform.Find("OtherEnd/1_3").gameObject.SetActive(false);
			// The model and dialogue are parked off-screen rather than destroyed, and the
			// follow-up call runs while the key is still "1_3", which NewLession1_3_1Open
			// requires.
			_3DUnit.transform.position = new Vector3(5f, 5f, 8f);
			Dialogue.transform.localPosition = new Vector3(-2000f, 0f, 0f);
			UnderGress.SetActive(false);
			_3DUnit.SetActive(false);
			FlagCloseAll = false;
			NewLession1_3_1Open();
		}
		else if (CurrentLession == "1_4")
		{
			base.transform.Find("OtherEnd/1_4").gameObject.SetActive(false);
			// The key is renamed, but the flag stays true, so the panel still closes on this
			// click.
			CurrentLession = "1_4_1";
		}
		else if (CurrentLession == "1_5")
		{
			base.transform.Find("OtherEnd/1_5").gameObject.SetActive(false);
			_3DUnit.transform.position = new Vector3(5f, 5f, 8f);
			Dialogue.transform.localPosition = new Vector3(-2000f, 0f, 0f);
			BgObj.transform.localPosition = _DIALOGUEBG_TYPE_2;
			UnderGress.SetActive(false);
			_3DUnit.SetActive(false);
			FlagCloseAll = false;
			// Like 1_3, the key must still be "1_5" when NewLession1_5_1Open checks it.
			NewLession1_5_1Open();
		}
		else if (CurrentLession == "1_5_1")
		{
			base.transform.Find("OtherEnd/1_5_1").gameObject.SetActive(false);
		}
		else if (CurrentLession == "1_6")
		{
			_3DUnit.transform.position = new Vector3(5f, 5f, 8f);
			Dialogue.transform.localPosition = new Vector3(-2000f, 0f, 0f);
			BgObj.transform.localPosition = _DIALOGUEBG_TYPE_2;
			UnderGress.SetActive(false);
			_3DUnit.SetActive(false);
			FlagCloseAll = false;
			// NewLession1_6_1Open destroys the model that was just parked off-screen.
			NewLession1_6_1Open();
		}
		else if (CurrentLession == "1_7")
		{
			// Clears the key before the panel closes below.
			CurrentLession = string.Empty;
		}
		else if (CurrentLession == "2_1")
		{
			base.transform.Find("OtherEnd/2_1").gameObject.SetActive(false);
		}
		else if (CurrentLession == "3")
		{
			GameMain.saveData.NewTeachIsOvered_3 = true;
		}
		else if (CurrentLession == "4")
		{
			base.transform.Find("OtherEnd/4").gameObject.SetActive(false);
			GameMain.saveData.NewTeachIsOvered_4 = true;
		}
		else if (CurrentLession == "5")
		{
			GameMain.saveData.NewTeachIsOvered_5 = true;
		}
		else if (CurrentLession == "5_1")
		{
			base.transform.Find("OtherEnd/5_1").gameObject.SetActive(false);
			GameMain.saveData.NewTeachIsOvered_5_1 = true;
		}
		else if (CurrentLession == "6")
		{
			GameMain.saveData.NewTeachIsOvered_6 = true;
		}
		else if (CurrentLession == "7")
		{
			GameMain.saveData.NewTeachIsOvered_7 = true;
			FlagCloseAll = false;
			// Marks lesson 7 done and opens its follow-up with Type 1, which hides no children.
			NewLession7_Open(1);
		}
		else if (CurrentLession == "7_1")
		{
			GameMain.saveData.NewTeachIsOvered_7_1 = true;
			// Only after lesson 7 is done does this choose a follow-up. If both 7_4 and 7_5 are
			// done it closes. If neither is done it opens Type 1. If only 7_4 is missing it opens
			// Type 2, which hides child 1. If only 7_5 is missing it opens Type 3, which hides
			// child 0. If lesson 7 is not done, the flag stays true and the panel closes.
			if (GameMain.saveData.NewTeachIsOvered_7)
			{
				if (GameMain.saveData.NewTeachIsOvered_7_4 && GameMain.saveData.NewTeachIsOvered_7_5)
				{
					FlagCloseAll = true;
				}
				else if (!GameMain.saveData.NewTeachIsOvered_7_4 && !GameMain.saveData.NewTeachIsOvered_7_5)
				{
					Inst.NewLession7_Open(1);
					FlagCloseAll = false;
				}
				else if (!GameMain.saveData.NewTeachIsOvered_7_4)
				{
					Inst.NewLession7_Open(2);
					FlagCloseAll = false;
				}
				else if (!GameMain.saveData.NewTeachIsOvered_7_5)
				{
					Inst.NewLession7_Open(3);
					FlagCloseAll = false;
				}
			}
		}
		else if (CurrentLession == "7_2")
		{
			GameMain.saveData.NewTeachIsOvered_7_2 = true;
			// The key is renamed so a later click matches no branch and closes the panel.
			CurrentLession = "7_2_open";
			FlagCloseAll = false;
			NewLession7_2_Open();
		}
		else if (CurrentLession == "7_3")
		{
			GameMain.saveData.NewTeachIsOvered_7_3 = true;
		}
		else if (CurrentLession == "7_4")
		{
			GameMain.saveData.NewTeachIsOvered_7_4 = true;
		}
		else if (CurrentLession == "7_5")
		{
			GameMain.saveData.NewTeachIsOvered_7_5 = true;
		}
		else if (CurrentLession == "8")
		{
			GameMain.saveData.NewTeachIsOvered_8 = true;
		}
		else if (CurrentLession == "9")
		{
			GameMain.saveData.NewTeachIsOvered_9 = true;
		}
		else if (CurrentLession == "9_1")
		{
			GameMain.saveData.NewTeachIsOvered_9_1 = true;
		}
		else if (CurrentLession == "9_2")
		{
			GameMain.saveData.NewTeachIsOvered_9_2 = true;
		}
		// Destroying the model also removes the light parented to it; OtherEnd panels not hidden
		// in a branch above stay active.
		if (FlagCloseAll)
		{
			if (_3DUnit)
			{
				Object.Destroy(_3DUnit);
			}
			base.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Answer handler shared by two steps: for 1_2 it closes everything here, for 1_5_1 it hands
	/// off to NewLession1_5_1Close, and for any other key it does nothing.
	/// </summary>
	public void NewLession1_2Ans()
	{
		if (CurrentLession == "1_2")
		{
			base.transform.Find("OtherEnd/1_2").gameObject.SetActive(false);
			if (_3DUnit)
			{
				Object.Destroy(_3DUnit);
			}
			base.gameObject.SetActive(false);
		}
		else if (CurrentLession == "1_5_1")
		{
			NewLession1_5_1Close();
		}
	}

	/// <summary>
	/// Runs only while the key is "1_3". It converts the monster's Hp_offset world position into UI
	/// coordinates using BattleMain's main camera, then sets marker 0 to drop onto that point. For
	/// example, a UI point of (100, 200) gives from (100, 260) and to (100, 200).
	/// </summary>
	public void NewLession1_3_1Open()
	{
		if (CurrentLession == "1_3")
		{
			CurrentLession = "1_3_1";
			base.transform.Find("OtherEnd/1_3_1").gameObject.SetActive(true);
			Vector3 vector = GameMain.Inst.WorldPosTransUIPos(MonsterUnit.transform.Find("Hp_offset").position, BattleMain.Inst.MainCam);
			TweenPosition component = base.transform.Find("OtherEnd/1_3_1/0").GetComponent<TweenPosition>();
			component.from = new Vector3(vector.x, vector.y + 60f, 0f);
			component.to = new Vector3(vector.x, vector.y, 0f);
		}
	}

	/// <summary>
	/// Does nothing unless the key is "1_3_1", so it cannot close a different step.
	/// </summary>
	public void NewLession1_3_1Close()
	{
		if (CurrentLession == "1_3_1")
		{
			base.transform.Find("OtherEnd/1_3_1").gameObject.SetActive(false);
			if (_3DUnit)
			{
				Object.Destroy(_3DUnit);
			}
			base.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Runs only while the key is "1_5". It shows the 1_5_1 panel and hides the child named after
	/// the monster's ListIndex, so ListIndex 2 hides "OtherEnd/1_5_1/2".
	/// </summary>
	public void NewLession1_5_1Open()
	{
		if (CurrentLession == "1_5")
		{
			CurrentLession = "1_5_1";
			base.transform.Find("OtherEnd/1_5_1").gameObject.SetActive(true);
			base.transform.Find("OtherEnd/1_5_1/" + MonsterUnit.ListIndex).gameObject.SetActive(false);
		}
	}

	public void NewLession1_5_1Close()
	{
		if (CurrentLession == "1_5_1")
		{
			base.transform.Find("OtherEnd/1_5_1").gameObject.SetActive(false);
			if (_3DUnit)
			{
				Object.Destroy(_3DUnit);
			}
			base.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Unlike 1_3_1 and 1_5_1, this step destroys the model at once and keeps the panel active;
	/// NewLession1_6_1Close later hides it.
	/// </summary>
	public void NewLession1_6_1Open()
	{
		if (CurrentLession == "1_6")
		{
			CurrentLession = "1_6_1";
			base.transform.Find("OtherEnd/1_6_1").gameObject.SetActive(true);
			if (_3DUnit)
			{
				Object.Destroy(_3DUnit);
			}
			base.gameObject.SetActive(true);
		}
	}

	public void NewLession1_6_1Close()
	{
		if (CurrentLession == "1_6_1")
		{
			base.transform.Find("OtherEnd/1_6_1").gameObject.SetActive(false);
			if (_3DUnit)
			{
				Object.Destroy(_3DUnit);
			}
			base.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Sets the key to "7_open" whatever the caller's key was. The model is parked off-screen
	/// instead of destroyed, so a later close path still destroys it. Type 2 hides child 1 and Type
	/// 3 hides child 0; any other value leaves the children as they are.
	/// </summary>
	public void NewLession7_Open(int Type)
	{
		CurrentLession = "7_open";
		if (_3DUnit)
		{
			_3DUnit.transform.position = new Vector3(5f, 5f, 8f);
			_3DUnit.SetActive(false);
		}
		Dialogue.transform.localPosition = new Vector3(-2000f, 0f, 0f);
		BgObj.transform.localPosition = _DIALOGUEBG_TYPE_2;
		UnderGress.SetActive(false);
		base.transform.Find("OtherEnd/7").gameObject.SetActive(true);
		if (Type == 2)
		{
			base.transform.Find("OtherEnd/7/1").gameObject.SetActive(false);
		}
		else if (Type == 3)
		{
			base.transform.Find("OtherEnd/7/0").gameObject.SetActive(false);
		}
		base.gameObject.SetActive(true);
	}

	/// <summary>
	/// Uses the same off-screen layout as NewLession7_Open but shows OtherEnd/7_2; the key stays
	/// "7_2_open", as set by EndLessionClick.
	/// </summary>
	public void NewLession7_2_Open()
	{
		if (_3DUnit)
		{
			_3DUnit.transform.position = new Vector3(5f, 5f, 8f);
			_3DUnit.SetActive(false);
		}
		Dialogue.transform.localPosition = new Vector3(-2000f, 0f, 0f);
		BgObj.transform.localPosition = _DIALOGUEBG_TYPE_2;
		UnderGress.SetActive(false);
		base.transform.Find("OtherEnd/7_2").gameObject.SetActive(true);
		base.gameObject.SetActive(true);
	}

	/// <summary>
	/// Hides every OtherEnd child and the panel, but does not destroy the model or reset
	/// CurrentLession.
	/// </summary>
	public void CloseAllOthers()
	{
		Transform transform = base.transform.Find("OtherEnd");
		for (int i = 0; i < transform.childCount; i++)
		{
			transform.GetChild(i).gameObject.SetActive(false);
		}
		base.gameObject.SetActive(false);
	}
}
