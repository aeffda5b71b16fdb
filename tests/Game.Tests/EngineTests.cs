using Stage;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The engine's scene rules that the game's start rests on, through the game's own LocalData.
    [Collection("Engine")]
    public class EngineTests
    {
        // Each scene of this test holds two objects with LocalData; no other scene is in the build.
        private static bool BuildScene(string scene)
        {
            if (scene != "Main") return false;
            new GameObject("LocalData").AddComponent<LocalData>();
            new GameObject("LocalData copy").AddComponent<LocalData>();
            return true;
        }

        [Fact]
        public void LoadKeepsOneLocalDataAndAnUnknownSceneLeavesTheCurrentOne()
        {
            Engine.Reset();
            Engine.SceneLoader = BuildScene;
            try
            {
                Engine.LoadScene("Main", false);

                // LocalData's Awake destroys the copy: it is gone before the scene's first frame.
                LocalData[] kept = Object.FindObjectsOfType<LocalData>();
                Assert.Single(kept);
                Assert.Same(LocalData.instance, kept[0]);
                Engine.Frame();
                Assert.True(kept[0].isRedy);

                // The present list's debug button names a scene that is not in the build: the main scene stays.
                Application.LoadLevel("PresentTest");
                Engine.Frame();
                Assert.Equal("Main", Application.loadedLevelName);
                Assert.True(kept[0]);
                Assert.NotNull(GameObject.Find("LocalData copy"));
            }
            finally
            {
                Engine.SceneLoader = null;
            }
        }
    }
}
