/*
 * Shows an icon above an NPC on the camp map for the hint type it is given. Init spawns the icon
 * under TalkGroup and picks its sprite. Update keeps it placed over the NPC's "Hp_offset" child.
 */
using UnityEngine;

public class NPCTipHint : MonoBehaviour {

	public Transform NPCTipObj;
	public Transform offset;
	UISprite spri;
	public enumNPCHintType HintType;
	public void Init(enumNPCHintType Type)
	{
		offset=transform.Find("Hp_offset");
		
		GameObject talkObj=GameMain.Inst.GetModel("Models/Others", "NPCTipInst");
		Transform hpTrans=talkObj.transform;
		hpTrans.parent=UI014_LocalCamp.Inst.TalkGroup.gameObject.transform;
		hpTrans.localPosition=Vector3.zero;
		hpTrans.localRotation=Quaternion.identity;
		hpTrans.localScale=Vector3.one;
		talkObj.layer=UI014_LocalCamp.Inst.TalkGroup.gameObject.layer;
		
		NPCTipObj=talkObj.transform;
		spri=NPCTipObj.transform.Find("Sprite").GetComponent<UISprite>();

		// Some types share an icon. Mission and EmergencyMis both use the question mark, Store and
		// SecretStore both use the store icon, and AbilityTeach and TalentTeach both use the
		// teacher icon.
		if (Type==enumNPCHintType.Chance)
		{
			spri.spriteName="icon_exclamation";
		}
		else if (Type==enumNPCHintType.Mission)
		{
			spri.spriteName="icon_ questionmark";
		}
		else if (Type==enumNPCHintType.Boss)
		{
			spri.spriteName="icon_ boss";
		}
		else if (Type==enumNPCHintType.Store)
		{
			spri.spriteName="icon_ store";
		}
		else if (Type==enumNPCHintType.AbilityTeach)
		{
			spri.spriteName="icon_teacher";
		}
		else if (Type==enumNPCHintType.TalentTeach)
		{
			spri.spriteName="icon_teacher";
		}
		else if (Type==enumNPCHintType.EmergencyMis)
		{
			spri.spriteName="icon_ questionmark";
		}
		else if (Type == enumNPCHintType.SecretStore)
		{
			spri.spriteName="icon_ store";
		}
		else if (Type == enumNPCHintType.WorldBoss)
		{
			spri.spriteName="icon_fighting";
		}
		// Resizes the sprite to the native size of whichever icon was chosen.
		spri.MakePixelPerfect();
		
		
	}	
	
	/// <summary>
	/// Only deactivates the icon, and the NPCTipObj reference stays set. Update still moves the
	/// inactive object, and Init can reuse it.
	/// </summary>
	public void Remove()
	{
		if (NPCTipObj){
			NPCTipObj.gameObject.SetActive(false);
		}
	}
	// Update is called once per frame
	void Update () {
	
		if (NPCTipObj)
		{
			NPCTipObj.localPosition=GameMain.Inst.WorldPosTransUIPos(offset.position,
			                                                         GameMain.Inst.UI3DLocalMapCamera.GetComponent<Camera>( ));
		
		}
	}
	
	/// <summary>
	/// The numeric values do not follow the order of the branches in Init. Matching is by name, so
	/// changing these numbers does not affect the icon choice.
	/// </summary>
	public enum enumNPCHintType{
        Chance = 0,
		Mission = 1,
		Boss = 2,
		Store = 3,
		AbilityTeach = 4,
		WorldBoss = 5,
		TalentTeach = 6,
		EmergencyMis = 7,
		SecretStore = 8
	}
}
