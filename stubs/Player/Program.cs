// Stand-in for the engine's player at launch: data paths, the first scene, the frame loop and the log.
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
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

        /// <summary>
        /// Starts from _Boot and runs frames (a count, or until Application.Quit when negative), sixty a second by the
        /// clock: each frame waits for its time, and is as long as the time that really passed, so that game time keeps
        /// step with real waits (downloads, sockets). At the end the game is told that the application quits.
        /// </summary>
        public static int Run(int frames, string dataRoot)
        {
            Engine.Reset();
            Application.DataRoot = dataRoot;
            Engine.SceneLoader = Scenes.Load;
            Engine.SceneNames = Scenes.Table.Keys.ToList();
            Engine.LoadScene("_Boot", false);
            const double frameSeconds = 1.0 / 60.0;
            var clock = Stopwatch.StartNew();
            double last = 0.0;
            int ran = 0;
            while ((frames < 0 || ran < frames) && !Engine.QuitRequested)
            {
                double wait = last + frameSeconds - clock.Elapsed.TotalSeconds;
                if (wait > 0.0) Thread.Sleep(TimeSpan.FromSeconds(wait));
                double now = clock.Elapsed.TotalSeconds;
                // A frame that came very late (a pause in the debugger) counts as a quarter second at most.
                Engine.Frame((float)Math.Min(now - last, 0.25));
                last = now;
                ran++;
            }
            Engine.EndRun();
            return ran;
        }
    }
}
