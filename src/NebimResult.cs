/*
 * Holds the outcome of one integrator call: a success flag, a description, a status code, and a
 * payload, which the shown callers set to a string.
 */
using System;

namespace service.nebim.britevan
{
    public class NebimResult
    {
        public Boolean State { get; set; }
        public String Description { get; set; }
        public StateCode Code { get; set; }
        public Object Data { get; set; }
    }
}
