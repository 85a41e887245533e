/*
 * Sorts the signed-in user's fetched policies into three observable lists (active, pending and
 * expired) for the view to bind to, and turns a tap on a list entry into opening that policy's
 * details. FetchPolicyListAsync calls the policy service with the stored user id and, on success,
 * replaces all three collections at once. Each command shows a loading dialog, finds the tapped
 * item in its own list, awaits OpenDetailsAsync and then hides the dialog. The commands are built
 * in the constructor, so they exist before any binding reads them.
 */
#pragma warning disable CS8618, CS8622

namespace IxtaDex.ViewModels
{
    using System;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Net.Http;
    using System.Threading.Tasks;
    using System.Windows.Input;
    using IxtaDex.Models;
    using IxtaDex.Shared;
    using IxtaDex.Shared.Entities;
    using IxtaDex.Shared.Models;
    using IxtaDex.Shared.Utility;
    using IxtaDex.Tools;
    using IxtaDex.Views.Insurance.MotorInsurance;
    using Newtonsoft.Json;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    public partial class PolicyListViewModel : BaseViewModel
    {
        /// <summary>
        /// These stay null until the first successful fetch, and afterwards are only ever replaced
        /// as whole collections through their properties.
        /// </summary>
        private ObservableCollection<MobPolicy> activePolicyList;
        private ObservableCollection<MobPolicy> pendingPolicyList;
        private ObservableCollection<MobPolicy> expiredPolicyList;
        private ICommand activeListItemSelectedCommand;
        private ICommand pendingListItemSelectedCommand;
        private ICommand renewTappedCommand;

        public ObservableCollection<MobPolicy> ActivePolicyList
        {
            get
            {
                return this.activePolicyList;
            }

            set
            {
                this.SetProperty(ref this.activePolicyList, value);
            }
        }

        public ObservableCollection<MobPolicy> PendingPolicyList
        {
            get
            {
                return this.pendingPolicyList;
            }

            set
            {
                this.SetProperty(ref this.pendingPolicyList, value);
            }
        }

        public ObservableCollection<MobPolicy> ExpiredPolicyList
        {
            get
            {
                return this.expiredPolicyList;
            }

            set
            {
                this.SetProperty(ref this.expiredPolicyList, value);
            }
        }

        public PolicyListViewModel()
        {
            // Each Command<MobPolicy> hands its bound command parameter, the tapped policy,
            // straight to its handler.
            this.ActiveListItemSelectedCommand = new Command<MobPolicy>(this.ExecuteActiveListItemSelectedCommand);
            this.PendingListItemSelectedCommand = new Command<MobPolicy>(this.ExecutePendingListItemSelectedCommand);
            this.RenewTappedCommand = new Command<MobPolicy>(this.ExecuteRenewTappedCommand);
        }

        public ICommand ActiveListItemSelectedCommand
        {
            get
            {
                return this.activeListItemSelectedCommand;
            }

            private set
            {
                this.activeListItemSelectedCommand = value;
            }
        }

        public ICommand PendingListItemSelectedCommand
        {
            get
            {
                return this.pendingListItemSelectedCommand;
            }

            private set
            {
                this.pendingListItemSelectedCommand = value;
            }
        }

        public ICommand RenewTappedCommand
        {
            get
            {
                return this.renewTappedCommand;
            }

            private set
            {
                this.renewTappedCommand = value;
            }
        }

        private async void ExecuteActiveListItemSelectedCommand(MobPolicy item)
        {
            var progressDialog = Acr.UserDialogs.UserDialogs.Instance.Loading(AppResources.Please_Wait, null, null, true, Acr.UserDialogs.MaskType.Clear);
            await Task.Delay(0);
            // FirstOrDefault with == uses whatever equality MobPolicy defines. It yields the
            // matching entry, or null when the item is not in the active list, and that result
            // goes to OpenDetailsAsync unchanged.
            var policy = this.activePolicyList.FirstOrDefault(p => p == item);
            await this.OpenDetailsAsync(policy);
            // The dialog is hidden only after the details call has finished, so it covers the
            // whole navigation.
            progressDialog.Hide();
        }

        private async void ExecutePendingListItemSelectedCommand(MobPolicy item)
        {
            var progressDialog = Acr.UserDialogs.UserDialogs.Instance.Loading(AppResources.Please_Wait, null, null, true, Acr.UserDialogs.MaskType.Clear);
            await Task.Delay(0);
            // The lookup uses the pending list, so an item that only appears in another list
            // resolves to null here.
            var policy = this.pendingPolicyList.FirstOrDefault(p => p == item);
            await this.OpenDetailsAsync(policy);
            progressDialog.Hide();
        }

        private async void ExecuteRenewTappedCommand(MobPolicy item)
        {
            var progressDialog = Acr.UserDialogs.UserDialogs.Instance.Loading(AppResources.Please_Wait, null, null, true, Acr.UserDialogs.MaskType.Clear);
            await Task.Delay(0);
            // Renewal taps are resolved against the expired list and then open details the same
            // way as the other two commands.
            var policy = this.expiredPolicyList.FirstOrDefault(p => p == item);
            await this.OpenDetailsAsync(policy);
            progressDialog.Hide();
        }

        private async Task FetchPolicyListAsync(MobtVehicle MobtVehicle)
        {
            var progressDialog = Acr.UserDialogs.UserDialogs.Instance.Loading(AppResources.Please_Wait, null, null, true, Acr.UserDialogs.MaskType.Clear);

            // The numeric user id from settings is turned into a string for the request.
            var fetchPolicyResponse = await Services.FetchPolicyAsync(Convert.ToString(Helpers.Settings.UserId));
            // On failure the dialog is closed and the three lists keep their earlier contents, or
            // stay null if no fetch has succeeded yet.
            if (!fetchPolicyResponse.Successful)
            {
                progressDialog.Hide();
                return;
            }

            var policyList = fetchPolicyResponse.Data;
            // This is an exact, case-sensitive match, so "Active" or "active " does not land here.
            this.ActivePolicyList = policyList.Where(x => x.Status == "ACTIVE").Select(item =>
            {
                var status = new PolicyExpirationStatus();
                // A null expiry status becomes an empty string, which fails to parse. On any
                // failed parse, status ends up as the enum's zero value instead of causing an
                // error.
                Enum.TryParse<PolicyExpirationStatus>(item.PolicyExpiryStatus ?? string.Empty, out status);
                // The two false arguments are fixed for every list. Only the parsed status and the
                // copied item fields vary.
                return new MobPolicy(
                    item.StartDate,
                    item.EndDate,
                    item.PolicyNo,
                    item.Plan,
                    item.Premium,
                    item.Status,
                    false,
                    status,
                    item.Registration,
                    false,
                    item.VehicleMake,
                    item.Model,
                    item.TpinExpired);
            }).ToObservableCollection();
            // A record counts as pending only when it has no status and its PolicyNo is exactly
            // the empty string. A null PolicyNo is excluded. A record with any other status, such
            // as "CANCELLED", appears in none of the three lists.
            this.PendingPolicyList = policyList.Where(x => string.IsNullOrEmpty(x.Status) && x.PolicyNo == string.Empty).Select(item =>
            {
                var status = new PolicyExpirationStatus();
                Enum.TryParse<PolicyExpirationStatus>(item.PolicyExpiryStatus ?? string.Empty, out status);
                return new MobPolicy(
                    item.StartDate,
                    item.EndDate,
                    item.PolicyNo,
                    item.Plan,
                    item.Premium,
                    item.Status,
                    false,
                    status,
                    item.Registration,
                    false,
                    item.VehicleMake,
                    item.Model,
                    item.TpinExpired);
            }).ToObservableCollection();
            // Expired uses the same exact match as active. Both status filters run over the same
            // response data, and each list is built from new MobPolicy instances.
            this.ExpiredPolicyList = policyList.Where(x => x.Status == "EXPIRED").Select(item =>
            {
                var status = new PolicyExpirationStatus();
                Enum.TryParse<PolicyExpirationStatus>(item.PolicyExpiryStatus ?? string.Empty, out status);
                return new MobPolicy(
                    item.StartDate,
                    item.EndDate,
                    item.PolicyNo,
                    item.Plan,
                    item.Premium,
                    item.Status,
                    false,
                    status,
                    item.Registration,
                    false,
                    item.VehicleMake,
                    item.Model,
                    item.TpinExpired);
            }).ToObservableCollection();
            // The dialog is closed only after all three properties have been assigned.
            progressDialog.Hide();
            return;
        }
    }
}
