// Stand-in for the TV's start-up tracker (Tizen.TV.System.DeviceTracker.STApi): the marks an app
// sets go to the log on standard error.
namespace Tizen.TV.System.DeviceTracker
{
    public static class STApi
    {
        public static int StartCall(string tag)
        {
            Tizen.Log.Debug("STApi", "StartCall " + tag);
            return 0;
        }
    }
}
