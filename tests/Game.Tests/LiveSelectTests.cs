using System.Collections;
using System.Collections.Generic;
using Stage;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The live select's start and the live result, sent to the loopback server: the start
    // carries the song, difficulty, unit and guest chosen and keeps the play in the save data;
    // the end's reply puts the score, rewards and level up in the data the result screen reads.
    [Collection("Engine")]
    public class LiveSelectTests
    {
        // Song 501 with its regular chart 5012 (stamina 12); five cards in unit 1, two more to
        // stand behind them.
        private static WorkDataManager SetUpLive()
        {
            WorkDataManager work = WorkScene.SetUp(WorkScene.Card(100001));
            LocalData.instance.tutorialData.step = TutorialDefine.eTutorialStep.Finish;
            GameObject.Find("_Game").AddComponent<PushNotificationManager>();
            WorkData.SetMaster("masterLiveData", new MasterLiveData(WorkScene.Rows("501,1,1,5011,5012,0,0,0,0,0,0,,1,0,0,0,0,,,0,0,5")));
            WorkData.SetMaster("masterLiveDetail", new MasterLiveDetail(WorkScene.Rows("5012,501,2,12" + new string(',', 34).Replace(",", ",0"))));
            WorkData.SetMaster("masterLiveAchievementReward", new MasterLiveAchievementReward(new ArrayList()));
            for (int serial = 11; serial <= 17; serial++) work.cardData.AddCardData(serial).SetCardId(100001);
            for (int i = 0; i < 5; i++) work.unitData.dictionary[1].SetUnitSerial(i, 11 + i);
            work.unitData.dictionary[1].SetCostumeId(0, 7);
            return work;
        }

        [Fact]
        public void StartSendsTheChosenSongUnitAndGuestAndKeepsThePlay()
        {
            WorkDataManager work = SetUpLive();
            TempData.LiveTempData live = TempData.instance.liveTemp;
            live._liveId = 501; live._liveDetailId = 5012; live._selectUnitId = 1;
            live._selectSupporterInfo = new TempData.LiveTempData.SupporterInfo();
            live._selectSupporterInfo.supporterId = 99;
            live._selectSupporterInfo.serialId = 777;
            live._selectSupporterInfo.cardData = new WorkCardData.CardData();
            using (Loopback server = new Loopback(r => Loopback.Reply(1,
                "{\"stamina\":{\"stamina\":18,\"time\":1500000300},\"live_unit_member\":[100001,100001,100001,100001,100001]}")))
            {
                LiveStartTask task = new LiveStartTask();
                task.SetParameter();
                Assert.Equal(Cute.NetworkTask.ResultCode.SUCCESS, Loopback.Send(task).success);

                LitJson.JsonData body = server.requests[0].body;
                Assert.Equal("/live/start", server.requests[0].path);
                Assert.Equal(501, (int)body["live_id"]);
                Assert.Equal(5012, (int)body["live_detail_id"]);
                Assert.Equal(1, (int)body["live_info"]["unit_id"]);
                Assert.Equal(99, (int)body["live_info"]["supporter_id"]);
                Assert.Equal(777, (int)body["live_info"]["supporter_serial_id"]);
                Assert.Equal("[16,17]", body["live_info"]["backmember_serial_ids"].ToJson());
                Assert.Equal("[7,0,0,0,0]", body["live_info"]["mainmember_dress_types"].ToJson());

                Assert.Equal(18, work.userData.userData.GetStamina());
                Assert.Equal(1, (int)work.liveDetailData.dicitionary[5012].playNumber);
                // The start is kept for a resend after a break.
                LocalData.LivePlayData saved = new LocalData.LivePlayData();
                saved.Load();
                Assert.Equal(LocalData.LivePlayData.eStep.Start, saved.step);
                Assert.Equal(5012, (int)saved.liveDetailId);
                Assert.Equal(1, (int)saved.selectUnitId);
            }
        }

        [Fact]
        public void EndReplyGivesTheScoreRewardsAndLevelUp()
        {
            WorkDataManager work = SetUpLive();
            WorkData.SetMaster("masterItemData", new MasterItemData(new ArrayList()));
            LocalData.instance.livePlay.liveDetailId = 5012;
            TempData.LiveTempData live = TempData.instance.liveTemp;
            live._liveDetailId = 5012; live._score = 123456; live._combo = 300; live._perfect = 280; live._great = 20;
            using (Loopback server = new Loopback(r => Loopback.Reply(1, "{\"max_score\":123456,\"max_combo\":300,\"clear_number\":1," +
                "\"live_prp\":0,\"add_love\":5,\"drop_list\":[{\"id\":7001,\"reward_type\":5,\"num\":2}]," +
                "\"item_list\":[{\"item_id\":7001,\"add_number\":2}]," +
                "\"user_update_info\":{\"before_level\":1,\"after_level\":2,\"add_exp\":30,\"exp\":40,\"add_gold\":900," +
                "\"gold\":5900,\"add_fan\":10,\"fan\":17,\"add_friend_pt\":5,\"friend_pt\":10}}")))
            {
                LiveEndTask task = new LiveEndTask();
                task.SetParameter();
                Assert.Equal(Cute.NetworkTask.ResultCode.SUCCESS, Loopback.Send(task).success);

                LitJson.JsonData body = server.requests[0].body;
                Assert.Equal("/live/end", server.requests[0].path);
                Assert.Equal(5012, (int)body["live_detail_id"]);
                Assert.Equal(123456, (int)body["live_datas"]["score"]);
                Assert.Equal(280, (int)body["live_datas"]["perfect"]);

                TempData.LiveResultTempData result = TempData.instance.liveResultTemp;
                Assert.True(result._isUpdateMaxScore);
                WorkLiveDetailData.LiveDetailData chart = work.liveDetailData.dicitionary[5012];
                Assert.Equal(123456, (int)chart.highScore);
                Assert.Equal((int)ApiDefine.Status.CLEAR, (int)chart.status);
                Assert.Equal(7001, (int)Assert.Single(result._dropList).id);
                Assert.Equal(2, (int)work.itemData.dictionary[7001].num);
                Assert.Equal(2, (int)result._userUpdateInfo.afterLevel);
                Assert.Equal(2, (int)work.userData.userData.level);
                Assert.Equal("5,900", WorkData.moneyLabel.text);
                // The play kept for a resend is cleared once the result is in.
                Assert.Equal(0, (int)LocalData.instance.livePlay.liveDetailId);
            }
        }

        // The tour's song list filtered by "not cleared" on the music video difficulty, which has
        // no per-difficulty results: every song stays in the list.
        [Fact]
        public void TourNotClearFilterOnMusicVideoKeepsTheSongs()
        {
            WorkScene.SetUp();
            LiveSelectJacketManager jackets = new GameObject("JacketManager").AddComponent<LiveSelectJacketManager>();
            jackets.enabled = false;
            jackets.liveSelectType = LiveSelectJacketManager.eLiveSelectType.Tour;
            List<WorkLiveData.LiveData> songs = new List<WorkLiveData.LiveData> { new WorkLiveData.LiveData() };
            Loopback.SetField(jackets, "_datas", songs);
            Loopback.SetField(jackets, "_selectDataList", songs);

            Assert.True(jackets.SetSortList(LiveDefine.eLiveDifficulty.MV, LiveDefine.eLiveSelectFliterType.NotClear, LiveDefine.eLiveSelectSortType.Default));
        }
    }
}
