// The engine's part at launch: data paths, the first scene, the frame loop and the log.
using System;
using System.IO;
using System.Linq;
using UnityEngine;

namespace Player
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int frames = -1;
            int at = Array.IndexOf(args, "--frames");
            if (at >= 0 && at + 1 < args.Length) frames = int.Parse(args[at + 1]);
            Application.logMessageReceived += (message, stack, type) =>
                Console.WriteLine("[" + type + "] " + message + (type == LogType.Exception ? Environment.NewLine + stack : ""));
            Engine.SceneLoaded += name => Console.WriteLine("[Scene] loaded " + name);
            Settings.Apply();
            int ran = Run(frames, Path.Combine(AppContext.BaseDirectory, "PlayerData"));
            Console.WriteLine("[Player] " + ran + " frames" + (Engine.QuitRequested ? ", quit by the game" : ""));
            Console.WriteLine("[Player] at the end: " + Settings.Describe());
            return 0;
        }

        /// <summary>Starts from _Boot and runs frames (a count, or until Application.Quit when negative).</summary>
        public static int Run(int frames, string dataRoot)
        {
            Engine.Reset();
            Application.DataRoot = dataRoot;
            Engine.SceneLoader = Scenes.Load;
            Engine.SceneNames = Scenes.Table.Keys.ToList();
            Engine.LoadScene("_Boot", false);
            int ran = 0;
            while ((frames < 0 || ran < frames) && !Engine.QuitRequested)
            {
                Engine.Frame();
                ran++;
            }
            return ran;
        }
    }
}
