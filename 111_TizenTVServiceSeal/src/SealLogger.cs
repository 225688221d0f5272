namespace Tizen.TV.Service.Seal
{
    /// <summary>
    /// Logger class to write text to system log
    /// </summary>
    public static class SealLogger
    {
        /// <summary>
        /// Every line this class writes carries this tag, so all entries can be filtered together
        /// in the system log.
        /// </summary>
        private static string TAG = "sealayer#";

        /// <summary>
        /// write debug message as DLOG_INFO priority
        /// </summary>
        /// <param name="text">message content</param>
        /// <param name="file">file name automatically insert</param>
        /// <param name="member">method name automatically insert</param>
        /// <param name="line">line number automatically insert</param>
        /// <example>
        /// LOG("1234");
        /// </example>
        /// <seealso cref="D"/>
        /// <seealso cref="E"/>
        public static void D(string text, [global::System.Runtime.CompilerServices.CallerFilePath] string file = "", [global::System.Runtime.CompilerServices.CallerMemberName] string member = "", [global::System.Runtime.CompilerServices.CallerLineNumber] int line = 0)
        {
            // Caller file, member and line are filled in by the compiler at the call site; passing
            // them explicitly would overwrite them.
            InternalLog.Info(TAG, text, file, member, line);
        }

        /// <summary>
        /// write error message as DLOG_ERROR priority
        /// </summary>
        /// <param name="text">message content</param>
        /// <param name="file">file name automatically insert</param>
        /// <param name="member">method name automatically insert</param>
        /// <param name="line">line number automatically insert</param>
        /// <example>
        /// LOG("error message");
        /// </example>
        /// <seealso cref="D"/>
        /// <seealso cref="E"/>
        public static void E(string text, [global::System.Runtime.CompilerServices.CallerFilePath] string file = "", [global::System.Runtime.CompilerServices.CallerMemberName] string member = "", [global::System.Runtime.CompilerServices.CallerLineNumber] int line = 0)
        {
            // Writes at error priority, so these messages still show when info output is filtered
            // out.
            InternalLog.Error(TAG, text, file, member, line);
        }

        /// <summary>
        /// write log message as DLOG_ERROR priority
        /// </summary>
        /// <param name="text">message content</param>
        /// <param name="file">file name automatically insert</param>
        /// <param name="member">method name automatically insert</param>
        /// <param name="line">line number automatically insert</param>
        /// <seealso cref="D"/>
        /// <seealso cref="E"/>
        /// <example>
        /// LOG("log message");
        /// </example>
        public static void Log(string text, [global::System.Runtime.CompilerServices.CallerFilePath] string file = "", [global::System.Runtime.CompilerServices.CallerMemberName] string member = "", [global::System.Runtime.CompilerServices.CallerLineNumber] int line = 0)
        {
            // Also writes at error priority, the same as E; only the method name tells the two
            // apart.
            InternalLog.Error(TAG, text, file, member, line);
        }
    }
}
