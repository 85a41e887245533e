/*
 * Supplies fixed settings and the app's English texts as static properties, most of which return
 * the same literal on every read. DecRateForValueUptoEdit is the one settable value, and every
 * caller shares it for the whole app run. Several settings are strings the reader must interpret:
 * ShowProgressDialog is compared with "yes", and CommunicationChannelTiming is parsed as a number.
 */
namespace IxtaDex
{
    /// <summary>
    /// The texts and settings the code reads from AppResources that the generated part
    /// (AppResources.Designer.cs, from AppResources.resx) does not hold.
    /// </summary>
    internal partial class AppResources
    {
        #region Settings

        /// <summary>
        /// "yes" shows a progress dialog while the policy pages load.
        /// </summary>
        internal static string ShowProgressDialog => "yes";

        /// <summary>
        /// Milliseconds to wait before telling which vehicle fields are missing, as a JSON number.
        /// </summary>
        internal static string CommunicationChannelTiming => "500";

        /// <summary>
        /// Milliseconds a progress dialog stays up before an assistance prompt.
        /// </summary>
        internal static int DefaultProgressDlgDelay => 1000;

        /// <summary>
        /// Value of the "Enctyption-Key" request header.
        /// </summary>
        internal static string EncryptionKey => "IxtaDexMobile";

        /// <summary>
        /// Name of the list item field that holds its code.
        /// </summary>
        internal static string CodeConstant => "Code";

        /// <summary>
        /// A comma followed by a space, so joining the states "A" and "B" with it gives "A, B".
        /// </summary>
        internal static string CoveredStatesSeperator => ", ";

        /// <summary>
        /// The premium of the policy being edited.
        /// </summary>
        internal static double? DecRateForValueUptoEdit { get; set; }

        #endregion

        /// <summary>
        /// Button labels and general wait and failure messages, shared across pages.
        /// </summary>
        internal static string OK => "OK";
        internal static string Later => "Later";
        internal static string InstallNow => "Install now";
        internal static string PleaseWaitMsg => "Please wait...";
        /// <summary>
        /// Has the same text as PleaseWaitMsg, so either name shows the same message.
        /// </summary>
        internal static string Please_Wait => "Please wait...";
        internal static string RequestFailureMsg => "The request could not be completed. Please try again.";
        internal static string CreateFailureMsg => "The request could not be saved. Please try again.";

        /// <summary>
        /// LoadingMessage2 is a Cancel label, while the rest of this numbered series are progress
        /// or failure texts; the numbering has gaps, so the numbers do not count the messages.
        /// </summary>
        internal static string LoadingMessage2 => "Cancel";
        internal static string LoadingMessage4 => "Loading plate details...";
        internal static string LoadingMessage8 => "Saving the vehicle...";
        internal static string LoadingMessage9 => "Uploading the vehicle documents...";
        internal static string LoadingMessage10 => "Loading your vehicles...";
        internal static string LoadingMessage16 => "The plate details could not be loaded.";
        internal static string LoadingMessage17 => "The vehicle could not be saved.";
        internal static string LoadingMessage19 => "No camera is available.";
        internal static string LoadingMessage29 => "Deleting the vehicle...";
        internal static string LoadingMessage30 => "Loading the vehicle...";
        /// <summary>
        /// Shown after a change has been stored.
        /// </summary>
        internal static string OnChangeMsg => "Your changes have been saved.";

