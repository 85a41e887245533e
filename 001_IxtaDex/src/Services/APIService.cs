using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using IxtaDex.Models;
using IxtaDex.Shared.Entities;
using IxtaDex.Shared.Models;

namespace IxtaDex.Services
{
    /// <summary>
    /// The dashboard's calls: the organisation's policies and its advert images.
    /// </summary>
    public class APIService
    {
        static readonly Lazy<APIService> instance = new Lazy<APIService>(() => new APIService());

        public static APIService Instance => instance.Value;

        /// <summary>
        /// The policies held under the organisation; an unsuccessful reply gives null.
        /// </summary>
        public Task<ObservableCollection<MobPolicy>> PolicyGetByReferenceAsync(object organizationId)
        {
            return ApiHttp.GetJsonAsync<ObservableCollection<MobPolicy>>("/api/Policy/ByOrganization/" + Uri.EscapeDataString(Convert.ToString(organizationId)));
        }

        /// <summary>
        /// The organisation's adverts, read while the caller waits; an unsuccessful reply gives an
        /// empty list.
        /// </summary>
        public List<Advertisement> AdvertisementGetByOrganization(object organizationId)
        {
            var adverts = Task.Run(() => ApiHttp.GetJsonAsync<List<Advertisement>>("/api/Advertisement/ByOrganization/" + Uri.EscapeDataString(Convert.ToString(organizationId))))
                              .GetAwaiter().GetResult();
            return adverts ?? new List<Advertisement>();
        }
    }

    /// <summary>
    /// One advert: the image as base64 and the two placeholder images' addresses.
    /// </summary>
    public class Advertisement
    {
        public string Image { get; set; }
        public string NoActivePolicyPlaceHolder { get; set; }
        public string AdsPlaceHolder { get; set; }
    }
}
