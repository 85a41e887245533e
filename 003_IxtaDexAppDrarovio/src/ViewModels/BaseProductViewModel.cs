/*
 * Keeps the premium summary for a list of scheme products in step with which products are checked.
 * ReCalculatePremium finds a product by code and copies the gross premium of the relevant checked
 * product into NetPremium and ProdSelInfo. It then has that product recalculate itself and raises
 * change notifications so bound views refresh. FindUpdateProdCover passes this view model to
 * RefreshView on the list entry whose code matches a cover's product code. Each lookup by code
 * takes the first match and does nothing when no entry matches.
 */
using IxtaDex.App.Drarovio.CustomClasses;
using IxtaDex.Shared.AppEntities;
using System.Linq;

namespace IxtaDex.App.Drarovio.ViewModels
{
    public class BaseProductViewModel : BaseViewModel, IProductViewModel
    {


        private double netPremium;
        public double NetPremium
        {
            get { return netPremium; }
            set
            {
                netPremium = value;
                OnPropertyChanged(nameof(NetPremium));
            }
        }

        private ProductSummaryNew _prodSelInfo;
        public ProductSummaryNew ProdSelInfo
        {
            get
            {
                // Falls back to a new empty summary that is not stored, so each read while the
                // field is null yields a separate instance.
                if (_prodSelInfo is null)
                {
                    return new ProductSummaryNew();
                }
                return _prodSelInfo;
            }
            set
            {
                _prodSelInfo = value;
                OnPropertyChanged(nameof(ProdSelInfo));
            }
        }

        private System.Collections.ObjectModel.ObservableCollection<SchemeApplProductsList> lstSchemeApplProducts;
        public System.Collections.ObjectModel.ObservableCollection<SchemeApplProductsList> LstSchemeApplProducts
        {
            get
            {
                // The constructor creates the list, so the unstored empty collection below is
                // returned only after the property has been set to null.
                if (!(lstSchemeApplProducts is null))
                {
                    return lstSchemeApplProducts;
                }
                return new System.Collections.ObjectModel.ObservableCollection<SchemeApplProductsList>();
            }
            set
            {
                lstSchemeApplProducts = value;
                OnPropertyChanged(nameof(LstSchemeApplProducts));
            }
        }

        public BaseProductViewModel()
        {
            lstSchemeApplProducts = new System.Collections.ObjectModel.ObservableCollection<SchemeApplProductsList>();
        }

        /// <summary>
        /// RE-CALCULATING premium for Relative Products
        /// </summary>
        public void FindUpdateProdCover(ProdCover objProdCvr)
        {
            if (!(objProdCvr is null))
            {
                // Matches the cover's CvrProdCode against each entry's ProdCode and refreshes only
                // the first hit.
                SchemeApplProductsList _objProdList = LstSchemeApplProducts.Where(x => x.ProdCode == objProdCvr.CvrProdCode).FirstOrDefault();
                _objProdList?.RefreshView(this);
            }
        }

        /// <summary>
        /// RE-CALCULATING PREMIUM FOR SELECTED PRODUCT ONLY
        /// </summary>
        public void ReCalculatePremium(string pProdCode)
        {
            SchemeApplProductsList _prodList = LstSchemeApplProducts.Where(x => x.ProdCode == pProdCode).FirstOrDefault();
            if (!(_prodList is null))
            {
                // A checked product becomes the selection itself, and its gross premium becomes
                // the net premium.
                if (_prodList.ProdIsChecked)
                {
                    NetPremium = _prodList.GrossPremium;
                    ProdSelInfo.GrossPremium = _prodList.GrossPremium;
                    ProdSelInfo.SelProdCode = _prodList.ProdCode;
                }
                else
                {
                    // Falls back to any other checked product. For example, if A is checked with
                    // gross 120 and B is not, ReCalculatePremium("B") sets NetPremium to 120 and
                    // SelProdCode to "A".
                    SchemeApplProductsList _prodListSel = LstSchemeApplProducts.Where(x => x.ProdIsChecked && x.ProdCode != pProdCode).FirstOrDefault();
                    if (_prodListSel != null)
                    {
                        NetPremium = _prodListSel.GrossPremium;
                        ProdSelInfo.GrossPremium = _prodListSel.GrossPremium;
                        ProdSelInfo.SelProdCode = _prodListSel.ProdCode;
                    }
                    else
                    {
                        // With nothing checked, the summary is cleared to zero premium and no
                        // selected code.
                        NetPremium = 0;
                        ProdSelInfo.GrossPremium = 0;
                        ProdSelInfo.SelProdCode = null;
                    }
                }
                // CalcPremium runs only after the summary fields above have been assigned, and the
                // notifications follow so views read the final state.
                _prodList.CalcPremium();
                OnPropertyChanged(nameof(ProdSelInfo));
                OnPropertyChanged(nameof(NetPremium));
            }
        }

        /// <summary>
        /// RE-CALCULATING premium for Relative Products
        /// </summary>
        public void ReCalculatePremium(string pProdCode, string pCoverCode)
        {
            SchemeApplProductsList _objProdList = LstSchemeApplProducts.Where(x => x.ProdCode == pProdCode).FirstOrDefault();
            if (!(_objProdList is null))
            {
                // Unlike the single-argument overload, an unchecked product leaves NetPremium and
                // ProdSelInfo untouched.
                if (_objProdList.ProdIsChecked)
                {
                    NetPremium = _objProdList.GrossPremium;
                    ProdSelInfo.GrossPremium = _objProdList.GrossPremium;
                    ProdSelInfo.SelProdCode = _objProdList.ProdCode;
                    OnPropertyChanged(nameof(ProdSelInfo));
                    OnPropertyChanged(nameof(NetPremium));
                }
                _objProdList.CalcPremium();

                // Notifies bindings that use the name GrossPremium on this view model.
                OnPropertyChanged("GrossPremium");
                OnPropertyChanged("GrossPremium");
            }
        }

        /// <summary>
        /// Refreshing the UI
        /// </summary>
        public void RefreshVm(string name)
        {
            // Lets outside code raise a change notification for any property name.
            OnPropertyChanged(name);
        }

        public void RefreshVm(string name, string pProdCode)
        {
            OnPropertyChanged(name);
        }
    }
}
