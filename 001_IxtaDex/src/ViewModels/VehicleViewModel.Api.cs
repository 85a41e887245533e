using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Acr.UserDialogs;
using IxtaDex.Models;
using IxtaDex.Services;
using IxtaDex.Shared.Entities;
using IxtaDex.Shared.Models;
using Plugin.Media.Abstractions;

namespace IxtaDex.ViewModels
{
    public partial class VehicleViewModel
    {
        List<DropDownListItem> listVehPlate10;
        List<DropDownListItem> listVehPlate21;

        /// <summary>
        /// The choices of plate parts 10 and 21 (the registration's sequence number and serial) the plate lookup gave.
        /// </summary>
        public List<DropDownListItem> ListVehPlate10 { get => listVehPlate10; set { listVehPlate10 = value; OnPropertyChanged(); } }
        public List<DropDownListItem> ListVehPlate21 { get => listVehPlate21; set { listVehPlate21 = value; OnPropertyChanged(); } }

        /// <summary>
        /// The form's lists: nationalities, classes of use, vehicle types, years of manufacture, models and colours.
        /// The owner ID's page loads them again once the ID is entered, since a changed ID clears the year and model lists.
        /// </summary>
        internal async Task LoadLists()
        {
            this.ListVehNationality = await ApiHttp.GetJsonAsync<List<DropDownListItem>>("/api/Lov/VehicleNationality");
            this.ListClassOfUse = await ApiHttp.GetJsonAsync<List<DropDownListItem>>("/api/Lov/ClassOfUse/vehicle");
            this.ListVehType = await ApiHttp.GetJsonAsync<List<DropDownListItem>>("/api/Lov/VehicleType");
            this.ListVehMakeYear = await ApiHttp.GetJsonAsync<List<DropDownListItem>>("/api/Lov/MakeYear");
            this.ListVehModel = await ApiHttp.GetJsonAsync<List<DropDownListItem>>("/api/Lov/VehicleModel");
            this.ListColor = await ApiHttp.GetJsonAsync<List<DropDownListItem>>("/api/Lov/Colour");
        }

        /// <summary>
        /// Opens the form: the stored vehicle with this serial number (above 0), then the lists.
        /// </summary>
        internal async Task LoadForm(long srlNo)
        {
            if (srlNo > 0)
                await LoadVehicle(srlNo);
            await LoadLists();
        }
        /// <summary>
        /// Loads the user's vehicles (Text the plate, Value the serial number) under the list's
        /// first entry, the one asking to add a vehicle.
        /// </summary>
        async Task LoadVehicleList()
        {
            List<ComboboxItem> vehicles = await ApiHttp.GetJsonAsync<List<ComboboxItem>>("/api/Vehicle/List");

            var list = new ObservableCollection<ComboboxItem>();
            if (this.VehicleList != null && this.VehicleList.Count > 0)
                list.Add(this.VehicleList[0]);
            foreach (ComboboxItem vehicle in vehicles ?? new List<ComboboxItem>())
                list.Add(vehicle);
            this.VehicleList = list;
        }

        /// <summary>
        /// Loads the stored vehicle with this serial number into the form.
        /// </summary>
        async Task LoadVehicle(long srlNo)
        {
            MobtVehicle vehicle = await ApiHttp.GetJsonAsync<MobtVehicle>("/api/Vehicle/" + srlNo);
            if (vehicle == null)
                return;

            this.SrlNo = srlNo;
            this.mobtVehicle = vehicle;

            // the stored choices, as the form's selections (before the ID, which only then counts as changed)
            DropDownListItem Chosen(string value, string text) => new DropDownListItem { Value = value, Code = value, Desc = text, Description = text };
            this.DdliSelVehNation = Chosen(vehicle.NationalityId, null);
            this.DdliSelClassOfUse = Chosen(vehicle.ClassOfUseId, null);
            this.DdliSelVehType = Chosen(vehicle.VehTypeId, null);
            this.DdliSelMakeYear = Chosen(vehicle.MaidYearId, vehicle.VehManfYear);
            this.DdliSelVehModel = Chosen(vehicle.ModelId, vehicle.VehModel);
            this.DdliSelVehColor = Chosen(vehicle.ColourId, vehicle.VehColor);
            this.DdliSelPlate1 = Chosen(vehicle.PlateRef1, vehicle.PlateRef1);
            this.DdliSelPlate2 = Chosen(vehicle.PlateRef2, vehicle.PlateRef2);
            this.DdliSelPlate3 = Chosen(vehicle.PlateRef3, vehicle.PlateRef3);
            this.DdliSelPlate10 = Chosen(vehicle.PlateRef10, vehicle.PlateRef10);
            this.DdliSelPlate21 = Chosen(vehicle.PlateRef20, vehicle.PlateRef20);
            this.RegNo = vehicle.VehRegNo;
            this.OwnerId = vehicle.OwnerId;
            this.MakeYear = vehicle.VehManfYear;
            this.Model = vehicle.VehModel;
            this.Colour = vehicle.VehColor;
        }

        /// <summary>
        /// Deletes the stored vehicle with this serial number.
        /// </summary>
        async Task DeleteVehicle(string srlNo)
        {
            using (var client = ApiHttp.CreateClient())
            using (var response = await client.DeleteAsync(ApiHttp.Url("/api/Vehicle/" + Uri.EscapeDataString(srlNo ?? "0"))))
            {
                if (!response.IsSuccessStatusCode)
                    ShowAppMsg(AppResources.LoadingMessage17);
            }
        }

        /// <summary>
        /// Uploads the photo as the document of the stored vehicle with this serial number.
        /// </summary>
        async Task UploadVehicleFile(MediaFile file, long srlNo)
        {
            byte[] bytes = File.ReadAllBytes(file.Path);
            using (var client = ApiHttp.CreateClient())
            using (var content = new MultipartFormDataContent())
            {
                var fileContent = new ByteArrayContent(bytes);
                fileContent.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");
                content.Add(fileContent, "file", Path.GetFileName(file.Path));

                using (var response = await client.PostAsync(ApiHttp.Url("/api/Vehicle/" + srlNo + "/File"), content))
                    response.EnsureSuccessStatusCode();
            }
        }

        /// <summary>
        /// The class of use chosen in the search popup goes on the vehicle.
        /// </summary>
        void PopupSearchOnClassOfUseSelected(object sender, DropDownListItem item)
        {
            if (item == null)
                return;

            this.DdliSelClassOfUse = item;
            this.ClassOfUse = item.Desc;
            this.mobtVehicle.ClassOfUseId = item.Value;
            this.ShowClassofUseList = false;
            this.ClassofUseDownArrowRotation = 90;
        }

        /// <summary>
        /// The document photo the popup took or picked is kept for the upload.
        /// </summary>
        void PopupSearchOnVehicleImageSelected(object sender, MediaFile file)
        {
            if (file == null)
                return;

            _mediaFile = file;
            this.UploadLbl = Path.GetFileName(file.Path);
        }

        /// <summary>
        /// Shows the message as a toast.
        /// </summary>
        void ShowAppMsg(string message)
        {
            Toast(message);
        }

        void ShowAppLoading()
        {
            UserDialogs.Instance.ShowLoading();
        }

        void HideAppLoading()
        {
            UserDialogs.Instance.HideLoading();
        }
    }
}
