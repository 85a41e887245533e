// What the package stand-ins' devices answer, as the `photo`, `finger` and `answer` commands set it.
partial class Program
{
    static partial void SetPhoto(string path) => Plugin.Media.CrossMedia.PhotoPath = path;
    static partial void SetFinger(bool ok) => Plugin.Fingerprint.CrossFingerprint.Answer =
        ok ? Plugin.Fingerprint.Abstractions.FingerprintAuthenticationResultStatus.Succeeded
           : Plugin.Fingerprint.Abstractions.FingerprintAuthenticationResultStatus.Failed;
    static partial void SetAnswer(string answer) => Acr.UserDialogs.UserDialogs.NextAnswer = answer;
}
