/*
 * Checks the product-card sync: which cards, photos and per-platform prices reach the hub, how
 * prices follow the two VAT settings, how the category column setting and extra ERP rows shape a
 * card, and that nothing moves when the ERP is down. Tests that change a static Service1 setting
 * put it back in finally, since the value would otherwise carry into other tests.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Configuration;
using System.Linq;
using System.Text;
using Xunit;

namespace service.nebim.britevan.tests
{
    public class CardSyncTests
    {
        [Fact]
        public void CardSync_SendsCardsPhotosAndPlatformPricesThenWhatChangedDuringTheRun()
        {
            using (var harness = new ServiceHarness())
            {
                // Bumping PN2002's VariantLastUpdatedDate during the run makes it newer than the
                // stored stokdate, so the rerun after clearing must send only the PN2002 card.
                harness.RunWhileErpChanges(harness.RunCardSync,
                    () => harness.Erp.Products.First(p => (string)p["ItemCode"] == "PN2002")["VariantLastUpdatedDate"] = DateTime.Now);

                Assert.Equal(new[] { "TS1001", "PN2002", "GM3003" }, harness.Hub.Products.Keys);
                var ids = harness.Hub.Products.Values.Select(p => (int)p["id"]).ToArray();
                // Each card gets exactly one photo upload, in card order, tied to the id the hub
                // gave that card.
                Assert.Equal(ids, harness.Hub.Photos.Select(p => (int)p["productId"]));
                string user = ConfigurationManager.AppSettings["apiUserName"] + ":" + ConfigurationManager.AppSettings["apiPassword"];
                // Every upload must carry Basic authentication built from apiUserName:apiPassword
                // of the app settings, encoded as UTF-8 and then Base64.
                Assert.All(harness.Hub.Photos, p => Assert.Equal("Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(user)), (string)p["authorization"]));
                var guids = harness.Hub.Products.Values.SelectMany(p => p["stockItem"]).Select(s => Guid.Parse((string)s["ItemGuid"]));
                // One platform price is posted per stock item, in the same order, keyed by the
                // ItemGuid the hub holds for that variant.
                Assert.Equal(guids, harness.Hub.PlatformPrices.Values.Select(p => (Guid)p["itemGuid"]));
                Assert.Contains("\"productSellerCode\": \"TS1001\"", harness.EventLogText());
                Assert.NotEqual("", harness.Ini.IniReadValue("parametre", "stokdate"));

                harness.Hub.Products.Clear();
                harness.RunCardSync();

                Assert.Equal(new[] { "PN2002" }, harness.Hub.Products.Keys);
            }
        }

        [Theory]
        [InlineData(false, 132, 81, 158.4)]
        [InlineData(true, 110, 70, 132)]
        public void CardPrices_AddVatUnlessIncludedThenMarkupAndShipping(bool vatIncluded, double price, double discounted, double platformPrice)
        {
            // Both flags always get the same value here, so only the all-included and
            // none-included cases are covered.
            Service1.nebimUrunSatisFiyatiKdvDahilMi = Service1.nebimUrunIndirimliFiyatiKdvDahilMi = vatIncluded;
            try
            {
                using (var harness = new ServiceHarness())
                {
                    harness.RunCardSync();

                    var card = harness.Hub.Products["TS1001"];
                    Assert.Equal(price, (double)card["price"], 6);
                    Assert.Equal(discounted, (double)card["displayPrice"], 6);
                    var guid = Guid.Parse((string)card["stockItem"][0]["ItemGuid"]);
                    Assert.Equal(platformPrice, (double)harness.Hub.PlatformPrices.Values.First(p => (Guid)p["itemGuid"] == guid)["fiyat"], 6);
                }
            }
            finally
            {
                Service1.nebimUrunSatisFiyatiKdvDahilMi = Service1.nebimUrunIndirimliFiyatiKdvDahilMi = false;
            }
        }

        [Theory]
        [InlineData("GRUP_KODU", "TİŞÖRT")]
        [InlineData("KOD_1", "BİSİKLET YAKA")]
        public void CardCategoryAndVariants_FollowTheColumnSettingAndTheRows(string column, string category)
        {
            Service1.nebimUrunKategoriGrupKoduKolonu = column;
            try
            {
                using (var harness = new ServiceHarness())
                {
                    // A copy of the first ERP row, TS1001 in size S, recoloured 002 adds a fourth
                    // variant, which must follow the three 001 sizes on the same card.
                    var otherColour = (JObject)harness.Erp.Products[0].DeepClone();
                    otherColour["ColorCode"] = "002";
                    harness.Erp.Products.Add(otherColour);

                    harness.RunCardSync();

                    Assert.Equal(category, (string)harness.Hub.Products["TS1001"]["category"][0]["name"]);
                    Assert.Equal(new[] { "TS1001-001-S", "TS1001-001-M", "TS1001-001-L", "TS1001-002-S" },
                        harness.Hub.Products["TS1001"]["stockItem"].Select(s => (string)s["sellerStockCode"]));
                    Assert.DoesNotContain("XX9009", harness.Hub.Products.Keys);
                    // GM3003 has a single variant whose dimension reaches the hub as "0", both in
                    // its stock code and in its attribute value.
                    JToken variant = harness.Hub.Products["GM3003"]["stockItem"].Single();
                    Assert.Equal("GM3003-003-0", (string)variant["sellerStockCode"]);
                    Assert.Equal("0", (string)variant["stockItemAttribute"][0]["value"]);
                }
            }
            finally
            {
                Service1.nebimUrunKategoriGrupKoduKolonu = "GRUP_KODU";
            }
        }

        [Fact]
        public void ErpUnreachable_NoCardIsSentAndStokdateStays()
        {
            using (var harness = new ServiceHarness())
            {
                // With the integrator stopped, the run must send no card and leave this preset
                // stokdate as it was.
                harness.Ini.IniWriteValue("parametre", "stokdate", "20260101");
                harness.StopErp();

                harness.RunCardSync();

                Assert.Empty(harness.Hub.Products);
                Assert.Equal("20260101", harness.Ini.IniReadValue("parametre", "stokdate"));
            }
        }
    }
}
