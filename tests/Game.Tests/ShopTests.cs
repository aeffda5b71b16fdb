using System.Collections;
using Stage;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The shop's jewel spending, the exchange and the items, each task sent to the loopback server
    // and its reply applied to the user's data that the header and the shop read.
    [Collection("Engine")]
    public class ShopTests
    {
        static WorkDataManager SetUp()
        {
            WorkDataManager work = WorkData.SetUp("_itemData", "_cardStorage", "_exchangeShopData", "_presentData");
            work.userData.userData.jewelFree = 30;
            work.userData.userData.jewelPurchase = 20;
            // Item rows: id, category, name, comments, effect types and values, limit, -, -, end, order.
            WorkData.SetMaster("masterItemData", new MasterItemData(new ArrayList {
                new ArrayList { "12", "1", "drink", "", "", "1", "10", "0", "0", "99", "0", "0", "", "1" },
                new ArrayList { "61", "2", "ticket", "", "", "0", "0", "0", "0", "99", "0", "0", "", "2" } }));
            return work;
        }

        [Fact]
        public void StaminaRecoveryAndExpansionsTakeTheJewelsTheServerCounted()
        {
            WorkDataManager work = SetUp();
            // The home load makes the storage list.
            work.cardStorage.Init(0);
            WorkData.SetMaster("masterCardStorageData", new MasterCardStorageData(new ArrayList { new ArrayList { "3", "10", "200", "storage 3", "" } }));
            string[] replies =
            {
                "{\"free_jewel\":0,\"jewel\":40,\"stamina\":60,\"stamina_heal_time\":0}",
                "{\"free_jewel\":0,\"jewel\":30,\"max_card_num\":150}",
                "{\"free_jewel\":0,\"jewel\":20,\"max_card_storage_num\":3}",
            };
            int answered = 0;
            using (Loopback server = new Loopback(r => Loopback.Reply(1, replies[answered++])))
            {
                Loopback.Send(new ShopRecoverStaminaTask());
                ShopExpandBoxTask box = new ShopExpandBoxTask();
                box.SetParameter();
                Loopback.Send(box);
                ShopExtendCardStorageTask storage = new ShopExtendCardStorageTask();
                storage.SetParameter();
                Assert.Equal(Cute.NetworkTask.ResultCode.SUCCESS, Loopback.Send(storage).success);

                // Each request tells the server the jewels the player holds before it.
                Assert.Equal(new[] { 50, 40, 30 }, server.requests.ConvertAll(r => (int)r.body["own_num"]).ToArray());
            }
            WorkUserData.UserData user = work.userData.userData;
            Assert.Equal(60, user.GetStamina());
            Assert.Equal(150, (int)user.cardMaxNum);
            Assert.Equal(20, (int)user.GetJewelCount());
            WorkCardStorage.CardStorage added = work.cardStorage.GetCardStorage(3);
            Assert.Equal(200, added.maxCardNum);
            Assert.Equal("storage 3", added.name);
        }

        [Fact]
        public void ExchangeTakesTheCostGivesTheItemAndCountsTheExchange()
        {
            WorkDataManager work = SetUp();
            work.userData.userData.money = 5000;
            string reply = "{\"cost_type\":1,\"cost_num\":3800,\"get_type\":5,\"get_id\":61,\"get_num\":2,\"present_count\":1}";
            using (Loopback server = new Loopback(r => Loopback.Reply(1, reply)))
            {
                ExchangeItemTask task = new ExchangeItemTask();
                task.SetParmeter(7, 2, 1200, 0, 1);
                Loopback.Send(task);
                Assert.Equal(7, (int)server.requests[0].body["shop_item_id"]);
            }
            Assert.Equal(3800, (int)work.userData.userData.money);
            Assert.Equal(2, (int)work.itemData.dictionary[61].num);
            Assert.Equal(2, (int)work.exchangeShopData.dictionary[7].changeCount);
            Assert.True(TempData.instance.exchangeTempData.IsPresent);
        }

        [Fact]
        public void AStaminaItemUsedIsTakenFromTheItems()
        {
            WorkDataManager work = SetUp();
            work.itemData.Set(12, 5);
            int heldBefore = -1;
            using (Loopback server = new Loopback(r => Loopback.Reply(1, "{\"stamina\":45,\"stamina_heal_time\":0,\"use_num\":2}")))
            {
                ItemUseRecoveryTask task = new ItemUseRecoveryTask((num, stamina) => heldBefore = num);
                task.SetParameter(12, 2);
                Loopback.Send(task);
                Assert.Equal(5, (int)server.requests[0].body["own_num"]);
            }
            Assert.Equal(5, heldBefore);
            Assert.Equal(3, (int)work.itemData.dictionary[12].num);
            Assert.Equal(45, work.userData.userData.GetStamina());
        }

        [Fact]
        public void DressPaidOnlyWithBoughtJewelsSendsThatBalanceAndIsOwnedAfter()
        {
            WorkDataManager work = SetUp();
            Loopback.SetField(work, "_dressData", new WorkDressData());
            // Exchange rows: id, view (3 dress), tab, order, limit type and count, cost type (3 bought
            // jewels), cost id and value, discount count and value, get type, id and value, period.
            WorkData.SetMaster("masterExchangeShopItem", new MasterExchangeShopItem(new ArrayList {
                new ArrayList { "900", "3", "1", "1", "0", "0", "3", "0", "30", "0", "0", "8", "41", "1", "", "" } }));
            WorkData.SetMaster("masterDressData", new MasterDressData(new ArrayList { new ArrayList { "41", "stage dress", "" } }));
            using (Loopback server = new Loopback(r => Loopback.Reply(1, "{\"get_id\":41,\"free_jewel\":30,\"jewel\":0}")))
            {
                BuyDressTask task = new BuyDressTask();
                task.SetParameter(new WorkDressData.DressData(41));
                Loopback.Send(task);
                Assert.Equal(900, (int)server.requests[0].body["shop_item_id"]);
                // Only the bought jewels can pay: their balance is what the server checks.
                Assert.Equal(20, (int)server.requests[0].body["cost_num"]);
            }
            Assert.True(work.dressData.IsOwnDress(41));
            Assert.Equal(0, (int)work.userData.userData.jewelPurchase);
            Assert.Equal(30, (int)work.userData.userData.jewelFree);
        }
    }
}
