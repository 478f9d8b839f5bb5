using System;

namespace service.nebim.britevan.api.order.dto
{
    /// <summary>
    /// One order line, linked to its order and product by id, with commission, discounts, invoice
    /// amounts, status, shipping date and an ErpKod.
    /// </summary>
    public class ItemListDTO
    {
        public int id { get; set; }
        public int orderId { get; set; }
        public int productId { get; set; }
        /// <summary>
        /// approvedDate and shippingDate are nullable, so null marks an event that has not been
        /// recorded.
        /// </summary>
        public DateTime? approvedDate { get; set; }
        public decimal commission { get; set; }
        public int deliveryFeeType { get; set; }
        public decimal dueAmount { get; set; }
        public string installmentChargeWithVAT { get; set; }
        public decimal mallDiscount { get; set; }
        public decimal price { get; set; }
        public string productName { get; set; }
        public string productSellerCode { get; set; }
        /// <summary>
        /// quantity is decimal here, while StockItem.quantity is int, so a conversion is needed
        /// between them.
        /// </summary>
        public decimal quantity { get; set; }
        /// <summary>
        /// Typed object, so its runtime shape must be checked before use.
        /// </summary>
        public object rejectReason { get; set; }
        public decimal sellerCouponDiscount { get; set; }
        public decimal sellerDiscount { get; set; }
        public decimal sellerInvoiceAmount { get; set; }
        public string sellerStockCode { get; set; }
        public string shipmenCompanyCampaignNumber { get; set; }
        public DateTime? shippingDate { get; set; }
        public int status { get; set; }
        public decimal totalMallDiscountPrice { get; set; }
        public int version { get; set; }
        /// <summary>
        /// ShipmentInfoDTO declares no members, so each element of this array holds no data.
        /// </summary>
        public ShipmentInfoDTO[] ShipmentInfo { get; set; }
        /// <summary>
        /// ErpKod uses the same key name as ErpStokKodDTO and QuantityUpdate.
        /// </summary>
        public string ErpKod { get; set; }
    }
}
