/*
 * Opens over a page, with a general view model built on that page's Navigation. Checking a radio
 * button runs LanguageCheckedCommand with "English" or "Arabic" at once, so the language is
 * applied before Save. Save and Cancel both only close the popup.
 */
using System;
using IxtaDex.ViewModels;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxtaDex.PopUps
{
    /// <summary>
    /// The language choice opened over a page: English or Arabic, applied by the general view
    /// model's language commands when saved.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LanguageSelectionPopup : PopupPage
    {
        GeneralViewModel Model { get => (GeneralViewModel)BindingContext; set => BindingContext = value; }

        public LanguageSelectionPopup(Page page)
        {
            InitializeComponent();
            Model = new GeneralViewModel(page.Navigation, false);
        }

        void EngRadioButton_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            // CheckedChanged also fires for the button being unchecked, so only the newly checked
            // one runs the command.
            if (e.Value)
                Model.LanguageCheckedCommand.Execute("English");
        }

        void ArRadioButton_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            if (e.Value)
                Model.LanguageCheckedCommand.Execute("Arabic");
        }

        async void SaveButton_Clicked(object sender, EventArgs e)
        {
            await PopupNavigation.Instance.PopAsync();
        }

        async void CancelButton_Clicked(object sender, EventArgs e)
        {
            await PopupNavigation.Instance.PopAsync();
        }
    }
}
