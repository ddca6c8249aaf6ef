/*
 * Displays one monster unit in a grid slot and tracks which unit it holds, through its ID and UID.
 * Init fills the slot in one of two layouts. Normal shows level, evolution count and tier.
 * Illustrated leaves those out and centres the rarity stars. UnUse empties the slot again. The
 * remaining methods switch overlay objects on or off: glow, team number, team and search markers.
 * Init and UnUse also make the slot visible only when its world y is within 2 of zero.
 */
using UnityEngine;

public class MonItemSlot : MonoBehaviour {


	public ItemData iData;
	public PlayerBaseUnit mUnit;
	public uint UID;
	public uint ID;	
	
	UISprite _Pic;
	UISprite _Star;
	UISprite _Attri;
	UISprite  _TierIcon;
	UISprite _OccuIcon;
	UISprite _Frame;
	UILabel _Lv;
	UILabel _PlusValue;
	GameObject _TeamNumberObj;
	UILabel _TeamNumberLabel;
	GameObject _GlowFrame;
	GameObject _TeamFg;
	GameObject _SearchFg;
	
	/// <summary>
	/// Looks up children by exact name, so renaming a child in the prefab makes these lookups fail.
	/// </summary>
	void Awake()
	{
		_Pic=transform.Find("Pic").GetComponent<UISprite>();
		_Star=transform.Find("Star").GetComponent<UISprite>();
		_Attri=transform.Find("attri").GetComponent<UISprite>();
		_TierIcon=transform.Find("TierIcon").GetComponent<UISprite>();
		_OccuIcon = transform.Find("Occu").GetComponent<UISprite>();
		_Frame=transform.Find("Outline").GetComponent<UISprite>();
		_Lv=transform.Find("Lv").GetComponent<UILabel>();
		_PlusValue=transform.Find("PlusValue").GetComponent<UILabel>();
		_GlowFrame = transform.Find("GlowFrame").gameObject;
		_TeamFg = transform.Find("TeamFg").gameObject;
		_SearchFg=transform.Find("SearchFg").gameObject;
		
		_TeamNumberObj=transform.Find("Number").gameObject;
		_TeamNumberLabel=_TeamNumberObj.transform.Find("number").GetComponent<UILabel>();
	}
	
	public void Init(PlayerBaseUnit IU, MonItemSlotType Type = MonItemSlotType.Normal)
	{
		// Colours are reset before either layout. A slot that was tinted black earlier therefore
		// shows normally again. Any Type other than the two handled only gets this reset.
		SetGrayOrNormaltoPic(false);
		SetGrayOrNormaltoStar(false);
		if (Type == MonItemSlotType.Normal){
			mUnit=IU;
			
			ID=IU.Ability.ID;
			UID=IU.Ability.UID;
			_Pic.spriteName=IU.CharacIconStr();
			_Attri.spriteName = IU.MData.GetAttributeIcon();
			_OccuIcon.spriteName = IU.MData.GetOccuIcon();
			// Rarity is zero-padded to two digits, so a Rare of 3 gives the sprite "rare_03".
			_Star.spriteName="rare_"+IU.MData.Rare.ToString("00");
			_Star.MakePixelPerfect();
			
			_TierIcon.gameObject.SetActive(IU.Ability.Tier > 0);
			
			_Lv.text="Lv "+IU.Lv.ToString();
			// An EvoCount of 0 gives an empty label, and 5 gives "+5".
			if (IU.Ability.EvoCount >= 1)
			{
				_PlusValue.text="+"+IU.Ability.EvoCount;
			}else
			{
				_PlusValue.text = string.Empty;
			}

			// From 100 upward, the frame switches to the max-evolution sprite.
			if (IU.Ability.EvoCount >= 100)
			{
				_Frame.spriteName = "bg_43_EVO MAX";
			}else
			{
				_Frame.spriteName = "bg_43";
			}		
			// The Normal layout puts the stars at x=-60, and the Illustrated layout centres them
			// at x=0.
			transform.Find("Star").transform.localPosition = new Vector3(-60f, -135f, 0);
			transform.name=IU.ID+string.Empty;
			
			_GlowFrame.SetActive(false);
			_TeamNumberObj.SetActive(false);
			_TeamFg.SetActive(false);
			_SearchFg.SetActive(false);	
			// The slot stays active only when its absolute world y is under 2. For example, y=1.5
			// is shown and y=-2.3 is hidden.
			this.gameObject.SetActive(Mathf.Abs(this.transform.position.y ) < 2);

		}else if (Type == MonItemSlotType.Illustrated){
			mUnit=IU;
			
			ID=IU.Ability.ID;
			UID=IU.Ability.UID;
			_Pic.spriteName=IU.CharacIconStr();
			_Attri.spriteName = IU.MData.GetAttributeIcon();
			_OccuIcon.spriteName = IU.MData.GetOccuIcon();
			_Star.spriteName="rare_"+IU.MData.Rare.ToString("00");
			_Star.MakePixelPerfect();
			
			transform.Find("Star").transform.localPosition = new Vector3(0f, -135f, 0);

			_TierIcon.gameObject.SetActive(false);	
			
			_Lv.text=string.Empty;
			_PlusValue.text = string.Empty;
			_Frame.spriteName = "bg_43";
			transform.name=IU.ID+string.Empty;
			
			_GlowFrame.SetActive(false);
			_TeamNumberObj.SetActive(false);
			_TeamFg.SetActive(false);
			_SearchFg.SetActive(false);	
			this.gameObject.SetActive(Mathf.Abs(this.transform.position.y ) < 2);
		}
	}
	
