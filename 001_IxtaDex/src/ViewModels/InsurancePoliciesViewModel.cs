/*
 * Loads the signed-in user's policies once, when the view model is built, and shows them narrowed
 * by the last search text. LoadPoliciesAsync fills allPolicies and then filters again, so text
 * typed while the load was running still applies. ExecuteFilterCommand always rebuilds Policies
 * from the full list, never from the current matches. IsBusy stays true for the whole load.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using IxtaDex.Services;
using Xamarin.Forms;

namespace IxtaDex.ViewModels
{
    /// <summary>
    /// The signed-in user's policies for the find-policy page; FilterCommand keeps those whose
    /// policy number, plan, registration, make or model holds the search text.
    /// </summary>
    public partial class InsurancePoliciesViewModel : BaseViewModel
    {
        List<PolicyFetchItem> allPolicies = new List<PolicyFetchItem>();
        ObservableCollection<PolicyFetchItem> policies = new ObservableCollection<PolicyFetchItem>();
        string searchText;

        public ObservableCollection<PolicyFetchItem> Policies { get => policies; set => SetProperty(ref policies, value); }

        public ICommand FilterCommand { get; private set; }

        public InsurancePoliciesViewModel()
        {
            FilterCommand = new Command<string>(ExecuteFilterCommand);
            // The task is discarded without awaiting. LoadPoliciesAsync logs its own failures, so
            // none reach the constructor.
            _ = LoadPoliciesAsync();
        }

        async Task LoadPoliciesAsync()
        {
            IsBusy = true;
            try
            {
                PolicyFetchResponse response = await new PolicyService().FetchPolicyAsync(Convert.ToString(Helpers.Settings.UserId));
                // A failed reply or null data gives an empty list, so filtering never meets null.
                allPolicies = response.Successful && response.Data != null ? response.Data : new List<PolicyFetchItem>();
                // This reapplies the text kept by the last filter. A null text shows every policy.
                ExecuteFilterCommand(searchText);
            }
            catch (Exception ex)
            {
                Shared.Helpers.Error.LogError(ex);
            }
            finally
            {
                IsBusy = false;
            }
        }

        void ExecuteFilterCommand(string text)
        {
            searchText = text;
            IEnumerable<PolicyFetchItem> found = allPolicies;
            if (!string.IsNullOrWhiteSpace(text))
            {
                string wanted = text.Trim();
                // This is a case-insensitive substring match on the trimmed text, and null fields
                // are skipped. For example, "gold" matches plan "Premium Gold".
                found = allPolicies.Where(p => new[] { p.PolicyNo, p.Plan, p.Registration, p.VehicleMake, p.Model }
                                   .Any(field => field != null && field.IndexOf(wanted, StringComparison.OrdinalIgnoreCase) >= 0));
            }
            // A new collection replaces Policies each time.
            Policies = new ObservableCollection<PolicyFetchItem>(found);
        }
    }
}
