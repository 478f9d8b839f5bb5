/*
 * Describes a product listing with prices, sale status, dates, a single discount, lists of
 * categories, images, stock items and attributes, and several free code fields. The lists are
 * reference types, so they read as null, not as empty, unless something assigns them.
 */
using System;
using System.Collections.Generic;

namespace service.nebim.britevan.api.item.dto
{
    public class ProductDTO
    {
        public int id { get; set; }
        /// <summary>
        /// FirmaGuid is a string here, while OrdersDTO and ProductRaporKodDTO hold Guid, so
        /// comparing them needs a parse or ToString.
        /// </summary>
        public string FirmaGuid { get; set; }
        public double? currencyAmount { get; set; }
        public int? currencyTypeId { get; set; }
        /// <summary>
        /// The prices here are double, while order amounts elsewhere are decimal, so moving a value
        /// between the two needs an explicit conversion.
        /// </summary>
        public double displayPrice { get; set; }
        public double price { get; set; }
        public string productSellerCode { get; set; }
        /// <summary>
        /// approvalStatusId is a string, while saleStatusId is an int.
        /// </summary>
        public string approvalStatusId { get; set; }
        public int saleStatusId { get; set; }
        public string subtitle { get; set; }
        public string title { get; set; }
        public string description { get; set; }
        public int preparingDay { get; set; }
        /// <summary>
        /// Only productConditionId and the two sale dates are nullable among these, so
        /// preparingDay, desi and the status values read as zero when missing.
        /// </summary>
        public int? productConditionId { get; set; }
        public DateTime? saleEndDate { get; set; }
        public DateTime? saleStartDate { get; set; }
        public Discount discount { get; set; }
        public IList<Category> category { get; set; }
        public IList<Image> image { get; set; }
        public IList<StockItem> stockItem { get; set; }
        public IList<ProductAttribute> productAttribute { get; set; }
        public int desi { get; set; }
        public bool Aktif { get; set; }
        public bool CircledaGorunsunmu { get; set; }
        public string ureticiKodu { get; set; }
        public string grupKodu { get; set; }
        public string kod1 { get; set; }
        public string kod2 { get; set; }
        public string kod3 { get; set; }
        public string kod4 { get; set; }
        public string kod5 { get; set; }
    }
}
