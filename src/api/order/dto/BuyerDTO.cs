namespace service.nebim.britevan.api.order.dto
{
    /// <summary>
    /// Buyer identity and tax details for one order, linked through orderId.
    /// </summary>
    public class BuyerDTO
    {
        public int id { get; set; }
        public int orderId { get; set; }
        public string email { get; set; }
        public string fullName { get; set; }
        /// <summary>
        /// The tax and identity numbers are strings, so any leading zeros are kept.
        /// </summary>
        public string taxId { get; set; }
        public string taxOffice { get; set; }
        public string tcId { get; set; }
    }
}
