/*
 * Lists eight setup type names and lets callers test a key against them. IsBelong logs the key and
 * returns true only for an exact, case-sensitive match.
 */
using System;
using System.Linq;
using System.Security.Cryptography;

using Tizen.Applications;
using Tizen.Content.MediaContent;
using Tizen.Security;
using Tizen.TV.Service.Sso;

namespace NudgeService.Common
{
    public static class WizardTypeMode
    {
        //the value is tizen.wizard appcontrol data type
        public static readonly string[] types = new string[]
        {
            "PNP_SETUP",
            "INITIAL_SETUP",
            "MOBILE_INITIAL_SETUP",
            "SMARTHUB_SETUP",
            "TV_SETUP",
            "TERMS_SETUP",
            "HOTPLUG_SETUP",
            "FULL_SSO_SETUP"
        };

        public static bool IsBelong(string key)
        {
            Logger.Info(key);
            // Uses a LINQ Contains lookup over the array, so a null key or a key with different
            // casing returns false.
            if (types.Contains(key))
            {
                return true;
            }
            return false;
        }
    }
}
