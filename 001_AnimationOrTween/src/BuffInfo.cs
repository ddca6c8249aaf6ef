/*
 * Applies one table-defined status effect to a character during battle. A BuffInfo built from an
 * effect ID loads its EffectsData row and seeds Counter from ParmA. Start plays the start
 * particle, runs the First-stage effects and fires BuffStartEndEvent. Battle code then calls
 * Excute with a trigger stage, which routes to a per-stage method that switches on effData.Kind
 * and takes its numbers from ParmA–ParmF. End undoes what the kind set up, clears the accumulated
 * values and the particle, detaches the buff from Owner and refreshes that unit's info panel;
 * Owner must be assigned before Start or any stage that reads it.
 */
using UnityEngine;

public class BuffInfo
{
    /// <summary>
    /// Trigger stages passed to Excute; OnCharacterOut has no branch there, so passing it does
    /// nothing.
    /// </summary>
    public enum EffectExcuMovement // 效果要放在哪個動作之前
    {
        First = 0,
        OnAttacting = 1,
        OnGetAttacting = 2,
        OnCharacterIn = 3,
        OnCharacterOut = 4,
        OnKilled = 5,
        RoundStart = 6,
        RoundEnd = 7,
    }

    /// <summary>
    /// Row from the effects table: its Kind selects the behaviour and ParmA–ParmF supply the
    /// numbers. It stays null after the parameterless constructor, and then Excute only logs.
    /// </summary>
    public EffectsData effData;

    public string Discrpt;
    
    public uint Kind; //大分類
    public ushort ParID = 0;
    
    /// <summary>
    /// Rounds remaining: seeded from ParmA, lowered by one at every round end and set to zero by
    /// End.
    /// </summary>
    public int Counter; //計次數

    public FXMotion fx;
    public EventDelegate.Callback BuffStartEndEvent;
    /// <summary>
    /// Set true only by kind 8 when its roll succeeds; within this class only the constructor sets
    /// it false.
    /// </summary>
    public bool IsBuffsuccess; //buff 開啟

    /// <summary>
    /// Running bonus that several kinds add to or replace; End resets it to zero.
    /// </summary>
    private int _BonusValue;
    private int BonusValue2;
    public CharacterUnit Owner;
    public CharacterUnit Source;

    public BuffInfo()
    {
    }

    /// <summary>
    /// Counter starts at ParmA, so for round-limited kinds ParmA is the number of rounds the buff
    /// lasts.
    /// </summary>
    public BuffInfo(ushort EffectID)
    {
        effData = (EffectsData) DataTableManager.GetEffectsData(EffectID);
        Discrpt = DataTableManager.GetTableString(effData.NameID);
        Counter = (int)effData.ParmA;
        IsBuffsuccess = false;
    }

    public int BonusValue
    {
        get
        {
            return _BonusValue;
        }
        set
        {
            _BonusValue = value;
        }
        
    }
    
    /// <summary>
    /// The particle is placed on Owner's anchors, so Owner must be set first; the callback runs
    /// only after the First-stage effects are applied.
    /// </summary>
    public void Start()
    {
        PlayFX(effData.StartPar);
        Excute(EffectExcuMovement.First);

        if (BuffStartEndEvent != null) BuffStartEndEvent();
    }

    public void Excute(EffectExcuMovement movement)
    {
        if (effData == null)
        {
            Debug.Log("buff is null !");
            return;
        }

        if (movement == EffectExcuMovement.First)
        {
            ExcuteBuffEffectFirst();
        }
        else if (movement == EffectExcuMovement.OnCharacterIn)
        {
            ExcuOnCharacterIn();
        }
        else if (movement == EffectExcuMovement.OnAttacting)
        {
            ExcuOnAttacking();
        }
        else if (movement == EffectExcuMovement.OnGetAttacting)
        {
            ExcuOnGetAttacting();
        }
        else if (movement == EffectExcuMovement.OnKilled)
        {
            ExcuOnKilled();
        }
        else if (movement == EffectExcuMovement.RoundStart)
        {
            ExcuOnRoundStart();
        }
        else if (movement == EffectExcuMovement.RoundEnd)
        {
            ExcuOnRoundEnd();
        }
    }

    #region 各種 buff buff的大小類

