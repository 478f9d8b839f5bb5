/*
 * A name and value pair on a product, where productId is long while Image and StockItem use int.
 */
namespace service.nebim.britevan.api.item.dto
{
    public class ProductAttribute
    {
        public int id { get; set; }
        public long productId { get; set; }
        public string name { get; set; }
        public string value { get; set; }
    }
}
