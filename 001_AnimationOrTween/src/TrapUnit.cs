/*
 * An obstacle whose StartDmg plays its own attack animation, plays the hit animation on the
 * target, and applies the skill's first effect to that target, all taken from ObstacleDmg.
 */
using UnityEngine;

public class TrapUnit : ObstacleUnit
{
    Animator Anim;
    

    void Awake()
    {
        Anim = transform.GetComponent<Animator>();
    }

	public override void Init (HexCell parent , TileData TData)
	{
		base.Init (parent , TData);
	}

	public override void CatchData (DmgUnit dmg)
	{
		base.CatchData (dmg);
	}

	public override void StartDmg ()
	{
        Anim.Play(ObstacleDmg.skillData.AtkAnim);

        ObstacleDmg.AtkTarget.PlayAnim(ObstacleDmg.skillData.HitAnim);

        ObstacleDmg.ExcuteEffects(ObstacleDmg.skillData.Effect1, ObstacleDmg.AtkTarget);
    }
}
