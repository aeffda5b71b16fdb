using System.Collections;
using Stage;
using UnityEngine;

namespace Game.Tests
{
    /// <summary>
    /// WorkData's scene with the cards of the given master rows, the masters that the work data's
    /// constructors and the home tasks read, and the work data that those screens read.
    /// </summary>
    public static class WorkScene
    {
        public static WorkDataManager SetUp(params string[][] cards)
        {
            Loopback.SetUpScene();
            WorkData.SetMaster("masterUserLevel", new MasterUserLevel(new ArrayList { new ArrayList { "1", "30", "20", "0" }, new ArrayList { "2", "31", "20", "10" } }));
            ArrayList rows = new ArrayList();
            foreach (string[] card in cards) rows.Add(new ArrayList(card));
            WorkData.SetMaster("masterCardData", new MasterCardData(rows));
            WorkData.SetMaster("masterString", new MasterString(new ArrayList()));
            WorkData.SetMaster("masterStoryDetail", new MasterStoryDetail(new ArrayList()));
            WorkData.SetMaster("masterLiveDetail", new MasterLiveDetail(new ArrayList()));
            WorkData.SetMaster("masterStoryExchangeData", new MasterStoryExchangeData(new ArrayList()));

            return WorkData.MakeWork("_cardData", "_charaData", "_unitData", "_favoriteData", "_itemData", "_storyData", "_albumData", "_presentData", "_liveDetailData");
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
