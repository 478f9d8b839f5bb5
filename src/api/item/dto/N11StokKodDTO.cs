/*
 * Four identifiers nested in StockItem, where productID and stockItemID are non-nullable and so
 * read as zero when unset.
 */
namespace service.nebim.britevan.api.item.dto
{
    public class N11StokKodDTO
    {
        public long productID { get; set; }
        public string productSellerCode { get; set; }
        public long stockItemID { get; set; }
        public string sellerStockCode { get; set; }
    }
}
