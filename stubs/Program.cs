// Starts the stand-ins of the service's two outside servers on the addresses of src/App.config:
// the ERP integrator on 127.0.0.1:5801 and the marketplace hub on 127.0.0.1:5802.
using System;
using System.IO;
using System.Threading;

namespace stubs
{
    static class Program
    {
        static void Main(string[] args)
        {
            string stateDir = Path.GetFullPath(args.Length > 0 ? args[0] : "state");
            string dataDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data");
            new ErpIntegratorStub("http://127.0.0.1:5801/", dataDir, stateDir).Start();
            new HubStub("http://127.0.0.1:5802/", dataDir, stateDir).Start();
            Console.WriteLine("ERP integrator on http://127.0.0.1:5801/, hub on http://127.0.0.1:5802/, state in " + stateDir);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
