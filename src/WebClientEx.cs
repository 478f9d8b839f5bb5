/*
 * A WebClient that copies its Timeout, in milliseconds and 100000 by default, onto every request
 * it creates, so a change applies from the next request.
 */
namespace service.nebim.britevan
{
    public class WebClientEx: System.Net.WebClient
    {
        public int Timeout { get; set; } = 100000;

        protected override System.Net.WebRequest GetWebRequest(System.Uri address)
        {
            var result = base.GetWebRequest(address);
            result.Timeout = Timeout;
            return result;
        }
    }
}
