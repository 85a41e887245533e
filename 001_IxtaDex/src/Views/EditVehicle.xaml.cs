/*
 * Code-behind for the vehicle form. It forwards each editor event to the VehicleViewModel it
 * builds from pageType and srlNo. The constructor starts loading the form without awaiting it, so
 * the page can show before the data arrives. Leaving the owner ID field runs the ID command and
 * then reloads the lists. Each plate picker hands its selected item to its own command.
 */
using System;
using IxtaDex.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxtaDex.Views
{
    /// <summary>
    /// The vehicle form: a new vehicle when pageType is PageTypes.AddVehicle, else the stored
    /// vehicle with serial number srlNo.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EditVehicle : ContentPage
    {
        VehicleViewModel Model => (VehicleViewModel)BindingContext;

        public EditVehicle(string pageType, long srlNo)
        {
            InitializeComponent();
            BindingContext = new VehicleViewModel(pageType, srlNo);
            _ = Model.LoadForm(srlNo);
        }

        void OwnerId_TextChanged(object sender, TextChangedEventArgs e)
        {
            Model.IdChangedCommand.Execute(null);
        }

        void OwnerId_Unfocused(object sender, FocusEventArgs e)
        {
            Model.IdUnfocusedCommand.Execute(null);
            // Runs only after the unfocused command has executed, and is started without being
            // awaited.
            _ = Model.LoadLists();
        }

        void Plate1_SelectedIndexChanged(object sender, EventArgs e)
        {
            Model.Plate1SelectedCommand.Execute(((Picker)sender).SelectedItem);
        }

        void Plate2_SelectedIndexChanged(object sender, EventArgs e)
        {
            Model.Plate2SelectedCommand.Execute(((Picker)sender).SelectedItem);
        }

        void Plate3_SelectedIndexChanged(object sender, EventArgs e)
        {
            Model.Plate3SelectedCommand.Execute(((Picker)sender).SelectedItem);
        }
    }
}
