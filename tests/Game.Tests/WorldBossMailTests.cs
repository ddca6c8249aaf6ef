/*
 * Covers the town's world boss pages and its mail, starting each test from a new profile made by
 * Town. Helpers post straight to the local game server with HttpClient, acting as other players or
 * the operator, so the game reads data it did not send itself. Server answers arrive in real time,
 * so Until steps frames until a condition shows. Walking helpers start from the slime tile, which
 * means Town (or a walk back to 5222) must come first. xUnit calls Dispose after each test,
 * clearing the GAME_BOSS_HP setting one test uses.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>World boss and mail in the town, against the server stand-in.</summary>
    public class WorldBossMailTests : System.IDisposable
    {
        /// <summary>
        /// Command prefixes; a method name and its arguments are appended to each.
        /// </summary>
        const string Common = "call \"UI Root/UI000_Common\" ";
        const string Boss = "call \"UI Root/UI032_WorldBossMainPage\" ";
        const string Mail = "call \"UI Root/UI042_MailList\" ";
        /// <summary>
        /// Starts with a space and carries its own quotes, so it can follow a method name as its
        /// argument.
        /// </summary>
        const string Slot = " \"UI Root/UI042_MailList/MialList/Scroll View/Grid/Board(Clone)\"";
        /// <summary>
        /// Leaves the quote open; callers add a child name and the closing quote.
        /// </summary>
        const string Reply = "call \"UI Root/UI042_MailList/MailReplyObj/";
        // A boss fight: the Carrot Knight placed on tile 11, moved to 7 beside the boss (tile 8), and its attack.
        static readonly string[] Fight = { "call \"UI Root/UI003_Battle\" OnCharacterClick \"UI Root/UI003_Battle/MainPanel/Players/Player/0\"",
            "tap \"Map_01(Clone)/11\"", "frames 30", "tap \"Map_01(Clone)/7\"", "frames 100", "tap \"Map_01(Clone)/8\"", "frames 300" };

        /// <summary>
        /// Empty until the server hands out a code; Town waits on this.
        /// </summary>
        static string Code => GameMain.saveData.Inherit_Code;

        /// <summary>The boss HP setting a test gave is dropped after it.</summary>
        public void Dispose() => System.Environment.SetEnvironmentVariable("GAME_BOSS_HP", null);

        /// <summary>Runs frames until the server's answer has shown (a reply comes in real time, frames run faster).</summary>
        static void Until(System.Func<bool> shown)
        {
            // At most 200 × 6 = 1200 frames. On timeout it returns quietly, so the next assertion
            // is what fails.
            for (int i = 0; i < 200 && !shown(); i++) Play.Type("frames 6");
        }

        /// <summary>A new profile past the first tutorial, bound as Mika with password 1234 unless not asked, in the town (slime on 5222).</summary>
        static void Town(bool bound = true)
        {
            Play.FirstCamp();
            // Marks the first tutorial done so the hub can be reached.
            GameMain.saveData.NewTeachIsOvered_1 = true;
            Play.Type("call \"UI Root/UI014_LocalCamp\" Back", "frames 60");
            if (bound)
            {
                Play.Type("call \"UI Root/UI002_Main\" BindSetting \"UI Root/UI002_Main/UpPanel/SetObj\" \"UI Root/UI002_Main/UpPanel/SetObj\"");
                Until(() => Play.Active("UI Root/UI000_Common/InheritPanel"));
                Play.Type(Common + "TakeHomePage");
                // TakeHomePage asks the server for a code, and binding needs that code.
                Until(() => Code != "");
                Play.Type("call \"UI Root/UI000_Common/InheritPanel/BindHomePage/InputName\" set_value Mika",
                    "call \"UI Root/UI000_Common/InheritPanel/BindHomePage/InputPwd\" set_value 1234", Common + "SendBind");
                Until(() => Play.Active("UI Root/UI000_Common/InheritPanel/BindOKPage/NameLabel"));
                Play.Type(Common + "BindCompleteConfirm", Common + "CloseInheritPanel");
            }
            Play.Type("call \"UI Root/UI002_Main\" OpenTown");
            // Mail is checked before the town tutorial is dismissed, because the camp asks the
            // server for mail on start.
            MailChecked();
            Play.Type("call \"UI Root/UI030_NewLession\" EndLessionClick");
        }

        /// <summary>Leaves the town for the hub and comes back: the camp starts again and asks for new mail.</summary>
        static void ReenterTown()
        {
            Play.Type("call \"UI Root/UI014_LocalCamp\" Back", "frames 60", "call \"UI Root/UI002_Main\" OpenTown");
            MailChecked();
        }

        /// <summary>
        /// Null while tile 5225 is not built yet.
        /// </summary>
        static GameObject Decoration() => Play.Find("MapOriginPos/5225")?.GetComponent<HexCellLocal>().GetDecorate();

        static string Mailbox() => Decoration()?.name;

        /// <summary>Runs the camp's start until its new-mail question is answered (the post tile's first mailbox is replaced);
        /// the camp sends nothing else to the server before that.</summary>
        static void MailChecked()
        {
            GameObject first = null;
            // First waits up to 600 frames for the post tile's initial mailbox model.
            for (int i = 0; i < 600 && first == null; i++) { Play.Type("frames 1"); first = Decoration(); }
            // The mail answer swaps that model, so a different object means the answer has
            // arrived.
            Until(() => Decoration() != first);
        }

        static void Walk(params int[] tiles)
        {
            // 16 frames per step let each move finish before the next tap.
            foreach (int tile in tiles) Play.Type("tap MapOriginPos/" + tile, "frames 16");
        }

        /// <summary>The world boss tile 5219, two steps west of the slime (from a new town unless already there).</summary>
        static void BossPage(bool inTown = false)
        {
            if (!inTown) Town();
            Walk(5221, 5220);
            Play.Type("tap MapOriginPos/5219");
            // Waits for either the page or a refusal dialog, as in the unbound case.
            Until(() => Play.Active("UI Root/UI032_WorldBossMainPage/BossHpLable") || Play.ShownDialog() != null);
            Play.Type("frames 2");   // the boss model comes a frame later
        }

        /// <summary>The battle button; the fight is set up once its start banner has run.</summary>
        static void ToBattle()
        {
            Play.Type(Boss + "ToWorldBattle");
            Until(() => Play.ShownDialog() != null || StageInfo.Inst != null);
            // No dialog means the battle began; 400 frames let the start banner finish.
            if (Play.ShownDialog() == null) Play.Type("frames 400");
        }

        /// <summary>The post tile 5225, two steps east of the slime.</summary>
        static void MailList()
        {
            Walk(5223, 5224);
            Play.Type("tap MapOriginPos/5225");
            Until(() => Play.Active("UI Root/UI042_MailList/MialList"));
        }

        /// <summary>A post to the server stand-in, as another device running the game sends it.</summary>
        static string Post(string php, params (string key, string value)[] fields)
        {
            // One client per call, disposed at the end; .Result blocks until the answer arrives.
            using var http = new HttpClient();
            var form = new FormUrlEncodedContent(fields.Select(f => new KeyValuePair<string, string>(f.key, f.value)));
            return http.PostAsync($"http://127.0.0.1:{Player.Boot.ServerPort}/game/{php}", form).Result.Content.ReadAsStringAsync().Result;
        }

        /// <summary>A second player, bound on the server through C1's two save.php calls (password 0000); returns its code.</summary>
        static string Other(string name)
        {
            // A first save.php call with code "0" returns a new code, and the second sets that
            // code's password and name.
            string code = Post("save.php", ("code", "0"));
            Post("save.php", ("code", code), ("password", "0000"), ("name", name));
            return code;
        }

        /// <summary>A boss fight's report (attackBoss.php), as UI003_Battle sends it at the end of a battle.</summary>
        static void Attack(string code, int damage) => Post("attackBoss.php", ("code", code), ("damage", damage.ToString()));

        /// <summary>
        /// Uses password 0000, so the sender must be a player made by Other.
        /// </summary>
        static string SendMail(string from, string to, string title) =>
            Post("mail.php", ("code", from), ("password", "0000"), ("addressee", to), ("title", title), ("content", "Hello"));

        /// <summary>The operator's gift mail to Mika (mail.php without a code), as the README's curl posts it.</summary>
        static string Gift(string items) =>
            Post("mail.php", ("sender", "Operator"), ("addressee", "Mika"), ("title", "Gift"), ("content", "Hello"), ("item", items));

        /// <summary>
        /// Waits for any dialog, whatever its text.
        /// </summary>
        static void Answered() => Until(() => Play.ShownDialog() != null);

        const string Page = "UI Root/UI032_WorldBossMainPage/";

        [Fact]
        public void BossPageShowsTheServersBossTimersAndDamageRanking()
        {
            Town();
            // Nora's 700 damage is recorded before the page opens: 100000 − 700 = 99300.
            Attack(Other("Nora"), 700);
            BossPage(inTown: true);
            Assert.Equal("Carrot Knight", Play.Label(Page + "UpPanel/TitleLabel"));
            Assert.Equal("99300", Play.Label(Page + "BossHpLable"));
            Assert.Equal("100000", Play.Label(Page + "BossMaxHpLable"));
            // The pattern allows for a few seconds passing before the label is read.
            Assert.Matches("^(23:00:00|22:59:5[0-9])$", Play.Label(Page + "BossTimeLabel"));   // 23 hours from the boss's start
            Assert.Equal("100+", Play.Label(Page + "RankOurObj/RankTitle"));   // no fight yet: no rank
            Assert.Equal("Mika", Play.Label(Page + "RankOurObj/RankLabel"));
            Assert.False(Play.Active(Page + "BossNextTimeLabel"));            // free to fight now
            Assert.Equal("Nora", Play.Label(Page + "BoardLists/Scroll View/Grid/Board(Clone)/Name"));
            Assert.Equal("700", Play.Label(Page + "BoardLists/Scroll View/Grid/Board(Clone)/Dmg"));
            Assert.NotNull(Play.Find("monster_002(Clone)"));   // the boss model

            Play.Type(Boss + "OpenQuestion");
            Assert.Equal(Play.Text(50506), Play.Label(Page + "QuesPanel/Labels/0"));
            // Back returns to the camp and removes the boss model.
            Play.Type(Boss + "CloseQuestion", Boss + "Back", "frames 90");
            Assert.True(Play.Active("UI Root/UI014_LocalCamp"));
            Assert.Null(Play.Find("monster_002(Clone)"));
        }

        [Fact]
        public void BossPageNeedsABoundAccount()
        {
            Town(bound: false);
            BossPage(inTown: true);
            // Without a bound account the page refuses with text 50434 and stays closed.
            Assert.Equal(Play.Text(50434), Play.ShownDialog());
            Assert.False(Play.Active("UI Root/UI032_WorldBossMainPage"));
        }

        [Fact]
        public void BossFightReportsItsDamageAndAKillEarnsASoulStone()
        {
            Town();
            // 100000 − 99990 leaves 10 HP.
            Attack(Other("Nora"), 99990);   // 10 HP left: this fight can finish the boss
            BossPage(inTown: true);
            ToBattle();
            // Energy is taken when the battle starts.
            Assert.Equal(18, GameMain.saveData.Energy);
            Assert.Equal(EnumState.enumBattleType.WorldBoss, GameMain.Inst.BattleType);
            Assert.Equal("10", Play.Label("UI Root/UI003_Battle/MainPanel/Enemys/0/hp_label"));

            Play.Type(Fight);
            // The kill screen shows one soul stone, and the save gets it.
            Assert.True(Play.Active("UI Root/UI003_Battle/GameWinWorldBoss/Bgs/BossDead"));
            Assert.Equal("1", Play.Label("UI Root/UI003_Battle/GameWinWorldBoss/Bgs/BossDead/CountLabel"));
            Assert.Equal(1, GameMain.saveData.SoulStone);

            Until(() => Play.Active("UI Root/UI003_Battle/GameWinWorldBoss/Contant/NextBtn"));   // the server took the report
            Play.Type("call \"UI Root/UI003_Battle\" LeaveToLocal");
            Until(() => Play.Active(Page + "BossHpLable"));
            Assert.Equal("0", Play.Label(Page + "BossHpLable"));
            Assert.Equal("BOSS_win", Play.Sprite(Page + "UpPanel/BossSuccess/Icon"));
            // The fight deals 12 elsewhere, but only 10 is recorded, matching the HP that was
            // left.
            Assert.Equal("10", Play.Label(Page + "RankOurObj/DmgLabel"));
            // Second place behind Nora's 99990.
            Assert.Equal("2", Play.Label(Page + "RankOurObj/RankTitle"));
            Assert.True(Play.Active(Page + "UnderPanel/RewardObj"));   // the fallen boss's reward waits
        }

        [Fact]
        public void LeavingABossFightReportsTheDamageAndTheNextTryWaits()
        {
            BossPage();
            ToBattle();
            Play.Type(Fight);
            // The fight's 12 damage brings the in-battle label from 5000 to 4988, while the
            // server's total goes from 100000 to 99988.
            Assert.Equal("4988", Play.Label("UI Root/UI003_Battle/MainPanel/Enemys/0/hp_label"));

            // Leaving a boss fight counts as a loss: the damage so far still goes to attackBoss.php.
            Play.Type("call \"UI Root/UI003_Battle\" OnCheckLeaveGame \"UI Root/UI003_Battle/MainPanel/Gizmo/TurnInfo/SetObj\"",
                "tap \"UI Root/UI000_Common/QuesConfirmDialog/Yes\"");
            Until(() => Play.Active("UI Root/UI003_Battle/GameLoseWorldBoss/Contant/NextBtn"));
            Play.Type("call \"UI Root/UI003_Battle\" LeaveToLocal");
            Until(() => Play.Active(Page + "BossHpLable"));
            Assert.Equal("99988", Play.Label(Page + "BossHpLable"));
            // The leave still reports the 12 damage.
            Assert.Equal("12", Play.Label(Page + "RankOurObj/DmgLabel"));
            Assert.Equal("1", Play.Label(Page + "RankOurObj/RankTitle"));
            // Minutes and seconds; a second may pass before the label is read.
            Assert.Matches("^(01:00|00:59)$", Play.Label(Page + "BossNextTimeLabel"));   // an hour's wait

            // The server holds the next try back for an hour.
            Play.Type(Boss + "ToWorldBattle");
            Answered();
            // The refusal leaves energy at 18, taking nothing.
            Assert.Equal(Play.Text(50436), Play.ShownDialog());
            Assert.Equal(18, GameMain.saveData.Energy);
        }

        [Theory]
        [InlineData("boss dead", 50438)]
        [InlineData("no energy", 50478)]
        public void BossBattleIsRefusedBeforeItStarts(string why, int message)
        {
            BossPage();
            // Empties the boss after the page has opened, so only the server knows it has fallen.
            if (why == "boss dead") Attack(Other("Nora"), 100000);
            if (why == "no energy")
            {
                GameMain.saveData.Energy = 1;
                // Energy of 1 with no regained point yet falls short of a battle's cost.
                GameMain.saveData.EnergyLessPointTime = System.DateTime.Now.Ticks;   // spent just now: no point back yet
            }
            int energy = GameMain.saveData.Energy;

            Play.Type(Boss + "ToWorldBattle");
            Answered();
            Assert.Equal(Play.Text(message), Play.ShownDialog());
            // A refused start takes no energy.
            Assert.Equal(energy, GameMain.saveData.Energy);
            Assert.True(Play.Active("UI Root/UI032_WorldBossMainPage"));
        }

        [Fact]
        public void WatchingAnAdLiftsTheWaitForTheNextTry()
        {
            BossPage();
            // Attacking under Mika's own code makes the server hold back the next try.
            Attack(Code, 300);   // an earlier fight: the next one waits an hour

            Play.Type(Boss + "ViewADs");
            // The damage label showing 300 proves the page has reloaded from the server.
            Until(() => Play.Label(Page + "RankOurObj/DmgLabel") == "300");   // the page reopens with fresh data
            Assert.False(Play.Active(Page + "BossNextTimeLabel"));
            ToBattle();
            Assert.Null(Play.ShownDialog());
            Assert.Equal(EnumState.enumBattleType.WorldBoss, GameMain.Inst.BattleType);
            Assert.Equal(18, GameMain.saveData.Energy);
        }

        [Fact]
        public void RankingListsScoresBestFirstWithOwnRank()
        {
            BossPage();
            Attack(Other("Nora"), 900);
            // Raw damage 900 and 400; the list shows scores, not damage.
            Attack(Code, 400);

            const string Ranking = "UI Root/UI033_WorldBossRanking/";
            Play.Type(Boss + "ToWorldRankPage");
            Until(() => Play.Active(Ranking + "UpPanel/RankingLabel"));
            // Pairs each Name label under the grid with its sibling Score, in hierarchy order.
            string rows = string.Join(" ", Play.Find(Ranking + "BoardLists/Scroll View/Grid").GetComponentsInChildren<Transform>()
                .Where(t => t.name == "Name").Select(t => t.GetComponent<UILabel>().text + "=" + t.parent.Find("Score").GetComponent<UILabel>().text));
            Assert.Equal("Nora=10 Mika=8", rows);
            Assert.Equal("2", Play.Label(Ranking + "UpPanel/RankingLabel"));
            Assert.Equal("8", Play.Label(Ranking + "UpPanel/ScoreLabel"));

            Play.Type("call \"UI Root/UI033_WorldBossRanking\" ToWorldBattlePage");
            Until(() => Play.Active(Page + "BossHpLable"));
            Assert.False(Play.Active("UI Root/UI033_WorldBossRanking"));
        }

        [Fact]
        public void RewardListAndClaimAfterTheBossFalls()
        {
            // The server reads this for the boss's HP; Dispose clears it afterwards.
            System.Environment.SetEnvironmentVariable("GAME_BOSS_HP", "10");   // one fight fells the boss
            BossPage();
            Play.Type(Boss + "ToRewardPage", "frames 60");
            const string List = "UI Root/UI034_WorldBossBonusList/BoardList/";
            // Board1 is the reward row for ranks 2 to 3.
            Assert.Equal("2-3", Play.Label(List + "Board1/TitleLabel"));
            Assert.Equal("8", Play.Label(List + "Board1/stoneLabel"));
            Assert.Equal("12", Play.Label(List + "Board1/SoulLabel"));

            Play.Type("call \"UI Root/UI034_WorldBossBonusList\" Back", "frames 60");
            ToBattle();
            Play.Type(Fight);
            Until(() => Play.Active("UI Root/UI003_Battle/GameWinWorldBoss/Contant/NextBtn"));
            Play.Type("call \"UI Root/UI003_Battle\" LeaveToLocal");
            Until(() => Play.Active(Page + "UnderPanel/RewardObj/StoneLabel"));
            Assert.Equal("BOSS_win", Play.Sprite(Page + "UpPanel/BossSuccess/Icon"));
            // With no other fighter Mika ranks first, which pays 10 stones and 15 souls.
            Assert.Equal("10", Play.Label(Page + "UnderPanel/RewardObj/StoneLabel"));   // Mika felled it alone: first
            Assert.Equal("15", Play.Label(Page + "UnderPanel/RewardObj/SoulLabel"));
            Assert.False(Play.Active(Page + "BattleObj"));

            // Souls arrive as monsters with ID 10002 in CatchPack, so the count taken before the
            // claim is the baseline.
            int bosses = GameMain.Inst.CatchPack.Values.Count(m => m.MData.ID == 10002);
            Play.Type(Boss + "GetReward");
            Answered();
            Assert.Equal(Play.Text(50418), Play.ShownDialog());
            // One stone from the kill plus the reward's 10.
            Assert.Equal(1 + 10, GameMain.saveData.SoulStone);   // the kill's stone and the reward's
            Assert.Equal(bosses + 15, GameMain.Inst.CatchPack.Values.Count(m => m.MData.ID == 10002));

            // Once taken, the server has nothing left to give: the page reopens without the reward.
            Play.Type(Common + "CloseConfirmDialog");
            Until(() => !Play.Active(Page + "UnderPanel/RewardObj"));
            // The battle controls come back once the reward is gone.
            Assert.True(Play.Active(Page + "BattleObj"));
        }

        [Fact]
        public void SoulStonesBuyTheWeeksMonstersAndPayForTheGacha()
        {
            Town();
            Gift("[{\"category\":\"3\",\"amount\":60}]");   // the operator's 60 soul stones, taken at the post
            MailList();
            // MailReceiveClick takes the attachments of the mail currently open.
            Play.Type(Mail + "MailClick" + Slot, "frames 30", Mail + "MailReceiveClick");
            Answered();
            Play.Type(Common + "CloseConfirmDialog", Mail + "CloseMailReadPage", Mail + "Back", "frames 60");
            // Walks back to the slime tile, which is where BossPage starts its walk.
            Walk(5224, 5223, 5222);
            BossPage(inTown: true);
            const string Shop = "UI Root/UI035_WorldBossExchange/";
            const string Exchange = "call \"UI Root/UI035_WorldBossExchange\" ";
            Play.Type(Boss + "ToExchangerPage", "frames 40");
            Assert.Equal("60", Play.Label(Shop + "UpBoard/StoneAmountLabel"));
            Assert.Equal("Pepper Imp", Play.Label(Shop + "UpBoard/ExchangeItems/2/TitleLabel"));   // this week's third offer
            Assert.Equal("x15", Play.Label(Shop + "UpBoard/ExchangeItems/2/CountLabel"));
            // Stock is read from the label, and the loop below runs that many buys.
            int stock = int.Parse(Play.Label(Shop + "UpBoard/ExchangeItems/2/RemainedLabel"));

            // Each buy takes 15 stones and one from the stock; the first gives the monster, the next ones evolve it.
            for (int i = 1; i <= stock; i++)
            {
                // Index 2 is the third offer.
                Play.Type(Exchange + "ToExchange 2", "frames 70", Exchange + "CloseGetPage", "frames 70");
                // After buy i, 60 − 15 × i stones remain; the first buy leaves 45.
                Assert.Equal((60 - 15 * i).ToString(), Play.Label(Shop + "UpBoard/StoneAmountLabel"));
                Assert.Equal((stock - i).ToString(), Play.Label(Shop + "UpBoard/ExchangeItems/2/RemainedLabel"));
            }
            // The first buy gives monster 10080 and each later buy evolves it, so EvoCount = stock
            // − 1.
            Assert.Equal(stock - 1, GameMain.Inst.PlayerPack[10080].Ability.EvoCount);
            Play.Type(Exchange + "ToExchange 2");
            Assert.Equal(Play.Text(50441), Play.ShownDialog());   // sold out
            Play.Type(Common + "CloseConfirmDialog", "frames 30", Exchange + "ToExchange 0");
            // Offer 0 costs 50 stones, more than the 60 − 15 × stock left.
            Assert.Equal(Play.Text(50476), Play.ShownDialog());   // 50 stones needed
            Assert.Equal(60 - 15 * stock, GameMain.saveData.SoulStone);

            // A draw costs 8 stones and gives one of the pool's monsters (or evolves it when owned).
            int owned = GameMain.Inst.PlayerPack.Count, evolved = GameMain.Inst.PlayerPack.Values.Sum(m => m.Ability.EvoCount);
            Play.Type(Common + "CloseConfirmDialog", "frames 30", Exchange + "ToSoulStoneGacha", "frames 70");
            Assert.Equal(52 - 15 * stock, GameMain.saveData.SoulStone);
            // Drops the 5-character "icon_" prefix to read the monster id.
            uint drawn = uint.Parse(Play.Sprite(Shop + "GachaPanel/Treasure/icon").Substring(5));
            Assert.Contains(drawn, new uint[] { 10182, 10166, 10161, 10112, 10079, 10028, 10037, 10007, 10008, 10009 });
            Assert.True(GameMain.Inst.PlayerPack.ContainsKey(drawn));
            // The rarity marker's child index is Rare − 1.
            Assert.True(Play.Active(Shop + "GachaPanel/Treasure/ChaRareObj/" + (DataTableManager.GetMonsterData(drawn).Rare - 1)));
            Assert.Equal(owned + evolved + 1, GameMain.Inst.PlayerPack.Count + GameMain.Inst.PlayerPack.Values.Sum(m => m.Ability.EvoCount));

            // Up to five more draws while at least 8 stones remain.
            for (int i = 0; i < 5 && GameMain.saveData.SoulStone >= 8; i++)   // more draws, down to fewer than 8 stones
                Play.Type(Exchange + "CloseGetPage", "frames 70", Exchange + "ToSoulStoneGacha", "frames 70");
            int left = GameMain.saveData.SoulStone;
            Play.Type(Exchange + "CloseGetPage", "frames 70", Exchange + "ToSoulStoneGacha");
            Assert.Equal(Play.Text(50476), Play.ShownDialog());
            Assert.InRange(left, 0, 7);
            // A refused draw takes no stones.
            Assert.Equal(left, GameMain.saveData.SoulStone);
        }

        [Fact]
        public void NewMailFlagListReadAndDelete()
        {
            Town();
            // With no mail the post shows the empty mailbox.
            Assert.Equal("mailboxPrefab(Clone)", Mailbox());
            SendMail(Other("Nora"), "Mika", "Hi");
            // Only a fresh camp start asks the server for mail again.
            ReenterTown();
            Assert.Equal("mailfullPrefab(Clone)", Mailbox());

            MailList();
            const string Row = "UI Root/UI042_MailList/MialList/Scroll View/Grid/Board(Clone)/";
            Assert.Equal("Hi", Play.Label(Row + "BoardTitleLabel"));
            Assert.Equal("Nora", Play.Label(Row + "BoardThemeLabel"));
            Assert.Equal("icon_mail", Play.Sprite(Row + "icon"));

            // Closed before readMail.php or deleteMail.php answers, the answer still applies to its mail.
            Play.Type(Mail + "MailClick" + Slot);
            Assert.Equal("Hello", Play.Label("UI Root/UI042_MailList/MailContentObj/ContentLabel"));
            Play.Type(Mail + "CloseMailReadPage");
            // The read is answered in the background, and the answer updates the mail after the
            // page is closed.
            Until(() => UI042_MailList.Inst.MailVos.mail[0].state == "2");
            Play.Type(Mail + "MailClick" + Slot, Mail + "CloseMailReadPage");
            // The row's icon changes only once the list is redrawn.
            Assert.Equal("mail_read", Play.Sprite(Row + "icon"));

            Play.Type(Mail + "MailClick" + Slot, Mail + "MailDeleteClick", Mail + "CloseMailReadPage");
            // The row disappears when the delete is answered, even though the page is already
            // closed.
            Until(() => Play.Find(Row + "icon") == null);
            Assert.Empty(UI042_MailList.Inst.MailVos.mail);
            Play.Type(Mail + "Back");
            Until(() => Mailbox() == "mailboxPrefab(Clone)");
            // The server also holds no mail for Mika.
            Assert.Contains("\"mail\":[]", Post("getMail.php", ("code", Code), ("password", "1234")));
        }

        [Fact]
        public void DeletingOneOfTwoReadMailsKeepsTheOtherListed()
        {
            Town();
            string nora = Other("Nora");
            SendMail(nora, "Mika", "First");
            SendMail(nora, "Mika", "Second");   // newest first: the list's first row
            MailList();
            const string Grid = "UI Root/UI042_MailList/MialList/Scroll View/Grid/";
            // Reads the older "First" (row #2), then opens "Second" (the first row) and deletes
            // it.
            Play.Type(Mail + "MailClick \"" + Grid + "Board(Clone)#2\"", "frames 30", Mail + "CloseMailReadPage",
                Mail + "MailClick" + Slot, "frames 30", Mail + "MailDeleteClick");
            Until(() => Play.Find(Grid + "Board(Clone)#2") == null);
            // The remaining row moves up and keeps its read icon.
            Assert.Equal("First", Play.Label(Grid + "Board(Clone)/BoardTitleLabel"));
            Assert.Equal("mail_read", Play.Sprite(Grid + "Board(Clone)/icon"));
        }

        [Fact]
        public void ClaimingAttachmentsRaisesBalancesOnceAndOnlyThenAllowsDelete()
        {
            Town();
            Gift("[{\"category\":\"1\",\"amount\":100},{\"category\":\"2\",\"amount\":50},{\"category\":\"3\",\"amount\":3}," +
                "{\"category\":\"4\",\"targetID\":\"10022\",\"amount\":2},{\"category\":\"5\",\"targetID\":\"50010\",\"amount\":1}]");
            int items = GameMain.Inst.ItemPack.Count;
            MailList();
            Play.Type(Mail + "MailClick" + Slot);
            Assert.Equal("icon_coin_mall", Play.Sprite("UI Root/UI042_MailList/MailContentObj/RewardObjs/1/Pic"));
            // Waits for the read answer to reach the mail's state.
            Until(() => UI042_MailList.Inst.MailVos.mail[0].state == "4");

            Play.Type(Mail + "MailDeleteClick");
            Answered();
            // Deleting is refused while attachments are untaken.
            Assert.Equal("非已讀信件 or 附帶物品未領取", Play.ShownDialog());   // items not taken yet

            Play.Type(Common + "CloseConfirmDialog", "frames 30", Mail + "MailReceiveClick");
            Answered();
            Assert.Equal(Play.Text(50069), Play.ShownDialog());
            Assert.Equal(5100, GameMain.saveData.Coin);
            // A new profile's 30 gold plus the gift's 50.
            Assert.Equal(80, GameMain.saveData.Gold);
            Assert.Equal(3, GameMain.saveData.SoulStone);
            // Two copies of 10022: the first gives the monster, the second evolves it once.
            Assert.Equal(1, GameMain.Inst.PlayerPack[10022].Ability.EvoCount);
            // The item attachment adds one entry to ItemPack.
            Assert.Equal(items + 1, GameMain.Inst.ItemPack.Count);
            Assert.Equal("80", Play.Label("UI Root/UI042_MailList/UpPanel/GoldLabel"));
            Assert.Equal("BTN_TURN2", Play.Sprite("UI Root/UI042_MailList/MailContentObj/ReceiveBtn/Background"));

            Play.Type(Common + "CloseConfirmDialog", "frames 30", Mail + "MailReceiveClick", "frames 120");
            // A second claim adds nothing.
            Assert.Equal(80, GameMain.saveData.Gold);   // taken once only

            Play.Type(Mail + "MailDeleteClick");
            // Once the attachments are claimed, the delete goes through.
            Until(() => Play.Find("UI Root/UI042_MailList/MialList/Scroll View/Grid/Board(Clone)/icon") == null);
            Assert.Empty(UI042_MailList.Inst.MailVos.mail);
        }

        [Fact]
        public void ReplyGoesToTheSenderForTenGold()
        {
            Town();
            string nora = Other("Nora");
            SendMail(nora, "Mika", "Hi");
            MailList();
            Play.Type(Mail + "MailClick" + Slot);
            Until(() => UI042_MailList.Inst.MailVos.mail[0].state == "2");
            Play.Type(Mail + "MailOrReplyClick");
            // Replying prefills the addressee with the sender's name.
            Assert.Equal("Nora", Play.Label("UI Root/UI042_MailList/MailReplyObj/InputNewName"));

            Play.Type(Reply + "InputTitleLabel\" set_text Thanks", Reply + "InputContentLabel\" set_text \"See you\"", Mail + "SendMailClick");
            Answered();
            Assert.Equal(Play.Text(50556), Play.ShownDialog());
            // A reply costs ten gold: 30 − 10 = 20.
            Assert.Equal(20, GameMain.saveData.Gold);
            Assert.Equal("20", Play.Label("UI Root/UI042_MailList/UpPanel/GoldLabel"));
            // The reply shows up in Nora's mail on the server.
            Assert.Contains("\"title\":\"Thanks\"", Post("getMail.php", ("code", nora), ("password", "0000")));
        }

        [Fact]
        public void SendingIsRefusedWithoutAddresseeTitleContentOrGold()
        {
            Town();
            MailList();
            Play.Type(Mail + "MailOrReplyClick");
            // Each case sets addressee, title, content and gold, then names the refusal text
            // expected.
            foreach (var (to, title, content, gold, message) in new[] {
                ("", "T", "C", 30, 50553),
                ("Nora", "", "C", 30, 50554),
                ("Nora", "T", "", 30, 50555),
                ("Nora", new string('t', 41), "C", 30, 50549),   // title over 40 bytes
                ("Nora", "T", new string('c', 201), 30, 50550),  // content over 200 bytes
                ("Nora", "T", "C", 9, 50103),
                ("Nora", "T", "C", 30, 50547) })                 // nobody is called Nora
            {
                GameMain.saveData.Gold = gold;
                Play.Type(Reply + "InputNewName\" set_text \"" + to + "\"", Reply + "InputTitleLabel\" set_text \"" + title + "\"",
                    Reply + "InputContentLabel\" set_text \"" + content + "\"", Mail + "SendMailClick");
                Answered();
                Assert.Equal(Play.Text(message), Play.ShownDialog());
                // The no-gold case's text must be this exact message.
                if (gold < 10) Assert.Equal("Not enough gold.", Play.ShownDialog());
                // No refusal takes any gold.
                Assert.Equal(gold, GameMain.saveData.Gold);
                // The dialog is closed before the next case sends.
                Play.Type(Common + "CloseConfirmDialog", "frames 30");
            }
        }
    }
}
