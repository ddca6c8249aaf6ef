/*
 * Places a text label under an NPC on the camp map. Init spawns the label under TalkGroup and sets
 * its text. Update then keeps it below the NPC's "buff_3" child until RemoveTalk destroys it.
 */
using UnityEngine;

public class NPCUnderTip : MonoBehaviour {
	public Transform TalkObj;
	public Transform Obj_offset;
	public string LabelString = string.Empty;
	// Use this for initialization
	void Awake () {
	
	}
	
	public void Init(string Str)
	{
	
		LabelString = Str;
		Obj_offset = transform.Find("buff_3");
		
		GameObject Talk = GameMain.Inst.GetModel("Models/Others", "NPCUnderTipInst");
		Transform trans = Talk.transform;
		trans.parent = UI014_LocalCamp.Inst.TalkGroup.gameObject.transform;
		trans.localPosition = Vector3.zero;
		trans.localRotation = Quaternion.identity;
		trans.localScale = Vector3.one;
		Talk.layer = UI014_LocalCamp.Inst.TalkGroup.gameObject.layer;
		UILabel label = Talk.transform.Find("Label").GetComponent<UILabel>();
		label.text = LabelString;
		
		TalkObj = Talk.transform;
	}	
	
	public void RemoveTalk()
	{
		Destroy(TalkObj.gameObject);
	}
	// Update is called once per frame
	void Update () {
	
		if (TalkObj)
		{
		
			// The position converts to Vector4 here and back to Vector3 on assignment, so only x,
			// y and z are kept.
			Vector4 Obj_Label=GameMain.Inst.WorldPosTransUIPos(Obj_offset.position, 
			                                                    GameMain.Inst.UI3DLocalMapCamera.GetComponent<Camera>( ));
			// Places the label 80 UI units below the projected anchor point.
			Obj_Label.y=Obj_Label.y-80;
			TalkObj.localPosition=Obj_Label;
		}
	}
}
