/*
 * Drives the hub screen and its side panels with Play's typed commands and checks the visible
 * result, the live save in GameMain.saveData and, where the behaviour is about persistence, the
 * file read back by SaveLoadData.LoadData. Tests start from a hub save built by Play.ToHub,
 * optionally edited, then call the hub's button methods by name. Settings calls pass the
 * slide-out's tween and toggle sprite objects through the Set suffix, as the wired buttons do. The
 * energy and pause tests work on stored tick stamps and the mock notification manager rather than
 * waiting in real time.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>Hub, settings, language, tutorial, energy, pause/quit and notification.</summary>
    public class HubTests
    {
        /// <summary>
        /// Quoted because the path contains a space and is spliced into typed command lines.
        /// </summary>
        const string Hub = "\"UI Root/UI002_Main\"";
        // The settings slide-out's tween and toggle sprite, as the wired buttons pass them.
        const string Set = " \"UI Root/UI002_Main/UpPanel/SetObj\" \"UI Root/UI002_Main/UpPanel/SetObj\"";

        [Fact]
        public void HubOpensTheAreaClickedAndTheWorldMap()
        {
            Play.ToHub();
            // A fresh hub marks area 0 as new and shows background texture "0" behind the map.
            Assert.True(Play.Active("UI Root/UI002_Main/MainPanel/Worlds/0/NewIcon"));
            Assert.Equal("0", Play.Find("UI Root/UI002_Main/MainPanel/BgMask").GetComponent<UITexture>().mainTexture.name);

            // Harmless mistake: an object whose name is no world id of the hub is ignored.
            string output = Play.Type("call " + Hub + " AreaClick \"UI Root/UI031_GameEndPage/ClearVew/front/Board/Names/9\"" + Set, "frames 30");
            Assert.Equal("", output);
            Assert.False(Play.Active("UI Root/UI006_LocalMap"));

            // Clicking world 0 opens its local map, titled with the area's name.
            Play.Type("call " + Hub + " AreaClick \"UI Root/UI002_Main/MainPanel/Worlds/0\"" + Set, "frames 30");
            Assert.True(Play.Active("UI Root/UI006_LocalMap"));
            Assert.Equal("Greenfield", Play.Label("UI Root/UI006_LocalMap/Others/TitleNamr"));

            Play.Type("call " + Hub + " WorldMapOpen", "frames 30");
            Assert.False(Play.Active("UI Root/UI002_Main"));
            Assert.Equal("Black Sea", Play.Label("UI Root/UI005_WorldMap/Areas/8/NameLabel"));
        }

        [Theory]
        [InlineData(60001, false, "0")]
        [InlineData(60003, false, "0 1")]
        [InlineData(0, true, "0 1 2 3 4 5 6 7 8")]
        public void AreasOpenWithStageProgress(ushort newest, bool allCleared, string open)
        {
            Play.ToHub(s =>
            {
                // The all-cleared row ignores its newest value and uses the table's last stage as
                // both newest and completed.
                s.NewestStageID = allCleared ? DataTableManager.GetLastStage().ID : newest;
                if (allCleared) s.CompleteNewestStageID = s.NewestStageID;
            });
            // Collects the indices of the nine world buttons that are active, space-separated, in
            // order.
            string shown = string.Join(" ", Enumerable.Range(0, 9).Where(i => Play.Active("UI Root/UI002_Main/MainPanel/Worlds/" + i)));
            Assert.Equal(open, shown);
            // An area before the newest one is marked done, not new.
            Assert.Equal(open != "0", !Play.Active("UI Root/UI002_Main/MainPanel/Worlds/0/NewLabel"));
        }

        [Theory]
        [InlineData("OpenTown", "UI014_LocalCamp")]
        [InlineData("TeamOpen", "UI004_BattleTeam")]
        [InlineData("HeroOpen", "UI020_HeroShow")]
        [InlineData("BagOpen", "UI010_WorldBag")]
        [InlineData("EatOpen", "UI012_EatMain")]
        [InlineData("OpenExplore", "UI036_Explore")]
        [InlineData("OpenAttributeTrial", "UI040_AttributeTrial")]
        [InlineData("ShopOpen", "UI029_Shop")]
        public void HubButtonOpensItsPanel(string button, string panel)
        {
            Play.ToHub();
            // 120 frames let the hub hand over to the opened panel, which must replace the hub.
            Play.Type("call " + Hub + " " + button, "frames 120");
            Assert.True(Play.Active("UI Root/" + panel));
            Assert.False(Play.Active("UI Root/UI002_Main"));
        }

        [Fact]
        public void SettingsToggleMusicSoundGraphicsAndOpenTheFanPage()
        {
            Play.ToHub();
            Play.Type("call " + Hub + " OpenSetting" + Set);   // the first press opens the slide-out
            Assert.Equal("Main_Top_Setting_on", Play.Sprite("UI Root/UI002_Main/UpPanel/SetObj"));
            // From default settings, music and sound turn off and the performance option turns on.
            Play.Type("call " + Hub + " MusicSetting" + Set, "call " + Hub + " AudioSetting" + Set, "call " + Hub + " PerformanceSetting" + Set);
            Assert.False(GameMain.saveData.MusicState);
            Assert.False(GameMain.saveData.AudioState);
            Assert.True(GameMain.saveData.IsOpenPerformance);
            Assert.Equal("Main_setting_music_off", Play.Sprite("UI Root/UI002_Main/UpPanel/SetObj/Btns/MusicBtn"));
            Assert.Equal("Main_setting_sound_off", Play.Sprite("UI Root/UI002_Main/UpPanel/SetObj/Btns/AudioBtn"));
            Assert.Equal("Main_setting_high", Play.Sprite("UI Root/UI002_Main/UpPanel/SetObj/Btns/Perforce"));
            Assert.True(SoundManager.Inst.MSource.mute && SoundManager.Inst.ASource.mute);
            // The performance option sets quality level 4 and soft shadows on the scene light;
            // turning it off gives level 2 and no shadows.
            Assert.Equal(4, QualitySettings.GetQualityLevel());
            Assert.Equal(LightShadows.Soft, Play.Find("CameraCollection/llight_1").GetComponent<Light>().shadows);

            // Music and performance are toggled back; sound stays muted.
            Play.Type("call " + Hub + " MusicSetting" + Set, "call " + Hub + " PerformanceSetting" + Set);
            Assert.Equal("Main_setting_music_on", Play.Sprite("UI Root/UI002_Main/UpPanel/SetObj/Btns/MusicBtn"));
            Assert.False(SoundManager.Inst.MSource.mute);
            Assert.Equal(2, QualitySettings.GetQualityLevel());
            Assert.Equal(LightShadows.None, Play.Find("CameraCollection/llight_1").GetComponent<Light>().shadows);

            // Console output is redirected to catch the URL-opening line, and restored in finally
            // so later tests write to the normal console even if the call throws.
            var console = new StringWriter();
            TextWriter before = Console.Out;
            Console.SetOut(console);
            try { Play.Type("call " + Hub + " FBSetting" + Set); }
            finally { Console.SetOut(before); }
            Assert.Contains("OpenURL: https://fanpage.example/", console.ToString());
        }

        [Fact]
        public void LanguageChangeIsSavedAndTextReloads()
        {
            Play.ToHub();
            // The starting language is restored in finally so a failure does not leave later tests
            // in another language.
            int before = GameSetting.GetLanguageSetting();
            try
            {
                Play.Type("call " + Hub + " LanguageSetting" + Set);
                Assert.True(Play.Active("UI Root/UI000_Common/LanguagePanel"));
                Assert.Equal("Ability_star", Play.Sprite("UI Root/UI000_Common/LanguagePanel/Languages/" + before + "/Start"));

                // Choosing language 1 and pressing check only moves the star; the save keeps the
                // old language until Yes is pressed.
                Play.Type("call \"UI Root/UI000_Common\" LanguageChangeClick 1", "call \"UI Root/UI000_Common\" LanguageCheckClick");
                Assert.Equal("Ability_star", Play.Sprite("UI Root/UI000_Common/LanguagePanel/Languages/1/Start"));
                Assert.Equal(before, GameMain.saveData.Laguage);

                Play.Type("call \"UI Root/UI000_Common/QuesConfirmDialog/Yes\" OnClick", "frames 2");
                Assert.Equal(1, GameMain.saveData.Laguage);
                // The chosen language is also written to PlayerPrefs under "lang".
                Assert.Equal(1, PlayerPrefs.GetInt("lang"));
                Assert.False(Play.Active("UI Root/UI000_Common/LanguagePanel"));
                // The hub's text reloads in the new language without reopening the screen.
                Assert.Equal("町", Play.Label("UI Root/UI002_Main/UnderPanel/Town/TownLabel"));
            }
            finally { GameSetting.SetLanguageSetting(before); }
        }

        [Fact]
        public void TutorialStepShowsOnceAndSavesItsFlag()
        {
            Play.ToHub();
            Play.Type("call " + Hub + " BagOpen", "frames 30");
            // On a profile that has not seen it, opening the bag brings up tutorial step 6 on top
            // of the bag.
            Assert.True(Play.Active("UI Root/UI030_NewLession"));
            Assert.Equal("Items can heal HP, refill energy or give coins.", Play.Label("UI Root/UI030_NewLession/Dialogue/Content"));

            Play.Type("call \"UI Root/UI030_NewLession\" EndLessionClick", "call \"UI Root/UI010_WorldBag\" Back", "frames 30");
            // Ending the step sets its flag in the live save, and the file read back at the end
            // holds it too.
            Assert.True(GameMain.saveData.NewTeachIsOvered_6);
            Assert.False(Play.Active("UI Root/UI030_NewLession"));

            Play.Type("call " + Hub + " BagOpen", "frames 30");
            // With the flag set, the bag opens without the tutorial.
            Assert.True(Play.Active("UI Root/UI010_WorldBag"));
            Assert.False(Play.Active("UI Root/UI030_NewLession"));
            Assert.True(SaveLoadData.LoadData().NewTeachIsOvered_6);
        }

        [Fact]
        public void EnergyComesBackOnePointEveryFiveMinutes()
        {
            long now = DateTime.Now.Ticks;
            // Saved 4 minutes ago with 3 minutes of the running point done: one point is due while away.
            Play.ToHub(s =>
            {
                s.Energy = 10;
                // Saved 4 minutes ago with a point started 7 minutes ago: 3 minutes were done at
                // save time, so the 5-minute point came due while away, giving 11, and the next
                // one has 2 to 3 minutes left.
                s.EnergyOffLineTime = now - TimeSpan.FromMinutes(4).Ticks;
                s.EnergyLessPointTime = now - TimeSpan.FromMinutes(7).Ticks;
            });
            Assert.Equal("11", Play.Label("UI Root/UI002_Main/UpPanel/MoveLabel"));
            Assert.Matches("^0[23] : [0-5][0-9]$", Play.Label("UI Root/UI002_Main/UpPanel/EnergyRcTimeLabel"));

            // Online: the point in progress is due a second ago; the next one counts from its due time.
            long due = DateTime.Now.Ticks - GameMain.RECOVER_ENERGY_TIME - TimeSpan.TicksPerSecond;
            GameMain.saveData.EnergyLessPointTime = due;
            Play.Type("frames 3");
            Assert.Equal(12, GameMain.saveData.Energy);
            // The next point is timed from the old point's due time, not from now, so the extra
            // second is not lost and the countdown shows 04:5x.
            Assert.Equal(due + GameMain.RECOVER_ENERGY_TIME, GameMain.saveData.EnergyLessPointTime);
            Assert.Equal("12", Play.Label("UI Root/UI002_Main/UpPanel/MoveLabel"));
            Assert.Matches("^04 : 5[0-9]$", Play.Label("UI Root/UI002_Main/UpPanel/EnergyRcTimeLabel"));

            // At the limit the countdown stops.
            GameMain.saveData.Energy = GameMain.saveData.EnergyLimitValue - 1;
            GameMain.saveData.EnergyLessPointTime = DateTime.Now.Ticks - GameMain.RECOVER_ENERGY_TIME - TimeSpan.TicksPerSecond;
            Play.Type("frames 3");
            Assert.Equal(20, GameMain.saveData.Energy);
            Assert.Equal("", Play.Label("UI Root/UI002_Main/UpPanel/EnergyRcTimeLabel"));
        }

        [Fact]
        public void PauseAndQuitSaveAndTheTreasureNotificationIsScheduledThenCleared()
        {
            // On the login screen the save is left alone.
            Play.Start("Login");
            // On the login screen, neither pause nor quit writes a save file.
            Play.Type("frames 2", "pause");
            EngineHost.ApplicationQuit();
            Assert.False(File.Exists(Path.Combine(Application.persistentDataPath, "PlayerSaveData.json")));

            Play.ToHub();
            // Pausing at the hub writes the save, including the music change, and schedules the
            // treasure notification under the id stored in the save, due within 500 seconds.
            Play.Type("call " + Hub + " MusicSetting" + Set, "pause");
            Assert.False(SaveLoadData.LoadData().MusicState);
            var n = AndroidNotificationManager.Instance.Scheduled.Last();
            Assert.Equal(GameMain.saveData.TreasureNotificationID, n.Id);
            Assert.Equal("Slime Farm", n.Title);
            Assert.Contains(n.Message, new[] { "Your slime treasure is ready to open!", "Come back and open your treasure!" });
            Assert.InRange(n.Seconds, 1, 500);

            Play.Type("resume");
            // Resuming cancels every scheduled notification.
            Assert.Empty(AndroidNotificationManager.Instance.Scheduled);

            Play.Type("call " + Hub + " AudioSetting" + Set);
            // Quitting also writes the save, so the sound change made after the resume is on file.
            EngineHost.ApplicationQuit();
            Assert.False(SaveLoadData.LoadData().AudioState);
        }
    }
}
