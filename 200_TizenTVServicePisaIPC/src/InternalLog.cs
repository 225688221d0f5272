namespace Tizen.TV.Service.Pisa.IPC
{
    /// <summary>
    /// The library's own log: each line goes to the platform log under the caller's tag.
    /// </summary>
    internal static class InternalLog
    {
        public static void Debug(string tag, string message)
        {
            Tizen.Log.Debug(tag, message);
        }

        public static void Info(string tag, string message)
        {
            Tizen.Log.Info(tag, message);
        }

        public static void Error(string tag, string message)
        {
            Tizen.Log.Error(tag, message);
        }
    }
}
