/*
 * Wraps the Tizen TV CMS service for the account app. Each call first checks that both CMS
 * packages are installed, then creates a fresh Cms object and forwards the request. Missing
 * packages or an exception become a false or empty result after logging. Agreement requests take
 * two callbacks: the check callback gets the raw response string, while the action callback's JSON
 * is first parsed into a method result and a mandatory-agreed value. SupportAdv reads the
 * configuration through GetConsfig and looks for two feature tokens in it.
 */
using System;
using Tizen.Applications;
using Tizen.TV.Service.Cms;

namespace CSAccount.Common_Util
{
    /// <summary>
    /// Receives the raw response string from a CMS call and the object the call hands back with it.
    /// </summary>
    public delegate void CMSCallback(string res, object obj);

    /// <summary>
    /// Receives an action response already split by CallbackInvoke into its method result and
    /// mandatory-agreement value; either may be null if the JSON lacks them or does not parse into
    /// an object.
    /// </summary>
    public delegate void CMSBundleCallback(string res, string agree, object obj);

    /// <summary>
    /// Shape of a CMS action response: GetResult fills it from JSON, and ReqeustAccountAgreement
    /// serializes one as its failure reply.
    /// </summary>
    public class CMSActionResult
    {
        public static readonly string SUCCESS = "success";
        public static readonly string FAIL = "fail";

        public class Result
        {
            public bool result { get; set; }
        }

        public string request_type { get; set; } = string.Empty;

        public Result result { get; set; } = new Result();
        public string stat { get; set; } = string.Empty;
        string timestamp = string.Empty;
        string uniqueKey = string.Empty;

        /// <summary>
        /// Only an exception during parsing produces the FAIL fallback; whatever Json_Util returns
        /// otherwise, including null, is logged and passed through.
        /// </summary>
        public static CMSActionResult GetResult(string res)
        {
            try
            {
                CMSActionResult rst = Json_Util.Deserialize<CMSActionResult>(res);
                SSOLogger.Info($"{rst}");
                return rst;
            }
            catch (Exception e)
            {
                SSOLogger.Err($"{e.Message} {e.StackTrace}");
            }
            // The nested initializer sets the flag on the Result instance already created by the
            // property initializer, so result.result can be read without a null check.
            return new CMSActionResult { result = { result = false }, stat = FAIL };
        }

        public override string ToString()
        {
            return $"{request_type} : Result {result?.result} {timestamp} {uniqueKey}";
        }
    }

    public class CMSAPIWrapper
    {
        public static readonly String DONE = "DONE";
        public static readonly String ABORTED = "ABORTED";
        public static readonly string CZADV = "CZADV";
        public static readonly string ADVPN = "ADVPN";

        public static CMSAPIWrapper _Instance = new CMSAPIWrapper();

        public static CMSAPIWrapper Instance => _Instance;

        /// <summary>
        /// Each call constructs a new Cms object just to run InitializePisa; the returned boolean
        /// is logged and passed back.
        /// </summary>
        public static bool Init()
        {
            bool ret = new Cms().InitializePisa();
            SSOLogger.Info($"cms initialize {ret}");
            return ret;
        }

