/*
 * Groups a product's covers by being a list of ProdCover itself, and holds at most one parent view
 * model: the one passed to whichever constructor built it. GrossPremium is recomputed from the
 * list on every read, so bound views see a new total only when RefreshView raises the change.
 * Checking the product and RefreshView ask the parent to refresh "ProdSelInfo" only when it is a
 * TransMotorViewModel; lists built for the other view models keep their parent without calling it.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using IxtaDex.App.Drarovio.ViewModels;
using IxtaDex.Shared.AppEntities;

namespace IxtaDex.App.Drarovio.CustomClasses
{
    public class ProductList : List<ProdCover>, INotifyPropertyChanged
    {
        private TransMotorViewModel parentVm;
        private TransHomeViewModel parentVmHme;
        private TransDomesticWorkersViewModel parentVmDM;
        private PleasureBoatViewModel parentVmPB;
        private TransTravelViewModel parentVmTrvl;
        private bool _prodIsChecked;
        public string ProdCode { get; set; }
        public string ProductName { get; set; }
        public string ProdStyleClass
        {
            get
            {
                // Any code other than "10001", including a null ProdCode, yields "highlight".
                return ProdCode != "10001" ? "highlight" : "normal";
            }
        }

        /// <summary>
        /// Getting the Sum of the selected premium values
        /// </summary>
        public double GrossPremium
        {
            get
            {
                // Unselected covers and covers flagged "IB" are skipped: for covers (100,
                // selected), (50, selected, "IB") and (30, unselected) the result is 100; an empty
                // list gives 0.
                return ProductCovers.Where(y => y.CvrFlag != "IB" && y.SelectedYn).Sum(x => x.CvrPremFc);
            }
        }

        public ProductList(TransMotorViewModel viewModel)
        {
            parentVm = viewModel;
        }

        public ProductList(PleasureBoatViewModel viewModel)
        {
            parentVmPB = viewModel;
        }

        public ProductList(TransHomeViewModel viewModel)
        {
            parentVmHme = viewModel;
        }

        public ProductList(TransDomesticWorkersViewModel viewModel)
        {
            parentVmDM = viewModel;
        }

        public ProductList(TransTravelViewModel viewModel)
        {
            parentVmTrvl = viewModel;
        }

        /// <summary>
        /// Pick the Product  based  on user selection
        /// </summary>
        public bool ProdIsChecked
        {
            get => _prodIsChecked;
            set
            {
                _prodIsChecked = value;
                if (parentVm != null)
                {
                    if (_prodIsChecked)
                    {
                        // Passing ProdCode tells the parent which product is now selected; the
                        // unchecked branch leaves it out.
                        parentVm.RefreshVm("ProdSelInfo", ProdCode);
                    }
                    else
                    {
                        parentVm.RefreshVm("ProdSelInfo");

                    }
                }
            }
        }
        /// <summary>
        /// Returns this instance, so changes made through ProductCovers change the list itself.
        /// </summary>
        public List<ProdCover> ProductCovers => this;

        public void RefreshView()
        {
            OnPropertyChanged(nameof(GrossPremium));
            if (parentVm != null)
            {
                parentVm.RefreshVm("ProdSelInfo");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        void OnPropertyChanged([CallerMemberName] string name = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

    }
}
