using System.Collections;
using Stage;
using Xunit;

namespace Game.Tests
{
    // A gacha draw sent to the loopback server: the reply's drawn card joins the card list and
    // the album, the result screen gets it, and the jewels left after the cost are shown.
    [Collection("Engine")]
    public class GachaTests
    {
        [Fact]
        public void DrawAddsTheDrawnCardAndTakesTheCost()
        {
            WorkDataManager work = WorkScene.SetUp(WorkScene.Card(100001));
            WorkUserData.UserData user = work.userData.userData;
            user.jewelFree = 300; user.jewelPurchase = 50;
            using (Loopback server = new Loopback(r => Loopback.Reply(1, "{\"free_jewel\":50,\"jewel\":50," +
                "\"gacha_result\":[{\"reward_id\":100001,\"reward_type\":6,\"reward_number\":1,\"is_new\":1,\"is_present\":0}]," +
                "\"card_list\":[{\"serial_id\":21,\"card_id\":100001,\"level\":1,\"exp\":0,\"step\":0,\"love\":0,\"protect\":0,\"skill_level\":1}]}")))
            {
                GachaExeTask task = new GachaExeTask();
                task.SetParameter(30001, 1, 1, 350, 0);
                Assert.Equal(Cute.NetworkTask.ResultCode.SUCCESS, Loopback.Send(task).success);

                Assert.Equal("/gacha/exe", server.requests[0].path);
                Assert.Equal(30001, (int)server.requests[0].body["gacha_id"]);
                Assert.Equal(100001, (int)work.cardData.GetCardDataWithSerial(21).GetCardId());
                Assert.True(work.albumData.dictionary.ContainsKey(100001));
                Assert.Equal(100001, TempData.instance.gachaTemp.gachaGetDataCardList[0].cardNo);
                Assert.Equal(100, (int)user.GetJewelCount());
                Assert.Equal("100", WorkData.jewelLabel.text);
            }
        }

        // The gacha screen's load: the open jewel draw (type 3) turns the premium tab on and the
        // free friend-point draw (type 1) the free tab, and both are listed.
        [Fact]
        public void LoadListsTheOpenPremiumAndFreeDraws()
        {
            WorkData.SetUp("_itemData", "_jewelShopData", "_scData");
            WorkData.SetMaster("masterGachaData", new MasterGachaData(new ArrayList { Row(30001, 3), Row(10001, 1) }));
            using (new Loopback(r => Loopback.Reply(1, "{\"open_gacha_list\":[{\"gacha_id\":30001},{\"gacha_id\":10001,\"is_free\":1}]}")))
            {
                Assert.Equal(Cute.NetworkTask.ResultCode.SUCCESS, Loopback.Send(new GachaLoadTask()).success);
            }
            TempData.GachaSelectTempData select = TempData.instance.gachaSelectTemp;
            Assert.True(select.isGachaPremiumExist);
            Assert.True(select.isGachaFreeExist);
            Assert.True(select.isFreeLocalGacha);
            Assert.Equal(new[] { 30001, 10001 }, select.gachaIdList);
        }

        // A gacha_data row: its id and type, zero elsewhere.
        static ArrayList Row(int id, int type)
        {
            string[] row = new string[48];
            for (int i = 0; i < row.Length; i++) row[i] = "0";
            row[0] = id.ToString();
            row[3] = type.ToString();
            return new ArrayList(row);
        }
    }
}
