using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.Net.WebSockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Cute;
using LitJson;
using Stage;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The party and tour events: each top's load reply fills the work data its screen shows, and
    // the party matching screen opens the node server's Socket.IO connection to join a room.
    [Collection("Engine")]
    public class PartyTourTests
    {
        [Fact]
        public void PartyTopKeepsThePointsTheOwnedDeckAndTheBonuses()
        {
            WorkDataManager work = WorkData.SetUp("_cardData");
            work.cardData.AddCardData(71);
            work.cardData.AddCardData(72);
            string empty = ",[0,0,0,0,0]";
            string reply = "{\"event_period_type\":1,\"event_id\":6001,\"movie_load_status\":0,\"user_event_point\":320,\"user_event_score\":5000," +
                "\"event_unit_list\":[[71,99,72,0,0]" + empty + empty + empty + "]," +
                "\"param_rate_info\":{\"center_boost_rate\":1250,\"singer_boost_rate\":1000,\"dancer_boost_rate\":900,\"actor_boost_rate\":1100,\"leader_boost_rate_list\":[]}}";
            TempData.EventDeckData deck = TempData.instance.eventDeckData;
            deck.dancerBonus = 7;
            using (Loopback server = new Loopback(r => Loopback.Reply(1, reply)))
            {
                PartyTopLoadTask task = new PartyTopLoadTask();
                task.SetParameter();
                Loopback.Send(task);
                Assert.Equal(1, (int)server.requests[0].body["get_effect_info"]);
            }
            Assert.Equal(6001, (int)work.partyUserData.partyUserData.eventId);
            Assert.Equal(320, (int)work.partyUserData.partyUserData.userEventPoint);
            // The first of four units: a card the player does not own is an empty slot.
            WorkEventUnitData.EventUnitData unit = work.eventUnitData.dictionary[1];
            Assert.Equal(new[] { 71, 0, 72 }, new[] { (int)unit.GetUnitSerial(0), (int)unit.GetUnitSerial(1), (int)unit.GetUnitSerial(2) });
            Assert.Equal(4, work.eventUnitData.dictionary.Count);
            // Rates in tenths of a percent above 1000; one below 1000 keeps the bonus.
            Assert.Equal(new[] { 25, 0, 7, 10 }, new[] { deck.centerBonus, deck.singerBonus, deck.dancerBonus, deck.performerBonus });
        }

        /// <summary>
        /// A node server of one connection: Engine.IO 3 over a WebSocket, which opens the
        /// connection and its root namespace, answers pings and keeps what the client sends.
        /// </summary>
        sealed class NodeServer : IDisposable
        {
            public readonly int port = Loopback.FreePort();
            public string query;
            public readonly List<string> frames = new List<string>();
            readonly HttpListener _listener = new HttpListener();

            public NodeServer()
            {
                _listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
                _listener.Start();
                Task.Run(Serve);
            }

            async Task Serve()
            {
                try
                {
                    HttpListenerContext context = await _listener.GetContextAsync();
                    query = context.Request.Url.PathAndQuery;
                    WebSocket socket = (await context.AcceptWebSocketAsync(null)).WebSocket;
                    await Send(socket, "0{\"sid\":\"s1\",\"upgrades\":[],\"pingInterval\":25000,\"pingTimeout\":60000}");
                    await Send(socket, "40");
                    byte[] buffer = new byte[16384];
                    while (socket.State == WebSocketState.Open)
                    {
                        WebSocketReceiveResult result = await socket.ReceiveAsync(new ArraySegment<byte>(buffer), CancellationToken.None);
                        if (result.MessageType == WebSocketMessageType.Close) return;
                        string text = Encoding.UTF8.GetString(buffer, 0, result.Count);
                        if (text == "2") await Send(socket, "3");
                        else lock (frames) frames.Add(text);
                    }
                }
                catch (Exception)
                {
                }
            }

            static Task Send(WebSocket socket, string text)
            {
                return socket.SendAsync(new ArraySegment<byte>(Encoding.UTF8.GetBytes(text)), WebSocketMessageType.Text, true, CancellationToken.None);
            }

            public void Dispose()
            {
                _listener.Stop();
                _listener.Close();
            }
        }

        [Fact]
        public void PartyMatchingJoinsARoomOnTheNodeServerThePartyStartNames()
        {
            WorkData.SetUp();
            new GameObject("DeviceManager").AddComponent<DeviceManager>();
            // The socket manager that NetworkManager.CreateSocketIOManager clones from its prefab.
            new GameObject("SocketIOManager").AddComponent<Stage.SocketIOManager>();
            // The matching panel's texts: "{0} of {1}" for the count.
            ArrayList texts = new ArrayList();
            for (int index = 27; index <= 31; index++)
                texts.Add(new ArrayList { ((int)MasterString.eCategory.EventMulti).ToString(), index.ToString(), index == 31 ? "{0} of {1}" : "t" + index });
            WorkData.SetMaster("masterString", new MasterString(texts));
            TempData.instance.liveTemp._selectDifficulty = LiveDefine.eLiveDifficulty.Pro;

            // The matching screen as its prefab holds it; its Start (atlases, in-animation) is
            // not run: the matching starts at its connect step.
            PartyMatching view = new GameObject("PartyMatching").AddComponent<PartyMatching>();
            view.enabled = false;
            Loopback.SetField(view, "_matchingObj", new GameObject("Matching"));
            Loopback.SetField(view, "_matchingPanel", new GameObject("MatchingPanel").AddComponent<UIPanel>());
            UILabel count = null;
            foreach (string label in new[] { "_matchingTitleText", "_matchingExplainText", "_matchingCountText", "_matchingCountExplainText1", "_matchingCountExplainText2" })
            {
                UILabel text = new GameObject(label).AddComponent<UILabel>();
                Loopback.SetField(view, label, text);
                if (label == "_matchingCountText") count = text;
            }
            Loopback.SetField(view, "_matchingCancelButton", new GameObject("Cancel").AddComponent<StageButton2D>());
            Loopback.SetField(view, "_matchingCancelButtonCollider", new GameObject("CancelCollider").AddComponent<BoxCollider>());

            using (NodeServer node = new NodeServer())
            using (Loopback server = new Loopback(r => Loopback.Reply(1, "{\"user_node_url\":\"127.0.0.1:" + node.port + "/\"}")))
            {
                view.StartCoroutine("StartConnect");
                Loopback.RunUntil(() => { lock (node.frames) return node.frames.Exists(f => f.Contains("matching")); }, "no room join reached the node server");
                Assert.Equal("/party/start", server.requests[0].path);
                Assert.StartsWith("/socket.io/?", node.query);
                Assert.Contains("VIEWER_ID=1234", node.query);
                Assert.Equal(BestHTTP.SocketIO.SocketManager.States.Open, Stage.SocketIOManager.instance.GetSocketState());
                string frame;
                lock (node.frames) frame = node.frames.Find(f => f.Contains("matching"));
                JsonData emit = JsonMapper.ToObject(frame.Substring(frame.IndexOf('[')));
                JsonData join = JsonMapper.ToObject(CryptAES.decryptForNode((string)emit[1]));
                Assert.Equal(1001, (int)join["uri"]);
                Assert.Equal(3, (int)join["difficulty"]);
                Assert.Equal("0 of 5", count.text);
                Stage.SocketIOManager.instance.Disconnect();
            }
        }

        // The matching's ready countdown follows the clock: a second and a half into a
        // three-second countdown, it shows 1.
        [Fact]
        public void TheReadyCountdownOfThePartyMatchingFollowsTheClock()
        {
            Loopback.SetUpScene();
            TempData.instance.liveTemp._partyUserList[1234] = new TempData.LiveTempData.PartyUserInfo(0, "p1234", 10, 0, 0);
            // The matching screen as its Init leaves it in the ready phase; its Start is not run
            // and its Update is called once a frame.
            PartyMatching view = new GameObject("PartyMatching").AddComponent<PartyMatching>();
            view.enabled = false;
            MelvefenPlayer countDown = PartyResultTests.CountDownFlash();
            Loopback.SetField(view, "_countDownPlayer", countDown);
            Loopback.SetField(view, "_timeLimit", 3f);
            Loopback.SetField(view, "_isInit", true);
            FieldInfo state = typeof(PartyMatching).GetField("_state", BindingFlags.Instance | BindingFlags.NonPublic);
            state.SetValue(view, Enum.Parse(state.FieldType, "WaitPrepared"));
            MethodInfo update = typeof(PartyMatching).GetMethod("Update", BindingFlags.Instance | BindingFlags.NonPublic);

            for (int frame = 0; frame < 90; frame++) update.Invoke(view, null);

            countDown.SetMotion("OBJ_num_01/MOT_number");
            Assert.Equal("1", countDown.GetCurrentLabel());
        }

        // A member's play data relayed during a party live holds only what its EmitPlayData was
        // given, here the combo: that member's combo is taken and the score kept.
        [Fact]
        public void RelayedPlayDataWithOnlyTheComboUpdatesThatMembersCombo()
        {
            WorkData.SetUp();
            new GameObject("DeviceManager").AddComponent<DeviceManager>();
            new GameObject("SocketIOManager").AddComponent<Stage.SocketIOManager>();
            TempData.LiveTempData live = TempData.instance.liveTemp;
            live._partyUserList[77] = new TempData.LiveTempData.PartyUserInfo(1, "p77", 10, 0, 9000);

            MultiPartyLiveTask task = new MultiPartyLiveTask();
            Assert.True(task.OnRecvData(SocketIODefine.eResponseUri.PARTY_LIVE_RECV_LIVE_DATA, 77, JsonMapper.ToObject("{\"live_combo\":12}")));

            Assert.Equal(12, (int)live._partyUserList[77].combo);
            Assert.Equal(9000, (int)live._partyUserList[77].score);
            Stage.SocketIOManager.instance.Disconnect();
        }

        static ArrayList Row(params object[] cells)
        {
            ArrayList row = new ArrayList();
            foreach (object cell in cells) row.Add(cell.ToString());
            return row;
        }

        // Tour live detail row: id, event, area, area index, then 23 cells (live count at 7).
        static ArrayList LiveDetail(int id, int area)
        {
            ArrayList row = Row(id, 500, area, 1, 1, "live", 10, 3);
            while (row.Count < 27) row.Add("0");
            return row;
        }

        [Fact]
        public void TourTopBuildsTheAreasAndKeepsTheAudienceAndUnits()
        {
            WorkDataManager work = WorkData.SetUp();
            // Area rows: id, event, name, base, max audience, seven needed values, seven open ids.
            ArrayList areas = new ArrayList { Row(11, 500, "a", 1, 5000), Row(12, 500, "b", 2, 8000) };
            foreach (ArrayList area in areas) while (area.Count < 19) area.Add("0");
            WorkData.SetMaster("masterTourArea", new MasterTourArea(areas));
            WorkData.SetMaster("masterTourLiveDetail", new MasterTourLiveDetail(new ArrayList { LiveDetail(101, 11), LiveDetail(102, 12) }));

            string reply = "{\"event_period_type\":1,\"event_id\":500,\"user_event_point\":900,\"point_rank\":5,\"tour_name\":\"spring\"," +
                "\"clear_area_index_list\":[{\"area_id\":11,\"area_mobilize_num\":3000,\"last_area_index\":2},{\"area_id\":99,\"area_mobilize_num\":1,\"last_area_index\":1}]," +
                "\"live_unit_set_list\":[{\"tour_live_detail_id\":101,\"live_unit_list\":[{\"live_detail_id\":7,\"unit_id\":2}]}]," +
                "\"last_play_tour_live_detail_id\":101}";
            using (Loopback server = new Loopback(r => Loopback.Reply(1, reply)))
            {
                TourTopLoadTask task = new TourTopLoadTask();
                task.SetParameter(true);
                Loopback.Send(task);
                Assert.Equal(1, (int)server.requests[0].body["resend_flag"]);
            }
            WorkTourUserData.TourUserData tour = work.tourUserData.tourUserData;
            Assert.Equal(500, (int)tour.eventId);
            Assert.Equal(900, (int)tour.userEventPoint);
            Assert.Equal("spring", (string)tour.eventTourTitle);
            // Both areas of the event, the first with its audience and its live linked.
            Assert.Equal(new[] { 11, 12 }, new System.Collections.Generic.List<int>(work.tourAreaData.dictionary.Keys).ToArray());
            Assert.Equal(3000, work.tourUserData.GetTotalAttendance());
            Assert.Equal(2, (int)work.tourAreaData.dictionary[11].GetLastAreaIndex());
            WorkTourLiveDetailData.TourLiveDetailData live = work.tourLiveDetailData.dictionary[101];
            Assert.Equal(7, (int)live.liveDictionary[0].liveDetailId);
            Assert.Equal(2, (int)live.liveDictionary[0].unitId);
            Assert.Equal(101, (int)TempData.instance.liveTemp._tourLastPlayDetailId);
        }

        // A tour slot that the random fill left without a chart: the detail screen still fills
        // its plate, with the team panel and no song.
        [Fact]
        public void TourDetailFillsThePlateOfASlotWithNoChart()
        {
            WorkDataManager work = WorkData.SetUp("_tourLiveDetailData", "_unitData", "_cardData");
            WorkData.SetMaster("masterTourLiveDetail", new MasterTourLiveDetail(new ArrayList { LiveDetail(101, 11) }));
            WorkData.SetMaster("masterLiveDetail", new MasterLiveDetail(new ArrayList()));
            WorkData.SetMaster("masterLiveData", new MasterLiveData(new ArrayList()));
            work.tourLiveDetailData.SetWorkTourLiveDetailInitial(101);
            TempData.instance.liveTemp._tourDetailId = 101;

            // The screen as its Init leaves it, with one plate; Awake and Start are not run.
            GameObject holder = new GameObject("TourLiveDetail");
            holder.SetActive(false);
            TourLiveDetail view = holder.AddComponent<TourLiveDetail>();
            LiveSelectTourDetailPlate plate = Prefab.Make<LiveSelectTourDetailPlate>("Plate");
            Loopback.SetField(view, "_liveNum", 1);
            Loopback.SetField(view, "_tourDetailPlateList", new List<LiveSelectTourDetailPlate> { plate });

            typeof(TourLiveDetail).GetMethod("SetMusicData", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(view, null);
            Assert.Equal("0", plate.transform.Find("_totalAppealText").GetComponent<UILabel>().text);
        }

        [Fact]
        public void TourAreasOpenWhenTheEventHasFewerThanSevenAreas()
        {
            WorkDataManager work = WorkData.SetUp();
            // Area 1 needs nothing; area 2 needs 500 audience in area 1. Need slots 3 to 7 name no area.
            ArrayList areas = new ArrayList { Row(1, 500, "a", 1, 5000, 0), Row(2, 500, "b", 2, 8000, 500) };
            foreach (ArrayList area in areas) while (area.Count < 19) area.Add("0");
            WorkData.SetMaster("masterTourArea", new MasterTourArea(areas));
            WorkData.SetMaster("masterTourLiveDetail", new MasterTourLiveDetail(new ArrayList()));
            work.CreateTourAreaData();
            work.CreateTourLiveDetailData();
            work.tourAreaData.CreateTourAreaDataList(500);

            work.tourAreaData.UpdateStatus();
            Assert.Equal(WorkTourAreaData.eStatus.Open, work.tourAreaData.dictionary[1].status);
            Assert.Equal(WorkTourAreaData.eStatus.Visible, work.tourAreaData.dictionary[2].status);
        }
    }
}
