using INI;
using service.nebim.britevan;
using stubs;
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.ServiceProcess;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace service.nebim.britevan.tests
{
    /// <summary>
    /// Service1 started as its host starts it, with the two stand-ins on free loopback ports, a
    /// fresh ayarlar.ini and an event log folder of its own. Each sync is run the way its timer
    /// runs it: through the timer's Elapsed handler, until the worker thread turns the timer back on.
    /// </summary>
    public sealed class ServiceHarness : IDisposable
    {
        const BindingFlags Members = BindingFlags.Instance | BindingFlags.NonPublic;
        public readonly Service1 Service = new Service1();
        public readonly ErpIntegratorStub Erp;
        public readonly HubStub Hub;
        public readonly string EventLogDir;
        public readonly IniFile Ini = new IniFile(AppDomain.CurrentDomain.BaseDirectory + "\\ayarlar.ini");
        readonly string erpUrl = Service1.apiNebimEntegratorUrl;

        public ServiceHarness()
        {
            string state = Path.Combine(Path.GetTempPath(), "service-tests", Guid.NewGuid().ToString("N"));
            string data = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data");
            EventLogDir = Path.Combine(state, "eventlog");
            Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", "local:" + EventLogDir);
            string erp = "http://127.0.0.1:" + FreePort(), hub = "http://127.0.0.1:" + FreePort() + "/";
            Erp = new ErpIntegratorStub(erp + "/", data, state);
            Hub = new HubStub(hub, data, state);
            Erp.Start();
            Hub.Start();
            Service1.apiNebimEntegratorUrl = erp;
            foreach (string name in new[] { "apiItemUrl", "apiOrderUrl", "apiCircleUrl" }) Set(Service, name, hub);
            File.Delete(Ini.path);
            Start(Service);
            foreach (var timer in Timers(Service).Where(t => t != null)) timer.Enabled = false;
        }

        public static void Start(Service1 service)
        {
            typeof(ServiceBase).GetMethod("OnStart", Members).Invoke(service, new object[] { new string[0] });
        }

        public static System.Timers.Timer[] Timers(Service1 service)
        {
            return new[] { "_tmrSiparisAktarim", "_tmrStokKartiAktarim", "_tmrStokBakiyeAktarim", "_tmrTumStokBakiyeAktarim" }
                .Select(name => (System.Timers.Timer)typeof(Service1).GetField(name, Members).GetValue(service)).ToArray();
        }

        public static void Set(Service1 service, string field, object value)
        {
            typeof(Service1).GetField(field, Members).SetValue(service, value);
        }

        public void RunOrderSync() => Run(0, "_tmrSiparisAktarim_Elapsed");
        public void RunCardSync() => Run(1, "_tmrStokKartiAktarim_Elapsed");
        public void RunBalanceSync() => Run(2, "_tmrStokBakiyeAktarim_Elapsed");
        public void RunHourlyBalanceSync() => Run(3, "_tmrTumStokBakiyeAktarim_Elapsed");

        void Run(int timerIndex, string handler)
        {
            var timer = Timers(Service)[timerIndex];
            typeof(Service1).GetMethod(handler, Members).Invoke(Service, new object[] { timer, null });
            Assert.True(SpinWait.SpinUntil(() => timer.Enabled, TimeSpan.FromSeconds(60)), handler + " did not finish");
            timer.Enabled = false;
        }

        /// <summary>
        /// Runs a sync while the hub holds its answers for two seconds, and makes the change at the
        /// ERP half a second in, after the sync has asked the ERP for its rows.
        /// </summary>
        public void RunWhileErpChanges(Action run, Action change)
        {
            var held = new ManualResetEventSlim();
            Task.Run(() => { lock (Hub) { held.Set(); Thread.Sleep(500); change(); Thread.Sleep(1600); } });
            held.Wait();
            run();
        }

        /// <summary>
        /// Points the service at a loopback port where nothing listens.
        /// </summary>
        public void StopErp()
        {
            Service1.apiNebimEntegratorUrl = "http://127.0.0.1:" + FreePort();
        }

        public string EventLogText()
        {
            return !Directory.Exists(EventLogDir) ? "" : string.Join("\n",
                Directory.GetFiles(EventLogDir, "*.log", SearchOption.AllDirectories).Select(File.ReadAllText));
        }

        static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public void Dispose()
        {
            foreach (var timer in Timers(Service).Where(t => t != null)) timer.Dispose();
            Service1.apiNebimEntegratorUrl = erpUrl;
            Erp.Dispose();
            Hub.Dispose();
        }
    }
}
