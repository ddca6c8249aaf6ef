/*
 * Confirms replacing a monster's natural skill with a new one, showing its portrait, its current
 * skill icon, and the new skill's icon, name, description and rarity. Awake caches child
 * references, gathers the rarity objects under AbObjNew/ChaRareObj into NewRares, and hides the
 * panel. Open(Monster, NewSkill) saves, fills the view through Init, shows the panel and may start
 * a tutorial step. OKPress consumes the selected ability item, writes the new skill onto the
 * monster, clears GameMain's selections and opens the member details, while Back returns to
 * UI024_AbilitySelectToMon unchanged. The settings handlers delegate to GameMain and then resync
 * the sound and music icons from save data.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI019_EatChoseMon : MonoBehaviour
{
    public static UI019_EatChoseMon Inst;
    UILabel CoinLabel;
    UILabel GoldLabel;
    UILabel TitleLabel;

    UILabel PlayerLevel;
    UISprite PlayerExp;
    UILabel HeartLabel;
    UILabel HeartMaxLabel;
    UILabel MoveLabel;
    UILabel MoveMaxLabel;
    UILabel EnergyRcTimeLabel;

    Transform MonItemInst;
    Transform OriginSkillObj;
    Transform NewSkillObj;
    Transform AbObjNew;
    /// <summary>
    /// Child order matters: entry i is shown only when the new skill's Rare equals i + 1.
    /// </summary>
    List<GameObject> NewRares = new List<GameObject>();

    UILabel NextBtnLabel;

    UISprite MusicSprite;
    UISprite AudioSprite;
    PlayerBaseUnit CurrentMon;
    uint CurrentSkill;
    /// <summary>
    /// The skill id that OKPress writes into the monster's NartualSkill.
    /// </summary>
    uint ToNewSkill;

    TweenAlpha BlueRound;
    UILabel BackBtnLabel;
    void Awake()
    {
        Inst = this;
        CoinLabel = transform.Find("UpPanel/CoinLabel").GetComponent<UILabel>();
        GoldLabel = transform.Find("UpPanel/GoldLabel").GetComponent<UILabel>();
        TitleLabel = transform.Find("UpPanel/TitleLabel").GetComponent<UILabel>();
        PlayerLevel = transform.Find("UpPanel/PlayerLvLabel").GetComponent<UILabel>();
        HeartLabel = transform.Find("UpPanel/HeartLabel").GetComponent<UILabel>();
        HeartMaxLabel = transform.Find("UpPanel/HeartMaxLabel").GetComponent<UILabel>();
        PlayerExp = transform.Find("UpPanel/ExpUpLine").GetComponent<UISprite>();
        MoveLabel = transform.Find("UpPanel/MoveLabel").GetComponent<UILabel>();
        MoveMaxLabel = transform.Find("UpPanel/MoveMaxLabel").GetComponent<UILabel>();
        EnergyRcTimeLabel = transform.Find("UpPanel/EnergyRcTimeLabel").GetComponent<UILabel>();

        MusicSprite = transform.Find("UpPanel/SetObj/Btns/MusicBtn").GetComponent<UISprite>();
        AudioSprite = transform.Find("UpPanel/SetObj/Btns/AudioBtn").GetComponent<UISprite>();

        MonItemInst = transform.Find("MonItemInst");
        // The children named "false" and "true" hold the current and the new skill icons.
        OriginSkillObj = transform.Find("false");
        NewSkillObj = transform.Find("true");
        AbObjNew = transform.Find("AbObjNew");
        BackBtnLabel = transform.Find("BackObj/BackLabel").GetComponent<UILabel>();
        NextBtnLabel = transform.Find("UnderObj/BtnObj/Label").GetComponent<UILabel>();

        Transform RareObj = AbObjNew.transform.Find("ChaRareObj");
        for (int i = 0; i < RareObj.childCount; i++)
        {
            NewRares.Add(RareObj.GetChild(i).gameObject);
        }
        BlueRound = transform.Find("BlueBg").GetComponent<TweenAlpha>();
        gameObject.SetActive(false);
    }

    public void Open(PlayerBaseUnit Monster, uint NewSkill)
    {
        // Saving happens before Init, so it stores the state from before this screen.
        GameMain.Inst.Save();
        Init(Monster, NewSkill);
        gameObject.SetActive(true);
        UI000_Common.Inst.OpenAlphaMask(0.5f, 1, null);
        if (UI030_NewLession.Inst != null && !GameMain.saveData.NewTeachIsOvered_9_2)
        {
            UI030_NewLession.Inst.Open("9_2");
        }
    }
    void Init(PlayerBaseUnit Monster, uint NewSkill)
    {
        CoinLabel.text = GameMain.saveData.Coin.ToString();
        GoldLabel.text = GameMain.saveData.Gold.ToString();
        TitleLabel.text = DataTableManager.GetTableString(50000);

        PlayerLevel.text = GameMain.saveData.Level.ToString();
        PlayerExp.fillAmount = GameMain.Inst.funcGetExpLineFloat();
        HeartLabel.text = GameMain.saveData.Hp.ToString();
        HeartMaxLabel.text = "/" + 10.ToString();
        MoveMaxLabel.text = "/" + GameMain.saveData.EnergyLimitValue.ToString();

        if (GameMain.saveData.MusicState == true)
        { MusicSprite.spriteName = "Main_setting_music_on"; }
        else
        { MusicSprite.spriteName = "Main_setting_music_off"; }

        if (GameMain.saveData.AudioState == true)
        { AudioSprite.spriteName = "Main_setting_sound_on"; }
        else
        { AudioSprite.spriteName = "Main_setting_sound_off"; }

        CurrentMon = Monster;
        CurrentSkill = Monster.Ability.NartualSkill;
        ToNewSkill = NewSkill;

        // Resetting first makes the fade replay on every Open instead of staying at its end.
        BlueRound.ResetToBeginning();
        BlueRound.PlayForward();

        BackBtnLabel.text = DataTableManager.GetTableString(50027);
        NextBtnLabel.text = DataTableManager.GetTableString(50093);
        MonItemInst.Find("Pic").GetComponent<UISprite>().spriteName = Monster.CharacIconStr();
        // Rare is padded to two digits, e.g. Rare 3 gives "rare_03". MakePixelPerfect then resizes
        // the widget to that sprite's own size.
        MonItemInst.Find("Star").GetComponent<UISprite>().spriteName = "rare_" + Monster.MData.Rare.ToString("00");
        MonItemInst.Find("Star").GetComponent<UISprite>().MakePixelPerfect();
        MonItemInst.Find("attri").GetComponent<UISprite>().spriteName = Monster.MData.GetAttributeIcon();
        MonItemInst.Find("Lv").GetComponent<UILabel>().text = "Lv " + Monster.Lv;
        // The glow frame and number overlays are turned off for this display.
        MonItemInst.Find("GlowFrame").gameObject.SetActive(false);
        MonItemInst.Find("Number").gameObject.SetActive(false);
        // The skill data is used directly, so both skill ids must exist in the table.
        SkillData OriginskillData = DataTableManager.GetSkillData(Monster.Ability.NartualSkill);
        OriginSkillObj.Find("icon").GetComponent<UISprite>().spriteName = OriginskillData.Art;

        SkillData skillData = DataTableManager.GetSkillData(NewSkill);
        NewSkillObj.Find("icon").GetComponent<UISprite>().spriteName = skillData.Art;
        AbObjNew.Find("AbilityInfoTitle").GetComponent<UILabel>().text = DataTableManager.GetTableString(skillData.NameID);
        AbObjNew.Find("AbilityIcon").GetComponent<UISprite>().spriteName = skillData.Art;
        AbObjNew.Find("AbilityInfoContant").GetComponent<UILabel>().text = DataTableManager.GetTableString(skillData.Descripts);

        // Example: Rare 2 activates only NewRares[1]; Rare 0 or a value above the count leaves all
        // hidden.
        for (int i = 0; i < NewRares.Count; i++)
        {
            if (i + 1 == skillData.Rare)
            { NewRares[i].SetActive(true); }
            else
            { NewRares[i].SetActive(false); }
        }
    }
    /// <summary>
    /// Back changes nothing on the monster and leaves GameMain's selections set for the selection
    /// screen.
    /// </summary>
    public void Back()
    {
        SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
        gameObject.SetActive(false);
        UI000_Common.Inst.OpenAlphaMask(0.3f, 1, null);
        GameMain.Inst.ShowUI(UIMember.UI024_AbilitySelectToMon);
    }
    public void OKPress()
    {
        SoundManager.Inst.PlayAudio("Sound/Audio/learn");
        // The item is deleted through NatureAbSelectAbBase before that field is cleared below;
        // clearing first would leave nothing to read the Uid from.
        NatureAbilityManager.Inst.DeleteItem(GameMain.Inst.NatureAbSelectAbBase.Uid, 1);
        CurrentMon.Ability.NartualSkill = ToNewSkill;
        GameMain.Inst.NatureAbSelectMonBase = null;
        GameMain.Inst.NatureAbSelectAbBase = null;
        gameObject.SetActive(false);
        UI000_Common.Inst.OpenAlphaMask(0.3f, 1, null);
        UI009_MemberDetials.Inst.Open(CurrentMon,true);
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
        // The icon is read back from save data after GameMain changes the setting, so it shows the
        // stored state.
        if (GameMain.saveData.AudioState == true)
        {
            AudioSprite.spriteName = "Main_setting_sound_on";
        }
        else
        {
            AudioSprite.spriteName = "Main_setting_sound_off";
        }
    }
    public void MusicSetting(TweenPosition tween, UISprite SettingSpri)
    {
        SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
        GameMain.Inst.MusicSetting(tween, SettingSpri);
        if (GameMain.saveData.MusicState == true)
        {
            MusicSprite.spriteName = "Main_setting_music_on";
        }
        else
        {
            MusicSprite.spriteName = "Main_setting_music_off";
        }

    }
    public void FBSetting(TweenPosition tween, UISprite SettingSpri)
    {
        GameMain.Inst.FBSetting(tween, SettingSpri);
    }

    /// <summary>
    /// Refreshes energy and the recovery countdown every physics step while the panel is active.
    /// </summary>
    void FixedUpdate()
    {
        MoveLabel.text = GameMain.saveData.Energy.ToString();
        EnergyRcTimeLabel.text = GameMain.Inst.funcGetRecoverEnergyTimerString();
    }
}
