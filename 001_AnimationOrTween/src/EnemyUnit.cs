/*
 * Enemy form of CharacterUnit: skill shots pass straight to the base class, and finishing a skill
 * turns the unit back to forward facing. HP is read directly from Hp_cur.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnemyUnit : CharacterUnit
{
    public EnemyUnit()
    { }
    //技能射出
    public override void OnSkillShot(List<CharacterUnit> targets, SkillData skill, EventDelegate.Callback evn)
    {
        base.OnSkillShot(targets, skill, evn);
    }

    /// <summary>
    /// 技能動作完成
    /// </summary>
    public override void SkillFinished()
    {
        EnemyDirection = EnemyForward.forward;
        SetCharacterForward(new Vector3(0, (int)EnemyDirection, 0));
        base.SkillFinished();
    }

    public override int GetHP()
    {
        return this.Hp_cur;
    }


}
