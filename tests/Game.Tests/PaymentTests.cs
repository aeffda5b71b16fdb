using System;
using System.Collections;
using System.Reflection;
using System.Text;
using Cute;
using Prime31;
using Stage;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The jewel purchase through the game's Payment and PaymentImpl, on the billing stand-in as it is (unpaid) and the
    // loopback game server: a refused purchase is cancelled at the server, a purchase the test lets through is finished
    // there and its reply sets the jewels that the header shows.
    [Collection("Engine")]
    public class PaymentTests
    {
        [Fact]
        public void RefusedPurchaseIsCancelledAndAnAllowedOneAddsTheServersJewels()
        {
            Loopback.SetUpScene();
            GameObject game = GameObject.Find("_Game");
            MasterDataManager master = game.GetComponent<MasterDataManager>();
            typeof(MasterDataManager).GetProperty("masterShop").SetValue(master,
                new MasterShop(new ArrayList { new ArrayList { "1", "jewel_50", "50 jewels", "", "120", "50", "0" } }));
            // WorkUserData's constructor derives the level bar from the user level master.
            typeof(MasterDataManager).GetProperty("masterUserLevel").SetValue(master,
                new MasterUserLevel(new ArrayList { new ArrayList { "1", "30", "20", "0" } }));
            WorkDataManager work = game.AddComponent<WorkDataManager>();
            Loopback.SetField(work, "_userData", new WorkUserData());
            WorkUserData.UserData user = work.userData.userData;
            user.jewelFree = 10;
            // The header as the screens have it, showing the jewels of the user data.
            GameObject headerObject = new GameObject("Header");
            headerObject.SetActive(false);
            Stage.Header header = headerObject.AddComponent<Stage.Header>();
            UILabel jewels = new GameObject("Jewels").AddComponent<UILabel>();
            Loopback.SetField(header, "_jewelLabelNormal", jewels);
            Loopback.SetField(header, "_userData", user);
            Loopback.SetField(game.GetComponent<Stage.SceneManager>(), "_headerLeft", header);

            string finish = "{\"after_free_jewel\":10,\"after_jewel\":50,\"before_free_jewel\":10,\"before_jewel\":0,"
                + "\"sum_of_money\":120,\"last_payment_date\":20261214,\"first_time\":false}";
            using (Loopback server = new Loopback(r => Loopback.Reply(1, r.path.EndsWith("/finish") ? finish : "[]")))
            {
                PaymentImpl payment = PaymentImpl.GetInstance();
                payment.initialize();
                Loopback.RunUntil(() => payment.productList != null, "billing did not start");

                // Billing answers unpaid: the purchase started at the server is cancelled there.
                payment.purchaceStart("jewel_50");
                Loopback.RunUntil(() => server.requests.Count == 2 && !Payment.IsPurchasing, "no cancel");
                Assert.Equal("/payment/cancel", server.requests[1].path);
                Assert.Equal("jewel_50", (string)server.requests[1].body["payment"]["product_id"]);
                Assert.Equal(10, (int)user.GetJewelCount());

                // The one purchase the test allows is finished at the server, whose reply sets the jewels.
                GoogleIAB.AllowOnePurchase();
                payment.purchaceStart("jewel_50");
                Loopback.RunUntil(() => jewels.text != "", "no finish");
                Assert.Equal("/payment/start", server.requests[2].path);
                Assert.Equal("/payment/finish", server.requests[3].path);
                string receipt = Encoding.UTF8.GetString(Convert.FromBase64String((string)server.requests[3].body["payment"]["original_receipt"]));
                Assert.Contains("\"productId\":\"jewel_50\"", receipt);
                Assert.Equal("60", jewels.text);
                Assert.Equal(60, (int)user.GetJewelCount());
                Assert.False(Payment.IsPurchasing);
            }
        }
    }
}
