namespace service.nebim.britevan.api.order.dto
{
    /// <summary>
    /// No members, so the paging details of an order page are dropped on deserialization.
    /// </summary>
    public class PagingData
    {
    }
}
