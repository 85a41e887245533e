/*
 * One price line, holding a code, a display name and its value as text.
 */
namespace IxtaDex.Shared.Entities
{
    public class Pricedetailsarray
    {
        public string priceCode { get; set; }
        public string priceName { get; set; }
        public string priceValue { get; set; }
    }
}
