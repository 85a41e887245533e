/*
 * Shows a map page, either with a list of pins and an optional starting region, or zoomed closely
 * on a single pin.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Maps;
using System.Collections.Generic;
namespace IxtaDex.App.Drarovio.Views.General
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LocateInMapsPage : ContentPage
    {
        Pin pinToLoad;
        public LocateInMapsPage(List<Pin> pPinList, MapSpan mapSpan)
        {
            InitializeComponent();
            foreach (Pin item in pPinList)
            {
                map.Pins.Add(item);
            }
            // Without a span, the map keeps its default region.
            if (null != mapSpan)
                map.MoveToRegion(mapSpan);
        }
        public LocateInMapsPage(Pin pPin)
        {
            pinToLoad = pPin;
            InitializeComponent();
            map.Pins.Add(pinToLoad);
            // A span of 0.01 degrees each way is roughly a kilometre from north to south.
            var mapSpan = new MapSpan(pinToLoad.Position, 0.01, 0.01);
            map.MoveToRegion(mapSpan);
        }
    }
}
