// Stand-in for the engine's scene files: for each scene the code loads by name, its root objects and the
// components on them, as type names created by reflection.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Player
{
    public static class Scenes
    {
        public static readonly Dictionary<string, string[][]> Table = new Dictionary<string, string[][]>
        {
            // Each row: the root object's name, then its components.
            { "_Boot", new[] {
                new[] { "Seed", "Cute.SystemSeed", "Cute.NetworkSeed", "GameSeed" },
                new[] { "BootApp", "Cute.BootApp" } } },
            { "_System", new[] {
                new[] { "_System", "DontDestroyOnLoadObject", "Cute.BootSystem", "Cute.SceneManager", "Cute.AssetManager",
                        "Cute.SavedataManager", "Cute.QualityManager", "Cute.DeviceManager", "Cute.DownloadManager",
                        "Cute.NativeCallbackReceiver" },
                // OmoteImpl keeps its own object across scene loads (DontDestroyOnLoad in its Start).
                new[] { "Omote", "OmotePlugin", "Cute.OmoteImpl" } } },
            { "_Network", new[] {
                new[] { "_Network", "DontDestroyOnLoadObject", "Cute.NetworkManager", "Cute.Certification", "Cute.BootNetwork" } } },
            { "_Game", new[] {
                new[] { "_Game", "DontDestroyOnLoadObject", "Cute.BootGame", "AudioManager", "Stage.SceneManager",
                        "Stage.ResourcesManager", "Stage.MasterDataManager", "Stage.WorkDataManager", "Stage.LocalDataManager",
                        "Stage.LocalData", "Stage.TempData", "Stage.AchievementImpl", "Stage.UIAtlasManager", "Stage.FontManager",
                        "Stage.PushNotificationManager", "Stage.MissionReward" } } },
            { "_Blank", new[] {
                new[] { "BlankScene", "Cute.BlankScene" } } },
            { "Title", new[] {
                new[] { "TitleScene", "Stage.TitleScene" } } },
            { "Main", new[] {
                new[] { "MainScene", "Stage.MainScene" },
                new[] { "IconDownloadManager", "Stage.IconDownloadManager" } } },
            { "Live", new[] {
                new[] { "LiveScene", "Stage.LiveScene" },
                new[] { "LiveController", "Stage.LiveController" },
                new[] { "TouchEventManager", "TouchEventManager" } } },
            { "_3DLive", new[] {
                new[] { "_3DLive", "_3DLive" } } },
            { "Room", new[] {
                new[] { "RoomScene", "Stage.RoomScene" },
                new[] { "RoomManagers", "Stage.RoomUIManager", "Stage.RoomResourceManager", "Stage.RoomResourceDownloadManager",
                        "Stage.RoomItemButtonManager" } } },
            { "Story", new[] {
                new[] { "StoryScene", "Stage.StoryScene" },
                new[] { "UI Root", "UIRoot" } } },
            { "SoundGapTest", new[] {
                new[] { "SoundGapTestScene", "Stage.SoundGapTestScene" },
                new[] { "SoundGapTestController", "Stage.SoundGapTestController" } } },
        };

        private static readonly Assembly _game = Assembly.Load("Assembly-CSharp");

        /// <summary>Builds the scene's root objects; false when the table has no such scene.</summary>
        public static bool Load(string scene)
        {
            if (!Table.TryGetValue(scene, out string[][] roots)) return false;
            foreach (string[] row in roots)
            {
                var go = new GameObject(row[0]);
                for (int i = 1; i < row.Length; i++)
                {
                    Type type = _game.GetType(row[i]);
                    if (type == null || !typeof(Component).IsAssignableFrom(type))
                    {
                        // Named in full: the game's own global Debug class hides the engine's one here.
                        UnityEngine.Debug.LogWarning("Scene " + scene + ", object " + row[0] + ": the script " + row[i] + " is not in the build.");
                        continue;
                    }
                    go.AddComponent(type);
                }
            }
            return true;
        }
    }
}
