using Stage;
using Xunit;

namespace Game.Tests
{
    // The event and lottery tops: each top's load reply makes its work data on first use and
    // fills what the top screen shows.
    [Collection("Engine")]
    public class EventTopTests
    {
        [Fact]
        public void AtaponTopMakesTheEventDataWithPointsRanksAndItems()
        {
            WorkDataManager work = WorkData.SetUp();
            string reply = "{\"event_period_type\":2,\"event_id\":1003,\"movie_load_status\":0,\"user_event_point\":450," +
                "\"user_event_score\":9000,\"point_rank\":12,\"score_rank\":40,\"event_item_id\":3001,\"event_item_num\":7,\"initial_reward_item_num\":5}";
            using (new Loopback(r => Loopback.Reply(1, reply)))
            {
                Loopback.Send(new AtaponTopLoadTask());
            }
            WorkAtaponUserData.AtaponUserData atapon = work.ataponUserData.ataponUserData;
            Assert.Equal(1003, (int)atapon.eventId);
            Assert.Equal(450, (int)atapon.userEventPoint);
            Assert.Equal(12, (int)atapon.pointRank);
            Assert.Equal(7, (int)atapon.eventItemNum);
            Assert.True((bool)atapon.eventInitialRewardItemFlag);
        }

        [Fact]
        public void MedleyTopSetsTheEventDataAndTheParameterBonuses()
        {
            WorkDataManager work = WorkData.SetUp();
            string reply = "{\"event_period_type\":1,\"event_id\":3002,\"user_event_point\":80,\"user_event_score\":1200,\"point_rank\":3,\"score_rank\":4," +
                "\"param_rate_info\":{\"vocal_rate\":1300,\"dance_rate\":1000,\"visual_rate\":1150}}";
            using (Loopback server = new Loopback(r => Loopback.Reply(1, reply)))
            {
                MedleyTopLoadTask task = new MedleyTopLoadTask();
                task.SetParameter();
                Loopback.Send(task);
                // The room's live bonus is not known yet, so it is asked for.
                Assert.Equal(1, (int)server.requests[0].body["get_effect_info"]);
            }
            Assert.Equal(3002, (int)work.medleyUserData.medleyUserData.eventId);
            Assert.Equal(3, (int)work.medleyUserData.medleyUserData.pointRank);
            TempData.LiveTempData live = TempData.instance.liveTemp;
            Assert.Equal(new[] { 30, 0, 15 }, new[] { (int)live._medleyVocalBonusPercent, (int)live._medleyDanceBonusPercent, (int)live._medleyVisualBonusPercent });
        }

        [Fact]
        public void LotteryTopKeepsTheCampaignTicketsAndDrawnRanks()
        {
            WorkDataManager work = WorkData.SetUp("_itemData");
            WorkData.SetMaster("masterItemData", new MasterItemData(new System.Collections.ArrayList()));
            // Campaign rows: id, type, notice, start, second half, end, calc, result start and end.
            WorkData.SetMaster("masterSpCampaign", new MasterSpCampaign(new System.Collections.ArrayList {
                new System.Collections.ArrayList { "4", "1", "", "2020-01-01 00:00:00", "", "2020-01-09 00:00:00", "", "", "" } }));
            string reply = "{\"sp_campaign_id\":4,\"lottery_period_type\":20,\"lottery_num\":6,\"rank_info\":[{\"rank\":1,\"num\":2},{\"rank\":3,\"num\":5}]}";
            using (new Loopback(r => Loopback.Reply(1, reply)))
            {
                Loopback.Send(new LotteryTopLoadTask());
            }
            WorkLotteryData.LotteryData lottery = work.lotteryData.lotteryData;
            Assert.Equal(4, (int)lottery.campaignId);
            Assert.Equal(WorkLotteryData.eCampaignPeriod.Campaign, work.lotteryData.GetPeriod());
            Assert.Equal(6, (int)work.itemData.dictionary[5001].num);
            Assert.Equal(5, (int)lottery.getRewardsDic[3]);
        }
    }
}
