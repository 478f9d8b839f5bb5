namespace service.nebim.britevan.api.item.dto
{
    /// <summary>
    /// A name and value pair belonging to a stock item through stockItemId.
    /// </summary>
    public class StockItemAttribute
    {
        public int id { get; set; }
        public int stockItemId { get; set; }
        public string name { get; set; }
        public string value { get; set; }
    }
}
