/*
 * Carries contact data for one division as thirteen strings. Each one is assigned through a
 * set-only property that writes a private backing field. No member of the class returns these
 * values, so callers can fill an instance but cannot read it back through this type.
 */
using System;

namespace IxtaDex.Shared.Entities
{
    public class MobmContactDetails
    {
        private String fbDivisionId;
        private String fbDivisionName;
        private String fbPhoneNumberOne;
        private String fbPhoneNumberTwo;
        private String fbWhatsapp;
        private String fbWebsite;
        private String fbFaceBook;
        private String fbInstagram;
        private String fbPhoneNumberRsa;
        private String fbPhoneNumberRac;
        private String fbTwitter;
        private String fbLatitutde;
        private String fbLongitude;
        /// <summary>
        /// Every setter stores its value unchanged. Null, empty or oddly formatted text, such as a
        /// phone number with spaces, is kept exactly as given, with no validation or trimming.
        /// </summary>
        public String DivisionId { set => fbDivisionId = value; }
        public String DivisionName { set => fbDivisionName = value; }
        public String PhoneNumberOne { set => fbPhoneNumberOne = value; }
        public String PhoneNumberTwo { set => fbPhoneNumberTwo = value; }
        public String Whatsapp { set => fbWhatsapp = value; }
        public String Website { set => fbWebsite = value; }
        public String FaceBook { set => fbFaceBook = value; }
        public String Instagram { set => fbInstagram = value; }
        public String PhoneNumberRsa { set => fbPhoneNumberRsa = value; }
        public String PhoneNumberRac { set => fbPhoneNumberRac = value; }
        public String Twitter { set => fbTwitter = value; }
        /// <summary>
        /// Latitutde and Longitude are plain strings rather than numbers, so no parsing or range
        /// check happens here.
        /// </summary>
        public String Latitutde { set => fbLatitutde = value; }
        public String Longitude { set => fbLongitude = value; }
    }
}
