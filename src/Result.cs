/*
 * Declares a class with a single status string property, separate from NebimResult.
 */
namespace service.nebim.britevan
{
    public class Result
    {
        public string status { get; set; }
    }
}