        /// <summary>
        /// Default picker texts and field labels for the driver and vehicle forms.
        /// </summary>
        internal static string AddonePlease => "Please add one";
        internal static string ComboBoxDefaultText => "Select";
        internal static string SelectDefaultText => "Select";
        internal static string Driver => "Driver";
        internal static string Nationality => "Nationality";
        internal static string Classofuse => "Class of use";
        internal static string VehicleTyp => "Vehicle type";
        internal static string MakeYear => "Year of manufacture";
        internal static string MakeModel => "Make and model";
        internal static string PlateNumber => "Plate number";
        internal static string PlateCharacter => "Plate character";
        /// <summary>
        /// Ends in a colon, so further text, such as field names, can follow it.
        /// </summary>
        internal static string VehicleMandatory => "Please fill in the vehicle details:";
        /// <summary>
        /// Title and prompt pairs for optional covers: each has a name, a yes/no question and a
        /// confirmation text.
        /// </summary>
        internal static string FullComprehensive => "Full comprehensive";
        internal static string RoadSideAssistance => "Roadside assistance";
        internal static string RoadSideAssistanceContent => "Do you want to add roadside assistance to your policy?";
        internal static string RoadSideAssistanceConfComment => "Roadside assistance has been added to your policy.";
        internal static string VeldetroMobileAssist => "Mobile assistance";
        internal static string VeldetroMobileAssistContent => "Do you want to add mobile assistance to your policy?";
        internal static string VeldetroMobileAssistConfComment => "Mobile assistance has been added to your policy.";
        /// <summary>
        /// Questions for the confirm alert; its answer is true for yes.
        /// </summary>
        internal static string MultiDrvAddnConfirmation => "Changing this removes the additional drivers cover. Do you want to continue?";
        internal static string DeleteDrvConfirmationMsg => "Do you want to delete this driver?";
        internal static string DeleteVehConfirmationMsg => "Do you want to delete this vehicle?";
        /// <summary>
        /// Shown when the vehicle or driver list cannot be loaded.
        /// </summary>
        internal static string CarListErrorMsg => "Your vehicles could not be loaded.";
        internal static string DriverListErrorMsg => "Your drivers could not be loaded.";

        /// <summary>
        /// Validation errors for the policy form, one per failed check.
        /// </summary>
        internal static string SelVehErrMsg => "Please select a vehicle.";
        internal static string SelDrvErrMsg => "Please select a driver.";
        internal static string SelPolTypeErrMsg => "Please select the policy type.";
        internal static string SelPolDurErrMsg => "Please select the policy duration.";
        /// <summary>
        /// Date rules for the policy period: the start must come before the end, and the span must
        /// be at most one year.
        /// </summary>
        internal static string SelStartDtErrMsg => "Please select a valid start date.";
        internal static string SelToDtErrMsg => "Please select a valid end date.";
        internal static string FromDateErrMsg => "The start date must be before the end date.";
        internal static string DayErrMsg => "The policy period cannot be longer than one year.";
        internal static string CheckScheduleErrMsg => "Please check the policy schedule.";
        /// <summary>
        /// The age limits, 16 for a driver and 21 for an owner, appear only as text here.
        /// </summary>
        internal static string AssuredAgeErrMsg => "The driver must be at least 16 years old.";
        internal static string OwnerAgeErrMsg => "The owner must be at least 21 years old.";
        internal static string DriverDobErrMsg => "Please select the driver's date of birth.";
        internal static string OwnerDobErrMsg => "Please select the owner's date of birth.";
        /// <summary>
        /// The value text asks for an amount, and the negative-value text requires it to be above
        /// zero.
        /// </summary>
        internal static string VehValueErrMsg => "Please enter the vehicle value.";
        internal static string NegativeValueErrMsg => "The vehicle value must be more than zero.";
        internal static string InvalidChassisNumErrMsg => "Please enter a valid chassis number.";
        internal static string InvalidEngineNumErrMsg => "Please enter a valid engine number.";
        internal static string CarUpto5YrTplMsg => "Third party cover is only available for vehicles up to 5 years old.";
        /// <summary>
        /// Both texts are identical and hold a {0} placeholder for the age limit, so only the
        /// number passed in tells them apart; string.Format with 5 gives "…up to 5 years old.".
        /// </summary>
        internal static string CarZeroToFiveYrFcMsg => "Full comprehensive cover is only available for vehicles up to {0} years old.";
        internal static string CarZeroToTenYrFcMsg => "Full comprehensive cover is only available for vehicles up to {0} years old.";
        /// <summary>
        /// One error per required image: the two sides of the ID, then vehicle images 1 to 5.
        /// </summary>
        internal static string FrontIDImageErrMsg => "Please upload the front of the ID.";
        internal static string BackIDImageErrMsg => "Please upload the back of the ID.";
        internal static string VehImageOneErrMsg => "Please upload vehicle image 1.";
        internal static string VehImageTwoErrMsg => "Please upload vehicle image 2.";
        internal static string VehImageThreeErrMsg => "Please upload vehicle image 3.";
        internal static string VehImageFourErrMsg => "Please upload vehicle image 4.";
        internal static string VehImageFiveErrMsg => "Please upload vehicle image 5.";
    }
}
