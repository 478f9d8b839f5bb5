/*
 * Writes a message to the Windows Application event log under a fixed source name, registering
 * that source first if it does not exist yet.
 */
using System;
using System.Diagnostics;

namespace service.nebim.britevan
{
    public class Log
    {
        public static void LogKaydet(string hata, Int32 hataId = 0, EventLogEntryType err = EventLogEntryType.Error)
        {
            string kaynak = "Service.Nebim.Britevan";
            string logAdi = "Application";

            if (!EventLog.SourceExists(kaynak)) EventLog.CreateEventSource(kaynak, logAdi);

            EventLog.WriteEntry(kaynak, hata, err, hataId);
        }
    }
}