    void ExcuteBuffEffectFirst()
    {
        switch (effData.Kind)
        {
            case 7: // 石化buff
                Owner.OnPetrify(true);
                break;
            // When ParmE is 0, every player unit of the owner's race (the owner too if it is in
            // Players) has its max HP recomputed, and the ability tip shows only if at least one
            // unit matched; with any other ParmE nothing is recomputed and no tip shows.
            case 521:
                //sethp max
                bool IsSameRaceInPlayerbak = false;
                for (int i = 0; i < StageInfo.Inst.Players.Count; i++)
                {
                    CharacterUnit unit = StageInfo.Inst.Players[i];

                    if (effData.ParmE == 0)
                    {
                        if (Owner.MData.Race == unit.MData.Race)
                        {
                            IsSameRaceInPlayerbak = true;
                            unit.SetBuffHpMax();
                        }
                    }
                }

                if (IsSameRaceInPlayerbak)
                {
                    Owner.ToCheckAbilityTip(true);
                }
                break;
            // Same race check as 521 but with no stat change: the loop stops at the first
            // same-race unit, only to decide whether to show the ability tip.
            case 522:
                bool IsSameRaceInPlayer = false;
                for (int i = 0; i < StageInfo.Inst.Players.Count; i++)
                {
                    CharacterUnit unit = StageInfo.Inst.Players[i];


                    if (Owner.MData.Race == unit.MData.Race)
                    {
                        IsSameRaceInPlayer = true;
                        break;
                    }

                }

                if (IsSameRaceInPlayer )
                {
                    Owner.ToCheckAbilityTip(true);
                }
                break;
            // Same steps as kind 521.
            case 523:
                //sethp max
                bool IsSameRaceInPlayer2 = false;
                for (int i = 0; i < StageInfo.Inst.Players.Count; i++)
                {
                    CharacterUnit unit = StageInfo.Inst.Players[i];
                    if (effData.ParmE == 0)
                    {
                        if (Owner.MData.Race == unit.MData.Race)
                        {
                            IsSameRaceInPlayer2 = true;
                            unit.SetBuffHpMax();
                        }
                    }
                }

                if (IsSameRaceInPlayer2)
                {
                    Owner.ToCheckAbilityTip(true);
                }
                break;
            // World buff: shows the icon named from ParmF and the rounds left, and sets the
            // drop-rate bonus to ParmB cast to a byte, so values above 255 wrap around.
            case 517:
                UI003_Battle.Inst.OpenWorldBuff(BuffIconStr(effData));
                UI003_Battle.Inst.WorldBuffRoundLabel.text = Counter.ToString();
                BattleMain.Inst.DropItemUpRate = (byte)effData.ParmB;
                break;
        }
    }

    public void ExcuOnCharacterIn()
    {
        switch (effData.Kind)
        {
            case 509:

                break;
        }
    }

    public void ExcuOnGetAttacting()
    {
        switch (effData.Kind)
        {
            // End detaches the buff from its owner, so a single hit removes it.
            case 1: // 受攻擊時會中斷
                End();
                break;
            case 16: //受攻擊回復數值
                BonusValue += (int)effData.ParmB;
                break;
            // Adds ParmB percent of the owner's total attack, rounded and at least 1: attack 37
            // with ParmB 10 gives 3.7, rounded to 4; attack 20 with ParmB 1 gives 0.2, rounded to
            // 0, then raised to 1.
            case 518:
                int Plusvalue =
                    Mathf.RoundToInt(Owner.TotalyAtk * ((float) effData.ParmB/100f));
                
                if (Plusvalue <= 0)
                {
                    Plusvalue = 1;
                }
                
                BonusValue += Plusvalue;
                break;
            // Random.Range(1,101) yields 1 to 100, so ParmB is the percent chance. On success
            // BonusValue is replaced, not added to, with an amount from ParmC to ParmD inclusive,
            // and that amount goes into the stage money.
            case 507:
                if (Random.Range(1,101) <= effData.ParmB)
                {
                    Owner.ToCheckAbilityTip(true);
                    BonusValue = Random.Range((int) effData.ParmC, (int) effData.ParmD+1);
                    StageInfo.Inst.AddMoney(BonusValue);
                }
                break;
        }
    }

    public void ExcuOnAttacking()
    {
        switch (effData.Kind)
        {
            case 8: // 不定期出現混亂狀態
                // Rolls 0 to 100 inclusive, 101 possible values, so ParmB 50 succeeds on 51 of
                // them.
                int value = Random.Range(0, 101);
                if (value <= effData.ParmB)
                {
                    Debug.Log("混亂啟動");
                    IsBuffsuccess = true;
                }
                break;
            // start 20526
            case 526:
                Debug.Log("攻擊時，犧牲 B% 血量，攻擊傷害提高 C%");
                // Runs skill ParmD's first effect on the owner itself, with attack set to ParmB
                // percent of max HP: max HP 200 and ParmB 10 give 20.
                SkillData skillData = DataTableManager.GetSkillData(effData.ParmD);
                DmgUnit dmgUnit = new DmgUnit(skillData);
                dmgUnit.Atk = Mathf.RoundToInt(Owner.GetMaxHP() * (effData.ParmB / 100f));
                dmgUnit.AtkTarget = Owner;
                dmgUnit.OriTarget = Owner;
    
                dmgUnit.ExcuteEffects(skillData.Effect1, Owner);
                break;
            // end 20526 
                
        }
    }

