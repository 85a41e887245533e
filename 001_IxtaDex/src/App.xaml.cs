using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Acr.UserDialogs;
using IxtaDex.DI;
using IxtaDex.Helpers;
using IxtaDex.Models;
using IxtaDex.Other;
using IxtaDex.Views;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

[assembly: XamlCompilation(XamlCompilationOptions.Compile)]

namespace IxtaDex
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class App : Application
    {
        /// <summary>
        /// Where the app starts, from the stored state.
        /// </summary>
        public static AppModel Model { get; } = new AppModel();

        /// <summary>
        /// The insurance entities the app works with; the first is the current one.
        /// </summary>
        public static List<EntityInformation> CHCEntities { get; private set; }
        public static EntityInformation CurrentEntityInformation { get; private set; }

        /// <summary>
        /// Product code of the policy being written.
        /// </summary>
        public static int? PolProdCode { get; set; }

        /// <summary>
        /// Every country with its calling code (Code), from the embedded countries.json.
        /// </summary>
        public static IEnumerable<CountryModel> listAllCountryModel { get; private set; }

        public static string CurrentPagename { get; set; }

        static readonly object toastSubscriber = new object();

        static App()
        {
            SubscribeToToasts(UserDialogs.Instance);
        }

        public App()
        {
            InitializeComponent();

            DependencyService.Register<IAuthenticationService, AuthenticationService>();
            CrossWorker.InitialiseEntity();
            CommonMethods.SetLocalization(Settings.CurrentLang);

            listAllCountryModel = LoadCountries();
            CurrentEntityInformation = new EntityInformation { EntityName = "IxtaDex", InsuranceHost = Settings.UrlApi };
            CHCEntities = new List<EntityInformation> { CurrentEntityInformation };

            MainPage = new SplashScreen();
        }

        /// <summary>
        /// Shows the toasts view models ask for with MessagingCenter, sent by UserDialogs.Instance
        /// under Constants.AppTostMessageNotification.
        /// </summary>
        static void SubscribeToToasts<TSender>(TSender dialogs) where TSender : class
        {
            MessagingCenter.Subscribe<TSender, string>(toastSubscriber, Constants.AppTostMessageNotification, (sender, message) => UserDialogs.Instance.Toast(message));
        }

        /// <summary>
        /// Reads the "Name;code;REGION.callingcode" lines of the embedded countries.json.
        /// </summary>
        static List<CountryModel> LoadCountries()
        {
            using (var stream = typeof(App).GetTypeInfo().Assembly.GetManifestResourceStream("IxtaDex.countries.json"))
            using (var reader = new StreamReader(stream))
            {
                return JsonConvert.DeserializeObject<List<string>>(reader.ReadToEnd())
                    .Select(line => line.Split(';'))
                    .Where(parts => parts.Length > 2)
                    .Select(parts =>
                    {
                        var region = parts[2].Split('.');
                        return new CountryModel
                        {
                            Name = parts[0],
                            Country = parts[0],
                            Iso = region[0],
                            Code = region[1],
                            Value = region[1],
                            Phonecode = "+" + region[1]
                        };
                    })
                    .ToList();
            }
        }
    }
}
