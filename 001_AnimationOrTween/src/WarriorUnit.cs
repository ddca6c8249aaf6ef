/*
 * Applies warrior reach rules on the hex grid through the CharacterUnit overrides. Attack reach is
 * one ring of cells. SearchCanAttackInRange filters every player and enemy by shared coordinates,
 * and GetAttackHoles returns the neighbour cells. Movement goes through traversable neighbours and
 * one step beyond them. Each method passes GetNeighbours or GetNieghboursDouble a fresh copy of
 * Maps, so those calls cannot change the caller's list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class WarriorUnit : CharacterUnit
{
	public override List<CharacterUnit> SearchCanAttackInRange()
	{
		List<CharacterUnit> cus = new List<CharacterUnit>();
		List<CharacterUnit> result = new List<CharacterUnit>();
		List<HexCell> otherCells = new List<HexCell>(StageInfo.Inst.Tiles);
		cus.AddRange(StageInfo.Inst.Players);
		cus.AddRange(StageInfo.Inst.Enemys);
		// A unit passes if it shares one coordinate with this cell and differs by at most 1 on a
		// second one. For example, with this unit at X=2, Z=1, a unit at X=2, Z=2 passes. One at
		// X=2, Z=3 fails and skips the Y and Z checks. Both factions are checked, and a unit on
		// this same cell also passes.
		for (int i = 0; i < cus.Count; i++)
		{
			CharacterUnit cu = cus[i];
			if (cu.Cell.coordinates.X == this.Cell.coordinates.X)
			{
				if (Mathf.Abs(cu.Cell.coordinates.Z - this.Cell.coordinates.Z) <= 1)
				{
					result.Add(cu);
					continue;
				}
			}
			else if (cu.Cell.coordinates.Y == this.Cell.coordinates.Y)
			{
				if (Mathf.Abs(cu.Cell.coordinates.X - this.Cell.coordinates.X) <= 1)
				{
					result.Add(cu);
					continue;
				}
			}
			else if (cu.Cell.coordinates.Z == this.Cell.coordinates.Z && Mathf.Abs(cu.Cell.coordinates.X - this.Cell.coordinates.X) <= 1)
			{
				result.Add(cu);
			}
		}
		return result;
	}
	public override List<HexCell> GetAttackHoles(List<HexCell> Maps)
	{
		List<HexCell> neighbours = this.Cell.GetNeighbours(new List<HexCell>(Maps));
		List<HexCell> list = new List<HexCell>();
		list.AddRange(neighbours);
		return list;
	}
	public override List<HexCell> GetMoveHoles(List<HexCell> Maps)
	{
		// Direct neighbours that pass IsCellTraversable are the first step of a move.
		List<HexCell> neighbours2 = this.Cell.GetNeighbours(new List<HexCell>(Maps)).FindAll(new Predicate<HexCell>(base.IsCellTraversable));
		List<HexCell> list = new List<HexCell>();
		List<HexCell> neighbours3 = this.Cell.GetNeighbours(new List<HexCell>(Maps)).FindAll(new Predicate<HexCell>(base.IsCellCannotPut));
		list.AddRange(neighbours2);
		for (int i = 0; i < neighbours2.Count; i++)
		{
			// Adds cells next to each traversable neighbour that pass IsCellCanPut. The Contains
			// check keeps each cell only once.
			List<HexCell> neighbours4 = neighbours2[i].GetNeighbours(new List<HexCell>(Maps)).FindAll(new Predicate<HexCell>(base.IsCellCanPut));
			for (int j = 0; j < neighbours4.Count; j++)
			{
				if (!list.Contains(neighbours4[j]))
				{
					list.Add(neighbours4[j]);
				}
			}
		}
		// Removes any direct neighbour that passes IsCellCannotPut, including ones added in the
		// second step.
		for (int k = 0; k < neighbours3.Count; k++)
		{
			list.Remove(neighbours3[k]);
		}
		return list;
	}
	public override List<HexCell> GetCannotAttackHoles(List<HexCell> Maps)
	{
		// Returns the direct neighbours that pass IsCellCannotAtk.
		List<HexCell> neighbours = this.Cell.GetNeighbours(new List<HexCell>(Maps)).FindAll(new Predicate<HexCell>(base.IsCellCannotAtk));
		return neighbours;
	}
	public override List<HexCell> GetCannotMoveHoles(List<HexCell> Maps)
	{
		List<HexCell> nieghboursDouble = this.Cell.GetNieghboursDouble(new List<HexCell>(Maps));
		List<HexCell> nieghboursDouble2 = this.Cell.GetNieghboursDouble(new List<HexCell>(Maps)).FindAll(new Predicate<HexCell>(base.IsCellCanPut));
		List<HexCell> RemoveTarget = new List<HexCell>();
		// Both lists come from the same GetNieghboursDouble call on copies of Maps, so every
		// IsCellCanPut cell ends up here. The result is the two-step cells that fail IsCellCanPut.
		for (int i = 0; i < nieghboursDouble2.Count; i++)
		{
			if (nieghboursDouble.Contains(nieghboursDouble2[i]))
			{
				RemoveTarget.Add(nieghboursDouble2[i]);
			}
		}
		if (RemoveTarget.Count > 0)
		{
			nieghboursDouble.RemoveAll((HexCell x) => {
				for (int j = 0; j < RemoveTarget.Count; j++)
				{
					if (x == RemoveTarget[j])
					{
						return true;
					}
				}
				return false;
			});
		}
		return nieghboursDouble;
	}
}
