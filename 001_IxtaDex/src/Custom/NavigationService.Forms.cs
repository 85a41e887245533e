using System;
using System.Threading.Tasks;
using IxtaDex.Enums;
using IxtaDex.Shared.Entities;
using IxtaDex.ViewModels;
using IxtaDex.Views;
using IxtaDex.Views.HomeView.MenuItemsViews.DriverViews;
using Xamarin.Forms;

namespace IxtaDex.Custom
{
    /// <summary>
    /// The motor-policy forms: adding or opening a vehicle or a driver, and going home.
    /// </summary>
    public partial class NavigationService
    {
        /// <summary>
        /// Opens the add-vehicle form for the policy; the result is true when a vehicle was saved
        /// before the form was closed.
        /// </summary>
        public static Task<object> GoToAddVehicleView(long polUid, string schemaName, string compCode, string compBrnchCode, string userName)
        {
            return PushAndWaitAsync(new EditVehicle(PageTypes.AddVehicle, 0), VehicleSaved);
        }

        /// <summary>
        /// Opens the stored vehicle whose serial number is item; the result is true when it was
        /// saved before the form was closed.
        /// </summary>
        public static Task<object> GoToAddVehicleView(MobtPolicy policy, string schemaName, string compCode, string compBrnchCode, string userName, string item)
        {
            return PushAndWaitAsync(new EditVehicle(PageTypes.EditVehicle, Convert.ToInt64(item)), VehicleSaved);
        }

        /// <summary>
        /// Opens the add-driver form for the policy; the result is true when a driver was saved
        /// before the form was closed.
        /// </summary>
        public static Task<object> GoToAddDriverView(long polUid, string schemaName, string compCode, string compBrnchCode, string userName)
        {
            return PushAndWaitAsync(new AddingDriverPage(0), DriverSaved);
        }

        /// <summary>
        /// Opens the stored driver whose serial number is item; the result is true when it was
        /// saved before the form was closed.
        /// </summary>
        public static Task<object> GoToAddDriverView(MobtPolicy policy, string schemaName, string compCode, string compBrnchCode, string userName, string item)
        {
            return PushAndWaitAsync(new AddingDriverPage(Convert.ToInt64(item)), DriverSaved);
        }

        /// <summary>
        /// Makes the home page the app's root page.
        /// </summary>
        public static Task GoToHomePage()
        {
            Application.Current.MainPage = new NavigationPage(new HomePage());
            return Task.CompletedTask;
        }

        static object VehicleSaved(Page page) => (page.BindingContext as VehicleViewModel)?.GotoVehicleList == true;

        static object DriverSaved(Page page) => (page.BindingContext as DriverViewModel)?.GotoDriverList == true;
    }
}
