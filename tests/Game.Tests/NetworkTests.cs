using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using Cute;
using LitJson;
using MessagePack;
using Stage;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// A task sent through NetworkManager to a loopback server run by the test, which decodes the
    /// request and answers an encoded reply.
    /// </summary>
    [Collection("Engine")]
    public class NetworkTests
    {
        private const string Key = "network-tests-key-0123456789abcd";

        private sealed class Outcome
        {
            public string path;
            public string sid;
            public JsonData request;
            public NetworkTask.ResultCode? success;
            public NetworkTask.ResultCode? failure;
            public int? resultCodeError;
        }

        [Fact]
        public void ReplyIsParsedIntoTheGameData()
        {
            Outcome outcome = Send(1, 1500000000);

            Assert.Equal("/profile/rename", outcome.path);
            Assert.Equal(Certification.SessionId, outcome.sid);
            Assert.Equal("new name", (string)outcome.request["name"]);
            Assert.Equal("1234", (string)outcome.request["viewer_id"]);
            Assert.Equal(NetworkTask.ResultCode.SUCCESS, outcome.success);
            Assert.Null(outcome.resultCodeError);
            Assert.Equal(1500000000L, (long)TempData.instance.serverTime);
        }

        [Fact]
        public void ResultCodeErrorTakesTheErrorPath()
        {
            // 1451 is in the skip list: no popup, the task's callback gets the code.
            Outcome outcome = Send(1451, 1500000000);

            Assert.Equal(1451, outcome.resultCodeError);
            Assert.Null(outcome.success);
            Assert.Null(outcome.failure);
            Assert.NotEqual(1500000000L, (long)TempData.instance.serverTime);
        }

        private static Outcome Send(int resultCode, long serverTime)
        {
            Engine.Reset();
            int port = FreePort();
            CustomPreference.SetScemeMode(CustomPreference.eSchemeType.Http);
            CustomPreference.SetApplicationServerURL("127.0.0.1:" + port + "/");
            CustomPreference.SetCryptKey(Key);

            NetworkManager manager = SetUpScene();
            Certification.InitializeFileds();
            Toolbox.SavedataManager.SetString("UDID", Cryptographer.encode("test-udid"));
            Toolbox.SavedataManager.SetInt("VIEWER_ID", 1234);

            Outcome outcome = new Outcome();
            string reply = Encode("{\"data_headers\":{\"result_code\":" + resultCode + ",\"servertime\":" + serverTime + "},\"data\":[]}");
            using (HttpListener listener = new HttpListener())
            {
                listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
                listener.Start();
                Task server = Serve(listener, outcome, reply);

                ProfileRenameTask task = new ProfileRenameTask();
                task.SetParameter("new name");
                bool done = false;
                manager.StartCoroutine(manager.Connect(task,
                    code => { outcome.success = code; done = true; },
                    code => { outcome.failure = code; done = true; },
                    code => { outcome.resultCodeError = code; done = true; }));

                DateTime end = DateTime.UtcNow.AddSeconds(10);
                while (!done && DateTime.UtcNow < end)
                {
                    Engine.Frame();
                    System.Threading.Thread.Sleep(5);
                }
                listener.Stop();
                Assert.True(done, "no callback within 10 seconds");
                Assert.True(server.IsCompleted);
            }
            return outcome;
        }

        private static async Task Serve(HttpListener listener, Outcome outcome, string reply)
        {
            HttpListenerContext context = await listener.GetContextAsync();
            using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
            {
                string body = reader.ReadToEnd();
                byte[] packed = Convert.FromBase64String(CryptAES.decrypt(body));
                outcome.request = JsonMapper.ToObject(MessagePackSerializer.ConvertToJson(packed));
            }
            outcome.path = context.Request.Url.AbsolutePath;
            outcome.sid = context.Request.Headers["SID"];
            byte[] answer = Encoding.UTF8.GetBytes(reply);
            context.Response.OutputStream.Write(answer, 0, answer.Length);
            context.Response.Close();
        }

        private static string Encode(string json)
        {
            return CryptAES.encrypt(Convert.ToBase64String(MessagePackSerializer.ConvertFromJson(json)));
        }

        /// <summary>
        /// What NetworkManager and the task use of the _System and _Game scenes: the save data, the
        /// screen manager with its connect plate, mask and error popup, and the game's data
        /// holders.
        /// </summary>
        private static NetworkManager SetUpScene()
        {
            GameObject system = new GameObject("_System");
            Toolbox.SavedataManager = system.AddComponent<SavedataManager>();

            GameObject game = new GameObject("_Game");
            game.AddComponent<LocalData>();
            game.AddComponent<TempData>();
            game.AddComponent<MasterDataManager>();
            Stage.SceneManager scene = game.AddComponent<Stage.SceneManager>();
            GameObject plate = new GameObject("ConnectPlate");
            ConnectPlate connectPlate = plate.AddComponent<ConnectPlate>();
            SetField(connectPlate, "_icon", new GameObject("Icon").AddComponent<UISprite>());
            SetField(scene, "_connectPlate", connectPlate);
            SetField(scene, "_mask", new GameObject("Mask"));
            SetField(scene, "_errorPopup", new GameObject("ErrorPopup").AddComponent<SimplePopup>());

            GameObject network = new GameObject("_Network");
            NetworkManager manager = network.AddComponent<NetworkManager>();
            Engine.Frame();
            Toolbox.NetworkManager = manager;
            return manager;
        }

        private static void SetField(object target, string name, object value)
        {
            target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
        }

        private static int FreePort()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }
    }
}
