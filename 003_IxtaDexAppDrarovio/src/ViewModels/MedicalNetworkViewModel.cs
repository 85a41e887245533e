/*
 * Loads four filter lists for medical-network search from an HTTP API and runs a search using the
 * chosen filter codes. The constructor starts the list loading in the background. That load
 * fetches all four lists at once, stores them, and then raises change notices so bound pickers
 * read them again. Each list getter returns an empty list in place of a null field. The search
 * command blocks the caller until the response has been read into SearchResult.
 * IsSearchByNetworkChecked is always the opposite of IsSearchByCatgChecked.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using IxtaDex.Shared.Models;
using Xamarin.Forms;

namespace IxtaDex.App.Drarovio.ViewModels
{
    public class MedicalNetworkViewModel : BaseViewModel
    {
        #region Variables
        public ICommand CmdSearchNetwork { get; set; }
        private bool isSearchByCatgChecked;
        private List<DropDownListItem> lstRegion;
        private List<DropDownListItem> lstType;
        private List<DropDownListItem> lstArea;
        private List<DropDownListItem> lstNetwork;
        #endregion

        #region Properties
        public List<IxtaDex.Shared.AppEntities.MobmHospitalNetwork> SearchResult { get; set; }
        public DropDownListItem SelectedRegion { get; set; }
        public DropDownListItem SelectedType { get; set; }
        public DropDownListItem SelectedArea { get; set; }
        public DropDownListItem SelectedNetwork { get; set; }
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises the PropertyChanged event declared in this class, using the calling member's name
        /// when no name is given.
        /// </summary>
        private void onPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string name = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
        public bool IsSearchByCatgChecked
        {
            get { return isSearchByCatgChecked; }
            set
            {
                isSearchByCatgChecked = value;
                // Only the inverse property is announced, so a control bound to
                // IsSearchByNetworkChecked updates when the category choice changes.
                onPropertyChanged(nameof(IsSearchByNetworkChecked));
            }
        }
        /// <summary>
        /// Has no field of its own, so setting IsSearchByCatgChecked to false makes this read true.
        /// </summary>
        public bool IsSearchByNetworkChecked
        {
            get { return !IsSearchByCatgChecked; }
        }
        #endregion

        public MedicalNetworkViewModel()
        {
            // The four requests load in the background without blocking the constructor. A
            // failure leaves the lists empty.
            loadDropdownInBackground();
            // Searching by category is the default.
            IsSearchByCatgChecked = true;
            CmdSearchNetwork = new Command(onNetworkSearch);
        }
        /// <summary>
        /// This is async void so the constructor can start it without awaiting, which is why every
        /// exception has to be caught inside.
        /// </summary>
        private async void loadDropdownInBackground()
        {
            try
            {
                await LoadDropdownAsync();
            }
            catch (Exception)
            {
                // Lists that did not load read as empty.
            }
            // These run even after a failure, so bindings read the getters again and get empty
            // lists instead of null.
            OnPropertyChanged(nameof(LstRegion));
            OnPropertyChanged(nameof(LstType));
            OnPropertyChanged(nameof(LstArea));
            OnPropertyChanged(nameof(LstNetwork));
        }
        /// <summary>
        /// Searches the network on the chosen region, type, area and network (one not chosen matches
        /// all). The search button's Clicked handler opens the results after this command, so the
        /// search is waited for here.
        /// </summary>
        protected void onNetworkSearch(object obj)
        {
            Task.Run(async () =>
            {
                // A filter with nothing selected sends an empty value, and each code is escaped so
                // it cannot break the query: a code "A B" is sent as "A%20B".
                using (var response = await _httpClient.GetAsync($"/Api/General/SearchMedicalNetwork?region={Uri.EscapeDataString(SelectedRegion?.Code ?? "")}&type={Uri.EscapeDataString(SelectedType?.Code ?? "")}&area={Uri.EscapeDataString(SelectedArea?.Code ?? "")}&network={Uri.EscapeDataString(SelectedNetwork?.Code ?? "")}"))
                {
                    // A non-success status stores null. The response is disposed only after its
                    // body has been read.
                    SearchResult = response.IsSuccessStatusCode ? await JsonHelper.ConvertToObjectAsync<List<IxtaDex.Shared.AppEntities.MobmHospitalNetwork>>(response) : null;
                }
            }).Wait();
        }
        #region To load dropdown here
        public List<DropDownListItem> LstRegion
        {
            // When the field is null, each call returns a new empty list, so items added to it are
            // not kept.
            get => lstRegion != null ? lstRegion : new List<DropDownListItem>();
            set => lstRegion = value;
        }
        public List<DropDownListItem> LstType
        {
            get => lstType != null ? lstType : new List<DropDownListItem>();
            set => lstType = value;
        }
        public List<DropDownListItem> LstArea
        {
            get => lstArea != null ? lstArea : new List<DropDownListItem>();
            set => lstArea = value;
        }
        public List<DropDownListItem> LstNetwork
        {
            get => lstNetwork != null ? lstNetwork : new List<DropDownListItem>();
            set => lstNetwork = value; 
        }
        public async Task LoadDropdownAsync()
        {
            // The requests run at the same time, and WhenAll returns results in input order, so
            // indexes 0 to 3 are region, type, area and network. If any request throws, none of
            // the lists is assigned.
            var result = await Task.WhenAll(new[]
            {
                _httpClient.GetAsync("/api/General/GetDropdownList/MED_REGION"),
                _httpClient.GetAsync("/api/General/GetDropdownList/MED_TYPE"),
                _httpClient.GetAsync("/api/General/GetDropdownList/MED_AREA"),
                _httpClient.GetAsync("/api/General/GetDropdownList/MED_NETWORK"),
            }.Where(t => t != null));

            // A failed status leaves the field null, which the getter turns into an empty list.
            LstRegion = result[0] != null && result[0].IsSuccessStatusCode
                ? await JsonHelper.ConvertToObjectAsync<List<DropDownListItem>>(result[0])
                : null;

            LstType = result[1] != null && result[1].IsSuccessStatusCode
                ? await JsonHelper.ConvertToObjectAsync<List<DropDownListItem>>(result[1])
                : null;

            LstArea = result[2] != null && result[2].IsSuccessStatusCode
                ? await JsonHelper.ConvertToObjectAsync<List<DropDownListItem>>(result[2])
                : null;

            LstNetwork = result[3] != null && result[3].IsSuccessStatusCode
                ? await JsonHelper.ConvertToObjectAsync<List<DropDownListItem>>(result[3])
                : null;
        }

        #endregion

    }
}
