/*
 * Shows a modal picker page that lists drop-down items and narrows them as search text changes,
 * using a case-insensitive substring match. When an item is picked, the page closes itself and
 * broadcasts the item through MessagingCenter. The caller-supplied title is used as the message
 * key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Acr.UserDialogs;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using IxtaDex.Shared.Models;
namespace IxtaDex.App.Drarovio.Views.General
{
    public class SelectPickerItem
    {
        public string Text { get; set; }
        public string Value { get; set; }
    }
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ListOfVal : ContentPage
    {
        /// <summary>
        /// Holds the unfiltered list, so each search starts again from every item.
        /// </summary>
        private List<DropDownListItem> lstDataSrc;
        private string varMsgSrc;
        public ListOfVal(List<DropDownListItem> lstDataItems, string pMessageTitle)
        {
            InitializeComponent();
            lvSearch.ItemsSource = lstDataItems;
            lstDataSrc = lstDataItems;
            varMsgSrc = pMessageTitle;
        }
        private void sbLovSearch_TextChanged(object sender, TextChangedEventArgs e)
        {
            using (UserDialogs.Instance.Loading("Loading"))
            {
                string varKeyword = sbLovSearch.Text;
                // Filtering always starts from the full list, so deleting characters widens the
                // results again; for example "ab" matches "Cabin".
                lvSearch.ItemsSource = lstDataSrc.Where(p => p.Text.ToLower().Contains(varKeyword.ToLower())).ToList();
            }
        }
        private async void lvSearch_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            using (UserDialogs.Instance.Loading("Loading"))
            {
                // The page is popped before the message is sent, so subscribers run after the
                // picker has closed.
                await Navigation.PopModalAsync();
                var item = (DropDownListItem)e.SelectedItem;
                MessagingCenter.Send<Object, DropDownListItem>(this, varMsgSrc, item);
            }
        }
    }
}
