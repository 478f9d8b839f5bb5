using System;

namespace service.nebim.britevan.api.order.dto
{
    /// <summary>
    /// Wraps a page of orders with result and pagingData alongside.
    /// </summary>
    public class OrderResult
    {
        public Result result { get; set; }
        public OrdersDTO[] orders { get; set; }
        public PagingData pagingData { get; set; }
    }

    /// <summary>
    /// One order with totals, payment details, creation date, platform and API ids, and arrays for
    /// billing, buyer, line items and shipping.
    /// </summary>
    public class OrdersDTO
    {
        public int id { get; set; }
        public Guid FirmaGuid { get; set; }
        public string citizenshipId { get; set; }
        public string orderNumber { get; set; }
        public int paymentType { get; set; }
        public int status { get; set; }
        public decimal totalAmount { get; set; }
        public decimal totalDiscountAmount { get; set; }
        public string paymentMethod { get; set; }
        /// <summary>
        /// createDate is not nullable, so an order without a date reads as DateTime.MinValue.
        /// </summary>
        public DateTime createDate { get; set; }
        /// <summary>
        /// orjOrderId is a string kept apart from the integer id.
        /// </summary>
        public string orjOrderId { get; set; }
        public int apiID { get; set; }
        public int platformID { get; set; }
        public BillingAddressDTO[] BillingAddress { get; set; }
        public BillingTemplateDTO[] BillingTemplate { get; set; }
        /// <summary>
        /// Buyer, like the address and template members, is an array even where one entry per order
        /// is expected, so callers must handle null or empty arrays.
        /// </summary>
        public BuyerDTO[] Buyer { get; set; }
        public ItemListDTO[] ItemList { get; set; }

        public ShippingAddressDTO[] ShippingAddress { get; set; }
        /// <summary>
        /// shipping_total is non-nullable, so when absent it reads as zero.
        /// </summary>
        public decimal shipping_total { get; set; }
    }
}
