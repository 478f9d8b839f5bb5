/*
 * Declares no members, so an instance carries no data.
 */
namespace service.nebim.britevan.api.order.dto
{
    public class ShipmentInfoDTO
    {
    }
}
