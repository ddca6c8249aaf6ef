/*
 * Gives a shield unit its own targeting and movement rules on the hex map by overriding the range
 * queries of CharacterUnit. Attack targets come from all players and enemies, filtered by a shared
 * coordinate and a distance of at most one. Move cells are the traversable neighbours plus the
 * placeable cells around them, minus the neighbours that cannot be placed on. The remaining
 * queries work from the neighbour and double-neighbour lists of the unit's Cell. Every
 * GetNeighbours call receives its own copy of Maps.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShieldUnit : CharacterUnit
{
    public override List<CharacterUnit> SearchCanAttackInRange()
    {
        List<CharacterUnit> Target = new List<CharacterUnit>();
        List<CharacterUnit> result = new List<CharacterUnit>();
        List<HexCell> Maps = new List<HexCell>(StageInfo.Inst.Tiles);

        Target.AddRange(StageInfo.Inst.Players);
        Target.AddRange(StageInfo.Inst.Enemys);
        // Because of the else-if chain, only the first coordinate the target shares with this unit
        // is tested. A target sharing X with a Z gap of 1 is kept, one with a gap of 2 is dropped,
        // and a target on this unit's own cell passes the first test.
        for (int i = 0; i < Target.Count; i++)
        {
            CharacterUnit atkTarget = Target[i];

            if (atkTarget.Cell.coordinates.X == Cell.coordinates.X)
            {
                if (Mathf.Abs(atkTarget.Cell.coordinates.Z - Cell.coordinates.Z) <= 1)
                    result.Add(atkTarget);
            }
            else if (atkTarget.Cell.coordinates.Y == Cell.coordinates.Y)
            {
                if (Mathf.Abs(atkTarget.Cell.coordinates.X - Cell.coordinates.X) <= 1)
                    result.Add(atkTarget);
            }
            else if (atkTarget.Cell.coordinates.Z == Cell.coordinates.Z)
            {
                if (Mathf.Abs(atkTarget.Cell.coordinates.X - Cell.coordinates.X) <= 1)
                    result.Add(atkTarget);
            }
        }
        return result;
    }

    /// <summary>
    /// 取得角色範圍內可以移動的洞
    /// </summary>
    /// <returns></returns>
    public override List<HexCell> GetMoveHoles(List<HexCell> Maps)
    {
        //取得角色的四周的洞
        List<HexCell> result = Cell.GetNeighbours(new List<HexCell>(Maps)).FindAll(IsCellTraversable);
        List<HexCell> AllHoles = new List<HexCell>();
        List<HexCell> Nei = new List<HexCell>();

        // Immediate neighbours that fail placement are gathered here and removed at the end, so
        // they stay out even when reached again as a neighbour of a neighbour.
        Nei = Cell.GetNeighbours(new List<HexCell>(Maps)).FindAll(IsCellCannotPut);
        AllHoles.AddRange(result);
        for (int i = 0; i < result.Count; i++)
        {
            //取得角色回合4週的洞之後，搜索出這四個洞存放所有的洞未存在於AllHole的洞
            List<HexCell> Hole = result[i].GetNeighbours(new List<HexCell>(Maps)).FindAll(IsCellCanPut);
            for (int j = 0; j < Hole.Count; j++)
            {
                // Skips cells already collected, so a cell reached from two neighbours appears
                // only once.
                if (AllHoles.Contains(Hole[j]) == false)
                {
                    AllHoles.Add(Hole[j]);
                }
            }
        }
        for (int k = 0; k < Nei.Count; k++)
        {
            AllHoles.Remove(Nei[k]);
        }
        return AllHoles;
    }

    /// <summary>
    /// 取得角色範圍內不可以移動的洞
    /// </summary>
    /// <returns></returns>
    public override List<HexCell> GetCannotMoveHoles(List<HexCell> Maps)
    {
        // Keeps the double-neighbour cells that fail IsCellCanPut: the filtered list marks the
        // placeable cells, which are then removed from the full list.
        List<HexCell> Nei = Cell.GetNieghboursDouble(new List<HexCell>(Maps));
        List<HexCell> result = Cell.GetNieghboursDouble(new List<HexCell>(Maps)).FindAll(IsCellCanPut);
        List<HexCell> RemoveTarget = new List<HexCell>();

        for (int i = 0; i < result.Count; i++)
        {
            if (Nei.Contains(result[i]))
            {
                RemoveTarget.Add(result[i]);
            }
        }
        if (RemoveTarget.Count > 0)
        {
            Nei.RemoveAll(x =>
                {
                    for (int i = 0; i < RemoveTarget.Count; i++)
                    {
                        if (x == RemoveTarget[i])
                            return true;
                    }
                    return false;
                });
        }
        return Nei;
    }

    /// <summary>
    /// 取得角色範圍內可以攻擊的洞
    /// </summary>
    /// <returns></returns>
    public override List<HexCell> GetAttackHoles(List<HexCell> Maps)
    {
        // Every neighbour counts here, with no filter. GetCannotAttackHoles returns the neighbours
        // matching IsCellCannotAtk instead.
        List<HexCell> result = Cell.GetNeighbours(new List<HexCell>(Maps));
        List<HexCell> AllHoles = new List<HexCell>();
        AllHoles.AddRange(result);
        return AllHoles;
    }

    /// <summary>
    /// 取得角色範圍內不可以攻擊的洞
    /// </summary>
    /// <returns></returns>
    public override List<HexCell> GetCannotAttackHoles(List<HexCell> Maps)
    {
        List<HexCell> result = Cell.GetNeighbours(new List<HexCell>(Maps)).FindAll(IsCellCannotAtk);
        return result;
    }
}
