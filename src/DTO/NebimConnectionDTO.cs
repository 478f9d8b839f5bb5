namespace service.nebim.britevan.DTO
{
    /// <summary>
    /// Session opened by the integrator's Connect call; StatusCode and Status carry a failure.
    /// </summary>
    public class NebimConnectionDTO
    {
        public string SessionID { get; set; }
        public int StatusCode { get; set; }
        public string Status { get; set; }
    }
}
