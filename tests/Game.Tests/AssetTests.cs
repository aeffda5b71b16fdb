using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Cute;
using Microsoft.Data.Sqlite;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The asset download: a bundle named in the manifest is fetched from a loopback resource
    // server into the cache, where its saved hash matches the manifest's so it counts as current;
    // a file the server lacks is reported as not found.
    [Collection("Engine")]
    public class AssetTests : IDisposable
    {
        private readonly HttpListener _server = new HttpListener();
        private readonly Dictionary<string, byte[]> _files = new Dictionary<string, byte[]>();
        private readonly string _manifest = Path.Combine(Path.GetTempPath(), "asset-tests-" + Guid.NewGuid().ToString("N") + ".db");

        public AssetTests()
        {
            int port = Loopback.FreePort();
            _server.Prefixes.Add("http://127.0.0.1:" + port + "/");
            _server.Start();
            Task.Run(Serve);
            CustomPreference.SetScemeMode(CustomPreference.eSchemeType.Http);
            CustomPreference.SetResourceServerURL("127.0.0.1:" + port + "/");
        }

        private async Task Serve()
        {
            while (_server.IsListening)
            {
                HttpListenerContext context;
                try { context = await _server.GetContextAsync(); } catch (Exception) { return; }
                byte[] data;
                if (_files.TryGetValue(context.Request.Url.AbsolutePath, out data))
                    context.Response.OutputStream.Write(data, 0, data.Length);
                else
                    context.Response.StatusCode = 404;
                context.Response.Close();
            }
        }

        public void Dispose()
        {
            _server.Close();
            File.Delete(_manifest);
        }

        [Fact]
        public void BundleIsFetchedIntoTheCacheAndAMissingOneIsReported()
        {
            byte[] bundle = Encoding.UTF8.GetBytes("bundle bytes");
            string hash = Utility.CreateHash(bundle);
            _files["/dl/AssetBundles/bg_0001.unity3d"] = bundle;
            using (var connection = new SqliteConnection("Data Source=" + _manifest + ";Pooling=False"))
            {
                connection.Open();
                SqliteCommand command = connection.CreateCommand();
                command.CommandText = "CREATE TABLE manifests (name TEXT, hash TEXT, attr INTEGER, category TEXT);" +
                    "INSERT INTO manifests VALUES ('bg_0001.unity3d', $hash, 0, 'common'), ('bg_0002.unity3d', 'ffff', 0, 'common')";
                command.Parameters.AddWithValue("$hash", hash);
                command.ExecuteNonQuery();
            }

            // What the boot makes: the save data, the asset manager with its job queue and cache
            // folders, and the manifest opened.
            Engine.Reset();
            GameObject system = new GameObject("_System");
            Toolbox.SavedataManager = system.AddComponent<SavedataManager>();
            AssetManager assets = system.AddComponent<AssetManager>();
            Engine.Frame();
            assets.CreateLocalFileCacheDirectories();
            Assert.True(assets.OpenManifestDB(_manifest));
            AssetHandle handle = assets.GetAssetHandle("bg_0001.unity3d");
            File.Delete(handle.localCachePath);
            Assert.True(handle.IsReDownloadAsset());

            AssetErrorState errors = new AssetErrorState();
            int done = 0;
            assets.DownloadAsset("bg_0001.unity3d", () => done++, null, errors);
            assets.DownloadAsset("bg_0002.unity3d", () => done++, null, errors);
            Loopback.RunUntil(() => done == 2, "the downloads did not finish");

            Assert.Equal(bundle, File.ReadAllBytes(handle.localCachePath));
            Assert.Equal(hash, Toolbox.SavedataManager.GetString("bg_0001.unity3d"));
            // Looked up again from the manifest, the cached bundle is current.
            assets.ClearAssetCacheAssetBundle();
            Assert.False(assets.GetAssetHandle("bg_0001.unity3d").IsReDownloadAsset());

            Assert.True(errors.HasError(AssetErrorState.Code.SERVER_NOT_FOUND_ERROR));
            Assert.Equal(new List<string> { "bg_0002.unity3d" }, errors.GatherErrorFilenames());
            Assert.False(File.Exists(assets.GetAssetHandle("bg_0002.unity3d").localCachePath));
            assets.CloseDatabases();
        }
    }
}
