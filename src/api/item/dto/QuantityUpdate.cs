/*
 * An ErpKod with a whole-number quantity, keyed in the same way as ErpStokKodDTO.
 */
namespace service.nebim.britevan.api.item.dto
{
    public class QuantityUpdate
    {
        public string ErpKod { get; set; }
        public int quantity { get; set; }
    }
}
