/*
 * Plain data holders for search areas: an area definition with its duration, experience rewards
 * and drop items with rates, a search event entry, and the serializable per-area progress that the
 * member-edit screen reads and writes.
 */
using System;
using System.Collections.Generic;

public class SearchAreaDataVo
{
	public ushort					ID;
	public long						SearchNeedTime;
	public int						SearchEndGetExp;
	public int						SearchKillGetExp;
	public uint						DescriptionID;
	public List<SearchItemVo>		DropItems;
	
	public SearchAreaDataVo(ushort id, long searchNeedtime, int endGetExp, int KillGetExp, uint descriptionID)
	{
		ID = id;
		// The duration is stored in ticks so it can be added directly to DateTime.Now.Ticks; for
		// example, 60 seconds becomes 600,000,000 ticks.
		SearchNeedTime = searchNeedtime * TimeSpan.TicksPerSecond;
		SearchEndGetExp = endGetExp;
		SearchKillGetExp = KillGetExp;
		DescriptionID = descriptionID;
		DropItems = new List<SearchItemVo>();
	}
	public void AddDropItem(uint id, int rate)
	{
		SearchItemVo MyItem = new SearchItemVo();
		MyItem.ID = id;
		MyItem.Rate = rate;
		DropItems.Add(MyItem);
	}
}
public class SearchItemVo
{
	public uint		ID;
	public int		Rate;
}

class SearchEventVo
{
	public int SearchEventID;
	public int Rate;
	public SearchEventVo(int id, int rate)
	{
		SearchEventID = id;
		Rate = rate;
	}
}

[System.Serializable]
public class SearchingData
{
    public long SearchAreaEndTime;
    public List<uint> SearchAreaMonsterID = new List<uint>();
    public List<int> EventList = new List<int>();
    public List<uint> EventContent = new List<uint>();
    public int ViewADCounter;
    public bool IsTeamUnlock;
}
