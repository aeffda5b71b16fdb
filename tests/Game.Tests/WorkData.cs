using System;
using System.Collections;
using System.Reflection;
using Stage;
using UnityEngine;

namespace Game.Tests
{
    /// <summary>
    /// The loopback scene with the user's work data and the named other work data (field names of
    /// WorkDataManager), made as WorkDataManager.Initialize makes them, a header whose labels show
    /// the user's money and jewels, and the push manager that tasks call after a reply.
    /// </summary>
    public static class WorkData
    {
        public static UILabel moneyLabel;
        public static UILabel jewelLabel;

        public static WorkDataManager SetUp(params string[] fields)
        {
            Loopback.SetUpScene();
            // The user data's constructor reads the level table: levels 1 and 2.
            SetMaster("masterUserLevel", new MasterUserLevel(new ArrayList { new ArrayList { "1", "40", "20", "0" }, new ArrayList { "2", "41", "21", "100" } }));
            return MakeWork(fields);
        }

        /// <summary>
        /// The header, the push manager and the work data, once the masters that the work data's
        /// constructors read are in place.
        /// </summary>
        public static WorkDataManager MakeWork(params string[] fields)
        {
            GameObject game = GameObject.Find("_Game");
            game.AddComponent<PushNotificationManager>();
            // The home load's common define: seconds a stamina point takes (other tests load 0).
            GameDefine.STAMINA_RECOVERY_TIME = 300;
            Header header = new GameObject("Header").AddComponent<Header>();
            header.enabled = false;
            moneyLabel = new GameObject("Money").AddComponent<UILabel>();
            jewelLabel = new GameObject("Jewel").AddComponent<UILabel>();
            Loopback.SetField(header, "_moneyLabelNormal", moneyLabel);
            Loopback.SetField(header, "_jewelLabelNormal", jewelLabel);
            Loopback.SetField(game.GetComponent<SceneManager>(), "_headerLeft", header);

            WorkDataManager work = game.AddComponent<WorkDataManager>();
            Loopback.SetField(work, "_userData", new WorkUserData());
            foreach (string field in fields)
            {
                FieldInfo info = typeof(WorkDataManager).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic);
                info.SetValue(work, Activator.CreateInstance(info.FieldType));
            }
            header.SetUserDataUpdate();
            return work;
        }

        /// <summary>Puts a master table in place, as MasterDataManager's load does.</summary>
        public static void SetMaster(string name, object table)
        {
            typeof(MasterDataManager).GetProperty(name).SetValue(MasterDataManager.instance, table);
        }
    }
}