        /// <summary>
        /// Both the web app and the daemon package must be installed; the public calls below skip
        /// Cms entirely and take their empty or false path when either one is missing.
        /// </summary>
        private static bool HasCMSApps()
        {
            if (SSOUtil.IsAppInstalledByPkgManager(Common_Data.CMSWEBAPP_PKGID) && SSOUtil.IsAppInstalledByPkgManager(Common_Data.CMSDAEMON_PKGID))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// A null or empty response is dropped, so cb is never called for it; otherwise the JSON is
        /// parsed and its two fields are forwarded, as nulls if parsing yields no object.
        /// </summary>
        private static void CallbackInvoke(CMSBundleCallback cb, string res, object data)
        {
            if (!string.IsNullOrEmpty(res))
            {
                MethodBundleResult result = Json_Util.Deserialize<MethodBundleResult>(res);
                cb?.Invoke(result?.MethodResult, result?.MandantoryAgreed, data);
            }
        }

        /// <summary>
        /// Returns whatever Cms.CheckAgreementForLogin returns, or false when the packages are
        /// missing or the call throws; in those cases neither callback is invoked here.
        /// </summary>
        public static bool CheckAgreementForLogin(string guid, string sspDomain, string countryCode, CMSCallback checkCB, CMSBundleCallback actionCB, object data)
        {
            SSOLogger.Start($"{guid} {sspDomain} {countryCode}");
            try
            {
                if (HasCMSApps())
                {
                    return new Cms().CheckAgreementForLogin(guid, sspDomain, countryCode, (res, obj) =>
                    {
                        checkCB?.Invoke(res, obj);
                    }, (res, obj) =>
                    {
                        CallbackInvoke(actionCB, res, obj);
                    }, data);
                }
            }
            catch (Exception ex)
            {
                SSOLogger.Err(ex.Message);
            }
            return false;
        }

        /// <summary>
        /// Returns the configuration JSON only when GetConfig reports success and the string is
        /// non-empty; every other outcome, including an exception, returns an empty string.
        /// </summary>
        public static string GetConsfig()
        {
            SSOLogger.Start("");
            try
            {
                string szRet = string.Empty;
                if (HasCMSApps() && new Cms().GetConfig(out szRet) && !string.IsNullOrEmpty(szRet))
                {
                    SSOLogger.Info($"config : {szRet}");
                    return szRet;
                }
            }
            catch (Exception ex)
            {
                SSOLogger.Err(ex.Message);
            }
            return string.Empty;
        }

        /// <summary>
        /// supportedItems is one string, so Contains is a substring test: a value such as
        /// "CZADV,XYZ" returns true, as does any value containing ADVPN.
        /// </summary>
        public static bool SupportAdv()
        {
            string szConfig = GetConsfig();
            if (szConfig != null && !string.IsNullOrEmpty(szConfig))
            {
                var settings = Json_Util.Deserialize<CMSConfig.Root>(szConfig);
                if (!string.IsNullOrEmpty(settings?.rsp?.settingConfig?.supportedItems))
                {
                    return settings.rsp.settingConfig.supportedItems.Contains(CZADV) || settings.rsp.settingConfig.supportedItems.Contains(ADVPN);
                }
            }
            return false;
        }

        /// <summary>
        /// Unlike GetConsfig, an empty status string from a successful call is returned as is.
        /// </summary>
        public static string GetConsentStatus()
        {
            SSOLogger.Start("");
            try
            {
                string szRet = string.Empty;
                if (HasCMSApps() && new Cms().GetConsentStatus(out szRet))
                {
                    return szRet;
                }
            }
            catch (Exception ex)
            {
                SSOLogger.Err(ex.Message);
            }
            return string.Empty;
        }


        /// <summary>
        /// Without the CMS packages, the check callback is still called synchronously, with a
        /// serialized CMSActionResult whose result flag is false and whose stat is empty; an
        /// exception is only logged and no callback fires.
        /// </summary>
        public static void ReqeustAccountAgreement(CMSCallback checkCB, CMSBundleCallback actionCB, object data)
        {
            string guid = AccountInfo.GetSSOGUID();
            SSOLogger.Info($"strGUID :{guid}");
            try
            {
                if (HasCMSApps())
                {
                    new Cms().RequestAccountAgreement(guid, (res, obj) =>
                    {
                        checkCB?.Invoke(res, obj);
                    }, (res, obj) =>
                    {
                        CallbackInvoke(actionCB, res, obj);
                    }, data);
                }
                else
                {
                    checkCB?.Invoke(Json_Util.Serialize(new CMSActionResult() { result = new CMSActionResult.Result { result = false } }), data);
                }
            }
            catch (Exception ex)
            {
                SSOLogger.Err(ex.Message);
            }
        }

        /// <summary>
        /// Returns true once the CMS call has been made, whatever Cms.CheckMandateRevised itself
        /// returns; the revised flag comes back through result, which stays false when the packages
        /// are missing or the call throws.
        /// </summary>
        public static bool CheckMandateRevised(out bool result)
        {
            bool ret = false;
            bool bResult = false;
            string strGUID = AccountInfo.GetSSOGUID();
            SSOLogger.Info("strGUID :" + strGUID);
            try
            {
                if (HasCMSApps())
                {
                    new Cms().CheckMandateRevised(strGUID, out bResult);
                    ret = true;
                }
            }
            catch (Exception ex)
            {
                SSOLogger.Err(ex.Message);
                ret = false;
            }
            result = bResult;
            return ret;
        }
    }
}
