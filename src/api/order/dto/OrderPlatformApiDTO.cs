using System.Collections.Generic;

namespace service.nebim.britevan.api.order.dto
{
    /// <summary>
    /// Groups order status changes by a platformId and apiId pair, where each change pairs an order
    /// id with an integer status.
    /// </summary>
    public class OrderPlatformApiDTO
    {
        public int platformId { get; set; }
        public int apiId { get; set; }
        public List<OrderStatusUpdateDTO> OrderStatusUpdates { get; set; }
    }

    public class OrderStatusUpdateDTO
    {
        public int siparisId { get; set; }
        /// <summary>
        /// This is an int, as OrdersDTO.status is.
        /// </summary>
        public int siparisDurumu { get; set; }
    }
}
