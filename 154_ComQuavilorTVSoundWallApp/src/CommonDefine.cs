/*
 * Holds two mutable static settings: a mutex name string and a flag that starts as true.
 */
namespace Com.Quavilor.TV.SoundWallApp
{
    public class CommonDefine
    {
        public CommonDefine()
        {
        }

        public static string MY_MUTEX = "SoundWallAppMutex";
        public static bool sendPauseFlag = true;
    }
}
