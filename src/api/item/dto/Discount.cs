namespace service.nebim.britevan.api.item.dto
{
    /// <summary>
    /// Discount kind of a product card.
    /// </summary>
    public class Discount
    {
        public int type { get; set; }
    }
}
