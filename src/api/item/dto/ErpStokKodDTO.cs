/*
 * Wraps one ErpKod string so that it can nest in StockItem.erpStokKod.
 */
namespace service.nebim.britevan.api.item.dto
{
    public class ErpStokKodDTO
    {
        public string ErpKod { get; set; }
    }
}
