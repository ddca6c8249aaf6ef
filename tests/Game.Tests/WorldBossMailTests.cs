using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>Jobs L1-L6 (world boss) and M1-M3 (mail) in the town, against the server stand-in.</summary>
    public class WorldBossMailTests
    {
        const string Common = "call \"UI Root/UI000_Common\" ";
        const string Boss = "call \"UI Root/UI032_WorldBossMainPage\" ";
        const string Mail = "call \"UI Root/UI042_MailList\" ";
        const string Slot = " \"UI Root/UI042_MailList/MialList/Scroll View/Grid/Board(Clone)\"";
        const string Reply = "call \"UI Root/UI042_MailList/MailReplyObj/";

        static string Label(string path) => Play.Find(path).GetComponent<UILabel>().text;
        static string Sprite(string path) => Play.Find(path).GetComponent<UISprite>().spriteName;
        static bool Shown(string path) => Play.Find(path) is GameObject go && go.activeInHierarchy;
        static string Str(int id) => DataTableManager.GetTableString((uint)id);
        static string Dialog() => Shown("UI Root/UI000_Common/ConfirmDialog") ? Label("UI Root/UI000_Common/ConfirmDialog/Text") : null;
        static string Code => GameMain.saveData.Inherit_Code;

        /// <summary>A new profile past the first tutorial, bound as Mika (C1) unless name is null, in the town (slime on 5222).</summary>
        static void Town(string name = "Mika")
        {
            Play.Start("Login");
            Play.Type("frames 2", "call \"UI Root/UI001_Login\" ClickToStart", "frames 200");
            GameMain.saveData.NewTeachIsOvered_1 = true;
            Play.Type("call \"UI Root/UI014_LocalCamp\" Back", "frames 60");
            if (name != null)
                Play.Type("call \"UI Root/UI002_Main\" BindSetting \"UI Root/UI002_Main/UpPanel/SetObj\" \"UI Root/UI002_Main/UpPanel/SetObj\"",
                    "frames 120", Common + "TakeHomePage", "frames 120",
                    "call \"UI Root/UI000_Common/InheritPanel/BindHomePage/InputName\" set_value " + name,
                    "call \"UI Root/UI000_Common/InheritPanel/BindHomePage/InputPwd\" set_value 1234",
                    Common + "SendBind", "frames 120", Common + "BindCompleteConfirm", Common + "CloseInheritPanel");
            Play.Type("call \"UI Root/UI002_Main\" OpenTown", "frames 120", "call \"UI Root/UI030_NewLession\" EndLessionClick", "frames 2");
        }

        /// <summary>Leaves the town for the hub and comes back: the camp starts again and asks for new mail.</summary>
        static void ReenterTown()
        {
            Play.Type("call \"UI Root/UI014_LocalCamp\" Back", "frames 60", "call \"UI Root/UI002_Main\" OpenTown", "frames 120");
        }

        static void Walk(params int[] tiles)
        {
            foreach (int tile in tiles) Play.Type("tap MapOriginPos/" + tile, "frames 16");
        }

        /// <summary>The world boss tile 5219, two steps west of the slime.</summary>
        static void BossPage(string name = "Mika")
        {
            Town(name);
            Walk(5221, 5220);
            Play.Type("tap MapOriginPos/5219", "frames 60");
        }

        /// <summary>The post tile 5225, two steps east of the slime.</summary>
        static void MailList()
        {
            Walk(5223, 5224);
            Play.Type("tap MapOriginPos/5225", "frames 60");
        }

        /// <summary>A post to the server stand-in, as another device running the game sends it.</summary>
        static string Post(string php, params (string key, string value)[] fields)
        {
            using var http = new HttpClient();
            var form = new FormUrlEncodedContent(fields.Select(f => new KeyValuePair<string, string>(f.key, f.value)));
            return http.PostAsync($"http://127.0.0.1:{Player.Boot.ServerPort}/game/{php}", form).Result.Content.ReadAsStringAsync().Result;
        }

        /// <summary>A second player, bound on the server through C1's two save.php calls (password 0000); returns its code.</summary>
        static string Other(string name)
        {
            string code = Post("save.php", ("code", "0"));
            Post("save.php", ("code", code), ("password", "0000"), ("name", name));
            return code;
        }

        /// <summary>A boss fight's report (attackBoss.php), as UI003_Battle sends it at the end of a battle.</summary>
        static void Attack(string code, int damage) => Post("attackBoss.php", ("code", code), ("damage", damage.ToString()));

        static string SendMail(string from, string to, string title, string items = null) =>
            Post("mail.php", ("code", from), ("password", "0000"), ("addressee", to), ("title", title), ("content", "Hello"), ("item", items ?? ""));

        [Fact]
        public void BossPageShowsTheServersBossTimersAndDamageRanking()
        {
            Town();
            Attack(Other("Nora"), 700);
            Walk(5221, 5220);
            Play.Type("tap MapOriginPos/5219", "frames 60");

            const string Page = "UI Root/UI032_WorldBossMainPage/";
            Assert.Equal("Carrot Knight", Label(Page + "UpPanel/TitleLabel"));
            Assert.Equal("99300", Label(Page + "BossHpLable"));
            Assert.Equal("100000", Label(Page + "BossMaxHpLable"));
            Assert.Matches("^(23:00:00|22:59:5[0-9])$", Label(Page + "BossTimeLabel"));   // 23 hours from the boss's start
            Assert.Equal("100+", Label(Page + "RankOurObj/RankTitle"));   // no fight yet: no rank
            Assert.Equal("Mika", Label(Page + "RankOurObj/RankLabel"));
            Assert.False(Shown(Page + "BossNextTimeLabel"));            // free to fight now
            Assert.Equal("Nora", Label(Page + "BoardLists/Scroll View/Grid/Board(Clone)/Name"));
            Assert.Equal("700", Label(Page + "BoardLists/Scroll View/Grid/Board(Clone)/Dmg"));
            Assert.Equal("monster_002(Clone)", Play.Find("monster_002(Clone)")?.name);   // the boss model

            Play.Type(Boss + "OpenQuestion");
            Assert.Equal(Str(50506), Label(Page + "QuesPanel/Labels/0"));
            Play.Type(Boss + "CloseQuestion", Boss + "Back", "frames 90");
            Assert.True(Shown("UI Root/UI014_LocalCamp"));
            Assert.Null(Play.Find("monster_002(Clone)"));
        }

        [Fact]
        public void BossAndMailNeedABoundAccount()
        {
            BossPage(name: null);
            Assert.Equal(Str(50434), Dialog());
            Assert.False(Shown("UI Root/UI032_WorldBossMainPage"));
        }

        [Fact]
        public void BossBattleTakesTwoEnergyAndLeavingReportsTheResult()
        {
            BossPage();
            Play.Type(Boss + "ToWorldBattle", "frames 300");
            Assert.Equal(18, GameMain.saveData.Energy);
            Assert.Equal(EnumState.enumBattleType.WorldBoss, GameMain.Inst.BattleType);
            Assert.Equal("5000", Label("UI Root/UI003_Battle/MainPanel/Enemys/0/hp_label"));

            // Leaving a boss fight counts as a loss: the damage so far goes to attackBoss.php.
            Play.Type("call \"UI Root/UI003_Battle\" OnCheckLeaveGame \"UI Root/UI003_Battle/MainPanel/Gizmo/TurnInfo/SetObj\"",
                "tap \"UI Root/UI000_Common/QuesConfirmDialog/Yes\"", "frames 60");
            Assert.True(Shown("UI Root/UI003_Battle/GameLoseWorldBoss/Contant/NextBtn"));
            Play.Type("call \"UI Root/UI003_Battle\" LeaveToLocal", "frames 200");
            Assert.True(Shown("UI Root/UI032_WorldBossMainPage"));
            Assert.Equal("1", Label("UI Root/UI032_WorldBossMainPage/RankOurObj/RankTitle"));
            Assert.Equal("00:59", Label("UI Root/UI032_WorldBossMainPage/BossNextTimeLabel"));

            // The server holds the next try back for an hour.
            Play.Type(Boss + "ToWorldBattle", "frames 60");
            Assert.Equal(Str(50436), Dialog());
            Assert.Equal(18, GameMain.saveData.Energy);
        }

        [Theory]
        [InlineData("boss dead", 50438)]
        [InlineData("no energy", 50478)]
        public void BossBattleIsRefusedBeforeItStarts(string why, int message)
        {
            BossPage();
            if (why == "boss dead") Attack(Other("Nora"), 100000);
            if (why == "no energy")
            {
                GameMain.saveData.Energy = 1;
                GameMain.saveData.EnergyLessPointTime = System.DateTime.Now.Ticks;   // spent just now: no point back yet
            }
            int energy = GameMain.saveData.Energy;

            Play.Type(Boss + "ToWorldBattle", "frames 60");
            Assert.Equal(Str(message), Dialog());
            Assert.Equal(energy, GameMain.saveData.Energy);
            Assert.True(Shown("UI Root/UI032_WorldBossMainPage"));
        }

        [Fact]
        public void WatchingAnAdLiftsTheWaitForTheNextTry()
        {
            BossPage();
            Attack(Code, 300);   // an earlier fight: the next one waits an hour

            Play.Type(Boss + "ViewADs", "frames 60");
            Assert.Equal("300", Label("UI Root/UI032_WorldBossMainPage/RankOurObj/DmgLabel"));   // the page reopened with fresh data
            Assert.False(Shown("UI Root/UI032_WorldBossMainPage/BossNextTimeLabel"));
            Play.Type(Boss + "ToWorldBattle", "frames 300");
            Assert.Null(Dialog());
            Assert.Equal(EnumState.enumBattleType.WorldBoss, GameMain.Inst.BattleType);
            Assert.Equal(18, GameMain.saveData.Energy);
        }

        [Fact]
        public void RankingListsScoresBestFirstWithOwnRank()
        {
            BossPage();
            Attack(Other("Nora"), 900);
            Attack(Code, 400);

            Play.Type(Boss + "ToWorldRankPage", "frames 60");
            const string Page = "UI Root/UI033_WorldBossRanking/";
            string rows = string.Join(" ", Play.Find(Page + "BoardLists/Scroll View/Grid").GetComponentsInChildren<Transform>()
                .Where(t => t.name == "Name").Select(t => t.GetComponent<UILabel>().text + "=" + t.parent.Find("Score").GetComponent<UILabel>().text));
            Assert.Equal("Nora=10 Mika=8", rows);
            Assert.Equal("2", Label(Page + "UpPanel/RankingLabel"));
            Assert.Equal("8", Label(Page + "UpPanel/ScoreLabel"));

            Play.Type("call \"UI Root/UI033_WorldBossRanking\" ToWorldBattlePage", "frames 60");
            Assert.True(Shown("UI Root/UI032_WorldBossMainPage"));
            Assert.False(Shown("UI Root/UI033_WorldBossRanking"));
        }

        [Fact]
        public void RewardListAndClaimAfterTheBossFalls()
        {
            BossPage();
            Play.Type(Boss + "ToRewardPage", "frames 60");
            const string List = "UI Root/UI034_WorldBossBonusList/BoardList/";
            Assert.Equal("2-3", Label(List + "Board1/TitleLabel"));
            Assert.Equal("8", Label(List + "Board1/stoneLabel"));
            Assert.Equal("12", Label(List + "Board1/SoulLabel"));

            Attack(Code, 400);
            Attack(Other("Nora"), 100000);   // the boss falls: Mika ends second
            Play.Type("call \"UI Root/UI034_WorldBossBonusList\" Back", "frames 60");
            const string Page = "UI Root/UI032_WorldBossMainPage/";
            Assert.Equal("BOSS_win", Sprite(Page + "UpPanel/BossSuccess/Icon"));
            Assert.Equal("8", Label(Page + "UnderPanel/RewardObj/StoneLabel"));
            Assert.Equal("12", Label(Page + "UnderPanel/RewardObj/SoulLabel"));
            Assert.False(Shown(Page + "BattleObj"));

            int bosses = GameMain.Inst.CatchPack.Values.Count(m => m.MData.ID == 10002);
            Play.Type(Boss + "GetReward", "frames 30");
            Assert.Equal(Str(50418), Dialog());
            Assert.Equal(8, GameMain.saveData.SoulStone);
            Assert.Equal(bosses + 12, GameMain.Inst.CatchPack.Values.Count(m => m.MData.ID == 10002));

            // Once taken, the server has nothing left to give: the page reopens without the reward.
            Play.Type(Common + "CloseConfirmDialog", "frames 120");
            Assert.False(Shown(Page + "UnderPanel/RewardObj"));
            Assert.Equal("3", Post("receive.php", ("code", Code)));
        }

        [Fact]
        public void NewMailFlagListReadAndDelete()
        {
            Town();
            Assert.Equal("mailboxPrefab(Clone)", Play.Find("MapOriginPos/5225").GetComponent<HexCellLocal>().GetDecorate().name);
            SendMail(Other("Nora"), "Mika", "Hi");
            ReenterTown();
            Assert.Equal("mailfullPrefab(Clone)", Play.Find("MapOriginPos/5225").GetComponent<HexCellLocal>().GetDecorate().name);

            MailList();
            const string Row = "UI Root/UI042_MailList/MialList/Scroll View/Grid/Board(Clone)/";
            Assert.Equal("Hi", Label(Row + "BoardTitleLabel"));
            Assert.Equal("Nora", Label(Row + "BoardThemeLabel"));
            Assert.Equal("icon_mail", Sprite(Row + "icon"));

            Play.Type(Mail + "MailClick" + Slot, "frames 30");
            Assert.Equal("Hello", Label("UI Root/UI042_MailList/MailContentObj/ContentLabel"));
            Play.Type(Mail + "CloseMailReadPage");
            Assert.Equal("mail_read", Sprite(Row + "icon"));

            Play.Type(Mail + "MailClick" + Slot, Mail + "MailDeleteClick", "frames 30");
            Assert.Null(Play.Find(Row + "icon"));
            Play.Type(Mail + "Back", "frames 60");
            Assert.Equal("mailboxPrefab(Clone)", Play.Find("MapOriginPos/5225").GetComponent<HexCellLocal>().GetDecorate().name);
        }

        [Fact]
        public void ClaimingAttachmentsRaisesBalancesOnceAndOnlyThenAllowsDelete()
        {
            Town();
            SendMail(Other("Nora"), "Mika", "Gift", "[{\"category\":\"1\",\"amount\":100},{\"category\":\"2\",\"amount\":50}," +
                "{\"category\":\"3\",\"amount\":3},{\"category\":\"4\",\"targetID\":\"10022\",\"amount\":2}]");
            MailList();
            Play.Type(Mail + "MailClick" + Slot, "frames 30");
            Assert.Equal("icon_coin_mall", Sprite("UI Root/UI042_MailList/MailContentObj/RewardObjs/1/Pic"));

            Play.Type(Mail + "MailDeleteClick", "frames 30");
            Assert.Equal("非已讀信件 or 附帶物品未領取", Dialog());   // items not taken yet

            Play.Type(Common + "CloseConfirmDialog", Mail + "MailReceiveClick", "frames 30");
            Assert.Equal(Str(50069), Dialog());
            Assert.Equal(5100, GameMain.saveData.Coin);
            Assert.Equal(80, GameMain.saveData.Gold);
            Assert.Equal(3, GameMain.saveData.SoulStone);
            Assert.Equal(1, GameMain.Inst.PlayerPack[10022].Ability.EvoCount);
            Assert.Equal("80", Label("UI Root/UI042_MailList/UpPanel/GoldLabel"));
            Assert.Equal("BTN_TURN2", Sprite("UI Root/UI042_MailList/MailContentObj/ReceiveBtn/Background"));

            Play.Type(Common + "CloseConfirmDialog", Mail + "MailReceiveClick", "frames 30");
            Assert.Equal(80, GameMain.saveData.Gold);   // taken once only

            Play.Type(Mail + "MailDeleteClick", "frames 30");
            Assert.Null(Play.Find("UI Root/UI042_MailList/MialList/Scroll View/Grid/Board(Clone)/icon"));
        }

        [Fact]
        public void ReplyGoesToTheSenderForTenGold()
        {
            Town();
            string nora = Other("Nora");
            SendMail(nora, "Mika", "Hi");
            MailList();
            Play.Type(Mail + "MailClick" + Slot, "frames 30", Mail + "MailOrReplyClick");
            Assert.Equal("Nora", Label("UI Root/UI042_MailList/MailReplyObj/InputNewName"));

            Play.Type(Reply + "InputTitleLabel\" set_text Thanks", Reply + "InputContentLabel\" set_text \"See you\"", Mail + "SendMailClick", "frames 30");
            Assert.Equal(Str(50556), Dialog());
            Assert.Equal(20, GameMain.saveData.Gold);
            Assert.Equal("20", Label("UI Root/UI042_MailList/UpPanel/GoldLabel"));
            Assert.Contains("\"title\":\"Thanks\"", Post("getMail.php", ("code", nora), ("password", "0000")));
        }

        [Fact]
        public void SendingIsRefusedWithoutAddresseeTitleContentOrGold()
        {
            Town();
            MailList();
            Play.Type(Mail + "MailOrReplyClick");
            foreach (var (to, title, content, gold, message) in new[] {
                ("", "T", "C", 30, 50553),
                ("Nora", "", "C", 30, 50554),
                ("Nora", "T", "", 30, 50555),
                ("Nora", new string('t', 41), "C", 30, 50549),   // title over 40 bytes
                ("Nora", "T", new string('c', 201), 30, 50550),  // content over 200 bytes
                ("Nora", "T", "C", 9, 50102),
                ("Nora", "T", "C", 30, 50547) })                 // nobody is called Nora
            {
                GameMain.saveData.Gold = gold;
                Play.Type(Reply + "InputNewName\" set_text \"" + to + "\"", Reply + "InputTitleLabel\" set_text \"" + title + "\"",
                    Reply + "InputContentLabel\" set_text \"" + content + "\"", Mail + "SendMailClick", "frames 30");
                Assert.Equal(Str(message), Dialog());
                Assert.Equal(gold, GameMain.saveData.Gold);
                Play.Type(Common + "CloseConfirmDialog", "frames 30");
            }
        }
        [Fact]
        public void Explore()
        {
            BossPage();
            Play.Type(Boss + "ToWorldBattle", "frames 400");
            var sb = new System.Text.StringBuilder();
            sb.AppendLine("turn " + StageInfo.Inst.BattleTurn + " action " + StageInfo.Inst.playerAction);
            sb.AppendLine("players " + string.Join(",", StageInfo.Inst.Players.Select(p => p.name + "@" + p.Cell?.name)));
            sb.AppendLine("enemies " + string.Join(",", StageInfo.Inst.Enemys.Select(p => p.name + "@" + p.Cell?.name + " hp" + p.Hp_cur)));
            sb.AppendLine("tiles " + string.Join(",", Play.Find("Map_01(Clone)").GetComponentsInChildren<HexCell>().Select(t => t.name)));
            string P() => "players " + string.Join(",", StageInfo.Inst.Players.Select(p => p.name + "@" + p.Cell?.name)) + " action " + StageInfo.Inst.playerAction + " ap " + StageInfo.Inst.APPoint_Cur + " turn " + StageInfo.Inst.BattleTurn
                + " enemies " + string.Join(",", StageInfo.Inst.Enemys.Select(p => p.name + "@" + p.Cell?.name + " hp" + p.Hp_cur)) + " loss " + BattleMain.Inst.WorldBossLossHp + " slimeturn " + GameMain.Inst.BattleType;
            sb.Append(Play.Type("call \"UI Root/UI003_Battle\" OnCharacterClick \"UI Root/UI003_Battle/MainPanel/Players/Player/0\"", "tap \"Map_01(Clone)/11\"", "frames 30"));
            sb.AppendLine("placed: " + P());
            sb.Append(Play.Type("tap \"Map_01(Clone)/11\"", "frames 5")); sb.AppendLine("sel: " + P());
            sb.Append(Play.Type("tap \"Map_01(Clone)/8\"", "frames 200")); sb.AppendLine("tap8: " + P());
            sb.Append(Play.Type("tap \"Map_01(Clone)/7\"", "frames 100")); sb.AppendLine("tap7: " + P());
            sb.Append(Play.Type("tap \"Map_01(Clone)/8\"", "frames 200")); sb.AppendLine("tap8: " + P());
            System.IO.File.WriteAllText("/tmp/h14/explore.txt", sb.ToString());
        }
    }
}
