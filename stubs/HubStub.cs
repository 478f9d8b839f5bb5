// Stand-in for the marketplace hub server (apiOrderUrl, apiItemUrl, apiCircleUrl): orders seeded
// from data/hub.json with their statuses, product cards, photos, stock quantities and platform
// prices, all under the firm key of the seed.
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text.RegularExpressions;

namespace stubs
{
    public class HubStub : StubServer
    {
        public readonly string FirmaKey;
        public readonly List<JObject> Orders;
        public readonly Dictionary<string, JObject> Products = new Dictionary<string, JObject>();
        public readonly List<JObject> Photos = new List<JObject>();
        public readonly Dictionary<string, int> Quantities = new Dictionary<string, int>();
        public readonly Dictionary<string, JObject> PlatformPrices = new Dictionary<string, JObject>();
        int lastProductId;

        public HubStub(string prefix, string dataDir, string stateDir) : base(prefix, stateDir)
        {
            JObject seed = JObject.Parse(File.ReadAllText(Path.Combine(dataDir, "hub.json")));
            FirmaKey = (string)seed["firmaKey"];
            Orders = seed["orders"].Cast<JObject>().ToList();
        }

        static string Result(string status)
        {
            return new JObject { ["result"] = new JObject { ["status"] = status } }.ToString();
        }

        protected override (int, string) Handle(HttpListenerRequest request)
        {
            string[] parts = Regex.Replace(request.Url.AbsolutePath, "/+", "/").Trim('/').Split('/');
            if (parts.Length < 4 || parts[0] != "api" || parts[1] != "firma") return (404, Result("not found"));
            bool get = request.HttpMethod == "GET";
            if (parts[2] != FirmaKey) return (get ? 200 : 403, Result("unauthorized"));
            string route = string.Join("/", parts.Skip(3));
            Match match;
            if (get && (match = Regex.Match(route, @"^orders/(\d+)/(\d+)/(\d+)$")).Success)
                return GetOrders(int.Parse(match.Groups[1].Value), int.Parse(match.Groups[2].Value), int.Parse(match.Groups[3].Value));
            if (get) return (404, Result("not found"));
            if (route == "product/image/upload") return UploadPhoto(request);
            JToken body = JToken.Parse(ReadBody(request));
            if ((match = Regex.Match(route, @"^platform-id/(\d+)/api-id/(\d+)/order/status/update$")).Success)
                return UpdateStatuses(int.Parse(match.Groups[1].Value), int.Parse(match.Groups[2].Value), body);
            if (Regex.IsMatch(route, @"^platform-id/\d+/api-id/\d+/product$")) return SaveProduct((JObject)body);
            if (route == "product/erp/quantity/update")
            {
                foreach (JToken update in body) Quantities[(string)update["ErpKod"]] = (int)update["quantity"];
                SaveTable("hub-quantities", Quantities);
                return (200, Result("success"));
            }
            if (route == "platform-bazli-bilgi/guncelle")
            {
                PlatformPrices[body["itemGuid"] + "/" + body["platformID"] + "/" + body["apiID"]] = (JObject)body;
                SaveTable("hub-platform-prices", PlatformPrices.Values);
                return (200, Result("success"));
            }
            return (404, Result("not found"));
        }

        (int, string) GetOrders(int page, int size, int status)
        {
            var matching = Orders.Where(o => (int)o["status"] == status).ToList();
            return (200, new JObject
            {
                ["result"] = new JObject { ["status"] = "success" },
                ["orders"] = new JArray(matching.Skip(page * size).Take(size)),
                ["pagingData"] = new JObject { ["currentPage"] = page, ["pageSize"] = size, ["totalCount"] = matching.Count }
            }.ToString());
        }

        (int, string) UpdateStatuses(int platformId, int apiId, JToken updates)
        {
            foreach (JToken update in updates)
                foreach (JObject order in Orders.Where(o => (int)o["id"] == (int)update["siparisId"] && (int)o["platformID"] == platformId && (int)o["apiID"] == apiId))
                    order["status"] = update["siparisDurumu"];
            SaveTable("hub-orders", Orders);
            return (200, Result("success"));
        }

        (int, string) SaveProduct(JObject card)
        {
            string code = (string)card["productSellerCode"];
            Products.TryGetValue(code, out JObject saved);
            card["id"] = saved != null ? (int)saved["id"] : ++lastProductId;
            foreach (JToken item in card["stockItem"] ?? new JArray())
            {
                JToken before = saved?["stockItem"]?.FirstOrDefault(s => (string)s["sellerStockCode"] == (string)item["sellerStockCode"]);
                if (before != null) item["ItemGuid"] = before["ItemGuid"];
                item["productId"] = card["id"];
            }
            Products[code] = card;
            SaveTable("hub-products", Products.Values);
            return (200, card.ToString());
        }

        (int, string) UploadPhoto(HttpListenerRequest request)
        {
            var content = new StreamContent(request.InputStream);
            content.Headers.ContentType = MediaTypeHeaderValue.Parse(Regex.Replace(request.ContentType, @";\s*;", ";"));
            var parts = content.ReadAsMultipartAsync().Result.Contents;
            HttpContent Part(string name) => parts.First(p => p.Headers.ContentDisposition.Name.Trim('"') == name);
            int productId = int.Parse(Part("productId").ReadAsStringAsync().Result);
            if (!Products.Values.Any(p => (int)p["id"] == productId)) return (404, "Ürün bulunamadı: " + productId);
            HttpContent photo = Part("photo");
            string folder = Path.Combine(stateDir, "photos", productId.ToString());
            string file = Path.Combine(folder, Path.GetFileName(photo.Headers.ContentDisposition.FileName.Trim('"')));
            Directory.CreateDirectory(folder);
            File.WriteAllBytes(file, photo.ReadAsByteArrayAsync().Result);
            Photos.Add(new JObject
            {
                ["productId"] = productId,
                ["guid"] = Part("guid").ReadAsStringAsync().Result,
                ["order"] = Part("order").ReadAsStringAsync().Result,
                ["file"] = file,
                ["authorization"] = request.Headers["Authorization"]
            });
            SaveTable("hub-photos", Photos);
            return (200, Result("success"));
        }
    }
}
