using System.Collections.Generic;

namespace service.nebim.britevan.api.item.dto
{
    /// <summary>
    /// One stock variant of a product, carrying prices, quantity, version, attributes and four
    /// nested code objects, any of which may be null.
    /// </summary>
    public class StockItem
    {
        public int id { get; set; }
        public int productId { get; set; }
        public string ItemGuid { get; set; }
        /// <summary>
        /// Typed object, so it can hold a string, a number or null, and callers must check its
        /// runtime type before using it.
        /// </summary>
        public object sellerStockCode { get; set; }
        public string barcode { get; set; }
        public double? currencyAmount { get; set; }
        public double displayPrice { get; set; }
        /// <summary>
        /// oldOptionPrice is text, while optionPrice and displayPrice are double.
        /// </summary>
        public string oldOptionPrice { get; set; }
        public double optionPrice { get; set; }
        public int quantity { get; set; }
        public int version { get; set; }
        public IList<StockItemAttribute> stockItemAttribute { get; set; }

        /// <summary>
        /// These four objects each carry a different key set, and an absent one stays null.
        /// </summary>
        public ErpStokKodDTO erpStokKod { get; set; }
        public HepsiburadaStokKod hepsiburadaStokKod { get; set; }
        public N11StokKodDTO n11StokKod { get; set; }
        public OpencartStokKodDTO opencartStokKod { get; set; }
    }
}
