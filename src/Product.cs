/*
 * Holds a list of Offers, which stays null until it is set.
 */
using System.Collections.Generic;

namespace Ralsarex.ZalviDex
{
    public class Product 
    {
        public List<Offers> Offers { get; set; } 
    }
}
