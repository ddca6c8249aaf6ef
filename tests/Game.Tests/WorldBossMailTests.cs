using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>Jobs L1-L6 (world boss) and M1-M3 (mail) against the server stand-in.</summary>
    public class WorldBossMailTests
    {
        const string Common = "call \"UI Root/UI000_Common\" ";
        const string Panel = "UI Root/UI000_Common/InheritPanel/";

        static string Label(string path) => Play.Find(path).GetComponent<UILabel>().text;
        static string Str(int id) => DataTableManager.GetTableString((uint)id);

        /// <summary>A new profile past the first tutorial, bound (C1) when a name is given, in the town.</summary>
        static void Town(string name = "Mika")
        {
            Play.Start("Login");
            Play.Type("frames 2", "call \"UI Root/UI001_Login\" ClickToStart", "frames 200");
            GameMain.saveData.NewTeachIsOvered_1 = true;
            Play.Type("call \"UI Root/UI014_LocalCamp\" Back", "frames 60");
            if (name != null)
                Play.Type("call \"UI Root/UI002_Main\" BindSetting \"UI Root/UI002_Main/UpPanel/SetObj\" \"UI Root/UI002_Main/UpPanel/SetObj\"",
                    "frames 120", Common + "TakeHomePage", "frames 120",
                    $"call \"{Panel}BindHomePage/InputName\" set_value {name}",
                    $"call \"{Panel}BindHomePage/InputPwd\" set_value 1234",
                    Common + "SendBind", "frames 120", Common + "BindCompleteConfirm", Common + "CloseInheritPanel");
            Play.Type("call \"UI Root/UI002_Main\" OpenTown", "frames 120", "call \"UI Root/UI030_NewLession\" EndLessionClick", "frames 2");
        }

        static void BossPage()
        {
            Town();
            Play.Type("tap MapOriginPos/5221", "frames 16", "tap MapOriginPos/5220", "frames 16", "tap MapOriginPos/5219", "frames 60");
        }

        /// <summary>A post to the server stand-in, as another device running the game would send it.</summary>
        static string Post(string php, params (string, string)[] fields)
        {
            using var http = new HttpClient();
            var form = new FormUrlEncodedContent(System.Linq.Enumerable.Select(fields, f => new KeyValuePair<string, string>(f.Item1, f.Item2)));
            return http.PostAsync($"http://127.0.0.1:{Player.Boot.ServerPort}/game/{php}", form).Result.Content.ReadAsStringAsync().Result;
        }

        /// <summary>A second player bound on the server (C1's two save.php calls); returns its code.</summary>
        static string Other(string name)
        {
            string code = Post("save.php", ("code", "0"));
            Post("save.php", ("code", code), ("password", "0000"), ("name", name));
            return code;
        }

        [Fact]
        public void Explore()
        {
            Town();
            string nora = Other("Nora");
            string before = Play.Find("MapOriginPos/5225").GetComponent<HexCellLocal>().GetDecorate()?.name;
            Post("mail.php", ("code", nora), ("password", "0000"), ("addressee", "Mika"), ("title", "Hi"), ("content", "Gift"), ("item", "[{\"category\":\"2\",\"amount\":50}]"));
            Play.Type("call \"UI Root/UI014_LocalCamp\" Back", "frames 60", "call \"UI Root/UI002_Main\" OpenTown", "frames 120");
            var o = Play.Type("screen MapOriginPos/5225", "tap MapOriginPos/5223", "frames 16", "tap MapOriginPos/5224", "frames 16", "tap MapOriginPos/5225", "frames 60",
                "call \"UI Root/UI042_MailList\" MailClick \"UI Root/UI042_MailList/MialList/Scroll View/Grid/Board(Clone)\"", "frames 60", "screen \"UI Root/UI042_MailList/MailContentObj\"",
                "call \"UI Root/UI042_MailList\" MailReceiveClick", "frames 60", "screen \"UI Root/UI042_MailList/MailContentObj\"", "screen \"UI Root/UI000_Common/ConfirmDialog\"",
                "call \"UI Root/UI042_MailList\" CloseMailReadPage", "screen \"UI Root/UI042_MailList/MialList\"");
            File.WriteAllText("/tmp/h14/explore.txt", o + "\n---\n" + before + " " + Play.Find("MapOriginPos/5225").GetComponent<HexCellLocal>().GetDecorate()?.name + " " + GameMain.saveData.Energy + " " + LocalCampStage.Inst.SlimeUint?.Cell?.name + "\n" + string.Join("\n", EngineHost.Roots));
        }
    }
}
