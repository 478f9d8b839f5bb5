/*
 * Sends a retail customer record as JSON to the integrator's POST endpoint inside a session from
 * Service1.NebimConnect, and wraps the outcome in a NebimResult. The session ID goes into the URL
 * path. Service1.NebimDisconnect runs in the finally block on every path, including the
 * null-connection and exception paths. On success the result carries the account code the service
 * returned. On failure it carries the input's account code, the raw response or the serialized
 * exception, and the event log gets an entry with ID 600.
 */
using service.nebim.britevan.DTO;
using System;

using RestSharp;
using Newtonsoft.Json;
using System.Net;
using System.Diagnostics;

namespace service.nebim.britevan
{
    public class NebimCari
    {
        public NebimResult CariKartiKaydet(RetailCustomerDTO retailCustomer)
        {
            NebimResult result = new NebimResult();
            try
            {
                NebimConnectionDTO connection = Service1.NebimConnect();
                if (connection != null)
                {

                    // /(S(....))/
                    string sendUrl = string.Format("{0}/(S({1}))/IntegratorService/POST?", Service1.apiNebimEntegratorUrl, connection.SessionID);
                    // The URL above puts the session ID in an (S(...)) path segment ahead of the
                    // IntegratorService/POST route, which ties this request to the session that
                    // was just opened.
                    var client = new RestClient(sendUrl);
                    var request = new RestRequest(Method.POST);
                    request.AddHeader("content-type", "application/json");
                    request.AddJsonBody(retailCustomer);

                    var nebimResponse = client.Execute(request);
                    // Only status 200 counts as success, so any other code, including other 2xx
                    // codes, goes to the failure branch with the raw body as Data.
                    if (nebimResponse.StatusCode == HttpStatusCode.OK)
                    {
                        // Description takes CurrAccCode from the parsed response, not from the
                        // request. If the body cannot be parsed into the DTO, the exception goes
                        // to the catch block below.
                        var nebimCustomer = JsonConvert.DeserializeObject<RetailCustomerDTO>(nebimResponse.Content);
                        result.State = true;
                        result.Code = StateCode.Success;
                        result.Description = nebimCustomer.CurrAccCode;
                        result.Data = JsonConvert.SerializeObject(nebimCustomer);
                    }
                    else
                    {
                        result.State = false;
                        result.Code = StateCode.ServerError;
                        result.Description = retailCustomer.CurrAccCode;
                        result.Data = nebimResponse.Content;
                        Log.LogKaydet("Nebim Bağlanılamadı.", 600, EventLogEntryType.Error);
                    }
                }
                else
                {
                    result.State = false;
                    result.Code = StateCode.ServerError;
                    result.Description = retailCustomer.CurrAccCode;
                    // Data is a JSON-encoded string literal here, while the non-OK branch stores
                    // the raw response body unencoded.
                    result.Data = JsonConvert.SerializeObject("Bağlantı Hatası");
                    Log.LogKaydet("Nebim Bağlanılamadı.", 600, EventLogEntryType.Error);
                }

            }
            catch (Exception ex)
            {
                result.State = false;
                result.Code = StateCode.ServerError;
                result.Description = retailCustomer.CurrAccCode;
                // Data holds the whole exception serialized as JSON, while only its message goes
                // to the event log.
                result.Data = JsonConvert.SerializeObject(ex);
                Log.LogKaydet(ex.Message, 600, EventLogEntryType.Error);
            }
            finally
            {
                Service1.NebimDisconnect();
            }
            return result;
        }
    }
}
