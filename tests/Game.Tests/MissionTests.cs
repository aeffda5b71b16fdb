using Stage;
using Xunit;

namespace Game.Tests
{
    // Missions: a claimed reward's reply fills the reward list that the reward popup shows,
    // rebuilds the claimed type's missions with the new ones marked, and counts the presents.
    [Collection("Engine")]
    public class MissionTests
    {
        static string Mission(int id, int isReward)
        {
            return "{\"mission_id\":" + id + ",\"mission_detail\":" + id + ",\"clear_num\":1,\"condition_value\":1,\"is_reward\":" + isReward + ",\"is_clear\":1}";
        }

        [Fact]
        public void ClaimedRewardsAreListedAndTheMissionsRebuilt()
        {
            WorkDataManager work = WorkData.SetUp("_missionData", "_presentData", "_storyData");
            WorkMissionData missions = work.missionData;
            WorkMissionData.MissionInfoData old = new WorkMissionData.MissionInfoData();
            old.type = WorkMissionData.MissionInfoData.MissionType.Daily;
            old.id = 501;
            missions.AddMissionInfoList(old);
            missions.allRewardCount = 3;

            string reply = "{\"present_count\":2,\"mission_type\":1," +
                "\"reward_list\":[{\"mission_id\":501,\"reward_type\":1,\"reward_id\":0,\"reward_num\":3000}," +
                "{\"mission_id\":502,\"reward_type\":5,\"reward_id\":61,\"reward_num\":2}]," +
                "\"mission_list\":[{\"mission_type\":1,\"limit\":0,\"detail\":[" + Mission(501, 0) + "," + Mission(503, 1) + "]}]}";
            using (Loopback server = new Loopback(r => Loopback.Reply(1, reply)))
            {
                MissionRewardExeTask task = new MissionRewardExeTask();
                task.SetParameter(1, new[] { 501, 502 });
                Loopback.Send(task);
                Assert.Equal(2, server.requests[0].body["mission_ids"].Count);
            }

            Assert.Equal(new[] { 3000, 2 }, missions.rewardList.ConvertAll(r => (int)r.rewardNum).ToArray());
            Assert.Equal(new[] { 501, 502 }, missions.rewardList.ConvertAll(r => (int)r.individualMissionId).ToArray());
            Assert.Equal(2, missions.missionDailyInfoDic.Count);
            Assert.False((bool)missions.missionDailyInfoDic[1].isNew);
            Assert.True((bool)missions.missionDailyInfoDic[2].isNew);
            Assert.Equal(1, (int)missions.allRewardCount);
            Assert.Equal(2, (int)work.presentData.presentNumber);
        }
    }
}
