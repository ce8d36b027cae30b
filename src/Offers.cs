/*
 * Plain data for a single offer. BuyDetailPage opens its Url, and FidelityPrice may be null.
 */
using System;

namespace Ralsarex.ZalviDex
{
    public class Offers
    {
        public string Retailer  { get; set; }
        public bool Available  { get; set; }
        public string Url  { get; set; }
        public DateTime MonitoringDate  { get; set; }
        public string RetailerLogo  { get; set; }
        public double Price  { get; set; }
        public double? FidelityPrice  { get; set; }
    }
}
