/*
 * Fetches the stored policy pPolUid, then the vehicle named by its PolOwnVehCd, and copies their
 * fields into the summary's display properties. Premiums are split: the RSA and RAC cover sums are
 * shown apart, and the rest of the net premium is shown without them. A missing reply leaves the
 * properties as they were, and any exception is logged.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using IxtaDex.Custom;
using IxtaDex.Services;
using IxtaDex.Shared.Entities;
using IxtaDex.Shared.Models;

namespace IxtaDex.ViewModels
{
    public partial class SummaryViewModel
    {
        /// <summary>
        /// Shows the stored policy pPolUid: its cover and period, vehicle, driver and premiums, and whether it is paid
        /// (Pay shows while it is not); its files can be downloaded once it is stored. The details start open.
        /// </summary>
        public async Task LoadPolicyAsync()
        {
            try
            {
                ApiResponse<MobtPolicy> response = await ServiceCallAsync.GetAsync<ApiResponse<MobtPolicy>>("GetMobtPolicy", "id", pPolUid.ToString(CultureInfo.InvariantCulture));
                // A null, failed or empty reply returns before anything is set.
                if (response == null || response.IsError || response.Result == null)
                    return;

                MobtPolicy policy = Policy = response.Result;
                // A policy with no vehicle code asks for "0". A null vehicle leaves make, model,
                // colour and chassis null.
                MobtVehicle vehicle = await ApiHttp.GetJsonAsync<MobtVehicle>("/api/Vehicle/" + Uri.EscapeDataString(policy.PolOwnVehCd ?? "0"));
                // This adds the CovSi of every cover row with the code, counting null amounts as
                // 0. A policy with no cover list gives 0.
                double Cover(string code) => policy.PolCov?.Where(c => c.CovCode == code).Sum(c => c.CovSi ?? 0) ?? 0;
                // Invariant culture keeps a dot as the separator with two decimals, so 12.5
                // becomes "12.50".
                string Money(double amount) => amount.ToString("0.00", CultureInfo.InvariantCulture);

                PolType = policy.PolTypCrcdPdscp;
                PolFmDt = policy.PolPolFmDt?.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture);
                PolToDt = policy.PolPolToDt?.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture);
                PolFmTm = policy.MobtBarcode?.BarStartTime?.ToString(@"hh\:mm", CultureInfo.InvariantCulture);
                PolToTm = policy.MobtBarcode?.BarBolackYn?.ToString(@"hh\:mm", CultureInfo.InvariantCulture);
                PolPeriodDays = policy.PolPeriodPdscp;
                VehicleNumber = policy.PolVehPlateSerial;
                VehicleNation = policy.PolVehNationDscp;
                VehicleType = policy.PolVehPlateTypeDscp;
                VehicleMake = vehicle?.VehMake;
                VehicleModel = vehicle?.VehModel;
                VehicleColor = vehicle?.VehColor;
                ChassisNo = vehicle?.VehChasisNo;
                DriverName = policy.PolDrvIdDscp;
                DriverNation = policy.PolAssrNation;
                DriverId = policy.PolAssrCivilId;
                Mobile = policy.PolAssrMobile;
                Email = policy.PolAssrEmail;
                RsaPremium = Money(Cover("RSA"));
                RacPremium = Money(Cover("RAC"));
                // This is the net premium less the RSA and RAC sums. For example, 100 − 10 − 5
                // gives "85.00".
                PremWOService = Money(policy.PolNetFcPrem - Cover("RSA") - Cover("RAC"));
                VatAmount = Money(policy.PolNetPremFcVat);
                // This is the net premium plus VAT. For example, 100 + 5 gives "105.00".
                NetPremium = Money(policy.PolNetFcPrem + policy.PolNetPremFcVat);
                // An issue date counts as paid. The Pay button shows only when there is none.
                PayStatus = policy.PolIssDt != null ? "Paid" : "Unpaid";
                ShowPayButton = policy.PolIssDt == null;
                ShowDownloadButton = true;
                ShowInsuranceDetailStack = ShowVehicleDetailStack = ShowDriverDetailStack = true;
            }
            catch (Exception ex)
            {
                // Failures in either call or in the mapping are logged, not rethrown. Properties
                // set before the failure keep their new values.
                ExecuteLogException(ex);
            }
        }
    }
}
