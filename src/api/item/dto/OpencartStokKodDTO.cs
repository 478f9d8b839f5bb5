/*
 * Four identifiers nested in StockItem, where both ids are non-nullable long and so read as zero
 * when unset.
 */
namespace service.nebim.britevan.api.item.dto
{
    public class OpencartStokKodDTO
    {
        public long product_option_value_id { get; set; }
        public string seller_stock_code { get; set; }
        public long product_id { get; set; }
        public string model { get; set; }
    }
}
