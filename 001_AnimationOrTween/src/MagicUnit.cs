/*
 * A magic unit's reach is computed on the hex grid here, as cells a step further than its
 * neighbours for attacks and as its direct neighbours for moves. Every query hands
 * Cell.GetNeighbours a fresh copy of the cell list it was given. Results are kept free of repeats,
 * and cells that fail IsCellCanPut or pass IsCellCannotAtk are sorted into the matching "cannot"
 * lists.
 */
using System.Collections.Generic;
using UnityEngine;

public class MagicUnit : CharacterUnit
{

    public override List<CharacterUnit> SearchCanAttackInRange()
    {
        // Candidates are every player and every enemy. Matches go into RI.
        List<CharacterUnit> CanAtkList = new List<CharacterUnit>();
        List<CharacterUnit> RI = new List<CharacterUnit>();
        List<HexCell> allunits = new List<HexCell>(StageInfo.Inst.Tiles);
        CanAtkList.AddRange(StageInfo.Inst.Players);
        CanAtkList.AddRange(StageInfo.Inst.Enemys);
        // AllEn becomes the neighbours of each neighbour of this unit's cell, with no repeats.
        // That is the two-step attack ring.
        List<HexCell> AllMap = Cell.GetNeighbours(new List<HexCell>(allunits));
        List<HexCell> AllEn = new List<HexCell>();
        for (int j = 0; j < AllMap.Count; j++)
        {
            List<HexCell> OnerNei = AllMap[j].GetNeighbours(new List<HexCell>(allunits));
            for (int jj = 0; jj < OnerNei.Count; jj++)
            {
                if (!AllEn.Contains(OnerNei[jj]))
                {
                    AllEn.Add(OnerNei[jj]);
                }
            }
        }

        // A unit's cell appears at most once in AllEn, so each unit is added at most once.
        for (int i = 0; i < CanAtkList.Count; i++)
        {
            CharacterUnit cu = CanAtkList[i];

            for (int j = 0; j < AllEn.Count; j++)
            {
                if (cu.Cell == AllEn[j])
                {
                    RI.Add(cu);
                }
            }
        }
        return RI;
    }

    public override List<HexCell> GetMoveHoles(List<HexCell> Maps)
    {
        // The neighbours that pass IsCellCanPut are copied into rr in order, skipping repeats.
        List<HexCell> rl = Cell.GetNeighbours(new List<HexCell>(Maps)).FindAll(IsCellCanPut);

        List<HexCell> rr = new List<HexCell>();
        for (int i = 0; i < rl.Count; i++)
        {
            if (!rr.Contains(rl[i]))
            {
                rr.Add(rl[i]);
            }
        }
        return rr;
    }

    public override List<HexCell> GetCannotMoveHoles(List<HexCell> Maps)
    {
        // The result is the neighbours minus those passing IsCellCanPut. With neighbours A, B, C
        // where only B passes, it returns A and C.
        List<HexCell> l = Cell.GetNeighbours(new List<HexCell>(Maps));
        List<HexCell> onerlist = Cell.GetNeighbours(new List<HexCell>(Maps)).FindAll(IsCellCanPut);
        List<HexCell> RemoveResult = new List<HexCell>();
        for (int i = 0; i < onerlist.Count; i++)
        {
            if (l.Contains(onerlist[i])) { RemoveResult.Add(onerlist[i]); }
        }
        if (RemoveResult.Count > 0)
        {
            l.RemoveAll(x =>
            {
                for (int i = 0; i < RemoveResult.Count; i++)
                {
                    if (x == RemoveResult[i])
                        return true;
                }
                return false;
            });
        }
        return l;
    }

    public override List<HexCell> GetAttackHoles(List<HexCell> Maps)
    {
        List<HexCell> alllist = Cell.GetNeighbours(new List<HexCell>(Maps));
        List<HexCell> rr = new List<HexCell>();
        for (int i = 0; i < alllist.Count; i++)
        {
            List<HexCell> onerlist = alllist[i].GetNeighbours(new List<HexCell>(Maps));
            for (int j = 0; j < onerlist.Count; j++)
            {
                // A cell holding the unit that stands on this unit's own cell is skipped. That
                // keeps the caster out of its own attack holes.
                if (onerlist[j].GetCellCharacter() != null)
                {
                    if (onerlist[j].GetCellCharacter().Cell == Cell)
                        continue;
                }

                if (!rr.Contains(onerlist[j]))
                {
                    rr.Add(onerlist[j]);
                }
            }
        }
        return rr;
    }

    public override List<HexCell> GetCannotAttackHoles(List<HexCell> Maps)
    {

        List<HexCell> alllist = Cell.GetNieghboursDouble(new List<HexCell>(Maps)).FindAll(IsCellCannotAtk);
        return alllist;
    }
}
