using System.Collections;
using Stage;
using Xunit;

namespace Game.Tests
{
    // The card list's sale and the card growth screens' tasks, sent to the loopback server, their
    // replies applied to the card and user data that the screens read.
    [Collection("Engine")]
    public class CardTests
    {
        [Fact]
        public void SaleRemovesTheSoldCardsAndAddsTheMoney()
        {
            WorkDataManager work = WorkScene.SetUp();
            foreach (int serial in new[] { 11, 12, 13 }) work.cardData.AddCardData(serial);
            work.userData.userData.money = 1000;
            using (Loopback server = new Loopback(r => Loopback.Reply(1, "{\"add_gold\":500,\"price\":500}")))
            {
                MemberSellTask task = new MemberSellTask();
                task.SetParameter(new[] { 11, 0, 13 });
                Assert.Equal(Cute.NetworkTask.ResultCode.SUCCESS, Loopback.Send(task).success);

                Assert.Equal("/member/sell", server.requests[0].path);
                Assert.Equal("[11,13]", server.requests[0].body["serial_ids"].ToJson());
                Assert.Equal(new[] { 12 }, work.cardData.GetMemberList().ConvertAll(c => (int)c.serialId).ToArray());
                Assert.Equal(1500, (int)work.userData.userData.money);
                Assert.Equal("1,500", WorkData.moneyLabel.text);
            }
        }

        [Fact]
        public void LessonLimitBreakAndEvolutionChangeTheCard()
        {
            // Card 100011 (rarity 1: level 2 from 100 exp, hp 100 to 1000 over 20 levels) evolves
            // with one item 7001 into 100012.
            WorkDataManager work = WorkScene.SetUp(WorkScene.Card(100011, 3, 1, 6, 100012, 10, 1, 16, 100, 20, 1000), WorkScene.Card(100012, 3, 2));
            WorkData.SetMaster("masterCardRarity", new MasterCardRarity(WorkScene.Rows("1,20,0,10,100,50", "2,30,0,20,300,150")));
            WorkData.SetMaster("masterCardLevel", new MasterCardLevel(WorkScene.Rows("1,0,0,0,0", "2,100,200,300,400", "3,300,600,900,1200")));
            WorkData.SetMaster("masterCardEvolveItem", new MasterCardEvolveItem(WorkScene.Rows("1,7001,1,0,0,0,0")));
            WorkData.SetMaster("masterItemData", new MasterItemData(new ArrayList()));
            foreach (int serial in new[] { 11, 12, 13, 14 }) work.cardData.AddCardData(serial).SetCardId(100011);
            work.unitData.dictionary[1].SetUnitSerial(0, 11);
            work.userData.userData.leaderSerialId = 11;
            work.itemData.Set(7001, 1);
            string reply = "";
            using (Loopback server = new Loopback(r => Loopback.Reply(1, reply)))
            {
                // The lesson: two cards go into card 11, which reaches level 2.
                reply = "{\"after_exp\":150,\"after_skill_level\":1,\"success_type\":2}";
                MemberTrainingTask lesson = new MemberTrainingTask();
                lesson.SetParameter(11, new[] { 12, 13 });
                Assert.Equal(Cute.NetworkTask.ResultCode.SUCCESS, Loopback.Send(lesson).success);
                WorkCardData.CardData card = work.cardData.GetCardDataWithSerial(11);
                Assert.Equal("[12,13]", server.requests[0].body["material_serial_ids"].ToJson());
                Assert.Equal(2, (int)card.level);
                Assert.Equal(148, (int)card.GetParam(WorkCardData.eCardParam.HP));
                Assert.Equal(150, (int)TempData.instance.trainingTemp.getExp);
                Assert.True(TempData.instance.trainingTemp.successFlag);
                Assert.Equal(new[] { 11, 14 }, Serials(work));

                // The limit break takes card 14 and raises the step.
                reply = "{\"after_step\":1}";
                MemberLimitTask limit = new MemberLimitTask();
                limit.SetParameter(11, new[] { 14 });
                Assert.Equal(Cute.NetworkTask.ResultCode.SUCCESS, Loopback.Send(limit).success);
                Assert.Equal("/member/exceed", server.requests[1].path);
                Assert.Equal(1, (int)card.step);
                Assert.Equal(new[] { 11 }, Serials(work));

                // The evolution gives a new serial in the unit and as leader, and uses the item.
                reply = "{\"card_list\":[{\"serial_id\":31,\"card_id\":100012,\"exp\":0,\"step\":0,\"love\":0,\"skill_level\":1,\"protect\":0}],\"present_count\":0}";
                TempData.instance.evolutionTemp.baseCardId = 100011;
                MemberEvolutionTask evolution = new MemberEvolutionTask();
                evolution.SetParameter(11);
                Assert.Equal(Cute.NetworkTask.ResultCode.SUCCESS, Loopback.Send(evolution).success);
                Assert.Equal(new[] { 31 }, Serials(work));
                Assert.Equal(100012, (int)work.cardData.GetCardDataWithSerial(31).GetCardId());
                Assert.Equal(31, (int)work.unitData.dictionary[1].GetUnitSerial(0));
                Assert.Equal(31, (int)work.userData.userData.leaderSerialId);
                Assert.False(work.itemData.dictionary.ContainsKey(7001));
                Assert.True(work.albumData.dictionary.ContainsKey(100012));
            }
        }

        private static int[] Serials(WorkDataManager work)
        {
            int[] serials = work.cardData.GetMemberList().ConvertAll(c => (int)c.serialId).ToArray();
            System.Array.Sort(serials);
            return serials;
        }
    }
}
