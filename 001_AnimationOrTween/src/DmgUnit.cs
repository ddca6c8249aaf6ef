/*
 * Carries one skill use from a caster (OriTarget) to a target (AtkTarget) and resolves it.
 * DmgUnitStart rolls the hit and status chances. On a hit it runs the caster's and target's buff
 * reactions, applies the skill's first effect through ExcuteEffects, and may push the target one
 * cell or send a follow-up hit to the unit behind it. ExcuteEffects fills Atk (base amount) and
 * value (final amount, doubled on a critical by ComputeAtkValue). It then passes this object to
 * the target's OnHit, RecoverHp, OnCatch, OnCopy or OnDeBuff. OriTarget, AtkTarget and skillData
 * must be set before DmgUnitStart.
 */
using System.Collections.Generic;
using UnityEngine;

public class DmgUnit
{

    /// <summary>
    /// 數值
    /// </summary>
    public int value;
    /// <summary>
    /// 基礎値
    /// </summary>
    public int Atk;
    /// <summary>
    /// 攻擊自己目標的Unit
    /// </summary>
    public CharacterUnit OriTarget;
    /// <summary>
    /// 受到攻擊目標的 Target 
    /// </summary>
    public CharacterUnit AtkTarget;
    /// <summary>
    /// 技能資料
    /// </summary>
    public SkillData skillData;
    /// <summary>
    /// 秀資料
    /// </summary>
    public DisplayData displayData;

    /// <summary>
    /// 動畫結束事件
    /// </summary>
    public EventDelegate.Callback DmgEndEvent;

    /// <summary>
    /// 是否暴擊
    /// </summary>
    public bool IsCri;
    /// <summary>
    /// 是否能被攻擊中
    /// </summary>
    public bool IsCanAttack;
    /// <summary>
    /// 是否能中狀態
    /// </summary>
    public bool IsCanBuff;
    /// <summary>
    /// 施展者專屬的特效
    /// </summary>
    FXMotion fx;

    public DmgUnit() { }
    /// <summary>
    /// Leaves OriTarget, AtkTarget and DmgEndEvent unset; the hit-back and mimic paths below assign
    /// them before running effects.
    /// </summary>
    public DmgUnit(SkillData sd)
    {
        skillData = sd;
    }

    public DmgUnit(SkillData sd, DisplayData disData)
    {
        skillData = sd;
        displayData = disData;
    }


