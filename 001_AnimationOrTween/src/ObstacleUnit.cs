using UnityEngine;

public class ObstacleUnit : MonoBehaviour {
	
	TileData data;
	public HexCell parentCell;
	protected DmgUnit ObstacleDmg;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	/// <summary>
	/// Subclasses override these hooks; the base keeps the tile data and owning cell.
	/// </summary>
	public virtual void Init(HexCell parent,TileData  TData) {
		data = TData;
		parentCell = parent;
	}
	/// <summary>
	/// Only stores the damage; StartDmg applies it, and the base version does nothing.
	/// </summary>
	public virtual void CatchData(DmgUnit dmg){
		ObstacleDmg = dmg;
	}
	
	public virtual void StartDmg(){}
	
}
