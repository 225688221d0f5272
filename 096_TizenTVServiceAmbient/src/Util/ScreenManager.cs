namespace Tizen.TV.Service.Ambient.Util
{
    /// <summary>
    /// The ambient screen's settings a content app may change: the light level (lux) under which
    /// a light app's screen counts as dark.
    /// </summary>
    public static class ScreenManager
    {
        private static int luxLimit;

        public static void SetLuxLimit(int value)
        {
            luxLimit = value;
            StandardLog.I($"Lux limit : {value}");
        }
    }
}
