using UnityEngine;

public class SolvariaDebug : MonoBehaviour {

	public static SolvariaDebug Inst ;

	//バトルデバッグ用
	public bool StartToDebug = false ;

	public ushort LocalMapTestID = 0 ;

	void Awake(){
		// Inst stays null until this Awake runs. If several instances exist, the last one to wake
		// wins.
		Inst = this ;
	}

	// Use this for initialization
	void Start () {}
	
	// Update is called once per frame
	void Update () {}
}
