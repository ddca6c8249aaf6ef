/*
 * Tests drive the game through typed Play commands ("call" on a UI object path with a method and
 * its arguments, "frames N" to let N frames run), then read labels, dialogs and GameMain.saveData.
 * Most tests begin with Hub, which builds a new profile through the login screen and the camp.
 * Bind then uses the hub settings to get a transfer code and bind a name and password to it.
 * NewDevice clears the local save files while keeping the server's accounts, so a later profile
 * can restore, or clash with, what an earlier one bound.
 */
using System.IO;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>Transfer code, bind, upload, restore and rename against the server stand-in.</summary>
    public class AccountTests
    {
        /// <summary>
        /// The trailing space lets a method name be appended directly, as in Common + "SendBind".
        /// </summary>
        const string Common = "call \"UI Root/UI000_Common\" ";
        /// <summary>
        /// The trailing slash lets page names be appended, as in Panel + "BindOKPage/CodeLabel".
        /// </summary>
        const string Panel = "UI Root/UI000_Common/InheritPanel/";
        /// <summary>
        /// Opens the hub settings, which is the way into the inherit panel for Bind and for the
        /// reopen steps in several tests.
        /// </summary>
        const string Settings = "call \"UI Root/UI002_Main\" BindSetting \"UI Root/UI002_Main/UpPanel/SetObj\" \"UI Root/UI002_Main/UpPanel/SetObj\"";


        /// <summary>Another device: an empty data folder, the same server; its login screen.</summary>
        static void NewDevice()
        {
            // Only files directly in the folder are deleted; subfolders are left in place.
            foreach (string f in Directory.GetFiles(Application.persistentDataPath)) File.Delete(f);
            Play.Start("Login", keepData: true);
            Play.Type("frames 2");
        }

        /// <summary>
        /// With keepServer false, Play.Start runs without keepData; with true, NewDevice clears the
        /// local files first.
        /// </summary>
        static void NewProfile(bool keepServer)
        {
            if (keepServer) NewDevice();
            else { Play.Start("Login"); Play.Type("frames 2"); }
            Play.Type("call \"UI Root/UI001_Login\" ClickToStart", "frames 200");
        }

        /// <summary>A new profile past the first battle (tutorial 1), back from the camp in the hub.</summary>
        static void Hub(bool keepServer = false)
        {
            NewProfile(keepServer);
            // The flag is set in the save data rather than played through; Back from the camp must
            // then reach UI002_Main, which the assertion checks.
            GameMain.saveData.NewTeachIsOvered_1 = true;
            Play.Type("call \"UI Root/UI014_LocalCamp\" Back", "frames 60");
            Assert.True(Play.Find("UI Root/UI002_Main").activeInHierarchy);
        }

        /// <summary>C1 from the hub's settings: a code from the server, then name and password bound to it.</summary>
        static string Bind(string name, string pwd = "1234")
        {
            // The steps are: open settings, open the bind page, fill in both inputs, and send. The
            // code is then read from the label of the page that opens on success.
            Play.Type(Settings, "frames 120", Common + "TakeHomePage", "frames 120",
                $"call \"{Panel}BindHomePage/InputName\" set_value {name}",
                $"call \"{Panel}BindHomePage/InputPwd\" set_value {pwd}",
                Common + "SendBind", "frames 120");
            return Play.Label(Panel + "BindOKPage/CodeLabel");
        }

        static void Restore(string page, string code, string pwd)
        {
            // Any page other than "login" uses the in-game common root, so "game" is only a
            // convention.
            string root = page == "login" ? "UI Root/UI001_Login" : "UI Root/UI000_Common";
            // The code is quoted but the password is not, so a typed code with a space, such as
            // "ab 12c", reaches the input as one value.
            Play.Type($"call \"{root}/InheritPanel/InheritHomePage/InputName\" set_value \"{code}\"",
                $"call \"{root}/InheritPanel/InheritHomePage/InputPwd\" set_value {pwd}",
                $"call \"{root}\" SendInherit", "frames 120");
        }

        [Fact]
        public void BindGetsATransferCodeAndBindsNameAndPassword()
        {
            Hub();
            Play.Type(Settings, "frames 120");
            // Before any bind, the code shown on the First page is empty.
            Assert.Equal("", Play.Label(Panel + "First/CodeShow"));

            string code = Bind("Mika");
            Assert.Matches("^[A-Z0-9]{6}$", code);
            Assert.Equal("Mika", Play.Label(Panel + "BindOKPage/NameLabel"));
            // Bind also stores the code and password in the local save.
            Assert.Equal(code, GameMain.saveData.Inherit_Code);
            Assert.Equal("1234", GameMain.saveData.Inherit_Pwd);

            // After the panel closes and settings reopen, both the title and the First page show
            // the bound account.
            Play.Type(Common + "BindCompleteConfirm", Common + "CloseInheritPanel", Settings, "frames 120");
            Assert.Equal("Mika", Play.Label("UI Root/UI002_Main/UpPanel/TitleLabel"));
            Assert.Equal(code, Play.Label(Panel + "First/CodeShow"));
        }

        [Fact]
        public void UploadSendsTheCurrentSave()
        {
            Hub();
            string code = Bind("Mika");
            // Recorded at bind time; the upload must move it forward (483).
            long boundAt = GameMain.saveData.Inherit_Time;
            // The coin count is changed after binding, so the restore preview at 488 showing 777
            // proves that the upload sent the current save.
            GameMain.saveData.Coin = 777;
            Play.Type(Common + "BindCompleteConfirm", Common + "CloseInheritPanel", Settings, "frames 120",
                Common + "TakeHomePage", "frames 5");
            // With an account bound, TakeHomePage opens the upload page.
            Assert.True(Play.Find(Panel + "UploadHomePage").activeInHierarchy);

            Play.Type(Common + "SendUpload", "frames 120");
            Assert.Equal(Play.Text(50342) + ":" + code, Play.Label(Panel + "UploadCompletePage/UploadAlertLabel1"));
            Assert.True(GameMain.saveData.Inherit_Time > boundAt);

            // What the server now holds: the restore page previews it.
            Play.Type(Common + "UploadCompleteConfrim", Common + "OpenInheritHomePage");
            Restore("game", code, "1234");
            Assert.Equal("777", Play.Label(Panel + "InheritConformPage/InheritContectLabel4"));
        }

        [Fact]
        public void RestoreInGameReplacesTheSaveAndRestarts()
        {
            Hub();
            // The save holds 4321 at bind time and 1 afterwards. The preview and the coin label
            // after the reset both show 4321, so the restore replaces the local 1.
            GameMain.saveData.Coin = 4321;
            string code = Bind("Mika");
            GameMain.saveData.Coin = 1;
            Play.Type(Common + "BindCompleteConfirm", Common + "CloseInheritPanel", Settings, "frames 120",
                Common + "OpenInheritHomePage");
            Restore("game", code, "1234");
            Assert.Equal("4321", Play.Label(Panel + "InheritConformPage/InheritContectLabel4"));

            Play.Type(Common + "InheritSaveAndResetGame", "frames 60");
            // After the reset the login screen is showing again, which the version label confirms.
            Assert.Equal("Ver 1.0.0", Play.Label("UI Root/UI001_Login/Version"));
            Play.Type("call \"UI Root/UI001_Login\" ClickToStart", "frames 200");
            Assert.Equal("4321", Play.Label("UI Root/UI002_Main/UpPanel/CoinLabel"));
            Assert.Equal(27, GameMain.Inst.ItemPack.Count);
        }

        [Fact]
        public void RestoreOnTheLoginScreenOfAnotherDevice()
        {
            Hub();
            GameMain.saveData.Coin = 4321;
            string code = Bind("Mika");

            // The other device has its own profile; a preview backed out of leaves it to Start.
            NewProfile(keepServer: true);
            // The profile is restarted with its data kept, to return to this device's login
            // screen.
            Play.Start("Login", keepData: true);
            Play.Type("frames 2", "call \"UI Root/UI001_Login\" OpenInhiritPanel");
            // The code is typed in lower case; the preview at 522 shows it in upper case, so
            // lower-case input is accepted.
            Restore("login", code.ToLower(), "1234");
            Assert.Equal(code, Play.Label("UI Root/UI001_Login/InheritPanel/InheritConformPage/InheritContectLabel1"));
            Assert.Equal("Mika", Play.Label("UI Root/UI001_Login/InheritPanel/InheritConformPage/InheritContectLabel2"));
            Assert.Equal("4321", Play.Label("UI Root/UI001_Login/InheritPanel/InheritConformPage/InheritContectLabel4"));
            Play.Type("call \"UI Root/UI001_Login\" CloseInheritOkPage", "call \"UI Root/UI001_Login\" CloseInheritHomePage",
                "call \"UI Root/UI001_Login\" ClickToStart", "frames 200");
            // Backing out leaves this profile unbound, with its camp coin label at 5000 rather
            // than the restored 4321.
            Assert.Equal("", GameMain.saveData.Inherit_Name);
            Assert.Equal("5000", Play.Label("UI Root/UI014_LocalCamp/UpPanel/CoinLabel"));

            Play.Start("Login", keepData: true);
            Play.Type("frames 2", "call \"UI Root/UI001_Login\" OpenInhiritPanel");
            Restore("login", code, "1234");
            // Only confirming the preview replaces the save: the coins become 4321 and the code
            // lands in this device's save.
            Play.Type("call \"UI Root/UI001_Login\" InheritSaveAndResetGame", "frames 60",
                "call \"UI Root/UI001_Login\" ClickToStart", "frames 200");
            Assert.Equal("4321", Play.Label("UI Root/UI002_Main/UpPanel/CoinLabel"));
            Assert.Equal(code, GameMain.saveData.Inherit_Code);
        }

        [Fact]
        public void RestoreRefusesBadInputAndUnknownAccounts()
        {
            Hub();
            string code = Bind("Mika");
            Play.Type(Common + "BindCompleteConfirm", Common + "CloseInheritPanel", Settings, "frames 120",
                Common + "OpenInheritHomePage");
            // Each tuple holds the typed code, the password and the number of the dialog text that
            // is expected.
            foreach (var (typed, pwd, message) in new[] {
                ("ZZZZZZ", "1234", 50370),   // unknown code: the server finds no save
                ("ab12c", "1234", 50363),    // a code is 6 characters
                (code, "9999", 50370),       // wrong password: no save either
                ("ab 12c", "1234", 50362),   // no spaces
                (code, "123", 50361) })      // a password is 4 characters
            {
                Restore("game", typed, pwd);
                Assert.Equal(Play.Text(message), Play.Dialog());
                // After each refusal the home page stays open, so the next tuple types into the
                // same inputs.
                Assert.True(Play.Find(Panel + "InheritHomePage").activeInHierarchy);
            }
        }

        [Fact]
        public void RenameTakesGoldAndShowsTheNewName()
        {
            Hub();
            Bind("Mika");
            // The gold label reads 50 after the rename, so this rename took 100 of the 150 gold.
            GameMain.saveData.Gold = 150;
            Play.Type(Common + "BindCompleteConfirm", Common + "CloseInheritPanel",
                "call \"UI Root/UI002_Main\" OpenEditPlayerName", "frames 120");
            Assert.Equal("Mika", Play.Label("UI Root/UI002_Main/EditNamePage/InputOldName"));

            Play.Type("call \"UI Root/UI002_Main/EditNamePage/InputNewName\" set_text Nora",
                "call \"UI Root/UI002_Main\" SendEditPlayerName", "frames 120");
            Assert.Equal(Play.Text(50453), Play.Dialog());
            Assert.Equal("Nora", Play.Label("UI Root/UI002_Main/UpPanel/TitleLabel"));
            Assert.Equal("50", Play.Label("UI Root/UI002_Main/UpPanel/GoldLabel"));
            Assert.Equal("Nora", GameMain.saveData.Inherit_Name);
        }

        [Fact]
        public void RenameNeedsABoundAccountGoldAndAFreeName()
        {
            Hub();
            Bind("Mika");

            // A fresh profile on the same server, not yet bound; Mika stays bound to the first
            // profile.
            Hub(keepServer: true);
            Play.Type("call \"UI Root/UI002_Main\" OpenEditPlayerName", "frames 120");
            Assert.Equal(Play.Text(50434), Play.Dialog());
            Assert.Null(Play.Find("UI Root/UI002_Main/EditNamePage/Title"));   // the page never opened

            Bind("Nora");
            GameMain.saveData.Gold = 50;
            Play.Type(Common + "BindCompleteConfirm", Common + "CloseInheritPanel",
                "call \"UI Root/UI002_Main\" OpenEditPlayerName", "frames 120",
                "call \"UI Root/UI002_Main/EditNamePage/InputNewName\" set_text Mika",
                "call \"UI Root/UI002_Main\" SendEditPlayerName", "frames 120");
            // At 50 gold the request is refused with 50454.
            Assert.Equal(Play.Text(50454), Play.Dialog());

            GameMain.saveData.Gold = 150;
            // The same request, with Mika still in the new-name input, is sent again at 150 gold.
            // It gets 50369 instead, takes no gold and changes no name, so Mika being already
            // bound is what it refuses.
            Play.Type("call \"UI Root/UI002_Main\" SendEditPlayerName", "frames 120");
            Assert.Equal(Play.Text(50369), Play.Dialog());
            Assert.Equal(150, GameMain.saveData.Gold);
            Assert.Equal("Nora", GameMain.saveData.Inherit_Name);
            Assert.Equal("Nora", Play.Label("UI Root/UI002_Main/UpPanel/TitleLabel"));
        }
    }
}
