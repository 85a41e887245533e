// Stand-in for the NuGet package Plugin.Permissions, with the member 001 calls: the Permission enum
// (Permission.Camera, passed to the app's own Helper.CheckAndGrantAccessPermission).
namespace Plugin.Permissions.Abstractions
{
    public enum Permission
    {
        Camera
    }
}
