/*
 * Property bag for one retail customer card, with lists of postal addresses and Communications
 * entries and no logic of its own, so the code that fills it decides every value.
 */
using System.Collections.Generic;

namespace service.nebim.britevan.DTO
{
    /// <summary>
    /// Retail customer card saved through the integrator as ModelType 2.
    /// </summary>
    public class RetailCustomerDTO
    {
        public int ModelType { get; set; }
        /// <summary>
        /// In the order tests this is the buyer's phone number, which is also the first
        /// CommAddress; with Service1.nebimCariKodu set, the tests expect a code starting with ERP
        /// instead.
        /// </summary>
        public string CurrAccCode { get; set; }
        public string CurrAccDescription { get; set; }
        public string IdentityNum { get; set; }
        public string OfficeCode { get; set; }
        public string WholeSalePriceGroupCode { get; set; }
        public decimal CreditLimit { get; set; }
        public string CurrencyCode { get; set; }
        public int CustomerTypeCode { get; set; }
        public string TaxNumber { get; set; }
        public string TaxOfficeCode { get; set; }
        public string MersisNum { get; set; }
        public List<PostalAddress> PostalAddresses { get; set; }
        public List<Communications> Communications { get; set; }
    }

    public class PostalAddress
    {
        public string AddressTypeCode { get; set; }
        public string Address { get; set; }
        public string CountryCode { get; set; }
    }
}
