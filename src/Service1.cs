/*
 * Runs as a Windows service that moves data between an ERP, reached through NebimCari,
 * NebimSiparis and NebimStok, and a marketplace web API, driven by up to four timers. Each enabled
 * timer, when it fires, turns itself off, starts a worker thread, and is turned back on in that
 * worker's finally block, so two runs of the same kind never overlap. The order worker downloads
 * pending and failed orders, saves a customer card and a sales order in the ERP for each one, and
 * posts a status per order back to the API. The stock workers call one ERP stored procedure with a
 * date watermark kept in ayarlar.ini, then post either full product cards or per-variant
 * quantities, keyed by "ItemCode-Color-Size". Every HTTP call goes through DownloadJson,
 * UploadJson or RestSharp, and failures are written to Log.LogKaydet rather than thrown.
 */
using RestSharp;
using service.nebim.britevan.api.circle.dto;
using service.nebim.britevan.api.item.dto;
using service.nebim.britevan.api.order.dto;
using service.nebim.britevan.DTO;
using INI;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.ServiceProcess;
using System.Text;
using System.Threading;
using System.Timers;

namespace service.nebim.britevan
{
    /// <summary>
    /// The service host. Static settings are read once, when the type is initialised, and are
    /// shared by every instance. Instance settings are read when the service object is built.
    /// Nothing re-reads the configuration while the service runs.
    /// </summary>
    public class Service1 : ServiceBase
    {
        #region [ Parametreler ]
        /// <summary>
        /// Base address of the integrator service. NebimConnect and NebimDisconnect append
        /// "/IntegratorService/Connect" or "/IntegratorService/DisConnect" to it.
        /// </summary>
        public static string apiNebimEntegratorUrl = ConfigurationManager.AppSettings["apiNebimEntegratorUrl"];

        /// <summary>
        /// Office code. It is written both into each customer card and into each sales order.
        /// </summary>
        public static string nebimOfisKodu = ConfigurationManager.AppSettings["nebimOfisKodu"];
        public static string nebimDepoEnvanter = ConfigurationManager.AppSettings["nebimDepoEnvanter"];
        /// <summary>
        /// Warehouse code written into every sales order built from a platform order.
        /// </summary>
        public static string nebimDepoKodu = ConfigurationManager.AppSettings["nebimDepoKodu"];
        /// <summary>
        /// Selects which parsed candidate becomes the list price: "SatisFiyat1" through
        /// "SatisFiyat4". Any other value, or a missing key, leaves the list price at 0.
        /// </summary>
        public static string nebimUrunSatisFiyati = ConfigurationManager.AppSettings["nebimUrunSatisFiyati"];
        /// <summary>
        /// Only the exact string "1" makes this true, and a missing key gives false. When it is
        /// true, the list and platform prices are not multiplied by the VAT rate. The same "1" rule
        /// holds for every bool setting below.
        /// </summary>
        public static bool nebimUrunSatisFiyatiKdvDahilMi = ConfigurationManager.AppSettings["nebimUrunSatisFiyatiKdvDahilMi"] == "1" ? true : false;
        /// <summary>
        /// Selects which candidate is halved to give the discounted price. It uses the same names
        /// as nebimUrunSatisFiyati.
        /// </summary>
        public static string nebimUrunIndirimliFiyati = ConfigurationManager.AppSettings["nebimUrunIndirimliFiyati"];
        public static bool nebimUrunIndirimliFiyatiKdvDahilMi = ConfigurationManager.AppSettings["nebimUrunIndirimliFiyatiKdvDahilMi"] == "1" ? true : false;
        /// <summary>
        /// Percentage increase applied to the list and platform prices. It is parsed for every
        /// product, and unparsable text gives 0, which means no increase.
        /// </summary>
        public static string fiyatartisoraniyuzde = ConfigurationManager.AppSettings["fiyatartisoraniyuzde"];
        /// <summary>
        /// When true, the customer card is sent with an empty CurrAccCode. When false, the billing
        /// GSM number becomes the customer code.
        /// </summary>
        public static bool nebimCariKodu = ConfigurationManager.AppSettings["nebimCariKodu"] == "1" ? true : false;
        /// <summary>
        /// Copied unchanged into the CircledaGorunsunmu field of every uploaded product.
        /// </summary>
        public static bool circledaGorunsunMu = ConfigurationManager.AppSettings["circledaGorunsunMu"] == "1" ? true : false;
        /// <summary>
        /// Column name that picks which attribute description becomes the product's single
        /// category. The mapping is in the switch in SendStockItems.
        /// </summary>
        public static string nebimUrunKategoriGrupKoduKolonu = ConfigurationManager.AppSettings["nebimUrunKategoriGrupKoduKolonu"];
        /// <summary>
        /// Percentage increase applied to the halved discounted price before the shipping fee is
        /// added.
        /// </summary>
        public static string indirimliFiyatartisoraniyuzde = ConfigurationManager.AppSettings["indirimliFiyatartisoraniyuzde"];
        /// <summary>
        /// Flat amount added to the discounted price after all percentages. Unparsable text gives
        /// 0.
        /// </summary>
        public static string kargoUcreti = ConfigurationManager.AppSettings["kargoUcreti"];

        /// <summary>
        /// Convert.ToInt32 turns a missing key into 0 but throws on non-numeric text, which makes
        /// the type fail to initialise. Both ids go into the product upload path.
        /// </summary>
        public static int circlePlatformId = Convert.ToInt32(ConfigurationManager.AppSettings["circlePlatformId"]);
        public static int circleApiId = Convert.ToInt32(ConfigurationManager.AppSettings["circleApiId"]);

        /// <summary>
        /// When true, every variant returned by a product upload also gets a platform price through
        /// apiCircleUrl, using the two ids below.
        /// </summary>
        public static bool n11ProPlatformFiyatAktarim = ConfigurationManager.AppSettings["n11ProPlatformFiyatAktarim"] == "1" ? true : false;
        public static int n11ProPlatformId = Convert.ToInt32(ConfigurationManager.AppSettings["n11ProPlatformId"]);
        public static int n11ProApiId = Convert.ToInt32(ConfigurationManager.AppSettings["n11ProApiId"]);
        /// <summary>
        /// Selects which TFS_Fiyat candidate becomes the platform price. It uses the same names as
        /// nebimUrunSatisFiyati.
        /// </summary>
        public static string n11ProFiyati = ConfigurationManager.AppSettings["n11ProFiyati"];

        /// <summary>
        /// When true, image files found on disk are posted after each successful product upload.
        /// </summary>
        public static bool resimAktarim = ConfigurationManager.AppSettings["resimAktarim"] == "1" ? true : false;

        #region Zamanlama
        /// <summary>
        /// One timer per job. A timer stays null unless its flag enables it in OnStart.
        /// </summary>
        private System.Timers.Timer _tmrSiparisAktarim;
        private System.Timers.Timer _tmrStokKartiAktarim;
        private System.Timers.Timer _tmrStokBakiyeAktarim;
        private System.Timers.Timer _tmrTumStokBakiyeAktarim;
        /// <summary>
        /// Minutes between order runs. An empty or missing key gives 1 minute, and non-numeric text
        /// throws while the service object is being built.
        /// </summary>
        private int aktarimAralik = string.IsNullOrEmpty(ConfigurationManager.AppSettings["aktarimZamanAralikDk"]) ? 1 : Convert.ToInt32(ConfigurationManager.AppSettings["aktarimZamanAralikDk"]);
        #endregion

