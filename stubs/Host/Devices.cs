// What the package stand-ins' devices answer, as the `photo`, `finger` and `answer` commands set it.
// Out of the build (Host.csproj) until stubs/Packages has these members.
partial class Program
{
    static partial void SetPhoto(string path) => Plugin.Media.CrossMedia.NextPhotoPath = path;
    static partial void SetFinger(bool ok) => Plugin.Fingerprint.CrossFingerprint.Authenticates = ok;
    static partial void SetAnswer(string answer) => Acr.UserDialogs.UserDialogs.NextAnswer = answer;
}
