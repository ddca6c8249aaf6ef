/*
 * Runs a skill for its GameObject. LoadSkillFromPlayer stores the SkillData and its index, then
 * SkillStart routes by Kind and afterwards ends chanting and hides the range display. While
 * InChant is set, Update keeps that range display at this object's position. FlyParticleGenerator
 * is a coroutine that, after a delay, launches a pooled particle at a target together with its
 * DmgUnit, either in a line or along a curve.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class SkillProcess : MonoBehaviour
{
    public SkillData skillData;
    private int ExcuteIndexs;
    public bool InChant;
    private Transform DisPlayRange;
    private bool StartSpring;
    private float CurrentSpringDis;
    private float SpringDis = 0.5f;

    void Awake()
    {

    }

    void Update()
    {
        if(InChant)
        {
            DisPlayRange.transform.position = transform.position;
        }
    }

    /// <summary>
    /// 此方法呼叫了就純粹載入角色身上的技能
    /// </summary>
    public void LoadSkillFromPlayer(SkillData sData, int excuteIndexs)
    {
        ExcuteIndexs = excuteIndexs;
        skillData = sData;
        SkillStart();
    }

    private void SkillStart()
    {
        // Kind 0 and kind 3 have their own paths. Every other kind, including map and attack
        // skills, goes through CheckNormal.
        if (skillData.Kind == 0)//利用方式
        {
            CheckUseType();
        }
        else if (skillData.Kind == 3)//魔王技能
        {
            CheckSpecial();
        }
        else//地圖技能 攻擊技能
        {
            CheckNormal();
        }

        // Runs after the routed check returns, so the range display is hidden and released once
        // for each started skill.
        InChant = false;
        if (DisPlayRange != null)
        {
            DisPlayRange.gameObject.SetActive(false);
            DisPlayRange = null;
        }
    }

    public void AILoadSkill(SkillData sData, Transform Target)
    {
    }

    //如果是魔王技能
    private void CheckSpecial()
    {
        EffectsData effData = DataTableManager.GetEffectsData(skillData.Effect1);
        // Only effect kind 904 leads anywhere, and it reuses the kind-0 path. Kinds 901 to 903 and
        // 905 do nothing.
        switch (effData.Kind)
        {
            case 901:

                break;

            case 902:

                break;

            case 903:

                break;

            case 904:
                CheckUseType();
                break;

            case 905:

                break;
        }
    }


    //一般技能
    private void CheckNormal()
    {
    }

    private void CheckUseType()
    {
    }

    public void AfterMoveRange(Vector3 lookPos)
    {
    }

    public void AfterChooseRange(List<CharacterUnit> target, Vector3 lookPos)
    {
    }

    private void PlayerParMode_0(List<CharacterUnit> Target)
    {
    }

    private void PlayerParMode_2(List<CharacterUnit> Target, byte FlyType)
    {
    }

    private void PlayerParMode_4()
    {
        StartSpring = true;
        CurrentSpringDis = 0;
    }

    public IEnumerator FlyParticleGenerator(ushort parID, CharacterUnit Target, DmgUnit dmg, float delay,byte flyType)
    {
        yield return new WaitForSeconds(delay);

        FXMotion fx = null;
        if (ParticlePool.Inst.LoadParticle(parID, ref fx))
        {
            // Type 0 passes the AtkPoint and target transforms. Any other type passes only their
            // positions as read at this moment.
            if (flyType == 0)//直线
            {
                fx.PlayLine(transform.Find("AtkPoint"), Target.transform,dmg);
            }
            else//拋物線
            {
                fx.PlayCurve(transform.Find("AtkPoint").position, Target.transform.position,dmg);
            }
        }
        else
        {
            print("無特效 不處理");
        }
    }

    private DmgUnit DmgUnitGenerator(CharacterUnit tar)
    {
        DmgUnit dmg = new DmgUnit(skillData);
        dmg.AtkTarget = tar;
        return dmg;
    }

    private string GetSkillName()
    {
        // Kind 2 skills return an empty name. All others get the table name followed by two
        // exclamation marks.
        if (skillData.Kind == 2)
            return string.Empty;
        else
            return DataTableManager.GetTableString(skillData.NameID) + "!!";
    }
}