        #region Servis Parametreleri

        /// <summary>
        /// Base addresses. UploadJson and DownloadJson insert a "/" between the base and the path,
        /// but the image upload concatenates apiItemUrl directly.
        /// </summary>
        private string apiItemUrl = ConfigurationManager.AppSettings["apiItemUrl"];
        private string apiOrderUrl = ConfigurationManager.AppSettings["apiOrderUrl"];
        private string apiCircleUrl = ConfigurationManager.AppSettings["apiCircleUrl"];
        /// <summary>
        /// Credentials used as a NetworkCredential by WebClientEx and as a Basic authorization
        /// header by the image upload.
        /// </summary>
        private string apiUserName = ConfigurationManager.AppSettings["apiUserName"];
        private string apiPassword = ConfigurationManager.AppSettings["apiPassword"];
        /// <summary>
        /// Company key inserted after "api/firma/" in every API path.
        /// </summary>
        private string apiFirmaKey = ConfigurationManager.AppSettings["apiFirmaKey"];

        //Aktarim Parameteleri
        private bool siparisOnayAktarim = ConfigurationManager.AppSettings["siparisOnayAktarim"] == "1" ? true : false;
        /// <summary>
        /// These flags decide in OnStart which timers are created. The stock balance flag controls
        /// two timers.
        /// </summary>
        private bool stokKartiAktarim = ConfigurationManager.AppSettings["stokKartiAktarim"] == "1" ? true : false;
        private bool stokBakiyeAktarim = ConfigurationManager.AppSettings["stokBakiyeAktarim"] == "1" ? true : false;
        #endregion

        #region Nesneler
        /// <summary>
        /// ERP helpers shared by all workers. Jobs of different kinds run on separate threads and
        /// can overlap, so these objects and iniFile may be used by two threads at once.
        /// </summary>
        NebimCari _cari = new NebimCari();
        NebimSiparis _siparis = new NebimSiparis();
        NebimStok _stok = new NebimStok();
        /// <summary>
        /// Holds the three watermarks "stokdate", "bakiyedate" and "tumbakiyedate" in section
        /// "parametre". There is one per stock worker, so each advances on its own.
        /// </summary>
        INI.IniFile iniFile = new IniFile(AppDomain.CurrentDomain.BaseDirectory + "\\ayarlar.ini");
        /// <summary>
        /// Container created in InitializeComponent and disposed in Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        #endregion
        #endregion

        #region [ Servis Ayarlari ]
        public Service1()
        {
            // Creates the component container and sets the service name before the runtime calls
            // OnStart.
            InitializeComponent();
        }

        /// <summary>
        /// Creates only the timers whose flags are set. The order timer uses the configured
        /// minutes. The others use fixed intervals: 90 seconds for cards, 40 seconds for balances
        /// and one hour for the full balance.
        /// </summary>
        protected override void OnStart(string[] args)
        {
            #region <<SİPARİŞ ONAYLA>>
            if (siparisOnayAktarim)
            {
                _tmrSiparisAktarim = new System.Timers.Timer();
                // Minutes to milliseconds. For example, 5 minutes gives 5 × 60000 = 300000 ms.
                _tmrSiparisAktarim.Interval = aktarimAralik * 60000;
                _tmrSiparisAktarim.AutoReset = true;
                _tmrSiparisAktarim.Enabled = true;
                _tmrSiparisAktarim.Start();
                _tmrSiparisAktarim.Elapsed += _tmrSiparisAktarim_Elapsed;
            }
            #endregion

            #region <<URUN KARTI AKTARIM>>
            if (stokKartiAktarim)
            {
                _tmrStokKartiAktarim = new System.Timers.Timer();
                // Fixed at 90000 ms, that is 90 seconds. It does not follow aktarimZamanAralikDk.
                _tmrStokKartiAktarim.Interval = 90000;
                _tmrStokKartiAktarim.AutoReset = true;
                _tmrStokKartiAktarim.Enabled = true;
                _tmrStokKartiAktarim.Start();
                _tmrStokKartiAktarim.Elapsed += _tmrStokKartiAktarim_Elapsed;
            }
            #endregion

            #region <<URUN BAKIYE AKTARIM>>
            if (stokBakiyeAktarim)
            {
                _tmrStokBakiyeAktarim = new System.Timers.Timer();
                // Fixed at 40000 ms, that is 40 seconds, for the incremental balance job.
                _tmrStokBakiyeAktarim.Interval = 40000;
                _tmrStokBakiyeAktarim.AutoReset = true;
                _tmrStokBakiyeAktarim.Enabled = true;
                _tmrStokBakiyeAktarim.Start();
                _tmrStokBakiyeAktarim.Elapsed += _tmrStokBakiyeAktarim_Elapsed;

                // The same flag also starts the full-balance job. 3600000 ms is one hour.
                _tmrTumStokBakiyeAktarim = new System.Timers.Timer();
                _tmrTumStokBakiyeAktarim.Interval = 3600000;
                _tmrTumStokBakiyeAktarim.AutoReset = true;
                _tmrTumStokBakiyeAktarim.Enabled = true;
                _tmrTumStokBakiyeAktarim.Start();
                _tmrTumStokBakiyeAktarim.Elapsed += _tmrTumStokBakiyeAktarim_Elapsed;
            }
            #endregion
        }
        protected override void OnStop()
        {
        }

        /// <summary>
        /// Standard dispose pattern. The container is released only on an explicit dispose, not
        /// from a finalizer.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            this.ServiceName = "Service1";
        }
        #endregion

        #region <<SİPARİŞ ONAYLA>>
        /// <summary>
        /// Elapsed runs on a thread-pool thread. Turning the timer off first stops AutoReset from
        /// firing again during a long run. Getorders turns it back on in finally, so the next run
        /// comes one interval after the previous one ends.
        /// </summary>
        void _tmrSiparisAktarim_Elapsed(object sender, ElapsedEventArgs e)
        {
            _tmrSiparisAktarim.Enabled = false;
            // A new dedicated thread is created for each run. It exits when Getorders returns.
            Thread downloadThreads = new Thread(new ThreadStart(Getorders));
            downloadThreads.Start();
        }
        #endregion

        #region <<STOKKART AKTARIM>>
        /// <summary>
        /// Same pattern as the order timer. SendStockItems re-enables this timer in its finally
        /// block.
        /// </summary>
        void _tmrStokKartiAktarim_Elapsed(object sender, ElapsedEventArgs e)
        {
            _tmrStokKartiAktarim.Enabled = false;
            Thread downloadThreads = new Thread(new ThreadStart(SendStockItems));
            downloadThreads.Start();
        }
        #endregion

        #region <<STOK BAKIYE AKTARIM>>
        /// <summary>
        /// Same pattern as the order timer. SendStockQuantity re-enables this timer in its finally
        /// block.
        /// </summary>
        void _tmrStokBakiyeAktarim_Elapsed(object sender, ElapsedEventArgs e)
        {
            _tmrStokBakiyeAktarim.Enabled = false;
            Thread downloadThreads = new Thread(new ThreadStart(SendStockQuantity));
            downloadThreads.Start();
        }
        #endregion

        #region << FULL BAKIYE AKTARIM>>
        /// <summary>
        /// Same pattern as the order timer. SendAllStockQuantity re-enables this timer in its
        /// finally block.
        /// </summary>
        void _tmrTumStokBakiyeAktarim_Elapsed(object sender, ElapsedEventArgs e)
        {
            _tmrTumStokBakiyeAktarim.Enabled = false;
            Thread downloadThreads = new Thread(new ThreadStart(SendAllStockQuantity));
            downloadThreads.Start();
        }
        #endregion

