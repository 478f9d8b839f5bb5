/*
 * Three marketplace identifier strings, nested in StockItem as hepsiburadaStokKod and mirrored in
 * ItemPlatformBazliDTO.
 */
namespace service.nebim.britevan.api.item.dto
{
    public class HepsiburadaStokKod
    {
        public string UniqueIdentifier { get; set; }
        public string HepsiburadaSku { get; set; }
        public string MerchantSku { get; set; }
    }
}
