using System.Collections;
using System.Reflection;
using LitJson;
using Stage;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // WorkEventData through the login reply: LoadTask.Parse adds one open event per row of
    // open_event_period_list, and the screens read type, period and playability back.
    [Collection("Engine")]
    public class WorkEventDataTests
    {
        // Sets a private field, or a property with a private setter, as the game's loading does.
        static void Set(object target, string name, object value)
        {
            FieldInfo field = target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic);
            if (field != null) field.SetValue(target, value);
            else target.GetType().GetProperty(name).SetValue(target, value);
        }

        static WorkEventData Load(string events)
        {
            Engine.Reset();
            GameObject go = new GameObject("_System");
            Cute.Toolbox.SavedataManager = go.AddComponent<Cute.SavedataManager>();
            Cute.Toolbox.NetworkManager = go.AddComponent<Cute.NetworkManager>();
            go.AddComponent<LocalData>().tutorialData.step = TutorialDefine.eTutorialStep.Finish;
            go.AddComponent<TempData>();
            go.AddComponent<PushNotificationManager>();
            Set(go.AddComponent<SceneManager>(), "_headerLeft", go.AddComponent<Header>());

            // The master tables the full load reads; event master rows: id, type, name, notice, start,
            // second half, end, calc, result, result end, limit, bg type, bg id, master plus, -, -.
            MasterDataManager master = go.AddComponent<MasterDataManager>();
            ArrayList rows = new ArrayList();
            rows.Add(new ArrayList { "1001", "1", "a", "2020-01-01 00:00:00", "2020-01-02 00:00:00", "2020-01-05 00:00:00", "2020-01-09 00:00:00", "2020-01-09 00:00:00", "2020-01-10 00:00:00", "2020-01-12 00:00:00", "0", "0", "0", "0", "0", "0" });
            rows.Add(new ArrayList { "3001", "3", "m", "", "", "", "", "", "", "", "0", "0", "0", "0", "0", "0" });
            Set(master, "masterEventData", new MasterEventData(rows));
            Set(master, "masterEventBetaData", new MasterEventBetaData(new ArrayList()));
            Set(master, "masterUserLevel", new MasterUserLevel(new ArrayList { new ArrayList { "1", "40", "20", "0" } }));
            Set(master, "masterLiveData", new MasterLiveData(new ArrayList()));
            Set(master, "masterStoryExchangeData", new MasterStoryExchangeData(new ArrayList()));

            // The work data the full load fills, as WorkDataManager.Initialize makes it.
            WorkDataManager work = go.AddComponent<WorkDataManager>();
            Set(work, "_eventData", new WorkEventData());
            Set(work, "_userData", new WorkUserData());
            Set(work, "_scheduleData", new WorkScheduleData());
            Set(work, "_storyData", new WorkStoryData());

            LoadTask task = new LoadTask();
            task.SetResponseData(JsonMapper.ToObject(
                "{\"data_headers\":{\"result_code\":1,\"servertime\":0},\"data\":{" +
                "\"common_define\":{\"live_continue_jewel\":0,\"expanding_count\":0,\"expanding_jewel\":0,\"expanding_max\":0," +
                "\"stamina_recovery_jewel\":0,\"stamina_recovery_time\":0,\"room_lvup_shortening_time\":0,\"room_lvup_jewel\":0}," +
                "\"user_guerrilla_group_id\":0,\"schedule_list\":{\"guerrilla_daily_schedule_list\":[]}," +
                "\"open_event_period_list\":[" + events + "]}}"));
            task.CheckResult(null);
            return SingletonMonoBehaviour<WorkDataManager>.instance.eventData;
        }

        [Fact]
        public void EventsOfTheReplyAreOpenWithTheMasterTypeAndPeriod()
        {
            WorkEventData data = Load("{\"event_type\":1,\"event_id\":1001,\"period\":30},{\"event_type\":3,\"event_id\":3001,\"period\":40}");

            Assert.Equal(2, data.GetOpenEventCount());
            WorkEventData.OpenEventInfo atapon = data.GetEventInfo(1001);
            Assert.Equal((int)WorkEventData.EventType.Atapon, atapon.eventType);
            Assert.Equal(WorkEventData.EventPeriod.Second, atapon.period);
            Assert.Equal(new[] { 3001 }, data.GetOpenEventIdTypeList(EventDefine.eEventType.Medley).ToArray());
            Assert.Null(data.GetEventInfo(4242));
        }

        [Fact]
        public void OnlyTheFirstAndSecondHalfArePlayable()
        {
            WorkEventData data = Load("{\"event_type\":1,\"event_id\":1001,\"period\":20},{\"event_type\":3,\"event_id\":3001,\"period\":40}");

            Assert.True(data.GetEventInfo(1001).GetIsPlayable());
            Assert.False(data.GetEventInfo(3001).GetIsPlayable());
        }

        [Fact]
        public void ThePeriodRunsFromItsMasterTimeToTheNextPeriodsTime()
        {
            WorkEventData.OpenEventInfo info = Load("{\"event_type\":1,\"event_id\":1001,\"period\":30}").GetEventInfo(1001);

            Assert.Equal("2020-01-05 00:00:00", info.GetPeriodTime(info.period));
            Assert.Equal("2020-01-09 00:00:00", info.GetPeriodTime(info.GetNextPeriod(info.period)));
            Assert.Null(Load("{\"event_type\":3,\"event_id\":9999,\"period\":20}").GetEventInfo(9999).GetPeriodTime(WorkEventData.EventPeriod.First));
        }
    }
}
