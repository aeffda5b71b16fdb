using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    [Collection("Engine")]
    public class StartTests
    {
        [Fact]
        public void BootSceneLoadsTheSystemNetworkAndGameScenesThroughTheSeeds()
        {
            List<string> loaded = RunBoot(10);

            // Once the boot runs through, _Blank and Title follow these four.
            Assert.Equal(new[] { "_Boot", "_System", "_Network", "_Game" }, loaded.Take(4));
            Assert.NotNull(GameObject.Find("_System"));
            Assert.NotNull(GameObject.Find("_Network"));
            Assert.NotNull(GameObject.Find("_Game"));
            // Each seed removes itself once the additive loads are done.
            Assert.Null(Object.FindObjectOfType(typeof(GameSeed)));
            Assert.Null(Object.FindObjectOfType(typeof(Cute.SystemSeed)));
            Assert.Null(Object.FindObjectOfType(typeof(Cute.NetworkSeed)));
        }

        [Fact(Skip = "Waits on Cute/Toolbox.cs and the managers it names entering the build: their dependencies still " +
                     "lack define members (eMedleyTutorialStatus, eSongSpeed, MasterStoryCategory.CategoryType, " +
                     "MasterEventData.EventType, eFriendFlag, eSortOrder, eLabelType...).")]
        public void BootChangesToTheTitleScene()
        {
            Assert.Equal(new[] { "_Boot", "_System", "_Network", "_Game", "_Blank", "Title" }, RunBoot(60));
            Assert.NotNull(GameObject.Find("TitleScene"));
        }

        [Fact(Skip = "Waits besides on Stage.SceneManager's UI references (_uiRoot, _loadingPlate...), which the scene " +
                     "file sets and the Player's table cannot: SceneBase.Start calls SetActiveUiRoot before Initialize.")]
        public void TitleSceneInitialisesTheSceneManager()
        {
            RunBoot(60);
            // Named by string, as the Stage classes are not all in the build yet.
            System.Type sceneManager = typeof(GameSeed).Assembly.GetType("Stage.SceneManager");
            Object instance = Object.FindObjectOfType(sceneManager);
            FieldInfo isInit = sceneManager.GetField("_isInit", BindingFlags.Instance | BindingFlags.NonPublic);
            Assert.True((bool)isInit.GetValue(instance));
        }

        private static List<string> RunBoot(int frames)
        {
            var loaded = new List<string>();
            System.Action<string> onLoad = loaded.Add;
            Engine.SceneLoaded += onLoad;
            try
            {
                Player.Program.Run(frames, Path.Combine(Path.GetTempPath(), "game-tests-start"));
            }
            finally
            {
                Engine.SceneLoaded -= onLoad;
            }
            return loaded;
        }
    }
}