    /// <summary>
    /// Full attack entry point; every random roll here is independent, and SkillDebug forces hit
    /// and status success and clears the caster's attacked flag.
    /// </summary>
    public void DmgUnitStart()
    {
        OriTarget.IsThisRoundAttacked = true;
        if (DrameniaDebug.Inst.SkillDebug) OriTarget.IsThisRoundAttacked = false;
        // Stays false when the skill has no first effect (Effect1 == 0), which sends status-only
        // skills to the ExcuteBuff call after the hit branch.
        IsCanAttack = false;

        //命中檢查機率
        if (skillData.Effect1 != 0)
        {
            if (skillData.CanAvoid == 0)
            {
                IsCanAttack = true;
            }
            else
            {
                float tp;
                int Pr;
                // Hit chance is the smaller of the target's non-flee share and the caster's hit
                // rate; Pr is 1..100 because the int Range max is exclusive. Example: flee 30 and
                // hit 90 give tp 70, so rolls 1..70 hit (70%).
                tp = Mathf.Min((100 - AtkTarget.GetFleeRate()), OriTarget.GetHitRate());
                Pr = UnityEngine.Random.Range(1, 101);
                if (tp >= Pr)
                {
                    IsCanAttack = true;
                }
                else
                {
                    Debug.Log("目標迴避率 : " + AtkTarget.GetFleeRate());
                    Debug.Log("我的命中率 : " + OriTarget.GetHitRate());
                    Debug.Log("最後機率 : " + tp + " , 隨出來的 : " + Pr);
                    // On a miss, a target carrying the Number3 buff shows its ability tip.
                    if (AtkTarget.GetBuffInBody(BuffType.Number3) != null)
                        AtkTarget.ToCheckAbilityTip(true);
                }

            }
            if (DrameniaDebug.Inst.SkillDebug) IsCanAttack = true;
        }

        IsCanBuff = false;
        if (skillData.Status != 0)
        {
            // The roll is 0..100 inclusive, so StatusRate 50 succeeds on 51 of 101 values and
            // StatusRate 100 always succeeds.
            if (skillData.StatusRate >= UnityEngine.Random.Range(0, 101))
                IsCanBuff = true;
            if (DrameniaDebug.Inst.SkillDebug) IsCanBuff = true;
        }

        if (IsCanAttack)
        {
            // A sleeping target's Sleep buff is executed with OnGetAttacting before any damage is
            // applied.
            if (AtkTarget.GetBuffInBody(BuffType.Sleep) != null)
            {
                AtkTarget.GetBuffInBody(BuffType.Sleep).Excute(BuffInfo.EffectExcuMovement.OnGetAttacting);
            }

            // A caster with Number11 using a Kind 1 skill has a ParmB percent chance to put the
            // skill named by ParmC on the target, before the main effect runs.
            if (OriTarget != null && OriTarget.GetBuffInBody(BuffType.Number11) != null && skillData.Kind == 1)//檢測吸收
            {
                BuffInfo bi = OriTarget.GetBuffInBody(BuffType.Number11);
                if (bi.effData.ParmB >= Random.Range(1, 101))
                {
                    OriTarget.ToCheckAbilityTip(true);
                    SkillData skillSelf = DataTableManager.GetSkillData(bi.effData.ParmC);
                    AtkTarget.OnBuff(OriTarget, skillSelf);
                }
            }

            //執行效果
            ExcuteEffects(skillData.Effect1, AtkTarget);
            //位移推
            if (OriTarget.GetBuffInBody(BuffType.Number12) != null && OriTarget.CharacterFaction != AtkTarget.CharacterFaction)
            {
                BuffInfo bi = OriTarget.GetBuffInBody(BuffType.Number12);
                // The push is tried only against another faction, and it succeeds when a 1..100
                // roll does not exceed ParmB.
                int ParmB = (int)bi.effData.ParmB;
                if (ParmB >= Random.Range(1, 101))
                {
                    if (OriTarget != null && AtkTarget != null && OriTarget.Cell != null && AtkTarget.Cell != null)
                    {
                        // Per-axis difference between the caster's cell and the target's cell. The
                        // push runs only when at least one difference is zero, meaning the two
                        // cells share that coordinate.
                        int X_1 = OriTarget.Cell.coordinates.X - AtkTarget.Cell.coordinates.X;
                        int X_2 = OriTarget.Cell.coordinates.Y - AtkTarget.Cell.coordinates.Y;
                        int X_3 = OriTarget.Cell.coordinates.Z - AtkTarget.Cell.coordinates.Z;
                        if (X_1 * X_2 * X_3 == 0)//確定某個座標一定是0
                        {
                            // Each non-zero difference is negated and clamped to -1..1, giving a
                            // one-step direction away from the caster. Example: caster (2,-1,-1)
                            // and target (0,1,-1) give differences (2,-2,0), which become
                            // (-1,1,0), so the target moves to (-1,2,-1).
                            if (X_1 != 0)
                            {
                                X_1 *= -1;
                                X_1 = (int)Mathf.Clamp(X_1, -1, 1);
                            }
                            if (X_2 != 0)
                            {
                                X_2 *= -1;
                                X_2 = (int)Mathf.Clamp(X_2, -1, 1);
                            }
                            if (X_3 != 0)
                            {
                                X_3 *= -1;
                                X_3 = (int)Mathf.Clamp(X_3, -1, 1);
                            }
                            //檢查
                            Vector3 resultDirection = new Vector3(X_1, X_2, X_3);
                            Vector3 resultPosition = new Vector3(AtkTarget.Cell.coordinates.X + resultDirection.x, AtkTarget.Cell.coordinates.Y + resultDirection.y, AtkTarget.Cell.coordinates.Z + resultDirection.z);
                            //找出要的位置
                            for (int i = 0; i < StageInfo.Inst.Tiles.Length; i++)
                            {
                                // Linear scan for the tile at that coordinate that has TData and
                                // passes IsCellCanPut; if none matches, nothing moves.
                                if (StageInfo.Inst.Tiles[i].TData != null &&
                                    StageInfo.Inst.Tiles[i].coordinates.X == resultPosition.x &&
                                    StageInfo.Inst.Tiles[i].coordinates.Y == resultPosition.y &&
                                    StageInfo.Inst.Tiles[i].coordinates.Z == resultPosition.z &&
                                    AtkTarget.IsCellCanPut(StageInfo.Inst.Tiles[i]))
                                {
                                    HexCell targetCell = StageInfo.Inst.Tiles[i];
                                    Vector3 tow_position;
                                    // Tiles with TileClass 1 place the unit at height 1.4, all
                                    // others at 0.7.
                                    if (targetCell.TData.TileClass == 1)
                                    {
                                        tow_position = new Vector3(targetCell.transform.position.x, 1.4f, targetCell.transform.position.z);
                                    }
                                    else
                                    {
                                        tow_position = new Vector3(targetCell.transform.position.x, 0.7f, targetCell.transform.position.z);
                                    }
                                    // Reuses or adds a TweenPosition and copies duration and curve
                                    // from BattleMain's MonSkillBackTween. ResetToBeginning before
                                    // PlayForward restarts a tween that has already run.
                                    TweenPosition tp = AtkTarget.gameObject.GetComponent<TweenPosition>();
                                    if (tp == null) tp = (TweenPosition)AtkTarget.gameObject.AddComponent(typeof(TweenPosition));
                                    tp.from = AtkTarget.Cell.transform.position;
                                    tp.to = tow_position;
                                    tp.duration = BattleMain.Inst.MonSkillBackTween.duration;
                                    tp.animationCurve = BattleMain.Inst.MonSkillBackTween.animationCurve;
                                    tp.ResetToBeginning();
                                    tp.PlayForward();
                                    //生物座標系
                                    AtkTarget.Cell.IsTaken = false;
                                    AtkTarget.Cell = targetCell;
                                    targetCell.IsTaken = true;
                                    OriTarget.ToCheckAbilityTip(true);

                                    break;
                                }
                            }
                        }
                    }
                }
            }
            //HIT BACK 2義大利首三射手
            if (OriTarget.GetBuffInBody(BuffType.Number13) != null && OriTarget.CharacterFaction != AtkTarget.CharacterFaction && OriTarget != null && OriTarget.GetBuffInBody(BuffType.Number13) != null && OriTarget != null && AtkTarget != null && OriTarget.Cell != null && AtkTarget.Cell != null)
            {
                // Uses the same line-up test and step direction as the push, but here the tile
                // behind the target must already be taken. The unit standing on it is hit, instead
                // of the target moving.
                int X_1 = OriTarget.Cell.coordinates.X - AtkTarget.Cell.coordinates.X;
                int X_2 = OriTarget.Cell.coordinates.Y - AtkTarget.Cell.coordinates.Y;
                int X_3 = OriTarget.Cell.coordinates.Z - AtkTarget.Cell.coordinates.Z;
                if (X_1 * X_2 * X_3 == 0)//確定某個座標一定是0
                {
                    if (X_1 != 0)
                    {
                        X_1 *= -1;
                        X_1 = (int)Mathf.Clamp(X_1, -1, 1);
                    }
                    if (X_2 != 0)
                    {
                        X_2 *= -1;
                        X_2 = (int)Mathf.Clamp(X_2, -1, 1);
                    }
                    if (X_3 != 0)
                    {
                        X_3 *= -1;
                        X_3 = (int)Mathf.Clamp(X_3, -1, 1);
                    }
                    //檢查
                    Vector3 resultDirection = new Vector3(X_1, X_2, X_3);
                    Vector3 resultPosition = new Vector3(AtkTarget.Cell.coordinates.X + resultDirection.x, AtkTarget.Cell.coordinates.Y + resultDirection.y, AtkTarget.Cell.coordinates.Z + resultDirection.z);
                    for (int i = 0; i < StageInfo.Inst.Tiles.Length; i++)
                    {
                        if (StageInfo.Inst.Tiles[i].TData != null &&
                                   StageInfo.Inst.Tiles[i].coordinates.X == resultPosition.x &&
                                   StageInfo.Inst.Tiles[i].coordinates.Y == resultPosition.y &&
                                   StageInfo.Inst.Tiles[i].coordinates.Z == resultPosition.z && StageInfo.Inst.Tiles[i].IsTaken)
                        {
                            // ParmB is truncated to int and read as a percent, so ParmB 30 gives
                            // per 0.3.
                            float per = (int)OriTarget.GetBuffInBody(BuffType.Number13).effData.ParmB / 100.0f;
                            CharacterUnit addHit = StageInfo.Inst.Tiles[i].GetCellCharacter();
                            if (addHit != null && addHit.CharacterFaction != OriTarget.CharacterFaction)
                            {
                                SkillData skillSelf = DataTableManager.GetSkillData(OriTarget.GetBuffInBody(BuffType.Number13).effData.ParmC);
                                DmgUnit hit3 = new DmgUnit(skillSelf);
                                hit3.AtkTarget = addHit;
                                hit3.OriTarget = OriTarget;
                                // The follow-up's Atk is the caster's attack scaled by per (attack
                                // 200 and per 0.5 give 100). Effect kinds that recompute Atk, such
                                // as 1000, overwrite it, while 1008 and 1015 use it as it is.
                                hit3.Atk = (int)(hit3.OriTarget.GetAtk() * per);
                                hit3.OriTarget.SkillDelCount++;
                                hit3.DmgEndEvent = null;
                                hit3.DmgEndEvent = hit3.OriTarget.DmgEnd;
                                hit3.ExcuteEffects(skillSelf.Effect1, hit3.AtkTarget);
                                hit3.PlayFX(1015);
                                OriTarget.ToCheckAbilityTip(true);

                            }
                            // Stops at the first tile at that coordinate, whether or not it held
                            // an enemy.
                            break;
                        }
                    }
                }
            }
            //狀態
            if (IsCanBuff)
            {
                // Status from a damaging skill is applied only on a hit.
                ExcuteBuff(OriTarget, AtkTarget);
            }
        }
        else
        {
            //沒打中
            if (skillData.Effect1 != 0)
            {
                // A miss on a damaging skill invokes DmgEndEvent directly, so DmgEndEvent must be
                // non-null on this path.
                DmgEndEvent();
            }

        }
        // Status-only skills never enter the hit branch, because IsCanAttack stays false for them.
        // At most one of the two ExcuteBuff calls therefore runs.
        if (IsCanBuff && skillData.Effect1 == 0)
        {
            ExcuteBuff(OriTarget, AtkTarget);
        }
        else
        {
            if (!IsCanBuff && skillData.Status != 0 && skillData.Effect1 == 0)
            {
                Debug.Log("沒有攻擊效果 且 buff miss");
            }

        }



    }

