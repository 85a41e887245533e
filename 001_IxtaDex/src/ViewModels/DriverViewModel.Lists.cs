using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using IxtaDex.Models;
using IxtaDex.Services;
using IxtaDex.Shared.Entities;
using IxtaDex.Shared.Models;

namespace IxtaDex.ViewModels
{
    public partial class DriverViewModel
    {
        /// <summary>
        /// The screen's name in the log.
        /// </summary>
        readonly string pageName = nameof(DriverViewModel);

        /// <summary>
        /// Loads the nationalities a driver can have.
        /// </summary>
        async Task GetNationalityList()
        {
            this.ListAssrNationality = await ApiHttp.GetJsonAsync<List<DropDownListItem>>("/api/Lov/Nationality") ?? new List<DropDownListItem>();
        }

        /// <summary>
        /// Loads the user's drivers (Text the name, Value the serial number), shows them and gives
        /// them back.
        /// </summary>
        async Task<ObservableCollection<ComboboxItem>> FetchAllDriverAsync()
        {
            List<ComboboxItem> drivers = await ApiHttp.GetJsonAsync<List<ComboboxItem>>("/api/Driver/List");
            this.DriverList = new ObservableCollection<ComboboxItem>(drivers ?? new List<ComboboxItem>());
            return this.driverList;
        }

        /// <summary>
        /// The stored driver with this serial number, for the form to edit.
        /// </summary>
        async Task<MobtDriver> GetDriverAsync(long srlNo)
        {
            return await ApiHttp.GetJsonAsync<MobtDriver>("/api/Driver/" + srlNo);
        }

        /// <summary>
        /// Loads the country calling codes a mobile number can have.
        /// </summary>
        async Task GetMobCodeList()
        {
            this.ListMobileCode = await ApiHttp.GetJsonAsync<List<DropDownListItem>>("/api/Lov/MobileCodes") ?? new List<DropDownListItem>();
        }
    }
}
