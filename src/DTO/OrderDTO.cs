/*
 * Plain property bags for one customer order as it is serialized for the integrator. OrderDTO
 * carries the header fields and three lists, each Line names one variant by ItemCode, ColorCode
 * and ItemDim1Code with its Qty1, LDisRate1 and PriceVI, and OrdersViaInternetInfo groups the
 * online-sale payment details. None of the types has logic, so the code that fills them decides
 * every value.
 */
using System;
using System.Collections.Generic;

namespace service.nebim.britevan.DTO
{
    /// <summary>
    /// Customer order saved through the integrator as ModelType 5; DocumentNumber identifies it.
    /// </summary>
    public class OrderDTO
    {
        public int ModelType { get; set; }
        public string CustomerCode { get; set; }
        public string OfficeCode { get; set; }
        public string WarehouseCode { get; set; }
        public int ShipmentMethodCode { get; set; }
        /// <summary>
        /// OrderDate is a plain string, so whoever fills it fixes its format, unlike the two
        /// DateTime fields of OrdersViaInternetInfo.
        /// </summary>
        public string OrderDate { get; set; }
        public bool IsCompleted { get; set; }
        public bool IsSalesViaInternet { get; set; }
        public string DocumentNumber { get; set; }
        public string Description { get; set; }
        public OrdersViaInternetInfo OrdersViaInternetInfo { get; set; }
        public string DeliveryCompanyCode { get; set; }
        public List<Discount> Discounts { get; set; }
        public List<Payment> Payments { get; set; }
        public List<Line> Lines { get; set; }
    }

    /// <summary>
    /// In the order tests, the GM3003 line reaches the integrator with no ItemDim1Code value, while
    /// the other lines carry one.
    /// </summary>
    public class Line
    {
        public string ItemCode { get; set; }
        public string ColorCode { get; set; }
        public string ItemDim1Code { get; set; }
        public int Qty1 { get; set; }
        public double LDisRate1 { get; set; }
        public double PriceVI { get; set; }
        public string LineDescription { get; set; }
    }

    public class OrdersViaInternetInfo
    {
        public string SalesURL { get; set; }
        public int PaymentTypeCode { get; set; }
        public string PaymentTypeDescription { get; set; }
        public string PaymentAgent { get; set; }
        public DateTime PaymentDate { get; set; }
        public DateTime SendDate { get; set; }
    }

    /// <summary>
    /// Order-level discount and payment entries; the service sends both lists empty.
    /// </summary>
    public class Discount
    {
    }

    public class Payment
    {
    }
}
