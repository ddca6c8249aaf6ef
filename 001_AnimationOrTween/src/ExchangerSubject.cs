/*
 * Collects exchange offers in Items. AddCommodity looks up monster data by ID and stores it in a
 * CommodityVo together with the given price and amount.
 */
using System.Collections.Generic;
using UnityEngine;

class ExchangerSubject
{
    public List<CommodityVo> Items;
    
    public ExchangerSubject()
    {
        Items = new List<CommodityVo>();
    }

    public void AddCommodity(uint ID, byte Price, int Amount)
    {
        MonsterData TempData = DataTableManager.GetMonsterData(ID);
        // An ID with no monster data only logs a message and adds nothing to Items.
        if (TempData != null)
        {
            CommodityVo vo = new CommodityVo();
            vo.MData = TempData;
            vo.Amount = Amount;
            vo.Price = Price;
            Items.Add(vo);
        }
        else
        {
            Debug.Log("交換商品輸入錯誤");
        }
    }
}

class CommodityVo
{
    public MonsterData MData;
    public int Amount;
    public byte Price;
}
