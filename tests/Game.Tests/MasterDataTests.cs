using System;
using System.IO;
using Microsoft.Data.Sqlite;
using Sqlite3Plugin;
using Xunit;

namespace Game.Tests
{
    // The game's SQLite layer on real files written here: the asset manifest lookup as
    // Cute.AssetManager makes it, and the ways it fails.
    [Collection("Engine")]
    public class MasterDataTests : IDisposable
    {
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "master-data-" + Guid.NewGuid().ToString("N"));

        public MasterDataTests()
        {
            Directory.CreateDirectory(_dir);
        }

        public void Dispose()
        {
            Directory.Delete(_dir, true);
        }

        private string WriteDb(string name, params string[] sql)
        {
            string path = Path.Combine(_dir, name);
            using (var connection = new SqliteConnection("Data Source=" + path + ";Pooling=False"))
            {
                connection.Open();
                foreach (string statement in sql)
                {
                    using (var command = connection.CreateCommand())
                    {
                        command.CommandText = statement;
                        command.ExecuteNonQuery();
                    }
                }
            }
            return path;
        }

        [Fact]
        public void ManifestLookupFindsHashAndKindByName()
        {
            string path = WriteDb("manifest.db",
                "CREATE TABLE manifests (name TEXT, hash TEXT, attr INTEGER, category TEXT)",
                "INSERT INTO manifests VALUES ('master.mdb', 'abc123', 2, 'common')",
                "INSERT INTO manifests VALUES ('l/song_0042.acb', 'def456', 5, 'sound')");
            UnityEngine.Engine.Reset();
            var assets = new UnityEngine.GameObject("_System").AddComponent<Cute.AssetManager>();
            Assert.True(assets.OpenManifestDB(path));

            Cute.AssetHandle song = assets.GetAssetHandle("l/song_0042.acb");
            Assert.Equal("def456", song.manifestDataHash);
            Assert.Equal(5, song.attr);
            // The same statement is bound again for the next name.
            Assert.Equal("abc123", assets.GetAssetHandle("master.mdb").manifestDataHash);
            Assert.Null(assets.GetAssetHandle("missing"));
            assets.CloseDatabases();
        }

        [Fact]
        public void MissingFileAndBadSqlAreReportedAndAClosedProxyReopensOnItsPath()
        {
            var missing = new DBProxy();
            Assert.False(missing.Open(Path.Combine(_dir, "none.mdb")));
            Assert.False(missing.IsOpened());
            Assert.False(File.Exists(Path.Combine(_dir, "none.mdb")));

            string path = WriteDb("master.mdb",
                "CREATE TABLE namecard_bg (id INTEGER, name TEXT)",
                "INSERT INTO namecard_bg VALUES (1, NULL)");
            var db = new DBProxy();
            Assert.True(db.Open(path));
            // A bad statement gives a query that binds nothing and steps no row, as AssetHandle steps it at once.
            using (PreparedQuery bad = db.PreparedQuery("SELECT `name` FROM `no_such_table` WHERE `id`=?;"))
            {
                Assert.False(bad.BindInt(1, 1));
                Assert.False(bad.Step());
            }

            // The master database classes reopen a closed proxy on its dbPath.
            db.CloseDB();
            Assert.False(db.IsOpened());
            Assert.True(db.Open(db.dbPath));
            using (Query query = db.Query("SELECT `id`,`name` FROM `namecard_bg`;"))
            {
                Assert.True(query.Step());
                Assert.Equal(1, query.GetInt(0));
                Assert.True(query.IsNull(1));
                Assert.Null(query.GetText(1));
                Assert.False(query.Step());
            }
            db.Dispose();
        }

        [Fact]
        public void MasterTableFindsRowByIdAndRemembersAMiss()
        {
            string path = WriteDb("master.mdb",
                "CREATE TABLE namecard_bg (id INTEGER, name TEXT, discription TEXT, sort INTEGER, start_date TEXT, end_date TEXT)",
                "INSERT INTO namecard_bg VALUES (3, 'Stage', 'A stage', 7, '2016-01-01 00:00:00', '2099-01-01 00:00:00')");
            var proxy = new DBProxy();
            proxy.Open(path);
            var table = new Stage.MasterNamecardDatabase(proxy).masterNamecardBg;

            Stage.MasterNamecardBg.NamecardBg row = table.Get(3);
            Assert.Equal("Stage", (string)row.name);
            Assert.Equal(7, (int)row.sort);
            Assert.Null(table.Get(99));

            // A row added after the miss is not seen: the miss is not queried again.
            WriteDb("master.mdb", "INSERT INTO namecard_bg VALUES (99, 'Late', '', 1, '', '')");
            Assert.Null(table.Get(99));
            Assert.Same(row, table.Get(3));
            proxy.CloseDB();
        }

        [Fact]
        public void CardLevelFromExpWalksTheLevelsInOrderAfterALevelWasFetchedAlone()
        {
            string path = WriteDb("master.mdb",
                "CREATE TABLE card_level (level INTEGER, rare_1_exp INTEGER, rare_3_exp INTEGER, rare_5_exp INTEGER, rare_7_exp INTEGER)",
                "INSERT INTO card_level VALUES (1, 0, 0, 0, 0)",
                "INSERT INTO card_level VALUES (2, 100, 200, 300, 400)",
                "INSERT INTO card_level VALUES (3, 250, 500, 750, 1000)");
            var proxy = new DBProxy();
            proxy.Open(path);
            var table = new Stage.MasterCardDatabase(proxy).masterCardLevel;

            // A screen shows the next level's threshold before any level is read from exp.
            Assert.Equal(250, (int)table.Get(3).rare1Exp);
            Stage.MasterCardLevel.CardLevel level = table.GetLevelDataFromExp(Stage.GameDefine.eCardRarity.Normal, 180);
            Assert.NotNull(level);
            Assert.Equal(2, (int)level.level);
            proxy.CloseDB();
        }

        [Fact]
        public void EventRowsLoadedIntoMemoryReadMasterPlusFromTheTablesLastColumn()
        {
            // The columns of event_data in table order, as the database queries read them.
            var rows = new System.Collections.ArrayList();
            rows.Add(new System.Collections.ArrayList { "1001", "1", "a", "", "", "", "", "", "", "", "0", "1", "5", "1" });
            var table = new Stage.MasterEventData(rows);

            Stage.MasterEventData.EventData row = table.Get(1001);
            Assert.Equal(5, (int)row.bgId);
            Assert.Equal((int)Stage.MasterEventData.Support.ENABLE, (int)row.masterPlusSupport);
        }
    }
}
