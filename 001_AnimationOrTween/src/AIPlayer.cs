/*
 * Runs the computer side's turn as a coroutine that walks its units from highest to lowest attack,
 * picks a skill and targets for each unit, and then moves and casts while spending action points.
 * RunRound sorts the units and chooses targets by the skill's TargetFor. CheckingForAtk and
 * CheckingForDef report their choice through ref flags, the move cell and the path, and
 * GetTestMoveToAttack finds a cell from which the target can be hit. The IsShowingAttacking flag
 * pauses the loop until the AttackEnd callback and WaitForDead clear it. The turn is handed back
 * through StageInfo.SwitchTurn once the loop ends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AIPlayer : MonoBehaviour {

    /// <summary>
    /// Static handle assigned in Awake, so it refers to whichever instance woke last.
    /// </summary>
    public static AIPlayer Inst;
    /// <summary>
    /// Set to true just before a skill is cast and cleared only by WaitForDead, so RunRound waits
    /// frame by frame until the cast's callback chain has finished.
    /// </summary>
    private bool IsShowingAttacking;
    //設定
    #region 設定
    public int APPoint_Cur;
    public int APPoint_Max = 6;

    #endregion

    /// <summary>
    /// Awake resets the points to zero, so a round started before anything raises them ends at once
    /// and hands back the turn.
    /// </summary>
    void Awake()
    {
        Inst = this;
        APPoint_Cur = 0;
    }

    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	    
	}

    public void Play()
    {
        // Starts the whole AI turn as a coroutine; the turn switch happens at the end of RunRound,
        // not here.
        StartCoroutine(RunRound());
    }

    /// <summary>
    /// Picks one target from the candidates, either already in range or reachable by a single move
    /// plus attack. It writes IsCanAtk, IsUseMove, moveTarget and path through ref and returns a
    /// one-element list, or null when nothing works.
    /// </summary>
    List<CharacterUnit> CheckingForAtk(ref bool IsCanAtk,ref bool IsUseMove, List<CharacterUnit> playersPunchs, CharacterUnit enemy, ref HexCell moveTarget, ref List<HexCell> path)
    {
        List<CharacterUnit> targets = new List<CharacterUnit>();
        List<CharacterUnit> cns = enemy.SearchCanAttackInRange();
        List<CharacterUnit> result = new List<CharacterUnit>();
        // FindAll keeps the order of SearchCanAttackInRange, so the unit chosen next is the first
        // in-range unit by that order, not by the candidates' attack order.
        targets = cns.FindAll(x =>
        {
            for (int j = 0; j < playersPunchs.Count; j++)
            {
                if (x == playersPunchs[j])
                    return true;
            }
            return false;
        });
        if (targets.Count > 0) // 如果一殺清單有可以殺的
        {
            IsCanAtk = true;
            // A null path tells RunRound that no movement is needed for this attack.
            path = null;
            result.Add(targets[0]);
            return result;
        }
        else // 一殺可以殺的清單沒人
        { 
            // Units that cannot move are limited to targets already in range.
            if (!enemy.IsCanMove)
                return null;
            // Two points are required because the move and the following cast cost one each.
            if (APPoint_Cur >= 2) // 行動點足夠
            {
                for (int i = 0; i < playersPunchs.Count; i++)
                {
                    // Candidates are tried in list order, and the first one that has a reachable
                    // attack cell and a non-null path wins. moveTarget is overwritten on every
                    // try, so it is only meaningful when IsUseMove ends up true.
                    moveTarget = GetTestMoveToAttack(enemy, playersPunchs[i]);
                    if (moveTarget != null)
                    {
                        List<HexCell> path2 = enemy.FindPath(new List<HexCell>(StageInfo.Inst.Tiles), moveTarget);
                        if (path2 == null)
                            print("怪物AI 巡路失敗 死路");
                        else
                        {
                            path = path2;
                            IsCanAtk = true;
                            IsUseMove = true;
                            result.Add(playersPunchs[i]);
                            return result;
                        }
                    }
                }
            }
            else // 行動點不足
            {
                return null;
            }
            return null;
        }
    }

    /// <summary>
    /// Same search as CheckingForAtk, applied to the AI's own side for support skills. In the
    /// in-range case it leaves path as the caller passed it.
    /// </summary>
    List<CharacterUnit> CheckingForDef(ref bool IsCanAtk, ref bool IsUseMove, List<CharacterUnit> enemys, CharacterUnit enemy, ref HexCell moveTarget, ref List<HexCell> path)
    {
        List<CharacterUnit> targets = new List<CharacterUnit>();
        List<CharacterUnit> cns = enemy.SearchCanAttackInRange();
        List<CharacterUnit> result = new List<CharacterUnit>();
        targets = cns.FindAll(x =>
        {
            for (int j = 0; j < enemys.Count; j++)
            {
                if (x == enemys[j])
                    return true;
            }
            return false;
        });
        if (targets.Count > 0) // 如果一殺清單有可以補的
        {
            IsCanAtk = true;
            result.Add(targets[0]);
            return result;
        }
        else // 一殺可以殺的清單沒人
        {
            if (!enemy.IsCanMove)
                return null;
            // The move search runs only when IsCanAtk is still false on entry and there are at
            // least 2 points; every other case returns null.
            if (!IsCanAtk && APPoint_Cur >= 2) // 行動點足夠
            {
                for (int i = 0; i < enemys.Count; i++)
                {
                    moveTarget = GetTestMoveToAttack(enemy, enemys[i]);
                    if (moveTarget != null)
                    {
                        List<HexCell> path2 = enemy.FindPath(new List<HexCell>(StageInfo.Inst.Tiles), moveTarget);
                        if (path2 == null)
                            print("怪物AI 巡路失敗 死路");
                        else
                        {
                            path = path2;
                            IsCanAtk = true;
                            IsUseMove = true;
                            result.Add(enemys[i]);
                            return result;
                        }
                    }
                }
            }
            else // 行動點不足
            {
                return null;
            }
            return null;
        }
    }

    /// <summary>
    /// Handles one AI turn: units act in descending attack order until the battle ends, the points
    /// run out or the player list is empty, and then the turn is switched.
    /// </summary>
    IEnumerator RunRound()
    {
        StageInfo.Inst.Enemys.Sort(delegate(CharacterUnit x, CharacterUnit y)
        {
            return x.GetAtk().CompareTo(y.GetAtk());
        });
        // Sorting ascending and then reversing puts the strongest attackers first, for example
        // attacks 12, 30, 20 become 30, 20, 12.
        StageInfo.Inst.Enemys.Reverse();

        for (int i = 0; i < StageInfo.Inst.Enemys.Count; i++)
        {
            if (StageInfo.Inst.BattleTurn == TurnEnum.Ending)
                break;
            // Checked before each unit, so the action that spends the last point still finishes
            // and the next unit is never started.
            if (this.APPoint_Cur <= 0)
                break;
            CharacterUnit enemy = StageInfo.Inst.Enemys[i];
            if (!enemy.IsCanAttack)
                continue;
            // Fresh copies are taken each iteration, so sorting them never reorders the list being
            // looped over.
            List<CharacterUnit> players = new List<CharacterUnit>(StageInfo.Inst.Players);
            List<CharacterUnit> enemys = new List<CharacterUnit>(StageInfo.Inst.Enemys);
            players.Sort(delegate(CharacterUnit x, CharacterUnit y) { return x.GetAtk().CompareTo(y.GetAtk()); });
            enemys.Sort(delegate(CharacterUnit x, CharacterUnit y) { return x.GetAtk().CompareTo(y.GetAtk()); });
            if (players == null || players.Count <= 0)
                break;

            // Players end up in descending attack order, while the enemys copy stays ascending.
            players.Reverse();
            List<CharacterUnit> playersOnePunch = new List<CharacterUnit>();
            List<CharacterUnit> playersTwoPunch = new List<CharacterUnit>();
            // The split is made against this unit's attack: with attack 30, a player with 25 HP
            // counts as one punch and one with 40 HP as two punches.
            playersOnePunch = players.FindAll(x => x.GetHP() <= enemy.GetAtk());
            playersTwoPunch = players.FindAll(x => x.GetHP() > enemy.GetAtk());
            SkillData skill = null;
            HexCell moveTarget = null;
            List<HexCell> path = new List<HexCell>();
            path = null;
            List<CharacterUnit> LastTargets = null;
            bool IsUseMove = false;
            bool IsCanAtk = false;

            // The second skill slot is considered only outside WorldBoss battles, from round 3 on,
            // and when the unit's skill is usable. It falls back to slot 0 when slot 1 has no data
            // or carries the ID 70000.
            if (GameMain.Inst.BattleType != EnumState.enumBattleType.WorldBoss && StageInfo.Inst.RoundCounter >= 3 && enemy.IsSkillCanUse)
            {
                if (enemy.Skills[1].skillData != null && enemy.Skills[1].skillData.ID != 70000u)
                    skill = enemy.Skills[1].skillData;
                else
                    skill = enemy.Skills[0].skillData;
            }
            else
            {
                skill = enemy.Skills[0].skillData;
            }
            // 如果他用的是攻擊技

            if (skill.TargetFor == 1)
            {
                // One-punch players are tried first; two-punch players are tried only if no
                // one-punch target could be reached.
                if (playersOnePunch != null && playersOnePunch.Count > 0)
                    LastTargets = CheckingForAtk(ref IsCanAtk, ref IsUseMove, playersOnePunch, enemy, ref moveTarget, ref path);
                if (!IsCanAtk && playersTwoPunch != null && playersTwoPunch.Count > 0)
                    LastTargets = CheckingForAtk(ref IsCanAtk, ref IsUseMove, playersTwoPunch, enemy, ref moveTarget, ref path);

            }

            //如果他用的是狂怒之槌
            else if (skill.TargetFor == 5)
            {
                // Every player unit on the field.
                LastTargets = players.FindAll(x => x != null && x.Cell != null);
                IsCanAtk = true;
            }

            // 如果他用的回復技
            else if (skill.TargetFor == 2)
            {
                // IsCanAtk is still false here, so CheckingForDef may plan a move when 2 or more
                // points remain.
                LastTargets = CheckingForDef(ref IsCanAtk, ref IsUseMove, enemys, enemy, ref moveTarget, ref path);
            }
            // 全體攻擊技能
            else if (skill.TargetFor == 4)
            {
                // Collects every unit in the AI-side list that currently stands on a cell, and
                // needs no range check or move.
                LastTargets = new List<CharacterUnit>();
                for (int j = 0; j < enemys.Count; j++)
                {
                    if (enemys[j] != null && enemys[j].Cell != null)
                        LastTargets.Add(enemys[j]);
                }
                IsCanAtk = true;
            }
            // 如果他用的是賦予狀態的技能 自身
            else
            {
                // Any other TargetFor value casts on the unit itself.
                LastTargets = new List<CharacterUnit>();
                LastTargets.Add(enemy);
                IsCanAtk = true;
            }
            // 準備要開始戰了
            if (IsCanAtk)
            {
                if (LastTargets != null)
                {
                    // 最後確認過了 需要移動
                    if (IsUseMove)
                    {
                        if (path != null)
                        {
                            // The move costs one point before the cast's point; this path is
                            // reached only after a check for at least 2 points.
                            APPoint_Cur--;
                            UI003_Battle.Inst.ResetAPPoint();
                            enemy.Move(moveTarget, path);
                            // Yields one frame at a time until the unit's isMoving flag drops, so
                            // the cast starts only after the unit arrives.
                            while (enemy.isMoving)
                                yield return 0;
                        }
                        else
                            print(" AI 可以移動 但path卻是null??");
                    }
                    APPoint_Cur--;
                    UI003_Battle.Inst.ResetAPPoint();
                    IsShowingAttacking = true;
                    // AttackEnd is passed as the completion callback; it eventually clears
                    // IsShowingAttacking and releases the wait below.
                    enemy.OnSkillShot(LastTargets, skill, AttackEnd);
                    UI003_Battle.Inst.SetEnemyTipFrameOpen(enemy);
                    while (IsShowingAttacking)
                        yield return 0;
                    UI003_Battle.Inst.SetEnemyTipFrameClose();
                }
            }
        }
        // Starts the turn switch as a separate coroutine once every unit has acted or the loop has
        // broken early.
        StartCoroutine(StageInfo.Inst.SwitchTurn());
    }
    public void AttackEnd()
    {
        // Delays the release by 0.2 seconds through WaitForDead instead of clearing the flag right
        // away.
        StartCoroutine(WaitForDead(0.2f));
    }
    IEnumerator WaitForDead(float WaitTime)
    {
        yield return new WaitForSeconds(WaitTime);
        // The flag is cleared before GameEndCheck runs, and the next loop pass reads the battle
        // state that the check may have changed.
        IsShowingAttacking = false;
        StageInfo.Inst.GameEndCheck();
    }

    //知道目標位置 → 取得對應的位置當作目的地 → 開始搜尋路徑

    //知道自己的讀取 → 知道目標位置 → 之道待能攻擊到的位置

    public HexCell GetTestMoveToAttack(CharacterUnit enemy, CharacterUnit player)
    {
        // A missing target or a target without a cell yields null, which CheckingForAtk and
        // CheckingForDef treat as unreachable.
        if (player == null)
        {
            print("GetTestMoveToAttack 中 player == null ");
            return null;
        }
        if (player.Cell == null)
        {
            print("GetTestMoveToAttack 中 player.Cell == null ");
            return null;
        }
        // Shared by the branches below. Warriors and rangers fill it with distance-two cells,
        // while the other branches fill it with the unit's own placeable neighbours.
        List<HexCell> result = new List<HexCell>();
        if (enemy.MData.Occupation == OccupationData.OccupationType.Warrior || enemy.MData.Occupation == OccupationData.OccupationType.Ranger)
        {
            // Cells next to the target where this unit can stand; reaching one of them puts the
            // target in melee range.
            List<HexCell> enemyNeigbours = player.Cell.GetNeighbours(
                new List<HexCell>(StageInfo.Inst.Tiles)).FindAll(enemy.IsCellCanPut);
            List<HexCell> meNeigbours = enemy.Cell.GetNeighbours(new List<HexCell>(StageInfo.Inst.Tiles)).FindAll(enemy.IsCellCanPut);
            // A placeable neighbour of the unit that also touches the target is returned first,
            // since it needs only one step.
            for (int i = 0; i < meNeigbours.Count; i++)
            {
                if (enemyNeigbours.Contains(meNeigbours[i]))
                    return meNeigbours[i];
            }

            List<HexCell> meNeigboursMove = enemy.Cell.GetNeighbours(new List<HexCell>(StageInfo.Inst.Tiles)).FindAll(enemy.IsCellTraversable);
            for (int i = 0; i < meNeigboursMove.Count; i++)
            {
                List<HexCell> meNeigbours2 = meNeigboursMove[i].GetNeighbours(new List<HexCell>(StageInfo.Inst.Tiles)).FindAll(enemy.IsCellCanPut);
                for (int j = 0; j < meNeigbours2.Count; j++)
                {
                    // Builds the set of cells two steps away, reached through traversable
                    // first-ring cells. It excludes the first ring, duplicates and the unit's own
                    // cell.
                    if (!meNeigboursMove.Contains(meNeigbours2[j]) && !result.Contains(meNeigbours2[j]) && enemy.Cell != meNeigbours2[j])
                        result.Add(meNeigbours2[j]);
                }
                
            }
            for (int i = 0; i < result.Count; i++)
            {
                if (enemyNeigbours.Contains(result[i]))
                    return result[i];
            }
            return null;
        }
        //弓箭手
        else if (enemy.MData.Occupation == OccupationData.OccupationType.Archar)
        {
            // Archers move only one step. They look for a neighbouring cell that lies exactly two
            // cells from the target along a straight line.
            List<HexCell> enemyNeigbours = player.Cell.GetNeighbours(
                new List<HexCell>(StageInfo.Inst.Tiles)).FindAll(enemy.IsCellCanPut);
            List<HexCell> enemyNeigboursList = new List<HexCell>(); //中間人物半徑二格的清單
            List<HexCell> realEnemyNeigbours = new List<HexCell>(); //最終結果的清單
            // 遍歷中間人物半徑一格的格子
            for (int i = 0; i < enemyNeigbours.Count; i++)
            {
                // Traversable neighbours of the target's ring, minus that ring and the target's
                // cell, form the distance-two candidates.
                List<HexCell> meNeigbours2 = enemyNeigbours[i].GetNeighbours(new List<HexCell>(StageInfo.Inst.Tiles)).FindAll(enemy.IsCellTraversable);
                for (int j = 0; j < meNeigbours2.Count; j++)
                {
                    if (enemyNeigbours.Contains(meNeigbours2[j]) || player.Cell == meNeigbours2[j])
                        continue;
                    if (!enemyNeigboursList.Contains(meNeigbours2[j]))
                        enemyNeigboursList.Add(meNeigbours2[j]);
                }
                
            }
            for (int i = 0; i < enemyNeigboursList.Count; i++)
            {
                // Keeps cells that share one coordinate with the target and lie 2 away on another.
                // For example, with the target at X=3 and Y=1, a cell at X=3 and Y=-1 passes the
                // first test.
                if (enemyNeigboursList[i].coordinates.X == player.Cell.coordinates.X)
                {
                    if (enemyNeigboursList[i].coordinates.Y + 2 == player.Cell.coordinates.Y || enemyNeigboursList[i].coordinates.Y - 2 == player.Cell.coordinates.Y)
                    {
                        realEnemyNeigbours.Add(enemyNeigboursList[i]);
                    }
                }
                else if (enemyNeigboursList[i].coordinates.Y == player.Cell.coordinates.Y)
                {
                    if (enemyNeigboursList[i].coordinates.X + 2 == player.Cell.coordinates.X || enemyNeigboursList[i].coordinates.X - 2 == player.Cell.coordinates.X)
                    {
                        realEnemyNeigbours.Add(enemyNeigboursList[i]);
                    }
                }
                else if (enemyNeigboursList[i].coordinates.Z == player.Cell.coordinates.Z)
                {
                    if (enemyNeigboursList[i].coordinates.X + 2 == player.Cell.coordinates.X || enemyNeigboursList[i].coordinates.X - 2 == player.Cell.coordinates.X)
                    {
                        realEnemyNeigbours.Add(enemyNeigboursList[i]);
                    }
                }
            }
            // Only the unit's own placeable neighbours are candidate destinations, and the first
            // one in the straight-line set is returned.
            List<HexCell> meNeigbours = enemy.Cell.GetNeighbours(new List<HexCell>(StageInfo.Inst.Tiles)).FindAll(enemy.IsCellCanPut);
            for (int i = 0; i < meNeigbours.Count; i++)
            {
                //原本可以用披稱判斷的格子,不需要再移動道能攻擊的格子   
                if (!result.Contains(meNeigbours[i]))
                    result.Add(meNeigbours[i]);
            }
            for (int i = 0; i < result.Count; i++)
            {
                if (realEnemyNeigbours.Contains(result[i]))
                    return result[i];
            }
            return null;
        }
        else if (enemy.MData.Occupation == OccupationData.OccupationType.Mage)
        {
            List<HexCell> result2 = new List<HexCell>();

            // Mage search: the target's ring is taken unfiltered, and its placeable neighbours
            // outside the ring and off the target's cell make up the distance-two set.
            List<HexCell> enemyNeigbours = player.Cell.GetNeighbours(new List<HexCell>(StageInfo.Inst.Tiles));
            for (int i = 0; i < enemyNeigbours.Count; i++)
            {
                List<HexCell> meNeigbours2 = enemyNeigbours[i].GetNeighbours(new List<HexCell>(StageInfo.Inst.Tiles)).FindAll(enemy.IsCellCanPut);
                for (int j = 0; j < meNeigbours2.Count; j++)
                {
                    if (!enemyNeigbours.Contains(meNeigbours2[j]) && !result2.Contains(meNeigbours2[j]) && player.Cell != meNeigbours2[j])
                        result2.Add(meNeigbours2[j]);
                }
            }

            // The mage also moves at most one step, to the first own neighbour inside that
            // distance-two set.
            List<HexCell> meNeigbours = enemy.Cell.GetNeighbours(new List<HexCell>(StageInfo.Inst.Tiles)).FindAll(enemy.IsCellCanPut);
            for (int i = 0; i < meNeigbours.Count; i++)
            {

                if (!result.Contains(meNeigbours[i]))
                    result.Add(meNeigbours[i]);
            }
            for (int i = 0; i < result.Count; i++)
            {
                if (result2.Contains(result[i]))
                    return result[i];
            }
            return null;
        }
        else if (enemy.MData.Occupation == OccupationData.OccupationType.Priest)
        {
            List<HexCell> result2 = new List<HexCell>();

            List<HexCell> enemyNeigbours = player.Cell.GetNeighbours(new List<HexCell>(StageInfo.Inst.Tiles));
            for (int i = 0; i < enemyNeigbours.Count; i++)
            {
                // Same as the mage search, except that the distance-two cells are filtered with
                // the target's IsCellCanPut.
                List<HexCell> meNeigbours2 = enemyNeigbours[i].GetNeighbours(new List<HexCell>(StageInfo.Inst.Tiles)).FindAll(player.IsCellCanPut);
                for (int j = 0; j < meNeigbours2.Count; j++)
                {
                    if (!enemyNeigbours.Contains(meNeigbours2[j]) && !result2.Contains(meNeigbours2[j]) && player.Cell != meNeigbours2[j])
                        result2.Add(meNeigbours2[j]);
                }
            }

            List<HexCell> meNeigbours = enemy.Cell.GetNeighbours(new List<HexCell>(StageInfo.Inst.Tiles)).FindAll(enemy.IsCellCanPut);
            for (int i = 0; i < meNeigbours.Count; i++)
            {

                if (!result.Contains(meNeigbours[i]))
                    result.Add(meNeigbours[i]);
            }
            for (int i = 0; i < result.Count; i++)
            {
                if (result2.Contains(result[i]))
                    return result[i];
            }
            return null;
        }
        // Occupations with no branch above get no move cell.
        return null;
    }


}
