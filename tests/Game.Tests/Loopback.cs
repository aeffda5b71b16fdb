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
    /// The tests' game server: a loopback listener that decodes each request as the game encodes it
    /// and answers the encoded reply that the test's handler gives for its path.
    /// </summary>
    public sealed class Loopback : IDisposable
    {
        public const string Key = "network-tests-key-0123456789abcd";

        public sealed class Request
        {
            public string path;
            public string sid;
            public JsonData body;
        }

        public readonly int port;
        public readonly List<Request> requests = new List<Request>();
        private readonly HttpListener _listener = new HttpListener();
        private readonly Func<Request, string> _handler;
        private readonly Task _serving;

        /// <summary>
        /// Starts the server; the handler answers the reply's JSON ("data_headers" and "data") for
        /// each request. The game's application address points here, and the key is Key, unless
        /// pointGameHere is false (the test gives both through the Player's settings).
        /// </summary>
        public Loopback(Func<Request, string> handler, bool pointGameHere = true)
        {
            _handler = handler;
            port = FreePort();
            if (pointGameHere)
            {
                CustomPreference.SetScemeMode(CustomPreference.eSchemeType.Http);
                CustomPreference.SetApplicationServerURL("127.0.0.1:" + port + "/");
                CustomPreference.SetCryptKey(Key);
            }
            _listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            _listener.Start();
            _serving = Serve();
        }

        /// <summary>A reply with the given result code and data (a JSON text).</summary>
        public static string Reply(int resultCode, string data)
        {
            return "{\"data_headers\":{\"result_code\":" + resultCode + ",\"servertime\":1500000000},\"data\":" + data + "}";
        }

        private async Task Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await _listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }
                Request request = new Request();
                using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                {
                    string body = reader.ReadToEnd();
                    byte[] packed = Convert.FromBase64String(CryptAES.decrypt(body));
                    request.body = JsonMapper.ToObject(MessagePackSerializer.ConvertToJson(packed));
                }
                request.path = context.Request.Url.AbsolutePath;
                request.sid = context.Request.Headers["SID"];
                lock (requests)
                {
                    requests.Add(request);
                }
                string json = _handler(request);
                byte[] answer = Encoding.UTF8.GetBytes(CryptAES.encrypt(Convert.ToBase64String(MessagePackSerializer.ConvertFromJson(json))));
                context.Response.OutputStream.Write(answer, 0, answer.Length);
                context.Response.Close();
            }
        }

        public void Dispose()
        {
            _listener.Stop();
            _listener.Close();
        }

        public static int FreePort()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        /// <summary>
        /// What NetworkManager and the tasks use of the _System and _Game scenes: the save data, the
        /// screen manager with its connect plate, mask and error popup, and the game's data
        /// holders. A signed-in viewer 1234.
        /// </summary>
        public static NetworkManager SetUpScene()
        {
            Engine.Reset();
            LastError = null;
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

            Certification.InitializeFileds();
            Toolbox.SavedataManager.SetString("UDID", Cryptographer.encode("test-udid"));
            Toolbox.SavedataManager.SetInt("VIEWER_ID", 1234);
            return manager;
        }

        /// <summary>The last error or exception that the game logged, told when a wait fails.</summary>
        public static string LastError;

        static Loopback()
        {
            Application.logMessageReceived += (text, stack, type) =>
            {
                if (type == LogType.Exception || type == LogType.Error) LastError = text + " " + stack;
            };
        }

        /// <summary>What NetworkManager.Connect hands to one of its three callbacks.</summary>
        public sealed class Outcome
        {
            public NetworkTask.ResultCode? success;
            public NetworkTask.ResultCode? failure;
            public int? resultCodeError;
        }

        /// <summary>Sends the task through NetworkManager.Connect and runs frames until a callback.</summary>
        public static Outcome Send(NetworkTask task)
        {
            NetworkManager manager = Toolbox.NetworkManager;
            Outcome outcome = new Outcome();
            bool done = false;
            manager.StartCoroutine(manager.Connect(task,
                code => { outcome.success = code; done = true; },
                code => { outcome.failure = code; done = true; },
                code => { outcome.resultCodeError = code; done = true; }));
            RunUntil(() => done, "no callback within 10 seconds");
            return outcome;
        }

        /// <summary>Runs engine frames until the condition holds, 10 seconds at most.</summary>
        public static void RunUntil(Func<bool> condition, string message)
        {
            DateTime end = DateTime.UtcNow.AddSeconds(10);
            while (!condition() && DateTime.UtcNow < end)
            {
                Engine.Frame();
                System.Threading.Thread.Sleep(5);
            }
            Assert.True(condition(), message + (LastError == null ? "" : "; last error: " + LastError));
        }

        public static void SetField(object target, string name, object value)
        {
            target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
        }
    }
}