        #region [ Api Methodları ]
        /// <summary>
        /// GETs "servisUrl/methodName/parameter". With the default empty parameter the URL ends in
        /// "/". Returns the response body, or an empty string when the request throws. Errors are
        /// logged with event id 101 and are not rethrown, so every caller must handle an empty
        /// result.
        /// </summary>
        public string DownloadJson(string servisUrl, string methodName, string parameter = "")
        {
            string Responsetxt = string.Empty;
            using (WebClientEx client = new WebClientEx())
            {
                try
                {
                    client.Timeout = 15 * 60 * 1000; // 15 dakika
                    client.UseDefaultCredentials = true;
                    client.Credentials = new NetworkCredential(apiUserName, apiPassword);
                    client.Headers["Content-type"] = "application/json";
                    client.Encoding = Encoding.UTF8;
                    // DownloadString either returns the body or throws. Responsetxt therefore
                    // keeps its empty initial value on any failure.
                    Responsetxt = client.DownloadString(string.Format("{0}/{1}/{2}", servisUrl, methodName, parameter));
                }
                catch (Exception ex)
                {
                    Log.LogKaydet(ex.Message + " -> Data: " + Responsetxt, 101, EventLogEntryType.Error);
                }
            }

            return Responsetxt;
        }
        /// <summary>
        /// POSTs data as JSON to "servisUrl/methodName" with a 15-minute timeout. Null or empty
        /// data sends nothing and returns an empty string. A failure is logged with the payload
        /// under id 101 and also gives an empty string.
        /// </summary>
        public string UploadJson(string servisUrl, string methodName, string data)
        {
            string Responsetxt = string.Empty;
            using (WebClientEx client = new WebClientEx())
            {

                try
                {
                    if (!string.IsNullOrEmpty(data))
                    {
                        client.Timeout = 15 * 60 * 1000; // 15 dakika
                        var _url = string.Format("{0}/{1}", servisUrl, methodName);
                        client.Credentials = new NetworkCredential(apiUserName, apiPassword);
                        client.Headers["Content-type"] = "application/json";
                        client.Encoding = Encoding.UTF8;
                        // The response text is returned as is. Callers parse it themselves and
                        // must handle an empty string.
                        Responsetxt = client.UploadString(_url, "POST", data);
                    }
                }
                catch (Exception ex)
                {

                    Log.LogKaydet(ex.Message + " -> Data: " + data, 101, EventLogEntryType.Error);
                }
            }
            return Responsetxt;
        }
        /// <summary>
        /// Same as UploadJson but sends the body with PUT. Empty data is skipped, and failures are
        /// logged under 101 and return an empty string.
        /// </summary>
        public string UpdateJson(string servisUrl, string methodName, string data)
        {
            string Responsetxt = string.Empty;
            using (WebClientEx client = new WebClientEx())
            {
                try
                {
                    if (!string.IsNullOrEmpty(data))
                    {
                        client.Timeout = 15 * 60 * 1000; // 15 dakika
                        var _url = string.Format("{0}/{1}", servisUrl, methodName);
                        client.Credentials = new NetworkCredential(apiUserName, apiPassword);
                        client.Headers["Content-type"] = "application/json";
                        client.Encoding = Encoding.UTF8;
                        Responsetxt = client.UploadString(_url, "PUT", data);
                    }
                }
                catch (Exception ex)
                {
                    Log.LogKaydet(ex.Message + " -> Data: " + data, 101, EventLogEntryType.Error);
                }
            }
            return Responsetxt;
        }
        #endregion

        #region <<PLATFORM IŞLEMLERİ>>
        /// <summary>
        /// Gelen siparişin platformId'sine göre platform adını döndürür
        /// </summary>
        /// <param name="platformId"></param>
        private string PlatformAdiBul(int platformId)
        {
            // Ids 1 to 7 map to fixed display names. Any other id returns an empty string, which
            // then appears in the order description and in the internet-sale fields.
            string PlatformAd = "";
            switch (platformId)
            {
                case 1:
                    PlatformAd = "N11";
                    break;
                case 2:
                    PlatformAd = "HEPSİBURADA";
                    break;
                case 3:
                    PlatformAd = "PLATİN MARKET";
                    break;
                case 4:
                    PlatformAd = "OPENCART";
                    break;
                case 5:
                    PlatformAd = "WOOCOMMERCE";
                    break;
                case 6:
                    PlatformAd = "I-MAGAZA";
                    break;
                case 7:
                    PlatformAd = "GİTTİGİDİYOR";
                    break;

            }
            return PlatformAd;
        }
        /// <summary>
        /// Gelen siparişin platformId'sine göre platform kısa kod adını döndürür
        /// </summary>
        /// <param name="platformId"></param>
        private string PlatformAdiKisaKod(int platformId)
        {
            // Same ids as PlatformAdiBul, returning short codes. An unknown id gives an empty
            // string.
            string PlatformAd = "";
            switch (platformId)
            {
                case 1:
                    PlatformAd = "N11";
                    break;
                case 2:
                    PlatformAd = "HB";
                    break;
                case 3:
                    PlatformAd = "PM";
                    break;
                case 4:
                    PlatformAd = "OC";
                    break;
                case 5:
                    PlatformAd = "WOO";
                    break;
                case 6:
                    PlatformAd = "IM";
                    break;
                case 7:
                    PlatformAd = "GG";
                    break;
            }
            return PlatformAd;
        }
        /// <summary>
        /// Gelen siparişin platformId'sine göre fatura açıklamasını döndürür
        /// </summary>
        /// <param name="platformId"></param>
        private string PlatformAciklama(int platformId)
        {
            // Only ids 1, 2 and 7 have invoice text. Every other id returns an empty string.
            string PlatformAd = "";
            switch (platformId)
            {
                case 1:
                    PlatformAd = "İşbu fatura tutarı Doğuş Planet Elektronik Ticaret ve Bilişim Hizmetleri A.Ş. hesabına devredilmiştir.";
                    break;
                case 2:
                    PlatformAd = "İşbu fatura tutarı D-MARKET Elektronik Hizmetler Tic. A.Ş. hesabına devredilmiştir.";
                    break;
                case 7:
                    PlatformAd = "İşbu fatura tutarı Gitti Gidiyor Bilgi Teknolojileri San. ve Tic. A.Ş. hesabına devredilmiştir.";
                    break;
            }
            return PlatformAd;
        }
        #endregion

        #region <<SİPARİŞ ONAYLAMA METHOTLARI>>
        /// <summary>
        /// Fetches the order list for status 2 and the list for status 6. OrderIslem reports a
        /// failed order as 6, so failures come back in later runs and are retried until they
        /// succeed.
        /// </summary>
        void Getorders()
        {
            try
            {
                var bekleyenSiparisler = DownloadJson(apiOrderUrl, "api/firma/" + apiFirmaKey + "/orders/0/10/2", "");
                var hataliSiparisler = DownloadJson(apiOrderUrl, "api/firma/" + apiFirmaKey + "/orders/0/10/6", "");
                // Pending orders are processed before failed ones. Each list posts its own status
                // updates, so an error in one list does not block the other.
                OrderIslem(bekleyenSiparisler);
                OrderIslem(hataliSiparisler);
            }
            catch (Exception ex)
            {
                Log.LogKaydet(ex.Message, 1000, EventLogEntryType.Error);
            }
            finally
            {
                // Runs on success and on error, so one failed run never stops later order runs.
                _tmrSiparisAktarim.Enabled = true;
            }
        }

