using System;
using Xamarin.Forms;

namespace IxtaDex.ViewModels
{
    /// <summary>
    /// The drop-down menu's views, which the menu command fills, shows and hides.
    /// </summary>
    public partial class DashboadViewModel
    {
        Views.DashboardMenuPopup menu;
        Views.DashboardMenuPopup Menu => menu ?? (menu = new Views.DashboardMenuPopup());

        BoxView BtnDropdownMenuOverlay => Menu.BtnDropdownMenuOverlay;
        StackLayout BtnDropdownMenu => Menu.BtnDropdownMenu;
        ListView DListView { get => Menu.DListView; set => Menu.DListView = value; }

        void HideShowMenu() => Menu.HideShowMenu();
        void TapGestureRecognizer_Tapped(object sender, EventArgs e) => Menu.TapGestureRecognizer_Tapped(sender, e);
    }
}
