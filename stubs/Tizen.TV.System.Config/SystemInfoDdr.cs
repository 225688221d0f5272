// Stand-in for the device's memory class in its system information (Tizen.TV.System.Config): the
// total DDR class that the feature configuration reports as a number
// (`com.quavilor/featureconf/ddr_memory_size`, 0 is none of them), ordered by size.
namespace Tizen.TV.System.Config
{
    /// <summary>The system information values (callers import its members).</summary>
    public static class SystemInfo
    {
    }

    /// <summary>The device's memory class.</summary>
    public enum SystemInfoDdrE
    {
        DDR_128 = 1,
        SYSTEM_INFO_DDR_E_256MB,
        DDR_512,
        DDR_1024,
        DDR_MINI,
    }
}
