using System;
using System.Collections;
using System.Reflection;
using Stage;
using UnityEngine;

namespace Game.Tests
{
    /// <summary>
    /// The loopback scene with the user's work data and the named other work data (field names of
    /// WorkDataManager), made as WorkDataManager.Initialize makes them, a header for the shown
    /// balances and the push manager that tasks call after a reply.
    /// </summary>
    public static class WorkData
    {
        public static WorkDataManager SetUp(params string[] fields)
        {
            Loopback.SetUpScene();
            GameObject game = GameObject.Find("_Game");
            game.AddComponent<PushNotificationManager>();
            Loopback.SetField(game.GetComponent<SceneManager>(), "_headerLeft", game.AddComponent<Header>());
            // The user data's constructor reads the level table: levels 1 and 2.
            SetMaster("masterUserLevel", new MasterUserLevel(new ArrayList { new ArrayList { "1", "40", "20", "0" }, new ArrayList { "2", "41", "21", "100" } }));
            // The home load's common define: seconds a stamina point takes.
            GameDefine.STAMINA_RECOVERY_TIME = 300;
            WorkDataManager work = game.AddComponent<WorkDataManager>();
            Loopback.SetField(work, "_userData", new WorkUserData());
            foreach (string field in fields)
            {
                FieldInfo info = typeof(WorkDataManager).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic);
                info.SetValue(work, Activator.CreateInstance(info.FieldType));
            }
            return work;
        }

        /// <summary>Puts a master table in place, as MasterDataManager's load does.</summary>
        public static void SetMaster(string name, object table)
        {
            typeof(MasterDataManager).GetProperty(name).SetValue(MasterDataManager.instance, table);
        }
    }
}
