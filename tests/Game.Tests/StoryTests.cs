using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using Stage;
using Story;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    [Collection("Engine")]
    public class StoryTests
    {
        // A line, a touch, a wait of 3 frames, two choices, the left branch jumping over the right
        // one to the last tag. The Log commands show what ran: 1 the line, 7 left, 10 right, 12 the end.
        private const string StoryData = "[" +
            "{\"Name\":\"Print\",\"Args\":[\"Rin\",\"Hello\"]}," +
            "{\"Name\":\"Log\",\"Args\":[\"0\",\"Rin\",\"Hello\"]}," +
            "{\"Name\":\"Touch\",\"Args\":[]}," +
            "{\"Name\":\"Wait\",\"Args\":[\"3\"]}," +
            "{\"Name\":\"Choice\",\"Args\":[\"Left\",\"1\"]}," +
            "{\"Name\":\"Choice\",\"Args\":[\"Right\",\"2\"]}," +
            "{\"Name\":\"Tag\",\"Args\":[\"1\"]}," +
            "{\"Name\":\"Log\",\"Args\":[\"0\",\"\",\"left\"]}," +
            "{\"Name\":\"Goto\",\"Args\":[\"3\"]}," +
            "{\"Name\":\"Tag\",\"Args\":[\"2\"]}," +
            "{\"Name\":\"Log\",\"Args\":[\"0\",\"\",\"right\"]}," +
            "{\"Name\":\"Tag\",\"Args\":[\"3\"]}," +
            "{\"Name\":\"Log\",\"Args\":[\"0\",\"\",\"end\"]}," +
            "{\"Name\":\"Touch\",\"Args\":[]}]";

        [Theory]
        [InlineData(0, "1,7,12")]
        [InlineData(1, "1,10,12")]
        public void StoryRunsInOrderAndTheChoiceTakesItsBranch(int chosen, string ran)
        {
            UILabel textLabel;
            List<StoryChoiceButton> buttons = SetUpStoryScene(out textLabel);
            Resources.Register("Story/StoryData/storydata_0000042", new TextAsset(StoryData));

            // What StoryScene calls: ChangeView, FinishLoad, then StartViewProcess.
            Manager manager = Manager.Instance;
            manager.SetupTempStoryDataWithDialogId(42, StageSceneDefine.eViewId.Story_Select);
            manager.Init();
            string path = SingletonMonoBehaviour<TempData>.instance.storyTemp.storyDataPath;
            manager.LoadStoryData(ref path);
            manager.StartStory();
            manager.ExecCurrentCommand();

            Assert.True(manager.IsTypeWriting());
            Frames(10);
            Assert.Equal("Hello", textLabel.text);
            Assert.Equal("1", string.Join(",", manager.execCommandLogList));

            manager.FeedPage(true, true);   // past the touch: the wait starts
            manager.FeedPage(true, true);   // the wait takes this touch
            Assert.Equal(-1, buttons[0].TagId);
            Frames(60);
            Assert.Equal(1, buttons[0].TagId);
            Assert.Equal(2, buttons[1].TagId);

            buttons[chosen].OnClickChoice();
            Frames(120);
            Assert.Equal(ran, string.Join(",", manager.execCommandLogList));
            Assert.True(manager.playingStory);

            manager.FeedPage(true, true);
            Assert.False(manager.playingStory);
            Assert.True(manager.IsEndStory);
        }

        // A Double line shows its text in the second label too, moved by its offset.
        [Fact]
        public void ADoubleLineWritesItsTextInBothLabels()
        {
            UILabel textLabel;
            SetUpStoryScene(out textLabel);
            UILabel doubleLabel = GameObject.Find("DoubleLabel").GetComponent<UILabel>();
            Resources.Register("Story/StoryData/storydata_0000043", new TextAsset("[" +
                "{\"Name\":\"Double\",\"Args\":[\"Rin\",\"Together\",\"10\",\"-4\"]}," +
                "{\"Name\":\"Touch\",\"Args\":[]}]"));

            Manager manager = Manager.Instance;
            manager.SetupTempStoryDataWithDialogId(43, StageSceneDefine.eViewId.Story_Select);
            manager.Init();
            string path = SingletonMonoBehaviour<TempData>.instance.storyTemp.storyDataPath;
            manager.LoadStoryData(ref path);
            manager.StartStory();
            manager.ExecCurrentCommand();
            Frames(20);

            Assert.Equal("Together", textLabel.text);
            Assert.Equal("Together", doubleLabel.text);
            Assert.Equal(new Vector3(10f, -4f, 0f), doubleLabel.transform.localPosition);
        }

        // A fade-out with nobody on screen starts no fade, and the story still goes on to the Log.
        [Theory]
        [InlineData("Fadeout")]
        [InlineData("FadeoutAll")]
        public void AFadeOutWithNobodyOnScreenStillGoesOn(string command)
        {
            UILabel textLabel;
            SetUpStoryScene(out textLabel);
            foreach (string slot in new[] { "CharaC", "CharaL", "CharaLC", "CharaR", "CharaRC" })
            {
                new GameObject(slot).AddComponent<UITexture>();
            }
            Manager manager = StartStory(44, "[{\"Name\":\"" + command + "\",\"Args\":[]}," +
                "{\"Name\":\"Log\",\"Args\":[\"0\",\"\",\"after\"]}," +
                "{\"Name\":\"Touch\",\"Args\":[]}]");
            manager.ExecCurrentCommand();
            Frames(10);

            Assert.Equal("1", string.Join(",", manager.execCommandLogList));
        }

        // Two characters tilt; once the command is done, a touch turns the next page.
        [Fact]
        public void QuestionRightOnTwoCharactersLeavesTheTouchToTheNextPage()
        {
            UILabel textLabel;
            SetUpStoryScene(out textLabel);
            Manager manager = StartStory(45, "[{\"Name\":\"QuestionRight\",\"Args\":[\"Chara0:Chara1\"]}," +
                "{\"Name\":\"Touch\",\"Args\":[]}," +
                "{\"Name\":\"Log\",\"Args\":[\"0\",\"\",\"after\"]}," +
                "{\"Name\":\"Touch\",\"Args\":[]}]");
            // The characters join after StartStory, which would load each one's effect asset.
            StoryScene scene = manager.storyScene;
            StoryCharacter[] charas = new StoryCharacter[2];
            for (int i = 0; i < 2; i++)
            {
                charas[i] = Child<StoryCharacter>(scene.gameObject, "Chara" + i);
                Set(charas[i], "_charaTexture", charas[i].gameObject.AddComponent<UITexture>());
            }
            Set(scene, "_storyCharacters", charas);
            manager.ExecCurrentCommand();
            Frames(120);

            manager.FeedPage(true, true);
            Assert.Equal("2", string.Join(",", manager.execCommandLogList));
        }

        private static Manager StartStory(int id, string data)
        {
            Resources.Register("Story/StoryData/storydata_00000" + id, new TextAsset(data));
            Manager manager = Manager.Instance;
            manager.SetupTempStoryDataWithDialogId(id, StageSceneDefine.eViewId.Story_Select);
            manager.Init();
            string path = SingletonMonoBehaviour<TempData>.instance.storyTemp.storyDataPath;
            manager.LoadStoryData(ref path);
            manager.StartStory();
            return manager;
        }

        private static void Frames(int count)
        {
            for (int i = 0; i < count; i++) Engine.Frame();
        }

        // The story scene with the objects the story's path uses, wired as the view prefab would.
        // The scene component stays disabled: the test makes the calls its Start and Update would.
        private static List<StoryChoiceButton> SetUpStoryScene(out UILabel textLabel)
        {
            Engine.Reset();
            StoryChoiceController.DestroyInstance();
            new GameObject("TempData").AddComponent<TempData>();
            new GameObject("AudioManager").AddComponent<AudioManager>();
            new GameObject("ResourcesManager").AddComponent<ResourcesManager>();
            new GameObject("LocalData").AddComponent<LocalData>().tutorialData.step = TutorialDefine.eTutorialStep.Finish;
            // WorkUserData's constructor derives the level bar from the user level master.
            MasterDataManager master = new GameObject("MasterDataManager").AddComponent<MasterDataManager>();
            ArrayList levels = new ArrayList { new ArrayList { "1", "30", "20", "0" }, new ArrayList { "2", "31", "20", "10" } };
            typeof(MasterDataManager).GetProperty("masterUserLevel").SetValue(master, new MasterUserLevel(levels));
            Set(new GameObject("WorkDataManager").AddComponent<WorkDataManager>(), "_userData", new WorkUserData());

            GameObject root = new GameObject("UI Root");
            root.AddComponent<UIPanel>();
            StoryScene scene = Child<StoryScene>(root, "StoryScene");
            scene.enabled = false;
            UIShake frame = Child<UIShake>(scene.gameObject, "TextFrame");
            frame.gameObject.AddComponent<UISprite>();
            textLabel = Child<UILabel>(frame.gameObject, "TextLabel");
            Set(scene, "_textLabel", textLabel);
            Set(scene, "_nameLabel", Child<UILabel>(frame.gameObject, "NameLabel"));
            Set(scene, "_doubleLabel", Child<UILabel>(scene.gameObject, "DoubleLabel"));
            Set(scene, "_storyCharacters", new StoryCharacter[0]);
            Set(scene, "_sceneCameraObject", new GameObject("Camera"));
            Set(scene, "_windowTouch", new GameObject("WindowTouch"));
            Set(scene, "_autoAnnounce", Child<UISprite>(scene.gameObject, "AutoAnnounce"));
            StageButton2D stop = Child<StageButton2D>(scene.gameObject, "StopButton");
            stop.gameObject.AddComponent<UISprite>();
            Set(scene, "_stopButton", stop);
            Set(scene, "_autoAnimation", Child<StoryAutoAnimation>(scene.gameObject, "AutoAnimation"));
            StoryMenu menu = Child<StoryMenu>(scene.gameObject, "Menu");
            foreach (string button in new[] { "_backButton", "_logButton" })
            {
                StageButton2D menuButton = Child<StageButton2D>(menu.gameObject, button);
                menuButton.gameObject.AddComponent<StorySelectButtonSupport>();
                Set(menu, button, menuButton);
            }
            Set(scene, "_menuBar", menu);
            StoryMask mask = Child<StoryMask>(scene.gameObject, "Mask");
            Set(mask, "_maskSprite", mask.gameObject.AddComponent<UISprite>());
            Set(scene, "_mask", mask);
            Child<TweenAlpha>(root, "EndTouchPlate");

            // StoryScene.StartStoryExecute hands its three choice buttons to the choice controller.
            List<StoryChoiceButton> buttons = new List<StoryChoiceButton>();
            for (int i = 0; i < 3; i++)
            {
                StoryChoiceButton button = Child<StoryChoiceButton>(root, "Choice" + i);
                UISprite sprite = Child<UISprite>(button.gameObject, "Sprite");
                sprite.transform.localScale = Vector3.zero;
                Set(button, "_button", button.gameObject.AddComponent<StageButton2D>());
                Set(button, "_buttonSprite", sprite);
                Set(button, "_choiceLabel", Child<UILabel>(button.gameObject, "Label"));
                TweenScale scale = sprite.gameObject.AddComponent<TweenScale>();
                scale.duration = 0.1f;
                scale.enabled = false;
                Set(button, "_scaleInOut", scale);
                TweenAlpha alpha = sprite.gameObject.AddComponent<TweenAlpha>();
                alpha.duration = 0.1f;
                alpha.enabled = false;
                Set(button, "_alphaInOut", alpha);
                StoryChoiceController.Instance.AddChoiceButton(button);
                buttons.Add(button);
            }
            return buttons;
        }

        private static T Child<T>(GameObject parent, string name) where T : Component
        {
            GameObject go = new GameObject(name);
            go.transform.SetParent(parent.transform, false);
            return go.AddComponent<T>();
        }

        private static void Set(object target, string name, object value)
        {
            target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
        }
    }
}
