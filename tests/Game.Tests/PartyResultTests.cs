using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using Cute;
using Stage;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The party live's result: the party end's reply puts each member's points in the data that
    // the points panel counts up on its plates.
    [Collection("Engine")]
    public class PartyResultTests
    {
        private static void AddMember(int viewerId, int position, int eventPoint, TempData.LiveTempData.eNetworkUserStatus status)
        {
            TempData.LiveTempData.PartyUserInfo user = new TempData.LiveTempData.PartyUserInfo(position, "p" + viewerId, 10, 0, 50000);
            user.cardData.SetCardId(100001);
            user.eventPoint = eventPoint;
            user.userStatus = (int)status;
            TempData.instance.liveTemp._partyUserList[viewerId] = user;
        }

        [Fact]
        public void PointPanelCountsUpEachMembersPointsFromThePartyEnd()
        {
            WorkScene.SetUp(WorkScene.Card(100001)).CreatePartyWorkData();
            WorkData.SetMaster("masterString", new MasterString(new ArrayList { new ArrayList { ((int)MasterString.eCategory.EventMulti).ToString(), "17", "none" } }));
            new GameObject("ResourcesManager").AddComponent<ResourcesManager>();
            // The party as the matching left it, with each total before this live; the third
            // member did not finish the live.
            AddMember(1234, 0, 1000, TempData.LiveTempData.eNetworkUserStatus.Live_Over);
            AddMember(2001, 1, 500, TempData.LiveTempData.eNetworkUserStatus.Confirmed);
            AddMember(2002, 2, 200, 0);
            string reply = "{\"add_love\":0,\"event_party\":{\"event_point\":1300,\"add_event_point\":300,\"contribution_value\":40,\"add_event_point_list\":[" +
                "{\"viewer_id\":2001,\"get_event_pt\":250,\"contribution_value\":60},{\"viewer_id\":2002,\"get_event_pt\":0,\"contribution_value\":0}]}}";
            using (Loopback server = new Loopback(r => Loopback.Reply(1, reply)))
            {
                PartyEndTask task = new PartyEndTask();
                task.SetParameter();
                Assert.Equal(NetworkTask.ResultCode.SUCCESS, Loopback.Send(task).success);
            }

            // The panel as its prefab holds it, with five plates, made current in the result scene
            // after the score panel.
            LiveResultSceneManager scene = new GameObject("LiveResultSceneManager").AddComponent<LiveResultSceneManager>();
            PartyLiveResultPoint view = Prefab.Fill(new GameObject("PartyResultPointPanel").AddComponent<PartyLiveResultPoint>());
            List<PartyLiveResultPointPlate> plates = new List<PartyLiveResultPointPlate>();
            for (int i = 0; i < 5; i++)
            {
                PartyLiveResultPointPlate plate = Prefab.Fill(new GameObject("Plate" + i).AddComponent<PartyLiveResultPointPlate>());
                Prefab.Fill(plate.GetComponentInChildren<LiveResultTextAnime>());
                plates.Add(plate);
            }
            Loopback.SetField(view, "_userPlateList", plates);
            Loopback.SetField(scene, "_viewBase", view);
            Engine.Frame();
            view.FinishLoad();
            StageButton2D next = view.GetComponentInChildren<StageButton2D>();
            Loopback.RunUntil(() => next.isEnabled, "the points never finished counting");

            string[] points = new string[3], added = new string[3], ranks = new string[3];
            bool[] notConnected = new bool[3];
            for (int i = 0; i < 3; i++)
            {
                points[i] = plates[i].GetComponentInChildren<LiveResultTextAnime>().GetComponentInChildren<UILabel>().text;
                added[i] = plates[i].transform.Find("_addPointLabel").GetComponent<UILabel>().text;
                UISprite rank = plates[i].transform.Find("_contributionRank").GetComponent<UISprite>();
                ranks[i] = rank.gameObject.activeSelf ? rank.spriteName : plates[i].transform.Find("_nonContributionLabel").GetComponent<UILabel>().text;
                notConnected[i] = plates[i].transform.Find("_nonConnectObj").gameObject.activeSelf;
            }
            // Each total counted up by this live's points, which show beside it.
            Assert.Equal(new[] { "1300", "750", "200" }, points);
            string format = MasterDataManager.instance.GetStaticText(StaticText.TextId.LiveResult0047);
            Assert.Equal(new[] { string.Format(format, 300), string.Format(format, 250), string.Format(format, 0) }, added);
            Assert.Equal(new[] { "ev_400_icon_rank_02", "ev_400_icon_rank_01", "none" }, ranks);
            Assert.Equal(new[] { false, false, true }, notConnected);

            // Next leaves for the evaluation panel.
            EventDelegate.Execute(next.onClick);
            Assert.Equal(LiveResultSceneManager.eViewId.Live_Result_Evaluation,
                typeof(LiveResultSceneManager).GetField("_currentViewId", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(scene));
        }

        // The ready countdown's flash, with the motions of its digits, set up as Init sets it up.
        internal static MelvefenPlayer CountDownFlash()
        {
            GameObject flash = new GameObject("pf_fl_eve_countDown_00");
            GameObject root = new GameObject(MELVEFEN.Main.FlCommon.RootName);
            root.transform.SetParent(flash.transform);
            root.AddComponent<MELVEFEN.Main.FlRoot>();
            new GameObject("MOT_root").transform.SetParent(root.transform);
            foreach (string digit in new[] { "OBJ_num_01", "OBJ_num2_01", "OBJ_num2_10" })
            {
                GameObject holder = new GameObject(digit);
                holder.transform.SetParent(root.transform);
                new GameObject("MOT_number").transform.SetParent(holder.transform);
            }
            MelvefenPlayer player = flash.AddComponent<MelvefenPlayer>();
            player.Init("MOT_root");
            return player;
        }

        // The online party result's ready countdown follows the clock: a second and a half into a
        // three-second countdown, it shows 1.
        [Fact]
        public void TheReadyCountdownOfThePartyResultFollowsTheClock()
        {
            Loopback.SetUpScene();
            // The score panel as its Init leaves it, waiting for the ready; its Start is not run
            // and its Update is called once a frame.
            PartyLiveResultScore view = new GameObject("PartyResultScorePanel").AddComponent<PartyLiveResultScore>();
            view.enabled = false;
            MelvefenPlayer countDown = CountDownFlash();
            Loopback.SetField(view, "_countDownPlayer", countDown);
            Loopback.SetField(view, "_timeLimit", 3f);
            Loopback.SetField(view, "_isInit", true);
            FieldInfo state = typeof(PartyLiveResultScore).GetField("_state", BindingFlags.Instance | BindingFlags.NonPublic);
            state.SetValue(view, System.Enum.Parse(state.FieldType, "Waiting"));
            MethodInfo update = typeof(PartyLiveResultScore).GetMethod("Update", BindingFlags.Instance | BindingFlags.NonPublic);

            for (int frame = 0; frame < 90; frame++) update.Invoke(view, null);

            countDown.SetMotion("OBJ_num_01/MOT_number");
            Assert.Equal("1", countDown.GetCurrentLabel());
        }

        // The party live's score sent when the server answers with a bare true as its data: the
        // reply counts as a normal result, and the play is saved as waiting for the party's end.
        [Fact]
        public void PartyResultRepliedWithABareDataValueSavesThePlayAsWaitingForThePartyEnd()
        {
            WorkScene.SetUp(WorkScene.Card(100001)).CreatePartyWorkData();
            WorkData.SetMaster("masterLiveData", new MasterLiveData(WorkScene.Rows("501,1,1,5011,5012,0,0,0,0,0,0,,1,0,0,0,0,,,0,0,5")));
            WorkData.SetMaster("masterLeaderBoostRate", new MasterLeaderBoostRate(new ArrayList()));
            TempData.instance.liveTemp._liveId = 501;
            AddMember(1234, 0, 1000, TempData.LiveTempData.eNetworkUserStatus.Live_Over);
            using (Loopback server = new Loopback(r => Loopback.Reply(1, "true")))
            {
                PartyResultTask task = new PartyResultTask();
                task.SetParameter();
                Assert.Equal(NetworkTask.ResultCode.SUCCESS, Loopback.Send(task).success);
            }
            Assert.Equal(LocalData.LivePlayData.eStep.PartyEndWait, LocalData.instance.livePlay.step);
        }
    }
}
