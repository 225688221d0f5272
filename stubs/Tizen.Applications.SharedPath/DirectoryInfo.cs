// Stand-in for the platform's shared paths (Tizen.Applications.SharedPath.DirectoryInfo): the
// owner's home that holds the device-wide share/ folder; the setting path.shared moves it (default
// /opt/usr/home/owner, as the apps name its share/ folder).
namespace Tizen.Applications.SharedPath
{
    public static class DirectoryInfo
    {
        public static string Shared => StubHost.Host.Setting("path.shared", "/opt/usr/home/owner");
    }
}
