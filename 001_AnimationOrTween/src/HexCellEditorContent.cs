/*
 * Holds editor state for one hex tile. Both Init overloads set the static Inst and TilePos. The
 * three-argument overload also copies a CampMapData row into a new EData and mirrors its tile
 * class and parameters. SetCampBaseTile uses EData.ID to name the object, then places it and the
 * base model under Parent at TilePos. SetDecorate reads EData.TileClass. Both therefore need the
 * three-argument Init first. GetModel loads and instantiates prefabs from Resources.
 */
using System;
using UnityEngine;

public class HexCellEditorContent : MonoBehaviour
{
	/// <summary>
	/// Each Init call overwrites this, so it refers to the most recently initialised tile.
	/// </summary>
	public static HexCellEditorContent Inst;
	private const float TileHeight = 0.7f;
	public Vector3 TilePos;
	public CampMapData CData;
	public string ParamA = string.Empty;
	public string ParamB = string.Empty;
	public HexCoordinates coordinates1;
	public Transform Parent;
	public EditorCampData EData;
	public EditorCampData TempEData;
	private GameObject Decorate;
	private GameObject CampBaseTile;
	public HexCell.TileClass Class;
	public uint ParamC;
	public uint ParamD;
	public uint ParamE;
	public void Init(Vector3 pos)
	{
		HexCellEditorContent.Inst = this;
		this.TilePos = pos;
	}
	public void Init(CampMapData cData, Vector3 pos, Transform parent)
	{
		HexCellEditorContent.Inst = this;
		// InsertData copies the fields one by one, so later edits to EData leave the passed cData
		// unchanged.
		this.EData = new EditorCampData();
		this.InsertData(cData, this.EData);
		this.TilePos = pos;
		this.Parent = parent;
		this.Class = (HexCell.TileClass)cData.TileClass;
		this.ParamA = cData.ParmA;
		this.ParamB = cData.ParmB;
		this.ParamC = cData.ParmC;
		this.ParamD = cData.ParmD;
		this.ParamE = cData.ParmE;
	}
	public void SetDecorate(GameObject obj)
	{
		if (obj != null)
		{
			this.Decorate = obj;
			this.Decorate.transform.SetParent(base.transform, false);
			// Tile classes 1 and 11 get twice the usual 0.7 offset. The tile's world y is added to
			// a local position, so a tile at world y 0.5 gives local y 1.9 here and 1.2 otherwise.
			if (this.EData.TileClass == 1 || this.EData.TileClass == 11)
			{
				this.Decorate.transform.localPosition = new Vector3(0f, base.transform.position.y + 1.4f, 0f);
			}
			else
			{
				this.Decorate.transform.localPosition = new Vector3(0f, base.transform.position.y + 0.7f, 0f);
			}
		}
	}
	public void DeleteDecorate()
	{
		if (this.Decorate)
		{
			// The field keeps its reference after this, but Unity's overloaded bool test treats
			// the destroyed object as false, so a second call does nothing.
			UnityEngine.Object.DestroyImmediate(this.Decorate);
		}
	}
	public void SetCampBaseTile(GameObject BaseTile)
	{
		if (BaseTile != null)
		{
			this.CampBaseTile = BaseTile;
			base.gameObject.name = this.EData.ID.ToString();
			base.transform.parent = this.Parent;
			base.transform.position = this.TilePos;
			BaseTile.transform.parent = base.transform;
			BaseTile.transform.position = this.TilePos;
		}
	}
	public void DeleteCampBaseTile()
	{
		if (this.CampBaseTile)
		{
			UnityEngine.Object.DestroyImmediate(this.CampBaseTile);
		}
	}
	public GameObject GetModel(string Path, string ModelName)
	{
		// Joins the two parts with a slash; for example, Path Tiles and ModelName Grass loads
		// Tiles/Grass. Any failure is logged and returns null.
		UnityEngine.Object @object = Resources.Load(Path + "/" + ModelName);
		if (@object != null)
		{
			GameObject gameObject = UnityEngine.Object.Instantiate(@object) as GameObject;
			if (gameObject != null)
			{
				return gameObject;
			}
			Debug.Log("Instantiate 時出錯 " + Path);
		}
		else
		{
			Debug.Log("模型路徑有錯" + Path + "/" + ModelName);
		}
		return null;
	}
	public void SaveData()
	{
	}
	/// <summary>
	/// Copies all eight row fields from OriginData onto TargetData.
	/// </summary>
	public void InsertData(CampMapData OriginData, CampMapData TargetData)
	{
		TargetData.ID = OriginData.ID;
		TargetData.LocalMapID = OriginData.LocalMapID;
		TargetData.TileClass = OriginData.TileClass;
		TargetData.ParmA = OriginData.ParmA;
		TargetData.ParmB = OriginData.ParmB;
		TargetData.ParmC = OriginData.ParmC;
		TargetData.ParmD = OriginData.ParmD;
		TargetData.ParmE = OriginData.ParmE;
	}
}
