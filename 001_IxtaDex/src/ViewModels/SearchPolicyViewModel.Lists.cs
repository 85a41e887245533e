using System.Collections.Generic;
using System.Threading.Tasks;
using IxtaDex.Services;
using IxtaDex.Shared.Models;

namespace IxtaDex.ViewModels
{
    public partial class SearchPolicyViewModel
    {
        /// <summary>
        /// The lists the search picks from: the vehicles' nationalities and classes of use.
        /// </summary>
        public async Task LoadListsAsync()
        {
            ListVehNationality = await ApiHttp.GetJsonAsync<List<DropDownListItem>>("/api/Lov/VehicleNationality") ?? new List<DropDownListItem>();
            ListClassOfUse = await ApiHttp.GetJsonAsync<List<DropDownListItem>>("/api/Lov/ClassOfUse/vehicle") ?? new List<DropDownListItem>();
        }
    }
}
