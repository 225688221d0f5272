/*
 * Holds the vconf key that IoT readiness is read from and watched on.
 */
namespace Tizen.TV.LCC.Common.Mobile
{
    public static class VconfKeys
    {
        public static readonly string IOT_THING_STATUS = "memory/iot/thing/thing_status";
    }
}
