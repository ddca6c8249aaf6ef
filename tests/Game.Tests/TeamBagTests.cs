/*
 * Covers the team, roster, member details, nature-skill teaching, encyclopedia, town wish pools,
 * bag and capacity screens, each opened from a FirstCamp profile, mostly with "call GameMain
 * ShowUI". This file's Pick does not search: it taps the slot named by whatever id, uid or index
 * the test passes. Walk moves the slime tile by tile on the town map. BackToTown checks that
 * leaving a wish pool restores the town with the slime where it stood. Assertions compare labels
 * against string-table texts, save fields and GameMain's packs.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>Nature skills, encyclopedia, wish pools, teams, monsters, bag and capacity.</summary>
    public class TeamBagTests
    {
        /// <summary>
        /// Opens a quoted path that each caller completes and closes.
        /// </summary>
        const string Common = "\"UI Root/UI000_Common/";
        const string Details = "\"UI Root/UI009_MemberDetials \"";

        /// <summary>Puts the finger on a slot of a common pick panel and taps through, as its drag area does.</summary>
        static void Pick(string panel, object slot)
        {
            // The slot is put in the path through its ToString, so it must equal the child's
            // object name exactly (a uid or monster id for these grids).
            Play.Type("tap " + Common + panel + "/Item/Scroll View/Grid/" + slot + "\"", "call " + Common + panel + "\" ItemClick");
        }

        [Fact]
        public void TeamsBrowseAndAnEmptyTeamIsRefusedAsMain()
        {
            Play.FirstCamp();
            Play.Type("call GameMain ShowUI UI004_BattleTeam", "frames 30");
            Assert.Equal(Play.Text(50231), Play.Label("UI Root/UI004_BattleTeam/TeamLabel"));
            // The first team is the main one: label 50231 and the lit selection background.
            Assert.Equal("Line_Select", Play.Sprite("UI Root/UI004_BattleTeam/SelectBg"));
            // A swipe to the right over the team rotates it to the next member.
            Play.Type("touch 30 0", "call \"UI Root/UI004_BattleTeam\" OnCharaUpPress", "frames 2", "call \"UI Root/UI004_BattleTeam\" OnCharaUpRelease",
                "touch", "frames 20");
            // The HP label now shows monster 10003's HP, so the swipe moved to that member.
            Assert.Equal(GameMain.Inst.PlayerPack[10003].GetHp().ToString(), Play.Label("UI Root/UI004_BattleTeam/CharaInfo/ChaLHpabel"));

            Play.Type("call \"UI Root/UI004_BattleTeam\" ChangeTeamRight", "frames 40", "call \"UI Root/UI004_BattleTeam\" SetMainTeam");
            Assert.Equal(Play.Text(50232), Play.Label("UI Root/UI004_BattleTeam/TeamLabel"));
            Assert.Equal("Line_Select_Dark", Play.Sprite("UI Root/UI004_BattleTeam/SelectBg"));
            Assert.Equal(Play.Text(50236), Play.Dialog());
            // The next team is empty: it shows label 50232 with the dark background, SetMainTeam
            // is refused with 50236, and the main index stays 0.
            Assert.Equal(0, GameMain.saveData.NowPartyIndex);
        }

        [Fact]
        public void EditTeamPicksFreeMonstersRemovesAndBecomesMain()
        {
            Play.FirstCamp();
            // Puts 10005 in a search area, which takes it out of the monsters that can be picked.
            GameMain.saveData.SearchAreaData[0].SearchAreaMonsterID[0] = 10005;
            Play.Type("call GameMain ShowUI UI004_BattleTeam", "frames 30", "call \"UI Root/UI004_BattleTeam\" ChangeToIndex 1", "frames 40",
                "call \"UI Root/UI004_BattleTeam\" EditPress", "frames 5");
            Pick("MonsPanel", 10004);
            Pick("MonsPanel", 10005);
            Pick("MonsPanel", 10003);
            // Picks fill team 1's five places in order. 10005 is skipped, and unused places stay
            // 0.
            Assert.Equal(new uint[] { 10004, 10003, 0, 0, 0 }, GameMain.Inst.Partys[1].ToArray());
            Assert.Equal("icon_10003", Play.Sprite("UI Root/UI007_TeamEdit/Team/1/Pic"));

            Play.Type("call \"UI Root/UI007_TeamEdit\" RemoveMaterial 0", "call \"UI Root/UI007_TeamEdit\" OKPress", "frames 40",
                "call \"UI Root/UI004_BattleTeam\" SetMainTeam");
            // Removing place 0 moves 10003 up to the front. After OK, the team can become main
            // (index 1) and its background turns lit.
            Assert.Equal(new uint[] { 10003, 0, 0, 0, 0 }, GameMain.Inst.Partys[1].ToArray());
            Assert.Equal(1, GameMain.saveData.NowPartyIndex);
            Assert.Equal("Line_Select", Play.Sprite("UI Root/UI004_BattleTeam/SelectBg"));
        }

        [Fact]
        public void RosterOpensMonsterDetails()
        {
            Play.FirstCamp();
            Play.Type("call GameMain ShowUI UI020_HeroShow", "frames 5");
            Pick("MonsPanel", 10005);
            Play.Type("frames 30");
            Assert.Equal("Rice Archer", Play.Label("UI Root/UI009_MemberDetials /UpPanel/TitleLabel"));
            Assert.Equal("45", Play.Label("UI Root/UI009_MemberDetials /RightInfo/HpLabel"));
            // The details screen shows a 3D model; the touch checks below need it.
            Assert.NotNull(UI009_MemberDetials.Inst.CharacModel);

            // A drag turns the model and is no click; a press without a drag makes it attack (its race's cry).
            Quaternion before = UI009_MemberDetials.Inst.CharacModel.transform.rotation;
            Play.Type("touch 0 0", "call " + Details + " Charac3DPress", "touch 30 0", "frames 5", "call " + Details + " Charac3DRelease",
                "call " + Details + " Charac3DClick", "touch");
            // Pressing, moving 30 units and releasing counts as a drag: the model turns and the
            // 5001 cry does not play.
            Assert.NotEqual(before, UI009_MemberDetials.Inst.CharacModel.transform.rotation);
            Assert.NotEqual("5001", SoundManager.Inst.ASource.clip?.name);
            Play.Type("touch 0 0", "call " + Details + " Charac3DPress", "call " + Details + " Charac3DRelease", "call " + Details + " Charac3DClick", "touch");
            // A press and release with no move counts as a click, and the 5001 clip plays.
            Assert.Equal("5001", SoundManager.Inst.ASource.clip.name);

            // Level 10 adds HP1 / 10 for each multiple of 5 and of 2 reached: 45 + 9 x 1.152 + (2 + 5) x 4.5.
            GameMain.Inst.PlayerPack[10005].Ability.Lv = 10;
            // Going back and reopening makes the details screen use the new level: 45 + 10.368 +
            // 31.5 = 86.868, shown as 86.
            Play.Type("call " + Details + " Back", "frames 30");
            Pick("MonsPanel", 10005);
            Play.Type("frames 30");
            Assert.Equal("86", Play.Label("UI Root/UI009_MemberDetials /RightInfo/HpLabel"));
        }

        [Fact]
        public void AdvanceTierChecksLevelMoneyAndFragments()
        {
            Play.FirstCamp();
            Play.Type("call GameMain ShowUI UI020_HeroShow", "frames 5");
            Pick("MonsPanel", 10005);
            Play.Type("frames 30", "call " + Details + " AdvanceClick");
            // At its starting level the monster cannot advance: string 50528.
            Assert.Equal(Play.Text(50528), Play.Dialog());

            PlayerAbility ab = GameMain.Inst.PlayerPack[10005].Ability;
            ab.Lv = 100;
            GameMain.saveData.Coin = 9999;
            Play.Type("call " + Details + " AdvanceClick");
            // At level 100 with 9999 coins it is refused with 50102; the next step shows the cost
            // is 10000.
            Assert.Equal(Play.Text(50102), Play.Dialog());

            GameMain.saveData.Coin = 20000;
            Play.Type("call " + Details + " AdvanceClick");
            Assert.Equal(1, ab.Tier);
            // With 20000 coins it advances to tier 1 for 10000 coins, and the HP label follows
            // GetHp, which is no longer 45.
            Assert.Equal(10000, GameMain.saveData.Coin);
            Assert.Equal(GameMain.Inst.PlayerPack[10005].GetHp().ToString(), Play.Label("UI Root/UI009_MemberDetials /RightInfo/HpLabel"));
            Assert.NotEqual("45", Play.Label("UI Root/UI009_MemberDetials /RightInfo/HpLabel"));

            ab.Tier = 5;
            GameMain.saveData.Gold = 99;
            Play.Type("call " + Details + " AdvanceClick");
            // From tier 5 an advance needs gold: 99 is refused with 50103, and 100 gets the 50494
            // dialog instead.
            Assert.Equal(Play.Text(50103), Play.Dialog());
            GameMain.saveData.Gold = 100;
            Play.Type("call " + Details + " AdvanceClick");
            Assert.Equal(Play.Text(50494), Play.Dialog());
            ab.Tier = 10;
            Play.Type("call " + Details + " AdvanceClick");
            // At tier 10 the 50235 dialog is shown.
            Assert.Equal(Play.Text(50235), Play.Dialog());
        }

        [Fact]
        public void TeachNatureSkillMovesItFromThePackToTheMonster()
        {
            Play.FirstCamp();
            Play.Type("call GameMain ShowUI UI023_AbilitySelectHero", "frames 5", "call \"UI Root/UI023_AbilitySelectHero\" OKPress");
            // OKPress before any monster is chosen is refused with Tip020.
            Assert.Equal(Play.Text((int)LocalLabelID.Tip020), Play.Dialog());

            Pick("MonsPanel", 10002);
            Play.Type("call \"UI Root/UI023_AbilitySelectHero\" OKPress", "frames 5");
            uint uid = 0;
            // Finds the pack uid of a 80005 skill; Pick needs the uid because the ability grid's
            // slots are named by it.
            foreach (NatureAbilityUnit n in GameMain.Inst.NaturePack.Values) if (n.ID == 80005) uid = n.Uid;
            Pick("AbilityPanel", uid);
            // Confirms the skill, then the monster, and ends on the monster's details.
            Play.Type("call \"UI Root/UI024_AbilitySelectToMon\" NextConfirm", "frames 5", "call \"UI Root/UI019_EatChoseMon\" OKPress", "frames 30");
            Assert.Equal(80005u, GameMain.Inst.PlayerPack[10002].Ability.NartualSkill);
            Assert.Equal(6, GameMain.Inst.NaturePack.Count);
            // The taught skill's unit leaves the pack, so 6 entries remain.
            Assert.False(GameMain.Inst.NaturePack.ContainsKey(uid));
            Assert.Equal("Nature Skill : Attack Up", Play.Label("UI Root/UI009_MemberDetials /AbilityInfoTitle"));
        }

        [Fact]
        public void EncyclopediaListsEveryMonsterAndOpensOnlyOwnedOnes()
        {
            Play.FirstCamp();
            Play.Type("call GameMain ShowUI UI043_Illustrated", "frames 5");
            int listed = 0, book = 0;
            foreach (MonItemSlot s in MonItemManager.Inst.GetMonItemSlots()) if (s.mUnit != null && s.gameObject.activeSelf) listed++;
            // Monsters of rarity 9 are left out of the book, so the count of active, filled slots
            // must equal the count of every other monster.
            foreach (MonsterData m in DataTableManager.GetAllMonsterData().Values) if (m.Rare != 9) book++;
            Assert.Equal(book, listed);

            Pick("MonsPanel", 10046);
            // 10046 is not owned, so its slot does not open details.
            Assert.False(Play.Find("UI Root/UI044_IllustratorDetials").activeSelf);
            Pick("MonsPanel", 10003);
            Play.Type("frames 30");
            // An owned monster opens its details and hides the list.
            Assert.False(Play.Find("UI Root/UI043_Illustrated").activeSelf);
            Assert.Equal("Eggplant Lancer", Play.Label("UI Root/UI044_IllustratorDetials/UpPanel/TitleLabel"));
        }

        /// <summary>Taps each town tile in turn and lets the slime arrive.</summary>
        static void Walk(params int[] tiles)
        {
            // Sixteen frames per tile let the slime arrive before the next tap.
            foreach (int tile in tiles) Play.Type("tap MapOriginPos/" + tile, "frames 16");
        }

        /// <summary>Back from a wish pool: the pool and its list are gone and the town is shown, the slime still on its tile.</summary>
        static void BackToTown(string pool, string list, string tile)
        {
            Play.Type("call \"UI Root/" + pool + "\" Back", "frames 60");
            Assert.False(Play.Active("UI Root/" + pool));
            Assert.False(Play.Active("UI Root/UI000_Common/" + list));
            Assert.Equal("Town", Play.Label("UI Root/UI014_LocalCamp/UpPanel/TitleLabel"));
            Assert.True(Play.Active("UI Root/UI014_LocalCamp"));
            // Checks the town tile the slime stands on, which the test passes by name.
            Assert.Equal(tile, LocalCampStage.Inst.SlimeUint.Cell.name);
        }

        [Fact]
        public void WishPoolsInTownListBagAndNatureSkillsWithWishValuesAndLeadBack()
        {
            Play.FirstCamp();
            GameMain.saveData.NewTeachIsOvered_1 = true;
            Play.Type("call \"UI Root/UI014_LocalCamp\" Back", "frames 40", "call \"UI Root/UI002_Main\" OpenTown", "frames 200",
                "call \"UI Root/UI030_NewLession\" EndLessionClick");
            // Reaching 5210 opens the item wish pool; the slime stays on 5220, the tile before it,
            // as BackToTown checks.
            Walk(5221, 5220, 5210);
            Play.Type("frames 30");
            Assert.True(Play.Active("UI Root/UI000_Common/ItemWishPoolPanel"));
            foreach (ItemUnit iu in GameMain.Inst.ItemPack.Values)
            {
                // Only rarities 1 and 5 are checked, with wish values 1 and 32.
                string expected = iu.Rare == 1 ? "1" : iu.Rare == 5 ? "32" : null;
                if (expected != null)
                    Assert.Equal(expected, Play.Label("UI Root/UI000_Common/ItemWishPoolPanel/Item/Scroll View/Grid/" + iu.Uid + "/WishPoolLabel"));
            }
            BackToTown("UI038_ItemWishPool", "ItemWishPoolPanel", "5220");

            // Walks from 5220 across the town; reaching 5206 opens the nature-skill pool while the
            // slime stays on 5215.
            Walk(5221, 5222, 5223, 5224, 5215, 5206);
            Play.Type("frames 30");
            foreach (NatureAbilityUnit n in GameMain.Inst.NaturePack.Values)
                if (n.ID == 80085)
                    Assert.Equal("32", Play.Label("UI Root/UI000_Common/NSkillWishPoolPanel/Item/Scroll View/Grid/" + n.Uid + "/WishPoolLabel"));
            BackToTown("UI039_NSkillWishPool", "NSkillWishPoolPanel", "5215");
        }

        [Fact]
        public void BagSellsAndUsesItemsAndRefusesNone()
        {
            Play.FirstCamp();
            Play.Type("call GameMain ShowUI UI010_WorldBag", "frames 5");
            uint coinItem = 0, buffItem = 0;
            foreach (ItemUnit iu in GameMain.Inst.ItemPack.Values)
            {
                // Grid slots are named by uid, so the uids of the 50028 and 50029 stacks are
                // looked up.
                if (iu.ID == 50028) coinItem = iu.Uid;
                if (iu.ID == 50029) buffItem = iu.Uid;
            }
            Pick("ItemPanel", coinItem);
            Play.Type("call \"UI Root/UI010_WorldBag\" MinusSliderClick", "call \"UI Root/UI010_WorldBag\" SellOut");
            // Lowering the slider and selling is refused with string 50243.
            Assert.Equal(Play.Text(50243), Play.Dialog());

            Play.Type("call \"UI Root/UI010_WorldBag\" PlusSliderClick", "call \"UI Root/UI010_WorldBag\" SellOut", "frames 2");
            // Raising it again and selling pays 300 coins (5000 → 5300) and leaves 27 bag entries
            // out of 200.
            Assert.Equal(5300, GameMain.saveData.Coin);
            Assert.Equal("27 / 200", Play.Label("UI Root/UI010_WorldBag/UpPanel/AmountLabel"));
            Assert.Equal("You sold it for 300 coins.", Play.Label("UI Root/UI010_WorldBag/UnderPanel/MoneyPlusPool/MoneyPlusLabel(Clone)"));

            Pick("ItemPanel", buffItem);
            Play.Type("call \"UI Root/UI010_WorldBag\" SellOut");
            // SellOut on 50029 uses it instead of selling it. It records the item as in use and
            // removes its entry, leaving 26.
            Assert.Equal(50029u, GameMain.saveData.UseItemID);
            // 600,000,000 ticks is one minute, so the effect ends 29 to 30 minutes from now.
            Assert.InRange(GameMain.saveData.UseItemEndTime - System.DateTime.Now.Ticks, 29 * 600000000L, 30 * 600000000L);
            Assert.Equal(26, GameMain.Inst.ItemPack.Count);
        }

        [Theory]
        [InlineData("UI010_WorldBag", "UpPanel/AmountLabel", 100, "27 / 210")]
        [InlineData("UI018_EatCatchMon", "UpPanel/AmountLabel", 150, "4 / 210")]
        [InlineData("UI022_TeleportList", "TeleprtLimitLabel", 200, "0 / 14")]
        public void CapacityUpgradeCostsGoldUntilTheCap(string panel, string label, int cost, string after)
        {
            Play.FirstCamp();
            string path = "\"UI Root/" + panel + "\"";
            // The teleport list is not opened through ShowUI; it is opened directly.
            if (panel == "UI022_TeleportList") UI022_TeleportList.Inst.Open(); // as the town's teleport tile opens it
            else Play.Type("call GameMain ShowUI " + panel);
            Play.Type("frames 5", "call " + path + " PlusPeckClick");
            // The new profile lacks the gold, so each upgrade is refused with 50103.
            Assert.Equal(Play.Text(50103), Play.Dialog());

            GameMain.saveData.Gold = 1000;
            Play.Type("call " + path + " PlusPeckClick", "tap \"UI Root/UI000_Common/QuesConfirmDialog/Yes\"", "frames 2");
            Assert.Equal(1000 - cost, GameMain.saveData.Gold);
            // Confirming spends the case's cost and raises the limit: 200 → 210 for the bag and
            // catch lists, and 14 for teleports.
            Assert.Equal(after, Play.Label("UI Root/" + panel + "/" + label));

            GameMain.saveData.PeckLimitUpCount_Item = 10;
            GameMain.saveData.PeckLimitUpCount_CatchMon = 10;
            // Every counter is set to its cap, so whichever panel is under test, the next upgrade
            // is refused with 50566.
            GameMain.saveData.MapMarkExpandAmount = 5;
            Play.Type("call " + path + " PlusPeckClick");
            Assert.Equal(Play.Text(50566), Play.Dialog());
        }
    }
}
