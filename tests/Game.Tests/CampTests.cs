/*
 * Plays the world map and the local camp end to end by typing commands through Play, then reads
 * labels, active flags and GameMain.saveData. Tests start either from Play.FirstCamp, through the
 * FirstCamp helper, or from Play.ToHub with a lambda that sets save fields such as NewestStageID.
 * BeatBossAndTakeTeleport chains the hub map, a stage camp, a forced boss win and the walk onto
 * the teleport tile. The three teleport tests call it with different stages and check where each
 * teleport leads.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>Enter or switch a stage incl. the Black Sea, clear a stage or a world, the ending; walk the camp map, treasure,
    /// NPC mission, mission reward.</summary>
    public class CampTests
    {
        /// <summary>
        /// Yes2 and No2 press the two-button mission dialog used for NPC offers. Yes1 presses the
        /// one-button dialog used after the board's MissionClick and MissionConfirmClick.
        /// </summary>
        const string Yes2 = "call \"UI Root/UI000_Common/MissionDialog/TwoCheck/Yes\" OnClick";
        const string No2 = "call \"UI Root/UI000_Common/MissionDialog/TwoCheck/No\" OnClick";
        const string Yes1 = "call \"UI Root/UI000_Common/MissionDialog/OneCheck/Yes\" OnClick";
        /// <summary>
        /// Path of the mission entry cloned into the list grid, passed as the argument of
        /// MissionClick and MissionConfirmClick. At those points the tests have only one mission
        /// listed.
        /// </summary>
        const string Board = "\"UI Root/UI015_MissionList/Missions/Scroll View/Grid/MissionBoard(Clone)\"";
        /// <summary>
        /// Begins with a space, so it can be appended after AreaClick's quoted world path; it adds
        /// the SetObj path twice as two more arguments.
        /// </summary>
        const string Set = " \"UI Root/UI002_Main/UpPanel/SetObj\" \"UI Root/UI002_Main/UpPanel/SetObj\"";

        /// <summary>
        /// A tile counts as a legal move when the MoveHexMask clone under it is active.
        /// </summary>
        static bool Lit(int tile) { return Play.Active("MapOriginPos/" + tile + "/MoveHexMask(Clone)"); }
        /// <summary>
        /// Tiles are named by their numeric IDs, so the slime's cell name is compared with strings
        /// such as "922".
        /// </summary>
        static string SlimeTile() { return LocalCampStage.Inst.SlimeUint.Cell.name; }

        /// <summary>A new profile in its first camp (stage 60001, the slime on tile 922), the welcome lesson closed.</summary>
        static void FirstCamp()
        {
            Play.FirstCamp();
            // Closes the welcome lesson that Play.FirstCamp leaves open before any map tap.
            Play.Type("call \"UI Root/UI030_NewLession\" EndLessionClick", "frames 2");
        }

        [Fact]
        public void SwitchingStageOnTheMapAsksThenOpensTheOtherCamp()
        {
            // Setting NewestStageID to 60002 is what lets the local map list stage 60002 and show
            // a clear icon on 60001.
            Play.ToHub(s => s.NewestStageID = 60002);
            Play.Type("call \"UI Root/UI002_Main\" AreaClick \"UI Root/UI002_Main/MainPanel/Worlds/0\"" + Set, "frames 30");
            Assert.Equal("Whisper Woods", Play.Label("UI Root/UI006_LocalMap/Stages/0/60002/NameLabel"));
            Assert.True(Play.Active("UI Root/UI006_LocalMap/Stages/0/60001/ClearIcon"));

            // Another stage than the current one asks first; No keeps the map.
            Play.Type("call \"UI Root/UI006_LocalMap\" LocalAreaClick \"UI Root/UI006_LocalMap/Stages/0/60002\"", "frames 2");
            Assert.Equal("Leave Sprout Meadow and travel to Whisper Woods?", Play.Label("UI Root/UI000_Common/QuesConfirmDialog/Text"));
            Play.Type("call \"UI Root/UI000_Common/QuesConfirmDialog/No\" OnClick", "frames 30");
            Assert.Equal(60001, (int)GameMain.saveData.CurrentStageID);
            Assert.True(Play.Active("UI Root/UI006_LocalMap"));

            // Yes commits the switch: CurrentStageID becomes 60002, the map and the loading screen
            // close, and the slime stands on 2022.
            Play.Type("call \"UI Root/UI006_LocalMap\" LocalAreaClick \"UI Root/UI006_LocalMap/Stages/0/60002\"",
                "call \"UI Root/UI000_Common/QuesConfirmDialog/Yes\" OnClick", "frames 90");
            Assert.Equal(60002, (int)GameMain.saveData.CurrentStageID);
            Assert.Equal("Whisper Woods", Play.Label("UI Root/UI014_LocalCamp/UpPanel/TitleLabel"));
            Assert.False(Play.Active("UI Root/UI006_LocalMap"));
            Assert.False(Play.Active("UI Root/UI000_Common/Loading"));
            Assert.Equal("2022", SlimeTile());
            Assert.NotNull(Play.Find("MapOriginPos/2013/monster_100(Clone)"));
        }

        [Fact]
        public void BlackSeaOpensStraightFromTheHubAndRefillsItsChestsEachDay()
        {
            // With both the newest and the completed stage set to the last stage, world 8 leads to
            // camp 60051 after the confirm dialog, with no local map in between.
            Play.ToHub(s => s.NewestStageID = s.CompleteNewestStageID = DataTableManager.GetLastStage().ID);
            // Kept in a variable because both re-entries type it again.
            string area8 = "call \"UI Root/UI002_Main\" AreaClick \"UI Root/UI002_Main/MainPanel/Worlds/8\"" + Set;
            Play.Type(area8, "call \"UI Root/UI000_Common/QuesConfirmDialog/Yes\" OnClick", "frames 90");
            Assert.Equal(60051, (int)GameMain.saveData.CurrentStageID);
            Assert.Equal("Black Sea", Play.Label("UI Root/UI014_LocalCamp/UpPanel/TitleLabel"));
            // The Black Sea does not count as stage progress.
            Assert.Equal(DataTableManager.GetLastStage().ID, GameMain.saveData.NewestStageID);

            int gold = GameMain.saveData.Gold;
            // The chest on 1120 adds 3 Gold. CloseGetPanel dismisses the reward panel before the
            // Gold check.
            Play.Type("tap MapOriginPos/1120", "frames 120", "call \"UI Root/UI000_Common\" CloseGetPanel", "frames 10");
            Assert.Equal(gold + 3, GameMain.saveData.Gold);

            // The same day the chest stays taken; on a new day it is back and the slime starts over.
            Play.Type("call \"UI Root/UI014_LocalCamp\" Back", "frames 30", area8, "frames 90");
            // Re-entering on the same day keeps the slime on the chest tile it walked to and
            // leaves the chest gone.
            Assert.Equal("1120", SlimeTile());
            Assert.Null(Play.Find("MapOriginPos/1120/Treasure(Clone)"));
            // Moving BlackSeaDayTicks back one day makes the next entry a new day, so 1120 leaves
            // the take record, the chest returns and the slime restarts on 1121.
            GameMain.saveData.BlackSeaDayTicks = DateTime.Now.AddDays(-1).Ticks;
            Play.Type("call \"UI Root/UI014_LocalCamp\" Back", "frames 30", area8, "frames 90");
            Assert.DoesNotContain(1120u, GameMain.saveData.TreasureTakeRecord);
            Assert.Equal("1121", SlimeTile());
            Assert.True(Play.Active("MapOriginPos/1120/Treasure(Clone)"));
        }

        [Fact]
        public void TappingALitTileWalksTheSlimeAndWaterCostsAHeart()
        {
            FirstCamp();
            // From 922 the lit ring is 912, 913, 921, 923 and 931. 911 and 924 are two steps away
            // and stay dark.
            Assert.Equal("922", SlimeTile());
            Assert.True(new[] { 912, 913, 921, 923, 931 }.All(Lit));
            Assert.False(Lit(911) || Lit(924));

            // A tile that is not lit is not a move.
            Play.Type("tap MapOriginPos/924", "frames 60");
            Assert.Equal("922", SlimeTile());

            Play.Type("tap MapOriginPos/921", "frames 60");
            Assert.Equal("921", SlimeTile());
            Assert.Equal(921u, GameMain.saveData.LocalCampTileID);
            // The slime's x must equal the tile's x to 3 decimal places, so the walk has finished
            // within 60 frames and not only the saved tile ID changed.
            Assert.Equal(Play.Find("MapOriginPos/921").transform.position.x, LocalCampStage.Inst.SlimeUint.transform.position.x, 3);
            Assert.True(new[] { 911, 912, 920, 922 }.All(Lit));
            Assert.False(Lit(913) || Lit(923));
            // A land step leaves Hp at 10; the step onto 913 further down is the one that takes it
            // to 9.
            Assert.Equal(10, GameMain.saveData.Hp);

            // Route to 913: tap the NPC on 912 and refuse with No2, walk back to 922, close the
            // lesson, then step onto 913.
            Play.Type("call \"UI Root/UI030_NewLession\" EndLessionClick", "tap MapOriginPos/912", "frames 2", No2, "frames 10",
                "tap MapOriginPos/922", "frames 60", "call \"UI Root/UI030_NewLession\" EndLessionClick", "tap MapOriginPos/913", "frames 60");
            Assert.Equal("913", SlimeTile());
            Assert.Equal(9, GameMain.saveData.Hp);
            Assert.Equal("9", Play.Label("UI Root/UI014_LocalCamp/UpPanel/HeartLabel"));

            // Before the stage's boss is beaten the teleport tile is plain ground.
            Assert.Null(Play.Find("MapOriginPos/904/Teleport(Clone)"));
            // The stage ID and the open camp are checked after this walk to show that 904 did not
            // switch stages.
            Play.Type("tap MapOriginPos/904", "frames 60");
            Assert.Equal("904", SlimeTile());
            Assert.Equal(60001, (int)GameMain.saveData.CurrentStageID);
            Assert.True(Play.Active("UI Root/UI014_LocalCamp"));
        }

        [Fact]
        public void OpeningATreasureGrantsItsRewardOnce()
        {
            FirstCamp();
            // The chest on 923 adds 500 to the starting 5000 coins, shows in the shared GetPanel
            // with the coin icon, and its tile goes into TreasureTakeRecord.
            Play.Type("tap MapOriginPos/923", "frames 120");
            Assert.Equal(5500, GameMain.saveData.Coin);
            Assert.Equal("500", Play.Label("UI Root/UI000_Common/GetPanel/CoinGet/Num"));
            Assert.Equal("icon_coin", Play.Sprite("UI Root/UI000_Common/GetPanel/CoinGet/Icon"));
            Assert.False(Play.Active("MapOriginPos/923/Treasure(Clone)"));
            Assert.Contains(923u, GameMain.saveData.TreasureTakeRecord);

            // Walking off and back onto 923, now in TreasureTakeRecord, pays nothing and opens no
            // GetPanel.
            Play.Type("call \"UI Root/UI000_Common\" CloseGetPanel", "frames 10", "tap MapOriginPos/922", "frames 60",
                "call \"UI Root/UI030_NewLession\" EndLessionClick", "tap MapOriginPos/923", "frames 120");
            Assert.Equal("923", SlimeTile());
            Assert.Equal(5500, GameMain.saveData.Coin);
            Assert.False(Play.Active("UI Root/UI000_Common/GetPanel"));
        }

        [Fact]
        public void AcceptingAnNpcMissionListsItInTheMissionBoard()
        {
            FirstCamp();
            Play.Type("tap MapOriginPos/912", "frames 2");
            Assert.Equal("Fish Trouble", Play.Label("UI Root/UI000_Common/MissionDialog/TitleLabel"));
            Assert.Equal("A Fin Fish keeps splashing my field. Can you stop it?", Play.Label("UI Root/UI000_Common/MissionDialog/DialogueLeft/Content"));
            // DialogueClick moves on to the slime's reply, and OpenMissionTargetTip shows the
            // target monster's icon.
            Play.Type("call \"UI Root/UI000_Common\" DialogueClick", "call \"UI Root/UI000_Common\" OpenMissionTargetTip");
            Assert.Equal("Leave it to us!", Play.Label("UI Root/UI000_Common/MissionDialog/DialogueRight/Content"));
            Assert.Equal("icon_10042", Play.Sprite("UI Root/UI000_Common/MissionDialog/MonsterTargetTip/Pic"));

            // Yes2 records mission 1 as taken with progress 0 and hides the NPC's monster on 912;
            // the slime does not move.
            Play.Type(Yes2, "frames 10");
            Assert.Equal(new ushort[] { 1 }, GameMain.saveData.MissionActionRecord);
            Assert.Equal(new ushort[] { 0 }, GameMain.saveData.MissionCourseRecord);
            Assert.False(Play.Active("MapOriginPos/912/monster_046(Clone)"));
            Assert.Equal("922", SlimeTile());

            Play.Type("call \"UI Root/UI014_LocalCamp\" OpenMission", "frames 2");
            Assert.Equal("Fish Trouble", Play.Label("UI Root/UI015_MissionList/Missions/Scroll View/Grid/MissionBoard(Clone)/MissionTitleLabel"));
            // With the target at 0 of 1, the entry's Confirm button and the camp's completion icon
            // both stay hidden.
            Assert.Equal("Fin Fish : 0 / 1", Play.Label("UI Root/UI015_MissionList/Missions/Scroll View/Grid/MissionBoard(Clone)/MissionTargetLabel"));
            Assert.False(Play.Active("UI Root/UI015_MissionList/Missions/Scroll View/Grid/MissionBoard(Clone)/Confirm"));
            Assert.False(Play.Active("UI Root/UI014_LocalCamp/MissionCompIcon"));
        }

        [Fact]
        public void ClaimingAFinishedMissionPaysItAndLevelsUp()
        {
            FirstCamp();
            // The mission from the NPC on 931 needs nothing more after acceptance, so the
            // completion icon lights at once.
            Play.Type("tap MapOriginPos/931", "frames 2", Yes2, "frames 10");
            Assert.True(Play.Active("UI Root/UI014_LocalCamp/MissionCompIcon"));

            // MissionClick replays the NPC's opening line, Yes1 closes it, and MissionConfirmClick
            // opens the reward dialog whose button reads Complete.
            Play.Type("call \"UI Root/UI014_LocalCamp\" OpenMission", "frames 2", "call \"UI Root/UI015_MissionList\" MissionClick " + Board, "frames 2");
            Assert.Equal("Welcome to Sprout Meadow, little slime! Will you hear me out?", Play.Label("UI Root/UI000_Common/MissionDialog/DialogueLeft/Content"));
            Play.Type(Yes1, "frames 10", "call \"UI Root/UI015_MissionList\" MissionConfirmClick " + Board, "frames 2");
            Assert.Equal("Good to meet you. Take this for the road.", Play.Label("UI Root/UI000_Common/MissionDialog/DialogueLeft/Content"));
            Assert.Equal("Complete", Play.Label("UI Root/UI000_Common/MissionDialog/OneCheck/Yes/Label"));

            // Claiming pays 300 coins (5000 to 5300), 60 exp that brings Level to 2 with the
            // level-up panel, Gold to 33 and one item (27 to 28). Mission 2 moves from the action
            // record to the complete record, and its board entry is removed.
            Play.Type(Yes1, "frames 10");
            Assert.Equal(5300, GameMain.saveData.Coin);
            Assert.Equal(33, GameMain.saveData.Gold);
            Assert.Equal(2, GameMain.saveData.Level);
            Assert.Equal(28, GameMain.Inst.ItemPack.Count);
            Assert.Empty(GameMain.saveData.MissionActionRecord);
            Assert.Equal(new ushort[] { 2 }, GameMain.saveData.MissionCompleteRecord);
            Assert.Equal("+ 300", Play.Label("UI Root/UI015_MissionList/CoinPlusLabel"));
            Assert.Equal("+ 60", Play.Label("UI Root/UI015_MissionList/ExpPlusLabel"));
            Assert.True(Play.Active("UI Root/UI028_LevelUpPanel"));
            Assert.Null(Play.Find("UI Root/UI015_MissionList/Missions/Scroll View/Grid/MissionBoard(Clone)"));
            // The board shows the paid balance at once, and the empty-list hint.
            Assert.Equal("5300", Play.Label("UI Root/UI015_MissionList/UpPanel/CoinLabel"));
            Assert.True(Play.Active("UI Root/UI015_MissionList/QuesEmpty"));
        }

        [Fact]
        public void FullItemPackStopsWalkingAndMissionClaims()
        {
            FirstCamp();
            while (!GameMain.Inst.CheckItemPackFull()) ItemManager.Inst.AddItem(ItemManager.Inst.CreateItem(50012));
            int items = GameMain.Inst.ItemPack.Count;

            // With the pack full, the walk is refused with the bag message and the slime stays on
            // 922.
            Play.Type("tap MapOriginPos/921", "frames 60");
            Assert.Equal("Your bag is full. Sell or use some items first.", Play.Label("UI Root/UI000_Common/ConfirmDialog/Text"));
            Assert.Equal("922", SlimeTile());

            // Talking needs no room, but the reward waits until there is room.
            Play.Type("call \"UI Root/UI000_Common/ConfirmDialog/Yes\" OnClick", "frames 10", "tap MapOriginPos/931", "frames 2", Yes2, "frames 10",
                "call \"UI Root/UI014_LocalCamp\" OpenMission", "frames 2", "call \"UI Root/UI015_MissionList\" MissionConfirmClick " + Board, Yes1, "frames 10");
            // After the refused claim, mission 2 is still in the action record, coins stay at
            // 5000, the pack count is unchanged and the board still lists the entry.
            Assert.Equal(new ushort[] { 2 }, GameMain.saveData.MissionActionRecord);
            Assert.Equal(5000, GameMain.saveData.Coin);
            Assert.Equal(items, GameMain.Inst.ItemPack.Count);
            Assert.True(Play.Active("UI Root/UI015_MissionList/Missions/Scroll View/Grid/MissionBoard(Clone)"));
        }

        /// <summary>A profile at stage (past the first tutorial): from the hub's map into its camp, the boss next to the
        /// start beaten (the battle's own force-win button), back in the camp, then onto the teleport tile.</summary>
        static void BeatBossAndTakeTeleport(int stage, int world)
        {
            // Both NewestStageID and CurrentStageID are set to the given stage before the hub's
            // map is used.
            Play.ToHub(s => s.NewestStageID = s.CurrentStageID = (ushort)stage);
            // Tile IDs here are (stage − 60000) × 1000 plus a local number. For 60003, t is 3000,
            // so the boss is on 3013, the step tile on 3012 and the teleport on 3004.
            int t = (stage - 60000) * 1000;
            // ForceWinnerFunc, the battle's force-win button, is followed by an ended turn and 600
            // frames. After LeaveToLocal, the lesson is closed before RaidBack.
            Play.Type("call \"UI Root/UI002_Main\" AreaClick \"UI Root/UI002_Main/MainPanel/Worlds/" + world + "\"" + Set, "frames 30",
                "call \"UI Root/UI006_LocalMap\" LocalAreaClick \"UI Root/UI006_LocalMap/Stages/" + world + "/" + stage + "\"", "frames 90",
                "tap MapOriginPos/" + (t + 13), "frames 10", "call \"UI Root/UI014_LocalCamp\" RaidToBattle", "frames 300",
                "call \"UI Root/UI003_Battle\" ForceWinnerFunc", "call \"UI Root/UI003_Battle\" OnTurnedClick", "frames 600",
                "call \"UI Root/UI003_Battle\" LeaveToLocal", "frames 200",
                "call \"UI Root/UI030_NewLession\" EndLessionClick", "call \"UI Root/UI014_LocalCamp\" RaidBack");
            // The boss win records the stage as completed, and a Teleport clone then stands on t +
            // 4.
            Assert.Equal(stage, GameMain.saveData.CompleteNewestStageID);
            Assert.True(Play.Active("MapOriginPos/" + (t + 4) + "/Teleport(Clone)"));
            // The walk goes to t + 12 first, then onto the teleport at t + 4.
            Play.Type("tap MapOriginPos/" + (t + 12), "frames 60", "tap MapOriginPos/" + (t + 4), "frames 60");
        }

        [Fact]
        public void TeleportAfterTheBossOpensTheNextStage()
        {
            // Stage 60003's teleport moves straight into camp 60004, marks that stage new on world
            // 1's map and puts the slime on 4022.
            BeatBossAndTakeTeleport(60003, 1);
            Assert.Equal(60004, (int)GameMain.saveData.NewestStageID);
            Assert.Equal(60004, (int)GameMain.saveData.CurrentStageID);
            Assert.True(Play.Find("UI Root/UI006_LocalMap/Stages/1/60004/NewIcon").activeSelf);
            Assert.Equal("Foggy Cape", Play.Label("UI Root/UI014_LocalCamp/UpPanel/TitleLabel"));
            Assert.Equal("4022", SlimeTile());
        }

        [Fact]
        public void TeleportOnAWorldsLastStageShowsTheWorldClearBoard()
        {
            // Stage 60002's teleport unlocks 60003 but leaves CurrentStageID at 0. It shows the
            // world-clear board naming the next world instead of opening a camp.
            BeatBossAndTakeTeleport(60002, 0);
            Assert.Equal(60003, (int)GameMain.saveData.NewestStageID);
            Assert.Equal(0, (int)GameMain.saveData.CurrentStageID);
            Assert.Equal("You cleared this world! A new world awaits: Saltwind Shore", Play.Label("UI Root/UI006_LocalMap/ClearVew/front/Board/ContentLabel"));
            Assert.False(Play.Active("UI Root/UI014_LocalCamp"));

            // ClearAnimation closes the board and leaves the hub showing world 1.
            Play.Type("call \"UI Root/UI006_LocalMap\" ClearAnimation", "frames 60");
            Assert.False(Play.Active("UI Root/UI006_LocalMap/ClearVew"));
            Assert.True(Play.Active("UI Root/UI002_Main/MainPanel/Worlds/1"));
        }

        [Fact]
        public void FinalStageTeleportPlaysTheEndingThenTheCreditsThenTheHub()
        {
            // Stage 60004's teleport spawns the ED clone instead of a camp. It leaves
            // PeckLimitUpCount_Energy at 10 and the monster level limit at 70.
            BeatBossAndTakeTeleport(60004, 1);
            Assert.NotNull(Play.Find("ED(Clone)"));
            Assert.False(Play.Active("UI Root/UI014_LocalCamp") || Play.Active("UI Root/UI006_LocalMap"));
            Assert.Equal(10, GameMain.saveData.PeckLimitUpCount_Energy);
            Assert.Equal(70, GameMain.Inst.PLAYER_MONSTER_LEVEL_LIMIT);

            // 4000 frames let the ending clone go and the credits page come up.
            Play.Type("frames 4000");
            Assert.Null(Play.Find("ED(Clone)"));
            Assert.Equal("Thank You for Playing", Play.Label("UI Root/UI031_GameEndPage/ClearVew/front/Board/TitleLabel"));
            // The credits must have scrolled to their end before a tap leaves.
            Play.Type("call \"UI Root/UI031_GameEndPage\" EndClick", "frames 200");
            Assert.True(Play.Active("UI Root/UI031_GameEndPage"));

            // AddSpeedPress is pressed twice and held over 300 frames so the credits reach their
            // end. After the release, EndClick closes the page, and all nine world entries on the
            // hub are active.
            Play.Type("call \"UI Root/UI031_GameEndPage\" AddSpeedPress", "call \"UI Root/UI031_GameEndPage\" AddSpeedPress", "frames 300",
                "call \"UI Root/UI031_GameEndPage\" AddSpeedRelease", "call \"UI Root/UI031_GameEndPage\" EndClick", "frames 200");
            Assert.False(Play.Active("UI Root/UI031_GameEndPage"));
            Assert.True(Enumerable.Range(0, 9).All(i => Play.Active("UI Root/UI002_Main/MainPanel/Worlds/" + i)));
        }
    }
}
