/*
 * Builds the country list for a country picker. It first fetches countries from the external API
 * and gives each one a dial prefix, using libphonenumber's example number for its code, plus a
 * flag image URL. It then reads the embedded countries.json resource of "name;code;…" strings,
 * which enriches the API entries it matches and appends the ones it doesn't. In each record, field
 * 0 is the name, field 1 the code, and the text of field 2 before its first separator is passed to
 * GetExampleNumber as a region code. If anything throws, the error goes to App Center Crashes and
 * the list is rebuilt from the embedded resource alone.
 */
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace IxtaDex.ViewModels
{
    using IxtaDex.Models;
    using IxtaDex.Shared.Models;
    using System.Net.Http.Formatting;
    using System.Resources;
    using Xamarin.Forms;

    /// <summary>
    /// Holds no fields of its own, so every call to GetCountryList rebuilds the list from scratch.
    /// </summary>
    public class PopUpViewModel : BaseViewModel
    {
        #region Constructors

        public PopUpViewModel()
        {
        }

        /// <summary>
        /// A non-success status code does not throw: countries stays empty, and the resource loop
        /// then adds every usable entry as new. Only an exception switches to the catch path.
        /// </summary>
        internal async Task<List<CountryModel>> GetCountryList()
        {
            try
            {
                List<CountryModel> countries = new List<CountryModel>();

                // The path is relative and is resolved by ExternalApiService.
                HttpResponseMessage response = await ExternalApiService.GetRequest("Country/FindAllAsync");
                if (response.IsSuccessStatusCode)
                {
                    var result = await response.Content.ReadAsStringAsync();
                    countries = Newtonsoft.Json.JsonConvert.DeserializeObject<List<CountryModel>>(result);
                    foreach (var item in countries)
                    {
                        // Items with a null or empty Code are kept in the list but get no prefix
                        // and no flag URL.
                        if (!string.IsNullOrEmpty(item.Code))
                        {
                            var phoneNumberUtil = PhoneNumbers.PhoneNumberUtil.GetInstance();
                            // For a region libphonenumber doesn't know, GetExampleNumber returns
                            // null, so Phonecode keeps whatever the API sent. For code "IT" the
                            // example number has country code 39, which gives "+39".
                            var pn = phoneNumberUtil.GetExampleNumber(item.Code);
                            if (pn != null) item.Phonecode = string.Concat("+", pn.CountryCode);
                            // Codes are compared lowercased. "uk" is mapped to the "gb" image
                            // name, while "us" and "it" give the same URL the generic branch would
                            // build.
                            if (item.Code.ToLower() == "uk") { item.UrlSvgFlag = "https://flagpedia.net/data/flags/w580/gb.png"; }
                            else if (item.Code.ToLower() == "us") { item.UrlSvgFlag = "https://flagpedia.net/data/flags/w580/us.png"; }
                            else if (item.Code.ToLower() == "it") { item.UrlSvgFlag = "https://flagpedia.net/data/flags/w580/it.png"; }
                            else { item.UrlSvgFlag = "https://flagpedia.net/data/flags/w580/" + item.Code.ToLower() + ".png"; }
                        }
                    }
                }

                // The name must match the embedded file's manifest name. A null stream makes the
                // StreamReader constructor throw ArgumentNullException, which sends the call to
                // the catch path.
                using (var stream = GetType().GetTypeInfo().Assembly.GetManifestResourceStream("IxtaDex.countries.json"))
                using (var reader = new System.IO.StreamReader(stream))
                {
                    var json = reader.ReadToEnd();
                    // The resource is a JSON array of strings, one record per string. Empty
                    // strings are skipped below.
                    var result = JsonConvert.DeserializeObject<List<string>>(json);
                    var resultCountry = new List<CountryModel>();
                    foreach (var item in result)
                    {
                        if (!string.IsNullOrEmpty(item))
                        {
                            var list = item.Split(';');

                            // Matching is case-insensitive on the code. An API item with a null
                            // Code never matches.
                            var countryLocal = countries.FirstOrDefault(ddli => ddli.Code?.ToLower() == list[1].ToLower());
                            // Unmatched resource entries collect in resultCountry and are appended
                            // after the loop, so API countries come first in the result.
                            if (countryLocal == null)
                            {
                                if (list.Length > 1)
                                {
                                    CountryModel countryModel = new CountryModel();
                                    countryModel.Code = list[1];

                                    var phoneNumberUtil = PhoneNumbers.PhoneNumberUtil.GetInstance();
                                    var code = list[2].Split('.');
                                    // Field 2 is split on '.' and the part before the first dot is
                                    // used as the region code.
                                    var pn = phoneNumberUtil.GetExampleNumber(code[0]);

                                    // pn is not null-checked here. If the region is unknown, this
                                    // member access throws and the whole method falls through to
                                    // the resource-only fallback.
                                    countryModel.Phonecode = string.Concat("+", pn.CountryCode);
                                    if (countryModel.Code.ToLower() == "uk") { countryModel.UrlSvgFlag = "https://flagpedia.net/data/flags/w580/gb.png"; }
                                    else if (countryModel.Code.ToLower() == "us") { countryModel.UrlSvgFlag = "https://flagpedia.net/data/flags/w580/us.png"; }
                                    else if (countryModel.Code.ToLower() == "it") { countryModel.UrlSvgFlag = "https://flagpedia.net/data/flags/w580/it.png"; }
                                    else { countryModel.UrlSvgFlag = "https://flagpedia.net/data/flags/w580/" + countryModel.Code.ToLower() + ".png"; }

                                    countryModel.Name = list[0];
                                    resultCountry.Add(countryModel);
                                }
                            }
                            else
                            {
                                // A matched API entry gets its prefix and flag recomputed from the
                                // resource record. This overrides any values set in the first
                                // loop.
                                var code = list[2].Split('.');
                                var phoneNumberUtil = PhoneNumbers.PhoneNumberUtil.GetInstance();
                                var pn = phoneNumberUtil.GetExampleNumber(code[0]);
                                countryLocal.Phonecode = string.Concat("+", pn.CountryCode);
                                if (countryLocal.Code.ToLower() == "uk") { countryLocal.UrlSvgFlag = "https://flagpedia.net/data/flags/w580/gb.png"; }
                                else if (countryLocal.Code.ToLower() == "us") { countryLocal.UrlSvgFlag = "https://flagpedia.net/data/flags/w580/us.png"; }
                                else if (countryLocal.Code.ToLower() == "it") { countryLocal.UrlSvgFlag = "https://flagpedia.net/data/flags/w580/it.png"; }
                                else { countryLocal.UrlSvgFlag = "https://flagpedia.net/data/flags/w580/" + countryLocal.Code.ToLower() + ".png"; }
                            }
                        }
                    }
                    // Appending after the loop keeps the lookup against countries limited to API
                    // entries during matching.
                    countries.AddRange(resultCountry);
                }
                return countries;
            }
            catch (System.Exception ex)
            {
                // Fallback path: the error is reported, and then the list is built only from the
                // embedded resource.
                Crashes.TrackError(ex);
                var countries = new List<CountryModel>();
                using (var stream = GetType().GetTypeInfo().Assembly.GetManifestResourceStream("IxtaDex.countries.json"))
                using (var reader = new System.IO.StreamReader(stream))
                {
                    var phoneNumberUtil = PhoneNumbers.PhoneNumberUtil.GetInstance();
                    var json = reader.ReadToEnd();
                    var result = JsonConvert.DeserializeObject<List<string>>(json);
                    foreach (var item in result)
                    {
                        if (!string.IsNullOrEmpty(item))
                        {
                            var list = item.Split(';');
                            if (list.Length > 1)
                            {
                                CountryModel countryModel = new CountryModel();
                                // Codes are lowercased here. On the success path the resource code
                                // keeps its original case.
                                countryModel.Code = list[1].ToLower();
                                string[] code;

                                // Field 2 may use ',' or '.' as separator. "AB,CD" and "AB.CD"
                                // both yield "AB".
                                if (list[2].Contains(",")) { code = list[2].Split(','); }
                                else { code = list[2].Split('.'); }
                                var pn = phoneNumberUtil.GetExampleNumber(code[0]);
                                countryModel.Phonecode = string.Concat("+", pn.CountryCode);

                                if (countryModel.Code.ToLower() == "uk") { countryModel.UrlSvgFlag = "https://flagpedia.net/data/flags/w580/gb.png"; }
                                else if (countryModel.Code.ToLower() == "us") { countryModel.UrlSvgFlag = "https://flagpedia.net/data/flags/w580/us.png"; }
                                else if (countryModel.Code.ToLower() == "it") { countryModel.UrlSvgFlag = "https://flagpedia.net/data/flags/w580/it.png"; }
                                else { countryModel.UrlSvgFlag = "https://flagpedia.net/data/flags/w580/" + countryModel.Code.ToLower() + ".png"; }

                                countryModel.Name = list[0].ToString();
                                countries.Add(countryModel);
                            }
                        }
                    }
                }
                // An exception thrown inside this catch block, such as a missing resource,
                // propagates to the caller.
                return countries;
            }
        }

        #endregion


    }
}
