/*
 * Sends a customer order as JSON to the integrator's session-scoped POST endpoint and reports the
 * outcome as a NebimResult. A connection comes from Service1.NebimConnect, and
 * Service1.NebimDisconnect runs in the finally block whatever happens. Non-OK responses, a null
 * connection and exceptions each set State to false with ServerError and write an event-log entry.
 */
using service.nebim.britevan.DTO;
using System;

using RestSharp;
using Newtonsoft.Json;
using System.Net;
using System.Diagnostics;

namespace service.nebim.britevan
{
    public class NebimSiparis
    {
        public NebimResult MusteriSiparisiKaydet(OrderDTO order)
        {
            // These defaults never reach the caller unchanged, because the OK branch, the non-OK
            // branch, the null-connection branch and the catch block all set State and Code.
            NebimResult nebimResult = new NebimResult() { State = false, Code = StateCode.Informational };
            try
            {
                NebimConnectionDTO connection = Service1.NebimConnect();
                if (connection != null)
                {
                    string sendUrl = string.Format("{0}/(S({1}))/IntegratorService/POST?", Service1.apiNebimEntegratorUrl, connection.SessionID);
                    var client = new RestClient(sendUrl);
                    var request = new RestRequest(Method.POST);
                    request.AddHeader("content-type", "application/json");
                    request.AddJsonBody(order);
                    var nebimResponse = client.Execute(request);
                    // Success means exactly HTTP 200. Any other status keeps the raw response body
                    // as Data for the caller to inspect.
                    if (nebimResponse.StatusCode == HttpStatusCode.OK)
                    {
                        nebimResult.State = true;
                        nebimResult.Code = StateCode.Success;
                        nebimResult.Description = "Kayıt Başarılı";
                        // The response body is not parsed here. Data echoes the submitted order
                        // serialized back to JSON, so it shows what was sent rather than what the
                        // service stored.
                        nebimResult.Data = JsonConvert.SerializeObject(order);
                    }
                    else
                    {
                        nebimResult.State = false;
                        nebimResult.Code = StateCode.ServerError;
                        nebimResult.Description = "Kayıt Yapılamadı";
                        nebimResult.Data = nebimResponse.Content;
                        Log.LogKaydet("Nebim Bağlanılamadı.", 600, EventLogEntryType.Error);
                    }
                }
                else
                {
                    nebimResult.State = false;
                    nebimResult.Code = StateCode.ServerError;
                    nebimResult.Description = "Bağlantı Hatası";
                    nebimResult.Data = JsonConvert.SerializeObject("Bağlantı Hatası");
                    Log.LogKaydet("Nebim Bağlanılamadı.", 600, EventLogEntryType.Error);
                }


            }
            catch (Exception e)
            {
                nebimResult.State = false;
                nebimResult.Code = StateCode.ServerError;
                // On an exception, Description carries the exception message instead of one of the
                // fixed texts used in the other branches.
                nebimResult.Description = e.Message;
                nebimResult.Data = JsonConvert.SerializeObject(e);
                // This catch block logs with event ID 500, while the non-OK and no-connection
                // branches above use 600.
                Log.LogKaydet(e.Message, 500, EventLogEntryType.Error);
            }
            finally
            {
                Service1.NebimDisconnect();
            }
            return nebimResult;
        }
    }
}
