/*
 * Submits a star rating with optional feedback when the rate button is pressed. A valid rating is
 * posted as a ReqRFeedback. On success the code awaits SendFailedFeedback with the same consumer;
 * on failure it keeps the feedback in Helpers.Settings.ListOfFailed, matching entries by Email
 * against Helpers.Settings.Email. In both cases the inputs are cleared and a resource-string toast
 * is shown for 2000.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Windows.Input;
using Microsoft.AppCenter.Crashes;

namespace IxtaDex.ViewModels
{
    using Acr.UserDialogs;
    using IxtaDex.Shared.GeneralCode;
    using IxtaDex.Shared.Models;
    using IxtaDex.Shared.WrapEntities;
    using Newtonsoft.Json;
    using Xamarin.Essentials;
    using Xamarin.Forms;

    public partial class RatingViewModel : BaseViewModel
    {
        #region Properties
        /// <summary>
        /// 0 means no rating. Only 1 to 5 is accepted on submit.
        /// </summary>
        long _rate;
        /// <summary>
        /// The lowercase property names are the binding paths the view uses.
        /// </summary>
        public long rate { get => _rate; set { _rate = value; NotifyPropertyChanged(); } }
        string _feedback;
        public string feedback { get => _feedback; set { _feedback = value; NotifyPropertyChanged(); } }
        #endregion

        #region Public Commands
        public ICommand RateUsClickedCommand { private set; get; }
        #endregion


        #region Constructors
        public RatingViewModel()
        {
            RateUsClickedCommand = new Command(async () => ExecuteRateUsClickedCommand());
        }
        #endregion


        #region Commands Delegates

        /// <summary>
        /// A rating of 1 to 4 needs feedback, and 5 does not. For example, rate 5 with empty
        /// feedback is posted, while rate 3 with empty feedback does nothing and shows no toast.
        /// </summary>
        async void ExecuteRateUsClickedCommand()
        {
            IProgressDialog progress = null;
            try
            {
                if (0 < _rate && _rate <= 5 &&
                    !(_rate <= 4 && String.IsNullOrEmpty(_feedback)))
                {
                    // The progress dialog is created only for a valid submission, so invalid input
                    // never shows it.
                    progress = UserDialogs.Instance.Loading(FindStringResource("SavingFeedback"));
                    progress.Show();

                    WsConsumer wsC = new WsConsumer();

                    ApiResponse response = await wsC.PostRatingFeedBack(new ReqRFeedback(false ,_rate, _feedback));

                    if (response.IsSuccessStatus)
                    {
                        await SendFailedFeedback(wsC);
                        progress.Hide();
                        // Resets go through the backing fields, so no PropertyChanged is raised
                        // for rate or feedback.
                        _rate = 0;
                        _feedback = "";

                        Toast(FindStringResource("FeedbackUploadedSuccessfully"),2000);
                    }
                    else
                    {
                        // Decides whether a stored entry already exists for the current e-mail.
                        bool insertFeedBackLocal = Helpers.Settings.ListOfFailed.Exists(a => a.Email == Helpers.Settings.Email);

                        if (!insertFeedBackLocal) {
                        // No entry exists for this e-mail, so the current submission is added.
                        ReqRFeedback reqRFeedback = new ReqRFeedback(false ,_rate, _feedback);
                        Helpers.Settings.ListOfFailed.Add(reqRFeedback);
                        }
                        else 
                        {
                            // An exact match means the same rating and the same feedback text
                            // under this e-mail.
                            bool updateFeedBackLocal = Helpers.Settings.ListOfFailed.Exists(a => a.Email == Helpers.Settings.Email 
                                                                                           && a.Rating == _rate 
                                                                                           && a.Feedback == _feedback);

                            // Changed feedback replaces the stored entry for this e-mail.
                            if (!updateFeedBackLocal) {
                                Helpers.Settings.ListOfFailed.RemoveAll(a => a.Email == Helpers.Settings.Email);
                                ReqRFeedback reqRFeedback = new ReqRFeedback(false ,_rate, _feedback);
                                Helpers.Settings.ListOfFailed.Add(reqRFeedback);
                            }
                            else 
                            {
                                // The exact match is kept; other stored entries for this e-mail are removed.
                                Helpers.Settings.ListOfFailed.RemoveAll(a => a.Email == Helpers.Settings.Email && !(a.Rating == _rate && a.Feedback == _feedback));
                                // Writes the list to the console after the cleanup.
                                Console.WriteLine("FeedBackList");
                                Console.WriteLine(Helpers.Settings.ListOfFailed);
                            }
                        }

                        // Same reset as on success: the progress is hidden, then the fields are
                        // cleared before the toast.
                        progress.Hide();
                        _rate = 0;
                        _feedback = "";

                        Toast(FindStringResource("SomethingWentWrong"),2000);
                    }

                }
            }
            catch (Exception ex) { Crashes.TrackError(ex); }

            // Disposal runs on every path that created the dialog, including an exception after
            // Show.
            if (progress != null) { progress.Dispose(); }
        }

        #endregion
    }
}
