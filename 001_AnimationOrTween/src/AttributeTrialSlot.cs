/*
 * Fills one trial-stage slot on the UI from an AttributeTrialData record and the saved progress.
 * Awake caches the child widgets by path, and Init must run after it to set the title, reward
 * icon, cost icon, stage markers and clear state. Progress comes from the save data, indexed by
 * the record's cost type.
 */
using System.Collections.Generic;
using UnityEngine;

public class AttributeTrialSlot : MonoBehaviour
{
    private UISprite _Pic;

    private UILabel _Title;

    /// <summary>
    /// Sized to 10; Awake binds the children "StageIcons/0" through "StageIcons/9", and Init
    /// colours all ten.
    /// </summary>
    private UISprite[] _StageIcons = new UISprite[10];
    private UILabel _StageLabel;

    private List<Transform> _EnergyCost;

    private UISprite _ClearSpri;

    private UITexture _Fg;

    public AttributeTrialData _aData;

    private UILabel _RewardAmountLabel;

    private void Awake()
    {
        _Pic = transform.Find("RewardIcon").GetComponent<UISprite>();
        for (int i = 0; i < _StageIcons.Length; i++)
        {
            _StageIcons[i] = transform.Find("StageIcons/" + i).GetComponent<UISprite>();
        }
        _Title = transform.Find("TitleLabel").GetComponent<UILabel>();
        _Fg = transform.Find("Fg").GetComponent<UITexture>();
        _RewardAmountLabel = transform.Find("RewardAmountLabel").GetComponent<UILabel>();
        _StageLabel = transform.Find("StageLabel").GetComponent<UILabel>(); 
        _ClearSpri = transform.Find("ClearIcon").GetComponent<UISprite>();
        _EnergyCost = new List<Transform>();
        Transform temp = transform.Find("Cost");
        // Each child of "Cost" becomes one cost icon; Init shows only the child whose index
        // matches the cost type.
        for (int i = 0; i < temp.childCount; i++)
        {
            _EnergyCost.Add(temp.GetChild(i));
        }
    }

    public void Init(AttributeTrialData data)
    {
        _aData = data;

        CampData campData = DataTableManager.GetCampData(data.StageID);

        // Number of cleared stages for this cost type, which drives the ten markers and the clear
        // badge below.
        byte stageCount = GameMain.saveData.AttributeTrialStageStartNumber[(int)_aData.CostType];

        uint id = 0u;
        byte rewardAmount = 0;
        byte CostType = 0;
        // Each attribute selects a string-table ID for the title; an attribute not listed leaves
        // id at 0.
        if (_aData.Attribute == AttributeType.None)
        {
            id = 50491u;
        }
        else if (_aData.Attribute == AttributeType.Nature)
        {
            id = 50485u;
        }
        else if (_aData.Attribute == AttributeType.Water)
        {
            id = 50486u;
        }
        else if (_aData.Attribute == AttributeType.Fire)
        {
            id = 50487u;
        }
        else if (_aData.Attribute == AttributeType.Earth)
        {
            id = 50488u;
        }
        else if (_aData.Attribute == AttributeType.Ice)
        {
            id = 50489u;
        }
        else if (_aData.Attribute == AttributeType.Dark)
        {
            id = 50490u;
        }

        // The cost type sets the cost icon index and the reward count: 3, 6 or 9. Any value not
        // matched leaves both at 0.
        if (_aData.CostType == 0)
        {
            CostType = 0;
            rewardAmount = 3;
        }
        else if (_aData.CostType == AttributeTrialData.AttributeTriaCostType.EnergyAndCoin)
        {
            CostType = 1;
            rewardAmount = 6;

        }
        else if (_aData.CostType == AttributeTrialData.AttributeTriaCostType.EnergyAndGold)
        {
            CostType = 2;
            rewardAmount = 9;
        }
        _Title.text = DataTableManager.GetTableString(id) + "  Lv." + campData.Difficult;
        // The attribute's byte value is padded to two digits, so a value of 3 gives the sprite
        // name "attriTrial_03".
        _Pic.spriteName = "attriTrial_" + ((byte)_aData.Attribute).ToString("00");

        _Fg.mainTexture = CommonFunction.LoadTextureAsset("Bg/UrgentBg/" + _aData.BgSprite);

        _RewardAmountLabel.text = rewardAmount.ToString();

        for (int i = 0; i < _EnergyCost.Count; i++)
        {
            if (i == CostType)
                _EnergyCost[i].gameObject.SetActive(true);
            else
                _EnergyCost[i].gameObject.SetActive(false);
        }

        // The first stageCount markers turn green and the rest red. For example, stageCount 4
        // gives markers 0 to 3 green and 4 to 9 red.
        for (int i = 0; i < 10; i++)
        {
            if (i < stageCount)
            {
                _StageIcons[i].spriteName = "icon_trailgreen";
            }
            else
            {
                _StageIcons[i].spriteName = "icon_trailred";
            }
        }
        // Only a count of exactly 10 shows the clear badge and blanks the label. Otherwise the
        // label shows SerialNumber plus one in two digits, so 0 gives "Stage01".
        if(stageCount == 10)
        {
            _ClearSpri.gameObject.SetActive(true);
            _StageLabel.text = string.Empty;
        }
        else
        {
            _ClearSpri.gameObject.SetActive(false);
            _StageLabel.text = "Stage" + (_aData.SerialNumber + 1).ToString("00");
        }
    }
}
