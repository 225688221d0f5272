/*
 * Holds the log tag that SSOLogger passes with every log line.
 */
namespace CSAccount.Common_Util
{
    public class Common_Log
    {
        public static readonly string LOG_TAG = "CSACCOUNT";
    }
}
