/*
 * Checks the order sync: hub orders become retail customers and customer orders in the ERP, and
 * each outcome is posted back to the hub as an order status. The assertions expect 5 after a save,
 * 6 after a failure, and 2 for an order the run leaves alone.
 */
using Newtonsoft.Json.Linq;
using service.nebim.britevan.DTO;
using System.Linq;
using Xunit;

namespace service.nebim.britevan.tests
{
    public class OrderSyncTests
    {
        /// <summary>
        /// Reads the hub statuses in seed order, so each assertion compares one value per order by
        /// position.
        /// </summary>
        static int[] Statuses(ServiceHarness harness)
        {
            return harness.Hub.Orders.Select(o => (int)o["status"]).ToArray();
        }

        [Fact]
        public void OrderSync_SavesCustomersAndOrdersInErpAndPostsStatusesToHub()
        {
            using (var harness = new ServiceHarness())
            {
                harness.RunOrderSync();

                // By default, customers are keyed by the buyer's phone number, one per order.
                Assert.Equal(new[] { "5301112233", "5302223344", "5303334455" }, harness.Erp.Customers.Keys);
                var order = harness.Erp.Orders["C00000000001002"];
                Assert.Equal("5302223344", (string)order["CustomerCode"]);
                Assert.Equal(new[] { "PN2002/002/32", "GM3003/003/" }, order["Lines"].Select(l => l["ItemCode"] + "/" + l["ColorCode"] + "/" + l["ItemDim1Code"]));
                Assert.Equal(3, harness.Erp.Orders.Count);
                Assert.Equal(new[] { 5, 5, 5 }, Statuses(harness));
            }
        }

        [Fact]
        public void OrderAlreadyInErp_EndsAsSaved()
        {
            using (var harness = new ServiceHarness())
            {
                harness.RunOrderSync();
                // After the first order's hub status is set to 6, the second run must keep the ERP
                // at three orders and bring that status back to 5.
                harness.Hub.Orders[0]["status"] = 6;

                harness.RunOrderSync();

                Assert.Equal(3, harness.Erp.Orders.Count);
                Assert.Equal(new[] { 5, 5, 5 }, Statuses(harness));
            }
        }

        [Fact]
        public void BadOrders_OnlyTheOrderWithoutDashIsFailedAndTheOneWithoutBuyerIsLeftAlone()
        {
            using (var harness = new ServiceHarness())
            {
                // The second order's second line gets an ErpKod without a dash, and the third
                // order loses its buyer. Only the first order may reach the ERP, the dashless
                // order must end at 6, and the buyerless order's customer is never created.
                harness.Hub.Orders[1]["ItemList"][1]["ErpKod"] = "GM3003003";
                harness.Hub.Orders[2]["Buyer"] = new JArray();

                harness.RunOrderSync();

                Assert.Equal(new[] { 5, 6, 2 }, Statuses(harness));
                Assert.Equal(new[] { "C00000000001001" }, harness.Erp.Orders.Keys);
                Assert.DoesNotContain("5303334455", harness.Erp.Customers.Keys);
            }
        }

        [Fact]
        public void ErpGivenCustomerCode_IsCarriedOntoTheOrder()
        {
            using (var harness = new ServiceHarness())
            {
                // The flag is static and is reset in finally. With it set, the customer is found
                // by its phone CommAddress, and its ERP-prefixed code must be the one written on
                // the order.
                Service1.nebimCariKodu = true;
                try
                {
                    harness.RunOrderSync();
                }
                finally
                {
                    Service1.nebimCariKodu = false;
                }

                var customer = harness.Erp.Customers.Values.Single(c => (string)c["Communications"][0]["CommAddress"] == "5301112233");
                Assert.StartsWith("ERP", (string)customer["CurrAccCode"]);
                Assert.Equal((string)customer["CurrAccCode"], (string)harness.Erp.Orders["C00000000001001"]["CustomerCode"]);
            }
        }

        [Fact]
        public void ErpUnreachable_OrdersFailAndTheErrorIsLogged()
        {
            using (var harness = new ServiceHarness())
            {
                harness.StopErp();

                harness.RunOrderSync();
                // A direct CariKartiKaydet call with the ERP down must return a failed result with
                // ServerError, alongside the failed orders and the logged connection error.
                var result = new NebimCari().CariKartiKaydet(new RetailCustomerDTO { CurrAccCode = "5301112233" });

                Assert.Equal(new[] { 6, 6, 6 }, Statuses(harness));
                Assert.False(result.State);
                Assert.Equal(StateCode.ServerError, result.Code);
                Assert.Contains("Nebim Bağlanılamadı.", harness.EventLogText());
            }
        }
    }
}