    public void ExcuOnKilled()
    {
        switch (effData.Kind)
        {
            // Adds a flat ParmB per kill, so the bonus keeps growing with each kill until End.
            case 506: //擊殺後回復數值
                BonusValue += (int)effData.ParmB;
                Owner.ToCheckAbilityTip(true);
                break;
            // start 20519
            case 519:
                // Same rounding and minimum of 1 as kind 518, but applied per kill.
                int PlusValue = Mathf.RoundToInt(Owner.TotalyAtk * (effData.ParmB/100f));
                if (PlusValue <= 0)
                {
                    PlusValue = 1;
                }
                BonusValue += PlusValue ;
                Owner.ToCheckAbilityTip(true);
                break;
            // end 20519
                    
        }
    }

    public void ExcuOnHitting() // 命中時觸發
    {
    }

    public void ExcuOnRoundStart() // 回合開始時
    {
        switch (effData.Kind)
        {
            // Takes one AP from the owner's side at each round start and never goes below 0; only
            // the player side plays the AP label animation.
            case 505: 
                if (Owner.CharacterFaction == Faction.Player)
                {
                    if (StageInfo.Inst.APPoint_Cur <= 0)
                    {
                        StageInfo.Inst.APPoint_Cur = 0;
                    }
                    else
                    {
                        StageInfo.Inst.APPoint_Cur -= 1;
                        UI003_Battle.Inst.OpenSlimeApLabelAnim(false, "1");
                    }
                }
                else if (Owner.CharacterFaction == Faction.Enemy)
                {
                    if (AIPlayer.Inst.APPoint_Cur <= 0)
                    {
                        AIPlayer.Inst.APPoint_Cur = 0;
                    }
                    else
                    {
                        AIPlayer.Inst.APPoint_Cur -= 1;
                    }
                }
                break;
            case 504: // start 20504
                Debug.Log("每回合額外回復 B 點AP");
                if (Owner.CharacterFaction == Faction.Player)
                {
                    // Clamps at the maximum: current 8, max 10 and ParmB 3 give 11, which is at
                    // least 10, so the label shows 2 and current becomes 10; when current is
                    // already at max no label is shown.
                    if (StageInfo.Inst.APPoint_Cur + effData.ParmB >= StageInfo.Inst.APPoint_Max)
                    {
                        if (StageInfo.Inst.APPoint_Max - StageInfo.Inst.APPoint_Cur > 0)
                        {
                            UI003_Battle.Inst.OpenSlimeApLabelAnim(true,(StageInfo.Inst.APPoint_Max - StageInfo.Inst.APPoint_Cur).ToString());
                        }
                        StageInfo.Inst.APPoint_Cur = StageInfo.Inst.APPoint_Max;
                    }
                    else
                    {
                        StageInfo.Inst.APPoint_Cur += (int) effData.ParmB;
                        UI003_Battle.Inst.OpenSlimeApLabelAnim(true, effData.ParmB.ToString());
                    }
                    Owner.ToCheckAbilityTip(true);
                }
                else if (Owner.CharacterFaction == Faction.Enemy)
                {
                    if (AIPlayer.Inst.APPoint_Cur >= 5)
                    {
                        AIPlayer.Inst.APPoint_Cur = StageInfo.Inst.APPoint_Max;
                    }
                    else
                    {
                        AIPlayer.Inst.APPoint_Cur += (int) effData.ParmB;
                    }
                }
                break; // end 20504
        }
    }

