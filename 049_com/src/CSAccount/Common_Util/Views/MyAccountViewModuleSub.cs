/*
 * Builds an AppControl that launches the wizard application in group mode, with a config file path
 * and a setup type in its extra data. It also writes a flag to a vconf key. The two static helpers
 * share only the constants declared here.
 */
using Tizen.Applications;
using Tizen.TV.System;

namespace CSAccount.Common_Util.Views
{
    public class MyAccountViewModuleSub
    {
        public static readonly string URI = "uri";
        public static readonly string BNRConfig = "/usr/ug/ug-bnr-tv/config/wizard-bnr.json";
        public static readonly string Type = "type";
        public static readonly string SSOSetUP = "SSO_ALONE_SETUP";
        public static readonly string BNRShowVconf = "memory/sso/bnr_app_shown";

        public static AppControl AppControlForBnr()
        {
            AppControl control = new AppControl()
            {
                ApplicationId = Common_Data.WizardAPPNAME,
                Operation = AppControlOperations.Default,
                LaunchMode = AppControlLaunchMode.Group
            };
            // The launched wizard gets two extra-data entries: the config path under the "uri" key
            // and the setup type under the "type" key.
            control.ExtraData.Add(URI, BNRConfig);
            control.ExtraData.Add(Type, SSOSetUP);
            return control;
        }
        public static void SetBNRShowVconf(bool show)
        {
            // The flag is stored as a string: true becomes "1" and false becomes "0". Readers of
            // this key must compare against those strings.
            Vconf.SetString(BNRShowVconf, show ? "1" : "0");
        }
    }
}
