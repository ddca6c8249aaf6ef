/*
 * Pool of reusable battle text and progress widgets, with one template, parent root and list per
 * style. Awake finds templates and roots by child name. Each Show method gets an instance from
 * GetActiveOne and starts it through Play or InitProgress. Instances are recycled by active state.
 */
using UnityEngine;
using System.Collections.Generic;

public class DamageUIPool : MonoBehaviour
{
	public enum DmgUIStyle
	{
		/// <summary>
		/// Declaration order doubles as the index into Text_Inst and PoolRoot, so ColorR is 0 and
		/// SimpleProgress is 5.
		/// </summary>
		ColorR, ColorG, ColorB,
		Skilltext, ItemText, SimpleProgress
	}
	
	private GameObject[] PoolRoot;
	private Dictionary<string, List<DamageUIInst>> Pool;
	private GameObject[] Text_Inst;
	
	void Awake()
	{	
		Text_Inst = new GameObject[]{
			transform.Find("rText").gameObject, transform.Find("gText").gameObject, transform.Find("bText").gameObject,
			transform.Find("sText").gameObject, transform.Find("iText").gameObject, transform.Find("sProgress").gameObject};
		PoolRoot = new GameObject[]{
			transform.Find("PoolR").gameObject,	transform.Find("PoolG").gameObject, transform.Find("PoolB").gameObject,
			transform.Find("PoolS").gameObject,	transform.Find("PoolI").gameObject, transform.Find("PoolSp").gameObject};
		// Keys must equal the enum member names, because GetActiveOne looks lists up by
		// style.ToString().
		Pool = new Dictionary<string, List<DamageUIInst>>(){
			{"ColorR", new List<DamageUIInst>()}, {"ColorG", new List<DamageUIInst>()}, {"ColorB", new List<DamageUIInst>()},
			{"Skilltext", new List<DamageUIInst>()}, {"ItemText", new List<DamageUIInst>()}, {"SimpleProgress", new List<DamageUIInst>()}};
	}
	
	public void ShowDamageUI(Transform pos, int value, DmgUIStyle style)
	{
		DamageUIInst inst = GetActiveOne(style);
		inst.Play(pos, value.ToString());
	}
	public void ShowDamageUI(Transform pos, string value, DmgUIStyle style)
	{
		DamageUIInst inst = GetActiveOne(style);
		inst.Play(pos, value);
	}
	public void ShowSkillText(Transform pos, string value)
	{
		DamageUIInst inst = GetActiveOne(DmgUIStyle.Skilltext);
		inst.Play(pos, value);
	}
	public void ShowItemText(Transform pos, string value)
	{
		DamageUIInst inst = GetActiveOne(DmgUIStyle.ItemText);
		inst.Play(pos, value);
	}
	
	public DamageUIInst ShowSimpleProgress(Transform pos, float totalTime)
	{
		DamageUIInst inst = GetActiveOne(DmgUIStyle.SimpleProgress);
		
		// Shown here before InitProgress, because unlike Play the progress setup does not activate
		// the object itself.
		inst.gameObject.SetActive(true);
		inst.InitProgress(pos, totalTime);
		
		return inst;
	}
	
	private DamageUIInst GetActiveOne(DmgUIStyle style)
	{
		// The first inactive instance is reused. Otherwise the style's template is cloned under
		// its root, woken and added to the list.
		byte i = (byte)style;
		List<DamageUIInst> subPool = Pool[style.ToString()];
		for(int idx = 0; idx < subPool.Count; idx++)
		{
			if(!subPool[idx].gameObject.activeSelf)
				return subPool[idx];
		}
		
		GameObject newone = NGUITools.AddChild(PoolRoot[i], Text_Inst[i]);
		DamageUIInst inst = newone.GetComponent<DamageUIInst>();
		inst.Wake();
		subPool.Add(inst);
		return inst;
	}
}
