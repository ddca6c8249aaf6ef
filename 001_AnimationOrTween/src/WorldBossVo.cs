/*
 * Data holders for the world boss state: WorldBossVo carries the boss stats, its damage ranking as
 * a list of RankVo, and the player's own rank, damage and records; the bonus list reads its
 * playerRank to pick a reward tier.
 */
using System.Collections.Generic;
using UnityEngine;

public class WorldBossVo
{
    public uint bossId;
    public uint bossMap;
    public int bossTime;
    public int bossRank;
    public int bossLv;
    public int bossMaxHp;
    public int bossHp;
    public int bossAtk;
    public int bossBattleHp;
    public int bossBattleHpMax;
    public int bossCondition;
    public List<RankVo> rank;
    public int playerNotReceive;
    public int playerRankRecord;
    public int playerBossRecord;
    public int playerBossRank;
    public int playerRank;
    public int playerDamage;
    public int playerTime;
}

[System.Serializable]
public class RankVo
{
    public string name;
    public int damage;
}
