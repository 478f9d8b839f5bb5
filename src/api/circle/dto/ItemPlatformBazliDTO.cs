/*
 * Stores one item's settings for one platform and API pairing: prices, discounts, stock, publish
 * flags, listing options and per-marketplace identifier groups. The identifier fields are
 * nullable, so an item not listed on a given marketplace can leave its group empty. The booleans
 * are not nullable, so when a value is absent they read as false.
 */
using System;

namespace service.nebim.britevan.api.circle.dto
{
    public class ItemPlatformBazliDTO
    {
        public long PlatformBazliID { get; set; }
        /// <summary>
        /// itemGuid, platformID and apiID together tie this row to one item on one platform through
        /// one API, while PlatformBazliID identifies the row itself.
        /// </summary>
        public Guid itemGuid { get; set; }
        public int platformID { get; set; }
        public int apiID { get; set; }
        /// <summary>
        /// fiyat, gorunenFiyat, indirimTutar and the stock counts are nullable, so null means that
        /// no value was set, which differs from zero.
        /// </summary>
        public decimal? fiyat { get; set; }
        public decimal? gorunenFiyat { get; set; }
        public decimal? indirimTutar { get; set; }
        public int? indirimYuzde { get; set; }
        public int? stokMiktar { get; set; }
        public int? stokMiktarYuzde { get; set; }
        public bool yayinlanabilir { get; set; }
        public bool yayindan_kaldirildi { get; set; }
        public string format { get; set; }
        public int? listingDays { get; set; }
        public bool affiliateOption { get; set; }
        public bool boldOption { get; set; }
        public bool catalogOption { get; set; }
        public bool vitrineOption { get; set; }

        /// <summary>
        /// Cicle için n11 stok kodunda kullanılacak.
        /// </summary>
        public long? productID { get; set; }
        /// <summary>
        /// These sit with productID as one group, and the names match N11StokKodDTO, although
        /// productID and stockItemID are long? here and long there.
        /// </summary>
        public string productSellerCode { get; set; }
        public long? stockItemID { get; set; }
        public string sellerStockCode { get; set; }

        /// <summary>
        /// Cicle için Hepsiburada stok kodunda kullanılacak.
        /// </summary>
        public string UniqueIdentifier { get; set; }
        /// <summary>
        /// HepsiburadaSku and MerchantSku complete the group that starts at UniqueIdentifier, with
        /// the same names and string types as HepsiburadaStokKod.
        /// </summary>
        public string HepsiburadaSku { get; set; }
        public string MerchantSku { get; set; }

        /// <summary>
        /// These four names match OpencartStokKodDTO, but the ids here are int? where that class
        /// uses long, so values copied between them need an explicit cast.
        /// </summary>
        public int? product_option_value_id { get; set; }
        public string seller_stock_code { get; set; }
        public int? product_id { get; set; }
        public string model { get; set; }

        /// <summary>
        /// Each remaining group keeps a product id and sku, along with a variation id and sku for
        /// the woocommerce_ and im_ fields, or an id pair for gg_.
        /// </summary>
        public long? woocommerce_id { get; set; }
        public string woocommerce_sku { get; set; }
        public long? woocommerce_Variationid { get; set; }
        public string woocommerce_VariationSku { get; set; }

        public long? im_productID { get; set; }
        public string im_productSku { get; set; }
        public long? im_varyasyonID { get; set; }
        public string im_varyasyonSku { get; set; }

        public long? gg_productId { get; set; }
        public string gg_itemId { get; set; }
    }
}
