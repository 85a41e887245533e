/*
 * A footer view that creates its own FooterNavViewModel as its binding context and copies the
 * IsLangEnabled property into the view model's IsLangEnabled1.
 */
using IxtaDex.App.Drarovio.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxtaDex.App.Drarovio.PartialViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FooterNav : ContentView
    {
        FooterNavViewModel objModel;

        /// <summary>
        /// Registered as "IsLangEnabled", defaulting to false with one-way binding.
        /// </summary>
        public static readonly BindableProperty LangEnabledProperty =
         BindableProperty.Create(
            propertyName: "IsLangEnabled",
            returnType: typeof(bool),
            declaringType: typeof(FooterNav),
            defaultValue: false, BindingMode.OneWay);


        public bool IsLangEnabled
        {
            get
            {
                return (bool)GetValue(LangEnabledProperty);
            }
            set
            {
                SetValue(LangEnabledProperty, value);
                // Reads the value back through GetValue, so the view model gets the stored
                // property value.
                objModel.IsLangEnabled1 = IsLangEnabled;
            }
        }

 
        public FooterNav()
        {
            InitializeComponent();

            // Created before any IsLangEnabled setter call, because the setter writes to this
            // object.
            objModel = new FooterNavViewModel();
            // At this point the property still holds its default, so the view model starts with
            // false.
            objModel.IsLangEnabled1 = IsLangEnabled;
            BindingContext = objModel;
        }



  

    }
}
