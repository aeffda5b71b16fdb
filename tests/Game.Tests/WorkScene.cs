using System.Collections;
using Stage;
using UnityEngine;

namespace Game.Tests
{
    /// <summary>
    /// The loopback scene with the game's work data, the masters its constructors and the tasks
    /// read, and a header whose labels show the user's money and jewels.
    /// </summary>
    public static class WorkScene
    {
        public static UILabel moneyLabel;
        public static UILabel jewelLabel;

        public static WorkDataManager SetUp(params string[][] cards)
        {
            Loopback.SetUpScene();
            GameObject game = GameObject.Find("_Game");
            SetMaster("masterUserLevel", new MasterUserLevel(new ArrayList { new ArrayList { "1", "30", "20", "0" }, new ArrayList { "2", "31", "20", "10" } }));
            ArrayList rows = new ArrayList();
            foreach (string[] card in cards) rows.Add(new ArrayList(card));
            SetMaster("masterCardData", new MasterCardData(rows));
            SetMaster("masterString", new MasterString(new ArrayList()));
            SetMaster("masterStoryDetail", new MasterStoryDetail(new ArrayList()));
            SetMaster("masterLiveDetail", new MasterLiveDetail(new ArrayList()));
            SetMaster("masterStoryExchangeData", new MasterStoryExchangeData(new ArrayList()));

            // The stamina recovery time as the login's common_define gives it (other tests load 0).
            GameDefine.STAMINA_RECOVERY_TIME = 300;
            Header header = new GameObject("Header").AddComponent<Header>();
            header.enabled = false;
            moneyLabel = new GameObject("Money").AddComponent<UILabel>();
            jewelLabel = new GameObject("Jewel").AddComponent<UILabel>();
            Loopback.SetField(header, "_moneyLabelNormal", moneyLabel);
            Loopback.SetField(header, "_jewelLabelNormal", jewelLabel);
            Loopback.SetField(game.GetComponent<Stage.SceneManager>(), "_headerLeft", header);

            // The work data the screens here read, as WorkDataManager.Initialize makes it.
            WorkDataManager work = game.AddComponent<WorkDataManager>();
            Loopback.SetField(work, "_userData", new WorkUserData());
            Loopback.SetField(work, "_cardData", new WorkCardData());
            Loopback.SetField(work, "_charaData", new WorkCharaData());
            Loopback.SetField(work, "_unitData", new WorkUnitData());
            Loopback.SetField(work, "_favoriteData", new WorkFavoriteData());
            Loopback.SetField(work, "_itemData", new WorkItemData());
            Loopback.SetField(work, "_storyData", new WorkStoryData());
            Loopback.SetField(work, "_albumData", new WorkAlbumData());
            Loopback.SetField(work, "_presentData", new WorkPresentData());
            Loopback.SetField(work, "_liveDetailData", new WorkLiveDetailData());
            header.SetUserDataUpdate();
            return work;
        }

        /// <summary>Sets one master table of MasterDataManager, as its loading does.</summary>
        public static void SetMaster(string name, object table)
        {
            typeof(MasterDataManager).GetProperty(name).SetValue(SingletonMonoBehaviour<MasterDataManager>.instance, table);
        }

        /// <summary>Master rows from comma-separated texts.</summary>
        public static ArrayList Rows(params string[] rows)
        {
            ArrayList list = new ArrayList();
            foreach (string row in rows) list.Add(new ArrayList(row.Split(',')));
            return list;
        }

        /// <summary>A card_data row: its id and name, zero in every column but the given (column, value) pairs.</summary>
        public static string[] Card(int id, params int[] columnValuePairs)
        {
            string[] row = new string[30];
            for (int i = 0; i < row.Length; i++) row[i] = "0";
            row[0] = id.ToString();
            row[1] = "card" + id;
            for (int i = 0; i + 1 < columnValuePairs.Length; i += 2) row[columnValuePairs[i]] = columnValuePairs[i + 1].ToString();
            return row;
        }
    }
}
