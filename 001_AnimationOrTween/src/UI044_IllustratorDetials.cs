/*
 * Shows one monster's details. Open fills the header, stats, appear areas, skill, rarity marker
 * and drop icons from the unit and the data tables, then schedules a 3D model to appear 0.3
 * seconds later. Press and release on the model record touch axes. A drag rotates the model in
 * Update, and a tap with matching axes plays the attack animation and sound. AttackTime, set from
 * the attack clip length, counts down in FixedUpdate and blocks new attacks until it is done. Back
 * destroys the model and shows UI043_Illustrated again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UI044_IllustratorDetials : MonoBehaviour
{

    /// <summary>
    /// Assigned in Awake, before the panel deactivates itself, so UI043_Illustrated can call
    /// Inst.Open on a hidden panel.
    /// </summary>
    public static UI044_IllustratorDetials Inst;

    #region Label
    private UILabel CoinLabel, GoldLabel, TitleLabel, PlayerLevel;
    private UILabel HeartLabel, HeartMaxLabel, MoveLabel, MoveMaxLabel, EnergyRcTimeLabel;

    private UISprite AttributeIcon, OccupationIcon, MoveTypeIcon;
    private UISprite AtkGraphes, MoveGraphes;
    private UILabel CostLabel, OccuLabel, RaceLabel, HpLabel, AtkLabel;
    private UILabel CostTextLabel, OccuTextLabel, RaceTextLabel, HpTextLabel, AtkTextLabel,IncTextLabel;
    /// <summary>
    /// The unit being shown; the delayed model spawn compares against it to drop a request meant
    /// for an earlier unit.
    /// </summary>
    private PlayerBaseUnit DetialPBData;
    private UISprite SkillIcon;
    private UILabel SkillTitleLabel,SkillDescriptLabel;
    /// <summary>
    /// Null until the delayed spawn runs. Back destroys it, and Unity's equality then reports it as
    /// null, so the next Open spawns a new one.
    /// </summary>
    private GameObject CharacModel;

    private UILabel BackBtnLabel;

    //怪物初現地
    private UILabel  MonAppearedTitls, MonAppearedLabel;

    //掉落物品
    private UILabel  DropItemTitleLabel;
    /// <summary>
    /// One sprite for each child of DropItemsObj, in hierarchy order; their count caps how many
    /// drop icons can appear.
    /// </summary>
    private List<UISprite> DropItemsSprite = new List<UISprite>();

    #endregion
    /// <summary>
    /// Children of ChaRareObj; the child at index i marks rarity i + 1.
    /// </summary>
    private List<GameObject> Rares = new List<GameObject>();

    /// <summary>
    /// Seconds left on the attack animation; a tap starts a new attack only once this is below
    /// Time.deltaTime.
    /// </summary>
    private float AttackTime;


    private void Awake()
    {
        Inst = this;
        CoinLabel = transform.Find("UpPanel/CoinLabel").GetComponent<UILabel>();
        GoldLabel = transform.Find("UpPanel/GoldLabel").GetComponent<UILabel>();
        TitleLabel = transform.Find("UpPanel/TitleLabel").GetComponent<UILabel>();
        PlayerLevel = transform.Find("UpPanel/PlayerLvLabel").GetComponent<UILabel>();
        HeartLabel = transform.Find("UpPanel/HeartLabel").GetComponent<UILabel>();
        HeartMaxLabel = transform.Find("UpPanel/HeartMaxLabel").GetComponent<UILabel>();
        MoveLabel = transform.Find("UpPanel/MoveLabel").GetComponent<UILabel>();
        MoveMaxLabel = transform.Find("UpPanel/MoveMaxLabel").GetComponent<UILabel>();
        EnergyRcTimeLabel = transform.Find("UpPanel/EnergyRcTimeLabel").GetComponent<UILabel>();

        //right info
        AttributeIcon = transform.Find("PlayerAttribute").GetComponent<UISprite>();
        OccupationIcon = transform.Find("RightInfo/OccuIcon").GetComponent<UISprite>();
        MoveTypeIcon = transform.Find("RightInfo/MoveIcon").GetComponent<UISprite>();
        AtkGraphes = transform.Find("RightInfo/AtkGraphaic").GetComponent<UISprite>();
        MoveGraphes = transform.Find("RightInfo/MoveGraphaic").GetComponent<UISprite>();

        CostLabel = transform.Find("RightInfo/CostLabel").GetComponent<UILabel>();
        OccuLabel = transform.Find("RightInfo/OccuLabel").GetComponent<UILabel>();
        RaceLabel = transform.Find("RightInfo/RaceLabel").GetComponent<UILabel>();
        HpLabel = transform.Find("RightInfo/HpLabel").GetComponent<UILabel>();
        AtkLabel = transform.Find("RightInfo/AtkLabel").GetComponent<UILabel>();
        
        CostTextLabel = transform.Find("RightInfo/CostText").GetComponent<UILabel>();
        OccuTextLabel = transform.Find("RightInfo/OccuText").GetComponent<UILabel>();
        RaceTextLabel = transform.Find("RightInfo/RaceText").GetComponent<UILabel>();
        HpTextLabel = transform.Find("RightInfo/HpText").GetComponent<UILabel>();
        AtkTextLabel = transform.Find("RightInfo/AtkText").GetComponent<UILabel>();

        MonAppearedTitls = transform.Find("MonAppearedTitls").GetComponent<UILabel>();
        MonAppearedLabel = transform.Find("MonAppearedLabel").GetComponent<UILabel>();
        DropItemTitleLabel = transform.Find("DropItemTitleLabel").GetComponent<UILabel>();

        Transform pRareObj = transform.Find("ChaRareObj");
        for (int i = 0; i < pRareObj.childCount; i++)
        {
            Rares.Add(pRareObj.GetChild(i).gameObject);
        }
        // The same variable now holds the drop icon container.
        pRareObj = transform.Find("DropItemsObj");
        for (int i = 0; i < pRareObj.childCount; i++)
        {
            DropItemsSprite.Add(pRareObj.GetChild(i).GetComponent<UISprite>());
        }

        //skill
        SkillIcon = transform.Find("skillIcon").GetComponent<UISprite>();
        SkillTitleLabel = transform.Find("skillInfoTitle").GetComponent<UILabel>();
        SkillDescriptLabel = transform.Find("skillInfoContant").GetComponent<UILabel>();

        BackBtnLabel = transform.Find("BackObj/Label").GetComponent<UILabel>();
        
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Expects pbData to carry MData with a valid Skill1, Item and Model. The header level shows
    /// the unit's level, while UI043 shows the player's level.
    /// </summary>
    public void Open(PlayerBaseUnit pbData)
    {
        GameMain.Inst.Save();
        DetialPBData = pbData;

        CoinLabel.text = GameMain.saveData.Coin.ToString();
        GoldLabel.text = GameMain.saveData.Gold.ToString();
        TitleLabel.text = DataTableManager.GetTableString(pbData.MData.NameID);
        PlayerLevel.text = pbData.Lv.ToString();
        HeartLabel.text = GameMain.saveData.Hp.ToString();
        HeartMaxLabel.text = "/"+10.ToString();
        MoveMaxLabel.text = "/" + GameMain.saveData.EnergyLimitValue.ToString();


        AttributeIcon.spriteName = pbData.MData.GetAttributeIcon();
        OccupationIcon.spriteName = pbData.MData.GetOccuIcon();
        AtkGraphes.spriteName = pbData.AtkGraphisStr();
        MoveGraphes.spriteName = pbData.MoveGraphisStr();
        MoveTypeIcon.spriteName = pbData.MData.GetFlyIcon();
        CostLabel.text = pbData.MData.Cost.ToString();
        OccuLabel.text = pbData.OccupationStr();
        RaceLabel.text = pbData.RaceStr();
        HpLabel.text = pbData.GetHp().ToString();
        AtkLabel.text = pbData.GetAtk().ToString();
        CostTextLabel.text = DataTableManager.GetTableString(50020);
        OccuTextLabel.text = DataTableManager.GetTableString(50024);
        RaceTextLabel.text = DataTableManager.GetTableString(50018);
        HpTextLabel.text = DataTableManager.GetTableString(50022);
        AtkTextLabel.text = DataTableManager.GetTableString(50023);

        DropItemTitleLabel.text = DataTableManager.GetTableString(50520);

        MonAppearedTitls.text = DataTableManager.GetTableString(50564);
        // AppeareAreas holds table string IDs separated by commas, and each piece must parse as an
        // unsigned integer or Convert throws. For example, two IDs give "name1 , name2", with no
        // separator after the last name.
        if (pbData.MData.AppeareAreas != string.Empty)
        {
            string[] AreaArr = pbData.MData.AppeareAreas.Split(',');
            string AreaText = string.Empty;
            for (int i = 0; i < AreaArr.Length; i++)
            {
                if(i==AreaArr.Length-1)
                    AreaText = AreaText + DataTableManager.GetTableString(System.Convert.ToUInt32(AreaArr[i]));
                else
                    AreaText = AreaText + DataTableManager.GetTableString(System.Convert.ToUInt32(AreaArr[i])) + " , ";
            }
            MonAppearedLabel.text = AreaText;
        }
        else
        {
            MonAppearedLabel.text = string.Empty;
        }

        BackBtnLabel.text = DataTableManager.GetTableString(50027);

        // The skill data is used directly, so Skill1 must resolve to an entry.
        SkillData pSkill = DataTableManager.GetSkillData(pbData.MData.Skill1);
        SkillIcon.spriteName = pSkill.Art;
        SkillTitleLabel.text = pbData.DetialSkillTitle();
        SkillDescriptLabel.text = DataTableManager.GetTableString(pSkill.Descripts);


        // Only the marker at index Rare minus 1 is shown; for example, Rare 3 shows Rares[2]. A
        // rarity of 0, or one above the marker count, shows no marker.
        for (int i = 0; i < Rares.Count; i++)
        {
            if (i + 1 == pbData.MData.Rare)
            {
                Rares[i].SetActive(true);
            }
            else
            {
                Rares[i].SetActive(false);
            }
        }

        Dictionary<uint, byte> pItem = new Dictionary<uint, byte>();
        // Only the keys are used, as item IDs, and this result replaces the empty dictionary made
        // on the line above.
        pItem = MonsterData.GetMonsterDropItem(pbData.MData.Item);

        // The next free icon slot. It advances only for items that resolve to a nonzero ID, so
        // skipped items leave no gaps, and items past the last icon are dropped.
        int gg = 0;
        foreach (var item in pItem)
        {
            ItemData itemData = DataTableManager.GetItemData(item.Key);
            if (itemData != null && itemData.ID != 0u && DropItemsSprite.Count > gg)
            {
                DropItemsSprite[gg].spriteName = itemData.Art2D;
                gg++;
            }
        }

        // Blanks the unused icons. For example, two valid items and four icons clear icons 2 and
        // 3, so nothing from the previous monster stays.
        for (int i = gg; i < DropItemsSprite.Count; i++)
        {
            DropItemsSprite[i].spriteName = string.Empty;
        }

        for (int i = 0; i < Rares.Count; i++)
        {
            if (i + 1 == pbData.MData.Rare)
            {
                Rares[i].SetActive(true);
            }
            else
            {
                Rares[i].SetActive(false);
            }
        }

        // The spawn waits 0.3 seconds. The guard inside drops it if, by then, the panel has
        // closed, another unit is shown, or a model already exists.
        if (CharacModel == null)
        {
            CorutineInstance.Inst.TimeWaitEventStart((() =>
            {
                if (!gameObject.activeSelf || DetialPBData != pbData || CharacModel != null)
                    return;
                CharacModel = GameMain.Inst.GetModel("Models/Monster", pbData.MData.Model);
                // The model is placed at a fixed world position and moved to layer 16, then the 3D
                // camera is switched on for it.
                CharacModel.transform.position = new Vector3(-35f, -5f, -25f);
                NGUITools.SetLayer(CharacModel, 16);
                GameMain.Inst.toolToggle3DCamera(1);

            }), 0.3f, null);
        }
        
        // Activated after scheduling, so the delayed check sees the panel as active unless it is
        // closed within the delay.
        gameObject.SetActive(true);
    }

    IEnumerator OpenShow()
    {
        yield return new WaitForSeconds(0.5f);
        CharacModel.transform.position = new Vector3( -35f, -5f, -25f);
        gameObject.SetActive(true);
        GameMain.Inst.toolToggle3DCamera(1);
    }

    /// <summary>
    /// The model is destroyed before the panel hides, so the next Open spawns a fresh model for its
    /// unit.
    /// </summary>
    public void Back()
    {
        SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
        DestroyImmediate(CharacModel);
        gameObject.SetActive(false);
        UI000_Common.Inst.OpenAlphaMask(0.3f, 1, null);
        GameMain.Inst.ShowUI(UIMember.UI043_Illustrated);
    }

    /// <summary>
    /// Set by Charac3DPress and cleared by Charac3DRelease; Update rotates the model only while it
    /// is set.
    /// </summary>
    private bool Charac3DPressOn = false;
    private Vector2 Charac3DPressVec = new Vector2();
    /// <summary>
    /// The press axis is stored so Charac3DClick can compare it with the release axis.
    /// </summary>
    public void Charac3DPress()
    {
        Charac3DPressOn = true;
        Charac3DPressVec = GameMain.Inst.GetTouchAxis();
    }
    private Vector2 Charac3DReleaseVec = new Vector2();
    public void Charac3DRelease()
    {
        Charac3DPressOn = false;
        Charac3DReleaseVec = GameMain.Inst.GetTouchAxis();
    }

    /// <summary>
    /// Counts as a tap only when the press and release axes are exactly equal, so any drag skips
    /// the attack. Each clip whose name contains attack sets AttackTime to its length divided by
    /// the current state speed on layer 0, and the last match wins. For example, a 1.2 second clip
    /// at speed 2 gives 0.6 seconds. If no clip matches, AttackTime stays at zero and every tap
    /// replays the attack.
    /// </summary>
    public void Charac3DClick()
    {
        if (Charac3DPressVec == Charac3DReleaseVec)
        {
            Animator pAnimator = CharacModel.GetComponentInChildren<Animator>();
            if (AttackTime < Time.deltaTime)
            {
                // 反射時間
                AnimationClip[] pAnimationClip = pAnimator.runtimeAnimatorController.animationClips;
                for (int i = 0; i < pAnimationClip.Length; i++)
                {
                    if (pAnimationClip[i].name.Contains("attack"))
                    {
                        float nNormalizedTime = 1f / pAnimator.GetCurrentAnimatorStateInfo(0).speed;
                        AttackTime = pAnimationClip[i].length * nNormalizedTime;
                    }
                }
                // The sound path ends with the monster's Race value, so each race needs its own
                // clip under Sound/Audio/Monster.
                SoundManager.Inst.PlayAudio("Sound/Audio/Monster/" + DetialPBData.MData.Race.ToString() );
                CharacModel.GetComponentInChildren<Animator>().Play("attack");
            }
        }
    }


    /// <summary>
    /// While pressed, the model turns 6 degrees per frame about Y, against the sign of the touch x
    /// axis. A positive x gives minus 6, and zero leaves it still. The turn amount does not scale
    /// with the drag size.
    /// </summary>
    private void Update()
    {
        if (Charac3DPressOn)
        {
            float fPressAxis;
            fPressAxis = GameMain.Inst.GetTouchAxis().x;
            if (fPressAxis != 0)
            {
                if (GameMain.Inst.GetTouchAxis().x > 0)
                {
                    CharacModel.transform.Rotate(0, -6, 0);
                }
                else if (GameMain.Inst.GetTouchAxis().x < 0)
                {
                    CharacModel.transform.Rotate(0, 6, 0);
                }
            }
        }
    }

    /// <summary>
    /// Inside FixedUpdate, Time.deltaTime gives the fixed step, so AttackTime falls in real seconds
    /// whatever the frame rate.
    /// </summary>
    private void FixedUpdate()
    {
        MoveLabel.text = GameMain.saveData.Energy.ToString();
        EnergyRcTimeLabel.text = GameMain.Inst.funcGetRecoverEnergyTimerString();
        // The countdown stops at zero, so it never goes negative.
        if (AttackTime > 0f)
        {
            AttackTime = Mathf.Max(0f, AttackTime - Time.deltaTime);
        }
    }
}
