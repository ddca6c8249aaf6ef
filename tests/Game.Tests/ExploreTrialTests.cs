/*
 * Drives the explore and attribute-trial screens with Play's typed commands, then checks both what
 * the screens show and what lands in GameMain.saveData and the saved file. Explore tests start
 * from a hub save, send monsters out with Dispatch, then move SearchAreaEndTime in the live save
 * to fake time passing, and watch the events, the countdown and the collect reward follow it.
 * Trial tests build a one-monster team of today's attribute with ToTrial, so their expected stage
 * ids, sprites and shard counters depend on the weekday the tests run on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>Explore (dispatch, collect, speed up, unlock a slot) and the attribute trial.</summary>
    public class ExploreTrialTests
    {
        /// <summary>
        /// Screen paths are kept with their quotes because they contain a space and are spliced
        /// into typed command lines as a single argument.
        /// </summary>
        const string Explore = "\"UI Root/UI036_Explore\"";
        const string Edit = "\"UI Root/UI037_SearchMemberEdit\"";
        /// <summary>
        /// A complete command that taps the shared confirm dialog's Yes button; it follows every
        /// action that asks for confirmation.
        /// </summary>
        const string Yes = "tap \"UI Root/UI000_Common/QuesConfirmDialog/Yes\"";

        /// <summary>The starting team keeps 10002 and 10003; 10005 and 10004 are free to explore.</summary>
        static void FreeTwo(PlayerSaveData s)
        {
            // Used as the save edit passed to Play.ToHub; zeroing the third and fourth party
            // entries is what leaves two monsters free to pick.
            s.Partys[2] = 0;
            s.Partys[3] = 0;
        }

        /// <summary>
        /// Reads the live save rather than a reloaded copy, so assertions see what the screen just
        /// wrote, and assignments through it, such as a moved end time, change the running game's
        /// state.
        /// </summary>
        static SearchingData Area(int i) { return GameMain.saveData.SearchAreaData[i]; }

        /// <summary>Taps a monster's slot in the common monster list, then the list's click, as its drag area does.</summary>
        static void Pick(uint id)
        {
            // A pick is two commands: the tap on the grid slot named by the monster id, then the
            // panel's ItemClick.
            Play.Type("tap \"UI Root/UI000_Common/MonsPanel/Item/Scroll View/Grid/" + id + "\"", "call \"UI Root/UI000_Common/MonsPanel\" ItemClick");
        }

        /// <summary>Hub → explore → area → team edit → picks → start → confirm.</summary>
        static void Dispatch(int area, params uint[] ids)
        {
            // The frames steps give each opened panel time to come up before the next call reaches
            // it.
            Play.Type("call \"UI Root/UI002_Main\" OpenExplore", "frames 60", "call " + Explore + " SelectArea " + area,
                "call " + Explore + " ToSelectMonSearching", "frames 30");
            foreach (uint id in ids) Pick(id);
            // Starting asks for confirmation, so Yes is tapped, and the last 60 frames let the
            // edit screen hand back to the explore screen.
            Play.Type("call " + Edit + " ToSearchClick", Yes, "frames 60");
        }

        [Fact]
        public void DispatchShowsCountdownAndTheTeam()
        {
            // FreeTwo leaves 10005 and 10004 as the only monsters outside a battle team.
            Play.ToHub(FreeTwo);
            Play.Type("call \"UI Root/UI002_Main\" OpenExplore", "frames 60", "call " + Explore + " SelectArea 0");
            // Before any dispatch the selected area shows its full ten-minute duration rather than
            // a countdown.
            Assert.Equal("00:10:00", Play.Label("UI Root/UI036_Explore/AreaLists/ExploreTimeLabel"));
            Assert.Equal("150", Play.Label("UI Root/UI036_Explore/AreaLists/ExpLabel"));
            Assert.True(Play.Active("UI Root/UI036_Explore/UnderPanel/UnderObj/Btns/SelectMonOpenObj"));
            Play.Type("call " + Explore + " ToSelectMonSearching", "frames 30");

            // Harmless mistake: start with no monster picked.
            Play.Type("call " + Edit + " ToSearchClick");
            Assert.Equal("Choose monsters to send.", Play.Dialog());
            // An end time of 0 is what this test and the collect test read as an idle area.
            Assert.Equal(0, Area(0).SearchAreaEndTime);

            // A monster of a battle team is refused.
            Pick(10002);
            Assert.Equal("This monster is in a team.", Play.Dialog());
            Pick(10005);
            // The refused pick filled nothing, so the accepted one lands in team slot 0 while slot
            // 1 keeps an empty sprite name.
            Assert.Equal("icon_10005", Play.Sprite("UI Root/UI037_SearchMemberEdit/Team/0/Pic"));
            Assert.Equal("", Play.Sprite("UI Root/UI037_SearchMemberEdit/Team/1/Pic"));

            // Read before the start command so the end stamp can be measured against it.
            long before = DateTime.Now.Ticks;
            Play.Type("call " + Edit + " ToSearchClick", Yes, "frames 90");
            // The end stamp must lie ten minutes after the reading, within one second early and
            // five seconds late, which absorbs the 90 frames and clock steps between the reading
            // and the start.
            Assert.InRange(Area(0).SearchAreaEndTime - before, TimeSpan.FromMinutes(10).Ticks - TimeSpan.TicksPerSecond, TimeSpan.FromMinutes(10).Ticks + TimeSpan.TicksPerSecond * 5);
            Assert.Equal(10005u, Area(0).SearchAreaMonsterID[0]);
            Assert.True(Play.Active("UI Root/UI036_Explore"));
            Assert.Equal("Exploring", Play.Label("UI Root/UI036_Explore/AreaLists/Areas/0/ExploreLabel"));
            // After the 90 frames the countdown has already dropped below ten minutes, to 00:09:4x
            // or 00:09:5x.
            Assert.Matches("^00:09:[45][0-9]$", Play.Label("UI Root/UI036_Explore/AreaLists/ExploreTimeLabel"));
            Assert.Equal("icon_10005", Play.Sprite("UI Root/UI036_Explore/SearchPanel/Members/0/HeadIcon"));
            Assert.True(Play.Active("UI Root/UI036_Explore/UnderPanel/UnderObj/Btns/AddSpeedObj"));
        }

        [Fact]
        public void CollectGivesTheFoundItemsAndTheExpAndResetsTheArea()
        {
            // Stage 60003 is the progress that opens area 1 as well as area 0, as the hub's area
            // test also expects.
            Play.ToHub(s => { FreeTwo(s); s.NewestStageID = 60003; });
            // Area 1 gets 10005 and area 0 gets 10004, so two areas run at once; area 0 is
            // collected at the end of this test.
            Dispatch(1, 10005);
            Play.Type("call " + Explore + " SelectArea 0", "call " + Explore + " ToSelectMonSearching", "frames 30");
            Pick(10004);
            Play.Type("call " + Edit + " ToSearchClick", Yes, "frames 60");
            // The hour is over: the save's end stamp lies in the past.
            Area(1).SearchAreaEndTime = DateTime.Now.Ticks - TimeSpan.TicksPerMinute;
            Play.Type("call " + Explore + " SelectArea 1");
            // Area 1 lasts an hour with an event every ten minutes, so a finished run holds six,
            // logged from 00:10:00 to 01:00:00.
            Assert.Equal(6, Area(1).EventList.Count);
            Assert.True(Play.Active("UI Root/UI036_Explore/AreaLists/Areas/1/DownIcon"));
            Assert.True(Play.Active("UI Root/UI036_Explore/UnderPanel/UnderObj/Btns/GetRewardObj"));
            string[] log = Play.Label("UI Root/UI036_Explore/AreaLists/ContectObj/LogPanel/LogLabel").Split('\n');
            Assert.Equal(6, log.Length);
            Assert.StartsWith("[FFE092FF]00:10:00[-] ", log[0]);
            Assert.StartsWith("[FFE092FF]01:00:00[-] ", log[5]);
            int fights = Area(1).EventList.Count(e => e == 2);
            // Expected total: a base of 780 plus 15 for each event of code 2, so a run with two
            // such events shows 810.
            int exp = 780 + 15 * fights;
            Assert.Equal("Total EXP: [FFE092FF]" + exp + "[-]", Play.Label("UI Root/UI036_Explore/UnderPanel/UnderObj/DesLabel"));

            // EventList and EventContent run in parallel by index; the content of each code 1
            // event is an item id.
            var found = Area(1).EventList.Select((e, i) => (e, id: Area(1).EventContent[i])).Where(x => x.e == 1).Select(x => x.id).ToList();
            // Counted before collecting, so the later check measures only the entries the reward
            // adds, one per find.
            int items = GameMain.Inst.ItemPack.Values.Count(i => found.Contains(i.IData.ID));
            PlayerBaseUnit mon = GameMain.Inst.PlayerPack[10005];
            ushort lv = mon.Ability.Lv;
            // The expected exp and level rise are worked out with the monster's own helpers before
            // the reward changes it.
            uint expected = mon.Tool_AddExpToCurrentExp((uint)exp);
            ushort up = (ushort)mon.Tool_InsertExpToUpLevel((uint)exp);
            Play.Type("call " + Explore + " GetReward", "frames 2");
            Assert.Equal("Rewards received!", Play.Dialog());
            Assert.Equal(items + found.Count, GameMain.Inst.ItemPack.Values.Count(i => found.Contains(i.IData.ID)));
            Assert.Equal(lv + up, mon.Ability.Lv);
            Assert.True(mon.Ability.Lv > lv);
            Assert.Equal(expected, mon.Ability.currentExp);
            Assert.Equal(0, Area(1).SearchAreaEndTime);
            Assert.Empty(Area(1).EventList);
            Assert.True(Play.Active("UI Root/UI036_Explore/UnderPanel/UnderObj/Btns/SelectMonOpenObj"));
            // The reset must also reach the saved file, read back through SaveLoadData.LoadData.
            Assert.Empty(SaveLoadData.LoadData().SearchAreaData[1].EventList);

            // Area 0, the one a new profile explores: with this seed its one event is a find, a named item with its
            // picture that lands in the bag and the save under its id.
            Area(0).SearchAreaEndTime = DateTime.Now.Ticks - TimeSpan.TicksPerMinute;
            // A fixed seed for Unity's random makes area 0's single event the same find on every
            // run.
            UnityEngine.Random.InitState(18);
            Play.Type("call " + Explore + " SelectArea 0");
            Assert.Equal("[FFE092FF]00:10:00[-] Found: Four-Leaf Clover", Play.Label("UI Root/UI036_Explore/AreaLists/ContectObj/LogPanel/LogLabel"));
            Play.Type("call " + Explore + " GetReward", "frames 2");
            Assert.Equal("item_50143", GameMain.Inst.ItemPack.Values.Single(i => i.IData.ID == 50143).IData.Art2D);
            Assert.Contains(SaveLoadData.LoadData().ItemAB, i => i.ID == 50143);
        }

        [Fact]
        public void EventsComeEveryTenMinutesAndEachAdSkipsTen()
        {
            Play.ToHub(s => { FreeTwo(s); s.NewestStageID = 60003; });
            Dispatch(1, 10005);
            // 25 of the 60 minutes have passed: two events.
            Area(1).SearchAreaEndTime = DateTime.Now.Ticks + TimeSpan.FromMinutes(35).Ticks;
            Play.Type("call " + Explore + " SelectArea 1");
            Assert.Equal(2, Area(1).EventList.Count);
            Assert.Matches("^00:3[45]:[0-9][0-9]$", Play.Label("UI Root/UI036_Explore/AreaLists/ExploreTimeLabel"));
            Assert.Equal("Your team is exploring.", Play.Label("UI Root/UI036_Explore/UnderPanel/UnderObj/DesLabel"));

            // An ad takes ten minutes off: a third event, and the countdown drops.
            Play.Type("call " + Explore + " ViewAd", "frames 5");
            // The ad is counted on the area; the expected counts below rest on that count.
            Assert.Equal(1, Area(1).ViewADCounter);
            Assert.Equal(3, Area(1).EventList.Count);
            // 35 minutes remain minus the ad's ten, so the countdown shows 00:24:xx or 00:25:xx
            // and a third event (at 30) is due.
            Assert.Matches("^00:2[45]:[0-9][0-9]$", Play.Label("UI Root/UI036_Explore/AreaLists/ExploreTimeLabel"));

            // The open screen picks up the next ten minutes within a second, and the end with its collect button.
            Area(1).SearchAreaEndTime = DateTime.Now.Ticks + TimeSpan.FromMinutes(25).Ticks;
            Play.Type("frames 70");
            Assert.Equal(4, Area(1).EventList.Count);
            Area(1).SearchAreaEndTime = DateTime.Now.Ticks - TimeSpan.FromMinutes(1).Ticks;
            Play.Type("frames 70");
            Assert.True(Play.Active("UI Root/UI036_Explore/UnderPanel/UnderObj/Btns/GetRewardObj"));

            // Long past the end, no more events than the area's hour holds.
            Area(1).SearchAreaEndTime = DateTime.Now.Ticks - TimeSpan.FromDays(1).Ticks;
            Play.Type("call " + Explore + " SelectArea 1");
            Assert.Equal(6, Area(1).EventList.Count);
            Assert.Equal("00:00:00", Play.Label("UI Root/UI036_Explore/AreaLists/ExploreTimeLabel"));
        }

        [Fact]
        public void AFourthMemberNeedsTheSlotUnlockedFor300Gold()
        {
            // No battle team: all four monsters are free.
            Play.ToHub(s => s.Partys = new uint[s.Partys.Length]);
            Play.Type("call \"UI Root/UI002_Main\" OpenExplore", "frames 60", "call " + Explore + " SelectArea 0", "call " + Explore + " ToSelectMonSearching", "frames 30");
            Pick(10002); Pick(10003); Pick(10005); Pick(10004);
            // The third pick, 10005, fills slot 2; the fourth finds no unlocked slot, so slot 3
            // stays hidden.
            Assert.Equal("icon_10005", Play.Sprite("UI Root/UI037_SearchMemberEdit/Team/2/Pic"));
            Assert.False(Play.Active("UI Root/UI037_SearchMemberEdit/Team/3"));
            Play.Type("call " + Edit + " Back", "frames 30");
            Assert.True(Play.Active("UI Root/UI036_Explore/SearchPanel/TeamLockIcon"));

            // 30 gold is not enough.
            Play.Type("call " + Explore + " UnLockTeamMemner");
            // The save starts with 30 gold, below the 300 the slot costs.
            Assert.Equal("Not enough gold.", Play.Dialog());
            Assert.False(Area(0).IsTeamUnlock);

            GameMain.saveData.Gold = 500;
            Play.Type("call " + Explore + " UnLockTeamMemner", Yes, "frames 2");
            // 500 gold minus the 300 price leaves 200.
            Assert.Equal(200, GameMain.saveData.Gold);
            Assert.False(Play.Active("UI Root/UI036_Explore/SearchPanel/TeamLockIcon"));
            // The unlock is stored per area and written to the saved file at once.
            Assert.True(SaveLoadData.LoadData().SearchAreaData[0].IsTeamUnlock);

            Play.Type("call " + Explore + " ToSelectMonSearching", "frames 30");
            Pick(10002); Pick(10003); Pick(10005); Pick(10004);
            Play.Type("call " + Edit + " ToSearchClick", Yes, "frames 60");
            // The member array holds five entries; the four picks fill it in pick order and the
            // last stays 0.
            Assert.Equal(new uint[] { 10002, 10003, 10005, 10004, 0 }, Area(0).SearchAreaMonsterID);
            Assert.Equal("icon_10004", Play.Sprite("UI Root/UI036_Explore/SearchPanel/Members/3/HeadIcon"));
        }

        // The trial's day plan (Sunday first): the attribute each day's stages admit, and a monster of it.
        static readonly byte[] DayAttribute = { 2, 3, 4, 5, 6, 7, 0 };
        static readonly uint[] MonsterOf = { 10001, 0, 10005, 10042, 10002, 10004, 10046, 10003 };
        static int Today { get { return (int)DateTime.Now.DayOfWeek; } }
        const string Trial = "\"UI Root/UI040_AttributeTrial\"";
        const string Grid = "UI Root/UI040_AttributeTrial/Missions/Scroll View/Grid";

        /// <summary>The hub with a one-monster team of today's attribute (setup changes the save further), then the trial opened.</summary>
        static void ToTrial(Action<PlayerSaveData> setup = null)
        {
            // On a Monday, for example, the attribute is 3 and the monster 10042.
            uint mon = MonsterOf[DayAttribute[Today]];
            Play.ToHub(s =>
            {
                // Adds an ability entry under UID 99 only when the save does not already own
                // today's monster.
                if (!s.PlayerAB.Any(a => a.ID == mon)) s.PlayerAB = s.PlayerAB.Append(new PlayerAbility { UID = 99, ID = mon }).ToArray();
                // The team is rebuilt from zeros so today's monster is its only member, then setup
                // may change the save further.
                s.Partys = new uint[s.Partys.Length];
                s.Partys[0] = mon;
                setup?.Invoke(s);
            });
            Play.Type("call \"UI Root/UI002_Main\" OpenAttributeTrial", "frames 60");
        }

        /// <summary>
        /// Tiers are the grid's children in order, so a child index is a tier number.
        /// </summary>
        static AttributeTrialSlot Slot(int tier) { return Play.Find(Grid).transform.GetChild(tier).GetComponent<AttributeTrialSlot>(); }
        /// <summary>The tier's battle button (tier 0 is the free one), typed.</summary>
        static string Fight(int tier) { return "call " + Trial + " BattleClick \"" + Grid + "/Board(Clone)#" + (tier + 1) + "\""; }

        [Fact]
        public void TrialFightsTodaysStagesForOneEnergyEachAndPaysShards()
        {
            ToTrial();
            // Today's first stage id is 89261 plus 30 per weekday, with tiers 10 apart: Sunday
            // gives 89261, 89271 and 89281.
            uint first = (uint)(89261 + 30 * Today);
            Assert.Equal("attri_0" + DayAttribute[Today], Play.Sprite("UI Root/UI040_AttributeTrial/UpPanel/AttriLimitIcon"));
            Assert.Equal(3, Play.Find(Grid).transform.childCount);
            Assert.Equal(new uint[] { first, first + 10, first + 20 }, Enumerable.Range(0, 3).Select(t => Slot(t)._aData.StageID));
            Assert.EndsWith("Trial  Lv.1", Play.Label(Grid + "/Board(Clone)/TitleLabel"));
            Assert.Equal("Stage01", Play.Label(Grid + "/Board(Clone)/StageLabel"));
            Assert.Equal("3", Play.Label(Grid + "/Board(Clone)/RewardAmountLabel"));

            // Starting the free tier costs one energy from 20, sets the battle type and camp id,
            // and clears the trial's grid.
            Play.Type("call " + Trial + " BattleClick \"" + Grid + "/Board(Clone)\"", "frames 2");
            Assert.Equal(19, GameMain.saveData.Energy);
            Assert.Equal(EnumState.enumBattleType.AttributeTrial, GameMain.Inst.BattleType);
            Assert.Equal(first, GameMain.Inst.BattleCampID);
            Assert.Equal(0, Play.Find(Grid).transform.childCount);
            Play.Type("frames 400");
            Assert.Equal("icon_10042", Play.Sprite("UI Root/UI003_Battle/MainPanel/Enemys/0/icon"));

            // Won (the battle screen's force-win button, then the turn ends): 3 shards of today's attribute.
            Play.Type("call \"UI Root/UI003_Battle\" ForceWinnerFunc", "call \"UI Root/UI003_Battle\" OnTurnedClick", "frames 600");
            Assert.Equal("x3", Play.Label("UI Root/UI003_Battle/GameWin/Contant/AttriTrialObj/AmountLabel"));
            Play.Type("call \"UI Root/UI003_Battle\" LeaveToLocal", "frames 300");
            Assert.True(Play.Active("UI Root/UI040_AttributeTrial"));
            Assert.Equal("3", Play.Label("UI Root/UI040_AttributeTrial/DownPanel/Labels/" + DayAttribute[Today]));
            Assert.Equal("Stage02", Play.Label(Grid + "/Board(Clone)/StageLabel"));
            // Each tier keeps its own count of cleared stages; a win on tier 0 moves only its
            // entry to 1.
            Assert.Equal(new byte[] { 1, 0, 0 }, GameMain.saveData.AttributeTrialStageStartNumber);

            // Stage02 is fought next, for one more energy, on its own camp row's board, and won.
            Play.Type(Fight(0), "frames 400");
            // Stage02 of tier 0 is the first camp id plus one.
            Assert.Equal(first + 1, GameMain.Inst.BattleCampID);
            Assert.Equal(18, GameMain.saveData.Energy);
            Play.Type("call \"UI Root/UI003_Battle\" ForceWinnerFunc", "call \"UI Root/UI003_Battle\" OnTurnedClick", "frames 600", "call \"UI Root/UI003_Battle\" LeaveToLocal", "frames 300");
            Assert.Equal("Stage03", Play.Label(Grid + "/Board(Clone)/StageLabel"));

            // Shards stop at 999.
            GameMain.saveData.AttributeTrialDebris[DayAttribute[Today]] = 995;
            Play.Type(Fight(2));
            Play.Type("frames 400", "call \"UI Root/UI003_Battle\" ForceWinnerFunc", "call \"UI Root/UI003_Battle\" OnTurnedClick", "frames 600");
            Assert.Equal("x9", Play.Label("UI Root/UI003_Battle/GameWin/Contant/AttriTrialObj/AmountLabel"));
            Assert.Equal(999, GameMain.saveData.AttributeTrialDebris[DayAttribute[Today]]);
            // Tier 0 keeps its two wins and tier 2 now counts one.
            Assert.Equal(new byte[] { 2, 0, 1 }, GameMain.saveData.AttributeTrialStageStartNumber);
        }

        /// <summary>
        /// Tier 1 costs 30000 coins and tier 2 costs 20 gold, each with one energy, and each row
        /// starts its tier's first stage: the base id plus 10 per tier.
        /// </summary>
        [Theory]
        [InlineData(1, 30000, 0)]
        [InlineData(2, 0, 20)]
        public void PaidTiersChargeEnergyAndTheirPrice(int tier, int coin, int gold)
        {
            ToTrial(s => { s.Coin = 40000; s.Gold = 100; });
            Play.Type(Fight(tier));
            Assert.Equal(19, GameMain.saveData.Energy);
            Assert.Equal(40000 - coin, GameMain.saveData.Coin);
            Assert.Equal(100 - gold, GameMain.saveData.Gold);
            Assert.Equal((uint)(89261 + 30 * Today + 10 * tier), GameMain.Inst.BattleCampID);
        }

        [Fact]
        public void TrialRefusesShortPricesClearedTiersAndOtherAttributesAndResetsNextDay()
        {
            // Coins and gold are one below the paid tiers' prices, and tier 0's count of 10 marks
            // all ten of its stages done.
            ToTrial(s => { s.Coin = 29999; s.Gold = 19; s.AttributeTrialStageStartNumber = new List<byte> { 10, 0, 0 }; });
            Assert.Equal("icon_trailgreen", Play.Sprite(Grid + "/Board(Clone)/StageIcons/9"));
            // Each tier is tried in order and the dialog it raises is collected.
            string[] said = Enumerable.Range(0, 3).Select(t => { Play.Type(Fight(t)); return Play.Dialog(); }).ToArray();
            Assert.Equal(new[] { "This trial is cleared for today.", "Not enough coins.", "Not enough gold." }, said);
            GameMain.saveData.Coin = 30000;
            // With coins now enough, the energy check is the one left to fail.
            GameMain.saveData.Energy = 0;
            Play.Type(Fight(1));
            Assert.Equal("Not enough energy.", Play.Dialog());
            GameMain.saveData.Energy = 20;
            // A starting monster of another attribute in the team.
            GameMain.Inst.Partys[0][0] = DayAttribute[Today] == 7 ? 10002u : 10003u;
            Play.Type(Fight(1));
            Assert.Equal("Your team does not fit the attribute rule.", Play.Dialog());
            // None of the refused attempts charged energy, coins or gold or switched to a trial
            // battle.
            Assert.Equal((20, 30000, 19), (GameMain.saveData.Energy, GameMain.saveData.Coin, GameMain.saveData.Gold));
            Assert.Equal(EnumState.enumBattleType.Normal, GameMain.Inst.BattleType);

            // A new day: every tier starts again from its first stage.
            GameMain.saveData.AttributeTrialDayTicks = DateTime.Now.Date.AddDays(-1).Ticks;
            Play.Type("frames 2");
            Assert.Equal(new byte[] { 0, 0, 0 }, GameMain.saveData.AttributeTrialStageStartNumber);
            Assert.Equal(DateTime.Now.Date.Ticks, GameMain.saveData.AttributeTrialDayTicks);
            Assert.Equal("icon_trailred", Play.Sprite(Grid + "/Board(Clone)/StageIcons/0"));
        }
    }
}
