namespace OTPDebug
{
    /// <summary>
    /// The log of the OTP debug analysers: every line goes to the platform log under one tag.
    /// </summary>
    static class Logger
    {
        private const string LogTag = "OTPDebug";

        public static void Debug(string message)
        {
            Tizen.Log.Debug(LogTag, message);
        }

        public static void Error(string message)
        {
            Tizen.Log.Error(LogTag, message);
        }
    }
}
