/*
 * Holds the SDK version string that the plug-in factory logs, plus a metadata key constant.
 */
namespace Tizen.TV.Service.SAFSdk
{
    public static class CommonDefines
    {
        public const string SafSDKVersion = "1.21.09091";

        public const string META_KEY = "http://developer.quavilor.com/tizen/metadata/support-saf-external-";
    }
}
