/*
 * Fetches map locations by type from the general locations endpoint and turns a call on a location
 * code into a map page. FetchLocations returns the list without storing it, so the caller has to
 * assign Locations before CmdCall can find anything. CmdCall looks the code up among NW_GARAGE
 * entries, pins every NW_GARAGE location, and centres the map on the match.
 */
using IxtaDex.App.Drarovio.CustomClasses;
using IxtaDex.Helpers;
using IxtaDex.Shared.AppEntities;
using IxtaDex.Shared.Entities;
using IxtaDex.Shared.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Maps;

namespace IxtaDex.App.Drarovio.ViewModels
{
    public class OfficeBranchViewModel : BaseViewModel
    {
        public ICommand CmdCall { get; protected set; }
        public string LocationType { get; set; }
        
        public ICommand LocateInMap { protected get; set; }
        public List<MobmLocation> Locations { get; set; }

        public OfficeBranchViewModel() : base()
        {
            // The parameter goes through Convert.ToString, so null becomes an empty string and the
            // command does nothing. A code with no NW_GARAGE match also does nothing.
            CmdCall = new Command(async pLocCode =>
            {

                var varLocCode = Convert.ToString(pLocCode);
                if (!string.IsNullOrEmpty(varLocCode))
                {
                    var ret = Locations.Where(x => x.LocCode == varLocCode && x.LocType == "NW_GARAGE").FirstOrDefault();
                    if (ret != null)
                    {
                        // Every garage gets a pin, not only the tapped one. Each untitled garage
                        // is labelled "BRANCH" plus the tapped code, e.g. code 7 labels every
                        // untitled pin "BRANCH7".
                        var lstPin = Locations.Where(x => x.LocType == "NW_GARAGE").Select(y => new Pin() { Type = PinType.Place, Label = (string.IsNullOrEmpty(y.LocTitle) ? "BRANCH" + pLocCode : y.LocTitle), Position = new Position(Convert.ToDouble(y.LocLatitude), Convert.ToDouble(y.LocLongitude)) }).ToList();

                        // Centres on the matched garage with a span of 0.01 degrees of latitude
                        // and longitude.
                        MapSpan minSpan = new MapSpan(new Position(Convert.ToDouble(ret.LocLatitude), Convert.ToDouble(ret.LocLongitude)), 0.01, 0.01);
                        await App.Current.MainPage.Navigation.PushAsync(new Views.General.LocateInMapsPage(lstPin, minSpan));
                    }
                }

            });

            // Starts empty, so CmdCall finds no match until a fetched list is assigned.
            Locations = new List<MobmLocation>();
            
            LocateInMap = new Command(async parameter =>
            {
                Pin pin = new Pin
                {
                    Type = PinType.Place,
                    Label = "india google",
                    Position = new Position(8.557955000000007, 222.88334999999998)// sample coordinates
                };

                await App.Current.MainPage.Navigation.PushAsync(new Views.General.LocateInMapsPage(pin));
            });
        }

        /// <summary>
        /// Stores locationType in LocationType before the request. Returns the deserialized list on
        /// a success status and null on a failed status or any exception. The finally block clears
        /// IsBusy on every exit, including the early return.
        /// </summary>
        public async Task<List<MobmLocation>> FetchLocations(string locationType)
        {
            try
            {
                IsBusy = true;

                LocationType = locationType;

                // locationType is appended to the path as given, without encoding.
                using (var response = await _httpClient.GetAsync("/Api/General/GetLocations/" + locationType))
                {
                    if (response.IsSuccessStatusCode)
                    {
                        return await response.Content.ReadAsAsync<List<MobmLocation>>();
                    }
                    else
                    {
                        var StatusCode = response.StatusCode;
                    }

                    this.IsBusy = false;
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                IsBusy = false;
            }

            return null;
        }
    }
}
