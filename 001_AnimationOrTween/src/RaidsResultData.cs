/*
 * Carries the experience, coins, dropped materials and kill counts gathered in one raid.
 */
using System.Collections.Generic;
using UnityEngine;

public class RaidsResultData{
    public uint Exp = 0;//獲得經驗值
    public uint Coin = 0;//獲得貝殼數
    public Dictionary<uint,int> DropItems = new Dictionary<uint,int>();//掉落素材
    public Dictionary<uint,int> KillMonsters = new Dictionary<uint,int>();//殺怪種類統計

    public RaidsResultData(uint exp,uint coin, Dictionary<uint,int> dropItems, Dictionary<uint,int> killMonsters)
    {
        this.Exp = exp;
        this.Coin = coin;
        // The dictionaries passed in are stored by reference, not copied.
        this.DropItems = dropItems;
        this.KillMonsters = killMonsters;
    }	
}
