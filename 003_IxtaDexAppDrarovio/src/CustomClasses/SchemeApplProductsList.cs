/*
 * Describes one product offered under a scheme, keeping its covers in an ObservableCollection and
 * totalling the selected, non-"IB" ones as GrossPremium on each read. The class does not watch the
 * collection's own changes, so callers publish a new total through CalcPremium, RefreshView or by
 * replacing ProductCovers. RefreshView also asks the given parent view model to refresh
 * "NetPremium".
 */
using IxtaDex.App.Drarovio.ViewModels;
using IxtaDex.Shared.AppEntities;
using System.Collections.ObjectModel;
using System.Linq;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace IxtaDex.App.Drarovio.CustomClasses
{
    public class SchemeApplProductsList : INotifyPropertyChanged
    {
        private bool _prodIsChecked;
        public string ProdCode { get; set; }
        public string ProductName { get; set; }
        public bool ProdIsHighlight { get; set; }
        public string ProdDeductable { get; set; }
        public string ProdStyleClass
        {
            get
            {
                return ProdCode != "10001" ? "highlight" : "normal";
            }
        }
        public void CalcPremium()
        {
            OnPropertyChanged(nameof(GrossPremium));
        }
        /// <summary>
        /// Getting the Sum of the selected premium values
        /// </summary>
        public double GrossPremium
        {
            get
            {
                // Unselected covers and covers flagged "IB" are left out: covers (40, selected)
                // and (60, selected, "IB") total 40, and no covers give 0.
                return ProductCovers.Where(y => y.CvrFlag != "IB" && y.SelectedYn).Sum(x => x.CvrPremFc);
            }
        }
        ObservableCollection<ProdCover> productCovers = new ObservableCollection<ProdCover>();

        public SchemeApplProductsList()
        {
        }

        /// <summary>
        /// Pick the Product  based  on  selected
        /// </summary>
        public bool ProdIsChecked
        {
            get => _prodIsChecked;
            set
            {
                // Setting this raises no change notice and informs no view model.
                _prodIsChecked = value;
            }
        }
        public ObservableCollection<ProdCover> ProductCovers
        {
            get => productCovers;
            set
            {
                productCovers = value;
                OnPropertyChanged(nameof(GrossPremium));
            }
        }

        public void RefreshView(IProductViewModel parentVm1)
        {
            OnPropertyChanged(nameof(GrossPremium));
            // A null parent still gets the GrossPremium notice; only the parent refresh is
            // skipped.
            if (parentVm1 != null)
            {
                parentVm1.RefreshVm("NetPremium");
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;
        void OnPropertyChanged([CallerMemberName] string name = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}
