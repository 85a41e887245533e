/*
 * Keeps a selected product's gross premium and the amounts derived from it, with NetPremium set
 * equal to the gross value each time GrossPremium is assigned.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace IxtaDex.App.Drarovio.CustomClasses
{
    public class ProductSummaryNew : INotifyPropertyChanged
    {
        private double _grossPremium;
        private double _netPremium;
        public string SelProdCode { get; set; }

        public double GrossPremium
        {
            get => _grossPremium;
            set
            {
                // Assigning GrossPremium raises notices for NetPremium, VatonPrem and NetPayable,
                // but not for GrossPremium itself.
                _grossPremium = value;
                NetPremium = GrossPremium;
                OnPropertyChanged(nameof(NetPremium));
                OnPropertyChanged(nameof(VatonPrem));
                OnPropertyChanged(nameof(NetPayable));
            }
        }

        private double NetPremium
        {
            get => _netPremium;
            set
            {
                _netPremium = value;

            }
        }

        /// <summary>
        /// For a gross premium of 80, this gives 4 and NetPayable gives 84.
        /// </summary>
        public double VatonPrem => NetPremium * 5d / 100d;
        public double NetPayable => NetPremium + VatonPrem;

        public event PropertyChangedEventHandler PropertyChanged;

        void OnPropertyChanged([CallerMemberName] string name = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

    }
}
