/*
 * Drives one row of the urgent-mission list. Awake caches child widgets by fixed paths and hides
 * the description panel. Init fills the row from an UrgentMissionData and a starting elapsed time
 * in ticks. LateUpdate then shows the remaining time in its largest nonzero unit. When no positive
 * time is left, it asks the active UI027_UrgentMissionList to rebuild its items. ShowDescript and
 * DisableDescript show and hide the skill description panel.
 */
using System;
using UnityEngine;

public class UrgentMissionSlot : MonoBehaviour
{
	private const int ENERGY_WIDTH = 60;
	/// <summary>
	/// Index n-1 holds the icon for RewardType n, for types 1 to 5.
	/// </summary>
	private UISprite[] _Pic = new UISprite[5];
	private UILabel _Title;
	private UILabel _LastTimeLabel;
	private UISprite _EnergyCost;
	private UISprite _ClearSpri;
	private UITexture _Fg;
	public UrgentMissionData _uData;
	/// <summary>
	/// Elapsed time in ticks. Init sets it and LateUpdate adds to it each frame.
	/// </summary>
	private long LastTime;
	/// <summary>
	/// The mission's length in ticks, compared against LastTime to get the time remaining.
	/// </summary>
	private long TempLastMinute;
	private UILabel _RewardAmountLabel;
	private GameObject DescriptObj;
	private UILabel DescriptTitle;
	private UILabel DescriptContent;
	private void Awake()
	{
		// Expects children named RewardIcons/0 to RewardIcons/4 under this object.
		for (int i = 0; i < 5; i++)
		{
			this._Pic[i] = base.transform.Find("RewardIcons/" + i).GetComponent<UISprite>();
		}
		this._Title = base.transform.Find("TitleLabel").GetComponent<UILabel>();
		this._Fg = base.transform.Find("Fg").GetComponent<UITexture>();
		this._RewardAmountLabel = base.transform.Find("RewardAmountLabel").GetComponent<UILabel>();
		this._LastTimeLabel = base.transform.Find("LastTimeLabel").GetComponent<UILabel>();
		this._EnergyCost = base.transform.Find("EnergyCost/EnergyIcon").GetComponent<UISprite>();
		this._ClearSpri = base.transform.Find("ClearIcon").GetComponent<UISprite>();
		this.DescriptObj = base.transform.Find("DescriptObj").gameObject;
		this.DescriptTitle = base.transform.Find("DescriptObj/TitleLabel").GetComponent<UILabel>();
		this.DescriptContent = base.transform.Find("DescriptObj/DescriptLabel").GetComponent<UILabel>();
		this.DescriptObj.SetActive(false);
	}
	public void Init(UrgentMissionData data, long lastTime)
	{
		this._uData = data;
		this.LastTime = lastTime;
		// Types 1, 2 and 5 also set a sprite from the monster, item or skill table. Types 3 and 4
		// only activate their icon with the sprite it already has.
		if (data.RewardType == 1)
		{
			MonsterData monsterData = DataTableManager.GetMonsterData(data.RewardID);
			this._Pic[0].gameObject.SetActive(true);
			this._Pic[0].spriteName = monsterData.Art;
		}
		else if (data.RewardType == 2)
		{
			ItemData itemData = DataTableManager.GetItemData(data.RewardID);
			this._Pic[1].gameObject.SetActive(true);
			this._Pic[1].spriteName = itemData.Art2D;
		}
		else if (data.RewardType == 3)
		{
			this._Pic[2].gameObject.SetActive(true);
		}
		else if (data.RewardType == 4)
		{
			this._Pic[3].gameObject.SetActive(true);
		}
		else if (data.RewardType == 5)
		{
			SkillData skillData = DataTableManager.GetSkillData(data.RewardID);
			this._Pic[4].gameObject.SetActive(true);
			this._Pic[4].spriteName = skillData.Art;
		}
		// Finds this mission's index in UrgentOpenSort and reads the same index in
		// UrgentMissionCanPlay. True hides the clear mark and false shows it.
		if (GameMain.saveData.UrgentMissionCanPlay[GameMain.saveData.UrgentOpenSort.IndexOf(data.ID)])
		{
			this._ClearSpri.gameObject.SetActive(false);
		}
		else
		{
			this._ClearSpri.gameObject.SetActive(true);
		}
		this._Title.text = DataTableManager.GetTableString(data.NameID) + "  Lv." + data.Difficult;
		this._Fg.mainTexture = CommonFunction.LoadTextureAsset("Bg/UrgentBg/" + data.MissionBg);
		this._RewardAmountLabel.text = data.RewardAmount.ToString();
		// Width grows by 60 units per AP point, so an APCost of 3 gives 180.
		this._EnergyCost.width = 60 * data.APCost;
		// Converts minutes to ticks to match LastTime. For example, 90 minutes gives 90 ×
		// 600,000,000 = 54,000,000,000 ticks.
		this.TempLastMinute = data.LastMinute * TimeSpan.TicksPerMinute;
	}
	public void ShowDescript(UrgentMissionSlot data)
	{
		// Reads the passed slot's data, not this slot's, and acts only for reward type 5.
		if (data._uData.RewardType != 5)
		{
			return;
		}
		byte b = 0;
		string text = string.Empty;
		SkillData skillData = DataTableManager.GetSkillData(data._uData.RewardID);
		b = skillData.Rare;
		text = DataTableManager.GetTableString(skillData.NameID);
		this.DescriptContent.text = DataTableManager.GetTableString(skillData.Descripts);
		this.DescriptTitle.text = text;
		// Rare values 1 to 5 pick the title colour; any other value keeps the colour left by an
		// earlier call.
		if (b == 1)
		{
			this.DescriptTitle.color = new Color(1f, 1f, 1f);
		}
		else if (b == 2)
		{
			// 96/255 is about 0.376, so this colour is green with a little red.
			this.DescriptTitle.color = new Color(96f / 255f, 1f, 0f);
		}
		else if (b == 3)
		{
			this.DescriptTitle.color = new Color(0f, 0f, 255f);
		}
		else if (b == 4)
		{
			this.DescriptTitle.color = new Color(255f, 255f, 0f);
		}
		else if (b == 5)
		{
			this.DescriptTitle.color = new Color(255f, 0f, 0f);
		}
		this.DescriptObj.SetActive(true);
	}
	public void DisableDescript()
	{
		this.DescriptObj.SetActive(false);
	}
	/// <summary>
	/// LastTime advances by the real time elapsed each frame, so the remaining time counts down.
	/// </summary>
	private void LateUpdate()
	{
		if (this._uData != null)
		{
			// unscaledDeltaTime ignores Time.timeScale; a 0.016 s frame adds 160,000 ticks.
			this.LastTime += (long)(Time.unscaledDeltaTime * TimeSpan.TicksPerSecond);
			long ticks = this.TempLastMinute - this.LastTime;
			TimeSpan timeSpan = new TimeSpan(ticks);
			// Only the largest nonzero unit is shown. TimeSpan parts are truncated, so 0.5 s or a
			// negative remainder gives all zero parts and falls to the final branch.
			if (timeSpan.Days > 0)
			{
				this._LastTimeLabel.text = DataTableManager.GetTableString(50206u) + timeSpan.Days;
			}
			else if (timeSpan.Hours > 0)
			{
				this._LastTimeLabel.text = DataTableManager.GetTableString(50207u) + timeSpan.Hours;
			}
			else if (timeSpan.Minutes > 0)
			{
				this._LastTimeLabel.text = DataTableManager.GetTableString(50208u) + timeSpan.Minutes;
			}
			else if (timeSpan.Seconds > 0)
			{
				this._LastTimeLabel.text = DataTableManager.GetTableString(0u) + timeSpan.Seconds;
			}
			else
			{
				// This branch runs every frame once time has run out, as long as _uData is still
				// set and the slot keeps updating.
				UrgentMissionSlot.print(this._uData.ID + " : 緊急任屋 關卡結束");
				if (UI027_UrgentMissionList.Inst.gameObject.activeSelf)
				{
					UI027_UrgentMissionList.Inst.ResetItems();
				}
			}
		}
	}
}
