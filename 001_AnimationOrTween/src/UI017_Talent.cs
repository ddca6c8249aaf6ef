/*
 * Drives a talent-tree screen: a player spends points, earned from slime level, on nine talent
 * levels kept in GameMain.saveData.TalentLevel, and three skill rows are derived from those
 * levels. Awake caches every widget by hierarchy path and hides the screen, so Open must run
 * before the panel is shown; Open saves and then calls Init. Each change (adding a point,
 * resetting) writes to saveData and then calls Init or Open again to redraw. The nine talents form
 * three groups of three, and each group's summed level picks a skill level from 0 to 5. Back fades
 * out and returns either to the eat screen or to the town camp.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class UI017_Talent : MonoBehaviour {

    /// <summary>
    /// Set in Awake, so other code can reach the screen as soon as the object has been loaded, even
    /// while it is still hidden.
    /// </summary>
    public static UI017_Talent Inst = null;
	/// <summary>
	/// A value of 1 makes CloseFinish return to UI012_EatMain. Any other value, including the
	/// default 0, goes through the loading tip to the local camp.
	/// </summary>
	public byte FromEatMainOrLocalMap = (byte)0;
    private UILabel CoinLabel;
    private UILabel GoldLabel;
    private UILabel TitleLabel;
    private UILabel PlayerLevel;
    private UISprite PlayerExp;

    private UILabel HeartLabel;
    private UILabel HeartMaxLabel;
    private UILabel MoveLabel;
    private UILabel MoveMaxLabel;
    private UILabel EnergyRcTimeLabel; 
    private UISprite MusicSprite;
    private UISprite AudioSprite;
  

    /// <summary>
    /// Children are looked up by the names "0", "1", and so on, so a list position equals the
    /// talent index used for TalentLevel and GetTalentData. A missing name adds null at that
    /// position.
    /// </summary>
    private List<Transform> TalentObjs = new List<Transform>();//天賦物件
    /// <summary>
    /// Init indexes the three-entry result of GetSlimeSkill by these positions, so this container
    /// must hold no more than three children.
    /// </summary>
    private List<Transform> SlimeSkillObjs = new List<Transform>();//史萊姆技能物件
    private List<Transform> SlimeSkillDesObjs = new List<Transform>();//史萊姆技能說明物件

    private Transform DescriptHip;
    private Transform SlimeSkillDescript;

    //技能名稱標籤
    private UILabel AbilityName1;
    private UILabel AbilityName2;
    private UILabel AbilityName3;
    private UILabel SlimeSkillName;
    private UILabel TalentPointLabel;//天賦點數標籤
    private UILabel AbPointTextLabel;
    private UILabel BackBtnLabel;
    private UILabel ResetBtnLabel;

    // Use this for initialization
    public void Awake()
    {
        Inst = this;
        CoinLabel = transform.Find("UpPanel/CoinLabel").GetComponent<UILabel>();
        GoldLabel = transform.Find("UpPanel/GoldLabel").GetComponent<UILabel>();
        TitleLabel = transform.Find("UpPanel/TitleLabel").GetComponent<UILabel>();
        PlayerLevel = transform.Find("UpPanel/PlayerLvLabel").GetComponent<UILabel>();
        PlayerExp = transform.Find("UpPanel/ExpUpLine").GetComponent<UISprite>();
        HeartLabel = transform.Find("UpPanel/HeartLabel").GetComponent<UILabel>();
        HeartMaxLabel = transform.Find("UpPanel/HeartMaxLabel").GetComponent<UILabel>();
        MoveLabel = transform.Find("UpPanel/MoveLabel").GetComponent<UILabel>();
        MoveMaxLabel = transform.Find("UpPanel/MoveMaxLabel").GetComponent<UILabel>();
        EnergyRcTimeLabel = transform.Find("UpPanel/EnergyRcTimeLabel").GetComponent<UILabel>();
        MusicSprite = transform.Find("UpPanel/SetObj/Btns/MusicBtn").GetComponent<UISprite>();
        AudioSprite = transform.Find("UpPanel/SetObj/Btns/AudioBtn").GetComponent<UISprite>();
        // The three loops below depend on each child being named by its index. Lookup goes by
        // name, not sibling order, so reordering children in the hierarchy does not change the
        // mapping.
        Transform Talents = transform.Find("TalentObj");
        for (int i = 0; i < Talents.childCount; i++) 
        {
            TalentObjs.Add(Talents.Find(i.ToString()));
        }

        Transform SlimeSkills = transform.Find("TelentSkill");
        for (int i = 0; i < SlimeSkills.childCount; i++)
        {
            SlimeSkillObjs.Add(SlimeSkills.Find(i.ToString()));
        }

        Transform SlimeSkillDes = transform.Find("SkillInfo/Skills");
        for (int i = 0; i < SlimeSkillDes.childCount; i++)
        {
            SlimeSkillDesObjs.Add(SlimeSkillDes.Find(i.ToString()));
        }

        AbilityName1 = transform.Find("TelentBg/Bg0/AbilityName").GetComponent<UILabel>();
        AbilityName2 = transform.Find("TelentBg/Bg1/AbilityName").GetComponent<UILabel>();
        AbilityName3 = transform.Find("TelentBg/Bg2/AbilityName").GetComponent<UILabel>();

        DescriptHip = transform.Find("TalentDes");
        DescriptHip.gameObject.SetActive(false);
        SlimeSkillDescript = transform.Find("SkillInfo");
        SlimeSkillName = SlimeSkillDescript.Find("AbName").GetComponent<UILabel>();
        SlimeSkillDescript.gameObject.SetActive(false);

        TalentPointLabel = transform.Find("AbPointLabel").GetComponent<UILabel>();
        AbPointTextLabel = transform.Find("AbPointText").GetComponent<UILabel>();
        BackBtnLabel = transform.Find("UnderPanel/BackObj/BackLabel").GetComponent<UILabel>();
        ResetBtnLabel = transform.Find("UnderPanel/ResetObj/BackLabel").GetComponent<UILabel>();
        // The screen hides itself once its references are cached. Open is the intended way to show
        // it.
        gameObject.SetActive(false);
    }

    public void Open()
    {
		// Saving happens before Init. When ConfirmResetTalentPoint calls Open, this persists both
		// the gold deduction and the cleared levels.
		GameMain.Inst.Save();
        Init();
        gameObject.SetActive(true);
    }

    public void Init()
    {
        CoinLabel.text = GameMain.saveData.Coin.ToString();
        GoldLabel.text = GameMain.saveData.Gold.ToString();
        
        TitleLabel.text = DataTableManager.GetTableString(50040);//天賦樹
        PlayerLevel.text = GameMain.saveData.Level.ToString();
        PlayerExp.fillAmount = GameMain.Inst.funcGetExpLineFloat();

		HeartLabel.text = GameMain.saveData.Hp.ToString();
		// The maximum heart count is fixed at 10 rather than read from save data.
		HeartMaxLabel.text = "/" + 10.ToString();
        MoveMaxLabel.text = "/" + GameMain.saveData.EnergyLimitValue.ToString();

        BackBtnLabel.text = DataTableManager.GetTableString(50027);//返回
        AbPointTextLabel.text = DataTableManager.GetTableString(50049);//可分配能力
        ResetBtnLabel.text = "";

        if (GameMain.saveData.MusicState) MusicSprite.spriteName = "Main_setting_music_on";
        else MusicSprite.spriteName = "Main_setting_music_off";
        if (GameMain.saveData.AudioState) AudioSprite.spriteName = "Main_setting_sound_on";
        else AudioSprite.spriteName = "Main_setting_sound_off";
        
        //設定技能點數
        for (int i = 0; i < TalentObjs.Count; i++)
        {
            TalentData TD = DataTableManager.GetTalentData((uint)i);//取得天賦資料

            UILabel Number = TalentObjs[i].transform.Find("Number").GetComponent<UILabel>();
            UILabel Lv = TalentObjs[i].transform.Find("Lv").GetComponent<UILabel>();
            UILabel Name = TalentObjs[i].transform.Find("Name").GetComponent<UILabel>();

            // Talent index 7 shows its value as a plain number. All other talents get a percent
            // sign.
            if (i == 7) Number.text = TD.GetTalentPercect(GameMain.saveData.TalentLevel[i]).ToString();
            else Number.text = (TD.GetTalentPercect(GameMain.saveData.TalentLevel[i])).ToString() + "%";

            Lv.text = "Lv  " + GameMain.saveData.TalentLevel[i].ToString();
            Name.text = DataTableManager.GetTableString(TD.NameID);
        }

        //設定史萊姆技能點數

        System.Collections.Generic.List<SkillInfo> SkillInfos = GetSlimeSkill();

        SkillData skillData1 = SkillInfos[0].skillData;
        SkillData skillData2 = SkillInfos[1].skillData;
        SkillData skillData3 = SkillInfos[2].skillData;

        for (int i = 0; i < SlimeSkillObjs.Count; i++)
        {
            UISprite Art = SlimeSkillObjs[i].transform.Find("SkillIcon").GetComponent<UISprite>();
            UILabel SkillLv = SlimeSkillObjs[i].transform.Find("SkillLv").GetComponent<UILabel>();

            Art.spriteName = SkillInfos[i].skillData.Art;
            // These are the level-0 IDs that GetSlimeSkill returns when a group's total is 0, so
            // an unlearned skill's icon is tinted black.
            if (SkillInfos[i].skillData.ID == 20166 || SkillInfos[i].skillData.ID == 20172 || SkillInfos[i].skillData.ID == 20178) Art.color = Color.black;
            else Art.color = new Color(1, 1, 1);
            // This recomputes the level independently of SkillInfos. It matches the offset
            // GetSlimeSkill added to the base ID.
            SkillLv.text = "Lv  " + GetSlimeSkillLevel((byte)i);

        }

        TalentPointLabel.text = GetTalentPointAmount().ToString();
        //設定能力提示分配點數
        AbilityName1.text = DataTableManager.GetTableString(50055) + " Lv " + GetTalentTotalLevelAmount((byte)(0));//奔跑機動
        AbilityName2.text = DataTableManager.GetTableString(50056) + " Lv " + GetTalentTotalLevelAmount((byte)1);//品嚐饗宴
        AbilityName3.text = DataTableManager.GetTableString(50057) + " Lv " + GetTalentTotalLevelAmount((byte)2);//戰鬥本能
    }

    public void TestAddLevelToAll()
    {
       
    }


    /// <summary>
    /// Points available are (slime level / 5) + 5, minus the sum of all TalentLevel entries.
    /// Integer division means one extra point every five levels. Example: slime level 12 gives 12/5
    /// = 2, plus 5 makes 7. With levels summing to 4, the result is 3. The result is not clamped;
    /// AddTalentPoint treats 0 or below as no points left.
    /// </summary>
    public int GetTalentPointAmount()
    {
        int SlimeLV = GameMain.Inst.getSlimeLevel(GameMain.saveData.Exp);
        int MaxPoint = (SlimeLV / 5) + 5 ;
        int UsePoint = 0;
        for (int i = 0; i < GameMain.saveData.TalentLevel.Count; i++)
        {
            UsePoint += GameMain.saveData.TalentLevel[i];
        }

            

        MaxPoint -= UsePoint;
        return MaxPoint;
    }

    /// <summary>
    /// Each skill ID is a group base ID plus that group's skill level (0–5). Example: group 1 at
    /// level 3 gives 20172 + 3 = 20175. The three bases are six apart, so the ranges 20166–20171,
    /// 20172–20177 and 20178–20183 do not overlap.
    /// </summary>
    public List<SkillInfo> GetSlimeSkill()
    {
        List<SkillInfo> SkillInfos = new List<SkillInfo>();

        //20166,20172,20178

        int SkillLv1 = GetSlimeSkillLevel(0);
        int SkillLv2 = GetSlimeSkillLevel(1);
        int SkillLv3 = GetSlimeSkillLevel(2);

        SkillInfos.Add(new SkillInfo(DataTableManager.GetSkillData((uint)(20166 + SkillLv1))));
        SkillInfos.Add(new SkillInfo(DataTableManager.GetSkillData((uint)(20172 + SkillLv2))));
        SkillInfos.Add(new SkillInfo(DataTableManager.GetSkillData((uint)(20178 + SkillLv3))));

        return SkillInfos;
    }

    /// <summary>
    /// Index arrives as a string from the UI event and must parse as a valid TalentObjs position.
    /// The tooltip is moved to that talent's DescriptPos child before it is shown.
    /// </summary>
    public void TalentDescriptHipPress(string Index)
    {
        SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
        int DesIndex = Convert.ToInt32(Index);       

        UILabel Des = DescriptHip.Find("Content").GetComponent<UILabel>();
        Des.text = DataTableManager.GetTableString(DataTableManager.GetTalentData((uint)DesIndex).Descripts);

        DescriptHip.transform.position =  TalentObjs[DesIndex].Find("DescriptPos").position;

        DescriptHip.gameObject.SetActive(true);
    }

    public void TalentDescriptHipRelease()
    {
        DescriptHip.gameObject.SetActive(false);
    }

    /// <summary>
    /// A reset costs 100 gold. With less than 100, only an informational dialog appears. Otherwise
    /// the question dialog calls ConfirmResetTalentPoint only when confirmed.
    /// </summary>
    public void TalentResetClick()
    {
		if(GameMain.saveData.Gold<100)
		{
			UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(50209),null);
		}
		else
		{
			UI000_Common.Inst.ShowQuesConfirmDialog(DataTableManager.GetTableString(50210),new EventDelegate.Callback(ConfirmResetTalentPoint),null);
		}
    }

	/// <summary>
	/// The gold check already happened in TalentResetClick, so this subtracts without checking
	/// again. It clears the nine fixed entries that GetTalentTotalLevelAmount groups, then Open
	/// saves and redraws.
	/// </summary>
	private void ConfirmResetTalentPoint()
	{
		GameMain.saveData.Gold -= 100;
		GameMain.saveData.TalentLevel[0] = (byte)0;
		GameMain.saveData.TalentLevel[1] = (byte)0;
		GameMain.saveData.TalentLevel[2] = (byte)0;
		GameMain.saveData.TalentLevel[3] = (byte)0;
		GameMain.saveData.TalentLevel[4] = (byte)0;
		GameMain.saveData.TalentLevel[5] = (byte)0;
		GameMain.saveData.TalentLevel[6] = (byte)0;
		GameMain.saveData.TalentLevel[7] = (byte)0;
		GameMain.saveData.TalentLevel[8] = (byte)0;

		Open();
	}

    public void AddTalentPoint(string TClass)
    {
        int TalentClass = Convert.ToInt32(TClass);

        //分配能力提示，按下分配點數
        //檢查分配點數是否足夠
        if (GetTalentPointAmount() <= 0)
        {
            UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(50158), null);
            return;
        }

        //檢查特定分類是否已達到等級
        if (GameMain.saveData.TalentLevel[TalentClass] >= 5)
        {
            UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(50159), null);
            return;        
        }

        SoundManager.Inst.PlayAudio("Sound/Audio/Click04");     
        GameMain.saveData.TalentLevel[TalentClass]++;

        // Init redraws the remaining points, the group totals and the skill levels, since all of
        // them derive from TalentLevel.
        Init();
    }

    //點擊技能按鈕開啟說明欄
    public void OpenSlimeSkillDescription(string IndexStr)
    {
        int Index = Convert.ToInt32(IndexStr);
        System.Collections.Generic.List<SkillInfo> SkillInfos = GetSlimeSkill();
        // An index outside 0–2 throws here, before the branches below run.
        SkillInfo Skillinfo = SkillInfos[Index];

        SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
        //史萊姆技能文字段編號
        ushort SlimeSkillDescriptID = 50075;

        //20166,20172,20178
        uint SkillID = 0;
        string SkillName = string.Empty;
        if (Index == 0)
        {
            SkillID = 20166;
            SkillName = DataTableManager.GetTableString(50055);
        } 
        else if (Index == 1) 
        {
            SkillID = 20172;
            SkillName = DataTableManager.GetTableString(50056);
        }
        else if (Index == 2)
        {
            SkillID = 20178;
            SkillName = DataTableManager.GetTableString(50057);
        }

        for (int i = 0; i < SlimeSkillDesObjs.Count; i++)
        {
            // Row i shows skill level i+1, whose ID is the base plus i+1.
            SkillData skillData1 = DataTableManager.GetSkillData((uint)(SkillID + i + 1));

            // This label is overwritten on every pass, so it ends up with the name of the last
            // row's skill.
            SlimeSkillName.text = DataTableManager.GetTableString(skillData1.NameID);

            SlimeSkillDesObjs[i].Find("Icon").GetComponent<UISprite>().spriteName = skillData1.Art;
            SlimeSkillDesObjs[i].Find("Lv").GetComponent<UILabel>().text = "LV " + (i+1);
            // A row is locked when its ID is above the skill currently held. Example: group 0 at
            // level 2 holds 20168. Row i=2 is 20169 and shows as locked, while rows 0 and 1
            // (20167, 20168) show as unlocked.
            if ((SkillID + i + 1) > Skillinfo.skillData.ID)//技能還沒學會
            {
                SlimeSkillDesObjs[i].Find("UnLockLabel").gameObject.SetActive(true);
                SlimeSkillDesObjs[i].Find("Icon").GetComponent<UISprite>().spriteName = "Ability_star_black";

                // Each row's unlock text uses table string 50075+i. The {#a} placeholder is
                // replaced by the group's ability name chosen above.
                string UnLockDes = DataTableManager.GetTableString((ushort)(SlimeSkillDescriptID + i));
               UnLockDes= UnLockDes.Replace("{#a}", SkillName);
               SlimeSkillDesObjs[i].Find("UnLockLabel").GetComponent<UILabel>().text = UnLockDes;
            }
            else
            {
                SlimeSkillDesObjs[i].Find("Icon").GetComponent<UISprite>().spriteName = "Ability_star";
                SlimeSkillDesObjs[i].Find("UnLockLabel").gameObject.SetActive(false);
            }

            SlimeSkillDesObjs[i].Find("Descript").GetComponent<UILabel>().text = DataTableManager.GetTableString(skillData1.Descripts);
        }
      
        SlimeSkillDescript.gameObject.SetActive(true);
    }

    public void CloseSlimeSkillDescription()
    {
        SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
        SlimeSkillDescript.gameObject.SetActive(false);
    }

    //等級小於1,其等級為0
    public int GetSlimeSkillLevel(byte skill) 
    { 
        byte SkillLv1 = 0, SkillLv2 = 0, SkillLv3 = 0;
        //取得天賦禎數
        byte T1 = GetTalentTotalLevelAmount(0),
             T2 = GetTalentTotalLevelAmount(1),
             T3 = GetTalentTotalLevelAmount(2);

        for(int i =0;i<3;i++)
        {
            byte T =0,Level =0;
            if(i ==0)
            {
                T = T1;
            }else if(i==1)
            {
                T = T2;
            }else if(i ==2)
            {
                T = T3;
            }

            if (T >= 1 && T < 5) Level = 1;
            else if (T >= 5 && T < 9) Level = 2;
            else if (T >= 9 && T < 12) Level = 3;
            else if (T >= 12 && T < 15) Level = 4;
            else if (T >= 15) Level = 5;
            
            if(i==0) SkillLv1 = Level;
            else if(i==1) SkillLv2 = Level;
            else if (i == 2)  SkillLv3 = Level;
        }

        if (skill == 0) return SkillLv1;
            else if(skill == 1) return SkillLv2;
            else if (skill == 2) return SkillLv3;

        return 0 ;
    }

    //byte Target 技能類型 byte 技能等級
    //target TC_TYPE 1, 2, 3
    byte GetTalentTotalLevelAmount(byte target)
    {
        byte T1 = 0,T2 =0,T3 = 0 ;
        
        for (int i =0;i<GameMain.saveData.TalentLevel.Count;i++)
        {
            if (i ==0 || i==1 || i ==2)
            {
                T1 += GameMain.saveData.TalentLevel[i];
            }else if (i ==3 || i ==4 || i == 5)
            {
                  T2 += GameMain.saveData.TalentLevel[i];
            }else if (i == 6 || i == 7 || i == 8)
            {
                  T3 += GameMain.saveData.TalentLevel[i];
            }
        }

        if (target == 0) return T1;
        else if (target == 1) return T2;
        else if (target == 2)return T3;
        return 0;
    }
    public void Back()
    {
        SoundManager.Inst.PlayAudio("Sound/Audio/Click04");

		// The screen changes only in the callback, after the 0.3-second mask has run.
		UI000_Common.Inst.OpenAlphaMask(0.3f, 0, 
        delegate() { 
            CloseFinish();
        });
    }

	private void CloseFinish()
	{
		if(FromEatMainOrLocalMap==(byte)1)
		{
			GameMain.Inst.ShowUI(UIMember.UI012_EatMain);
		}
		else
		{
			// The panel hides first and the camp opens 0.5 seconds later, with the loading tip
			// shown in between.
			gameObject.SetActive(false);
			UI000_Common.Inst.ShowTipLoading(true);
			CorutineInstance.Inst.TimeWaitEventStart(null,0.5f, 
			delegate() {OpenLocalCamp();}
			);
		}
	}

	private void OpenLocalCamp()
	{
        // The area ID is set to the town map before UI014_LocalCamp is shown, so that screen opens
        // on the town.
        GameMain.Inst.LocalAreaID = GameMain.Inst.TOWN_MAP_ID;
		gameObject.SetActive(false);
		GameMain.Inst.ShowUI(UIMember.UI014_LocalCamp);
	}

    public void OpenSetting(TweenPosition tween, UISprite SettingSpri)
    {
        SoundManager.Inst.PlayAudio("Sound/Audio/Click04");

        GameMain.Inst.SettingOpen(tween, SettingSpri);
    }

    public void AudioSetting(TweenPosition tween, UISprite SettingSpri)
    {
        SoundManager.Inst.PlayAudio("Sound/Audio/Click04");

        GameMain.Inst.AudioSetting(tween, SettingSpri);

        // The icon is refreshed from saveData after GameMain.AudioSetting has run, so it shows the
        // state that call left behind.
        if (GameMain.saveData.AudioState) AudioSprite.spriteName = "Main_setting_sound_on";
        else AudioSprite.spriteName = "Main_setting_sound_off";
    }

    public void MusicSetting(TweenPosition tween, UISprite SettingSpri)
    {
        SoundManager.Inst.PlayAudio("Sound/Audio/Click04");

        GameMain.Inst.MusicSetting(tween,SettingSpri);

        // The same refresh-after-toggle order as AudioSetting, applied to the music state.
        if (GameMain.saveData.MusicState) MusicSprite.spriteName = "Main_setting_music_on";
        else MusicSprite.spriteName = "Main_setting_music_off";
    }

    public void FBSetting(TweenPosition tween, UISprite SettingSpri)
    {
        GameMain.Inst.FBSetting(tween, SettingSpri);
    }

    /// <summary>
    /// Energy and its recovery timer change while the screen is open, so they are rewritten on
    /// every fixed-timestep tick rather than only in Init.
    /// </summary>
    void FixedUpdate()
    {
        MoveLabel.text = GameMain.saveData.Energy.ToString();
        EnergyRcTimeLabel.text = GameMain.Inst.funcGetRecoverEnergyTimerString();
    }
}


/// <summary>
/// Pairs a talent's table data with an ability record. Its name and description strings are looked
/// up once in the constructor, so later changes to the string table are not reflected in an
/// existing instance.
/// </summary>
public class TalentUnit
{
    public TalentAbility Abilty;
    public TalentData TData;
    public string Descripts;
    public string Name;



    public TalentUnit(TalentData tdata, TalentAbility talentAB)
    {
        Abilty = talentAB;
        TData = tdata;
        Name   = DataTableManager.GetTableString(tdata.NameID);
        Descripts = DataTableManager.GetTableString(tdata.Descripts); 
    }
}

//等級分身能力等級
public class TalentAbility
{
    public int ID;
    public int Level;
}
