/*
 * A named parameter and its value, passed as a pair.
 */
namespace IxtaDex.Shared.Models
{
    public class LovParameterItem
    {
        public string ParameterName { get; set; }
        public string ParameterValue { get; set; }
    }
}