    public void ExcuOnRoundEnd() // 回合結束時
    {
        // Lowered before the switch, so the kinds that test Counter see the value after this
        // round: ParmA 3 reaches 0 at the third round end.
        Counter -= 1; // 回合結束時紀錄倒數
        switch (effData.Kind)
        {
            // Runs skill ParmC's first effect on the owner with OriTarget set to Source rather
            // than the owner; unlike kind 5 it leaves Atk unset.
            case 4: // start 20503 // A 為回合次數 B 為附加傷害 C 為技能編號

                Debug.Log("回合結束 buff 中毒 每回合扣 B %血量 使用技能 20503 ");
                SkillData effectSkillData = DataTableManager.GetSkillData(effData.ParmC);
                DmgUnit effectDmgUnit = new DmgUnit(effectSkillData);
                effectDmgUnit.AtkTarget = Owner;
                effectDmgUnit.OriTarget = Source;
                effectDmgUnit.ExcuteEffects(effectSkillData.Effect1, Owner);

                break; // end 20503
            case 5: // start 20509 // A 為回合次數 B 為百分比傷害 C 為技能編號

                Debug.Log("回合結束 buff 灼傷 每回合損失HP上限的 B% 血量 ");
                SkillData effectSkillData2 = DataTableManager.GetSkillData(effData.ParmC);
                DmgUnit effectDmgUnit2 = new DmgUnit(effectSkillData2);
                // Damage is ParmB percent of max HP: max HP 150 and ParmB 4 give 6.
                effectDmgUnit2.Atk = Mathf.RoundToInt(Owner.GetMaxHP() * (effData.ParmB / 100f));
                effectDmgUnit2.AtkTarget = Owner;
                effectDmgUnit2.OriTarget = Source;
                effectDmgUnit2.ExcuteEffects(effectSkillData2.Effect1, Owner);

                break; // end 20509

            case 10: // start 20510
                Debug.Log("回合結束 於 A 回合後死亡");

                // Kills the owner once the ParmA countdown runs out.
                if (Counter <= 0)
                {
                    Owner.DieProcess();
                }
                break;// end 20510

            // If current HP is at or below ParmB the owner dies rather than losing it; otherwise
            // skill ParmC runs on the owner and ParmD is added to the bonus, which stacks every
            // round the buff lasts.
            case 17: // start 20517  // A 為回合次數、B 每回合扣除血量值、C 扣除血量時發動技能編號、D 扣除血量回合攻擊增加值
                Debug.Log("每回合損失 B 點血量 使用 C 技能 增加 D 點攻擊力"); 
                
                // 判斷血量是不是小於 B  是的話就進行死亡程序
                if (Owner.GetHP() <= effData.ParmB)
                {
                    Owner.DieProcess();
                }
                // 應該執行哪些效果 請使用技能 20515
                else
                {
                    SkillData effectSkillData3 = DataTableManager.GetSkillData(effData.ParmC);
                    DmgUnit effectDmgUnit3 = new DmgUnit(effectSkillData3);
                    effectDmgUnit3.AtkTarget = Owner;
                    effectDmgUnit3.OriTarget = Owner;
                    effectDmgUnit3.ExcuteEffects(effectSkillData3.Effect1, Owner);
                    BonusValue += (int) effData.ParmD;
                }
                break;//end 20517
            case 18: // start 20518
                Debug.Log("回復 每回合回復 B% HP");
                SkillData effectSkillData4 = DataTableManager.GetSkillData(effData.ParmC);
                DmgUnit effectDmgUnit4 = new DmgUnit(effectSkillData4);
                effectDmgUnit4.AtkTarget = Owner;
                effectDmgUnit4.OriTarget = Owner;
                effectDmgUnit4.ExcuteEffects(effectSkillData4.Effect1, Owner);
                break;//end 20518
            // Same steps as kind 18: skill ParmC's first effect applied to the owner.
            case 20:
                Debug.Log("再生 每回合回復 B% HP");
                SkillData effectSkillData5 = DataTableManager.GetSkillData(effData.ParmC);
                DmgUnit effectDmgUnit5 = new DmgUnit(effectSkillData5);
                effectDmgUnit5.AtkTarget = Owner;
                effectDmgUnit5.OriTarget = Owner;
                effectDmgUnit5.ExcuteEffects(effectSkillData5.Effect1, Owner);
                break;
            // When the countdown reaches 0 this closes the world-buff display and clears the drop
            // bonus; otherwise it only updates the rounds label. The buff itself is not ended
            // here.
            case 517:
                if (Counter <= 0)
                {
                    UI003_Battle.Inst.CloseWorldBuff();
                    BattleMain.Inst.DropItemUpRate = 0;
                }
                else
                {
                    UI003_Battle.Inst.WorldBuffRoundLabel.text = Counter.ToString();
                }
                break;
            case 527: // start 20527
                Debug.Log("天生能力 每回合回復 B% 血量");
                // The tip shows only when the owner also carries a Number27 buff; the healing
                // skill runs in either case.
                if (Owner.GetBuffInBody(BuffType.Number27) != null)
                {
                    Owner.ToCheckAbilityTip(true);
                }
                SkillData effectSkillData6 = DataTableManager.GetSkillData(effData.ParmC);
                DmgUnit dmgUnit6 = new DmgUnit(effectSkillData6);
                dmgUnit6.AtkTarget = Owner;
                dmgUnit6.OriTarget = Owner;
                dmgUnit6.ExcuteEffects(effectSkillData6.Effect1, Owner);
                
                break;
        }
    }

