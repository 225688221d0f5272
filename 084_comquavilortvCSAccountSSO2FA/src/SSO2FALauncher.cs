/*
 * Opens one of the two-factor authentication pages from two entry points. LauncherInner serves
 * calls from inside the app and reads optional settings from a five-item tuple. Launch serves app
 * control requests and reads string extra data. Both pass into the static Launcher. Launcher packs
 * the account id, password, auto-login flag and a tuple of push flag, country code and terms into
 * PageParams, then picks the SMS, email or voice page.
 */
using System;
using CSAccount.Common_Util;
using Tizen.Applications;

namespace com.quavilor.tv.CSAccount.SSO2FA
{
    [LauncherInfo(ModuleLauncher.SSO2FA)]
    internal class SSO2FALauncher : ModuleLauncherBase
    {
        public override ModuleLaunchStatus LauncherInner(ModuleLauncherInput input)
        {
            SSOLogger.Start("");
            if (input != null)
            {
                SSOLogger.Info($"{input}");
                bool autoLogin = false;
                bool hasPush = false;
                MethodOf2FA pageType = MethodOf2FA.Sms;
                string countryCode = string.Empty;
                string terms = string.Empty;
                // If ExtInfo is not exactly this five-item tuple type, the `as` cast yields null
                // and the defaults above stay: no auto-login, no push, SMS page, empty country
                // code and terms.
                Tuple<bool, bool, MethodOf2FA, string, string> tuple = input.ExtInfo as Tuple<bool, bool, MethodOf2FA, string, string>;
                if (tuple != null)
                {
                    autoLogin = tuple.Item1;
                    hasPush = tuple.Item2;
                    pageType = tuple.Item3;
                    countryCode = tuple.Item4;
                    terms = tuple.Item5;
                }

                // input.Data is passed through as the password argument.
                Launcher(input.AccountId, input.Data, autoLogin, hasPush, pageType, countryCode, terms);
            }

            // COMPLETE is returned in every case, including null input and a page launch that
            // returns false.
            return ModuleLaunchStatus.COMPLETE;
        }

        public override void Launch(AppControlReceivedEventArgs e)
        {
            SSOLogger.Start("");
            try
            {
                if (e != null && e.ReceivedAppControl != null && e.ReceivedAppControl.ExtraData != null)
                {
                    // The TryGet results are not checked, so the launch goes ahead whichever keys
                    // are present.
                    e.ReceivedAppControl.ExtraData.TryGet(Common_Data.KEY_ACCOUNT_ID, out string userId);
                    e.ReceivedAppControl.ExtraData.TryGet(Common_Data.KEY_PAGE, out string value);
                    e.ReceivedAppControl.ExtraData.TryGet(Common_Data.KEY_PASSWORD, out string password);
                    e.ReceivedAppControl.ExtraData.TryGet(Common_Data.KEY_AUTOLOGIN, out string autoLogin);
                    SSOLogger.Info(userId + ", " + value + " " + autoLogin);

                    MethodOf2FA pageType = SSOUtil.EnumParse<MethodOf2FA>(value);

                    // Auto-login is on only when the extra exactly equals "True", the text
                    // bool.ToString() produces. Push is always true on this path, and country code
                    // and terms are empty.
                    bool launched = Launcher(userId, password, autoLogin == true.ToString(), true, pageType, "", "");
                    if (!launched)
                    {
                        SSOLogger.Err("Fail to launch 2FA page");
                    }
                }
            }
            catch (Exception exc)
            {
                // Any exception from parsing or launching is logged here and not rethrown.
                SSOLogger.Err(exc.GetType() + " : " + exc.Message + " : " + exc.StackTrace);
            }
        }

        public static bool Launcher(string accountId, string password, bool autoLogin, bool hasPush, MethodOf2FA pageType, string countryCode, string terms)
        {
            SSOLogger.Start($"{accountId}, {pageType} {autoLogin} {countryCode} {terms}");
            // Param4 packs push flag, country code and terms in that order, so the page reading it
            // must unpack the same Tuple<bool, string, string>.
            PageParams parameter = new PageParams()
            {
                Param1 = accountId,
                Param2 = password,
                Param3 = autoLogin,
                Param4 = new Tuple<bool, string, string>(hasPush, countryCode, terms),
            };
            // SMS is the fallback: any method other than Email or Voice opens the SMS page.
            ModulePages page = ModulePages.MULTI_SMS;
            if (pageType == MethodOf2FA.Email)
            {
                page = ModulePages.MULTI_EMAIL;
            }
            else if (pageType == MethodOf2FA.Voice)
            {
                page = ModulePages.MULTI_VOICE;
            }

            return PageManager.Instance.Launch(page, parameter, ModulePages.NONE);
        }
    }
}
