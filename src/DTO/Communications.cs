/*
 * Pairs a communication type code with its address, both held as plain text.
 */
namespace service.nebim.britevan.DTO
{
    public class Communications
    {
        public string CommunicationTypeCode { get; set; }
        public string CommAddress { get; set; }
    }
}