	//解除有格子使用狀態
	public void UnUse()
	{
		// Clears every visual and both ids so the slot no longer refers to any unit, and restores
		// the default frame.
		_Pic.spriteName=string.Empty;
		iData=null;
		mUnit=null;
		
		_Lv.text=string.Empty;
		_Star.spriteName=string.Empty;
		_PlusValue.text=string.Empty;
		_Attri.spriteName = string.Empty;
		_OccuIcon.spriteName = string.Empty;
		_TierIcon.gameObject.SetActive(false);
		
		UID=0;
		ID=0;
		_Frame.spriteName = "bg_43";
		transform.name = "unuse";
		
		_GlowFrame.SetActive(false);
		_TeamNumberObj.SetActive(false);
		_SearchFg.SetActive(false);
		_TeamFg.SetActive(false);
		this.gameObject.SetActive(Mathf.Abs(this.transform.position.y ) < 2);
	}
	
	/// <summary>
	/// Shows the glow together with the team number, so one call marks the slot as selected and
	/// numbered.
	/// </summary>
	public void SetNumber(int number){
		_GlowFrame.SetActive(true);
		_TeamNumberObj.SetActive(true);
		_TeamNumberLabel.text = number.ToString();
	}
	
	public void SetHilight()
	{
		_GlowFrame.SetActive(true);
	}
	
	/// <summary>
	/// Hides the team number as well as the glow, which undoes SetNumber as well as SetHilight.
	/// </summary>
	public void CloseHilight()
	{
		_GlowFrame.SetActive(false);
		_TeamNumberObj.SetActive(false);
	}

	public void SetTeamFg()
	{
		_TeamFg.SetActive(true);
	}
	
	public void SetSearchFg()
	{
		_SearchFg.SetActive(true);
	}
	
	
	/// <summary>
	/// "Gray" is done by tinting the sprite black. Normal restores the shared general colour from
	/// GameMain.
	/// </summary>
	public void SetGrayOrNormaltoPic(bool IsGray)
	{
		if (IsGray){
			_Pic.color=Color.black;
		}
		else{
			_Pic.color=GameMain.COLOR_FOR_GENERAL;
			
		}
	}
	
	public void SetGrayOrNormaltoStar(bool IsGray)
	{
		if (IsGray){
			_Star.color=Color.black;
		}
		else{
			_Star.color=GameMain.COLOR_FOR_GENERAL;

		}
	}
	
}
