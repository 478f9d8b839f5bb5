using System;
using System.Linq;
using Xunit;

namespace service.nebim.britevan.tests
{
    public class BalanceSyncTests
    {
        [Fact]
        public void BalanceSync_SendsEachVariantsStockThenWhatChangedDuringTheRun()
        {
            using (var harness = new ServiceHarness())
            {
                // The second action bumps GM3003's BasePriceLastUpdatedDate while the sync runs,
                // so that row is newer than the watermark the run stores; the rerun below must
                // then send only GM3003-003-0.
                harness.RunWhileErpChanges(harness.RunBalanceSync,
                    () => harness.Erp.Products.First(p => (string)p["ItemCode"] == "GM3003")["BasePriceLastUpdatedDate"] = DateTime.Now);

                Assert.Equal(7, harness.Hub.Quantities.Count);
                Assert.Equal(10, harness.Hub.Quantities["TS1001-001-S"]);
                Assert.Equal(0, harness.Hub.Quantities["TS1001-001-L"]);
                Assert.Equal(7, harness.Hub.Quantities["GM3003-003-0"]);
                // The regular run writes bakiyedate and leaves tumbakiyedate unset, which
                // IniReadValue reports as "".
                Assert.NotEqual("", harness.Ini.IniReadValue("parametre", "bakiyedate"));
                Assert.Equal("", harness.Ini.IniReadValue("parametre", "tumbakiyedate"));

                // Clearing the hub's table lets the next assertion see only what the second run
                // sent.
                harness.Hub.Quantities.Clear();
                harness.RunBalanceSync();

                Assert.Equal(new[] { "GM3003-003-0" }, harness.Hub.Quantities.Keys);
            }
        }

        [Fact]
        public void HourlyBalanceSync_SendsFromItsOwnWatermark()
        {
            using (var harness = new ServiceHarness())
            {
                // A bakiyedate this far ahead would select no row if the hourly run used it, so
                // seven quantities arriving show that the run reads its own watermark and leaves
                // bakiyedate as it was.
                harness.Ini.IniWriteValue("parametre", "bakiyedate", "20991231");

                harness.RunHourlyBalanceSync();

                Assert.Equal(7, harness.Hub.Quantities.Count);
                Assert.Equal(4, harness.Hub.Quantities["TS1001-001-M"]);
                Assert.NotEqual("", harness.Ini.IniReadValue("parametre", "tumbakiyedate"));
                Assert.Equal("20991231", harness.Ini.IniReadValue("parametre", "bakiyedate"));
            }
        }

        [Fact]
        public void ErpUnreachable_NothingIsSentAndTheWatermarksStay()
        {
            using (var harness = new ServiceHarness())
            {
                harness.Ini.IniWriteValue("parametre", "bakiyedate", "20260101");
                harness.Ini.IniWriteValue("parametre", "tumbakiyedate", "20260102");
                // With the integrator stopped, both runs must send nothing and keep the preset
                // watermarks, so a later run still starts from them.
                harness.StopErp();

                harness.RunBalanceSync();
                harness.RunHourlyBalanceSync();

                Assert.Empty(harness.Hub.Quantities);
                Assert.Equal("20260101", harness.Ini.IniReadValue("parametre", "bakiyedate"));
                Assert.Equal("20260102", harness.Ini.IniReadValue("parametre", "tumbakiyedate"));
            }
        }
    }
}
