/*
 * Makes a speech bubble above a monster on the local camp map and replays it at random intervals.
 * Init spawns the bubble under the camp UI's TalkGroup and keeps its TweenAlpha. Update then
 * follows the monster's "Hp_offset" child in UI space each frame. Update does nothing until Init
 * has created TalkObj.
 */
using UnityEngine;

public class MonsterTalkSelf : MonoBehaviour {

	
	public Transform TalkObj;
	public Transform Talk_offset;
	public TweenAlpha Tween;
	public string TalkString=string.Empty;
	private float TimeCounter = 0;
	private int RandomWaitSecond = 0;
	// Use this for initialization
	void Awake ()
	{
		// The integer Random.Range excludes its upper bound, so the wait is 3 to 19 seconds.
		RandomWaitSecond = Random.Range(3, 20);
	}
	
	public void Init(string TalkStr)
	{
	
		TalkString = TalkStr;
		Talk_offset=transform.Find("Hp_offset");
		
		GameObject Talk=GameMain.Inst.GetModel("Models/Others", "TalkInst");
		Transform trans=Talk.transform;
		trans.parent=UI014_LocalCamp.Inst.TalkGroup.gameObject.transform;
		trans.localPosition=Vector3.zero;
		trans.localRotation=Quaternion.identity;
		trans.localScale=Vector3.one;
		Talk.layer=UI014_LocalCamp.Inst.TalkGroup.gameObject.layer;
		Tween = Talk.GetComponent<TweenAlpha>();
		UILabel label=Talk.transform.Find("Label").GetComponent<UILabel>();
		label.text= TalkString;
		TalkObj=Talk.transform;
		// Starts hidden, and Update activates it the first time the tween is played.
		Talk.SetActive(false);
		
	}	
	
	public void RemoveTalk()
	{
		Destroy(TalkObj.gameObject);
	}
	// Update is called once per frame
	void Update () {
	
		if (TalkObj)
		{
			if(Tween)
			{
				// Time only builds up while the tween component is disabled, so each new wait
				// begins after the previous playback stops.
				if (!Tween.enabled)
				{	
					if(TimeCounter >= RandomWaitSecond)
					{
						Tween.ResetToBeginning();
						Tween.PlayForward();
						Tween.enabled = true;
						TimeCounter =0;
						RandomWaitSecond = Random.Range(3, 20);
						TalkObj.gameObject.SetActive(true);
					}else
					{
						TimeCounter += Time.deltaTime;
					}
				}
			}
	
			Vector3 hpslot=GameMain.Inst.WorldPosTransUIPos(Talk_offset.position,
			                                                GameMain.Inst.UI3DLocalMapCamera.GetComponent<Camera>( ));
		// Raises the bubble 100 UI units above the projected anchor point.
		hpslot.y=hpslot.y+100;
		TalkObj.localPosition=hpslot;
		}
	}
}
