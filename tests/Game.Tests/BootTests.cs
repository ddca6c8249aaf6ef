/*
 * Drives a fresh game through Play's typed commands and checks what the boot gate, the
 * first-launch intro and the guest login leave in the scene and in GameMain.saveData. Each test
 * calls Play.Start first; the save-and-reload test calls it twice, the second time with keepData:
 * true, so the second run reads the profile the first one saved.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>Boot gate, intro, new guest profile, continue a saved profile.</summary>
    public class BootTests
    {
        [Fact]
        public void BootGateLoadsLoginWhenNotAndroid()
        {
            // The default start, not the "Login" start the other tests use; after three frames no
            // StartPage object is left and the login panel shows its version.
            Play.Start();
            Play.Type("frames 3");
            Assert.Null(Play.Find("StartPage"));
            Assert.Equal("Ver 1.0.0", Play.Label("UI Root/UI001_Login/Version"));
        }

        [Fact]
        public void IntroPlaysOnFirstLaunchUntilItEnds()
        {
            Play.Start("Login");
            Play.Type("frames 2");
            // Before OnOPEnd the intro is not marked viewed, the start collider is disabled and
            // the skip button is shown.
            Assert.False(GameMain.saveData.IsOPViewed);
            Assert.False(UI001_Login.Inst.ClickToStartColli.enabled);
            Assert.True(Play.Find("UI Root/UI041_SkipOP").activeSelf);

            // OnOPEnd is called on the GameMain object directly, and 90 frames pass before the
            // flag, the collider and the skip button are checked to have flipped.
            Play.Type("call GameMain OnOPEnd", "frames 90");
            Assert.True(GameMain.saveData.IsOPViewed);
            Assert.True(UI001_Login.Inst.ClickToStartColli.enabled);
            Assert.False(Play.Find("UI Root/UI041_SkipOP").activeSelf);
        }

        [Fact]
        public void GuestLoginBuildsProfileAndOpensFirstCamp()
        {
            Play.Start("Login");
            Play.Type("frames 2", "call \"UI Root/UI001_Login\" ClickToStart", "frames 200");
            Assert.Equal("Snowfarer", GameMain.saveData.PlayerName);
            Assert.Equal(4, GameMain.Inst.Partys[0].FindAll(id => id != 0).Count);
            Assert.Equal(4, GameMain.Inst.CatchPack.Count);
            Assert.Equal(7, GameMain.Inst.NaturePack.Count);
            // 27 items is the starting pack count; CampTests expects 28 after a mission reward.
            Assert.Equal(27, GameMain.Inst.ItemPack.Count);
            Assert.Equal(60001, (int)GameMain.saveData.CurrentStageID);
            Assert.True(Play.Find("UI Root/UI014_LocalCamp").activeInHierarchy);
            Assert.Equal("5000", Play.Label("UI Root/UI014_LocalCamp/UpPanel/CoinLabel"));
        }

        [Fact]
        public void SecondRunContinuesTheSavedProfile()
        {
            Play.Start("Login");
            Play.Type("frames 2", "call \"UI Root/UI001_Login\" ClickToStart", "frames 200");
            // Coin is changed and saved by hand, so 1234 on the camp label after the keepData
            // restart shows the saved profile was loaded rather than a new one built with 5000.
            GameMain.saveData.Coin = 1234;
            GameMain.Inst.Save();

            Play.Start(keepData: true);
            Play.Type("frames 3", "call \"UI Root/UI001_Login\" ClickToStart", "frames 200");
            Assert.Equal("1234", Play.Label("UI Root/UI014_LocalCamp/UpPanel/CoinLabel"));
            Assert.Equal(27, GameMain.Inst.ItemPack.Count);
        }
    }
}
