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
            this.RegNo = vehicle.VehRegNo;
            this.OwnerId = vehicle.OwnerId;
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
