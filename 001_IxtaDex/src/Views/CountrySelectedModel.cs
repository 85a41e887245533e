/*
 * Holds one country name with a flag for whether it is selected.
 */
namespace IxtaDex.Views
{
    public class CountrySelectedModel
    {
        public string CountryName { get; set; }
        public bool IsSelected { get; set; }
    }
}
