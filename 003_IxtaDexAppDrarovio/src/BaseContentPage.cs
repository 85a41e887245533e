using Xamarin.Forms;

namespace IxtaDex.App.Drarovio
{
    /// <summary>
    /// Common base of the product step-1 pages (MotorPage, PleasureBoat, DomesticWorkers).
    /// </summary>
    public class BaseContentPage : ContentPage
    {
    }
}
