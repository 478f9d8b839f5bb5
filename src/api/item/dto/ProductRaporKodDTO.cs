using System;

namespace service.nebim.britevan.api.item.dto
{
    /// <summary>
    /// Links a company Guid to a report code and its description text.
    /// </summary>
    public class ProductRaporKodDTO
    {
        public Guid FirmaGuid { get; set; }
        public string RaporKodu { get; set; }
        public string RaporAciklama { get; set; }
    }
}
