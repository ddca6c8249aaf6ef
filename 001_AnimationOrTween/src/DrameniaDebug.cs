/*
 * Holds inspector-set debug values: a skill debug switch, monster, effect, stage, map and ability
 * IDs, a fire type and a drop list. Other code can reach them through Inst, which Awake sets.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class DrameniaDebug : MonoBehaviour
{
    /// <summary>
    /// Set to the most recently awakened instance; stays null until an instance runs Awake.
    /// </summary>
    public static DrameniaDebug Inst;

    public bool SkillDebug = false;
    public ushort MonsterID;
    public ushort AttackEffectID;
    public ushort HurtEffectID;
    public ushort FlyEffectID;
    public ushort HitTime;
    public UInt32 StageID;
    public UInt32 MapID;
    public UInt32 AbilityID; 

    /// <summary>
    /// Backed by a byte, with explicit values 1 and 2 and no zero member.
    /// </summary>
    public enum enumFireType : byte
    {
        Close = 1,
        Remote = 2,
    }

    public enumFireType FireType = enumFireType.Close;
    public List<UInt32> DropItems = new List<UInt32>();

    void Awake()
    {
        Inst = this;
    }

    // Use this for initialization
    void Start()
    {


    }

    // Update is called once per frame
    void Update()
    {

    }



}
