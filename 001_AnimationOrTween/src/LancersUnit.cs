/*
 * Lancer combat rules on a hex grid of X/Y/Z coordinates, reaching any unit or cell on one of the
 * three straight lines through its own cell at distance 1, or at distance 2 when the cell between
 * is traversable. SearchCanAttackInRange finds such units and records the in-between cell for
 * two-step targets in middleTiles. OnSkillShot reads that map to either strike directly or first
 * move into the in-between cell and finish in MoveEnd. GetAttackHoles and GetCannotAttackHoles
 * apply the same geometry to cells. GetMoveHoles and GetCannotMoveHoles split the neighbouring
 * cells by IsCellCanPut.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LancersUnit : CharacterUnit
{
    /// <summary>
    /// Filled by SearchCanAttackInRange and read by OnSkillShot: for a target two cells away, maps
    /// it to the cell between it and this unit, which the lancer steps into before striking.
    /// </summary>
    private Dictionary<CharacterUnit, HexCell> middleTiles = new Dictionary<CharacterUnit, HexCell>();
    /// <summary>
    /// Scratch value shared by the three range methods; each resets it per candidate so a cell
    /// found for one candidate is not reused for the next.
    /// </summary>
    private HexCell middleTile;
    /// <summary>
    /// _target, _skill and _del are stored by OnSkillShot so that MoveEnd, called after the move
    /// coroutine, can forward the same attack to the base class.
    /// </summary>
    private CharacterUnit _target;
    private SkillData _skill;
    private EventDelegate.Callback _del;

    /// <summary>
    /// Returns the units adjacent on a straight line plus the units two cells away on a straight
    /// line whose in-between cell is traversable, and rebuilds middleTiles for the latter.
    /// </summary>
    public override List<CharacterUnit> SearchCanAttackInRange()
    {
        List<CharacterUnit> units = new List<CharacterUnit>();
        List<CharacterUnit> inRange = new List<CharacterUnit>();
        // Copies the stage tiles into a separate list for the middle-cell lookups below.
        List<HexCell> tiles = new List<HexCell>(StageInfo.Inst.Tiles);
        // Cleared on each call because Dictionary.Add throws on a duplicate key, so re-adding a
        // unit recorded by an earlier call would fail.
        middleTiles.Clear();
        units.AddRange(StageInfo.Inst.Players);
        units.AddRange(StageInfo.Inst.Enemys);
        for (int i = 0; i < units.Count; i++)
        {
            middleTile = null;
            CharacterUnit characterUnit = units[i];
            // Skips this unit itself, identified by matching faction and list index.
            if (characterUnit.CharacterFaction == base.CharacterFaction && characterUnit.ListIndex == base.ListIndex)
                continue;
            // Sharing X puts the candidate on a straight line, so Z alone gives the distance; the
            // X, Y and Z checks run in that order, so a candidate matching X is never judged by
            // the Y or Z branches.
            if (characterUnit.Cell.coordinates.X == base.Cell.coordinates.X)
            {
                if (Mathf.Abs(characterUnit.Cell.coordinates.Z - Cell.coordinates.Z) <= 2)
                {
                    // The sign of the difference picks which of the two cells next to this unit
                    // lies between it and the candidate.
                    if (characterUnit.Cell.coordinates.Z - Cell.coordinates.Z > 0)
                    {
                        if (Mathf.Abs(characterUnit.Cell.coordinates.Z - Cell.coordinates.Z) == 1)
                        {
                            inRange.Add(characterUnit);
                        }
                        else
                        {
                            // Looks up the in-between cell by offset from this unit, not from the
                            // candidate: with this unit at X=0,Y=0,Z=0 and a candidate at X=0,Z=2,
                            // the cell searched is X=0,Y=-1,Z=1.
                            middleTile = tiles.Find((HexCell x) =>
                            {
                                if (x.coordinates.X == base.Cell.coordinates.X && x.coordinates.Y == base.Cell.coordinates.Y - 1 && x.coordinates.Z == base.Cell.coordinates.Z + 1) { return true; } else { return false; };
                            });
                        }
                    }
                    else
                    {
                        if (Mathf.Abs(characterUnit.Cell.coordinates.Z - Cell.coordinates.Z) == 1)
                        {
                            inRange.Add(characterUnit);
                        }
                        else
                        {
                            // Mirror of the case above: a candidate at X=0,Z=-2 gives the
                            // in-between cell X=0,Y=1,Z=-1.
                            middleTile = tiles.Find((HexCell x) =>
                            {
                                if (x.coordinates.X == base.Cell.coordinates.X && x.coordinates.Y == base.Cell.coordinates.Y + 1 && x.coordinates.Z == base.Cell.coordinates.Z - 1) { return true; } else { return false; };
                            });
                        }
                    }
                }
            }
            else if (characterUnit.Cell.coordinates.Y == base.Cell.coordinates.Y)
            {
                if (Mathf.Abs(characterUnit.Cell.coordinates.X - Cell.coordinates.X) <= 2)
                {
                    if (characterUnit.Cell.coordinates.X - Cell.coordinates.X > 0)
                    {
                        if (Mathf.Abs(characterUnit.Cell.coordinates.X - Cell.coordinates.X) == 1)
                        {
                            inRange.Add(characterUnit);
                        }
                        else
                        {
                            middleTile = tiles.Find((HexCell x) =>
                            {
                                if (x.coordinates.X == base.Cell.coordinates.X + 1 && x.coordinates.Y == base.Cell.coordinates.Y && x.coordinates.Z == base.Cell.coordinates.Z - 1) { return true; } else { return false; };
                            });
                        }
                    }
                    else
                    {
                        if (Mathf.Abs(characterUnit.Cell.coordinates.X - Cell.coordinates.X) == 1)
                        {
                            inRange.Add(characterUnit);
                        }
                        else
                        {
                            middleTile = tiles.Find((HexCell x) =>
                            {
                                if (x.coordinates.X == base.Cell.coordinates.X - 1 && x.coordinates.Y == base.Cell.coordinates.Y && x.coordinates.Z == base.Cell.coordinates.Z + 1) { return true; } else { return false; };
                            });
                        }
                    }
                }
            }
            else if (characterUnit.Cell.coordinates.Z == base.Cell.coordinates.Z)
            {
                if (Mathf.Abs(characterUnit.Cell.coordinates.X - Cell.coordinates.X) <= 2)
                {
                    if (characterUnit.Cell.coordinates.X - Cell.coordinates.X > 0)
                    {
                        if (Mathf.Abs(characterUnit.Cell.coordinates.X - Cell.coordinates.X) == 1)
                        {
                            inRange.Add(characterUnit);
                        }
                        else
                        {
                            middleTile = tiles.Find((HexCell x) =>
                            {
                                if (x.coordinates.X == base.Cell.coordinates.X + 1 && x.coordinates.Y == base.Cell.coordinates.Y - 1 && x.coordinates.Z == base.Cell.coordinates.Z) { return true; } else { return false; };
                            });
                        }
                    }
                    else
                    {
                        if (Mathf.Abs(characterUnit.Cell.coordinates.X - Cell.coordinates.X) == 1)
                        {
                            inRange.Add(characterUnit);
                        }
                        else
                        {
                            middleTile = tiles.Find((HexCell x) =>
                            {
                                if (x.coordinates.X == base.Cell.coordinates.X - 1 && x.coordinates.Y == base.Cell.coordinates.Y + 1 && x.coordinates.Z == base.Cell.coordinates.Z) { return true; } else { return false; };
                            });
                        }
                    }
                }
            }

            // Only candidates two cells away reach here with a cell; adjacent ones were already
            // added and leave middleTile null.
            if (middleTile)
            {
                // A two-step target counts as in range only when the lancer can pass through the
                // in-between cell; its entry in middleTiles tells OnSkillShot to move first.
                if (IsCellTraversable(middleTile))
                {
                    middleTiles.Add(characterUnit, middleTile);
                    inRange.Add(characterUnit);
                }
                else
                {
                    CharacterUnit characterUnit2 = new CharacterUnit();
                    if (!middleTiles.ContainsKey(characterUnit2))
                    {
                        middleTiles.Add(new CharacterUnit(), middleTile);
                    }
                }
            }
            else
            {
                CharacterUnit characterUnit2 = new CharacterUnit();
                if (!middleTiles.ContainsKey(characterUnit2))
                {
                    middleTiles.Add(new CharacterUnit(), middleTile);
                }
            }
        }
        // Units outside the three straight lines, or farther than two cells along them, are never
        // added.
        return inRange;
    }

    /// <summary>
    /// Same straight-line geometry as SearchCanAttackInRange, applied to every stage cell whether
    /// or not it holds a unit: returns adjacent cells on the lines and two-away cells whose
    /// in-between cell is traversable.
    /// </summary>
    public override List<HexCell> GetAttackHoles(List<HexCell> Maps)
    {
        List<HexCell> holes = new List<HexCell>();
        List<HexCell> tiles = new List<HexCell>(StageInfo.Inst.Tiles);
        for (int i = 0; i < tiles.Count; i++)
        {
            middleTile = null;
            // Skips the cell holding this unit itself (same faction and same list index).
            if (tiles[i].GetCellCharacter() && tiles[i].GetCellCharacter().CharacterFaction == base.CharacterFaction && tiles[i].GetCellCharacter().ListIndex == base.ListIndex)
                continue;
            // Candidates that match no axis, or are more than two cells away, leave middleTile
            // null and are not added.
            if (tiles[i].coordinates.X == base.Cell.coordinates.X)
            {
                if (Mathf.Abs(tiles[i].coordinates.Z - Cell.coordinates.Z) <= 2)
                {
                    if (tiles[i].coordinates.Z - Cell.coordinates.Z > 0)
                    {
                        if (Mathf.Abs(tiles[i].coordinates.Z - Cell.coordinates.Z) == 1)
                        {
                            holes.Add(tiles[i]);
                        }
                        else
                        {
                            middleTile = tiles.Find((HexCell x) =>
                            {
                                if (x.coordinates.X == base.Cell.coordinates.X && x.coordinates.Y == base.Cell.coordinates.Y - 1 && x.coordinates.Z == base.Cell.coordinates.Z + 1) { return true; } else { return false; };
                            });
                        }
                    }
                    else
                    {
                        if (Mathf.Abs(tiles[i].coordinates.Z - Cell.coordinates.Z) == 1)
                        {
                            holes.Add(tiles[i]);
                        }
                        else
                        {
                            middleTile = tiles.Find((HexCell x) =>
                            {
                                if (x.coordinates.X == base.Cell.coordinates.X && x.coordinates.Y == base.Cell.coordinates.Y + 1 && x.coordinates.Z == base.Cell.coordinates.Z - 1) { return true; } else { return false; };
                            });
                        }
                    }
                }
            }
            else if (tiles[i].coordinates.Y == base.Cell.coordinates.Y)
            {
                if (Mathf.Abs(tiles[i].coordinates.X - Cell.coordinates.X) <= 2)
                {
                    if (tiles[i].coordinates.X - Cell.coordinates.X > 0)
                    {
                        if (Mathf.Abs(tiles[i].coordinates.X - Cell.coordinates.X) == 1)
                        {
                            holes.Add(tiles[i]);
                        }
                        else
                        {
                            middleTile = tiles.Find((HexCell x) =>
                            {
                                if (x.coordinates.X == base.Cell.coordinates.X + 1 && x.coordinates.Y == base.Cell.coordinates.Y && x.coordinates.Z == base.Cell.coordinates.Z - 1) { return true; } else { return false; };
                            });
                        }
                    }
                    else
                    {
                        if (Mathf.Abs(tiles[i].coordinates.X - Cell.coordinates.X) == 1)
                        {
                            holes.Add(tiles[i]);
                        }
                        else
                        {
                            middleTile = tiles.Find((HexCell x) =>
                            {
                                if (x.coordinates.X == base.Cell.coordinates.X - 1 && x.coordinates.Y == base.Cell.coordinates.Y && x.coordinates.Z == base.Cell.coordinates.Z + 1) { return true; } else { return false; };
                            });
                        }
                    }
                }
            }
            else if (tiles[i].coordinates.Z == base.Cell.coordinates.Z)
            {
                if (Mathf.Abs(tiles[i].coordinates.X - Cell.coordinates.X) <= 2)
                {
                    if (tiles[i].coordinates.X - Cell.coordinates.X > 0)
                    {
                        if (Mathf.Abs(tiles[i].coordinates.X - Cell.coordinates.X) == 1)
                        {
                            holes.Add(tiles[i]);
                        }
                        else
                        {
                            middleTile = tiles.Find((HexCell x) =>
                            {
                                if (x.coordinates.X == base.Cell.coordinates.X + 1 && x.coordinates.Y == base.Cell.coordinates.Y - 1 && x.coordinates.Z == base.Cell.coordinates.Z) { return true; } else { return false; };
                            });
                        }
                    }
                    else
                    {
                        if (Mathf.Abs(tiles[i].coordinates.X - Cell.coordinates.X) == 1)
                        {
                            holes.Add(tiles[i]);
                        }
                        else
                        {
                            middleTile = tiles.Find((HexCell x) =>
                            {
                                if (x.coordinates.X == base.Cell.coordinates.X - 1 && x.coordinates.Y == base.Cell.coordinates.Y + 1 && x.coordinates.Z == base.Cell.coordinates.Z) { return true; } else { return false; };
                            });
                        }
                    }
                }
            }
            // Two-away cells whose in-between cell is missing or not traversable are left out.
            if (middleTile && IsCellTraversable(middleTile))
            {
                holes.Add(tiles[i]);
            }
        }
        return holes;
    }

    /// <summary>
    /// Same reach as GetAttackHoles, but only keeps cells for which IsCellCannotAtk holds; a
    /// two-away cell behind an untraversable middle cell appears in neither this list nor
    /// GetAttackHoles.
    /// </summary>
    public override List<HexCell> GetCannotAttackHoles(List<HexCell> Maps)
    {
        List<HexCell> holes = new List<HexCell>();
        List<HexCell> tiles = new List<HexCell>(StageInfo.Inst.Tiles);
        for (int i = 0; i < tiles.Count; i++)
        {
            middleTile = null;
            if (tiles[i].GetCellCharacter() && tiles[i].GetCellCharacter().CharacterFaction == base.CharacterFaction && tiles[i].GetCellCharacter().ListIndex == base.ListIndex)
                continue;
            if (tiles[i].coordinates.X == base.Cell.coordinates.X)
            {
                if (Mathf.Abs(tiles[i].coordinates.Z - Cell.coordinates.Z) <= 2)
                {
                    if (tiles[i].coordinates.Z - Cell.coordinates.Z > 0)
                    {
                        if (Mathf.Abs(tiles[i].coordinates.Z - Cell.coordinates.Z) == 1)
                        {
                            // Adjacent cells need no path check, only the IsCellCannotAtk test.
                            if (IsCellCannotAtk(tiles[i]))
                            {
                                holes.Add(tiles[i]);
                            }
                        }
                        else
                        {
                            middleTile = tiles.Find((HexCell x) =>
                            {
                                if (x.coordinates.X == base.Cell.coordinates.X && x.coordinates.Y == base.Cell.coordinates.Y - 1 && x.coordinates.Z == base.Cell.coordinates.Z + 1) { return true; } else { return false; };
                            });
                        }
                    }
                    else
                    {
                        if (Mathf.Abs(tiles[i].coordinates.Z - Cell.coordinates.Z) == 1)
                        {
                            if (IsCellCannotAtk(tiles[i]))
                            {
                                holes.Add(tiles[i]);
                            }
                        }
                        else
                        {
                            middleTile = tiles.Find((HexCell x) =>
                            {
                                if (x.coordinates.X == base.Cell.coordinates.X && x.coordinates.Y == base.Cell.coordinates.Y + 1 && x.coordinates.Z == base.Cell.coordinates.Z - 1) { return true; } else { return false; };
                            });
                        }
                    }
                }
            }
            else if (tiles[i].coordinates.Y == base.Cell.coordinates.Y)
            {
                if (Mathf.Abs(tiles[i].coordinates.X - Cell.coordinates.X) <= 2)
                {
                    if (tiles[i].coordinates.X - Cell.coordinates.X > 0)
                    {
                        if (Mathf.Abs(tiles[i].coordinates.X - Cell.coordinates.X) == 1)
                        {
                            if (IsCellCannotAtk(tiles[i]))
                            {
                                holes.Add(tiles[i]);
                            }
                        }
                        else
                        {
                            middleTile = tiles.Find((HexCell x) =>
                            {
                                if (x.coordinates.X == base.Cell.coordinates.X + 1 && x.coordinates.Y == base.Cell.coordinates.Y && x.coordinates.Z == base.Cell.coordinates.Z - 1) { return true; } else { return false; };
                            });
                        }
                    }
                    else
                    {
                        if (Mathf.Abs(tiles[i].coordinates.X - Cell.coordinates.X) == 1)
                        {
                            if (IsCellCannotAtk(tiles[i]))
                            {
                                holes.Add(tiles[i]);
                            }
                        }
                        else
                        {
                            middleTile = tiles.Find((HexCell x) =>
                            {
                                if (x.coordinates.X == base.Cell.coordinates.X - 1 && x.coordinates.Y == base.Cell.coordinates.Y && x.coordinates.Z == base.Cell.coordinates.Z + 1) { return true; } else { return false; };
                            });
                        }
                    }
                }
            }
            else if(tiles[i].coordinates.Z == base.Cell.coordinates.Z)
            {
                if(Mathf.Abs(tiles[i].coordinates.X - Cell.coordinates.X) <= 2)
                {
                    if(tiles[i].coordinates.X - Cell.coordinates.X > 0)
                    {
                        if (Mathf.Abs(tiles[i].coordinates.X - Cell.coordinates.X) == 1)
                        {
                            if (IsCellCannotAtk(tiles[i]))
                            {
                                holes.Add(tiles[i]);
                            }
                        }
                        else
                        {
                            middleTile = tiles.Find((HexCell x) =>
                            {
                                if (x.coordinates.X == base.Cell.coordinates.X + 1 && x.coordinates.Y == base.Cell.coordinates.Y - 1 && x.coordinates.Z == base.Cell.coordinates.Z) { return true; } else { return false; };
                            });
                        }
                    }
                    else
                    {
                        if (Mathf.Abs(tiles[i].coordinates.X - Cell.coordinates.X) == 1)
                        {
                            if (IsCellCannotAtk(tiles[i]))
                            {
                                holes.Add(tiles[i]);
                            }
                        }
                        else
                        {
                            middleTile = tiles.Find((HexCell x) =>
                            {
                                if (x.coordinates.X == base.Cell.coordinates.X - 1 && x.coordinates.Y == base.Cell.coordinates.Y + 1 && x.coordinates.Z == base.Cell.coordinates.Z) { return true; } else { return false; };
                            });
                        }
                    }
                }
            }
            // Two-away cells need both a traversable in-between cell and the IsCellCannotAtk test.
            if (middleTile && IsCellTraversable(middleTile) && IsCellCannotAtk(tiles[i]))
            {
                holes.Add(tiles[i]);
            }
        }
        return holes;
    }

    /// <summary>
    /// Attacks only target[0]; an adjacent target is struck at once through the base class, while a
    /// two-away target is first reached by moving into its recorded in-between cell, with MoveEnd
    /// completing the attack when the move ends.
    /// </summary>
    public override void OnSkillShot(List<CharacterUnit> target, SkillData skill, EventDelegate.Callback del)
    {
        // With no target, the callback still runs so the caller's flow continues.
        if (target.Count <= 0)
        {
            print("槍兵沒有對象可以打");
            if (del != null)
            {
                del();
            }
            return;
        }

        // Stored before any branch returns, since MoveEnd reads them whether called directly or
        // after the move.
        _target = target[0];
        _skill = skill;
        _del = del;

        // A lone target standing on this unit's own cell needs no range check or move and is
        // attacked at once.
        if (target.Count == 1 && target[0].Cell == Cell)
        {
            MoveEnd();
            return;
        }

        // Recomputed here so middleTiles reflects the current board before it is read below.
        List<CharacterUnit> inRange = SearchCanAttackInRange();
        if (inRange != null)
        {
            if (inRange.Count > 0)
            {
                // If target[0] is not in range, nothing is struck and the callback is invoked
                // so the turn flow can continue.
                if (!inRange.Contains(_target) && _del != null)
                {
                    _del();
                }
                for (int i = 0; i < inRange.Count; i++)
                {
                    if (inRange[i] == _target)
                    {
                        // A key in middleTiles means the target is two cells away: the one-cell
                        // path is the in-between cell, and MoveEnd is handed to the move coroutine
                        // to finish the attack.
                        if (middleTiles.ContainsKey(inRange[i]))
                        {
                            List<HexCell> path = new List<HexCell>();
                            path.Add(middleTiles[inRange[i]]);
                            StartCoroutine(PlayMove(this, path, middleTiles[inRange[i]], MoveEnd));
                        }
                        else
                        {
                            // Adjacent target: attacked directly with the stored skill and
                            // callback.
                            List<CharacterUnit> targets = new List<CharacterUnit>();
                            targets.Add(_target);
                            base.OnSkillShot(targets, _skill, _del);
                        }
                        // Stops after the target is found, so at most one attack or move is
                        // started.
                        break;
                    }
                }
            }
            else
            {
                print("槍兵範圍內沒人");
                _del();
            }
        }
        else
        {
            print("槍兵找不到對象可以打");
            _del();
        }
    }

    /// <summary>
    /// Public and parameterless so it can serve as the move coroutine's completion callback; relies
    /// on OnSkillShot having set _target, _skill and _del first.
    /// </summary>
    public void MoveEnd()
    {
        List<CharacterUnit> targets = new List<CharacterUnit>();
        targets.Add(_target);
        base.OnSkillShot(targets, _skill, _del);
    }

    public override List<HexCell> GetMoveHoles(List<HexCell> Maps)
    {
        // Lancer movement reaches only the cells next to its own, kept when IsCellCanPut accepts
        // them; Maps is copied before being passed to GetNeighbours.
        List<HexCell> neightbours = Cell.GetNeighbours(new List<HexCell>(Maps)).FindAll(new Predicate<HexCell>(IsCellCanPut));
        List<HexCell> HoleList = new List<HexCell>();
        for (int i = 0; i < neightbours.Count; i++)
        {
            // Drops repeats so each neighbour appears once even if GetNeighbours returned it
            // twice.
            if (!HoleList.Contains(neightbours[i]))
            {
                HoleList.Add(neightbours[i]);
            }
        }
        return HoleList;
    }

    /// <summary>
    /// Complement of GetMoveHoles: returns the neighbouring cells that IsCellCanPut rejects.
    /// </summary>
    public override List<HexCell> GetCannotMoveHoles(List<HexCell> Maps)
    {
        List<HexCell> neightbours = Cell.GetNeighbours(new List<HexCell>(Maps));

        // Second neighbour query, filtered to the cells a unit can be placed on.
        List<HexCell> neightbours2 = Cell.GetNeighbours(new List<HexCell>(Maps)).FindAll(new Predicate<HexCell>(IsCellCanPut));

        List<HexCell> RemoveResult = new List<HexCell>();
        // Collects the placeable neighbours that also appear in the full list, to be removed from
        // it.
        for (int i = 0; i < neightbours2.Count; i++)
        {
            if (neightbours.Contains(neightbours2[i]))
            {
                RemoveResult.Add(neightbours2[i]);
            }
        }

        if (RemoveResult.Count > 0)
        {
            // Removing every placeable cell leaves only the neighbours a unit cannot be placed on;
            // when none are placeable the full list is returned unchanged.
            neightbours.RemoveAll(delegate (HexCell x)
            {
                for (int i = 0; i < RemoveResult.Count; i++)
                    if (x == RemoveResult[i]) return true;
                return false;
            });
        }
        return neightbours;
    }
}
