/*
 * Slime character on a hex grid. It decides which cells it may enter from their tile class, and
 * turns to face a neighbouring cell by comparing cube coordinates. It loses HP from the value kept
 * in the saved game instead of a per-unit value, and plays a hurt animation when it does.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class CharacterSlimeUnit : CharacterUnit
{
    /// <summary>
    /// Values are Y rotation angles in degrees, passed as-is to SetCharacterForward.
    /// </summary>
    public enum Forward
    {
        forward = 0,
        forwardRight = 30,
        forwardLeft = -30,
        left =  -90,
        right = 90,
        backRight = 150,
        backLeft = -150, 
    }
    
    public HexCellLocal Cell;
    public Forward Direction;

	/// <summary>
	/// Tile classes 2, 11 and 12 always block; class 4 is passable only when the saved slime type
	/// is 13.
	/// </summary>
	public virtual bool IsCellTraversable (HexCellLocal Cell) {
		if (Cell.CData.TileClass == 2)
		{
		    return false;
		}

        if (Cell.CData.TileClass == 4 && GameMain.saveData.SlimeType != 13)
        {
            return false;
        }
        if (Cell.CData.TileClass == 11)//魔石空间：血魂
        {
            return false;
        }
        if (Cell.CData.TileClass == 12)//魔石空间：速度
        {
            return false;
        }

        return true;
	}

    void Start()
    {
        Anim = GetComponentInChildren<Animator>();
    }

    /// <summary>
    /// The neighbour shares one cube coordinate with Cell, and that shared axis plus the sign of
    /// another delta picks the angle: same X and Z up by 1 gives forwardRight (30). If no axis
    /// matches, or the cell is the same, Direction keeps its previous value and that is applied
    /// again.
    /// </summary>
    public void Turned(HexCellLocal TargetCell)
    {
        float x = TargetCell.coordinates.X;
        float y = TargetCell.coordinates.Y;
        float z = TargetCell.coordinates.Z;

        if (x - Cell.coordinates.X == 0)
        {
            if (z - Cell.coordinates.Z > 0)
            {
                Direction = Forward.forwardRight;
            }
            else if (z - Cell.coordinates.Z < 0)
            {
                Direction = Forward.backLeft;
            }
        }
        else if (y - Cell.coordinates.Y == 0)
        {
            if (z - Cell.coordinates.Z > 0)
            {
                Direction = Forward.forwardLeft;
            }
            else if (z - Cell.coordinates.Z < 0)
            {
                Direction = Forward.backRight;
            }

        }
        else if (z - Cell.coordinates.Z == 0)
        {
            if (x - Cell.coordinates.X > 0)
            {
                Direction = Forward.right;
            }
            else if (x - Cell.coordinates.X < 0)
            {
                Direction = Forward.left;
            }
        }

        SetCharacterForward(new Vector3(0, (int)Direction , 0));
    }

    /// <summary>
    /// Zero, negative, or larger-than-remaining damage is ignored: HP 3 with value 5 leaves HP
    /// unchanged and plays no animation.
    /// </summary>
    public void LessHp(int value)
    {
        if (GameMain.saveData.Hp >= value && value > 0)
        {
            GameMain.saveData.Hp -= value;
            Anim.Play("hurt");
        }
    }
}
