/*
 * Shows one nature ability in a grid slot, in one of two layouts. Normal shows the icon, amount
 * and stars. WishPool also shows the wish-pool icon, the background and a point value based on
 * rarity. Init takes the layout as a parameter, while UnUse reads the NatureAbSlotType field.
 */
using UnityEngine;

public class NatureAbilitySlot : MonoBehaviour {
	
	public enum enumNatureAbSlotType{
		Normal = 0,
		WishPool = 1 //心想池
	}

	/// <summary>
	/// Init does not set this field, so it must be set separately to match the layout that UnUse
	/// should restore.
	/// </summary>
	public NatureAbilitySlot.enumNatureAbSlotType NatureAbSlotType;
	
	public SkillData sData;
	public NatureAbilityUnit nUnit;
	public uint UID;
	
	public UISprite _Pic;
	public UILabel _Amount;
	UISprite _Star;
	UISprite _WishPoolIcon;
	UILabel _WishPoolLabel;
	UISprite _UnderBg;
	GameObject _GlowFrame;	
	
	void Awake()
	{
		_Pic = transform.Find("Pic").GetComponent<UISprite>();
		_Amount = transform.Find("Amount").GetComponent<UILabel>();
		_Star = transform.Find("Star").GetComponent<UISprite>();
		_WishPoolIcon = transform.Find("WishPoolIcon").GetComponent<UISprite>();
		_WishPoolLabel = transform.Find("WishPoolLabel").GetComponent<UILabel>();
		_GlowFrame = transform.Find ("GlowFrame").gameObject;
		_UnderBg = transform.Find("UnderBg").GetComponent<UISprite>();
	}
	
	public void Init(NatureAbilityUnit IU, NatureAbilitySlot.enumNatureAbSlotType Type = NatureAbilitySlot.enumNatureAbSlotType.Normal)
	{
		if (Type == NatureAbilitySlot.enumNatureAbSlotType.Normal){
			nUnit=IU;
			UID = IU.Uid; 
			_Pic.spriteName=IU.Art2D;
			_Amount.text=IU.Amount.ToString();
			_Star.spriteName="rare_"+IU.Rare.ToString("00");
			// Normal clears the wish value, so a slot reused from WishPool shows no leftover
			// number.
			_WishPoolLabel.text=string.Empty;
			_Star.MakePixelPerfect();
			_Star.transform.localPosition = new Vector3(-49.5f,-60,0);
			
			_GlowFrame.SetActive(false);
			
			_WishPoolIcon.gameObject.SetActive(false);
			_UnderBg.gameObject.SetActive(false);
			
			transform.name = IU.Uid+string.Empty;
			
			this.gameObject.SetActive(Mathf.Abs(this.transform.position.y ) < 2);
		}else{
			nUnit=IU;
			UID= IU.Uid; 
			_Pic.spriteName=IU.Art2D;
			_Amount.text=IU.Amount.ToString();
			_Star.spriteName="rare_"+IU.Rare.ToString("00");
			// WishPool places the stars lower (y=-130 instead of -60) to make room for the
			// wish-pool widgets.
			_Star.transform.localPosition = new Vector3(-49.5f,-130,0);
			_Star.MakePixelPerfect();
			
			_GlowFrame.SetActive(false);
			
			_WishPoolIcon.gameObject.SetActive(true);
			_UnderBg.gameObject.SetActive(true);
			
			transform.name = IU.Uid+string.Empty;
			
			this.gameObject.SetActive(Mathf.Abs(this.transform.position.y ) < 2);
			
			// Rarities 1 to 5 give 1, 4, 8, 16 and 32 points; any other rarity shows 0.
			int wishValue = 0;
			if (IU.Rare == 1){
				wishValue = 1;
			}else if (IU.Rare == 2){
				wishValue = 4;
			}else if (IU.Rare == 3){
				wishValue = 8;
			}else if (IU.Rare == 4 ){
				wishValue = 16;
			}else if (IU.Rare == 5){
				wishValue = 32;
			}
			
			_WishPoolLabel.text = wishValue.ToString();
			
		}
	}
	
	//解除有格子使用狀態
	public void UnUse()
	{
		// Both branches clear the same data. The only difference is that WishPool keeps the
		// background visible on an empty slot. A field value that is neither type leaves the slot
		// unchanged.
		if (NatureAbSlotType == NatureAbilitySlot.enumNatureAbSlotType.Normal){
			_Pic.spriteName=string.Empty;
			_Amount.text=string.Empty;
			_Star.spriteName=string.Empty;
			
			sData = null;
			nUnit = null;
			UID = 0;
			transform.name="unuse";
			
			_WishPoolLabel.text=string.Empty;
			_WishPoolIcon.gameObject.SetActive(false);
			_UnderBg.gameObject.SetActive(false);
			
			_GlowFrame.SetActive(false);	
			this.gameObject.SetActive(Mathf.Abs(this.transform.position.y ) < 2);
		}else if (NatureAbSlotType == NatureAbilitySlot.enumNatureAbSlotType.WishPool){
			_Pic.spriteName=string.Empty;
			_Amount.text=string.Empty;
			_Star.spriteName=string.Empty;
			
			sData = null;
			nUnit = null;
			UID = 0;
			transform.name="unuse";
			
			_WishPoolLabel.text=string.Empty;
			_WishPoolIcon.gameObject.SetActive(false);
			_UnderBg.gameObject.SetActive(true);
			
			_GlowFrame.SetActive(false);	
			this.gameObject.SetActive(Mathf.Abs(this.transform.position.y ) < 2);
		}
	}
	
	
	/// <summary>
	/// Only toggles the glow; the slot's data is not touched.
	/// </summary>
	public void SetHilight()
	{
		_GlowFrame.SetActive(true);
	}
	
	public void CloseHilight()
	{
		_GlowFrame.SetActive(false);
	}
	
}
