/*
 * Exercises the slime farm screen (UI012_EatMain) and its material, catch-monster and talent
 * sub-screens by typing commands through Play. Every test goes through OpenFarm: it makes a
 * FirstCamp profile, marks the first battle and the farm lessons done in memory, runs an optional
 * setup on the save, closes the lesson and opens the farm. Pick finds a slot in a common pick
 * panel, by item id or by slot name, and taps it the way the panel's drag area does. The starting
 * numbers the assertions build on (5000 coins, 45 bag units, 4 owned monsters, 5 talent points)
 * are those of the new profile.
 */
using System;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The slime farm (UI012_EatMain) with its material, catch and talent screens.</summary>
    public class SlimeFarmTests
    {
        const string Farm = "\"UI Root/UI012_EatMain\"";
        const string Talent = "\"UI Root/UI017_Talent\"";

        [Fact]
        public void TappingTheSlimePaysCoinsCracksTheRockAndThe500thTapEarnsTheX5Ad()
        {
            OpenFarm();
            // Kept so the tap's effect on the rock timer can be measured.
            long finish = GameMain.saveData.SlimeTreasureFinishTime;
            Play.Type("call " + Farm + " SlimeAttackClick", "frames 31");
            Assert.Equal(5001, GameMain.saveData.Coin);
            Assert.Equal("5001", Play.Label("UI Root/UI012_EatMain/UpPanel/CoinLabel"));
            // One tap takes 10,000,000 ticks (one second) off the rock's finish time and pays 1
            // coin: 5000 → 5001.
            Assert.Equal(finish - 10000000, GameMain.saveData.SlimeTreasureFinishTime);

            // Starts at 1 because one tap was already made, so the total reaches exactly 500.
            for (int i = 1; i < 500; i++) Play.Type("call " + Farm + " SlimeAttackClick");
            Play.Type("frames 33");
            // 5000 + 500 × 1 = 5500. At that point the rock shows its last sprite with a zero
            // timer, and the x5 object is shown with a timer still running.
            Assert.Equal(5500, GameMain.saveData.Coin);
            Assert.Equal("rock_04", Play.Sprite("UI Root/UI012_EatMain/rackObj/rockBg"));
            Assert.Equal("00:00:00", Play.Label("UI Root/UI012_EatMain/rackObj/rockTime"));
            Assert.True(Play.Find("UI Root/UI012_EatMain/Con5Obj").activeSelf);
            Assert.StartsWith("00:2", Play.Label("UI Root/UI012_EatMain/Con5Obj/rockTime"));

            Play.Type("call " + Farm + " SlimeAttackClick", "frames 31");
            // With x5 active, one tap pays 5: 5500 → 5505.
            Assert.Equal(5505, GameMain.saveData.Coin);
        }

        [Fact]
        public void RockTreasureOpensOnlyOnceItsTimerIsDoneAndGivesEightItems()
        {
            OpenFarm();
            Play.Type("call " + Farm + " OpenTreasure", "frames 2");
            // The timer is not done, so no popup opens and the bag keeps its 45 units.
            Assert.False(Play.Find("UI Root/UI000_Common/GetSlimeAtkItem").activeSelf);
            Assert.Equal(45, Play.Units());

            // One tick in the past, so the treasure counts as finished.
            GameMain.saveData.SlimeTreasureFinishTime = DateTime.Now.Ticks - 1;
            Play.Type("frames 2", "call " + Farm + " OpenTreasure", "frames 30");
            int shown = 0;
            for (int i = 0; i < 8; i++)
            {
                string amount = Play.Label("UI Root/UI000_Common/GetSlimeAtkItem/Items/" + i + "/Amount");
                // Slots left unused have an empty amount label, so they are skipped instead of
                // being parsed.
                if (amount != "") shown += int.Parse(amount);
            }
            Assert.Equal(8, shown);
            // The eight items land in the bag: 45 + 8 = 53 units.
            Assert.Equal(53, Play.Units());

            Play.Type("tap \"UI Root/UI000_Common/GetSlimeAtkItem/Yes\"", "frames 2");
            PlayerSaveData s = GameMain.saveData;
            Assert.False(Play.Find("UI Root/UI000_Common/GetSlimeAtkItem").activeSelf);
            // Confirming starts a new treasure whose duration is the wait time for its rarity,
            // records three breaks, shows the matching rarity sprite and restarts the timer.
            Assert.Equal(GameMain.TreasureWaitTime[s.SlimeTreasureRare], s.SlimeTreasureFinishTime - s.SlimeTreasureStartTime);
            Assert.Equal(3, s.SlimeTreasureBrokeTime.Count);
            Assert.Equal("TreasR" + s.SlimeTreasureRare, Play.Sprite("UI Root/UI012_EatMain/rackObj/rockTreasure"));
            Assert.NotEqual("00:00:00", Play.Label("UI Root/UI012_EatMain/rackObj/rockTime"));
        }

        [Fact]
        public void FeedingMaterialsRaisesMeterAndExpAndLevelsTheSlimeUp()
        {
            OpenFarm();
            Play.Type("call " + Farm + " MaterialOpen", "frames 30");
            Pick("ItemPanel", 50028);
            Pick("ItemPanel", 50029);
            // The two materials together put 25 points on the meter preview.
            Assert.Equal("25", Play.Label("UI Root/UI013_EatMaterialEdit/SkillAmountLabel"));

            Play.Type("call \"UI Root/UI013_EatMaterialEdit\" EatClick", "frames 5");
            PlayerSaveData s = GameMain.saveData;
            Assert.Equal(2, s.Level);
            // The meal levels the slime to 2 with 10% toward the next level. The eaten ids are
            // kept in pick order.
            Assert.Equal(0.1f, s.LevelPercent, 3);
            Assert.Equal(25, s.EatMonElement);
            Assert.Equal(new uint[] { 50028, 50029 }, s.EattedItems);
            Assert.Equal(26, GameMain.Inst.ItemPack.Count);
            Assert.Equal("25 / 100", Play.Label("UI Root/UI012_EatMain/UnderPanel/MonElementLabel"));
            // The meter label reads out of 100, and the level-up panel opens.
            Assert.True(Play.Find("UI Root/UI028_LevelUpPanel").activeSelf);
        }

        [Fact]
        public void MeterStopsAt100RollsTheSlimeTypeAt50AndAFullMeterTakesNoFood()
        {
            OpenFarm(s => s.EatMonElement = 45);
            Play.Type("call " + Farm + " MaterialOpen", "frames 30");
            // Five materials from a meter of 45; their points can take it past 100.
            foreach (uint id in new uint[] { 50012, 50017, 50022, 50028, 50029 }) Pick("ItemPanel", id);
            Play.Type("call \"UI Root/UI013_EatMaterialEdit\" EatClick", "frames 5");
            Assert.Equal(100, GameMain.saveData.EatMonElement);
            // The meter is capped at 100, so only 100 − 45 = 55 is shown as added. The type is
            // rolled, which leaves it nonzero.
            Assert.Equal("+ 55", Play.Label("UI Root/UI012_EatMain/MonElementPlusValue"));
            Assert.NotEqual(0, GameMain.saveData.SlimeType);

            // Dismisses the level-up panel and reopens the material screen for one more meal.
            Play.Type("call \"UI Root/UI028_LevelUpPanel\" ConformClick", "frames 5", "call " + Farm + " MaterialOpen", "frames 30");
            Pick("ItemPanel", 50012);
            Play.Type("call \"UI Root/UI013_EatMaterialEdit\" EatClick", "frames 5");
            Assert.Equal("The meter is already full.", Play.ShownDialog());
            // The refused meal does not use up the picked item; the bag stays at its count after
            // the first meal.
            Assert.Equal(24, GameMain.Inst.ItemPack.Count);
        }

        [Fact]
        public void BreedingWithAFullMeterMakesANewMonsterShownInItsDetails()
        {
            OpenFarm(s => { s.EatMonElement = 100; s.SlimeType = 13; });
            Play.Type("call " + Farm + " ToGeneration", "frames 2");
            PlayerSaveData sd = GameMain.saveData;
            // Breeding costs 100 coins (5000 → 4900), empties the meter, clears the type and adds
            // monster 10042.
            Assert.Equal(4900, sd.Coin);
            Assert.Equal(0, sd.EatMonElement);
            Assert.Equal(0, sd.SlimeType);
            Assert.True(GameMain.Inst.PlayerPack.ContainsKey(10042));

            Play.Type("frames 300");
            Assert.False(Play.Find("UI Root/UI012_EatMain").activeSelf);
            // The details object's name ends in a space, and the path must keep it.
            Assert.True(Play.Find("UI Root/UI009_MemberDetials ").activeSelf);
            Assert.Equal("Fin Fish", Play.Label("UI Root/UI009_MemberDetials /UpPanel/TitleLabel"));
        }

        [Theory]
        [InlineData(70, 5000, "The meter needs 30 more points.")]
        [InlineData(100, 99, "Not enough coins.")]
        public void BreedingIsRefusedWithoutAFullMeterOrTheCoins(int meter, int coin, string message)
        {
            // The meter field is a byte, hence the cast from the int test data.
            OpenFarm(s => { s.EatMonElement = (byte)meter; s.Coin = coin; s.SlimeType = 13; });
            Play.Type("call " + Farm + " ToGeneration", "frames 2");
            // A meter of 70 is 30 short of 100; 99 coins are one short of the 100-coin cost.
            Assert.Equal(message, Play.ShownDialog());
            Assert.Equal(coin, GameMain.saveData.Coin);
            Assert.Equal(meter, GameMain.saveData.EatMonElement);
            // Nothing is spent or reset, and the roster keeps its 4 monsters.
            Assert.Equal(4, GameMain.Inst.PlayerPack.Count);
        }

        [Fact]
        public void DismantlingACaughtMonsterGivesExpAndMeter()
        {
            OpenFarm();
            Play.Type("call " + Farm + " MonsterOpen", "frames 30", "call \"UI Root/UI018_EatCatchMon\" OKPress");
            // OKPress with no monster chosen is refused.
            Assert.Equal("Choose a monster first.", Play.ShownDialog());

            // Caught-monster slots have no ItemSlot, so Pick matches them by slot name.
            Pick("MonsPanel", 10042);
            Play.Type("call \"UI Root/UI018_EatCatchMon\" OKPress", "frames 5");
            Assert.Equal(3, GameMain.Inst.CatchPack.Count);
            Assert.Equal(5, GameMain.saveData.EatMonElement);
            Assert.Equal(0.2f, GameMain.saveData.LevelPercent, 3);
            // Dismantling removes one caught monster (3 left) and gives 5 meter and 10 exp, which
            // is 20% of the level bar here.
            Assert.Equal("+ 10", Play.Label("UI Root/UI012_EatMain/ExpPlusValue"));
        }

        [Fact]
        public void TalentPointsRaiseTapCoinsAndResetCosts100Gold()
        {
            OpenFarm(s => s.Gold = 150);
            Play.Type("call " + Farm + " OpenTalent", "frames 30", "call " + Talent + " AddTalentPoint 7", "call " + Talent + " AddTalentPoint 7");
            Assert.Equal(2, GameMain.saveData.TalentLevel[7]);
            // Two points on talent 7 leave 3 of the 5 free points.
            Assert.Equal("3", Play.Label("UI Root/UI017_Talent/AbPointLabel"));
            Assert.Equal("Lv  2", Play.Label("UI Root/UI017_Talent/TalentObj/7/Lv"));

            Play.Type("call " + Talent + " Back", "frames 30", "call " + Farm + " SlimeAttackClick", "frames 31");
            // Talent 7 at level 2 raises a tap from 1 coin to 3: 5000 → 5003.
            Assert.Equal(5003, GameMain.saveData.Coin);

            Play.Type("call " + Farm + " OpenTalent", "frames 30", "call " + Talent + " TalentResetClick", "tap \"UI Root/UI000_Common/QuesConfirmDialog/Yes\"");
            // Reset takes 100 of the 150 gold, zeroes every talent and returns all 5 points.
            Assert.Equal(50, GameMain.saveData.Gold);
            Assert.All(GameMain.saveData.TalentLevel, l => Assert.Equal(0, l));
            Assert.Equal("5", Play.Label("UI Root/UI017_Talent/AbPointLabel"));
        }

        [Fact]
        public void TalentsStopAtLevel5AndAtTheFreePointsAndResetNeeds100Gold()
        {
            OpenFarm(s => s.Level = 5);
            Play.Type("call " + Farm + " OpenTalent", "frames 30");
            for (int i = 0; i < 6; i++) Play.Type("call " + Talent + " AddTalentPoint 0");
            // The sixth point is refused: a talent stops at 5.
            Assert.Equal(5, GameMain.saveData.TalentLevel[0]);
            Assert.Equal("This talent is already at max level.", Play.ShownDialog());

            Play.Type("call " + Talent + " AddTalentPoint 1", "call " + Talent + " AddTalentPoint 1");
            Assert.Equal(1, GameMain.saveData.TalentLevel[1]);
            // At slime level 5 there are six points in all: five on talent 0 plus one on talent 1
            // uses them up, so the next point is refused.
            Assert.Equal("No talent points left.", Play.ShownDialog());

            Play.Type("call " + Talent + " TalentResetClick");
            Assert.Equal("You need 100 gold to reset talents.", Play.ShownDialog());
            // The new profile has under 100 gold, so the reset is refused and the levels stay as
            // they were.
            Assert.Equal(5, GameMain.saveData.TalentLevel[0]);
        }

        /// <summary>A new profile past the first battle and the farm lessons (save set as after them); the camp's guide closed, then the farm opened.</summary>
        static void OpenFarm(Action<PlayerSaveData> setup = null)
        {
            Play.FirstCamp();
            PlayerSaveData s = GameMain.saveData;
            s.NewTeachIsOvered_1 = s.NewTeachIsOvered_7 = s.NewTeachIsOvered_7_1 = s.NewTeachIsOvered_7_2 = true;
            s.NewTeachIsOvered_7_3 = s.NewTeachIsOvered_7_4 = s.NewTeachIsOvered_7_5 = true;
            // Runs after the flags are set, so a setup can override them as well as other fields.
            if (setup != null) setup(s);
            // FirstCamp leaves the welcome lesson open; it is closed before the farm is opened
            // from the camp.
            Play.Type("call \"UI Root/UI030_NewLession\" EndLessionClick", "call \"UI Root/UI014_LocalCamp\" EatOpen", "frames 30");
        }

        /// <summary>Taps the shown slot of the first item (or caught monster) with that id, then the list's click, as its drag area does.</summary>
        static void Pick(string panel, uint id)
        {
            Transform grid = Play.Find("UI Root/UI000_Common/" + panel + "/Item/Scroll View/Grid").transform;
            for (int i = 0; i < grid.childCount; i++)
            {
                Transform slot = grid.GetChild(i);
                // Item slots are matched on their unit's ID, and empty item slots never match.
                // Slots without an ItemSlot (caught monsters) are matched on their object name.
                if (slot.TryGetComponent(out ItemSlot item) ? item.iUnit != null && item.iUnit.ID == id : slot.name == id.ToString())
                {
                    // Taps the slot first and then calls the panel's ItemClick, the same order the
                    // drag area uses, so the tapped slot is the one taken.
                    Play.Type("tap \"UI Root/UI000_Common/" + panel + "/Item/Scroll View/Grid/" + slot.name + "\"",
                        "call \"UI Root/UI000_Common/" + panel + "\" ItemClick");
                    return;
                }
            }
            // No match means the expected item or monster is not listed, which fails the test.
            throw new Exception("no slot for " + id);
        }
    }
}
