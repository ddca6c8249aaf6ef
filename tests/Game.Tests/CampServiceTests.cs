/*
 * Plays scripted camp and town scenes through the Play helper, then checks save-data fields and UI
 * labels after each step. FirstCamp starts a fresh camp, Town moves on to the town, Walk steps the
 * slime tile by tile, and CloseLesson dismisses any lesson that pops up. These helpers must run
 * before the UI paths a test targets exist. Every interaction is a string command given to
 * Play.Type ("call", "tap", "frames"), with a frame wait before the assertions read
 * GameMain.saveData. Amounts are saved before an action and compared after it, so the tests check
 * changes rather than absolute values.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>Raids, map store, teleport marks and list, reward bird, secret store, urgent missions, level-up panel.</summary>
    public class CampServiceTests
    {
        /// <summary>
        /// Wrapped in quotes because it is spliced into a call command, like every path argument in
        /// these commands that contains the space in "UI Root".
        /// </summary>
        const string Common = "\"UI Root/UI000_Common\"";
        /// <summary>
        /// The first cloned store board, passed as the argument of MapStoreBuyClick. Because this
        /// constant has the same name as the StoreSlot component type, the tests must write
        /// global::StoreSlot to reach the type.
        /// </summary>
        const string StoreSlot = "\"UI Root/UI000_Common/MapStore/Store/Scroll View/Grid/StoreBoard(Clone)\"";

        /// <summary>A new profile in the first camp (stage 60001, the slime on tile 922), the welcome lesson closed.</summary>
        static void FirstCamp()
        {
            Play.FirstCamp();
            CloseLesson();
        }

        static void CloseLesson()
        {
            // Acts only while the lesson panel is active, so calling it when no lesson is showing
            // does nothing; the two frames let the panel close.
            if (Play.Active("UI Root/UI030_NewLession")) Play.Type("call \"UI Root/UI030_NewLession\" EndLessionClick", "frames 2");
        }

        /// <summary>Taps each tile in turn and lets the slime arrive (closing a lesson the tile opens).</summary>
        static void Walk(params int[] tiles)
        {
            // Tiles are tapped in the order given, so callers list them in walking order, e.g.
            // Walk(5223, 5224, 5215).
            foreach (int tile in tiles)
            {
                // Sixteen frames give the slime time to reach the tapped tile before a lesson
                // check or the next tap.
                Play.Type("tap MapOriginPos/" + tile, "frames 16");
                CloseLesson();
            }
        }

        static string SlimeTile()
        {
            // Tile objects are named by their number, so this returns strings such as "922" that
            // tests compare directly.
            return LocalCampStage.Inst.SlimeUint.Cell.name;
        }

        static int Items()
        {
            // Counts units through Play.Units; the store buy test adds NaturePack.Count to it
            // separately.
            return Play.Units();
        }

        [Fact]
        public void RaidSweepsAWonFightOnceAndFiveTimes()
        {
            const string Camp = "\"UI Root/UI014_LocalCamp\"";
            // The first fight (tile 911, camp 88001) won in a real battle, back in the camp.
            Play.Start();
            // Leaves the game on the battle screen after a won fight. LeaveToLocal then waits 200
            // frames for the camp, RaidBack closes the raid panel, and the lesson that appears is
            // ended.
            BattleTests.WinTheFirstBattle();
            Play.Type("call \"UI Root/UI003_Battle\" LeaveToLocal", "frames 200", "call " + Camp + " RaidBack", "frames 2", "call \"UI Root/UI030_NewLession\" EndLessionClick");

            // The map boss (tile 910, camp 88002; 3 energy and 3 tickets a run) is refused until it is won itself; nothing is spent.
            Walk(920);
            Play.Type("tap MapOriginPos/910", "frames 2");
            Assert.Equal("3", Play.Label("UI Root/UI014_LocalCamp/RaidsPanel/AreaLists/EnergyLabel"));
            // Tickets and energy are saved before the attempt so the test can show the refused
            // raid spends neither.
            long tickets0 = GameMain.saveData.RaidsRemainingCount;
            int energy0 = GameMain.saveData.Energy;
            Play.Type("call " + Camp + " RaidOnce", "frames 2");
            Assert.Equal("Win this fight once before raiding.", Play.ShownDialog());
            Assert.Equal(tickets0, GameMain.saveData.RaidsRemainingCount);
            Assert.Equal(energy0, GameMain.saveData.Energy);
            // Dismisses the refusal and closes the raid panel before the cooldown is forced to
            // expire.
            Play.Type("call \"UI Root/UI000_Common/ConfirmDialog/Yes\" OnClick", "frames 10", "call " + Camp + " RaidBack", "frames 2");

            // Once the won fight's cooldown has run out its monster is back and its tile opens the raid panel (1 of each a run).
            GameMain.saveData.GeneralLevelColdDownTime[0] = DateTime.Now.Ticks - 1;
            Play.Type("frames 2", "tap MapOriginPos/911", "frames 2");
            Assert.Empty(GameMain.saveData.GeneralLevelWinID);
            Assert.Equal("1", Play.Label("UI Root/UI014_LocalCamp/RaidsPanel/AreaLists/EnergyLabel"));
            // The same checks run for RaidOnce (1 run) and RaidQuintic (5 runs). Values are read
            // again on each pass because the first sweep changes them.
            foreach (int runs in new[] { 1, 5 })
            {
                long tickets = GameMain.saveData.RaidsRemainingCount;
                int energy = GameMain.saveData.Energy, coin = GameMain.saveData.Coin, items = Items(), level = GameMain.saveData.Level;
                Play.Type("call " + Camp + (runs == 1 ? " RaidOnce" : " RaidQuintic"), "frames 2");
                Assert.True(Play.Active("UI Root/UI014_LocalCamp/RaidsPanel/GameWin"));
                // One ticket per run: with 12 tickets, RaidQuintic leaves 7.
                Assert.Equal(tickets - runs, GameMain.saveData.RaidsRemainingCount);
                // Energy is not taken when the sweep levels the slime up (the level-up panel refills it).
                bool levelUp = GameMain.saveData.Level > level;
                // At 1 energy per run, 20 energy becomes 15 after five runs. If the level rose,
                // energy stays at the saved value.
                Assert.Equal(levelUp ? energy : energy - runs, GameMain.saveData.Energy);
                Assert.Equal(levelUp, Play.Active("UI Root/UI028_LevelUpPanel"));
                // The coin label shows only the gain, i.e. coins after minus coins before.
                Assert.Equal((GameMain.saveData.Coin - coin).ToString(), Play.Label("UI Root/UI014_LocalCamp/RaidsPanel/GameWin/Contant/NormalObj/coinText"));
                Assert.True(GameMain.saveData.Coin > coin);
                // The first character of each treasure slot's amount text is dropped and the rest
                // is parsed. Empty labels are skipped so unused slots add nothing; the total must
                // match the growth in units.
                int shown = Play.Find("UI Root/UI014_LocalCamp/RaidsPanel/GameWin/Contant/treasure/frame/obj").transform.Cast<Transform>()
                    .Select(t => t.Find("amount").GetComponent<UILabel>().text).Where(a => a != "").Sum(a => int.Parse(a.Substring(1)));
                Assert.Equal(items + shown, Items());
                // The level-up panel is confirmed first, when it appeared, so that RaidsResultBack
                // reaches the result panel.
                if (levelUp) Play.Type("call \"UI Root/UI028_LevelUpPanel\" ConformClick", "frames 2");
                Play.Type("call " + Camp + " RaidsResultBack", "frames 2");
            }

            // Leaving after a sweep puts the fight on its cooldown again: the tile is then walked onto.
            Play.Type("call " + Camp + " RaidBack", "frames 2");
            // Backing out of the raid panel writes 911 into the win list again.
            Assert.Equal(new uint[] { 911 }, GameMain.saveData.GeneralLevelWinID);
            // The new cooldown is about 30 minutes ahead; the 29-to-30 minute range allows for
            // time spent since it was set.
            Assert.InRange(new DateTime(GameMain.saveData.GeneralLevelColdDownTime[0]) - DateTime.Now, TimeSpan.FromMinutes(29), TimeSpan.FromMinutes(30));
            // With the cooldown running, the tap moves the slime onto 911 and no raid panel opens.
            Walk(911);
            Assert.Equal("911", SlimeTile());
            Assert.False(Play.Active("UI Root/UI014_LocalCamp/RaidsPanel"));
        }

        [Theory]
        [InlineData(false, 10)]
        [InlineData(true, 20)]
        public void LevelUpPanelPaysCoinsGoldAndAFullSlimeAndTheAdDoublesTheGold(bool ad, int goldPaid)
        {
            // Used twice in the claim sequence: once after MissionClick and once after
            // MissionConfirmClick.
            const string Yes1 = "call \"UI Root/UI000_Common/MissionDialog/OneCheck/Yes\" OnClick";
            const string Board = "\"UI Root/UI015_MissionList/Missions/Scroll View/Grid/MissionBoard(Clone)\"";
            FirstCamp();
            // Claiming the welcome mission of tile 931 (60 exp) takes the slime to level 2.
            Play.Type("tap MapOriginPos/931", "frames 2", "call \"UI Root/UI000_Common/MissionDialog/TwoCheck/Yes\" OnClick", "frames 10",
                "call \"UI Root/UI014_LocalCamp\" OpenMission", "frames 2", "call \"UI Root/UI015_MissionList\" MissionClick " + Board, "frames 2",
                Yes1, "frames 10", "call \"UI Root/UI015_MissionList\" MissionConfirmClick " + Board, "frames 2", Yes1, "frames 10");
            // After the claim the level-up panel offers 1000 coins and 10 gold.
            Assert.True(Play.Active("UI Root/UI028_LevelUpPanel"));
            Assert.Equal("1000", Play.Label("UI Root/UI028_LevelUpPanel/ClearVew/front/Board/CoinLabel"));
            Assert.Equal("10", Play.Label("UI Root/UI028_LevelUpPanel/ClearVew/front/Board/GoldLabel"));
            // Hp and energy are lowered below full so that the refill on ConformClick can be seen
            // (Hp back to 10).
            GameMain.saveData.Hp = 3;
            GameMain.saveData.Energy = 4;
            // Saved after lowering, so the later checks measure only what ConformClick pays.
            int coin = GameMain.saveData.Coin, gold = GameMain.saveData.Gold;

            if (ad)
            {
                // The first ad doubles the shown gold from 10 to 20.
                Play.Type("call \"UI Root/UI028_LevelUpPanel\" ViewAds", "frames 2");
                Assert.Equal("20", Play.Label("UI Root/UI028_LevelUpPanel/ClearVew/front/Board/GoldLabel"));
                // A second ad call is made, yet the case still expects 20 gold paid, so the
                // doubling applies only once.
                Play.Type("call \"UI Root/UI028_LevelUpPanel\" ViewAds", "frames 2");
            }
            // Pays out: coins +1000, gold +10 (or +20 after the ad), Hp to 10 and energy to
            // EnergyLimitValue.
            Play.Type("call \"UI Root/UI028_LevelUpPanel\" ConformClick", "frames 2");
            Assert.False(Play.Active("UI Root/UI028_LevelUpPanel"));
            Assert.Equal(coin + 1000, GameMain.saveData.Coin);
            Assert.Equal(gold + goldPaid, GameMain.saveData.Gold);
            Assert.Equal(10, GameMain.saveData.Hp);
            Assert.Equal(GameMain.saveData.EnergyLimitValue, GameMain.saveData.Energy);
        }

        /// <summary>The store tile 914 is next to the pond 913 (one step from the start).</summary>
        static void OpenMapStore()
        {
            // Steps to the pond at 913 so the store tile 914 is next to the slime when tapped.
            Walk(913);
            Play.Type("tap MapOriginPos/914", "frames 2");
        }

        [Fact]
        public void MapStoreBuySpendsThePriceAndMarksTheSlotSold()
        {
            FirstCamp();
            OpenMapStore();
            // The component holds the slot's offer data (_sData), which the assertions use to find
            // price currency, count and index.
            var slot = Play.Find("UI Root/UI000_Common/MapStore/Store/Scroll View/Grid/StoreBoard(Clone)").GetComponent<global::StoreSlot>();
            // An item with a nonzero BuyPrice, or a skill with a nonzero BuyCoinPrice, is paid in
            // coins; otherwise the slot is paid in gold.
            bool coins = slot._sData.Item == null ? slot._sData.NatureSkill.BuyCoinPrice != 0 : slot._sData.Item.BuyPrice != 0;
            // The label shows the price in whichever currency applies, so one number serves both
            // branches.
            int price = int.Parse(Play.Label("UI Root/UI000_Common/MapStore/Store/Scroll View/Grid/StoreBoard(Clone)/PriceLabel"));
            int coin = GameMain.saveData.Coin, gold = GameMain.saveData.Gold, items = Play.Units(), skills = GameMain.Inst.NaturePack.Count;

            Play.Type("call " + Common + " MapStoreBuyClick " + StoreSlot, "frames 2");

            Assert.Equal(coins ? coin - price : coin, GameMain.saveData.Coin);
            Assert.Equal(coins ? gold : gold - price, GameMain.saveData.Gold);
            // A purchase may land in the item units or the nature skill pack, so both counts are
            // summed. The total must grow by the slot's Count.
            Assert.Equal(items + skills + slot._sData.Count, Play.Units() + GameMain.Inst.NaturePack.Count);
            // StoreBuyRecord is indexed by the slot's Index and holds the sold flag.
            Assert.True(GameMain.saveData.StoreBuyRecord[slot._sData.Index]);
            Assert.Equal("Sold out", Play.Label("UI Root/UI000_Common/MapStore/Store/Scroll View/Grid/StoreBoard(Clone)/Bye/Lable"));
            // The money tip shows the spent amount with a minus sign, e.g. "-500" for a price of
            // 500.
            Assert.Equal("-" + price, Play.Label("UI Root/UI000_Common/MapStore/MoneyTip/MoneyLabel"));
            Assert.Equal(GameMain.saveData.Coin.ToString(), Play.Label("UI Root/UI000_Common/MapStore/UpPanel/CoinLabel"));

            // A sold slot only answers that it is sold out.
            Play.Type("call " + Common + " MapStoreBuyClick " + StoreSlot, "frames 2");
            Assert.Equal("This item is sold out.", Play.ShownDialog());
            // The refused second click leaves coins where the first purchase left them.
            Assert.Equal(coins ? coin - price : coin, GameMain.saveData.Coin);
        }

        [Fact]
        public void MapStoreRefusesABuyWithTooFewCoins()
        {
            FirstCamp();
            // 100 coins and no gold are set so the first slot cannot be paid for in either
            // currency.
            GameMain.saveData.Coin = 100;
            GameMain.saveData.Gold = 0;
            OpenMapStore();
            var slot = Play.Find("UI Root/UI000_Common/MapStore/Store/Scroll View/Grid/StoreBoard(Clone)").GetComponent<global::StoreSlot>();
            int items = GameMain.Inst.ItemPack.Count;

            Play.Type("call " + Common + " MapStoreBuyClick " + StoreSlot, "frames 2");

            // Here a slot without an Item counts as coin-priced, and an Item with a nonzero
            // BuyPrice does too; only then does the coin message apply.
            bool coins = slot._sData.Item == null || slot._sData.Item.BuyPrice != 0;
            Assert.Equal(coins ? "Not enough coins." : "Not enough gold.", Play.ShownDialog());
            Assert.Equal(100, GameMain.saveData.Coin);
            Assert.Equal(0, GameMain.saveData.Gold);
            // Only ItemPack is compared; the refusal must add nothing to it.
            Assert.Equal(items, GameMain.Inst.ItemPack.Count);
            Assert.False(GameMain.saveData.StoreBuyRecord[slot._sData.Index]);
            // The button keeps its "Buy" text because the slot was not marked sold.
            Assert.Equal("Buy", Play.Label("UI Root/UI000_Common/MapStore/Store/Scroll View/Grid/StoreBoard(Clone)/Bye/Lable"));
        }

        static int Offers()
        {
            // Counts the set flags among the first 15 commodity entries; a restock is expected to
            // leave exactly 6.
            return GameMain.saveData.StoreCommodityRecord.Take(15).Count(on => on);
        }

        [Fact]
        public void MapStoreRestocksByAnAdAndWhenItsScheduleHourHasPassed()
        {
            FirstCamp();
            OpenMapStore();
            Play.Type("call " + Common + " MapStoreBuyClick " + StoreSlot, "frames 2");
            // IndexOf finds the slot just bought; StoreBuyRecord is a list of flags.
            int sold = GameMain.saveData.StoreBuyRecord.IndexOf(true);

            // Within the current period nothing is restocked.
            Play.Type("frames 30");
            // Thirty frames inside the same period leave the bought flag set.
            Assert.True(GameMain.saveData.StoreBuyRecord[sold]);

            // The ad (answered next frame) re-rolls the open store: 6 fresh offers, none sold.
            Play.Type("call " + Common + " ViewADs", "frames 2");
            // After the ad every buy flag is cleared.
            Assert.DoesNotContain(true, GameMain.saveData.StoreBuyRecord);
            Assert.Equal(6, Offers());
            // The grid's child count matches the 6 flagged offers, one board each.
            Assert.Equal(6, Play.Find("UI Root/UI000_Common/MapStore/Store/Scroll View/Grid").transform.childCount);
            // The loading animation shown while the ad is answered must be gone.
            Assert.False(Play.Active("UI Root/UI000_Common/loadingAnm"));

            // A stamp from the day before means a schedule hour has passed: the open store restocks
            // and the stamp moves to the current period's refresh hour.
            Play.Type("call " + Common + " MapStoreBuyClick " + StoreSlot, "frames 2");
            // Buys again so there is a sold slot for the scheduled restock to clear. The period
            // value is the stamp the restock is expected to store.
            DateTime period = GameMain.Inst.FindCurrentPreRefreshStoreDateTime(DateTime.Now);
            // Moves the stamp one day back, e.g. a period of today 12:00 gives a stamp of
            // yesterday 12:00, so a refresh hour has passed since it.
            GameMain.saveData.StoreLastRefreshTime = period.AddDays(-1).Ticks;
            Play.Type("frames 2");
            Assert.DoesNotContain(true, GameMain.saveData.StoreBuyRecord);
            Assert.Equal(6, Offers());
            // The stamp is set to the current period, not to the moment of the restock.
            Assert.Equal(period.Ticks, GameMain.saveData.StoreLastRefreshTime);

            // The label counts down to the next refresh hour.
            string left = Play.Label("UI Root/UI000_Common/MapStore/RefreshTime").Substring("Next restock: ".Length).Trim();
            // The label text after the "Next restock: " prefix is parsed as a TimeSpan and
            // compared with the time left until the next refresh.
            TimeSpan expected = GameMain.Inst.FindNextRefreshStoreDateTime(DateTime.Now) - DateTime.Now;
            // Up to two seconds of difference is allowed for frames passed between drawing the
            // label and this check.
            Assert.InRange((TimeSpan.Parse(left) - expected).Duration().TotalSeconds, 0, 2);
        }

        [Fact]
        public void TeleportMarkIsStoredOnceAndRefusedWhileMovingOrAtTheLimit()
        {
            FirstCamp();
            // The mark dialog opens with the default description "My mark".
            Play.Type("call \"UI Root/UI014_LocalCamp\" OpenSetTeleportMark", "frames 2");
            Assert.Equal("My mark", Play.Find("UI Root/UI021_TeleportMark/Content").GetComponent<UIInput>().value);
            // OKClick appends one entry to each of three parallel lists: tile, stage and
            // description. The lists stay index-aligned.
            Play.Type("call \"UI Root/UI021_TeleportMark\" OKClick", "frames 10");
            Assert.False(Play.Active("UI Root/UI021_TeleportMark"));
            Assert.Equal(new uint[] { 922 }, GameMain.saveData.MapMarkTileID);
            Assert.Equal(new ushort[] { 60001 }, GameMain.saveData.MapMarkSrageID);
            Assert.Equal(new[] { "My mark" }, GameMain.saveData.MapMarkDescript);

            // The same tile again.
            Play.Type("call \"UI Root/UI014_LocalCamp\" OpenSetTeleportMark", "frames 2");
            // The refusal quotes the description already stored for the tile.
            Assert.Equal("This tile already has a mark:\nMy mark", Play.ShownDialog());
            Play.Type("call \"UI Root/UI000_Common/ConfirmDialog/Yes\" OnClick", "frames 10");

            // While the slime moves.
            Play.Type("tap MapOriginPos/921", "frames 1", "call \"UI Root/UI014_LocalCamp\" OpenSetTeleportMark", "frames 40");
            // The mark is requested one frame after tapping 921, while the slime is still moving;
            // 40 frames let the move finish. The list still holds one mark.
            Assert.Equal("Marks cannot be set while moving.", Play.ShownDialog());
            Assert.Single(GameMain.saveData.MapMarkTileID);

            // At the limit of 10 marks (9 more stored elsewhere).
            Play.Type("call \"UI Root/UI000_Common/ConfirmDialog/Yes\" OnClick", "frames 40");
            // The new tile may open a lesson, which would block the next call.
            CloseLesson();
            // Nine entries are appended to all three lists in step so they keep equal length; with
            // the real mark that makes 10.
            for (uint tile = 2000; tile < 2009; tile++)
            {
                GameMain.saveData.MapMarkTileID.Add(tile);
                GameMain.saveData.MapMarkSrageID.Add(60002);
                GameMain.saveData.MapMarkDescript.Add("far");
            }
            Play.Type("call \"UI Root/UI014_LocalCamp\" OpenSetTeleportMark", "frames 2");
            // The limit message appears and the mark dialog stays closed; the count stays at 10.
            Assert.Equal("Teleport marks in use: 10 / 10. Free a mark or raise the limit.", Play.ShownDialog());
            Assert.False(Play.Active("UI Root/UI021_TeleportMark"));
            Assert.Equal(10, GameMain.saveData.MapMarkTileID.Count);
        }

        /// <summary>Leaves the camp for the hub and opens the town (map 60052, the slime on tile 5222).</summary>
        static void Town()
        {
            // Leaving a camp needs the first fight won, which ends tutorial 1 (UI003_Battle.OpenWinPanel).
            GameMain.saveData.NewTeachIsOvered_1 = true;
            // Back leaves the camp for the main hub; OpenTown then gets 200 frames to load the
            // town.
            Play.Type("call \"UI Root/UI014_LocalCamp\" Back", "frames 40", "call \"UI Root/UI002_Main\" OpenTown", "frames 200");
            CloseLesson();
        }

        [Fact]
        public void TeleportListTravelsToAMarkForTwoGoldAndRemovesMarks()
        {
            const string List = "\"UI Root/UI022_TeleportList\"";
            const string Slots = "UI Root/UI022_TeleportList/BoardLists/Scroll View/Grid/";
            FirstCamp();
            // Stores a mark on 922, then one on 921 after the walk, both in stage 60001.
            Play.Type("call \"UI Root/UI014_LocalCamp\" OpenSetTeleportMark", "call \"UI Root/UI021_TeleportMark\" OKClick", "frames 10");
            Walk(921);
            Play.Type("call \"UI Root/UI014_LocalCamp\" OpenSetTeleportMark", "call \"UI Root/UI021_TeleportMark\" OKClick", "frames 10");
            Town();
            // After stepping to 5221, a tap on 5211 opens the teleport list, whose rows are named
            // "0" and "1".
            Walk(5221);
            Play.Type("tap MapOriginPos/5211", "frames 2");
            Assert.Equal("2 / 10", Play.Label("UI Root/UI022_TeleportList/TeleprtLimitLabel"));
            Assert.Equal("Sprout Meadow", Play.Label(Slots + "1/TitleLabel"));

            // Removing row 1 drops 921 and keeps 922, so rows follow the order the marks were
            // stored in.
            Play.Type("call " + List + " RemoveTeleportMark \"" + Slots + "1\"", "frames 1");
            Assert.Equal(new uint[] { 922 }, GameMain.saveData.MapMarkTileID);
            Assert.Equal("1 / 10", Play.Label("UI Root/UI022_TeleportList/TeleprtLimitLabel"));
            Assert.Null(Play.Find(Slots + "1"));

            // Travel costs 2 gold and is refused below that.
            GameMain.saveData.Gold = 1;
            // With 1 gold the trip is refused and the area stays the town, 60052.
            Play.Type("call " + List + " GotoMapMark \"" + Slots + "0\"", "frames 2");
            Assert.Equal("Teleporting costs 2 gold.", Play.ShownDialog());
            Assert.Equal(60052, GameMain.Inst.LocalAreaID);
            Play.Type("call \"UI Root/UI000_Common/ConfirmDialog/Yes\" OnClick", "frames 10");

            // With 30 gold the trip costs 2, leaving 28. Two hundred frames let the camp load.
            GameMain.saveData.Gold = 30;
            Play.Type("call " + List + " GotoMapMark \"" + Slots + "0\"", "frames 200");
            Assert.Equal(28, GameMain.saveData.Gold);
            // The area, the saved stage and the slime's tile all become the mark's 60001 and 922.
            Assert.Equal(60001, GameMain.Inst.LocalAreaID);
            Assert.Equal(60001, (int)GameMain.saveData.CurrentStageID);
            Assert.Equal("922", SlimeTile());
            Assert.Equal("Sprout Meadow", Play.Label("UI Root/UI014_LocalCamp/UpPanel/TitleLabel"));
            Assert.Equal("28", Play.Label("UI Root/UI014_LocalCamp/UpPanel/GoldLabel"));
        }

        /// <summary>Sets the secret store's opening hours (a window runs from H:00 to H+1:59) so that now is inside one, or not; the town shows its NPC only when open.</summary>
        static void SecretStoreHours(bool open)
        {
            // Adding 12 hours picks an hour outside the window, e.g. 14 gives 2, a window of 2:00
            // to 3:59. Otherwise the window starts at the current hour and covers now.
            int hour = DateTime.Now.Hour;
            GameMain.Inst.SecretStoreRefreshTimeHour = new System.Collections.Generic.List<int> { open ? hour : (hour + 12) % 24 };
        }

        [Fact]
        public void SecretStoreOpensInItsHoursWithSixOffersAndTradesOneAskingForTwoUnits()
        {
            const string Slot = "UI Root/UI026_SecretStoreList/Missions/Scroll View/Grid/Board(Clone)";
            FirstCamp();
            SecretStoreHours(true);
            Town();
            Walk(5223);
            // Nineteen gold is one short of the 20 the Corn Mage offer asks for.
            GameMain.saveData.Gold = 19;
            Play.Type("tap MapOriginPos/5214", "frames 2");
            Assert.True(Play.Active("UI Root/UI026_SecretStoreList"));
            // Six distinct offer ids are drawn, and the grid holds one row for each.
            Assert.Equal(6, GameMain.saveData.SecretStoreCommodityRecord.Distinct().Count());
            Assert.Equal(6, Play.Find("UI Root/UI026_SecretStoreList/Missions/Scroll View/Grid").transform.childCount);
            Assert.True(new DateTime(GameMain.saveData.SecretStoreEndTime) > DateTime.Now);
            // Tapping 5214 opens the store instead of moving the slime, which stays on 5223.
            Assert.Equal("5223", SlimeTile());

            // The N-th row shows the N-th drawn offer: 20 gold for Corn Mage is refused with 19, nothing taken;
            // 10 gold for 2 Pearls of Life is traded from the stack of 10.
            string offer3 = Slot + "#" + (GameMain.saveData.SecretStoreCommodityRecord.IndexOf(3) + 1), offer4 = Slot + "#" + (GameMain.saveData.SecretStoreCommodityRecord.IndexOf(4) + 1);
            // Rows are addressed by a 1-based "#" suffix, so IndexOf(3)+1 finds offer 3's row;
            // offer 3 drawn third gives "#3".
            Play.Type("call \"UI Root/UI026_SecretStoreList\" TradeConfirm \"" + offer3 + "\"", "frames 1");
            Assert.Equal("You do not meet the trade conditions.", Play.ShownDialog());
            // The refused trade leaves gold at 19.
            Assert.Equal(19, GameMain.saveData.Gold);
            Play.Type("call \"UI Root/UI000_Common/ConfirmDialog/Yes\" OnClick", "frames 10", "call \"UI Root/UI026_SecretStoreList\" TradeConfirm \"" + offer4 + "\"", "frames 1");
            Assert.Equal("Sold out", Play.Label(offer4 + "/Confirm/Lable"));
            // Nineteen plus the 10 gold received makes 29. Pearls of Life (id 50012) drop from 10
            // to 8.
            Assert.Equal(29, GameMain.saveData.Gold);
            Assert.Equal(8, GameMain.Inst.ItemPack.Values.Where(i => i.ID == 50012).Sum(i => i.Amount));

            // Reopened within its window the store keeps its draw; once the window's end passes it closes.
            var draw = GameMain.saveData.SecretStoreCommodityRecord.ToList();
            // Backing out and tapping again reopens the store; the drawn list must equal the saved
            // copy.
            Play.Type("call \"UI Root/UI026_SecretStoreList\" Back", "tap MapOriginPos/5214", "frames 2");
            Assert.True(Play.Active("UI Root/UI026_SecretStoreList"));
            Assert.Equal(draw, GameMain.saveData.SecretStoreCommodityRecord);
            // An end time one tick in the past closes the panel on the next frames, resets the end
            // time to 0 and hides the decoration on 5214.
            GameMain.saveData.SecretStoreEndTime = DateTime.Now.Ticks - 1;
            Play.Type("frames 2");
            Assert.False(Play.Active("UI Root/UI026_SecretStoreList"));
            Assert.Equal(0, GameMain.saveData.SecretStoreEndTime);
            Assert.False(Play.Find("MapOriginPos/5214").GetComponent<HexCellLocal>().GetDecorate().activeSelf);
        }

        [Fact]
        public void SecretStoreTileIsWalkedOntoOutsideItsHours()
        {
            FirstCamp();
            SecretStoreHours(false);
            Town();
            Walk(5223);
            // Outside the hours the slime stands on 5214, no store opens and no offers are drawn.
            Walk(5214);
            Assert.False(Play.Active("UI Root/UI026_SecretStoreList"));
            Assert.Equal("5214", SlimeTile());
            Assert.Empty(GameMain.saveData.SecretStoreCommodityRecord);
        }

        [Fact]
        public void TalentTeacherOpensTheTalentPage()
        {
            FirstCamp();
            Town();
            // Forty frames let the talent page open; the test also checks that the illustrated
            // page stays closed.
            Play.Type("tap MapOriginPos/5213", "frames 40");
            Assert.True(Play.Active("UI Root/UI017_Talent"));
            Assert.False(Play.Active("UI Root/UI043_Illustrated"));
        }

        [Fact]
        public void UrgentMissionStartsItsTimedBattleForItsEnergy()
        {
            const string Slot = "\"UI Root/UI027_UrgentMissionList/Missions/Scroll View/Grid/Board(Clone)\"";
            FirstCamp();
            Town();
            Walk(5223, 5224, 5215);
            // Tapping 5216 opens the urgent list and records mission 1 in UrgentOpenSort.
            Play.Type("tap MapOriginPos/5216", "frames 2");
            Assert.Equal("Corn Field Raid  Lv.5", Play.Label("UI Root/UI027_UrgentMissionList/Missions/Scroll View/Grid/Board(Clone)/TitleLabel"));
            // A freshly opened mission shows 59 whole minutes left.
            Assert.Equal("Minutes left: 59", Play.Label("UI Root/UI027_UrgentMissionList/Missions/Scroll View/Grid/Board(Clone)/LastTimeLabel"));
            Assert.Equal(new ushort[] { 1 }, GameMain.saveData.UrgentOpenSort);

            // Refused without the energy it costs.
            GameMain.saveData.Energy = 0;
            // With zero energy the battle is refused and the list stays open.
            Play.Type("call \"UI Root/UI027_UrgentMissionList\" BattleClick " + Slot, "frames 2");
            Assert.Equal("Not enough energy.", Play.ShownDialog());
            Assert.True(Play.Active("UI Root/UI027_UrgentMissionList"));
            Play.Type("call \"UI Root/UI000_Common/ConfirmDialog/Yes\" OnClick", "frames 10");

            GameMain.saveData.Energy = 20;
            // Starting costs 1 energy (20 to 19). Three hundred frames let the battle scene load
            // with campaign 88003.
            Play.Type("call \"UI Root/UI027_UrgentMissionList\" BattleClick " + Slot, "frames 300");
            Assert.Equal(19, GameMain.saveData.Energy);
            Assert.Equal(EnumState.enumBattleType.UrgentMission, GameMain.Inst.BattleType);
            Assert.Equal(88003u, GameMain.Inst.BattleCampID);
            Assert.True(Play.Active("UI Root/UI003_Battle"));
            // The first enemy slot shows the urgent fight's monster icon.
            Assert.Equal("icon_10046", Play.Sprite("UI Root/UI003_Battle/MainPanel/Enemys/0/icon"));
        }

        [Theory]
        [InlineData(30, true, 1)]     // inside the first 60-minute opening
        [InlineData(90, false, 1)]    // cooling down for the next 60 minutes
        [InlineData(150, true, 2)]    // the second round is open and playable again
        public void UrgentMissionOpensAndCoolsDownInRounds(int minutesAgo, bool listed, int round)
        {
            FirstCamp();
            Town();
            Walk(5223, 5224, 5215);
            // One entry is appended to each of the four parallel urgent lists so their indices
            // stay aligned, with a start time minutesAgo in the past.
            GameMain.saveData.UrgentOpenSort.Add(1);
            GameMain.saveData.UrgentMissionPlayRound.Add(1);
            GameMain.saveData.UrgentMissionCanPlay.Add(false);
            GameMain.saveData.UrgentStartTime.Add(DateTime.Now.AddMinutes(-minutesAgo).Ticks);
            Play.Type("tap MapOriginPos/5216", "frames 2");
            // At 30 minutes the mission is listed in round 1, at 90 it is hidden while cooling
            // down, and at 150 it is listed again.
            Assert.Equal(listed ? 1 : 0, Play.Find("UI Root/UI027_UrgentMissionList/Missions/Scroll View/Grid").transform.childCount);
            // Only the 150-minute case moves to round 2 and sets the mission playable; the others
            // keep round 1 and false.
            Assert.Equal(round, GameMain.saveData.UrgentMissionPlayRound[0]);
            Assert.Equal(round == 2, GameMain.saveData.UrgentMissionCanPlay[0]);
        }

        [Fact]
        public void RewardBirdAppearsAfterAHundredMovesAndItsAdGrantsTheShownBonus()
        {
            FirstCamp();
            // 49 round trips make 98 moves, and the extra step makes 99, one short of the bird.
            for (int i = 0; i < 49; i++) Walk(921, 922);
            Walk(921);
            Assert.Null(Play.Find("Reward_Cube(Clone)"));
            Assert.Equal(99, GameMain.saveData.AdMoveCount);
            // The hundredth move spawns the bird and resets the counter to 0.
            Walk(922);
            Assert.NotNull(Play.Find("Reward_Cube(Clone)"));
            Assert.Equal(0, GameMain.saveData.AdMoveCount);

            // Tapping the bird removes it and opens the reward panel, whose picture names the
            // bonus.
            Play.Type("tap Reward_Cube(Clone)/RewardPlane", "frames 2");
            Assert.Null(Play.Find("Reward_Cube(Clone)"));
            string bonus = Play.Sprite("UI Root/UI000_Common/RewardFlyPanel/ItemInst/Pic");
            // Hp is set to 5 so a BONUS_0 refill to 10 can be seen.
            GameMain.saveData.Hp = 5;
            int coin = GameMain.saveData.Coin, gold = GameMain.saveData.Gold;

            Play.Type("call \"UI Root/UI000_Common/RewardFlyPanel/Yes\" OnClick", "frames 10");
            Assert.False(Play.Active("UI Root/UI000_Common/RewardFlyPanel"));
            // Each bonus has one effect: BONUS_0 fills Hp to 10, BONUS_1 sets UseAdBuff, BONUS_2
            // adds 30000 coins and BONUS_3 adds 15 gold. The other values stay as saved.
            Assert.Equal(bonus == "BONUS_0" ? 10 : 5, GameMain.saveData.Hp);
            Assert.Equal(bonus == "BONUS_1", GameMain.saveData.UseAdBuff);
            Assert.Equal(bonus == "BONUS_2" ? coin + 30000 : coin, GameMain.saveData.Coin);
            Assert.Equal(bonus == "BONUS_3" ? gold + 15 : gold, GameMain.saveData.Gold);
            // The camp's coin label must show the updated coin total after the reward.
            Assert.Equal(GameMain.saveData.Coin.ToString(), Play.Label("UI Root/UI014_LocalCamp/UpPanel/CoinLabel"));
        }
    }
}
