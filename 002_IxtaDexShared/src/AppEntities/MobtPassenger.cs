using System;
using System.ComponentModel;

namespace IxtaDex.Shared.AppEntities
{
    /// <summary>
    /// One traveller of a travel quote. Nationality and relationship hold lookup codes. A new
    /// date of birth tells a bound screen that the age changed.
    /// </summary>
    public class MobtPassenger : INotifyPropertyChanged
    {
        DateTime? pasDob;
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Position of the traveller in the quote, starting at 1.
        /// </summary>
        public int PasSrl { get; set; }
        public string PasName { get; set; }
        public string PasGender { get; set; }
        public DateTime? PasDob
        {
            get { return pasDob; }
            set { pasDob = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(PasAge))); }
        }
        /// <summary>
        /// The traveller's age in whole years on today's date; null while there is no date of birth.
        /// </summary>
        public int? PasAge
        {
            get
            {
                if (pasDob == null)
                    return null;
                int age = DateTime.Today.Year - pasDob.Value.Year;
                return pasDob.Value.Date > DateTime.Today.AddYears(-age) ? age - 1 : age;
            }
        }
        public string PasNationality { get; set; }
        public string PasPassportNo { get; set; }
        public string PasQid { get; set; }
        public string PasRelationship { get; set; }
        /// <summary>
        /// Copy of the traveller's Qatar ID as Base64 text.
        /// </summary>
        public string PasQatarIDFileUpload { get; set; }
        /// <summary>
        /// Risk date returned with a saved quote.
        /// </summary>
        public DateTime? PassRiskDt { get; set; }
    }
}
