/*
 * Serializable holder for a skill's display data that copies cost and icon from SkillData and
 * resolves name and description text through DataTableManager string lookups.
 */
using System;
using UnityEngine;

[Serializable]
public class SkillInfo
{
    public SkillData skillData;
    public string sName;
    public string sDiscript;

    public ushort CostAp;

    public string sIcon;

    public SkillInfo()
    {
    }

    public SkillInfo(SkillData sd)
    {

        this.skillData = sd;
        this.CostAp = sd.Ap;
        this.sIcon = sd.Art;
        this.sName = DataTableManager.GetTableString(sd.NameID);
        this.sDiscript = DataTableManager.GetTableString(sd.Descripts);
    }
}
