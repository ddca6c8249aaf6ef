/*
 * Sets up a slime unit whose health comes from the save data and whose three skills come from the
 * talent screen. It adds skill sounds and used flags on top of CharacterUnit's skill handling.
 * OnSkillShot flags whichever of three skill families the ID falls in, then hands over to the
 * base. OnSkillShotWorld plays a skill without targets through SkillAnimation, which spawns the
 * start effect, waits for the hit time, calls the end callback and buffs the unit itself. The
 * attack search returns every player and enemy with no range check.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SlimeUnit : CharacterUnit
{
    public const uint SLIME_SKILL_1_ID = 20166;
    public const uint SLIME_SKILL_2_ID = 20172;
    public const uint SLIME_SKILL_3_ID = 20178;
    public bool IsSlimeSkill1Used = false;
    public bool IsSlimeSkill2Used = false;
    public bool IsSlimeSkill3Used = false;

    public override void Init(PlayerBaseUnit data)
    {
        PBData = data;
        Hp_base = GameMain.saveData.Hp;
        Hp_cur = Hp_base;
        Hp_max = Hp_base;
        // Uses a fixed large defence value instead of one from monster data.
        DefenceValue = 9999;
        MData = data.MData;
        Anim = transform.GetComponentInChildren<Animator>();

        if (Cell)
        {
            Cell.IsTaken = true;
            // Tile class 1 places the unit at height 1.4; all other tiles place it at 0.7.
            if (Cell.TData.TileClass == 1)
            {
                transform.position = new Vector3(Cell.transform.position.x, 1.4f, Cell.transform.position.z);
                gameObject.SetActive(true);
            }
            else
            {
                transform.position = new Vector3(Cell.transform.position.x, 0.7f, Cell.transform.position.z);
                gameObject.SetActive(true);
            }
        }
        // The list needs at least three entries; with fewer, the indexing throws.
        List<SkillInfo> skillInfos = UI017_Talent.Inst.GetSlimeSkill();
        Skills = new SkillInfo[3];
        Skills[0] = skillInfos[0];
        Skills[1] = skillInfos[1];
        Skills[2] = skillInfos[2];

        if (CharacterFaction == Faction.Player)
        {
            PlayerDirection = PlayerForward.forward;
            SetCharacterForward(new Vector3(0, (int)PlayerDirection, 0));
        }
        else if (CharacterFaction == Faction.Enemy)
        {
            EnemyDirection = EnemyForward.forward;
            SetCharacterForward(new Vector3(0, (int)EnemyDirection, 0));
        }
    }

    public override void OnSkillShot(List<CharacterUnit> targets, SkillData skill, EventDelegate.Callback evn)
    {
        uint skillid = skill.ID;
        // Each family spans its base ID and the next five. For example, the first family covers
        // 20166 to 20171, so 20169 sets IsSlimeSkill1Used, while 20172 starts the second family.
        if (skillid >= SLIME_SKILL_1_ID && skillid <= SLIME_SKILL_1_ID + 5)
        {
            SoundManager.Inst.PlayAudio("Sound/Audio/Skill/0");//水球
            IsSlimeSkill1Used = true;

        }
        else if (skillid >= SLIME_SKILL_2_ID && skillid <= SLIME_SKILL_2_ID + 5)
        {
            SoundManager.Inst.PlayAudio("Sound/Audio/Skill/1000");//水牢
            IsSlimeSkill2Used = true;

        }
        else if (skillid >= SLIME_SKILL_3_ID && skillid <= SLIME_SKILL_3_ID + 5)
        {
            IsSlimeSkill3Used = true;
        }

        base.OnSkillShot(targets, skill, evn);
    }

    public void OnSkillShotWorld(SkillData skill, EventDelegate.Callback evn)
    {
        SoundManager.Inst.PlayAudio("Sound/Audio/Skill/2000");//戰顰雷光
        IsSlimeSkill3Used = true;

        CurrentFireSkill = skill;
        CurrentDisplayData = DataTableManager.GetDisplayData(MData.GetDisplayID(CurrentFireSkill.ID));
        SkillEndEvent = evn;
        StartCoroutine(SkillAnimation());
    }

    IEnumerator SkillAnimation()
    {
        FXMotion fx = ParticlePool.Inst.LoadParticle(CurrentDisplayData.StartPar);
        if (fx)
        {
            fx.gameObject.SetActive(true);
            fx.transform.position = transform.position;
            // Adds DestroySelf the first time a pooled effect is used. On reuse, it switches the
            // existing component to PlayOnce instead.
            if (fx.GetComponent<DestroySelf>() == null)
                fx.gameObject.AddComponent<DestroySelf>();
            else
                fx.GetComponent<DestroySelf>().SetSwitch(DestroySelf.SwitchSelf.PlayOnce);
        }
        PlayAnim(CurrentFireSkill.AtkAnim);
        // HitPointTime is in milliseconds: a value of 500 waits 0.5 seconds.
        float waitsec = MData.HitPointTime / 1000f;
        yield return new WaitForSeconds(waitsec);


        // The end callback runs before the buff is applied to this unit.
        SkillEndEvent();
        DmgUnit BuffDmg = new DmgUnit(CurrentFireSkill);
        OnBuff(this, BuffDmg);
    }

    public override List<CharacterUnit> SearchCanAttackInRange()
    {
        List<CharacterUnit> Target = new List<CharacterUnit>();

        Target.AddRange(StageInfo.Inst.Players);
        Target.AddRange(StageInfo.Inst.Enemys);
        return Target;
    }
}
