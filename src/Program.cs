using System.ServiceProcess;

namespace service.nebim.britevan
{
    /// <summary>
    /// Windows service host, started by the Service Control Manager rather than run directly from a
    /// console.
    /// </summary>
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static void Main()
        {
            ServiceBase[] ServicesToRun;
            ServicesToRun = new ServiceBase[]
            {
                new Service1()
            };
            // Blocks until the service is stopped; code after this call runs only at shutdown.
            ServiceBase.Run(ServicesToRun);
        }
    }
}
