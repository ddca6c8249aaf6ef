/*
 * Gives the archer unit its ranges on the hex grid: attacks reach the ring exactly two cells away,
 * and movement covers the placeable cells one step away. Each method builds the first ring with
 * GetNeighbours over a copy of the map, reaches the second ring through neighbours of neighbours,
 * and strips the first ring back out with RemoveAll. SearchCanAttackInRange reads the board lists
 * in StageInfo.Inst, while the hole methods work on the map passed in.
 */
using UnityEngine;
using System.Collections.Generic;

public class ArcharUnit : CharacterUnit {
    /// <summary>
    /// 這個NPC負責納入追蹤對象
    /// </summary>
    /// <returns></returns>
    public override List<CharacterUnit> SearchCanAttackInRange()
    {
        // Units from both sides are gathered, so callers must filter the result for the side they
        // want.
        List<CharacterUnit> CharacterAll = new List<CharacterUnit>();
        List<CharacterUnit> result = new List<CharacterUnit>();
        List<HexCell> Tiles = new List<HexCell>(StageInfo.Inst.Tiles);
        CharacterAll.AddRange(StageInfo.Inst.Players);
        CharacterAll.AddRange(StageInfo.Inst.Enemys);
        List<HexCell> places = Cell.GetNeighbours
            (//傳入有角色的陣列 找到各個有角色的周圍半徑為一的可踩踏的格子
            new List<HexCell>(Tiles));
        List<HexCell> places2 = new List<HexCell>();
        for (int i = 0; i < places.Count; i++)
        {
            // Neighbours of each first-ring cell are deduplicated into places2; that set includes
            // the first ring itself and the archer's own cell.
            List<HexCell> temp = places[i].GetNeighbours(new List<HexCell>(Tiles));
            for (int j = 0; j < temp.Count; j++)
            {
                if (!places2.Contains(temp[j]))
                    places2.Add(temp[j]);
            }
        }
        // Removing ring one and the archer's own cell, both reached back through neighbours,
        // leaves only distance-two cells.
        places2.Remove(Cell);
        for (int i = 0; i < places.Count; i++)
        {
            if (places2.Contains(places[i]))
            {
                places2.RemoveAll(x => x == places[i]);
            }
        }
        // A unit is added once for each distance-two cell that equals its Cell, and places2 holds
        // no duplicates.
        for (int i = 0; i < CharacterAll.Count; i++)
        {
            CharacterUnit enemy2 = CharacterAll[i];
            for (int j = 0; j < places2.Count; j++)
            {
                if (enemy2.Cell == places2[j])
                {
                    result.Add(enemy2);
                }
            }
        }
        return result;
    }

    public override void OnSkillShot(List<CharacterUnit> targets, SkillData skill, EventDelegate.Callback evn)
    {
        base.OnSkillShot(targets, skill, evn);
    }

    /// <summary>
    /// Placeable cells one step away. The Contains check drops any duplicates that GetNeighbours
    /// might return.
    /// </summary>
    public override List<HexCell> GetMoveHoles(List<HexCell> Maps)
    {
        List<HexCell> places = Cell.GetNeighbours
            (//傳入有角色的陣列 找到各個有角色的周圍半徑為一的可踩踏的格子
            new List<HexCell>(Maps)).FindAll(IsCellCanPut);
        List<HexCell> TrueOnes = new List<HexCell>();
        for (int i = 0; i < places.Count; i++)
        {
            if (!TrueOnes.Contains(places[i]))
                TrueOnes.Add(places[i]);
        }
        return TrueOnes;
    }

    /// <summary>
    /// First-ring cells where the archer cannot stand, found by removing the placeable subset from
    /// the full ring.
    /// </summary>
    public override List<HexCell> GetCannotMoveHoles(List<HexCell> Maps)
    {
        List<HexCell> places = Cell.GetNeighbours
            (//傳入有角色的陣列 找到各個有角色的周圍半徑為一的可踩踏的格子
            new List<HexCell>(Maps));
        List<HexCell> places2 = Cell.GetNeighbours
            (new List<HexCell>(Maps)).FindAll(IsCellCanPut);
        List<HexCell> RemoveResult = new List<HexCell>();

        for (int i = 0; i < places2.Count; i++)
        {
            if (places.Contains(places2[i]))
            {
                RemoveResult.Add(places2[i]);
            }
        }
        if (RemoveResult.Count > 0)
        {
            places.RemoveAll(x =>
            {
                for (int i = 0; i < RemoveResult.Count; i++)
                {
                    if (x == RemoveResult[i])
                        return true;
                }
                return false;
            });
        }
        return places;
    }

    /// <summary>
    /// Distance-two cells shown as the attack range. Cells holding a Player-faction character are
    /// skipped while collecting, and first-ring cells are removed afterwards.
    /// </summary>
    public override List<HexCell> GetAttackHoles(List<HexCell> Maps)
    {
        List<HexCell> places = Cell.GetNeighbours(new List<HexCell>(Maps));
        List<HexCell> places2 = new List<HexCell>();
        for (int i = 0; i < places.Count; i++)
        {
            List<HexCell> temp = places[i].GetNeighbours(new List<HexCell>(Maps));
            for (int j = 0; j < temp.Count; j++)
            {
                if (temp[j].GetCellCharacter() != null && temp[j].GetCellCharacter().CharacterFaction == Faction.Player)
                {
                    continue;
                }
                if (!places2.Contains(temp[j]))
                    places2.Add(temp[j]);
            }
        }
        for (int i = 0; i < places.Count; i++)
        {
            if (places2.Contains(places[i]))
            {
                places2.RemoveAll(x => x == places[i]);
            }
        }
        return places2;
    }

    /// <summary>
    /// Distance-two cells drawn from the map cells that pass IsCellCannotAtk. A cell is skipped
    /// when its occupant's Cell is the archer's own cell, and first-ring cells are removed at the
    /// end.
    /// </summary>
    public override List<HexCell> GetCannotAttackHoles(List<HexCell> Maps)
    {
        List<HexCell> places = Cell.GetNeighbours
            (//傳入有角色的陣列 找到各個有角色的周圍半徑為一的可踩踏的格子
            new List<HexCell>(Maps));
        List<HexCell> places2 = new List<HexCell>();

        for (int i = 0; i < places.Count; i++)
        {
            // The filter applies to the map handed to GetNeighbours, so only cells passing
            // IsCellCannotAtk can appear as second-ring results.
            List<HexCell> temp = places[i].GetNeighbours(new List<HexCell>(Maps).FindAll(IsCellCannotAtk));
            for (int j = 0; j < temp.Count; j++)
            {
                if (!places2.Contains(temp[j]))
                {
                    if (temp[j].GetCellCharacter() != null)
                    {
                        if (temp[j].GetCellCharacter().Cell == Cell)
                            continue;
                        else
                            places2.Add(temp[j]);
                    }
                    else
                    {
                        places2.Add(temp[j]);
                    }
                }
            }
        }
        for (int i = 0; i < places.Count; i++)
        {
            if (places2.Contains(places[i]))
            {
                places2.RemoveAll(x => x == places[i]);
            }
        }
        return places2;
    }
}