    #endregion

    #region END: BUFF 結束時執行此方法 清除一切增加的數值 與特效 設置等等

    /// <summary>
    /// With a null effData or Owner it logs, but it still stops the particle and zeroes the
    /// counters and bonuses.
    /// </summary>
    public void End() // 中斷、結束時執行的功能
    {
        if (effData != null)
        {
            switch (effData.Kind)
            {
                case 521:
                    // For 521 and 523 the buff is detached before SetBuffHpMax runs again on
                    // same-race players, so that recomputation happens with this buff no longer on
                    // the owner.
                    Owner.RemoveBuff(this);
                    for (int i = 0; i < StageInfo.Inst.Players.Count; i++)
                    {
                        CharacterUnit unit = StageInfo.Inst.Players[i];
                        if (effData.ParmE == 0)
                        {
                            if (Owner.MData.Race == unit.MData.Race)
                            {
                                unit.SetBuffHpMax();
                            }
                        }
                    }
                    break;
                case 523:
                    Owner.RemoveBuff(this);
                    for (int i = 0; i < StageInfo.Inst.Players.Count; i++)
                    {
                        CharacterUnit unit = StageInfo.Inst.Players[i];
                        if (effData.ParmE == 0)
                        {
                            if (Owner.MData.Race == unit.MData.Race)
                            {
                                unit.SetBuffHpMax();
                            }
                        }
                    }
                    break;
                // Lifts the petrify that kind 7 set in Start.
                case 7:
                    Owner.OnPetrify(false);
                    break;
            }
        }
        else
        {
            Debug.Log("buff is null!");
        }
        StopFX();
        BonusValue = 0;
        BonusValue2 = 0;
        Counter = 0;
        // Refreshes the enemy or character info panel, depending on the owner's faction, so the
        // cleared bonus no longer shows.
        if (Owner != null)
        {
            Owner.RemoveBuff(this);
            if (Owner.CharacterFaction == Faction.Enemy)
            {
                UI003_Battle.Inst.SetEnemyInfo(Owner);
            }
            else
            {
                UI003_Battle.Inst.SetCharacterInfo(Owner);
            }
        }
        else
        {
            Debug.Log("移除 buff 的擁有者是 null");
        }
    }

    #endregion

    #region FX

    /// <summary>
    /// An ID of 0 means no particle. ShowPosition 1 to 3 picks the child anchor buff_1 to buff_3
    /// and any other value picks the owner itself; if the anchor is missing, the particle keeps its
    /// pooled position. The DestroySelf timer is reset so a reused particle gets its full lifetime.
    /// </summary>
    void PlayFX(ushort pID)
    {
        if (pID != 0)// 目前特效
        {
            fx = ParticlePool.Inst.LoadParticle(pID);
            if (fx)
            {
                Transform trans = null;
                if (effData.ShowPosition == 1)
                {
                    trans = Owner.transform.Find("buff_1");
                }
                else if (effData.ShowPosition == 2)
                {
                    trans = Owner.transform.Find("buff_2");
                }
                else if (effData.ShowPosition == 3)
                {
                    trans = Owner.transform.Find("buff_3");;
                }
                else
                {
                    trans = Owner.transform;
                }

                if (trans != null) fx.transform.position = trans.position;
                fx.gameObject.SetActive(true);

                fx.GetComponent<DestroySelf>().ResetTime();
                fx.GetComponent<DestroySelf>().SetSwitch(DestroySelf.SwitchSelf.Open);
            }
        }
    }

    /// <summary>
    /// Only switches the DestroySelf component off; fx still holds its reference afterwards.
    /// </summary>
    void StopFX()
    {
        if (fx != null)
        {
            fx.GetComponent<DestroySelf>().SetSwitch(DestroySelf.SwitchSelf.Close);
        }
    }

    #endregion

    /// <summary>
    /// Icon name from ParmF padded to three digits: ParmF 7 gives b_007.
    /// </summary>
    public static string BuffIconStr(EffectsData effData)
    {
        return "b_" + effData.ParmF.ToString("000");
    }
}
