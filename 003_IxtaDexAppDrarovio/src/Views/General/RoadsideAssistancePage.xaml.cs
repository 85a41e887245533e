namespace IxtaDex.App.Drarovio.Views.General
{
    using System;
    using IxtaDex.App.Drarovio.Helpers;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    /// <summary>
    /// Roadside assistance: tells the user to call and dials the call centre.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RoadsideAssistancePage : ContentPage
    {
        /// <summary>
        /// The call centre number, the same one the contact page dials; the app holds no separate
        /// roadside line.
        /// </summary>
        private const string RoadsidePhoneNumber = "+15550000100";

        public RoadsideAssistancePage()
        {
            InitializeComponent();
            lblPhoneNumber.Text = RoadsidePhoneNumber;
        }

        private void Call_Clicked(object sender, EventArgs e)
        {
            GeneralCustomHelper.PlacePhoneCall(RoadsidePhoneNumber);
        }
    }
}