    /// <summary>
    /// Runs only the first effect, skipping the hit and status rolls and every buff reaction in
    /// DmgUnitStart.
    /// </summary>
    public void DmgEffectStart()
    {
        ExcuteEffects(skillData.Effect1, AtkTarget);
    }




    /// <summary>
    /// 執行效果
    /// </summary>
    public bool ExcuteEffects(ushort effID, CharacterUnit tar)
    {
        // Each kind sets Atk and value and then hands this unit to one target callback. Returns
        // false only for a kind not listed here; kind 0 does nothing and returns true.
        EffectsData eData = DataTableManager.GetEffectsData(effID);
        switch (eData.Kind)
        {
            case 1000:
                {
                    // Percent of the caster's attack with a critical roll: attack 150 and ParmA
                    // 120 give Atk 180, or 360 on a critical.
                    Atk = OriTarget.GetAtk();
                    Atk = (int)(Atk * (eData.ParmA / 100.0f));
                    ComputeAtkValue();
                    tar.OnHit(this, false);
                    break;
                }

            case 1001:
                {
                    // Caster's attack plus a flat ParmA, with no critical roll.
                    Atk = OriTarget.GetAtk();
                    Atk += (int)eData.ParmA;

                    value = Atk;
                    tar.OnHit(this, false);
                    break;
                }

            case 1002:
                {
                    // Fixed ParmA amount, still subject to the critical roll.
                    Atk = (int)eData.ParmA;
                    ComputeAtkValue();
                    tar.OnHit(this, false);
                    break;
                }

            case 1003:
                {
                    // Plain caster attack with a critical roll, delivered to AtkTarget.
                    Atk = OriTarget.GetAtk();
                    ComputeAtkValue();

                    AtkTarget.OnHit(this, false);
                    break;
                }
            //吞噬攻強
            case 1004:
                {
                    Atk = OriTarget.GetAtk();
                    Atk = (int)(Atk * (eData.ParmA / 100.0f));
                    ComputeAtkValue();

                    AtkTarget.OnHit(this, false);



                    // 模仿，技能2
                    SkillData skNext = DataTableManager.GetSkillData(eData.ParmB);
                    // Second unit with caster and target swapped. Its Atk is this hit's final
                    // value times the next skill's first-effect ParmA percent (value 300 and ParmA
                    // 50 give 150). No DmgEndEvent is set on it.
                    DmgUnit du = new DmgUnit(skNext);
                    du.AtkTarget = OriTarget;
                    du.OriTarget = AtkTarget;

                    EffectsData eEData = DataTableManager.GetEffectsData(skNext.Effect1);

                    du.Atk = (int)(this.value * (eEData.ParmA / 100.0f));
                    du.ExcuteEffects(skNext.Effect1, du.AtkTarget);

                    break;
                }
            //斬殺一半
            case 1005:
                {
                    // Based on the caster's own current HP rather than the target's, then rolled
                    // for a critical.
                    Atk = OriTarget.GetHP();
                    Atk = (int)(Atk * (eData.ParmA / 100.0f));
                    ComputeAtkValue();

                    AtkTarget.OnHit(this, false);
                    break;
                }
            //斬殺
            case 1006:
                {
                    // Same HP percent as 1005, but with no critical roll.
                    int tp = (int)(OriTarget.GetHP() * (eData.ParmA / 100.0f));

                    Atk = tp;
                    value = Atk;
                    tar.OnHit(this, false);
                    break;
                }
            //固定傷害+會心
            case 1007:
                {
                    Atk = (int)eData.ParmA;
                    value = Atk;

                    tar.OnHit(this, true);
                    break;
                }
            //複製上一輪的傷害
            case 1008:
                {
                    // Reuses whatever Atk the unit already holds, such as the amount preset by the
                    // hit-back code.
                    value = Atk;
                    tar.OnHit(this, false);
                    break;
                }
            //具有自己物理攻擊%數的固定傷害
            case 1009:
                {
                    // The value set here is replaced by ComputeAtkValue, so the result is the
                    // caster's attack with a critical roll.
                    Atk = OriTarget.GetAtk();
                    value = Atk;
                    ComputeAtkValue();
                    tar.OnHit(this, false);
                    break;
                }
            //魔物捕獲
            case 1010:
                {
                    Debug.Log("效果 : " + eData.Kind + " 捕獲目標 " + eData.ParmA + "機率");
                    // Example: ParmA 40, Difficult 30 (minus 3) and Rare 3 (minus 9) give 28, and
                    // the +5 makes 33. A target at 15 of 100 HP adds 10, giving 43, so rolls 1..43
                    // catch.
                    int val = (int)eData.ParmA - (int)(BattleMain.Inst.cData.Difficult * 0.1f) - (int)Mathf.Pow(AtkTarget.MData.Rare, 2);
                    // The chance is floored at 1 before the +5, so every target keeps at least a
                    // 6% chance.
                    if (val <= 0) val = 1;
                    val = (int)Mathf.Clamp(val, 1, val);
                    val += 5;
                    if (AtkTarget.GetMaxHP() * 0.2f >= AtkTarget.GetHP())
                    {
                        Debug.Log("對手血量低於20% : 總血量 : " + AtkTarget.GetMaxHP() + " , 20% : " + AtkTarget.GetMaxHP() * 0.2f + " , 當前血量 : " + AtkTarget.GetHP());
                        val += 10;
                    }
                    int getRan = Random.Range(1, 101);
                    Debug.Log("捕捉最終機率 : " + val + " , 隨出來機率 : " + getRan);
                    if (getRan <= val)
                    {

                        tar.OnCatch(this, true);
                    }
                    else tar.OnCatch(this, false);
                    break;
                }

            case 1011:
                {
                    // ParmA is narrowed to a byte for OnCopy.
                    tar.OnCopy(this, (byte)eData.ParmA);
                    break;
                }
            //拉米亞術士
            case 1012:
                {
                    // ParmA is truncated to int and then scaled by the campaign difficulty: ParmA
                    // 5 at Difficult 4 gives 20.
                    Atk = (int)eData.ParmA * BattleMain.Inst.cData.Difficult;
                    value = Atk;
                    tar.OnHit(this, true);
                    break;
                }
            //深淵龍族
            case 1013:
                {
                    // Rounded-up percent of the target's max HP: max 1000 and ParmA 25 give 250.
                    Atk = Mathf.CeilToInt(AtkTarget.GetMaxHP() * (eData.ParmA / 100.0f));
                    value = Atk;
                    tar.OnHit(this, true);
                    break;
                }
            //印度女神
            case 1014:
                {
                    // Attack plus a rounded percent of it: attack 200 and ParmA 30 give 260.
                    Atk = OriTarget.GetAtk() + Mathf.RoundToInt(OriTarget.GetAtk() * (eData.ParmA / 100.0f));
                    value = Atk;
                    tar.OnHit(this, true);
                    break;
                }
            //會心
            case 1015:
                {
                    value = Atk;
                    tar.OnHit(this, false);
                    break;
                }

            //------昭和
            //昭和惡豚 回復血量百分比
            case 1050:
                {
                    float rPer;
                    rPer = eData.ParmA / 100.0f;

                    // Heals a percent of AtkTarget's max HP, at least 1: max 300 and ParmA 10 give
                    // 30.
                    Atk = Mathf.RoundToInt(AtkTarget.GetMaxHP() * rPer);
                    if (Atk <= 0) Atk = 1;
                    value = Atk;
                    tar.RecoverHp(this);
                    break;
                }
            //昭和露菲亞 回復血量
            case 1051:
                {
                    // The heal amount is tar's full max HP.
                    Atk = tar.GetMaxHP();
                    value = Atk;
                    tar.RecoverHp(this);
                    break;
                }
            //昭和火牛 施法者的攻擊力的攻擊
            case 1052:
                {

                    Atk = OriTarget.GetAtk();

                    ComputeAtkValue();
                    tar.OnHit(this, false);
                    break;
                }
            //自動恢復目標血量
            case 1053:
                {
                    // Heals with the value already on the unit, without recomputing it.
                    tar.RecoverHp(this);
                    break;
                }
            //------昭和
            default:
                switch (eData.Kind)
                {
                    case 0:
                        break;
                    // 種族淨化
                    case 1101:
                        {
                            // Collects the target's buffs whose effData.ParmE is 1 and removes
                            // them in one OnDeBuff call; an empty list is still passed.
                            List<BuffInfo> lBs = new List<BuffInfo>();
                            for (int i = 0; i < AtkTarget.BuffInfoList.Count; i++)
                            {
                                if (AtkTarget.BuffInfoList[i].effData.ParmE == 1)
                                {
                                    lBs.Add(AtkTarget.BuffInfoList[i]);
                                }
                            }
                            AtkTarget.OnDeBuff(this, lBs);
                            break;
                        }
                    default:
                        Debug.Log("Check Buff : " + eData.Kind);
                        return false;
                }
                break;
        }
        return true;


    }


