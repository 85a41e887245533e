/*
 * Keeps the signed-in user's details, language and API auth token as entries in Xamarin.Forms
 * Application.Current.Properties under fixed keys, so the whole app reads and writes one shared
 * set of values through static properties. Each getter first adds its key with a default when the
 * key is absent, then casts the stored object to string. The default is null for every key except
 * the language, which defaults to "ENG". Setters write straight to the dictionary.
 * Application.Current must already exist before any member is used.
 */
using Xamarin.Forms;

namespace IxtaDex.Helpers
{
    /// <summary>
    /// Shared settings, can be used across entire app session
    /// </summary>
    public static class Session
    {
        #region Settings

        /// <summary>
        /// These strings are the dictionary keys; renaming one leaves values stored under the old
        /// name unreachable.
        /// </summary>
        private const string KeyUserId = "UserId";
        private const string KeyUserName = "UserName";
        private const string KeyCivilId = "UserCivilId";
        private const string KeyMobile = "UserMobile";
        private const string KeyEmail = "UserEmail";
        private const string KeyLanguage = "UserLanguage";
        private const string KeyApiAuthToken = "UserApiAuthToken";

        /// <summary>
        /// Check if user is loggedin
        /// </summary>
        public static bool IsUserLoggedIn
        {
            get
            {
                // Adding the key first means the indexer read below always finds an entry, since
                // reading a missing key from the dictionary throws.
                if (!Application.Current.Properties.ContainsKey(KeyUserId))
                {
                    Application.Current.Properties[KeyUserId] = null;
                }
                // Login state depends only on UserId: null, empty or whitespace-only counts as
                // logged out, so setting UserId to null or "" logs the user out.
                return !string.IsNullOrWhiteSpace((string)Application.Current.Properties[KeyUserId]);
            }
        }

        /// <summary>
        /// User id of logged in user
        /// </summary>
        public static string UserId
        {
            get
            {
                if (!Application.Current.Properties.ContainsKey(KeyUserId))
                {
                    Application.Current.Properties[KeyUserId] = null;
                }
                // The cast expects a string or null in this entry, which is all these setters
                // store.
                return (string)Application.Current.Properties[KeyUserId];
            }
            // Assigning null keeps the key present but makes IsUserLoggedIn return false.
            set => Application.Current.Properties[KeyUserId] = value;
        }

        /// <summary>
        /// UserName of logged in user
        /// </summary>
        public static string UserName
        {
            get
            {
                if (!Application.Current.Properties.ContainsKey(KeyUserName))
                {
                    Application.Current.Properties[KeyUserName] = null;
                }
                return (string)Application.Current.Properties[KeyUserName];
            }
            set => Application.Current.Properties[KeyUserName] = value;
        }

        /// <summary>
        /// Civil of logged in user
        /// </summary>
        public static string CivilId
        {
            get
            {
                if (!Application.Current.Properties.ContainsKey(KeyCivilId))
                {
                    Application.Current.Properties[KeyCivilId] = null;
                }
                return (string)Application.Current.Properties[KeyCivilId];
            }
            set => Application.Current.Properties[KeyCivilId] = value;
        }

        /// <summary>
        /// Mobile of logged in user
        /// </summary>
        public static string MobileNo
        {
            get
            {
                if (!Application.Current.Properties.ContainsKey(KeyMobile))
                {
                    Application.Current.Properties[KeyMobile] = null;
                }
                return (string)Application.Current.Properties[KeyMobile];
            }
            set => Application.Current.Properties[KeyMobile] = value;
        }

        /// <summary>
        /// Email of logged in user
        /// </summary>
        public static string EmailAddress
        {
            get
            {
                if (!Application.Current.Properties.ContainsKey(KeyEmail))
                {
                    Application.Current.Properties[KeyEmail] = null;
                }
                return (string)Application.Current.Properties[KeyEmail];
            }
            set => Application.Current.Properties[KeyEmail] = value;
        }

        /// <summary>
        /// ApiAuthToken for api request
        /// </summary>
        public static string ApiAuthToken
        {
            get
            {
                if (!Application.Current.Properties.ContainsKey(KeyApiAuthToken))
                {
                    Application.Current.Properties[KeyApiAuthToken] = null;
                }
                // Stays null until a token is assigned, so callers that build requests get null
                // rather than an empty string.
                return (string)Application.Current.Properties[KeyApiAuthToken];
            }
            set => Application.Current.Properties[KeyApiAuthToken] = value;
        }

        /// <summary>
        /// Language of logged in user
        /// </summary>
        public static string Language
        {
            get
            {
                if (!Application.Current.Properties.ContainsKey(KeyLanguage))
                {
                    // Unlike the other keys, a missing language is filled with "ENG" and stored,
                    // so later reads return "ENG" until the setter changes it.
                    Application.Current.Properties[KeyLanguage] = "ENG";
                }
                return (string)Application.Current.Properties[KeyLanguage];
            }
            // Setting null stores null under an existing key, so the "ENG" default is not applied
            // again and the getter returns null.
            set => Application.Current.Properties[KeyLanguage] = value;
        }

        #endregion
    }
}
