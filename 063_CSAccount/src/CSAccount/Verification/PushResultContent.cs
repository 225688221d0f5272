/*
 * Carries six string fields of a push result, including requireSetUserPassword as a string rather
 * than a bool.
 */
using CSAccount.Common_Util;

namespace CSAccount.Verification
{
    public class PushResultContent
    {
        public string authKey { get; set; }
        public string emailType { get; set; }
        public string guid { get; set; }
        public string state { get; set; }
        public string nonce { get; set; }
        public string requireSetUserPassword { get; set; }
    }
}
