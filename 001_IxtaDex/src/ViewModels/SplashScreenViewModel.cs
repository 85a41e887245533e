/*
 * Builds requests from the current device's details in DeviceHelperService.DeviceInfo and posts
 * them as JSON to endpoints under Settings.UrlApi. The methods share no fields and run
 * independently: one returns the raw reply text from /Account, one reads an integer from
 * /response, and one sends a code through ApiHelperService and turns the outcome into an integer.
 * Each catches every exception, logs it through Error.LogError and returns a sentinel ("", -99 or
 * -2) instead of throwing, so callers must check for those values.
 */
using IxtaDex.Helpers;
using IxtaDex.Models;
using IxtaDex.Shared.Enums;
using IxtaDex.Shared.Helpers;
using IxtaDex.Shared.Models;
using IxtaDex.Shared.ModelsView;
using IxtaDex.Shared.WrapEntities;
using IxtaDex.Views;
using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace IxtaDex.ViewModels
{
    public class SplashScreenViewModel : BaseViewModel
    {
        public SplashScreenViewModel()
        {
        }

        /// <summary>
        /// Sends the device identity fields to /Account and returns the reply body as text without
        /// checking the HTTP status, so an error page also comes back as a string; only an
        /// exception gives "".
        /// </summary>
        async Task<string> TryTokenValidation()
        {
            try
            {
                var request = new EstucturaReqCuenta()
                {
                    Id = DeviceHelperService.DeviceInfo.Id,
                    MarcaModelo = DeviceHelperService.DeviceInfo.MarcaModelo,
                    Sistema = DeviceHelperService.DeviceInfo.Sistema,                    
                    Telefono = DeviceHelperService.DeviceInfo.PhoneNumber
                };

                var myContent = JsonConvert.SerializeObject(request);
                var buffer = System.Text.Encoding.UTF8.GetBytes(myContent);
                var byteContent = new ByteArrayContent(buffer);
                // ByteArrayContent carries no content type of its own, so the JSON media type is
                // set here.
                byteContent.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/json");

                using (HttpClient client = new HttpClient())
                {
                    // A server slower than 15 seconds makes PostAsync throw, which the catch below
                    // turns into "".
                    client.Timeout = TimeSpan.FromSeconds(15);

                    var response = await client.PostAsync(Settings.UrlApi + "/Account", byteContent);
                    return await response.Content.ReadAsStringAsync();
                }


            }
            catch (Exception ex)
            {
                Error.LogError(ex);
                return "";
            }
        }

        /// <summary>
        /// Sends only the phone number, and the reply body must parse as an integer; if it doesn't,
        /// the read throws and the method returns -99.
        /// </summary>
        async Task<int> InternetTest()
        {
            try
            {
                var request = new EstucturaReqCuenta()
                {
                    Telefono = DeviceHelperService.DeviceInfo.PhoneNumber
                };

                var myContent = JsonConvert.SerializeObject(request);
                var buffer = System.Text.Encoding.UTF8.GetBytes(myContent);
                var byteContent = new ByteArrayContent(buffer);
                byteContent.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/json");

                using (HttpClient client = new HttpClient())
                {
                    client.Timeout = TimeSpan.FromSeconds(15);
                    var response = await client.PostAsync(Settings.UrlApi + "/response", byteContent);
                    return await response.Content.ReadAsAsync<int>();
                }
            }
            catch (Exception ex)
            {              
                Error.LogError(ex);
                return -99;
            }
        }

        async Task<int> ValidateOrRegisterCodeAsync(string strCode)
        {
            try
            {
                // Sends the code with the full device record and TipoRol.RolApp as an integer;
                // softphone and SipUseragent both reuse the device Id.
                var result = await ApiHelperService.PostEntityAsync<ApiResponse<RespValidateLogin>, EstucturaReqCuenta>(Settings.UrlApi + "/Account", new EstucturaReqCuenta()
                {
                    UrlCodigoCorto = strCode,
                    Telefono = DeviceHelperService.DeviceInfo.PhoneNumber,
                    Id = DeviceHelperService.DeviceInfo.Id,
                    MarcaModelo = DeviceHelperService.DeviceInfo.MarcaModelo,
                    Sistema = DeviceHelperService.DeviceInfo.Sistema,
                    TipoRol = Convert.ToInt32(TipoRol.RolApp),
                    softphone= DeviceHelperService.DeviceInfo.Id,
                    SipUseragent = DeviceHelperService.DeviceInfo.Id
                });

                // A caller gets the server's Result as an int only on HTTP 200. Any other status
                // gives -3, and a local exception gives -2.
                if (result.Code == System.Net.HttpStatusCode.OK)
                    return (int)result.Result;
                else
                    return -3; //Error Servicio
            }
            catch (Exception e)
            {
                Error.LogError(e);
                return -2; //Error desconocido
            }
        }
    }
}
