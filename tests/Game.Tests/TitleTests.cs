using System.IO;
using System.Reflection;
using Cute;
using Stage;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The title menu's cache clear and data transfer, and what each leaves in the save data.
    [Collection("Engine")]
    public class TitleTests
    {
        [Fact]
        public void CacheClearEmptiesTheCacheAndKeepsTheAccount()
        {
            Loopback.SetUpScene();
            AssetManager assets = GameObject.Find("_System").AddComponent<AssetManager>();
            Engine.Frame();
            assets.CreateLocalFileCacheDirectories();
            string bundle = AssetManager.savePath + assets.directoryAssetBundleFile + "/bundle";
            File.WriteAllText(bundle, "bundle");
            string localData = AssetManager.savePath + LocalDataManager.DIRECTORY_NAME;
            Directory.CreateDirectory(localData);
            File.WriteAllText(localData + "/live", "live");
            LocalData.instance.tutorialData.step = TutorialDefine.eTutorialStep.Finish;
            LocalData.instance.tutorialData.Save();

            // The title view with its menu popups; the confirm popup's decide button calls the
            // view's method by name.
            Title title = new GameObject("Title").AddComponent<Title>();
            title.enabled = false;
            FieldInfo popupsField = typeof(Title).GetField("_popup", BindingFlags.Instance | BindingFlags.NonPublic);
            Popup[] popups = new Popup[((Popup[])popupsField.GetValue(title)).Length];
            for (int i = 0; i < popups.Length; i++) popups[i] = new GameObject("Popup").AddComponent<Popup>();
            popupsField.SetValue(title, popups);
            typeof(Title).GetMethod("OnClickCacheConfirmDecideButton", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(title, null);

            Assert.False(File.Exists(bundle));
            Assert.False(Directory.Exists(localData));
            Assert.Equal("CacheFinish", typeof(Title).GetField("_nextPopup", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(title).ToString());
            // The account and the progress stay.
            Assert.Equal(1234, Toolbox.SavedataManager.GetInt("VIEWER_ID"));
            Assert.Equal("test-udid", Certification.Udid);
            LocalData.TutorialData saved = new LocalData.TutorialData();
            saved.Load();
            Assert.Equal(TutorialDefine.eTutorialStep.Finish, saved.step);
        }

        [Fact]
        public void DataTransferReturnForThisDeviceMarksTheSaveDataTransferred()
        {
            Loopback.SetUpScene();
            // A new device, not yet transferred, started again by the transfer page's link.
            LocalData.instance.tutorialData.step = TutorialDefine.eTutorialStep.Rule;
            LocalData.instance.tutorialData.Save();
            Toolbox.SavedataManager.SetInt("COMBINED", 0);
            DataMigration.ProgressOverOnly();
            LocalData.TutorialData saved = new LocalData.TutorialData();

            // A link for another device changes nothing.
            ReturnFromTransferPage("migration.ok.other-device");
            saved.Load();
            Assert.False(DataMigration.isCombineSucceed());
            Assert.Equal(TutorialDefine.eTutorialStep.Rule, saved.step);

            ReturnFromTransferPage("migration.ok." + Certification.Udid);
            saved.Load();
            Assert.True(DataMigration.isCombineSucceed());
            Assert.Equal(TutorialDefine.eTutorialStep.Finish, saved.step);
            Assert.False(PlayerPrefs.HasKey("androidUrlSchemeHost"));
        }

        private static void ReturnFromTransferPage(string host)
        {
            PlayerPrefs.SetString("androidUrlSchemeScheme", "game");
            PlayerPrefs.SetString("androidUrlSchemeHost", host);
            URLScheme.URLSchemeStartAndroid();
        }
    }
}