        /// <summary>
        /// Converts one downloaded order list into ERP customers and orders. Results are collected
        /// per platform/api pair and posted once at the end. Each order is handled in its own try,
        /// so one bad order only marks itself as 6.
        /// </summary>
        private void OrderIslem(string data)
        {
            try
            {
                // An empty or unparsable response makes this or the next line throw. The outer
                // catch logs it with id 9000 and no status is posted.
                var orderList = JsonConvert.DeserializeObject<OrderResult>(data);
                // Any status other than "success" skips the whole list without posting anything.
                if (orderList.result.status == "success")
                {
                    var orderStatus = new List<OrderPlatformApiDTO>();
                    orderList.orders.ToList().ForEach(f =>
                    {
                        try
                        {
                            // Creates the bucket for this order's platform/api pair before any
                            // work that can fail. Every later FirstOrDefault for the same pair,
                            // including the one in the catch, therefore finds a bucket.
                            if (orderStatus.FirstOrDefault(q => q.platformId == f.platformID && q.apiId == f.apiID) == null)
                                orderStatus.Add(new OrderPlatformApiDTO { platformId = f.platformID, apiId = f.apiID, OrderStatusUpdates = new List<OrderStatusUpdateDTO>() });
                            // An order with no billing address or no buyer gets no status update.
                            // It stays in its list on the API side and is fetched again next run.
                            var billingAddress = f.BillingAddress.FirstOrDefault();
                            var buyer = f.Buyer.FirstOrDefault();
                            if (billingAddress != null && buyer != null)
                            {
                                // When the buyer has no tax office, tax id or TC id, a fixed
                                // identity number is sent. Otherwise buyer.tcId is sent, even if
                                // it is empty while a tax id exists.
                                var dto = new RetailCustomerDTO
                                {
                                    ModelType = 2,
                                    CurrAccCode = nebimCariKodu ? "" : billingAddress.gsm,
                                    CurrAccDescription = billingAddress.fullName.ToUpper(),
                                    IdentityNum = string.IsNullOrEmpty(buyer.taxOffice) && string.IsNullOrEmpty(buyer.taxId) && string.IsNullOrEmpty(buyer.tcId) ? "11111111111" : buyer.tcId,
                                    OfficeCode = nebimOfisKodu,
                                    WholeSalePriceGroupCode = "PSF",
                                    CreditLimit = 0,
                                    CurrencyCode = "TRY",
                                    CustomerTypeCode = 0,
                                    TaxNumber = string.IsNullOrEmpty(buyer.taxId) ? "" : buyer.taxId,
                                    TaxOfficeCode = "",
                                    MersisNum = "",
                                    PostalAddresses = new List<PostalAddress> { new PostalAddress { AddressTypeCode = "1", Address = string.Format("{0} {1}-{2}", billingAddress.address.ToUpper(),billingAddress.district.ToUpper(),billingAddress.city.ToUpper()), CountryCode = "TR" } },
                                    Communications = new List<DTO.Communications>
                                {
                                    new Communications{ CommunicationTypeCode="7",CommAddress=billingAddress.gsm},
                                    new Communications{ CommunicationTypeCode="3",CommAddress=buyer.email}
                                },

                                };
                                // CariKartiKaydet returns the customer code in Description. When
                                // State is false, the order is marked 6 and no ERP order is sent.
                                var musteriKaydet = _cari.CariKartiKaydet(dto);
                                string CustomerCode = musteriKaydet.Description;
                                if (musteriKaydet.State)
                                {
                                    // One order line per platform item. Quantity and invoice
                                    // amount are converted directly, so a non-numeric value throws
                                    // and marks the order 6.
                                    List<Line> lines = new List<Line>();
                                    f.ItemList.ToList().ForEach(s =>
                                    {

                                        // ErpKod is "ItemCode-ColorCode-Size", as the balance
                                        // sync sends it, for example "ABC123-RED-M" gives ItemCode
                                        // "ABC123", ColorCode "RED" and size "M". A code with no
                                        // '-' throws here, and the order is marked with status 6.
                                        // A missing size, or the "0" of an empty one, is sent empty.
                                        var lns = new Line()
                                        {
                                            ColorCode = s.ErpKod.Split('-')[1],
                                            ItemCode = s.ErpKod.Split('-')[0],
                                            ItemDim1Code = s.ErpKod.Split('-').Skip(2).FirstOrDefault(d => d != "0") ?? "",
                                            Qty1 = Convert.ToInt32(s.quantity),
                                            LDisRate1 = 0,
                                            PriceVI = Convert.ToDouble(s.sellerInvoiceAmount),
                                            LineDescription = s.productName
                                        };

                                        lines.Add(lns);

                                    });
                                    // DocumentNumber is "C" followed by the source id padded to 14
                                    // digits. For example, id 12345 gives "C00000000012345". A
                                    // resubmitted order therefore always carries the same number.
                                    var orderDto = new OrderDTO
                                    {
                                        ModelType = 5,
                                        CustomerCode = CustomerCode,
                                        OfficeCode = nebimOfisKodu,
                                        WarehouseCode = nebimDepoKodu,
                                        ShipmentMethodCode = 2,
                                        OrderDate = f.createDate.ToShortDateString(),
                                        IsCompleted = true,
                                        IsSalesViaInternet = true,
                                        DocumentNumber = string.Format("C{0}", Convert.ToString(f.id).PadLeft(14, '0')),
                                        Description = PlatformAdiBul(f.platformID),
                                        OrdersViaInternetInfo = new OrdersViaInternetInfo
                                        {
                                            SalesURL = PlatformAdiBul(f.platformID),
                                            PaymentTypeCode = 5,
                                            PaymentTypeDescription = PlatformAdiBul(f.platformID),
                                            PaymentAgent = PlatformAdiBul(f.platformID),
                                            PaymentDate = f.createDate,
                                            SendDate = f.createDate
                                        },
                                        DeliveryCompanyCode = "",
                                        Discounts = new List<DTO.Discount>(),
                                        Payments = new List<Payment>(),
                                    };
                                    // Lines are attached after the initializer, and each line
                                    // carries its own price in PriceVI.
                                    orderDto.Lines = lines;
                                    // musteriKaydet is reused to hold the order result. From here
                                    // on it no longer refers to the customer call.
                                    musteriKaydet = _siparis.MusteriSiparisiKaydet(orderDto);
                                    if (musteriKaydet.State)
                                    {
                                        // A saved order is reported to the platform as 5.
                                        orderStatus.FirstOrDefault(q => q.platformId == f.platformID && q.apiId == f.apiID).OrderStatusUpdates.Add(new OrderStatusUpdateDTO { siparisId = f.id, siparisDurumu = 5 });
                                    }
                                    else if (Convert.ToString(musteriKaydet.Data) == "Belge zaten var")
                                    {
                                        // A "Belge zaten var" reply in Data also counts as 5. An
                                        // order already saved by an earlier run is then confirmed
                                        // instead of being retried forever.
                                        orderStatus.FirstOrDefault(q => q.platformId == f.platformID && q.apiId == f.apiID).OrderStatusUpdates.Add(new OrderStatusUpdateDTO { siparisId = f.id, siparisDurumu = 5 });
                                    }
                                    else
                                    {
                                        // Any other ERP refusal reports 6, which puts the order
                                        // back in the status-6 list for the next run.
                                        orderStatus.FirstOrDefault(q => q.platformId == f.platformID && q.apiId == f.apiID).OrderStatusUpdates.Add(new OrderStatusUpdateDTO { siparisId = f.id, siparisDurumu = 6 });
                                    }
                                }
                                else
                                {
                                    orderStatus.FirstOrDefault(q => q.platformId == f.platformID && q.apiId == f.apiID).OrderStatusUpdates.Add(new OrderStatusUpdateDTO { siparisId = f.id, siparisDurumu = 6 });
                                }
                            }
                        }
                        catch (Exception)
                        {
                            // Any exception for one order, such as a null address field or an
                            // ErpKod with no '-', marks only that order 6. The loop then continues
                            // with the next order.
                            orderStatus.FirstOrDefault(q => q.platformId == f.platformID && q.apiId == f.apiID).OrderStatusUpdates.Add(new OrderStatusUpdateDTO { siparisId = f.id, siparisDurumu = 6 });
                        }
                    });
                    // Posts the collected statuses after every order in this list has been tried,
                    // with one request per platform/api pair.
                    PlatformSiparisOnayla(orderStatus);
                }
            }
            catch (Exception ex)
            {

                Log.LogKaydet(ex.Message, 9000, EventLogEntryType.Error);
            }
        }
        /// <summary>
        /// Sends each bucket's updates as a JSON array to
        /// ".../platform-id/{id}/api-id/{id}/order/status/update/". UploadJson already logs and
        /// swallows HTTP errors, so these catches only see errors raised before the call.
        /// </summary>
        private void PlatformSiparisOnayla(List<OrderPlatformApiDTO> orderPlatformApiStatus)
        {
            try
            {
                orderPlatformApiStatus.ForEach(f =>
                {
                    try
                    {
                        var data = JsonConvert.SerializeObject(f.OrderStatusUpdates);
                        UploadJson(apiOrderUrl, "api/firma/" + apiFirmaKey + "/platform-id/" + f.platformId + "/api-id/" + f.apiId + "/order/status/update/", data);

                    }
                    catch (Exception ex)
                    {
                        Log.LogKaydet(ex.Message, 2000, EventLogEntryType.Error);
                    }

                });
            }
            catch (Exception ex)
            {

                Log.LogKaydet(ex.Message, 9000, EventLogEntryType.Error);
            }
        }
        #endregion

