using System.Collections;
using System.Collections.Generic;
using Stage;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The panel mission: a claimed reward's reply queues the steps the panel mission view plays
    // one by one, after finishing the steps a former claim left, and counts the presents.
    [Collection("Engine")]
    public class PanelMissionTests
    {
        // Detail row: id, campaign, display order, text, rap, three unread cells, reward type, id, count.
        static ArrayList Detail(int id, int order, int rap)
        {
            return new ArrayList { id.ToString(), "1", order.ToString(), "m", rap.ToString(), "0", "0", "0", "1", "0", "100" };
        }

        [Fact]
        public void ClaimQueuesThePanelStepsAndCountsThePresents()
        {
            WorkDataManager work = WorkData.SetUp("_panelMissionData", "_presentData");
            WorkData.SetMaster("masterPanelMissionDetail", new MasterPanelMissionDetail(new ArrayList { Detail(10, 1, 1), Detail(11, 2, 1), Detail(12, 3, 1), Detail(20, 1, 2) }));
            // Completion reward rows: id, campaign, rap, reward type, id, count.
            WorkData.SetMaster("masterPanelMissionCompReward", new MasterPanelMissionCompReward(new ArrayList {
                new ArrayList { "1", "1", "1", "1", "0", "500" }, new ArrayList { "2", "1", "2", "1", "0", "900" } }));
            // The home load's campaign at its first rap, and the campaign the banner chose.
            WorkPanelMissionData panel = work.panelMissionData;
            panel.CreateCampaign(1).SetCurrentRap(1, WorkPanelMissionData.eState.OPEN);
            panel.selectedCampaign = 1;
            // A step of a former claim that the view did not play.
            panel.PushTask(1, 10, WorkPanelMissionData.Task.eTask.PANEL_ANI);

            string reply = "{\"campaign_id\":1,\"rap\":1,\"mission_list\":[11,12],\"present_count\":2,\"next_rap\":2}";
            using (Loopback server = new Loopback(r => Loopback.Reply(1, reply)))
            {
                Loopback.Send(new PanelMissionTask(1));
                Assert.Equal(1, (int)server.requests[0].body["campaign_id"]);
            }

            Assert.Equal(WorkPanelMissionData.eState.DONE, panel.GetMission(10).state);
            List<string> steps = new List<string>();
            foreach (WorkPanelMissionData.Task task in panel.GetTaskArray()) steps.Add(task.task + ":" + (int)task.rap + ":" + (int)task.mission_id);
            Assert.Equal(new[] { "UI_LOCK:0:0", "TAB_CHANGE:1:0", "PANEL_ANI:1:11", "PANEL_ANI:1:12", "MISSION_REWARD_POPUP:1:0", "REQ_NEXT:2:0" }, steps.ToArray());
            Assert.Equal(WorkPanelMissionData.eState.LOCK, panel.GetRap(1, 2).state);
            Assert.Equal(2, (int)work.presentData.presentNumber);
        }

        // Two campaigns' home banners: a click on the first one set up claims that campaign's
        // reward, not the campaign of the banner set up last.
        [Fact]
        public void BannerClaimsTheRewardOfItsOwnCampaign()
        {
            WorkDataManager work = WorkData.SetUp("_panelMissionData", "_presentData");
            WorkData.SetMaster("masterPanelMissionDetail", new MasterPanelMissionDetail(new ArrayList {
                Detail(10, 1, 1), new ArrayList { "30", "2", "1", "m", "1", "0", "0", "0", "1", "0", "100" } }));
            WorkData.SetMaster("masterPanelMissionCompReward", new MasterPanelMissionCompReward(new ArrayList {
                new ArrayList { "1", "1", "1", "1", "0", "500" }, new ArrayList { "3", "2", "1", "1", "0", "500" } }));
            WorkPanelMissionData panel = work.panelMissionData;
            panel.CreateCampaign(1).SetCurrentRap(1, WorkPanelMissionData.eState.OPEN);
            panel.CreateCampaign(2).SetCurrentRap(1, WorkPanelMissionData.eState.OPEN);
            new GameObject("ResourcesManager").AddComponent<ResourcesManager>();
            HomePanelMissionBanner first = Prefab.Make<HomePanelMissionBanner>("Banner1");
            HomePanelMissionBanner second = Prefab.Make<HomePanelMissionBanner>("Banner2");
            first.SetBanner(1);
            second.SetBanner(2);

            string reply = "{\"campaign_id\":1,\"rap\":1,\"mission_list\":[10],\"present_count\":1,\"next_rap\":0}";
            using (Loopback server = new Loopback(r => Loopback.Reply(1, reply)))
            {
                first.OnClick();
                Loopback.RunUntil(() => server.requests.Count == 1, "the banner sent no claim");
                Assert.Equal(1, (int)server.requests[0].body["campaign_id"]);
            }
        }
    }
}
