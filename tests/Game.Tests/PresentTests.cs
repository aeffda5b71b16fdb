using System.Collections;
using System.Text;
using Stage;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The present box: the list loaded as PresentList loads it, then one present and the rest
    // received, each reply moving the presents into the user's data.
    [Collection("Engine")]
    public class PresentTests
    {
        static string Present(long id, int type, int rewardId, int count)
        {
            return "{\"present_id\":" + id + ",\"reward_type\":" + type + ",\"reward_item_category\":0,\"reward_id\":" + rewardId +
                ",\"reward_count\":" + count + ",\"reward_level\":0,\"reward_exp\":0,\"reward_step\":0,\"reward_love\":0," +
                "\"reward_skill_level\":0,\"message_id\":1,\"message_param_value_1\":0,\"message_param_value_2\":0," +
                "\"message_param_value_3\":0,\"message_param_value_4\":0,\"reward_limit_flag\":0,\"create_time\":\"\",\"update_time\":\"\"}";
        }

        [Fact]
        public void ReceivedPresentsLeaveTheBoxAndReachTheUser()
        {
            WorkDataManager work = WorkData.SetUp("_itemData", "_presentData", "_cardData");
            WorkData.SetMaster("masterPresentMessage", new MasterPresentMessage(new ArrayList { new ArrayList { "1", "from the office", "0", "0", "0", "0" } }));
            WorkData.SetMaster("masterItemData", new MasterItemData(new ArrayList {
                new ArrayList { "61", "2", "ticket", "", "", "0", "0", "0", "0", "99", "0", "0", "", "2" } }));
            work.presentData.SetPresentNumber(3);
            work.userData.userData.money = 100;
            string[] replies =
            {
                "{\"present_list\":[" + Present(11, 1, 0, 1000) + "," + Present(12, 4, 0, 50) + "," + Present(13, 5, 61, 3) + "]}",
                "{\"received_ids\":[12],\"card_list\":[],\"denied_type\":[]}",
                "{\"received_ids\":[11,13],\"card_list\":[],\"denied_type\":[]}",
            };
            int answered = 0;
            using (Loopback server = new Loopback(r => Loopback.Reply(1, replies[answered++])))
            {
                PresentList list = new GameObject("PresentList").AddComponent<PresentList>();
                PresentLoadTask load = new PresentLoadTask(list);
                load.SetParameter(0, 0, 0, 0, 0, 0, true);
                Loopback.Send(load);
                Assert.Equal(3, work.presentData.dictionary.Count);
                Assert.Equal("from the office", (string)work.presentData.dictionary[0].text);

                PresentReceiveTask one = new PresentReceiveTask(null, "jewels");
                one.SetParameter(12);
                Loopback.Send(one);
                Assert.Equal(12L, (long)server.requests[1].body["present_id"]);
                Assert.Equal(50, (int)work.userData.userData.jewelFree);
                // The box keeps its order with keys from 0.
                Assert.Equal(new long[] { 11, 13 }, new[] { (long)work.presentData.dictionary[0].presentId, (long)work.presentData.dictionary[1].presentId });

                PresentReceiveAllTask all = new PresentReceiveAllTask(null);
                all.SetParameter(0, 0, 0, 0, 0);
                Loopback.Send(all);
            }
            Assert.Equal(1100, (int)work.userData.userData.money);
            Assert.Equal(3, (int)work.itemData.dictionary[61].num);
            Assert.Equal(0, (int)work.presentData.presentNumber);
            Assert.Equal(2, work.presentData.getPresentList.Count);
        }
    }
}
