/*
 * Response envelope holding a Product in Data and an int Status.
 */
namespace Ralsarex.ZalviDex
{
    public class ProductResponse
    {
        public Product Data { get; set; }
        public int Status { get; set; }
    }
}
