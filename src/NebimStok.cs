/*
 * Runs a stored procedure through the integrator's session-scoped RunProc endpoint and returns the
 * product price and inventory rows it yields, wrapped in a NebimResult. The RunProcDTO is posted
 * as the JSON body under a session from Service1.NebimConnect. Service1.NebimDisconnect runs in
 * the finally block on every path. Failures set State to false with ServerError and log event ID
 * 600.
 */
using service.nebim.britevan.DTO;
using System;

using RestSharp;
using Newtonsoft.Json;
using System.Net;
using System.Diagnostics;

namespace service.nebim.britevan
{
    public class NebimStok
    {
        public NebimResult StokKartiListesi(RunProcDTO runProc)
        {
            NebimResult nebimResult = new NebimResult();
            try
            {

                NebimConnectionDTO connection = Service1.NebimConnect();
                if (connection != null)
                {
                    // This call targets RunProc rather than POST, so the body describes a
                    // procedure to run, not a record to save.
                    string sendUrl = string.Format("{0}/(S({1}))/IntegratorService/RunProc?", Service1.apiNebimEntegratorUrl, connection.SessionID);
                    var client = new RestClient(sendUrl);
                    var request = new RestRequest(Method.POST);
                    request.AddHeader("content-type", "application/json");
                    request.AddJsonBody(runProc);
                    var nebimResponse = client.Execute(request);
                    if (nebimResponse.StatusCode == HttpStatusCode.OK)
                    {
                        // The response must be a JSON array of product rows. A body of any other
                        // shape makes the deserializer throw, which lands in the catch block.
                        var products = JsonConvert.DeserializeObject<ProductPriceAndInventoryDTO[]>(nebimResponse.Content);
                        nebimResult.State = true;
                        nebimResult.Code = StateCode.Success;
                        nebimResult.Description = "Stok listesi getirildi.";
                        // The parsed array is serialized again, so Data is a JSON string in the
                        // DTO's shape rather than the raw response text.
                        nebimResult.Data = JsonConvert.SerializeObject(products);
                    }
                    else
                    {
                        nebimResult.State = false;
                        nebimResult.Code = StateCode.ServerError;
                        nebimResult.Description = "Stok Listesi Alınamadı";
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
                nebimResult.Description = e.Message;
                nebimResult.Data = JsonConvert.SerializeObject(e);
                // Unlike the order call, this catch block uses the same event ID 600 as the other
                // failure branches.
                Log.LogKaydet(e.Message, 600, EventLogEntryType.Error);
            }
            finally
            {
                Service1.NebimDisconnect();
            }
            return nebimResult;
        }
    }
}
