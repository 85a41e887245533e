/*
 * Holds the app's shared settings: the server base address, alert captions, terms text, product
 * line codes and location keys. ApiBaseUrl is the only settable value. Each URL property built
 * with => reads it again on every access, so changing it at runtime moves them all. The const
 * claim and benefits URLs and the upload path stay fixed.
 */
namespace IxtaDex.App.Drarovio.Models
{
    public static class AppConstant
    {
        public const string GoogleMapsApiKey = "YOUR_GOOGLE_MAPS_API_KEY";
        /// <summary>
        /// Set this before reading any derived URL. For example, after a change, paymentGatewayurl
        /// returns the new base followed by "/PAYMENT/PaymentProcess.aspx?id=".
        /// </summary>
        public static string ApiBaseUrl { get; set; } = "https://insure.contoso-takaful.example:91";

        public const string UnableConnectServerTitle = "Connection Failure";

        public const string UnableConnectServerMessage = "Unable to establish connection with the Server";
        public const string DisplayAlertCancel = "OK";
        public const string TermsAlert = "Terms and Conditions";

        public const string DataNotFoundTitle = "Not Available";
        public const string Error = "Error";
        public const string Warning = "Warning";
        public const string Information = "Information";
        public const string Success = "Success";
        public const string OK = "OK";

        /// <summary>
        /// Bullets are split by "\n", with stray spaces on some sides. Each bullet shows on its own
        /// line where the text is displayed.
        /// </summary>
        public const string TermsConditions = "• I have read the terms and condition of the policy and agree to them completely."
            + "\n • I fully understand that Contoso Takaful reserves the right to deny, forfeit or recover any benefit"
            + " or benefits paid or payable under this policy if any part of the information provided to secure this policy is found to be"
            + " false, incorrect or misleading."
            + "\n• At your request, you are being re-directed to a third party site- QNB payment site, wherein you can make payment from a"
            + " different bank account. Contoso Takaful (DRAROVIO) does not guarantee or warrant the accuracy or completeness of the information,"
            + " material, services or the reliability of any service, advice, opinion, statement or other information displayed or distributed"
            + " on the third party site.\n"
            + "• You shall access the site solely for purpose of payment of your policy premium and you understand and acknowledge that availing"
            + " of any services offered on the site or any reliance on any opinion, advice, statement, memorandum, or information available on this"
            + " site shall be at your sole risk.\n • Contoso Takaful employees, officers, directors and agents, expressly disclaim any liability"
            + " for any deficiency in the services offered by QNB whose site you are about to access. Neither Contoso Takaful nor any of their"
            + " directors, officers and employees will be liable to or have any responsibility of any kind for any loss that you incur in the event"
            + " of any deficiency in the services of QNB to whom the site belongs, failure or disruption of the site of QNB, or resulting from the"
            + " act or omission of any other party involved in making this site or the data contained therein available to you, or from any other"
            + " cause relating to your access to, inability to access, or use of the site or these materials";

        /// <summary>
        /// Ends in "id=", so a caller appends the identifier directly: id 123 gives base +
        /// "/PAYMENT/PaymentProcess.aspx?id=123". Nothing is encoded here.
        /// </summary>
        public static string paymentGatewayurl => ApiBaseUrl + "/PAYMENT/PaymentProcess.aspx?id=";
        /// <summary>
        /// Ends in "page=", so a caller appends the target page name directly.
        /// </summary>
        public static string DefaultPortalRedirecturl => ApiBaseUrl + "/PAYMENT/PortalRedirect.aspx?page=";
        /// <summary>
        /// These two are const, so unlike the derived URLs they ignore changes to ApiBaseUrl.
        /// </summary>
        public const string DefaultClaimRedirecturl = "https://insure.contoso-takaful.example/Home/SubmitClaimBot/";
        public const string DefaultPortalBenefitsurl = "https://insure.contoso-takaful.example/Content/Documents/";
        /// <summary>
        /// Folder URL with a trailing slash, so an image file name can be appended as is.
        /// </summary>
        public static string DashboardImageUrl => ApiBaseUrl + "/PAYMENT/Images/";

        /// <summary>
        /// Both end in "id=", following the same append pattern as paymentGatewayurl.
        /// </summary>
        public static string PaymentCancelbackURL => ApiBaseUrl + "/PAYMENT/PolicyCancel.aspx?id=";
        public static string PaymentCallbackURL => ApiBaseUrl + "/PAYMENT/PolicySummary.aspx?id=";


        /// <summary>
        /// Absolute drive path with forward slashes and a trailing slash, so a file name can be
        /// appended directly.
        /// </summary>
        public const string MotorUploadUrl = @"D:/DORVARIO/ECRM_MVC_TEST_LIVE/Repository/Policy/Motor/";
        public const string ApkVersion = "3";

        public const string QuotationFlag = "Q";
        public const string PolicyFlag = "P";
        public const string RenewFlag = "R";

        /// <summary>
        /// Codes are digit strings compared as text, not numbers. Each online scheme begins with
        /// its line code, e.g. line "10" with scheme "10003", and "20" with "20001".
        /// </summary>
        public const string MotorLob = "10";
        public const string MotorDeptment = "10";
        public const string MotOnlineScheme = "10003";

        public const string PleasureBoatLob = "20";
        public const string PleasureBoatDeptment = "20";
        public const string PleasureBoatOnlineScheme = "20001";

        public const string HomeLob = "30";
        public const string HomeDeptment = "30";
        public const string HomeOnlineScheme = "30001";

        public const string TravelLob = "40";
        public const string TravelOnlineScheme = "40002";
        public const string TravelDepartment = "40";

        public const string DomesticWorkersLob = "50";
        /// <summary>
        /// This department is "40", equal to TravelDepartment rather than this line's "50". A
        /// lookup by department alone cannot tell the two lines apart.
        /// </summary>
        public const string DomesticWorkersLobDeptment = "40";
        public const string DomesticWorkersLobOnlineScheme = "50002";

        /// <summary>
        /// Only a line code exists here; no department or scheme value is defined for it.
        /// </summary>
        public const string BIKELob = "11";

        /// <summary>
        /// Location type keys kept as plain uppercase string values.
        /// </summary>
        public const string LOC_BRANCH = "BRANCH";
        public const string LOC_GARAGE = "NW_GARAGE";
        public const string LOC_RENT_CAR = "RENT_CAR";
    }
}
