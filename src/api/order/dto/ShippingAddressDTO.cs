namespace service.nebim.britevan.api.order.dto
{
    /// <summary>
    /// No members, so the shipping address in the payload is dropped on deserialization.
    /// </summary>
    public class ShippingAddressDTO
    {
    }
}
