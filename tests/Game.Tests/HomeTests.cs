using System.Collections;
using System.Reflection;
using Stage;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The load that opens the home screen, sent to the loopback server: the user, cards and units
    // of its reply fill the work data the home screen reads, and its login bonus list is kept as
    // the login bonus screen reads it.
    [Collection("Engine")]
    public class HomeTests
    {
        [Fact]
        public void LoadFillsTheHomeDataAndTheLoginBonus()
        {
            WorkDataManager work = WorkScene.SetUp(WorkScene.Card(100001), WorkScene.Card(100002));
            LocalData.instance.tutorialData.step = TutorialDefine.eTutorialStep.Finish;
            GameObject.Find("_Game").AddComponent<PushNotificationManager>();
            WorkData.SetMaster("masterEventData", new MasterEventData(new ArrayList()));
            WorkData.SetMaster("masterEventBetaData", new MasterEventBetaData(new ArrayList()));
            WorkData.SetMaster("masterLiveData", new MasterLiveData(new ArrayList()));
            Loopback.SetField(work, "_eventData", new WorkEventData());
            Loopback.SetField(work, "_scheduleData", new WorkScheduleData());
            string card = "\"exp\":0,\"step\":0,\"love\":0,\"skill_level\":1,\"protect\":0";
            using (Loopback server = new Loopback(r => Loopback.Reply(1, "{" +
                "\"common_define\":{\"live_continue_jewel\":0,\"expanding_count\":0,\"expanding_jewel\":0,\"expanding_max\":0," +
                "\"stamina_recovery_jewel\":0,\"stamina_recovery_time\":300,\"room_lvup_shortening_time\":0,\"room_lvup_jewel\":0}," +
                "\"user_guerrilla_group_id\":0,\"schedule_list\":{\"guerrilla_daily_schedule_list\":[]},\"open_event_period_list\":[]," +
                "\"user_info\":{\"viewer_id\":1234,\"name\":\"Producer\",\"comment\":\"\",\"max_card_num\":200,\"max_room_storage_num\":0," +
                "\"friend_pt\":5,\"jewel\":10,\"free_jewel\":90,\"gold\":5000,\"stamina\":30,\"level\":2,\"exp\":40,\"fan\":7," +
                "\"producer_rank\":1,\"birth\":0,\"sum_of_money\":0,\"last_payment_date\":0,\"stamina_heal_time\":0,\"unit_slot\":2}," +
                "\"user_card_list\":[{\"serial_id\":11,\"card_id\":100001," + card + "},{\"serial_id\":12,\"card_id\":100002," + card + "}]," +
                "\"user_unit_list\":[{\"unit_id\":1,\"name\":\"One\",\"serial_id_0\":11,\"serial_id_1\":0,\"serial_id_2\":0,\"serial_id_3\":0,\"serial_id_4\":0}," +
                "{\"unit_id\":2,\"name\":\"Two\",\"serial_id_0\":12,\"serial_id_1\":11,\"serial_id_2\":0,\"serial_id_3\":0,\"serial_id_4\":0}]," +
                "\"login_bonus_list\":{\"normal\":[{\"campaign_id\":3,\"total_count\":10,\"rap\":1,\"count_num\":3,\"reward_type\":1,\"reward_id\":0,\"reward_value\":500}]," +
                "\"total\":[{\"days\":10}]}}")))
            {
                LoadTask task = new LoadTask();
                task.SetParameter();
                Assert.Equal(Cute.NetworkTask.ResultCode.SUCCESS, Loopback.Send(task).success);

                Assert.Equal("/load", server.requests[0].path);
                WorkUserData.UserData user = work.userData.userData;
                Assert.Equal("Producer", (string)user.userName);
                Assert.Equal("5,000", WorkData.moneyLabel.text);
                Assert.Equal("100", WorkData.jewelLabel.text);
                Assert.Equal(2, work.cardData.GetMemberList().Count);
                Assert.Equal(100002, (int)work.cardData.GetCardDataWithSerial(12).GetCardId());
                WorkUnitData.UnitData main = work.unitData.dictionary[2];
                Assert.True((bool)main.isMain);
                Assert.False((bool)work.unitData.dictionary[1].isMain);
                Assert.Equal("Two", (string)main.unitName);
                Assert.Equal(11, (int)main.GetUnitSerial(1));

                TempData.LoginBonusData bonus = TempData.instance.loginBonusData;
                Assert.True(bonus.IsExistLoginBonus());
                LoginBonusObjNormal normal = Assert.IsType<LoginBonusObjNormal>(bonus.listLoginBonus.Find(b => b is LoginBonusObjNormal));
                Assert.Equal(3, normal.count_num);
                Assert.Equal(500, normal.reward_value);
                Assert.Equal(10, Assert.IsType<LoginBonusObjTotal>(bonus.listLoginBonus.Find(b => b is LoginBonusObjTotal)).days);
            }
        }

        // The news button with no network opens the error popup, whose close calls nothing back:
        // the character plate and the banner are left running, not stopped for the news.
        [Fact]
        public void NewsWithoutNetworkOpensTheErrorAndLeavesTheHomeRunning()
        {
            Loopback.SetUpScene();
            SimplePopup error = (SimplePopup)typeof(Stage.SceneManager).GetField("_errorPopup", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Stage.SceneManager.instance);
            Loopback.SetField(error, "_titleText", new GameObject("Title").AddComponent<UILabel>());
            Loopback.SetField(error, "_explainText", new GameObject("Explain").AddComponent<UILabel>());
            Loopback.SetField(error, "_popupTitleS", RoomTests.PopupFrame("ErrorFrame"));
            Loopback.SetField(error, "_popup", new GameObject("ErrorBody"));
            // The home view and its plates as the view's prefab holds them; they are not woken.
            GameObject view = new GameObject("Home");
            view.SetActive(false);
            Home home = view.AddComponent<Home>();
            HomeCharaPlate plate = view.AddComponent<HomeCharaPlate>();
            HomeBannerNew banner = view.AddComponent<HomeBannerNew>();
            Loopback.SetField(home, "_homeCharaPlate", plate);
            Loopback.SetField(home, "_bannerPlate", banner);

            Application.internetReachability = NetworkReachability.NotReachable;
            try
            {
                home.OnClickInfoButton();
            }
            finally
            {
                Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            }

            Assert.True(Stage.SceneManager.instance.IsErrorPopup());
            Assert.True((bool)typeof(HomeCharaPlate).GetField("_enableUpdate", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(plate));
            Assert.Equal(0, (int)typeof(HomeBannerNew).GetField("_autoFrame", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(banner));
        }

        [Fact]
        public void DayChangeLoadWithAnOpenShopTheMasterLacksEndsTheLoad()
        {
            WorkDataManager work = WorkScene.SetUp();
            LocalData.instance.tutorialData.step = TutorialDefine.eTutorialStep.Finish;
            TempData.instance.isDayChange = true;
            WorkData.SetMaster("masterEventData", new MasterEventData(new ArrayList()));
            WorkData.SetMaster("masterEventBetaData", new MasterEventBetaData(new ArrayList()));
            WorkData.SetMaster("masterLiveData", new MasterLiveData(new ArrayList()));
            WorkData.SetMaster("masterJewelShop", new MasterJewelShop(new ArrayList()));
            WorkData.SetMaster("masterPremiumScDetail", new MasterPremiumScDetail(new ArrayList()));
            WorkData.SetMaster("masterOnetimeStory", new MasterOnetimeStory(new ArrayList()));
            Loopback.SetField(work, "_eventData", new WorkEventData());
            Loopback.SetField(work, "_scheduleData", new WorkScheduleData());
            Loopback.SetField(work, "_jewelShopData", new WorkJewelShopData());
            Loopback.SetField(work, "_scData", new WorkScData());
            // Shop 900 is open until far ahead on the server but not yet in this master.
            using (Loopback server = new Loopback(r => Loopback.Reply(1, "{" +
                "\"common_define\":{\"live_continue_jewel\":0,\"expanding_count\":0,\"expanding_jewel\":0,\"expanding_max\":0," +
                "\"stamina_recovery_jewel\":0,\"stamina_recovery_time\":300,\"room_lvup_shortening_time\":0,\"room_lvup_jewel\":0}," +
                "\"user_guerrilla_group_id\":0,\"schedule_list\":{\"guerrilla_daily_schedule_list\":[]},\"open_event_period_list\":[]," +
                "\"user_info\":{\"viewer_id\":1234,\"name\":\"Producer\",\"comment\":\"\",\"max_card_num\":200,\"max_room_storage_num\":0," +
                "\"friend_pt\":5,\"jewel\":10,\"free_jewel\":90,\"gold\":5000,\"stamina\":30,\"level\":2,\"exp\":40,\"fan\":7," +
                "\"producer_rank\":1,\"birth\":0,\"sum_of_money\":0,\"last_payment_date\":0,\"stamina_heal_time\":0,\"unit_slot\":2}," +
                "\"user_card_list\":[],\"user_unit_list\":[]," +
                "\"open_jewel_shop_list\":[{\"id\":900,\"buy_end_time\":4102444800}]}")))
            {
                LoadTask task = new LoadTask();
                task.SetParameter();
                Assert.Equal(Cute.NetworkTask.ResultCode.SUCCESS, Loopback.Send(task).success);

                Assert.Equal(1, (int)server.requests[0].body["load_state"]);
                // The load ran to its end, which clears the day change.
                Assert.False((bool)TempData.instance.isDayChange);
            }
        }
    }
}
