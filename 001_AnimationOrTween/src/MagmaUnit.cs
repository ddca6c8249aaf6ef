/*
 * A magma obstacle caches its Animator on Awake. StartDmg then plays the stored skill's attack
 * animation on itself and the hit animation on the target, and applies the skill's first effect.
 */
using UnityEngine;

public class MagmaUnit : ObstacleUnit
{
    Animator Anim;
    private void Awake()
    {
        Anim = transform.GetComponent<Animator>();
    }

    public override void Init(HexCell parent, TileData TData)
    {
        base.Init(parent, TData);
    }

    public override void CatchData(DmgUnit dmg)
    {
        base.CatchData(dmg);
    }


    public override void StartDmg()
    {
        // ObstacleDmg must be set beforehand, presumably through CatchData, because it is read
        // here.
        Anim.Play(ObstacleDmg.skillData.AtkAnim);
        ObstacleDmg.AtkTarget.PlayAnim(ObstacleDmg.skillData.HitAnim);
        ObstacleDmg.ExcuteEffects(ObstacleDmg.skillData.Effect1, ObstacleDmg.AtkTarget);
    }


}
