// Test helper: starts the Player's boot once, gives each test a fresh data folder and engine, and types commands; shared readers and setups.
using System;
using System.IO;
using Player;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    public static class Play
    {
        static bool booted;
        static StringWriter output;
        static Shell shell;

        /// <summary>A fresh engine and server state, an empty data folder (unless kept), then the scene loaded and one frame run.</summary>
        public static void Start(string scene = Boot.FirstScene, bool keepData = false)
        {
            if (!booted) { Boot.Start(); booted = true; }
            if (!keepData)
            {
                string dir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
                Directory.CreateDirectory(dir);
                Environment.SetEnvironmentVariable("GAME_DATA", dir);
                EngineHost.LoadSettings();
                GameServer.ServerHost.ResetState();
            }
            EngineHost.Reset();
            UnityEngine.Purchasing.StandInStore.PayNextPurchase = false;
            output = new StringWriter();
            shell = new Shell(output);
            SceneManager.LoadScene(scene);
            EngineHost.Frame();
        }

        /// <summary>Types each line at the Player; returns what it printed.</summary>
        public static string Type(params string[] lines)
        {
            output.GetStringBuilder().Clear();
            foreach (string line in lines) shell.Run(line);
            return output.ToString();
        }

        public static GameObject Find(string path)
        {
            return EngineHost.FindPath(path);
        }

        public static string Label(string path) { return Find(path).GetComponent<UILabel>().text; }
        public static string Sprite(string path) { return Find(path).GetComponent<UISprite>().spriteName; }
        public static bool Active(string path) { GameObject go = Find(path); return go != null && go.activeInHierarchy; }
        /// <summary>The confirm dialog's text (shown or not).</summary>
        public static string Dialog() { return Label("UI Root/UI000_Common/ConfirmDialog/Text"); }
        /// <summary>The confirm dialog's text while it is shown, else null.</summary>
        public static string ShownDialog() { return Active("UI Root/UI000_Common/ConfirmDialog") ? Dialog() : null; }
        /// <summary>A string table's text.</summary>
        public static string Text(int id) { return DataTableManager.GetTableString((uint)id); }
        /// <summary>The units in the bag (a stack holds several).</summary>
        public static int Units() { int n = 0; foreach (ItemUnit iu in GameMain.Inst.ItemPack.Values) n += iu.Amount; return n; }

        /// <summary>A new profile in the first camp (stage 60001), its welcome lesson open.</summary>
        public static void FirstCamp()
        {
            Start("Login");
            Type("frames 2", "call \"UI Root/UI001_Login\" ClickToStart", "frames 200");
        }

        /// <summary>A new profile past the first tutorial battle (setup changes its save), continued: login lands in the hub.</summary>
        public static void ToHub(Action<PlayerSaveData> setup = null)
        {
            FirstCamp();
            GameMain.saveData.NewTeachIsOvered_1 = true;
            GameMain.Inst.Save();
            setup?.Invoke(GameMain.saveData);
            SaveLoadData.SaveData(GameMain.saveData);
            Start(keepData: true);
            Type("frames 3", "call \"UI Root/UI001_Login\" ClickToStart", "frames 200");
        }
    }
}
