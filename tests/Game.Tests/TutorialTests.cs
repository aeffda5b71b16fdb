using Stage;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The tutorial's idol select: the decide button's request carries the idol chosen on the
    // plate, the reply gives the first cards and unit, and the next tutorial step is kept in the
    // save data.
    [Collection("Engine")]
    public class TutorialTests
    {
        [Fact]
        public void IdolSelectSendsTheChoiceAndKeepsTheNextStep()
        {
            WorkDataManager work = WorkScene.SetUp(WorkScene.Card(200001, 7, 200001));
            LocalData.TutorialData tutorial = LocalData.instance.tutorialData;
            tutorial.step = TutorialDefine.eTutorialStep.IdolSelect;

            // The view as its prefab holds it, the plate turned to the second idol.
            TutorialIdolSelect view = new GameObject("TutorialIdolSelect").AddComponent<TutorialIdolSelect>();
            view.enabled = false;
            TutorialIdolPlate plate = new GameObject("IdolPlate").AddComponent<TutorialIdolPlate>();
            plate.enabled = false;
            Loopback.SetField(plate, "_targetIndex", 1);
            Loopback.SetField(view, "_idolPlate", plate);
            Popup popup = new GameObject("Popup").AddComponent<Popup>();
            popup.enabled = false;
            Loopback.SetField(view, "_popup", new[] { popup });

            // The first unit is full: five cards, serials 11 to 15.
            string cards = "";
            for (int serial = 11; serial <= 15; serial++)
                cards += (serial > 11 ? "," : "") + "{\"serial_id\":" + serial + ",\"card_id\":200001,\"exp\":0,\"step\":0,\"love\":0,\"skill_level\":1,\"protect\":0}";
            using (Loopback server = new Loopback(r => Loopback.Reply(1, "{" +
                "\"user_info\":{\"name\":\"Producer\",\"comment\":\"\",\"max_card_num\":100,\"max_room_storage_num\":0,\"friend_pt\":0," +
                "\"jewel\":0,\"free_jewel\":2500,\"gold\":1000,\"level\":1,\"exp\":0,\"fan\":0,\"stamina\":20,\"stamina_heal_time\":0,\"unit_slot\":1}," +
                "\"card_list\":[" + cards + "]," +
                "\"user_unit_list\":[{\"name\":\"First\",\"serial_id_0\":11,\"serial_id_1\":12,\"serial_id_2\":13,\"serial_id_3\":14,\"serial_id_4\":15}]," +
                "\"gacha_result\":[{\"reward_id\":200001}]}")))
            {
                view.StartCoroutine(view.StartConnect());
                Loopback.RunUntil(() => tutorial.step != TutorialDefine.eTutorialStep.IdolSelect, "the idol select got no reply");

                Loopback.Request request = server.requests[0];
                Assert.Equal("/tutorial", request.path);
                Assert.Equal((int)TutorialDefine.eTutorialServerStep.Select_Card, (int)request.body["step"]);
                Assert.Equal(2, (int)request.body["type"]);

                Assert.Equal("Producer", (string)work.userData.userData.userName);
                Assert.Equal(200001, (int)work.cardData.GetCardDataWithSerial(11).GetCardId());
                Assert.Equal(5, work.cardData.GetMemberList().Count);
                Assert.Equal(15, (int)work.unitData.dictionary[1].GetUnitSerial(4));
                Assert.True((bool)work.unitData.dictionary[1].isMain);
                Assert.Equal(200001, TempData.instance.gachaTemp.gachaGetDataCardList[0].cardNo);

                // What the next start reads back from the save data.
                LocalData.TutorialData saved = new LocalData.TutorialData();
                saved.Load();
                Assert.Equal(TutorialDefine.eTutorialStep.StoryIdol, saved.step);
                Assert.Equal(2, (int)saved.type);
            }
        }

        // The party live select of the tutorial hides the cards that the first live drops, and
        // gives them back when the live starts.
        [Fact]
        public void PartyLiveStartGivesBackTheDropCards()
        {
            WorkDataManager work = WorkScene.SetUp(WorkScene.Card(100001), WorkScene.Card(100009));
            // The starter unit, serials 11 to 15, and card 100009 (serial 21) that the live drops.
            for (int serial = 11; serial <= 15; serial++) work.cardData.AddCardData(serial).SetCardId(100001);
            for (int i = 0; i < 5; i++) work.unitData.dictionary[1].SetUnitSerial(i, 11 + i);
            work.cardData.AddCardData(21).SetCardId(100009);

            // The hints as their prefab holds them.
            GameObject holder = new GameObject("PartyTutorial");
            holder.SetActive(false);
            LiveSelectPartyTutorial view = Prefab.Fill(holder.AddComponent<LiveSelectPartyTutorial>());
            holder.SetActive(true);
            view.Init();
            Assert.False(work.cardData.ContainsSerialId(21));

            using (Loopback server = new Loopback(r => Loopback.Reply(1, "{}")))
            {
                // What the quality popup's OK starts.
                view.StartCoroutine("StartConnect");
                Loopback.RunUntil(() => server.requests.Count > 0, "the live start sent no request");

                Assert.Equal((int)TutorialDefine.eTutorialServerStep.Live_2, (int)server.requests[0].body["step"]);
                Assert.True(work.cardData.ContainsSerialId(21));
                Assert.Equal(100009, (int)work.cardData.GetCardDataWithSerial(21).GetCardId());
            }
        }
    }
}
