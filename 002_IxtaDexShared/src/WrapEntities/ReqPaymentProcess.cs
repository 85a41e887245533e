using System.IO;
using System.Runtime.Serialization.Json;
using System.Text;
using IxtaDex.Shared.Models;

namespace IxtaDex.Shared.WrapEntities
{
    /// <summary>
    /// Wraps the payment token request so it travels as one named property.
    /// </summary>
    public class ReqPaymentProcess
    {
        public PaymentTokenRequest PaymentTokenRequest { get; set; }
        /// <summary>
        /// Payment of a policy asked by its identifier, with the result and message the app sends.
        /// </summary>
        public long polUid { get; set; }
        public string result { get; set; }
        public string message { get; set; }

        /// <summary>
        /// This request as JSON text.
        /// </summary>
        public string JsonSerialize()
        {
            using (var stream = new MemoryStream())
            {
                new DataContractJsonSerializer(typeof(ReqPaymentProcess)).WriteObject(stream, this);
                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }
    }
}
