/*
 * Floating battle text and progress bars, one per pooled object. Wake caches this style's labels,
 * sprite and tweens and picks a per-frame tracking delegate, which Update runs. Play or
 * InitProgress then places the object on a target, restarts its tweens and shows it. Wake must run
 * before either, since both use the cached references. An instance is free for reuse once its
 * GameObject is inactive.
 */
using UnityEngine;

public class DamageUIInst : MonoBehaviour
{	
	public  DamageUIPool.DmgUIStyle style;
	public Transform TargetPos;
	
	private Vector3 adPos;
	
	
	private UILabel label;
	private UILabel efflabel;
	
	private TweenPosition tp;
	private TweenAlpha ta;
	private TweenScale ts;
	
	private TweenAlpha effta;
	private TweenScale effts;
	
	private bool ProStart;
	private UISprite progress;
	private float TotalTime;
	private float currentTime;
	
	/// <summary>
	/// Set in Wake. It stays null for ItemText, so Update moves nothing for that style.
	/// </summary>
	private TrackingStyle onTracking;
	
	/// <summary>
	/// The pool calls this once after cloning. Skilltext reads children named "text" and "eff",
	/// SimpleProgress reads the "From" sprite, and the other styles read components on this object.
	/// </summary>
	public void Wake()
	{
		switch(style)
		{
			case DamageUIPool.DmgUIStyle.Skilltext:
				label = transform.Find("text").GetComponent<UILabel>();
				efflabel = transform.Find("eff").GetComponent<UILabel>();
				ta = label.GetComponent<TweenAlpha>();
				ts = label.GetComponent<TweenScale>();
				effta = transform.Find("eff").GetComponent<TweenAlpha>();					
				effts = transform.Find("eff").GetComponent<TweenScale>();
				
				onTracking = TrackingB;
				break;
			case DamageUIPool.DmgUIStyle.SimpleProgress:
				onTracking = TrackProgress;
				progress = transform.Find("From").GetComponent<UISprite>();
				break;
			case DamageUIPool.DmgUIStyle.ItemText:
				label = GetComponent<UILabel>();
				ta = GetComponent<TweenAlpha>();
				ts = GetComponent<TweenScale>();
				tp = GetComponent<TweenPosition>();
				break;
			default:
				onTracking = TrackingA;
				label = GetComponent<UILabel>();
				ta = GetComponent<TweenAlpha>();
				ts = GetComponent<TweenScale>();
				tp = GetComponent<TweenPosition>();
				break;
		}
	}
	
	void Update()
	{
		if(onTracking!=null)
			onTracking();
	}
	
	void TrackingA()
	{
		if(TargetPos)
		{
			adPos = BattleMain.Inst.TransPos(TargetPos.position);
			// Only x and z follow the target; y keeps its current value, which leaves vertical
			// motion to the tween.
			transform.position = new Vector3(adPos.x, transform.position.y, adPos.z);
		}
	}
	
	void TrackingB()
	{
		transform.position = BattleMain.Inst.TransPos(TargetPos.position) + Vector3.up * 0.1f;
	}
	
	void TrackProgress()
	{
		if(ProStart)
		{
			TrackingB();
			currentTime += Time.deltaTime;
			// With TotalTime 2 and 0.5 s elapsed, the fill is 0.25. Reaching TotalTime hides the
			// object, which makes it reusable.
			progress.fillAmount = currentTime / TotalTime;
			if(currentTime >= TotalTime)
			{
				gameObject.SetActive(false);
				ProStart  = false;
			}
		}
	}
	
	public void Play(Transform pos, string value)
	{
		transform.position = BattleMain.Inst.TransPos(pos.position);
		label.text = value;
		TargetPos = pos;
		
		switch(style)
		{
			case DamageUIPool.DmgUIStyle.Skilltext:
				efflabel.text = value;
				PlaySkillText();
				break;
			case DamageUIPool.DmgUIStyle.ItemText:
				// Item text uses the target's raw world position and replaces the converted one
				// set above.
				transform.position = pos.position;
				TargetPos = pos;
				PlayDamage();
				break;
			default:
				PlayDamage();
				break;
		}
	}
	
	public void InitProgress(Transform pos, float totalTime)
	{
		ProStart = true;
		TargetPos = pos;
		TotalTime = totalTime;
		currentTime = 0;
	}
	
	public bool IsProgressFinish()
	{
		return currentTime >= TotalTime;
	}
	
	public void DisableProgress()
	{
		ProStart = false;
		gameObject.SetActive(false);
	}
	
	private void PlaySkillText()
	{
		ta.ResetToBeginning();
		ta.PlayForward();
		ts.ResetToBeginning();
		ts.PlayForward();
		
		effta.ResetToBeginning();
		effta.PlayForward();
		effts.ResetToBeginning();
		effts.PlayForward();
		
		transform.Translate(0,0.1f,0);
		
		gameObject.SetActive(true);
	}
	
	private void PlayDamage()
	{
		// Rises from 5.7 to 300 units above the current local position; at local y 10 it tweens
		// from 15.7 to 310.
		tp.from = new Vector3(transform.localPosition.x, 5.7f + transform.localPosition.y, 0);
		tp.to = new Vector3(transform.localPosition.x, 300 + transform.localPosition.y, 0);
		tp.ResetToBeginning();
		tp.PlayForward();
		ta.ResetToBeginning();
		ta.PlayForward();
		ts.ResetToBeginning();
		ts.PlayForward();
		
		// This offset comes after the tween endpoints are captured, so they do not include it.
		transform.Translate(0,0.2f,0);
		
		gameObject.SetActive(true);
	}
	
	/// <summary>
	/// Per-frame tracking of the target position.
	/// </summary>
	public delegate void TrackingStyle();
}