        #region <<STOK AKTARIM METHOTLARI>>
        /// <summary>
        /// Builds and posts full product cards for rows that changed since the "stokdate"
        /// watermark, every 90 seconds. Each ItemCode group becomes one product with one stock item
        /// per color/size row. Images and platform prices are sent only after the product upload
        /// returns a usable response.
        /// </summary>
        void SendStockItems()
        {
            try
            {
                // A missing watermark falls back to a fixed starting date in "yyyyMMdd" form.
                // Later runs store "yyyyMMdd HH:mm:ss". Either form is passed unchanged as the
                // procedure's "date" parameter.
                var date = iniFile.IniReadValue("parametre", "stokdate");
                if (string.IsNullOrEmpty(date))
                {
                    date = "20170101";
                }
                // All three stock workers call this same procedure. They differ only in the
                // watermark key they use and in what they post.
                RunProcDTO proc = new RunProcDTO();
                proc.ProcName = "sp_ProductPriceAndInventory";
                proc.Parameters = new RunProcDTO.ParametersStruct[1];
                proc.Parameters[0].Name = "date";
                proc.Parameters[0].Value = date;

                // Taken before the ERP call and saved as the next watermark once the run ends.
                var aktarimBaslangic = DateTime.Now;
                var nebimSonuc = _stok.StokKartiListesi(proc);
                if (nebimSonuc.State)
                {
                    // Data is converted to a string and parsed as a list of
                    // ProductPriceAndInventoryDTO. Each row is one color/size variant with its
                    // stock and prices.
                    var stokListesi = JsonConvert.DeserializeObject<List<ProductPriceAndInventoryDTO>>(Convert.ToString(nebimSonuc.Data));
                    // Rows whose ProductAtt11Desc is "BİLİNMİYOR" are dropped, and the rest are
                    // grouped by ItemCode. Card fields and prices come from each group's first
                    // row.
                    stokListesi.Where(q=>q.ProductAtt11Desc!="BİLİNMİYOR").GroupBy(g => g.ItemCode).ToList().ForEach(f =>
                    {
                        try
                        {
                            ProductDTO product = new ProductDTO();
                            double SatisFiyati=0;
                            double platformFiyati=0;
                            double indirimliFiyat = 0;

                            // TryParse yields 0 for missing or unparsable text and uses the
                            // current culture. The decimal separator of the service account's
                            // locale therefore decides how "12.5" or "12,5" is read.
                            double.TryParse(fiyatartisoraniyuzde, out double fiyatArtis);
                            double.TryParse(indirimliFiyatartisoraniyuzde, out double indirimArtis);
                            double.TryParse(kargoUcreti, out double kargoUcreti_dbl);
                            // The four SatisFiyat candidates are all parsed from the first row's
                            // PSF_Fiyat. The four n11ProFiyat candidates are all parsed from its
                            // TFS_Fiyat.
                            double.TryParse(Convert.ToString(f.First().PSF_Fiyat), out double SatisFiyat1);
                            double.TryParse(Convert.ToString(f.First().PSF_Fiyat), out double SatisFiyat2);
                            double.TryParse(Convert.ToString(f.First().PSF_Fiyat), out double SatisFiyat3);
                            double.TryParse(Convert.ToString(f.First().PSF_Fiyat), out double SatisFiyat4);
                            double.TryParse(Convert.ToString(f.First().TFS_Fiyat), out double n11ProFiyat1);
                            double.TryParse(Convert.ToString(f.First().TFS_Fiyat), out double n11ProFiyat2);
                            double.TryParse(Convert.ToString(f.First().TFS_Fiyat), out double n11ProFiyat3);
                            double.TryParse(Convert.ToString(f.First().TFS_Fiyat), out double n11ProFiyat4);
                            // VatRate may carry a percent sign. For example, "%18" becomes 18
                            // before parsing.
                            double.TryParse(Convert.ToString(f.First().VatRate).Replace("%", ""), out double vat);

                            try
                            {
                                // An unmatched setting leaves SatisFiyati at 0. The same holds for
                                // the other two selections below.
                                switch (nebimUrunSatisFiyati)
                                {
                                    case "SatisFiyat1":
                                        SatisFiyati = SatisFiyat1;
                                        break;
                                    case "SatisFiyat2":
                                        SatisFiyati = SatisFiyat2;
                                        break;
                                    case "SatisFiyat3":
                                        SatisFiyati = SatisFiyat3;
                                        break;
                                    case "SatisFiyat4":
                                        SatisFiyati = SatisFiyat4;
                                        break;
                                }
                                switch (n11ProFiyati)
                                {
                                    case "SatisFiyat1":
                                        platformFiyati = n11ProFiyat1;
                                        break;
                                    case "SatisFiyat2":
                                        platformFiyati = n11ProFiyat2;
                                        break;
                                    case "SatisFiyat3":
                                        platformFiyati = n11ProFiyat3;
                                        break;
                                    case "SatisFiyat4":
                                        platformFiyati = n11ProFiyat4;
                                        break;
                                }

                                // The discounted price starts at half the selected candidate. For
                                // example, 200 gives 100.
                                switch (nebimUrunIndirimliFiyati)
                                {
                                    case "SatisFiyat1":
                                        indirimliFiyat = SatisFiyat1 / 2;
                                        break;
                                    case "SatisFiyat2":
                                        indirimliFiyat = SatisFiyat2 / 2;
                                        break;
                                    case "SatisFiyat3":
                                        indirimliFiyat = SatisFiyat3 / 2;
                                        break;
                                    case "SatisFiyat4":
                                        indirimliFiyat = SatisFiyat4 / 2;
                                        break;
                                }

                                // Example with price 100, fiyatArtis 10 and vat 18. VAT included:
                                // 100 × 1.10 = 110. Not included: 100 × 1.18 × 1.10 = 129.8. The
                                // platform price follows the same rule.
                                if (nebimUrunSatisFiyatiKdvDahilMi)
                                {
                                    SatisFiyati = SatisFiyati * (1 + (fiyatArtis / 100));
                                    platformFiyati = platformFiyati * (1 + (fiyatArtis / 100));
                                }
                                else
                                {
                                    SatisFiyati = SatisFiyati * (1 + (vat / 100)) * (1 + (fiyatArtis / 100));
                                    platformFiyati = platformFiyati * (1 + (vat / 100)) * (1 + (fiyatArtis / 100));
                                }

                                // Example with half price 50, indirimArtis 20, shipping 15 and vat
                                // 18. VAT included: 50 × 1.2 + 15 = 75. Not included: 50 × 1.18 ×
                                // 1.2 + 15 = 85.8.
                                if (nebimUrunIndirimliFiyatiKdvDahilMi)
                                {
                                    indirimliFiyat = indirimliFiyat * (1 + (indirimArtis / 100))+kargoUcreti_dbl;
                                }
                                else
                                {
                                    indirimliFiyat = indirimliFiyat * (1 + (vat / 100)) * (1 + (indirimArtis / 100)) + kargoUcreti_dbl;
                                }

                                // currencyAmount and price both carry the list price, while
                                // displayPrice carries the discounted price. The seller code is
                                // the ItemCode.
                                product.FirmaGuid = apiFirmaKey;
                                product.currencyAmount = SatisFiyati;
                                product.currencyTypeId = 1; //Para Birimi (1 => TL)
                                product.displayPrice = indirimliFiyat;
                                product.price = SatisFiyati;
                                product.productSellerCode = f.First().ItemCode;
                                product.approvalStatusId = "1";
                                product.saleStatusId = 2;
                                product.subtitle = "ÜCRETSİZ KARGO";
                                // Uses ProductDescription when it is present. Otherwise the title
                                // is built from the att01 and att11 descriptions, a fixed word and
                                // the att03 description.
                                product.title = !string.IsNullOrEmpty(f.First().ProductDescription) ? f.First().ProductDescription : string.Format("{0} {1} ERKEK {2}", f.First().ProductAtt01Desc, f.First().ProductAtt11Desc, f.First().ProductAtt03Desc);
                                product.CircledaGorunsunmu = circledaGorunsunMu;
                                product.ureticiKodu = f.First().ProductAtt01;
                                product.grupKodu = f.First().ProductAtt02;
                                product.kod1 = f.First().ProductAtt03;
                                product.kod2 = f.First().ProductAtt04;
                                product.kod3 = f.First().ProductAtt05;
                                product.kod4 = f.First().ProductAtt06;
                                product.kod5 = f.First().ProductAtt07;

                                // HTML description built from five attribute name/value pairs
                                // (types 01, 06, 07, 10 and 11), followed by a fixed shipping note
                                // in bold.
                                product.description = string.Format(@"<b>{0}:</b> {1} 
                                                <br /> <b>{2}:</b> {3} 
                                                <br /> <b>{4}:</b> {5}
                                                <br /> <b>{6}:</b> {7}
                                                <br /> <b>{8}:</b> {9}
                                                <br /> <br /> <b>{10}</b>",f.First().AttributeType01, f.First().ProductAtt01Desc, 
                                                                            f.First().AttributeType06, f.First().ProductAtt06Desc, 
                                                                            f.First().AttributeType07, f.First().ProductAtt07Desc,
                                                                            f.First().AttributeType10, f.First().ProductAtt10Desc,
                                                                            f.First().AttributeType11, f.First().ProductAtt11Desc,
                                                                            "SAAT 15:00'DEN ÖNCE VERİLEN SİPARİŞLER AYNI GÜN KARGOLANIR.");
                                product.preparingDay = 1; //Hazırlanma Süresi (Gün)
                                product.productConditionId = 1; //Ürün Durum Tipi (1 => Yeni Ürün,2 => 2.El Ürün)
                                // The sale window is recomputed on every run. It starts now and
                                // ends twenty years from now.
                                product.saleEndDate = DateTime.Now.AddYears(20);
                                product.saleStartDate = DateTime.Now;
                                product.discount = new service.nebim.britevan.api.item.dto.Discount();
                                product.discount.type = 1;
                                product.Aktif = true;
                                //Kategoriler
                                product.category = new List<service.nebim.britevan.api.item.dto.Category>();
                                // An unmatched column name leaves the category list empty. The
                                // names follow the card's codes above, so "GRUP_KODU" maps to
                                // ProductAtt02Desc and "KOD_1" to ProductAtt03Desc.
                                switch (nebimUrunKategoriGrupKoduKolonu)
                                {
                                    case "GRUP_KODU":
                                        product.category.Add(new service.nebim.britevan.api.item.dto.Category { name = f.First().ProductAtt02Desc, fullName = f.First().ProductAtt02Desc });
                                        break;
                                    case "KOD_1":
                                        product.category.Add(new service.nebim.britevan.api.item.dto.Category { name = f.First().ProductAtt03Desc, fullName = f.First().ProductAtt03Desc });
                                        break;
                                    case "KOD_2":
                                        product.category.Add(new service.nebim.britevan.api.item.dto.Category { name = f.First().ProductAtt04Desc, fullName = f.First().ProductAtt04Desc });
                                        break;
                                    case "KOD_3":
                                        product.category.Add(new service.nebim.britevan.api.item.dto.Category { name = f.First().ProductAtt05Desc, fullName = f.First().ProductAtt05Desc });
                                        break;
                                    case "KOD_4":
                                        product.category.Add(new service.nebim.britevan.api.item.dto.Category { name = f.First().ProductAtt06Desc, fullName = f.First().ProductAtt06Desc });
                                        break;
                                    case "KOD_5":
                                        product.category.Add(new service.nebim.britevan.api.item.dto.Category { name = f.First().ProductAtt07Desc, fullName = f.First().ProductAtt07Desc });
                                        break;
                                    default:
                                        break;
                                }

                                //Image
                                product.image = new List<service.nebim.britevan.api.item.dto.Image>();

                                //Variant
                                product.stockItem = new List<service.nebim.britevan.api.item.dto.StockItem>();
                                // Each ERP row becomes one size variant, with the balance sync's
                                // "ItemCode-Color-Size" as its stock code. An empty size is sent as
                                // "0", and a null stock level as 0.
                                f.ToList().ForEach(i =>
                                {
                                    int _envanter = i.Envanter == null ? 0 : (int)i.Envanter;
                                    if (string.IsNullOrEmpty(i.ItemDim1Code))
                                    {
                                        i.ItemDim1Code = "0";
                                    }
                                    // A fresh ItemGuid is generated for each variant on every run.
                                    // The guids used later for logging and platform prices come
                                    // from the upload response, not from these.
                                    product.stockItem.Add(new service.nebim.britevan.api.item.dto.StockItem
                                    {
                                        ItemGuid = Guid.NewGuid().ToString(),
                                        sellerStockCode = string.Format("{0}-{1}-{2}", i.ItemCode, i.ColorCode, i.ItemDim1Code),
                                        currencyAmount = SatisFiyati,
                                        displayPrice = indirimliFiyat,
                                        oldOptionPrice = "0",
                                        optionPrice = SatisFiyati,
                                        quantity = _envanter,
                                        version = 1,
                                        barcode = i.Barcode,
                                        stockItemAttribute = new List<StockItemAttribute> { new StockItemAttribute { name = "Beden", value = i.ItemDim1Code } }
                                    });
                                });

                            }
                            catch (Exception ex)
                            {
                                // A failure while filling the product is logged here. The next
                                // block still serialises and posts whatever fields were filled
                                // before the error.
                                Log.LogKaydet(ex.Message, 9000, EventLogEntryType.Error);
                            }
                            try
                            {
                                string json = JsonConvert.SerializeObject(product);
                                // Posts the product to the configured circle platform and api ids.
                                // UploadJson returns an empty string on failure.
                                string res = UploadJson(apiItemUrl, "api/firma/" + apiFirmaKey + "/platform-id/" + circlePlatformId + "/api-id/" + circleApiId + "/product", json);
                                // An unusable response, or one with no stock items, makes these
                                // lines throw. That skips the images and platform prices for this
                                // product and is logged as 3000.
                                ProductDTO resultDto = JsonConvert.DeserializeObject<ProductDTO>(res);
                                Log.LogKaydet(res, 1988, EventLogEntryType.Information);
                                Log.LogKaydet(Guid.Parse(resultDto.stockItem[0].ItemGuid).ToString(), 1991, EventLogEntryType.Information);
                                if (resimAktarim)//Resim Aktarım
                                {
                                    try
                                    {
                                        // Looks in ProductPhotoPath plus the seller code,
                                        // including subfolders, for files whose names start with
                                        // the seller code. For example, code "ABC123" searches the
                                        // "ABC123" folder for "ABC123*". A missing folder throws
                                        // and is logged, and platform prices still run.
                                        string[] fileNames = Directory.GetFiles(f.First().ProductPhotoPath + product.productSellerCode, product.productSellerCode + "*", SearchOption.AllDirectories);

                                        foreach (var file in fileNames)
                                        {
                                            Log.LogKaydet("Resim: " + file, 0, EventLogEntryType.Information);
                                            // Unlike UploadJson, this concatenates apiItemUrl
                                            // directly with the path. apiItemUrl must therefore
                                            // end with "/" for this address to be well formed.
                                            var client = new RestClient(apiItemUrl+ "api/firma/" + apiFirmaKey + "/product/image/upload");
                                            var request = new RestRequest(Method.POST);
                                            request.AddHeader("cache-control", "no-cache");
                                            // Basic authorization is the base64 of "user:password"
                                            // encoded as UTF-8, built again for each file.
                                            request.AddHeader("authorization", "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(apiUserName + ":" + apiPassword)));
                                            request.AddHeader("content-type", "multipart/form-data;");
                                            request.AddFile("photo", file);
                                            // Each file gets a new guid and is linked to the
                                            // uploaded product through resultDto.id taken from the
                                            // upload response.
                                            request.AddParameter("guid", Guid.NewGuid());
                                            request.AddParameter("order", true);
                                            request.AddParameter("productId", resultDto.id);
                                            Log.LogKaydet(file, 1, EventLogEntryType.Information);
                                            IRestResponse response = client.Execute(request);
                                            Log.LogKaydet(response.Content, 0, EventLogEntryType.Information);
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        Log.LogKaydet(ex.Message, 3000, EventLogEntryType.Error);
                                    }
                                }
                                //Platform Fiyatı
                                if (n11ProPlatformFiyatAktarim)
                                {
                                    // One update per variant in the response. The platform price
                                    // goes in both fiyat and gorunenFiyat, with no discount
                                    // amount.
                                    foreach (var stok in resultDto.stockItem)
                                    {
                                        ItemPlatformBazliDTO dto = new ItemPlatformBazliDTO();
                                        dto.itemGuid = Guid.Parse(stok.ItemGuid);
                                        dto.platformID = n11ProPlatformId;
                                        dto.apiID = n11ProApiId;
                                        dto.fiyat = (decimal?)platformFiyati;
                                        dto.gorunenFiyat = (decimal?)platformFiyati;
                                        dto.indirimTutar = null;
                                        dto.yayinlanabilir = true;
                                        dto.affiliateOption = false;
                                        dto.boldOption = false;
                                        dto.catalogOption = false;
                                        dto.vitrineOption = false;
                                        dto.yayindan_kaldirildi = false;

                                        json = JsonConvert.SerializeObject(dto);
                                        // Platform prices go to apiCircleUrl, not apiItemUrl. The
                                        // response is logged together with the request JSON.
                                        res = UploadJson(apiCircleUrl, "api/firma/" + apiFirmaKey + "/platform-bazli-bilgi/guncelle", json);
                                        Log.LogKaydet(res, 0, EventLogEntryType.Information);
                                        Log.LogKaydet(json, 1989, EventLogEntryType.Information);
                                    }
                                }
                                
                            }
                            catch (Exception ex)
                            {
                                Log.LogKaydet(ex.Message, 3000, EventLogEntryType.Error);
                            }
                        }
                        catch (Exception ex)
                        {
                            // Catches anything thrown while preparing the group outside the two
                            // inner blocks, so one product never stops the loop.
                            Log.LogKaydet(ex.Message, 3001, EventLogEntryType.Error);
                        }
                    });
                    // The watermark moves forward only when the ERP call succeeded, to the time the
                    // ERP was asked, so a row that changed during the run is sent again by the next
                    // one. It moves forward even if individual products failed, so a failed card is
                    // not retried until its ERP row changes again. The format written is
                    // "yyyyMMdd HH:mm:ss", which is longer than the "yyyyMMdd" default.
                    iniFile.IniWriteValue("parametre", "stokdate", aktarimBaslangic.ToString("yyyyMMdd HH:mm:ss"));
                }

            }
            catch (Exception ex)
            {
                // Reached when the ERP call or the list parsing throws. The watermark is then not
                // advanced, so the same range is tried again next run.
                Log.LogKaydet(ex.Message, 9000, EventLogEntryType.Error);
            }
            finally
            {
                // Re-arms the 90-second timer whatever happened in this run.
                _tmrStokKartiAktarim.Enabled = true;
            }
        }
        /// <summary>
        /// Posts stock quantities only, per variant, every 40 seconds, for rows returned since the
        /// "bakiyedate" watermark. Unlike the card sync, rows marked "BİLİNMİYOR" are not filtered
        /// out here.
        /// </summary>
        void SendStockQuantity()
        {
            try
            {
                // Same fallback as the card sync. A missing value starts from a fixed date in
                // "yyyyMMdd" form.
                var date = iniFile.IniReadValue("parametre", "bakiyedate");
                if (string.IsNullOrEmpty(date))
                {
                    date = "20170101";
                }
                RunProcDTO proc = new RunProcDTO();
                proc.ProcName = "sp_ProductPriceAndInventory";
                proc.Parameters = new RunProcDTO.ParametersStruct[1];
                proc.Parameters[0].Name = "date";
                proc.Parameters[0].Value = date;

                // Taken before the ERP call. Rows that change while this run is in progress are
                // therefore covered again by the next run.
                var aktarimBaslangic = DateTime.Now;
                var nebimSonuc = _stok.StokKartiListesi(proc);
                if (nebimSonuc.State)
                {
                    List<QuantityUpdate> quantityUpdates = new List<QuantityUpdate>();
                    var stokListesi = JsonConvert.DeserializeObject<List<ProductPriceAndInventoryDTO>>(Convert.ToString(nebimSonuc.Data));
                    stokListesi.ForEach(f =>
                    {
                        // The list is reused across rows. It is cleared and then given exactly one
                        // update per row, so each POST body is a one-element JSON array.
                        quantityUpdates.Clear();
                        // A null stock level is sent as 0, and values are truncated to int by the
                        // cast.
                        int envanter = f.Envanter == null ? 0 : (int)f.Envanter;
                        if (string.IsNullOrEmpty(f.ItemDim1Code))
                        {
                            f.ItemDim1Code = "0";
                        }
                        // Builds the same key that OrderIslem splits. For example, ItemCode
                        // "ABC123", color "RED" and an empty size give "ABC123-RED-0".
                        string _erpKod = string.Format("{0}-{1}-{2}", f.ItemCode, f.ColorCode, f.ItemDim1Code);
                        quantityUpdates.Add(new QuantityUpdate() { ErpKod = _erpKod, quantity = envanter });
                        if (quantityUpdates.Count > 0)
                        {
                            try
                            {
                                var json = JsonConvert.SerializeObject(quantityUpdates);
                                // The response is not inspected. UploadJson already logs failed
                                // requests under 101 and returns an empty string.
                                string res = UploadJson(apiItemUrl, "api/firma/" + apiFirmaKey + "/product/erp/quantity/update", json);
                            }
                            catch (Exception ex)
                            {
                                Log.LogKaydet(ex.Message, 4000, EventLogEntryType.Error);
                            }
                        }
                    });
                    // The watermark is advanced to the time the ERP was asked, after every row has
                    // been attempted, whether or not each POST succeeded.
                    iniFile.IniWriteValue("parametre", "bakiyedate", aktarimBaslangic.ToString("yyyyMMdd HH:mm:ss"));
                }

            }
            catch (Exception ex)
            {
                // Reached when the ERP call or parsing throws. The watermark then stays where it
                // was.
                Log.LogKaydet(ex.Message, 9000, EventLogEntryType.Error);
            }
            finally
            {
                // Re-arms the 40-second timer whatever happened in this run.
                _tmrStokBakiyeAktarim.Enabled = true;
            }
        }
        /// <summary>
        /// Same steps as SendStockQuantity, but it runs hourly and reads and advances its own
        /// "tumbakiyedate" watermark. This schedule is therefore independent of the 40-second job's
        /// progress.
        /// </summary>
        void SendAllStockQuantity()
        {
            try
            {
                // Uses a separate key, so a failed or slow 40-second run does not change which
                // rows this job asks the ERP for.
                var date = iniFile.IniReadValue("parametre", "tumbakiyedate");
                if (string.IsNullOrEmpty(date))
                {
                    date = "20170101";
                }
                RunProcDTO proc = new RunProcDTO();
                proc.ProcName = "sp_ProductPriceAndInventory";
                proc.Parameters = new RunProcDTO.ParametersStruct[1];
                proc.Parameters[0].Name = "date";
                proc.Parameters[0].Value = date;

                var aktarimBaslangic = DateTime.Now;
                var nebimSonuc = _stok.StokKartiListesi(proc);
                if (nebimSonuc.State)
                {
                    List<QuantityUpdate> quantityUpdates = new List<QuantityUpdate>();
                    var stokListesi = JsonConvert.DeserializeObject<List<ProductPriceAndInventoryDTO>>(Convert.ToString(nebimSonuc.Data));
                    stokListesi.ForEach(f =>
                    {
                        quantityUpdates.Clear();
                        // Same conversion as the incremental job. A null stock level is sent as 0.
                        int envanter = f.Envanter == null ? 0 : (int)f.Envanter;
                        if (string.IsNullOrEmpty(f.ItemDim1Code))
                        {
                            f.ItemDim1Code = "0";
                        }
                        // Same "ItemCode-ColorCode-Size" key as the other workers, with an empty
                        // size written as "0".
                        string _erpKod = string.Format("{0}-{1}-{2}", f.ItemCode, f.ColorCode, f.ItemDim1Code);
                        quantityUpdates.Add(new QuantityUpdate() { ErpKod = _erpKod, quantity = envanter });
                        if (quantityUpdates.Count > 0)
                        {
                            try
                            {
                                var json = JsonConvert.SerializeObject(quantityUpdates);
                                string res = UploadJson(apiItemUrl, "api/firma/" + apiFirmaKey + "/product/erp/quantity/update", json);
                            }
                            catch (Exception ex)
                            {
                                Log.LogKaydet(ex.Message, 4000, EventLogEntryType.Error);
                            }
                        }
                    });
                    // Advanced to this run's start time after every row has been attempted,
                    // whether or not each POST succeeded.
                    iniFile.IniWriteValue("parametre", "tumbakiyedate", aktarimBaslangic.ToString("yyyyMMdd HH:mm:ss"));
                }

            }
            catch (Exception ex)
            {
                // An ERP or parsing failure leaves "tumbakiyedate" unchanged for the next hourly
                // run.
                Log.LogKaydet(ex.Message, 9000, EventLogEntryType.Error);
            }
            finally
            {
                // Re-arms the hourly timer whatever happened in this run.
                _tmrTumStokBakiyeAktarim.Enabled = true;
            }
        }
        #endregion

        #region <<NEBİM Connect-Disconnect>>
        /// <summary>
        /// Calls the integrator's Connect endpoint with GET. An HTTP 200 returns the deserialised
        /// body, and any other status returns null. An exception returns the fresh object with
        /// StatusCode 500 and the exception message. Callers must check both for null and for the
        /// status code.
        /// </summary>
        public static NebimConnectionDTO NebimConnect()
        {
            NebimConnectionDTO ret = new NebimConnectionDTO();
            try
            {
                string url = string.Format("{0}/IntegratorService/Connect", apiNebimEntegratorUrl);
                var client = new RestClient(url);
                var request = new RestRequest(Method.GET);
                request.AddHeader("content-type", "application/json");
                
                IRestResponse response = client.Execute(request);
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    // A body that does not match NebimConnectionDTO throws here, which leads to
                    // the 500 result rather than null.
                    ret = JsonConvert.DeserializeObject<NebimConnectionDTO>(response.Content);
                }
                else
                {
                    ret = null;
                }
            }
            catch (Exception exp)
            {
                ret.StatusCode = 500;
                ret.Status = exp.Message;
            }
            return ret;
        }
        /// <summary>
        /// Calls the integrator's DisConnect endpoint with GET. It returns true only for HTTP 200.
        /// Every exception is swallowed and gives false, so the caller cannot tell a failed request
        /// from a non-OK reply.
        /// </summary>
        public static bool NebimDisconnect()
        {
            bool ret = false;
            try
            {
                string url = string.Format("{0}/IntegratorService/DisConnect", apiNebimEntegratorUrl);
                var client = new RestClient(url);
                var request = new RestRequest(Method.GET);
                request.AddHeader("content-type", "application/json");
                IRestResponse response = client.Execute(request);
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    ret = true;
                }
            }
            catch
            {
            }
            return ret;
        }
        #endregion
    }
}
