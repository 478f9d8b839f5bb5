/*
 * Names a procedure and carries its parameters as name and value strings.
 */
namespace service.nebim.britevan.DTO
{
    public class RunProcDTO
    {
        public string ProcName { get; set; }
        public ParametersStruct[] Parameters { get; set; }

        /// <summary>
        /// Being a struct, an element changed through a copied local leaves the array untouched,
        /// while Parameters[i].Value assignments change it in place.
        /// </summary>
        public struct ParametersStruct
        {
            public string Name { get; set; }
            public string Value { get; set; }
        }
    }
}
