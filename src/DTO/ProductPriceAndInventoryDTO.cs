/*
 * Holds one flat row of item data with no behaviour: identity and description, eleven attribute
 * code and description pairs, colour, three dimension codes, VAT, inventory, hierarchy ids,
 * barcode, two prices, flags, timestamps, photo fields and twenty attribute types. Every
 * value-type property is nullable, so a source that leaves a number, date or flag empty gives null
 * rather than zero, false or a default date. Newtonsoft.Json is imported only for the attribute on
 * Envanter, and System for DateTime.
 */
using Newtonsoft.Json;
using System;

namespace service.nebim.britevan.DTO
{
    public class ProductPriceAndInventoryDTO
    {
        public string ItemCode { get; set; }
        public string ProductDescription { get; set; }
        public int? UnitConvertRate { get; set; }
        /// <summary>
        /// Each ProductAttNN code is paired with the ProductAttNNDesc after it, for NN from 01 to
        /// 11; the two halves are independent strings, so nothing keeps a code and its description
        /// in step.
        /// </summary>
        public string ProductAtt01 { get; set; }
        public string ProductAtt01Desc { get; set; }
        public string ProductAtt02 { get; set; }
        public string ProductAtt02Desc { get; set; }
        public string ProductAtt03 { get; set; }
        public string ProductAtt03Desc { get; set; }
        public string ProductAtt04 { get; set; }
        public string ProductAtt04Desc { get; set; }
        public string ProductAtt05 { get; set; }
        public string ProductAtt05Desc { get; set; }
        public string ProductAtt06 { get; set; }
        public string ProductAtt06Desc { get; set; }
        public string ProductAtt07 { get; set; }
        public string ProductAtt07Desc { get; set; }
        public string ProductAtt08 { get; set; }
        public string ProductAtt08Desc { get; set; }
        public string ProductAtt09 { get; set; }
        public string ProductAtt09Desc { get; set; }
        public string ProductAtt10 { get; set; }
        public string ProductAtt10Desc { get; set; }
        public string ProductAtt11 { get; set; }
        public string ProductAtt11Desc { get; set; }
        public string ColorCode { get; set; }
        public string ColorDescription { get; set; }
        /// <summary>
        /// Three dimension codes sit beside ColorCode, and a variant is told apart only by these
        /// strings together with ItemCode.
        /// </summary>
        public string ItemDim1Code { get; set; }
        public string ItemDim2Code { get; set; }
        public string ItemDim3Code { get; set; }
        /// <summary>
        /// VatRate is a string while the prices are decimal, so any arithmetic with it needs an
        /// explicit parse first.
        /// </summary>
        public string VatRate { get; set; }
        /// <summary>
        /// The attribute pins the JSON key to the literal Envanter, so renaming this property in C#
        /// leaves the serialized name unchanged.
        /// </summary>
        [JsonProperty(PropertyName = "Envanter")]
        public int? Envanter { get; set; }
        public int? ProductHierarchyID { get; set; }
        public int? ProductHierarchyLevel01 { get; set; }
        public int? ProductHierarchyLevel02 { get; set; }
        public string Barcode { get; set; }
        public decimal? PSF_Fiyat { get; set; }
        public decimal? TFS_Fiyat { get; set; }
        /// <summary>
        /// The three LastUpdatedDate values and SonFaturaTarihi are separate nullable stamps, and
        /// null means the source supplied no date.
        /// </summary>
        public DateTime? SonFaturaTarihi { get; set; }
        public bool? UseInternet { get; set; }
        public DateTime? VariantLastUpdatedDate { get; set; }
        public DateTime? ItemLastUpdatedDate { get; set; }
        public DateTime? BasePriceLastUpdatedDate { get; set; }
        public string ItemTypeCode { get; set; }
        public string ProductPhotoPath { get; set; }
        public string Photo { get; set; }
        /// <summary>
        /// Twenty AttributeType slots, numbered 01 to 20, are kept apart from the eleven ProductAtt
        /// pairs above.
        /// </summary>
        public string AttributeType01 { get; set; }
        public string AttributeType02 { get; set; }
        public string AttributeType03 { get; set; }
        public string AttributeType04 { get; set; }
        public string AttributeType05 { get; set; }
        public string AttributeType06 { get; set; }
        public string AttributeType07 { get; set; }
        public string AttributeType08 { get; set; }
        public string AttributeType09 { get; set; }
        public string AttributeType10 { get; set; }
        public string AttributeType11 { get; set; }
        public string AttributeType12 { get; set; }
        public string AttributeType13 { get; set; }
        public string AttributeType14 { get; set; }
        public string AttributeType15 { get; set; }
        public string AttributeType16 { get; set; }
        public string AttributeType17 { get; set; }
        public string AttributeType18 { get; set; }
        public string AttributeType19 { get; set; }
        public string AttributeType20 { get; set; }
    }
}
