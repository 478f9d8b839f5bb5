namespace service.nebim.britevan.api.item.dto
{
    /// <summary>
    /// Category a product card is listed under.
    /// </summary>
    public class Category
    {
        public string name { get; set; }
        public string fullName { get; set; }
    }
}
