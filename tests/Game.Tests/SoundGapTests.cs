using System.Collections.Generic;
using System.Reflection;
using Stage;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The timing calibration: the taps' mean gap becomes the delay, the finish keeps it in the
    // save data's option, and the next start's option load hands it back to AudioManager, whose
    // song time the live reads.
    [Collection("Engine")]
    public class SoundGapTests
    {
        [Fact]
        public void MeasuredDelayIsSavedAndReadBackByTheAudioManager()
        {
            WorkScene.SetUp();
            LocalData.instance.tutorialData.step = TutorialDefine.eTutorialStep.Finish;
            AudioManager audio = new GameObject("AudioManager").AddComponent<AudioManager>();
            SoundGapTestController controller = new GameObject("SoundGapTest").AddComponent<SoundGapTestController>();
            controller.enabled = false;
            Stage.SceneManager scene = SetUpMenuChange();

            // Three taps measured during the song: 0.10 s, 0.14 s and one clamped to 0.5 s late.
            typeof(SoundGapTestController).GetField("_gaps", BindingFlags.Instance | BindingFlags.NonPublic)
                .SetValue(controller, new List<float> { 0.10f, 0.14f, 0.5f });
            // What the song's end runs before the settings screen shows the delay.
            typeof(SoundGapTestController).GetMethod("MakeGap", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(controller, null);
            Assert.Equal(25, audio.delayTime);
            controller.Finish();
            Assert.Equal(25, (int)LocalData.instance.option.delayTime);
            Assert.Equal(StageSceneDefine.eViewId.Menu_Top, scene.GetCurrentViewId());

            // The next start: the option is loaded from the save data into the audio manager.
            audio.delayTime = 0;
            new LocalData.OptionData().Load();
            Assert.Equal(25, audio.delayTime);
            Assert.Equal(audio.songNotGapTime - 0.25f, audio.songTime, 3);
        }

        // What the finish's move back to the top menu uses of the scene, as its scene file
        // holds it: the footer, the title bar, the backgrounds and the calibration scene.
        private static Stage.SceneManager SetUpMenuChange()
        {
            Stage.SceneManager scene = Stage.SceneManager.instance;
            Footer footer = new GameObject("Footer").AddComponent<Footer>();
            footer.enabled = false;
            GameObject[] off = new GameObject[7], on = new GameObject[7];
            for (int i = 0; i < 7; i++) { off[i] = new GameObject("Off"); on[i] = new GameObject("On"); }
            Loopback.SetField(footer, "_offIcons", off);
            Loopback.SetField(footer, "_onIcons", on);
            Loopback.SetField(scene, "_footer", footer);
            TitleBar titleBar = new GameObject("TitleBar").AddComponent<TitleBar>();
            titleBar.enabled = false;
            UISprite back = new GameObject("Back").AddComponent<UISprite>();
            back.gameObject.AddComponent<BoxCollider>();
            Loopback.SetField(titleBar, "_backButton", back);
            foreach (string label in new[] { "_title", "_explain", "_explainWhite" })
                Loopback.SetField(titleBar, label, new GameObject(label).AddComponent<UILabel>());
            Loopback.SetField(titleBar, "_Base", new GameObject("Base").AddComponent<UISprite>());
            // The calibration screen shows no header and no title bar.
            titleBar.gameObject.SetActive(false);
            Header right = new GameObject("HeaderRight").AddComponent<Header>();
            right.gameObject.SetActive(false);
            Loopback.SetField(scene, "_headerRight", right);
            GameObject.Find("Header").SetActive(false);
            Loopback.SetField(scene, "_uiRoot", new GameObject("UI Root").AddComponent<UIRoot>());
            Loopback.SetField(scene, "_bg", new GameObject("Bg").AddComponent<UITexture>());
            Loopback.SetField(scene, "_subBg", new GameObject("SubBg").AddComponent<UITexture>());
            Loopback.SetField(scene, "_bgAnimeRoot", new GameObject("BgAnimeRoot"));
            GameObject bgAnime = new GameObject("BgAnime");
            bgAnime.AddComponent<BgAnim>();
            Loopback.SetField(scene, "_bgAnimePrefab", bgAnime);
            Loopback.SetField(scene, "_titleBar", titleBar);
            SoundGapTestScene gapScene = new GameObject("SoundGapTestScene").AddComponent<SoundGapTestScene>();
            gapScene.enabled = false;
            Loopback.SetField(scene, "_sceneBase", gapScene);
            return scene;
        }
    }
}
