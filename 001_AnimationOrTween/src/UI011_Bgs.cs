/*
 * Keeps a static instance and a map of background objects. Open shows only the background whose
 * GameObject name matches the BgMember enum name and hides the rest.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 底下的所有背景物件必須為此Prefab的子物件。
/// </summary>

public class UI011_Bgs : MonoBehaviour {
	
	public static UI011_Bgs Inst;

	private Dictionary<string, GameObject> Bgs 
		= new Dictionary<string, GameObject>();

	public void Awake () {
		Inst = this;
		gameObject.SetActive(false);
	}

	public void Open (BgMember member) {
		foreach (var kPair in Bgs) {
			kPair.Value.SetActive(member.ToString() == kPair.Value.name);
		}
	}

	void Start () {
		
	}
	
	void Update () {
		
	}
}
