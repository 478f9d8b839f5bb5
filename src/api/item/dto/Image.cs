/*
 * One image record linked to a product by productId, with a URL and an integer order.
 */
namespace service.nebim.britevan.api.item.dto
{
    public class Image
    {
        public int id { get; set; }
        public int productId { get; set; }
        public int order { get; set; }
        public string url { get; set; }
    }
}
