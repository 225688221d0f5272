/*
 * A fixed list of wizard mode names and a membership test over it.
 */
using System;
using System.Linq;
using Tizen.Applications;

namespace CSAccount.Common_Util
{
    public static class WizardTypeMode
    {
        public static readonly string[] types = { "PNP_SETUP",
                                                   "INITIAL_SETUP",
                                                   "MOBILE_INITIAL_SETUP",
                                                   "SMARTHUB_SETUP",
                                                   "TV_SETUP",
                                                   "TERMS_SETUP",
                                                   "HOTPLUG_SETUP",
                                                   "FULL_SSO_SETUP" };

        /// <summary>
        /// Exact, case-sensitive match against the list: "TV_SETUP" gives true, but "tv_setup" or
        /// "TV_SETUP " with a trailing space gives false.
        /// </summary>
        public static bool IsBelong(string key)
        {
            SSOLogger.Info(key);
            if (types.Contains(key)) return true;
            return false;
        }
    }
}
