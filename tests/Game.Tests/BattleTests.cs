using System;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Fight a stage from the camp raid panel, win and collect, lose or forfeit.
    ///
    /// A won battle by typed commands: on a fresh data folder (`dotnet run --project Player`, or Play.Start() in a
    /// test) type ToFirstBattle, then WinFirstBattle, one command a line ("" below is one " when typed). The first
    /// camp's mission 1 is taken, the slime walks to tile 921 and opens the raid panel of fight tile 911 (camp 88001),
    /// and the fight is played through the tutorial to a win in round 9 (BattleTests.WinTheFirstBattle() types both).
    /// The battle seeds its draw (enemies, AI, damage rolls) from game time at its start (StageData.GetMapID),
    /// so the script is exact to the frame: its "frames 28" picks the line-up 10042 + 10046 + 10046.
    /// After the win: `call "UI Root/UI003_Battle" LeaveToLocal`, `frames 200`,
    /// `call "UI Root/UI014_LocalCamp" RaidBack` (cooldown set), and the camp's lesson closes with
    /// `call "UI Root/UI030_NewLession" EndLessionClick`.
    /// </summary>
    public class BattleTests
    {
        public const string ToFirstBattle = @"frames 2
call ""UI Root/UI001_Login"" ClickToStart
frames 200
call ""UI Root/UI030_NewLession"" EndLessionClick
tap MapOriginPos/912
frames 2
call ""UI Root/UI000_Common"" DialogueClick
call ""UI Root/UI000_Common"" OpenMissionTargetTip
call ""UI Root/UI000_Common/MissionDialog/TwoCheck/Yes"" OnClick
frames 10
tap MapOriginPos/921
frames 120
call ""UI Root/UI030_NewLession"" EndLessionClick
tap MapOriginPos/911
frames 28
call ""UI Root/UI014_LocalCamp"" RaidToBattle
frames 400";

        public const string WinFirstBattle = @"call ""UI Root/UI003_Battle"" OnCharacterClick ""UI Root/UI003_Battle/MainPanel/Players/Player/0""
tap ""Map_01(Clone)/5""
frames 30
call ""UI Root/UI030_NewLession"" EndLessionClick
tap ""Map_01(Clone)/5""
call ""UI Root/UI030_NewLession"" EndLessionClick
call ""UI Root/UI003_Battle"" OnCharacterClick ""UI Root/UI003_Battle/MainPanel/Players/Player/1""
tap ""Map_01(Clone)/10""
frames 30
call ""UI Root/UI003_Battle"" OnCharacterClick ""UI Root/UI003_Battle/MainPanel/Players/Player/2""
tap ""Map_01(Clone)/11""
frames 30
call ""UI Root/UI003_Battle"" OnTurnedClick
frames 600
call ""UI Root/UI003_Battle"" OnCharacterClick ""UI Root/UI003_Battle/MainPanel/Players/Player/3""
tap ""Map_01(Clone)/16""
frames 30
tap ""Map_01(Clone)/11""
call ""UI Root/UI003_Battle"" MonsterSkillClick 1
tap ""Map_01(Clone)/2""
frames 150
call ""UI Root/UI003_Battle"" OnTurnedClick
frames 600
tap ""Map_01(Clone)/5""
call ""UI Root/UI003_Battle"" MonsterSkillClick 1
tap ""Map_01(Clone)/6""
frames 150
tap ""Map_01(Clone)/11""
tap ""Map_01(Clone)/13""
frames 150
tap ""Map_01(Clone)/16""
tap ""Map_01(Clone)/17""
frames 90
tap ""Map_01(Clone)/17""
call ""UI Root/UI003_Battle"" MonsterSkillClick 1
tap ""Map_01(Clone)/13""
frames 150
call ""UI Root/UI003_Battle"" OnTurnedClick
frames 600
tap ""Map_01(Clone)/17""
tap ""Map_01(Clone)/13""
frames 150
tap ""Map_01(Clone)/10""
tap ""Map_01(Clone)/11""
frames 90
tap ""Map_01(Clone)/11""
tap ""Map_01(Clone)/13""
frames 150
call ""UI Root/UI030_NewLession"" EndLessionClick
call ""UI Root/UI030_NewLession"" EndLessionClick
call ""UI Root/UI003_Battle"" OnTurnedClick
frames 600
tap ""Map_01(Clone)/5""
call ""UI Root/UI003_Battle"" MonsterSkillClick 1
tap ""Map_01(Clone)/6""
frames 150
tap ""Map_01(Clone)/12""
tap ""Map_01(Clone)/6""
frames 150
tap ""Map_01(Clone)/17""
tap ""Map_01(Clone)/11""
frames 90
tap ""Map_01(Clone)/11""
tap ""Map_01(Clone)/6""
frames 150
call ""UI Root/UI003_Battle"" OnTurnedClick
frames 600
call ""UI Root/UI030_NewLession"" EndLessionClick
call ""UI Root/UI003_Battle"" OnTurnedClick
frames 600
tap ""Map_01(Clone)/11""
call ""UI Root/UI003_Battle"" MonsterSkillClick 1
tap ""Map_01(Clone)/16""
frames 150
tap ""Map_01(Clone)/5""
tap ""Map_01(Clone)/12""
frames 90
tap ""Map_01(Clone)/12""
call ""UI Root/UI003_Battle"" MonsterSkillClick 1
tap ""Map_01(Clone)/16""
frames 150
call ""UI Root/UI003_Battle"" OnTurnedClick
frames 600
tap ""Map_01(Clone)/11""
call ""UI Root/UI003_Battle"" MonsterSkillClick 1
tap ""Map_01(Clone)/16""
frames 150
tap ""Map_01(Clone)/12""
call ""UI Root/UI003_Battle"" MonsterSkillClick 1
tap ""Map_01(Clone)/16""
frames 150
call ""UI Root/UI003_Battle"" OnTurnedClick
frames 600
tap ""Map_01(Clone)/11""
call ""UI Root/UI003_Battle"" MonsterSkillClick 1
tap ""Map_01(Clone)/16""
frames 150
frames 300";

        const string UI = "\"UI Root/UI003_Battle\"";
        const string EndTurn = "call " + UI + " OnTurnedClick";

        public static string[] Lines(string script) { return script.Replace("\r", "").Split('\n'); }

        /// <summary>From a fresh start (Play.Start()) to the first battle won, its win panel up.</summary>
        public static void WinTheFirstBattle() { Play.Type(Lines(ToFirstBattle + "\n" + WinFirstBattle)); }

        static string EnemyHp() { return string.Join(" ", StageInfo.Inst.Enemys.OrderBy(e => e.ListIndex).Select(e => e.Hp_Inst.transform.Find("HpText").GetComponent<UILabel>().text)); }
        static string Ap() { return Play.Label("UI Root/UI003_Battle/MainPanel/Gizmo/SlimeAPObj/ApLabel"); }

        [Fact]
        public void FightingAStagePlacesUnitsUsesASkillAndTheAiAnswers()
        {
            Play.Start();
            Play.Type(Lines(ToFirstBattle).TakeWhile(l => !l.Contains("RaidToBattle")).ToArray());
            Assert.Equal("LV.1Fin Fish", Play.Label("UI Root/UI014_LocalCamp/RaidsPanel/AreaLists/AreaTitleLabel"));
            Play.Type("call \"UI Root/UI014_LocalCamp\" RaidToBattle", "frames 400");
            Assert.Equal(19, GameMain.saveData.Energy);
            Assert.Equal("66/66 65/65 65/65", EnemyHp());
            Assert.Equal("6", Ap());

            string[] win = Lines(WinFirstBattle);
            int firstEnd = Array.IndexOf(win, EndTurn);
            Play.Type(win.Take(firstEnd).ToArray());
            Assert.Equal(new[] { "5", "10", "11" }, StageInfo.Inst.Players.Skip(1).Select(p => p.Cell.name));
            Assert.Equal("1", Ap());
            Play.Type(EndTurn, "frames 600");
            Assert.Equal("27", Play.Label("UI Root/UI003_Battle/MainPanel/Players/Player/2/hp_label"));
            Assert.Equal("4", Ap());

            Play.Type(win.Skip(firstEnd + 2).TakeWhile(l => l != "frames 150").Concat(new[] { "frames 150" }).ToArray());
            Assert.Equal("57/66 52/65 52/65", EnemyHp());
            Assert.Equal("1", Ap());

            // The harmless mistake: the archer that just used its skill is asked for its normal attack.
            Play.Type("tap \"Map_01(Clone)/11\"", "call " + UI + " MonsterSkillClick 0", "frames 10");
            Assert.Equal("This monster already attacked.", Play.Label("UI Root/UI003_Battle/MainPanel/Alert/AlertText"));
            Assert.Equal("57/66 52/65 52/65", EnemyHp());
            Assert.Equal("1", Ap());

            // From round 3 the two casters answer with their skill on the whole team: one enemy turn hits every unit on the field.
            Play.Type(EndTurn, "frames 600", EndTurn, "frames 600");
            Assert.Equal(new[] { "36", "31", "0", "44" }, Enumerable.Range(0, 4).Select(i => Play.Label("UI Root/UI003_Battle/MainPanel/Players/Player/" + i + "/hp_label")));

            // A finger dragged sideways over the map turns the view (from the third move of over 8 pixels).
            Quaternion view = BattleMain.Inst.CamLookTrans.rotation;
            Play.Type("touch 40 0", "call " + UI + " MapRotatePress", "frames 5", "call " + UI + " MapRotateRelease", "touch");
            Assert.NotEqual(view, BattleMain.Inst.CamLookTrans.rotation);

            // A long press on a team head opens its info with the monster's rarity row lit.
            Play.Type("call " + UI + " OnCharacterPress \"UI Root/UI003_Battle/MainPanel/Players/Player/1\"", "frames 40");
            Assert.Equal("Treant", Play.Label("UI Root/UI003_Battle/MainPanel/CharaInfo/ChaRaceLabel"));
            Assert.True(Play.Active("UI Root/UI003_Battle/MainPanel/CharaInfo/ChaRareObj/0"));
            Assert.False(Play.Active("UI Root/UI003_Battle/MainPanel/CharaInfo/ChaRareObj/1"));
        }

        [Fact]
        public void WinningPaysRewardsAndPutsTheFightOnCooldown()
        {
            Play.Start();
            WinTheFirstBattle();
            Assert.True(Play.Active("UI Root/UI003_Battle/GameWin"));
            Assert.Equal("140", Play.Label("UI Root/UI003_Battle/GameWin/Contant/NormalObj/coinText"));
            Assert.Equal("7", Play.Label("UI Root/UI003_Battle/GameWin/Contant/NormalObj/SlimeExpLabel"));
            Assert.Equal("EXP + 20", Play.Label("UI Root/UI003_Battle/GameWin/Contant/NormalObj/players/0/exp_text"));
            Assert.Equal("x1", Play.Label("UI Root/UI003_Battle/GameWin/Contant/treasure/frame/obj/50029/amount"));
            Play.Type("call " + UI + " DropItemPress \"UI Root/UI003_Battle/GameWin/Contant/treasure/frame/obj/50029\"");
            Assert.Equal("Swift Boots", Play.Label("UI Root/UI003_Battle/GameWin/Contant/treasure/frame/Tip/text"));
            Assert.Equal(5140, GameMain.saveData.Coin);
            Assert.Equal(28, GameMain.Inst.ItemPack.Count);
            Assert.Equal(new ushort[] { 1 }, GameMain.saveData.MissionCourseRecord);
            Assert.Contains(88001u, GameMain.saveData.RaidsRecordStage);
            Assert.True(GameMain.saveData.LevelPercent > 0);
            Assert.True(GameMain.saveData.NewTeachIsOvered_1);

            Play.Type("call " + UI + " LeaveToLocal", "frames 200", "call \"UI Root/UI014_LocalCamp\" RaidBack", "frames 5");
            Assert.True(Play.Active("UI Root/UI014_LocalCamp/UpPanel"));
            Assert.Equal("5140", Play.Label("UI Root/UI014_LocalCamp/UpPanel/CoinLabel"));
            Assert.Equal(1, GameMain.saveData.AdBattleCount);
            Assert.Equal(new uint[] { 911 }, GameMain.saveData.GeneralLevelWinID);
            Assert.InRange(new DateTime(GameMain.saveData.GeneralLevelColdDownTime[0]) - DateTime.Now, TimeSpan.FromMinutes(29), TimeSpan.FromMinutes(30));

            // On cooldown the fight tile is walked onto instead of opening the raid panel (past the lesson the camp shows after the first win).
            Play.Type("call \"UI Root/UI030_NewLession\" EndLessionClick", "tap MapOriginPos/911", "frames 120");
            Assert.Equal("911", LocalCampStage.Inst.SlimeUint.Cell.name);
            Assert.False(Play.Active("UI Root/UI014_LocalCamp/RaidsPanel"));
        }

        [Fact]
        public void LosingOnTheRoundLimitShowsTheLosePanelAndForfeitReturnsToTheCamp()
        {
            Play.Start();
            // The won fight up to round 6, both casters down; the warrior is left standing and every turn after is ended.
            string[] win = Lines(WinFirstBattle);
            int round6End = Enumerable.Range(0, win.Length).Where(i => win[i] == EndTurn).ElementAt(5);
            Play.Type(Lines(ToFirstBattle).Concat(win.Take(round6End)).ToArray());
            Assert.Equal(6, StageInfo.Inst.RoundCounter);
            Assert.Single(StageInfo.Inst.Enemys);
            while (StageInfo.Inst.RoundCounter <= BattleMain.BATTLE_ROUND_LIMIT)
            {
                Assert.False(Play.Active("UI Root/UI003_Battle/GameLose"));
                Play.Type(EndTurn, "frames 600");
            }
            Assert.True(Play.Active("UI Root/UI003_Battle/GameLose"));
            Assert.Equal(BattleMain.BATTLE_ROUND_LIMIT + 1, StageInfo.Inst.RoundCounter);
            Assert.Equal("Raise your monsters' tier for more power.", Play.Label("UI Root/UI003_Battle/GameLose/Contant/LoseLabel"));

            Play.Type("call " + UI + " OnCheckLeaveGame \"UI Root/UI003_Battle/MainPanel/Gizmo/TurnInfo/SetObj\"");
            Assert.Equal("Leave the battle? It counts as a loss.", Play.Label("UI Root/UI000_Common/QuesConfirmDialog/Text"));
            Play.Type("call \"UI Root/UI000_Common/QuesConfirmDialog/Yes\" OnClick", "frames 200");
            Assert.True(Play.Active("UI Root/UI014_LocalCamp/UpPanel"));
            Assert.Equal(5000, GameMain.saveData.Coin);
            Assert.Empty(GameMain.saveData.RaidsRecordStage);
            Assert.False(GameMain.saveData.NewTeachIsOvered_1);
        }

        [Theory]
        [InlineData("tap MapOriginPos/911", 1)]
        [InlineData("tap MapOriginPos/920|frames 120|call \"UI Root/UI030_NewLession\" EndLessionClick|tap MapOriginPos/910", 3)]
        public void AFightCostsEnergyByKindAndIsRefusedWhenShort(string toTile, int cost)
        {
            Play.Start();
            Play.Type(Lines(ToFirstBattle).TakeWhile(l => l != "tap MapOriginPos/911").ToArray());
            Play.Type(toTile.Split('|').Concat(new[] { "frames 5" }).ToArray());
            Assert.Equal(cost.ToString(), Play.Label("UI Root/UI014_LocalCamp/RaidsPanel/AreaLists/EnergyLabel"));

            GameMain.saveData.Energy = cost - 1;
            GameMain.saveData.EnergyLessPointTime = DateTime.Now.Ticks;
            Play.Type("call \"UI Root/UI014_LocalCamp\" RaidToBattle", "frames 120");
            Assert.Equal("Not enough energy.", Play.Label("UI Root/UI000_Common/ConfirmDialog/Text"));
            Assert.Equal(cost - 1, GameMain.saveData.Energy);
            Assert.True(StageInfo.Inst == null);

            GameMain.saveData.Energy = cost;
            Play.Type("call \"UI Root/UI000_Common/ConfirmDialog/Yes\" OnClick", "call \"UI Root/UI014_LocalCamp\" RaidToBattle", "frames 400");
            Assert.Equal(0, GameMain.saveData.Energy);
            Assert.True(StageInfo.Inst != null);
        }
    }
}
