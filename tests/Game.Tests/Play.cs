// Test helper: starts the Player's boot once, gives each test a fresh data folder and engine, and types commands.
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
    }
}
