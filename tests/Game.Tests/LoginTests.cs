using System;
using System.Collections.Generic;
using System.Reflection;
using Cute;
using Stage;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The start: the login that BootNetwork runs through Certification.Login, to a loopback server
    /// whose address and crypt key come from the Player's start settings; and the _3DLive scene.
    /// </summary>
    [Collection("Engine")]
    public class LoginTests
    {
        private const string Key = "login-tests-key-0123456789abcdef";

        [Fact]
        public void LoginStoresTheViewerThenTheVersionCheckFinishesTheSetup()
        {
            string udid = null;
            BootNetwork boot = SetUp();
            // A first launch: no viewer nor device id saved.
            Certification.InitializeFileds();
            using (Loopback server = new Loopback(r => r.path == "/sign/up"
                ? "{\"data_headers\":{\"result_code\":1,\"servertime\":1400000000,\"viewer_id\":5678,\"user_id\":91,\"udid\":\"" + udid + "\"},\"data\":[]}"
                : Loopback.Reply(1, "[]"), false))
            {
                StartWithSettings(server.port);
                boot.SetupNetwork();
                udid = Certification.Udid;
                Loopback.RunUntil(() => boot.IsDoneSetupNetwork, "the login did not finish");

                Assert.Equal(new[] { "/sign/up", "/version/check" }, server.requests.ConvertAll(r => r.path));
                Assert.Equal(5678, Certification.ViewerId);
                Assert.Equal(91, Certification.UserId);
                Assert.Equal(5678, Toolbox.SavedataManager.GetInt("VIEWER_ID", 0));
                // The version check goes out as the new viewer, under the session the game holds.
                Assert.Equal("5678", (string)server.requests[1].body["viewer_id"]);
                Assert.Equal(Certification.SessionId, server.requests[1].sid);
                Assert.Equal(1500000000L, (long)TempData.instance.serverTime);
            }
        }

        [Fact]
        public void RefusedVersionCheckLeavesTheSetupUndoneAndDropsTheCampaign()
        {
            // A signed-in viewer (1234) started from a campaign link: the login sends the version
            // check alone, with the campaign.
            BootNetwork boot = SetUp();
            SetStatic("campaign_data", "campaign-7");
            SetStatic("app_type", 2);
            // 1451 is in the skip list: no popup, the version check's error callback gets it.
            using (Loopback server = new Loopback(r => Loopback.Reply(1451, "[]"), false))
            {
                StartWithSettings(server.port);
                boot.SetupNetwork();
                Loopback.RunUntil(() => URLScheme.AppType == 0, "the refused reply was not handled");

                Loopback.Request request = Assert.Single(server.requests);
                Assert.Equal("/version/check", request.path);
                Assert.Equal("campaign-7", (string)request.body["campaign_data"]);
                Assert.Equal("", URLScheme.CampaignData);
                Assert.False(boot.IsDoneSetupNetwork);
                Assert.NotEqual(1500000000L, (long)TempData.instance.serverTime);
            }
        }

        [Fact]
        public void AutoSetupLogsInAtStartAndFinishesTheSetup()
        {
            // A signed-in viewer (1234): BootNetwork's Start sends the version check itself.
            NetworkManager manager = Loopback.SetUpScene();
            GameObject.Find("_System").AddComponent<DeviceManager>();
            GameObject.Find("_System").AddComponent<BootSystem>();
            manager.gameObject.AddComponent<Certification>();
            BootNetwork boot = manager.gameObject.AddComponent<BootNetwork>();
            boot._autoSetup = true;
            using (Loopback server = new Loopback(r => Loopback.Reply(1, "[]"), false))
            {
                StartWithSettings(server.port);
                Loopback.RunUntil(() => boot.IsDoneSetupNetwork, "the auto setup did not finish");

                Assert.Equal("/version/check", Assert.Single(server.requests).path);
                Assert.Same(boot, Toolbox.BootNetwork);
            }
        }

        [Fact]
        public void SignUpSendsTheSavedResourceVersion()
        {
            SetUp();
            Toolbox.SavedataManager.SetString("RES_VER", "10030000");
            using (Loopback server = new Loopback(r => "{\"data_headers\":{\"result_code\":1,\"servertime\":1400000000,\"viewer_id\":5678,\"user_id\":91,\"udid\":\"other\"},\"data\":[]}"))
            {
                LoginTask task = new LoginTask();
                task.SetParameter();
                Loopback.Send(task);

                Assert.Equal("/sign/up", server.requests[0].path);
                Assert.Equal("10030000", (string)server.requests[0].body["resource_version"]);
            }
        }

        [Fact]
        public void ChangeSceneTo3DLiveLoadsThatScene()
        {
            var loaded = new List<string>();
            Action<string> onLoad = loaded.Add;
            string dataRoot = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "game-tests-3dlive-" + Guid.NewGuid().ToString("N"));
            Engine.SceneLoaded += onLoad;
            try
            {
                Player.Program.Run(60, dataRoot);
                // As LiveDirect does once its songs are downloaded.
                Toolbox.SceneManager.ChangeScene("_3DLive");
                for (int i = 0; i < 10; i++) Engine.Frame();
            }
            finally
            {
                Engine.SceneLoaded -= onLoad;
                System.IO.Directory.Delete(dataRoot, true);
            }

            Assert.Equal(new[] { "_Blank", "_3DLive" }, loaded.GetRange(loaded.Count - 2, 2));
            Assert.Equal(SceneType._3DLive, Toolbox.SceneManager.ActiveSceneType);
            Assert.NotNull(UnityEngine.Object.FindObjectOfType(typeof(_3DLive)));
        }

        /// <summary>The tests' scene with Certification and BootNetwork beside NetworkManager, and the device manager.</summary>
        private static BootNetwork SetUp()
        {
            NetworkManager manager = Loopback.SetUpScene();
            GameObject.Find("_System").AddComponent<DeviceManager>();
            manager.gameObject.AddComponent<Certification>();
            BootNetwork boot = manager.gameObject.AddComponent<BootNetwork>();
            Toolbox.BootNetwork = boot;
            return boot;
        }

        /// <summary>What a campaign link leaves in URLScheme (its parser reads the device's launch intent).</summary>
        private static void SetStatic(string name, object value)
        {
            typeof(URLScheme).GetField(name, BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, value);
        }

        /// <summary>Gives the server's address and the key as the Player's settings, as at its start.</summary>
        private static void StartWithSettings(int port)
        {
            Environment.SetEnvironmentVariable(Player.Settings.CryptKey, Key);
            Environment.SetEnvironmentVariable(Player.Settings.ApplicationServer, "127.0.0.1:" + port);
            try
            {
                Player.Settings.Apply();
            }
            finally
            {
                Environment.SetEnvironmentVariable(Player.Settings.CryptKey, null);
                Environment.SetEnvironmentVariable(Player.Settings.ApplicationServer, null);
            }
        }
    }
}
