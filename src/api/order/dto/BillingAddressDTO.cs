namespace service.nebim.britevan.api.order.dto
{
    /// <summary>
    /// Billing address of an order; gsm doubles as the customer code.
    /// </summary>
    public class BillingAddressDTO
    {
        public string address { get; set; }
        public string city { get; set; }
        public string district { get; set; }
        public string fullName { get; set; }
        public string gsm { get; set; }
    }
}
