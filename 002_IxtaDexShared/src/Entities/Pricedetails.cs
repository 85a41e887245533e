/*
 * Wraps the price breakdown array, which stays null until assigned rather than empty.
 */
namespace IxtaDex.Shared.Entities
{
    public class Pricedetails
    {
        public Pricedetailsarray[] priceDetailsArray { get; set; }
    }
}
