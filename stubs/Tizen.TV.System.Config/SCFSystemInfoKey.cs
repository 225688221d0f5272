// Stand-in for the TV's model-configuration keys (Tizen.TV.System.Config.SCFSystemInfoKey): keys
// an app reads through system_info.GetBoolean by number. The native stand-in answers false for
// them.
namespace Tizen.TV.System.Config
{
    public enum SCFSystemInfoKey
    {
        COPY_TO_TV_SUPPORT_FOR_CHINA = 0x10000,
        VIEWCODE_360,
    }
}
