using System.Collections.Generic;
using System.IO;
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
            var loaded = new List<string>();
            System.Action<string> onLoad = loaded.Add;
            Engine.SceneLoaded += onLoad;
            try
            {
                Player.Program.Run(10, Path.Combine(Path.GetTempPath(), "game-tests-start"));
            }
            finally
            {
                Engine.SceneLoaded -= onLoad;
            }

            Assert.Equal(new[] { "_Boot", "_System", "_Network", "_Game" }, loaded);
            Assert.NotNull(GameObject.Find("_System"));
            Assert.NotNull(GameObject.Find("_Network"));
            Assert.NotNull(GameObject.Find("_Game"));
            // Each seed removes itself once the additive loads are done.
            Assert.Null(Object.FindObjectOfType(typeof(GameSeed)));
            Assert.Null(Object.FindObjectOfType(typeof(Cute.SystemSeed)));
            Assert.Null(Object.FindObjectOfType(typeof(Cute.NetworkSeed)));
        }
    }
}
