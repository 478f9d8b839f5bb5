/*
 * Runs Service1's OnStart through ServiceHarness reflection, without the stubs, and checks the
 * four sync timers it leaves behind, then disposes each created timer so it stops raising Elapsed.
 */
using System.Linq;
using Xunit;

namespace service.nebim.britevan.tests
{
    public class StartTests
    {
        [Fact]
        public void OnStart_StartsOneTimerPerSyncAtItsInterval()
        {
            var service = new Service1();
            ServiceHarness.Start(service);
            var timers = ServiceHarness.Timers(service);
            try
            {
                // Order follows ServiceHarness.Timers: order, card, balance and hourly balance, in
                // milliseconds.
                Assert.Equal(new double[] { 60000, 90000, 40000, 3600000 }, timers.Select(t => t.Interval));
                Assert.All(timers, t => Assert.True(t.Enabled && t.AutoReset));
            }
            finally
            {
                foreach (var timer in timers) timer.Dispose();
            }
        }

        [Fact]
        public void OnStart_LeavesOutTheTimersOfSyncsSwitchedOff()
        {
            var service = new Service1();
            // Set before Start, because OnStart reads these switches when deciding which timers to
            // create.
            ServiceHarness.Set(service, "siparisOnayAktarim", false);
            ServiceHarness.Set(service, "stokBakiyeAktarim", false);
            ServiceHarness.Start(service);
            var timers = ServiceHarness.Timers(service);
            // A null entry means OnStart never created that timer; only the card timer remains.
            Assert.Equal(new[] { false, true, false, false }, timers.Select(t => t != null));
            timers[1].Dispose();
        }
    }
}
