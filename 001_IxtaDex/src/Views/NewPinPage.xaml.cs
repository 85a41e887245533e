/*
 * Code-behind for a four-box PIN page built on NewPinPageViewModel. Assigning Model hands the view
 * model four commands, each moving focus to the matching Pin entry on the main thread, so the view
 * model can step focus between boxes. When an entry gains focus, its current text is copied into
 * the matching view model property. Each text change flips that entry's colour between black and
 * the TextForegroundColor resource.
 */
using IxtaDex.ViewModels;
using IxtaDex.Shared.Entities;
using Xamarin.Forms;

namespace IxtaDex.Views
{
    public partial class NewPinPage : ContentPage
    {
        NewPinPageViewModel Model
        {
            set
            {
                BindingContext = value;
                // Wrapping Focus in Device.BeginInvokeOnMainThread lets the view model run these
                // commands from any thread. The commands exist only once a model has been assigned
                // through this setter.
                value.Pin1FocusedCommand = new Command(() => Device.BeginInvokeOnMainThread(() =>
                {
                    Pin1.Focus();
                }));
                value.Pin2FocusedCommand = new Command(() => Device.BeginInvokeOnMainThread(() =>
                {
                    Pin2.Focus();
                }));
                value.Pin3FocusedCommand = new Command(() => Device.BeginInvokeOnMainThread(() =>
                {
                    Pin3.Focus();
                }));
                value.Pin4FocusedCommand = new Command(() => Device.BeginInvokeOnMainThread(() =>
                {
                    Pin4.Focus();
                }));
            }
        }

        public NewPinPage(int pageCode, string flag, MobmUser user)
        {
            InitializeComponent();
            // Model is assigned after InitializeComponent so that Pin1 to Pin4 exist when the
            // commands later focus them.
            Model = new NewPinPageViewModel(pageCode, flag, user);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        private void Pin4_TextChanged(object sender, TextChangedEventArgs e)
        {
            // The colour toggles on each change rather than following the text. One change from
            // black gives TextForegroundColor, and the next turns it black again. Any other
            // starting colour becomes black first.
            if(Pin4.TextColor == Xamarin.Forms.Color.Black)
                Pin4.TextColor = (Color)Application.Current.Resources["TextForegroundColor"];
            else
                Pin4.TextColor = Xamarin.Forms.Color.Black;

        }

        private void Pin3_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (Pin3.TextColor == Xamarin.Forms.Color.Black)
                Pin3.TextColor = (Color)Application.Current.Resources["TextForegroundColor"];
            else
                Pin3.TextColor = Xamarin.Forms.Color.Black;
        }

        private void Pin2_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (Pin2.TextColor == Xamarin.Forms.Color.Black)
                Pin2.TextColor = (Color)Application.Current.Resources["TextForegroundColor"];
            else
                Pin2.TextColor = Xamarin.Forms.Color.Black;
        }

        private void Pin1_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (Pin1.TextColor == Xamarin.Forms.Color.Black)
                Pin1.TextColor = (Color)Application.Current.Resources["TextForegroundColor"];
            else
                Pin1.TextColor = Xamarin.Forms.Color.Black;
        }

        private void Pin1_Focused(object sender, FocusEventArgs e)
        {
            // Copying the text on focus keeps the view model's Pin1 in step with the box each time
            // it gains focus. Pin2 to Pin4 do the same.
            Entry pin = sender as Entry;
            ((NewPinPageViewModel)BindingContext).Pin1 = pin.Text;
        }

        private void Pin2_Focused(object sender, FocusEventArgs e)
        {
            Entry pin = sender as Entry;
            ((NewPinPageViewModel)BindingContext).Pin2 = pin.Text;
        }

        private void Pin3_Focused(object sender, FocusEventArgs e)
        {
            Entry pin = sender as Entry;
            ((NewPinPageViewModel)BindingContext).Pin3 = pin.Text;
        }

        private void Pin4_Focused(object sender, FocusEventArgs e)
        {
            Entry pin = sender as Entry;
            ((NewPinPageViewModel)BindingContext).Pin4 = pin.Text;
        }
    }
}
