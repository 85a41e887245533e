// Stand-in for the NuGet package Plugin.Fingerprint (fingerprint / biometric sensor), with the members 001 and 003
// call. The sensor answers what the host or a test sets in CrossFingerprint.Answer: null (the default) means the
// device has no usable sensor; Succeeded, Failed, UserCanceled or TooManyAttempts is what the next touch gives.
using System;
using System.Threading;
using System.Threading.Tasks;
using Plugin.Fingerprint.Abstractions;

namespace Plugin.Fingerprint
{
    public static class CrossFingerprint
    {
        public static IFingerprint Current { get; } = new Fingerprint();

        /// <summary>What the sensor answers; null (the default): no sensor available.</summary>
        public static FingerprintAuthenticationResultStatus? Answer { get; set; }

        class Fingerprint : IFingerprint
        {
            public Task<bool> IsAvailableAsync(bool allowAlternativeAuthentication = false)
            {
                return Task.FromResult(Answer.HasValue);
            }

            public Task<FingerprintAuthenticationResult> AuthenticateAsync(AuthenticationRequestConfiguration authRequestConfig, CancellationToken cancellationToken = default)
            {
                var status = Answer ?? FingerprintAuthenticationResultStatus.NotAvailable;
                Console.WriteLine("FINGERPRINT " + authRequestConfig.Title + ": " + authRequestConfig.Reason + " -> " + status);
                return Task.FromResult(new FingerprintAuthenticationResult { Status = status });
            }
        }
    }
}

namespace Plugin.Fingerprint.Abstractions
{
    public interface IFingerprint
    {
        Task<bool> IsAvailableAsync(bool allowAlternativeAuthentication = false);
        Task<FingerprintAuthenticationResult> AuthenticateAsync(AuthenticationRequestConfiguration authRequestConfig, CancellationToken cancellationToken = default);
    }

    public enum FingerprintAuthenticationResultStatus
    {
        Succeeded,
        Failed,
        UserCanceled,
        TooManyAttempts,
        NotAvailable
    }

    public class AuthenticationRequestConfiguration
    {
        public AuthenticationRequestConfiguration(string title, string reason)
        {
            Title = title;
            Reason = reason;
        }

        public string Title { get; }
        public string Reason { get; }
        public bool AllowAlternativeAuthentication { get; set; }
        public bool UseDialog { get; set; } = true;
    }

    public class FingerprintAuthenticationResult
    {
        public bool Authenticated => Status == FingerprintAuthenticationResultStatus.Succeeded;
        public FingerprintAuthenticationResultStatus Status { get; set; }
    }
}
