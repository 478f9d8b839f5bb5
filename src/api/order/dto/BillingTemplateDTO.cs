namespace service.nebim.britevan.api.order.dto
{
    /// <summary>
    /// Billing totals for one order, linked through orderId, with the money amounts held as
    /// decimal.
    /// </summary>
    public class BillingTemplateDTO
    {
        public int id { get; set; }
        public int orderId { get; set; }
        public decimal dueAmount { get; set; }
        /// <summary>
        /// Held as a string, unlike the decimal amounts, so it must be parsed before any
        /// arithmetic.
        /// </summary>
        public string installmentChargeWithVat { get; set; }
        public decimal originalPrice { get; set; }
        public decimal sellerInvoiceAmount { get; set; }
        public decimal totalMallDiscountPrice { get; set; }
        public decimal totalSellerDiscount { get; set; }
        public decimal totalServiceItemOriginalPrice { get; set; }
    }
}
