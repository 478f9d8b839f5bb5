// Stand-in for the ERP integrator server (Service1.apiNebimEntegratorUrl): sessions, retail
// customers (ModelType 2), customer orders (ModelType 5) and the sp_ProductPriceAndInventory
// procedure over the product table seeded from data/erp-products.json.
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;

namespace stubs
{
    public class ErpIntegratorStub : StubServer
    {
        static readonly Regex sessionPath = new Regex(@"^/\(S\(([^)]*)\)\)/IntegratorService/(POST|RunProc)$");
        static readonly string[] dateColumns = { "VariantLastUpdatedDate", "ItemLastUpdatedDate", "BasePriceLastUpdatedDate" };

        public readonly List<JObject> Products;
        public readonly Dictionary<string, JObject> Customers = new Dictionary<string, JObject>();
        public readonly Dictionary<string, JObject> Orders = new Dictionary<string, JObject>();
        readonly HashSet<string> sessions = new HashSet<string>();
        int lastCustomerNo;

        public ErpIntegratorStub(string prefix, string dataDir, string stateDir) : base(prefix, stateDir)
        {
            Products = JArray.Parse(File.ReadAllText(Path.Combine(dataDir, "erp-products.json"))).Cast<JObject>().ToList();
            foreach (var row in Products)
                row["ProductPhotoPath"] = Path.Combine(dataDir, (string)row["ProductPhotoPath"]) + Path.DirectorySeparatorChar;
        }

        protected override (int, string) Handle(HttpListenerRequest request)
        {
            string path = request.Url.AbsolutePath;
            if (path == "/IntegratorService/Connect")
            {
                string id = Guid.NewGuid().ToString("N");
                sessions.Add(id);
                return (200, new JObject { ["SessionID"] = id }.ToString());
            }
            if (path == "/IntegratorService/DisConnect") return (200, "");
            Match match = sessionPath.Match(path);
            if (!match.Success || request.HttpMethod != "POST") return (404, "Bulunamadı: " + path);
            if (!sessions.Contains(match.Groups[1].Value)) return (401, "Oturum bulunamadı");
            JObject body = JObject.Parse(ReadBody(request));
            if (match.Groups[2].Value == "RunProc") return RunProc(body);
            switch ((int?)body["ModelType"])
            {
                case 2: return SaveCustomer(body);
                case 5: return SaveOrder(body);
                default: return (400, "Model tipi desteklenmiyor: " + body["ModelType"]);
            }
        }

        (int, string) SaveCustomer(JObject customer)
        {
            if (string.IsNullOrEmpty((string)customer["CurrAccCode"]))
                customer["CurrAccCode"] = "ERP" + (++lastCustomerNo).ToString("D6");
            Customers[(string)customer["CurrAccCode"]] = customer;
            SaveTable("erp-customers", Customers.Values);
            return (200, customer.ToString());
        }

        (int, string) SaveOrder(JObject order)
        {
            if (!Customers.ContainsKey((string)order["CustomerCode"] ?? ""))
                return (400, "Cari bulunamadı: " + order["CustomerCode"]);
            foreach (JToken line in order["Lines"] ?? new JArray())
                if (!Products.Any(p => (string)p["ItemCode"] == (string)line["ItemCode"] && (string)p["ColorCode"] == (string)line["ColorCode"]
                        && (string)p["ItemDim1Code"] == ((string)line["ItemDim1Code"] ?? "")))
                    return (400, "Ürün bulunamadı: " + line["ItemCode"] + "-" + line["ColorCode"] + "-" + line["ItemDim1Code"]);
            string number = (string)order["DocumentNumber"] ?? "";
            if (Orders.ContainsKey(number)) return (400, "Belge zaten var");
            Orders[number] = order;
            SaveTable("erp-orders", Orders.Values);
            return (200, order.ToString());
        }

        (int, string) RunProc(JObject proc)
        {
            if ((string)proc["ProcName"] != "sp_ProductPriceAndInventory") return (400, "Prosedür bulunamadı: " + proc["ProcName"]);
            string date = (string)proc["Parameters"]?.FirstOrDefault(p => (string)p["Name"] == "date")?["Value"];
            DateTime since = DateTime.ParseExact(date, new[] { "yyyyMMdd", "yyyyMMdd HH:mm:ss" }, CultureInfo.InvariantCulture, DateTimeStyles.None);
            var rows = Products.Where(p => dateColumns.Any(c => p[c] != null && p[c].Type != JTokenType.Null && (DateTime)p[c] >= since));
            return (200, new JArray(rows).ToString());
        }
    }
}
