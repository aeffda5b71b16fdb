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
                Assert.Equal("1,500", WorkScene.moneyLabel.text);
            }
        }
    }
}