    /// <summary>
    /// 施展者專屬的特效
    /// </summary>
    /// <param name="pID"></param>
    public void PlayFX(ushort pID)
    {
        // ID 0 plays nothing. The particle is placed at the target's child named buff_2; if that
        // child is missing, the position is left unchanged and a log names the caster.
        if (pID != 0)
        {
            fx = ParticlePool.Inst.LoadParticle(pID);
            if (fx)
            {
                Transform trans = AtkTarget.transform.Find("buff_2");

                if (trans != null)
                    fx.transform.position = trans.position;
                else
                {
                    Debug.Log("沒找到攻擊點 : 怪物名稱 " + OriTarget.name);
                }

                // Restarting DestroySelf's timer in PlayOnce mode lets the particle close itself,
                // and fx keeps the reference so StopFX can close it early.
                fx.gameObject.SetActive(true);
                fx.GetComponent<DestroySelf>().ResetTime();
                fx.GetComponent<DestroySelf>().SetSwitch(DestroySelf.SwitchSelf.PlayOnce);
            }
        }
    }

    /// <summary>
    /// 停止
    /// </summary>
    void StopFX()
    {
        if (fx != null)
        {
            fx.GetComponent<DestroySelf>().SetSwitch(DestroySelf.SwitchSelf.Close);
        }
    }


    //----------------------------------------------------------
    public void ComputeAtkValue()
    {
        // The caster's crit rate is compared with a 1..100 roll, so rate 25 crits on 25 of 100
        // rolls. A crit doubles value (Atk 90 becomes 180) and leaves Atk unchanged.
        value = Atk;
        int range = UnityEngine.Random.Range(1, 101);
        if (OriTarget.GetCriRate() >= range)//做爆擊驗證
        {
            if (OriTarget.GetBuffInBody(BuffType.Number2) != null)
                OriTarget.ToCheckAbilityTip(true);

            IsCri = true;
            value *= 2;
        }

    }



    public void ExcuteBuff(CharacterUnit from, CharacterUnit tar)
    {
        // Skipped when the target has no cell; Unity's object bool check also treats a destroyed
        // cell as missing.
        if (tar.Cell)
            tar.OnBuff(from, this);
    }




}
