using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    [Collection("Engine")]
    public class StartTests
    {
        [Fact]
        public void BootLoadsTheSystemNetworkAndGameScenesThroughTheSeedsThenChangesToTitle()
        {
            List<string> loaded = RunBoot(60);

            Assert.Equal(new[] { "_Boot", "_System", "_Network", "_Game", "_Blank", "Title" }, loaded);
            Assert.NotNull(GameObject.Find("_System"));
            Assert.NotNull(GameObject.Find("_Network"));
            Assert.NotNull(GameObject.Find("_Game"));
            // Each seed removes itself once the additive loads are done.
            Assert.Null(Object.FindObjectOfType(typeof(GameSeed)));
            Assert.Null(Object.FindObjectOfType(typeof(Cute.SystemSeed)));
            Assert.Null(Object.FindObjectOfType(typeof(Cute.NetworkSeed)));
            // The managers registered, and the Title scene's SceneBase is there.
            Assert.NotNull(Cute.Toolbox.BootGame);
            Assert.Equal(Cute.SceneType.Title, Cute.Toolbox.SceneManager.ActiveSceneType);
            Assert.NotNull(Object.FindObjectOfType(typeof(Stage.TitleScene)));
        }

        private static List<string> RunBoot(int frames)
        {
            var loaded = new List<string>();
            string dataRoot = Path.Combine(Path.GetTempPath(), "game-tests-start-" + System.Guid.NewGuid().ToString("N"));
            System.Action<string> onLoad = loaded.Add;
            Engine.SceneLoaded += onLoad;
            try
            {
                Player.Program.Run(frames, dataRoot);
            }
            finally
            {
                Engine.SceneLoaded -= onLoad;
                Directory.Delete(dataRoot, true);
            }
            return loaded;
        }
    }
}
