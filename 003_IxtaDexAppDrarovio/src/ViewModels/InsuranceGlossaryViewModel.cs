/*
 * Loads the insurance glossary in the session's language. The constructor starts
 * FetchGlossaryDetails on a background task without waiting for it, so LstGlossary stays null
 * until the GET succeeds and a change notification is raised for it. A failed status or an
 * exception leaves the list as it was.
 */
using IxtaDex.Helpers;
using IxtaDex.Shared.AppEntities;
using IxtaDex.Shared.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace IxtaDex.App.Drarovio.ViewModels
{
    public class InsuranceGlossaryViewModel : BaseViewModel
    {
        public List<MobmInsuranceGlossary> LstGlossary { get; set; }
        public InsuranceGlossaryViewModel()
        {
            Task.Run(async () => { await FetchGlossaryDetails();
            });
        }

        /// <summary>
        /// The language is appended to the request path. Results go to LstGlossary, and the
        /// returned value is null on every path.
        /// </summary>
        public async Task<List<MobmInsuranceGlossary>> FetchGlossaryDetails()
        {

            try
            {
                var lang = Session.Language;
                using (var response = await _httpClient.GetAsync("/Api/General/GetGlossaryDetails/" + lang))
                {
                    if (response.IsSuccessStatusCode)
                    {
                        LstGlossary = await response.Content.ReadAsAsync<List<MobmInsuranceGlossary>>();
                        OnPropertyChanged(nameof(LstGlossary));
                    }
                    else
                    {
                        var statusCode = response.StatusCode;
                    }
                }

            }
            catch (Exception e)
            {

            }

            return null;
        }
    }
}
