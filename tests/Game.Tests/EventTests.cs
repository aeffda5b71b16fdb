using System;
using System.Collections;
using System.Reflection;
using Cute;
using MELVEFEN.Main;
using Stage;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // Events and missions through the loopback server: the missions a live end clears wait in
    // WorkMissionData.rewardList for the cleared notice, and the caravan exchange's row button
    // opens the confirmation of its chosen count, whose trade button sends the exchange; the
    // reply sets the holdings and opens the result. The event unit's team edit opens on a main
    // unit whose slots are empty.
    [Collection("Engine")]
    public class EventTests
    {
        private static WorkDataManager AddWork(params string[] fields)
        {
            WorkDataManager work = new GameObject("WorkDataManager").AddComponent<WorkDataManager>();
            foreach (string field in fields)
            {
                FieldInfo info = typeof(WorkDataManager).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic);
                info.SetValue(work, Activator.CreateInstance(info.FieldType));
            }
            return work;
        }

        [Fact]
        public void MissionsClearedByALiveEndWaitForTheClearedNotice()
        {
            Loopback.SetUpScene();
            WorkMissionData missions = AddWork("_missionData").missionData;
            string reply = "{\"cleared_missions\":[" +
                "{\"mission_type\":1,\"mission_id\":101,\"reward_type\":5,\"reward_id\":2001,\"reward_num\":3}," +
                "{\"mission_type\":3,\"mission_id\":305,\"reward_type\":1,\"reward_id\":0,\"reward_num\":500}]}";
            using (Loopback server = new Loopback(r => Loopback.Reply(1, reply)))
            {
                // The live end sent again for a play the server has not taken yet.
                TempData.instance.liveTemp._liveErrorApiState = LiveDefine.eLiveErrorApiState.End;
                LiveEndTask task = new LiveEndTask();
                task.SetParameter();
                Assert.Equal(NetworkTask.ResultCode.SUCCESS, Loopback.Send(task).success);
                Assert.Equal("/live/end", server.requests[0].path);

                Assert.True(TempData.instance.missionTempData.isMissionClear);
                Assert.Equal(new[] { 101, 305 }, missions.rewardList.ConvertAll(m => (int)m.missionId).ToArray());
                Assert.Equal(new[] { 1, 3 }, missions.rewardList.ConvertAll(m => (int)m.missionType).ToArray());
                Assert.Equal(500, (int)missions.rewardList[1].rewardNum);

                // Once a screen has shown the notice, the next clears replace the shown ones.
                TempData.instance.missionTempData.isMissionClear = false;
                TempData.instance.liveTemp._liveErrorApiState = LiveDefine.eLiveErrorApiState.End;
                task = new LiveEndTask();
                task.SetParameter();
                Loopback.Send(task);
                Assert.Equal(2, missions.rewardList.Count);
                Assert.True(TempData.instance.missionTempData.isMissionClear);
            }
        }

        private static T Get<T>(object holder, string field)
        {
            return (T)holder.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(holder);
        }

        private static ArrayList Rows(params string[] rows)
        {
            ArrayList list = new ArrayList();
            foreach (string row in rows) list.Add(new ArrayList(row.Split(',')));
            return list;
        }

        [Fact]
        public void TheRowExchangeButtonSendsTheCaravanExchangeOfItsChosenCount()
        {
            Loopback.SetUpScene();
            MasterDataManager master = MasterDataManager.instance;
            // Exchange rows: id, type, event, group, limit, cost type, cost id, cost, discount count,
            // discount cost, reward type, reward id, reward value. The caravan shown is event 7001.
            typeof(MasterDataManager).GetProperty("masterEventExchangeData").SetValue(master, new MasterEventExchangeData(Rows(
                "11,2,7001,501,5,2,3101,10,0,0,5,2001,1", "12,2,7002,502,0,2,3101,10,0,0,5,2001,1")));
            typeof(MasterDataManager).GetProperty("masterItemData").SetValue(master, new MasterItemData(Rows("2001,1,Ticket,,,0,0,0,0,0,0,0,,0")));
            int common = (int)MasterString.eCategory.EventCommon, atapon = (int)MasterString.eCategory.EventAtapon;
            typeof(MasterDataManager).GetProperty("masterString").SetValue(master, new MasterString(Rows(
                common + ",4,{0}", common + ",8,{0} left", common + ",10,Exchange", atapon + ",71,{0} x{1}{2}",
                common + ",6,{0} x{1}", common + ",15,{0}", common + ",16,{1}", common + ",27,{0}")));
            WorkDataManager work = AddWork("_eventData", "_itemData", "_exchangeUserData", "_presentData");
            work.itemData.Set(3101, 35);
            new GameObject("ResourcesManager").AddComponent<ResourcesManager>();
            Loopback.SetField(Stage.SceneManager.instance, "_loadingPlate", new GameObject("Loading").AddComponent<Loading>());
            TempData.instance.eventExchangeData.eventId = 7001;     // as the caravan top sets it

            // The view as its prefab holds it: the list with one row plate, and its popups.
            EventTradeList list = new GameObject("EventTradeListPanel").AddComponent<EventTradeList>();
            Prefab.Fill(list);
            EventTradePlate plate = Prefab.Make<EventTradePlate>("Plate");
            CardIcon cardIcon = Prefab.Make<CardIcon>("CardIcon", typeof(UITexture), typeof(BoxCollider));
            cardIcon.transform.Find("_cardFrame").gameObject.AddComponent<UISprite>();
            Loopback.SetField(plate, "_prefabCardIcon", cardIcon.gameObject);
            plate.transform.Find("_textBox").gameObject.AddComponent<TradeTextBox>();
            WrapScrollManager scroll = list.GetComponentInChildren<WrapScrollManager>();
            Prefab.Fill(scroll);
            Loopback.SetField(scroll, "_prefabPlate", plate.gameObject);
            Prefab.Fill(scroll.GetComponentInChildren<WrapScrollBar>());
            UIScrollBar bar = scroll.GetComponentInChildren<UIScrollBar>();
            bar.foregroundWidget = bar.gameObject.AddComponent<UISprite>();
            EventTradePopupManager popups = list.GetComponentInChildren<EventTradePopupManager>();
            Prefab.Fill(popups);
            Loopback.SetField(popups, "_prefabNoTitlePopup", RoomTests.PopupFrame("NoTitlePopup"));
            Loopback.SetField(popups, "_prefabPopupRoomItemInfo", Prefab.Make<RoomPopupInfo>("RoomItemInfo").gameObject);
            MemberPopupIdolDetail idolDetail = Prefab.Make<MemberPopupIdolDetail>("IdolInfo");
            Loopback.SetField(idolDetail, "_cardIcon", cardIcon.gameObject);
            Loopback.SetField(popups, "_prefabPopupIdleInfo", idolDetail.gameObject);
            EventExchangeConfirmPopup confirm = Prefab.Make<EventExchangeConfirmPopup>("Confirm");
            Loopback.SetField(confirm, "_prefabCardIcon", cardIcon.gameObject);
            Loopback.SetField(popups, "_prefabPopupConfirm", confirm.gameObject);
            EventExchangeResultPopup result = Prefab.Make<EventExchangeResultPopup>("Result");
            Loopback.SetField(result, "_prefabCardIcon", cardIcon.gameObject);
            Loopback.SetField(popups, "_prefabPopupResult", result.gameObject);

            using (Loopback server = new Loopback(r => Loopback.Reply(1, "{\"cost_id\":3101,\"cost_num\":15,\"present_count\":1}")))
            {
                Engine.Frame();             // Start: the lineup of event 7001
                list.FinishLoad();          // the load done: the rows are made
                EventTradePlate row = scroll.GetComponentInChildren<EventTradePlate>();
                row.OnPlusButton();
                row.OnPlusButton();
                scroll.ResetPlatePosition();    // the rows set again, as a scroll does: the count stays
                row.OnPushExchange();       // the confirmation opens: 35 held, 15 after
                Popup confirmFrame = Get<Popup>(popups, "_popupConfirm");
                Loopback.RunUntil(() => confirmFrame.IsCanClose(), "the confirmation did not open");
                Assert.Empty(server.requests);
                Assert.Equal("35 15", Get<UILabel>(popups.confirm, "_beforeMedal").text + " " + Get<UILabel>(popups.confirm, "_afterMedal").text);
                EventDelegate.Execute(Get<GameObject[]>(confirmFrame, "_buttons")[1].GetComponent<StageButton2D>().onClick);     // its trade button
                Loopback.RunUntil(() => Get<Popup>(popups, "_popupResult").IsCanClose(), "no exchange result");

                Loopback.Request request = server.requests[0];
                Assert.Equal("/caravan/exchange", request.path);
                Assert.Equal(501, (int)request.body["group_id"]);
                Assert.Equal(2, (int)request.body["exchange_num"]);
                Assert.Equal(20, (int)request.body["cost_num"]);
                Assert.Equal(15, (int)work.itemData.dictionary[3101].num);
                Assert.Equal(2, (int)work.exchangeUserData.dictionary[501].changeCount);
                Assert.Equal(1, (int)work.presentData.presentNumber);
                Assert.Equal("Ticket x2", Get<UILabel>(popups.result, "_nameLabel").text);
            }
        }

        [Fact]
        public void TheTourRankingLoadsAndCountsTheTourRanking()
        {
            Loopback.SetUpScene();
            typeof(MasterDataManager).GetProperty("masterString").SetValue(MasterDataManager.instance, new MasterString(new ArrayList()));
            AddWork("_tourUserData");
            Loopback.SetField(Stage.SceneManager.instance, "_loadingPlate", new GameObject("Loading").AddComponent<Loading>());
            // The producer ranking holds a rank; the tour's own ranking is empty.
            TempData.instance.producerFanRankingTemp._rankingDictionary.Add(1, new TempData.ProducerFanRankingTempData.RankingInfo());

            // The view as its prefab holds it.
            TourRanking ranking = new GameObject("TourRankingPanel").AddComponent<TourRanking>();
            Prefab.Fill(ranking);
            WrapScrollManager scroll = ranking.GetComponentInChildren<WrapScrollManager>();
            Prefab.Fill(scroll);
            Prefab.Fill(scroll.GetComponentInChildren<WrapScrollBar>());
            UIScrollBar bar = scroll.GetComponentInChildren<UIScrollBar>();
            bar.foregroundWidget = bar.gameObject.AddComponent<UISprite>();

            using (Loopback server = new Loopback(r => Loopback.Reply(1, "{\"ranking_list\":[],\"user_data\":false}")))
            {
                Engine.Frame();             // Start: the first page of this season's ranking
                Loopback.RunUntil(() => ranking.nowDicKeyMax == 0, "no ranking reply");     // the reply clears the loaded range
                Engine.Frame();

                Loopback.Request request = server.requests[0];
                Assert.Equal("/tour/ranking", request.path);
                Assert.Equal(1, (int)request.body["page"]);
                Assert.Equal((int)ProducerFanRanking.eProducerRankingType.NowSeasonRanking, (int)request.body["ranking_type"]);
                UILabel noRank = (UILabel)typeof(ProducerFanRanking).GetField("_noRankLabel", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(ranking);
                Assert.True(noRank.gameObject.activeSelf);
            }
        }

        // Once the atapon result screen has loaded, its flash starts on the event-name intro, whose
        // end shows the skip button that moves the screen on.
        [Fact]
        public void TheAtaponResultStartsOnTheEventNameIntro()
        {
            Loopback.SetUpScene();
            GameObject flash = new GameObject("pf_fl_eventResult_atapon_00");
            GameObject root = new GameObject(FlCommon.RootName);
            root.transform.SetParent(flash.transform);
            root.AddComponent<FlRoot>();
            // The root's own motion, and below it the animation's MOT_root with the point text.
            GameObject rootMotion = new GameObject("MOT_root");
            rootMotion.transform.SetParent(root.transform);
            GameObject motion = new GameObject("MOT_root");
            motion.transform.SetParent(rootMotion.transform);
            new GameObject("TXT_txt_getPoint_00").transform.SetParent(motion.transform);
            Resources.Register("Anime/Event/Atapon/pf_fl_eventResult_atapon_00", flash);
            // The view as its prefab holds it, with the event's user data that its load keeps.
            AtaponResultAnime view = Prefab.Make<AtaponResultAnime>("AtaponResultAnime");
            WorkAtaponUserData.AtaponUserData user = new WorkAtaponUserData.AtaponUserData();
            user.userEventPoint = 1200;
            user.pointRank = 45;
            Loopback.SetField(view, "_ataponUserData", user);

            view.SetAndStart();

            FlMotion intro = Get<FlMotion>(view, "_motion");
            Assert.Equal("eventName", intro.CurrentLabelName);
            Assert.Equal(FlMotionStates.Play, intro.CurrentState);
        }

        // An event whose caravan master holds no days: the caravan top's schedule popup still sets
        // itself up, with no plates.
        [Fact]
        public void TheCaravanScheduleOfAnEventWithNoDaysStillSetsUp()
        {
            Loopback.SetUpScene();
            int caravan = (int)MasterString.eCategory.EventCaravan;
            WorkData.SetMaster("masterCaravanData", new MasterCaravanData(new ArrayList()));
            WorkData.SetMaster("masterString", new MasterString(Rows(caravan + ",3,Schedule", caravan + ",4,Idols", caravan + ",5,Note")));
            CaravanSchedulePopup popup = Prefab.Make<CaravanSchedulePopup>("SchedulePopup");

            popup.Init(7001);

            Assert.Equal("Schedule", Get<UILabel>(popup, "_titleLabel").text);
            Assert.Equal("Note", Get<UILabel>(popup, "_cautionLabel").text);
        }

        [Fact]
        public void EventTeamEditOpensOnAMainUnitWithEmptySlots()
        {
            WorkDataManager work = WorkScene.SetUp();
            Loopback.SetField(work, "_eventUnitData", new WorkEventUnitData(7001, 4));   // four units, every slot empty
            TempData.instance.eventDeckData.eventId = 7001;
            new GameObject("CostumeSelectManager").AddComponent<CostumeSelectManager>();

            // The screen as its prefab holds it: the card icon, the plate, the costume buttons and the popups.
            EventUnitEditTeam team = new GameObject("EventEditTeam").AddComponent<MemberCardDownloadManager>().gameObject.AddComponent<EventUnitEditTeam>();
            CardIcon icon = Prefab.Make<CardIcon>("CardIcon", typeof(UITexture), typeof(BoxCollider));
            icon.transform.Find("_cardFrame").gameObject.AddComponent<UISprite>();
            Loopback.SetField(team, "_cardIcon", icon.gameObject);
            GameObject plate = new GameObject("EditPlate").AddComponent<EventUnitEditPlate>().gameObject;
            Loopback.SetField(team, "_editPlateObject", plate);
            Loopback.SetField(team, "_switchButtons", new GameObject[0]);
            Loopback.SetField(team, "_editButtons", new GameObject[0]);
            StageButton2D[] costumeButtons = new StageButton2D[5];
            for (int i = 0; i < 5; i++) costumeButtons[i] = Prefab.Make<StageButton2D>("Costume" + i, typeof(UITexture), typeof(BoxCollider));
            Loopback.SetField(team, "_costumeButtons", costumeButtons);
            Loopback.SetField(team, "_basePopupNoTitleL", RoomTests.PopupFrame("NoTitleL"));
            MemberPopupIdolDetail detail = Prefab.Make<MemberPopupIdolDetail>("IdolDetail");
            Loopback.SetField(detail, "_cardIcon", icon.gameObject);
            Loopback.SetField(team, "_memberPopupDetail", detail.gameObject);
            Prefab.Fill(team);

            Engine.Frame();                                       // Start: the costume buttons
            team.CreateEditTeam(team.GetComponent<MemberCardDownloadManager>());
            CardIcon[] icons = plate.GetComponentsInChildren<CardIcon>(true);
            Assert.Equal(5, icons.Length);
            Assert.All(icons, slot => Assert.False(slot.gameObject.activeSelf));   // each empty slot hidden
        }
    }
}
