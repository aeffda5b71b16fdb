using System;
using System.Collections.Generic;
using System.Reflection;
using Stage;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The team edit screen's group switch: the main mark moves over the unit button that was
    // pressed, on the row of the group (nine main units or two favourite rooms) being edited;
    // the team edit's card change, which keeps the units to save; a swipe across a team card,
    // which moves one place per 50 units; the storage list's back button; and the card images'
    // preload.
    [Collection("Engine")]
    public class MemberTests
    {
        private static void SetField(object target, string name, object value)
        {
            target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
        }

        [Fact]
        public void EditSwitchPutsTheMainMarkOverTheButtonOfItsGroup()
        {
            Engine.Reset();
            GameObject mark = new GameObject("MainSprite");
            mark.transform.localPosition = new Vector3(5f, 7f, 0f);
            MemberEditSwitch editSwitch = new GameObject("EditSwitch").AddComponent<MemberEditSwitch>();
            SetField(editSwitch, "_mainSprite", mark);

            editSwitch.SetSwitchType(MemberEditSwitch.eEditSwitchType.SWITCH_TYPE_MAIN);
            editSwitch.SetMainSpritePosition(8);
            Assert.Equal(367f, mark.transform.localPosition.x);
            Assert.Equal(7f, mark.transform.localPosition.y);

            // The favourite group has two rooms, on its own positions.
            editSwitch.type = MemberEditSwitch.eEditSwitchType.SWITCH_TYPE_FAVORITE;
            editSwitch.SetMainSpritePosition(1);
            Assert.Equal(369f, mark.transform.localPosition.x);
            Assert.Throws<IndexOutOfRangeException>(() => editSwitch.SetMainSpritePosition(2));
        }

        [Fact]
        public void TeamEditSwapsARepeatedCardAndListsEachChangedUnitOnce()
        {
            Engine.Reset();
            GameObject game = new GameObject("_Game");
            WorkDataManager work = game.AddComponent<WorkDataManager>();
            // The work data the team edit reads, as WorkDataManager.Initialize makes it.
            SetField(work, "_unitData", new WorkUnitData());
            SetField(work, "_cardData", new WorkCardData());
            game.AddComponent<LocalData>();
            MemberEditTeam team = new GameObject("EditTeam").AddComponent<MemberEditTeam>();
            WorkUnitData.UnitData unit1 = work.unitData.dictionary[1];
            int[] serials = { 11, 12, 13, 0, 0 };             // unit 1 starts with the first cards
            for (int i = 0; i < serials.Length; i++) unit1.SetUnitSerial(i, serials[i]);
            team.selectUnit = 0; team.editIndex = 3;
            team.SetCardChangeUnit(12);                       // 12 leaves slot 1, which takes slot 3's nothing
            Assert.Equal(12, (int)unit1.GetUnitSerial(3)); Assert.Equal(0, (int)unit1.GetUnitSerial(1));
            team.editIndex = 2;
            team.SetCardChangeUnit(11);                       // 11 and 13 swap
            Assert.Equal(11, (int)unit1.GetUnitSerial(2)); Assert.Equal(13, (int)unit1.GetUnitSerial(0));
            team.selectUnit = 2; team.editIndex = 0;
            team.SetCardChangeUnit(21);
            Assert.Equal(new Dictionary<int, int> { { 0, 1 }, { 1, 3 } }, team.GetChangeUnitList());
        }

        [Fact]
        public void ASwipeAcrossATeamCardMovesOnePlacePerThreshold()
        {
            Engine.Reset();
            CardIcon icon = new GameObject("CardIcon").AddComponent<BoxCollider>().gameObject.AddComponent<CardIcon>();
            icon.SetDrag();                                       // as the team edit sets its card icons
            int next = 0;
            icon.CardIconDragNext = () => next++;
            MethodInfo drag = typeof(CardIcon).GetMethod("OnDrag", BindingFlags.Instance | BindingFlags.NonPublic);
            typeof(CardIcon).GetMethod("OnDragStart", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(icon, null);
            foreach (float x in new[] { -30f, -30f, -30f })      // one 90 unit swipe to the left
            {
                drag.Invoke(icon, new object[] { new Vector2(x, 0f) });
            }
            Assert.Equal(1, next);
        }

        // The storage card list's back button, pressed while taps are blocked just after an
        // order tap: nothing happens, and a later press, once taps are back, leaves the screen.
        [Fact]
        public void BackPressedWhileTapsAreBlockedStillWorksLater()
        {
            WorkData.SetUp();
            Loopback.SetField(Stage.SceneManager.instance, "_loadingPlate", new GameObject("Loading").AddComponent<Loading>());
            new GameObject("AudioManager").AddComponent<AudioManager>();
            // The view as its prefab holds it, shown in the main scene with its footer and title bar.
            MemberCardStorageList view = Prefab.Make<MemberCardStorageList>("MemberCardStorageList");
            view.enabled = false;
            Loopback.SetField(Stage.SceneManager.instance, "_footer", Prefab.Make<Footer>("Footer"));
            TitleBar titleBar = Prefab.Make<TitleBar>("TitleBar");
            titleBar.transform.Find("_backButton").gameObject.AddComponent<BoxCollider>();
            Loopback.SetField(Stage.SceneManager.instance, "_titleBar", titleBar);
            SceneBase scene = new GameObject("MainScene").AddComponent<SceneBase>();
            scene.GetType().GetField("_view", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(scene, view);
            Loopback.SetField(Stage.SceneManager.instance, "_sceneBase", scene);
            view.CallbackRightIn();                           // the in animation has ended
            SetField(view, "_tapOnFlag", false);
            TempData.MemberTempData memberTemp = TempData.instance.memberTemp;
            memberTemp.dataFlag = false;
            view.OnClickBackButton();
            Assert.False(memberTemp.dataFlag);
            Assert.Equal(StageSceneDefine.eViewId.None, Stage.SceneManager.instance.GetNextViewId());
            view.SetTapOn();
            view.OnClickBackButton();
            Assert.True(memberTemp.dataFlag);
            Assert.Equal(StageSceneDefine.eViewId.Member_Card_Storage, Stage.SceneManager.instance.GetNextViewId());
        }

        // The card images' preload, run while the download queue still holds requests of other
        // sizes: each preloaded card is kept under its key in the size that was set for it.
        [Fact]
        public void PreloadedCardsKeepTheSizeSetForThemWhileTheQueueLoadsOtherSizes()
        {
            WorkData.SetUp();
            GameObject.Find("_System").AddComponent<Cute.AssetManager>();
            new GameObject("ResourcesManager").AddComponent<ResourcesManager>();
            Loopback.SetField(Stage.SceneManager.instance, "_loadingPlate", Prefab.Make<Loading>("Loading"));
            Engine.Frame();                                     // the asset manager starts
            MemberSingleton<MemberTextureManager>.SafeInstance();
            Dictionary<int, Texture2D> textures = MemberSingleton<MemberTextureManager>.CreateInstance().textureDic;
            MemberCardDownloadManager download = new GameObject("Download").AddComponent<MemberCardDownloadManager>();
            int loaded = 0;
            download.RequestGetTexture(10, (tex, id) => loaded++, (int)MemberCardDownloadManager.eCardSize.Size_m);
            download.RequestGetTexture(20, (tex, id) => loaded++, (int)MemberCardDownloadManager.eCardSize.Size_l);
            Engine.Frame();                                     // the queue starts card 10

            download.SetCardSize((int)MemberCardDownloadManager.eCardSize.Size_s);
            download.StartCoroutine(download.PreRequestGetSprites(new List<int> { 1, 2 }));
            Loopback.RunUntil(() => textures.Count == 4 && loaded == 2, "the downloads did not finish");

            // Keys: the card id, plus 2000000 in size m and 3000000 in size l.
            Assert.Equal(new[] { 1, 2, 2000010, 3000020 }, new SortedSet<int>(textures.Keys));
        }
    }
}
