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

        public static int OperationCall(string tag)
        {
            Tizen.Log.Debug("STApi", "OperationCall " + tag);
            return 0;
        }

        public static int StartCall(string tag, SCType type)
        {
            Tizen.Log.Debug("STApi", "StartCall " + tag + " " + type);
            return 0;
        }

        /// <summary>A mark with a text of its own (the multi-view plug-in's app and source).</summary>
        public static int OperationCallString(string tag, string text, SCType type)
        {
            Tizen.Log.Debug("STApi", "OperationCall " + tag + " " + text + " " + type);
            return 0;
        }
    }

    /// <summary>The scenario a mark belongs to (none: the common start-up one).</summary>
    public enum SCType
    {
        NONE,
    }
}
