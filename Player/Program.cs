// The start: a console program doing the engine's part (settings, scenes, frames, input, screen).
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Player
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string scene = Boot.FirstScene, script = null;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--scene" && i + 1 < args.Length) scene = args[++i];
                else script = args[i];
            }
            // The server stand-in keeps its accounts, boss and mail with the profile (the tests start without a file).
            GameServer.ServerHost.DataFile = Path.Combine(EngineHost.DataPath, "server.json");
            Boot.Start();
            SceneManager.LoadScene(scene);
            EngineHost.Frame();
            var shell = new Shell(Console.Out);
            using (TextReader input = script != null ? File.OpenText(script) : Console.In)
            {
                string line;
                while ((line = input.ReadLine()) != null && shell.Run(line)) { }
            }
            EngineHost.ApplicationQuit();
            Boot.Stop();
            return 0;
        }
    }

    /// <summary>Settings, the server stand-in on a free loopback port, and the scene builders.</summary>
    public static class Boot
    {
        public const string FirstScene = "FirstSence";
        public static int ServerPort;

        public static void Start()
        {
            if (ServerPort == 0) ServerPort = GameServer.ServerHost.Start(0);
            if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("GAME_HOSTS")))
                Environment.SetEnvironmentVariable("GAME_HOSTS", string.Format(
                    "www.game-server.example=127.0.0.1:{0};203.0.113.10=127.0.0.1:{0}", ServerPort));
            EngineHost.LoadSettings();
            Scenes.Register();
        }

        public static void Stop()
        {
            GameServer.ServerHost.Stop();
            ServerPort = 0;
        }
    }
}
