namespace IxtaDex.App.Drarovio.ViewModels
{
    /// <summary>
    /// Holds the form data the payment page's web view posts to the gateway.
    /// </summary>
    public class PaymentSummaryViewModel : BaseViewModel
    {
        private string postData;

        public string PostData
        {
            get { return postData; }
            set
            {
                postData = value;
                OnPropertyChanged("PostData");
            }
        }
    }
}
