/*
 * Client for a consent service reached over Pisa IPC. Each public operation first calls Prepare on
 * the shared CSPisaIPC, then builds a PisaIPCFunc with a method path and parameters, and sends it
 * through the proxy. Most operations wait for a result and read named parameters from it.
 * CheckAgreementForLogin and RequestAccountAgreement send the request asynchronously and store an
 * action callback in BundleDataActionTable, keyed by method path. PisaBundleDataAction later takes
 * that callback out when a bundle for the same method arrives and passes it the bundle's values as
 * JSON.
 */
using System;
using System.IO;
using System.Text;
using System.Diagnostics;
using System.Collections.Concurrent;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;

using Tizen.Applications;
using Tizen.TV.Service.Pisa.IPC;


namespace Tizen.TV.Service.Cms
{
    /// <summary>
    /// Shape of the JSON string handed to the action callbacks; the DataMember names set the JSON
    /// keys, for example {"methodName":…,"methodResult":…,"mandantoryAgreed":…}.
    /// </summary>
    [DataContract]
    public class MethodBundleResult
    {
        [DataMember(Name = "methodName")]
        public string MethodName { get; set; }

        [DataMember(Name = "methodResult")]
        public string MethodResult { get; set; }

        [DataMember(Name = "mandantoryAgreed")]
        public string MandantoryAgreed { get; set; }

        public MethodBundleResult() { }
    };


    public class Cms
    {
        // Cms Method Name
        const string METHOD_GetConsentStatus = "AccountConsent/UserConsent/GetConsentStatus";
        const string METHOD_CheckAgreementForLogin = "AccountConsent/Action/CheckAgreementForLogin";
        const string METHOD_CheckMandateRevised = "AccountConsent/UserConsent/CheckMandateRevised";
        const string METHOD_AccountAgreement = "AccountConsent/Action/AccountAgreement";
        const string METHOD_GetConfig = "AccountConfig/Data/GetConfig";

        /// <summary>
        /// Parameter keys read from incoming bundles and from call results, as distinct from the
        /// method paths above.
        /// </summary>
        const string CMS_METHOD_NAME = "CMS_METHOD_NAME";
        const string CMS_METHOD_RESULT = "CMS_METHOD_RESULT";
        const string MANDANTORY_ITEM_AGREED = "mandatory_item_agreed";
        const string CMS_CHECK_MANDATE_REVISE_VALUE = "check_mandate_revised_value";
        const string CMS_CONFIG_RESPONSE = "config";

        // parameter
        //(IN) GUID
        //(IN) SA URL
        //(IN) user_consented
        public const string METHOD_PARAM_SA_HOST_URL = "SA_HOST_URL";
        public const string METHOD_PARAM_GUID = "GUID";
        public const string METHOD_PARAM_APPID = "APPID";
        public const string METHOD_PARAM_TYPE = "type";
        public const string METHOD_PARAM_TYPE_PN = "PN";
        public const string METHOD_PARAM_SA_USER_COUNTRYCODE = "SA_USER_COUNTRYCODE";

        /// <summary>
        /// Comes from Common.GetIPCInstance, so every Cms object uses the same IPC instance.
        /// </summary>
        CSPisaIPC m_PisaIPC;

        public const string DEFAULT_TERMS_LANGUAGE_CODE = "en_US";
        public const bool DEFAULT_TERMS_DISPLAY_FLAG = false;

        /// <summary>
        /// Holds at most one pending entry per method path. A second TryAdd for the same path
        /// before its bundle arrives leaves the first callback and user data in place.
        /// </summary>
        private ConcurrentDictionary<string, Tuple<CMSCommonCallback, object>> BundleDataActionTable = new ConcurrentDictionary<string, Tuple<CMSCommonCallback, object>>();


        public Cms()
        {
            m_PisaIPC = Common.GetIPCInstance();

            // Routes every bundle received on the shared IPC instance to PisaBundleDataAction.
            m_PisaIPC.SetBundleCallBack(PisaBundleDataAction);

            CSLogger.Info("Instance Created");
        }

        /// <summary>
        ///   Set Pisa IPC
        /// </summary>
        public bool InitializePisa()
        {
            CSLogger.Info("InitializePisa");

            return m_PisaIPC.Prepare();
        }

        /// <summary>
        ///   Set Pisa UserCB
        /// </summary>
        private void PisaBundleDataAction(PisaIPCBundle bundle, object obj)
        {
            // Null bundles are ignored. Bundles whose method name is not one of the two
            // asynchronous agreement methods are logged and otherwise dropped.
            if (bundle != null)
            {
                try
                {
                    bundle.GetParamString(CMS_METHOD_NAME, out string strMethodName);
                    CSLogger.Info($"{strMethodName}");
                    if (strMethodName == METHOD_CheckAgreementForLogin || strMethodName == METHOD_AccountAgreement)
                    {
                        bundle.GetParamString(CMS_METHOD_RESULT, out string strMethodResult);
                        bundle.GetParamString(MANDANTORY_ITEM_AGREED, out string strMandantoryAgreed);
                        CSLogger.Info($"result : {strMethodResult}, agree {strMandantoryAgreed}");

                        //  service did the accordiong action when user input was comed.
                        if (BundleDataActionTable.TryRemove(strMethodName, out var tuple))
                        {
                            // TryRemove takes the entry out of the table, so each registered
                            // action callback runs at most once per request.
                            if (tuple != null)
                            {
                                using (MemoryStream stream = new MemoryStream())
                                {
                                    // The three bundle strings are copied unchanged; any of them
                                    // may be null if the bundle lacked that key.
                                    var civc = new MethodBundleResult
                                    {
                                        MethodName = strMethodName,
                                        MethodResult = strMethodResult,
                                        MandantoryAgreed = strMandantoryAgreed
                                    };

                                    var serializer = new DataContractJsonSerializer(typeof(MethodBundleResult));
                                    serializer.WriteObject(stream, civc);
                                    string returnString = Encoding.UTF8.GetString(stream.ToArray());
                                    CSLogger.Info($"{returnString}");

                                    // The stored user_data is passed back as the callback's second
                                    // argument; a null action callback is skipped.
                                    tuple.Item1?.Invoke(returnString, tuple.Item2);
                                }
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    // Exceptions from reading the bundle, from serialization or from the user's
                    // action callback are logged here and do not leave the handler.
                    CSLogger.Error($"{e.Message} {e.StackTrace}");
                }
            }
        }

        /// <summary>
        ///   This function deletes Consent.
        ///   if this method failed, throw CmsAPIException.
        /// </summary>
        public bool DeleteConsent(out string DeleteResponse)
        {
            string resDeleteResponse = string.Empty;
            bool resResult = true;

            // When Prepare fails, this returns false with an empty response instead of throwing.
            // The same pattern is used by every operation below.
            if (false == m_PisaIPC.Prepare())
            {
                CSLogger.Error("Failed to connect cms-daemon");
                resResult = false;
            }
            else
            {
                PisaIPCProxy proxy = m_PisaIPC.GetCmsProxyInstance();

                //set method
                PisaIPCFunc _param = new PisaIPCFunc("AccountConsent/UserConsent/DeleteConsent");
                // The caller's application id is looked up from this process's id and sent as the
                // APPID parameter.
                int currentPID = Process.GetCurrentProcess().Id;
                string callerID = ApplicationManager.GetAppId(currentPID);
                CSLogger.Info("caller appid is : " + callerID);
                _param.SetParamString(METHOD_PARAM_APPID, callerID);
                // Timeout value 40 * 1000 = 40000, the same as most other calls here; GetConfig
                // uses 2 * 1000.
                _param.SetTimeout(40 * 1000);
                // get result
                PisaIPCFuncResult _result = new PisaIPCFuncResult();
                proxy.CallFunctionResult(_param, _result);
                CSLogger.Info("result = " + _result.GetResult().ToString());
                // checkResultThrowException either returns true or throws CmsAPIException, so a
                // failed daemon result leaves this method as an exception.
                if (CmsErrorHandler.checkResultThrowException(_result))
                {
                    string billingCode;
                    // The DeleteResponse string is returned as given by the result, whether or not
                    // the key was present.
                    _result.GetParamString("DeleteResponse", out billingCode);
                    resDeleteResponse = billingCode;
                    resResult = true;
                }
            }
            DeleteResponse = resDeleteResponse;
            CSLogger.Info("DeleteResponse : " + DeleteResponse);

            return resResult;
        }

        /// <summary>
        ///   This function Delete Consent for ProductNotice.
        ///   if this method failed, throw CmsAPIException.
        /// </summary>
        public bool DeleteConsentPN(out string DeleteResponse)
        {
            string resDeleteResponse = string.Empty;
            bool resResult = true;

            if (false == m_PisaIPC.Prepare())
            {
                CSLogger.Error("Failed to connect cms-daemon");
                resResult = false;
            }
            else
            {
                PisaIPCProxy proxy = m_PisaIPC.GetCmsProxyInstance();

                //set method
                PisaIPCFunc _param = new PisaIPCFunc("AccountConsent/UserConsent/DeleteConsent");
                int currentPID = Process.GetCurrentProcess().Id;
                string callerID = ApplicationManager.GetAppId(currentPID);
                CSLogger.Info("caller appid is : " + callerID);
                _param.SetParamString(METHOD_PARAM_APPID, callerID);
                _param.SetTimeout(40 * 1000);

                // get result
                PisaIPCFuncResult _result = new PisaIPCFuncResult();
                // Same request as DeleteConsent, plus type = "PN".
                _param.SetParamString(METHOD_PARAM_TYPE, METHOD_PARAM_TYPE_PN);
                proxy.CallFunctionResult(_param, _result);
                CSLogger.Info("result = " + _result.GetResult().ToString());
                if (CmsErrorHandler.checkResultThrowException(_result))
                {
                    string billingCode;
                    _result.GetParamString("DeleteResponse", out billingCode);
                    resDeleteResponse = billingCode;
                    resResult = true;
                }
            }

            DeleteResponse = resDeleteResponse;
            CSLogger.Info("DeleteResponse : " + DeleteResponse);

            return resResult;
        }

        /// <summary>
        ///   This function return Config.
        ///   if this method failed, throw CmsAPIException.
        /// </summary>
        public bool GetConfig(out string strConfig)
        {
            string configData = string.Empty;
            bool retStatus = false;

            if (false == m_PisaIPC.Prepare())
            {
                CSLogger.Error("Failed to connect cms-daemon");
                retStatus = false;
            }
            else
            {
                PisaIPCProxy proxy = m_PisaIPC.GetCmsProxyInstance();

                //set method from Definition
                PisaIPCFunc _param = new PisaIPCFunc(METHOD_GetConfig);
                _param.SetTimeout(2 * 1000);
                // get result
                PisaIPCFuncResult _result = new PisaIPCFuncResult();
                proxy.CallFunctionResult(_param, _result);
                CSLogger.Info("result = " + _result.GetResult().ToString());
                if (CmsErrorHandler.checkResultThrowException(_result))
                {
                    // Returns true only when the result carries a "config" string. Without it,
                    // control falls through and the method returns false with an empty string.
                    if (_result.GetParamString(CMS_CONFIG_RESPONSE, out string OutStr))
                    {
                        CSLogger.Info("OutStr = " + OutStr);
                        strConfig = OutStr;
                        retStatus = true;
                        return retStatus;
                    }
                }
            }

            // Reached when Prepare failed or the config key was missing.
            strConfig = configData;
            return retStatus;
        }

        /// <summary>
        ///   This function return Consent Status.
        ///   if this method failed, throw CmsAPIException.
        /// </summary>
        public bool GetConsentStatus(out string ConsentStatus)
        {
            string resConsentStatus = string.Empty;
            // Starts as true, so only a failed Prepare yields false; a successful call returns the
            // "ConsentData" string.
            bool resResult = true;

            if (false == m_PisaIPC.Prepare())
            {
                CSLogger.Error("Failed to connect cms-daemon");
                resResult = false;
            }
            else
            {
                PisaIPCProxy proxy = m_PisaIPC.GetCmsProxyInstance();

                //set method
                PisaIPCFunc _param = new PisaIPCFunc(METHOD_GetConsentStatus);
                _param.SetTimeout(40 * 1000);
                // get result
                PisaIPCFuncResult _result = new PisaIPCFuncResult();
                proxy.CallFunctionResult(_param, _result);
                CSLogger.Info("result = " + _result.GetResult().ToString());
                if (CmsErrorHandler.checkResultThrowException(_result))
                {
                    string consentData;
                    _result.GetParamString("ConsentData", out consentData);
                    ConsentStatus = consentData;
                    resResult = true;
                    return resResult;
                }
            }
            //exception case
            ConsentStatus = resConsentStatus;
            // Reached only when Prepare failed: false with an empty status.
            return resResult;
        }

        /// <summary>
        ///   This function request Account Agreement Permission.
        ///   if this method failed, throw CmsAPIException.
        /// </summary>
        public bool CheckAgreementForLogin(string strGUID, string strSAHostUrl, string strSAUserCountryCode, CMSCommonCallback checkCB, CMSCommonCallback actionCB, object user_data)
        {
            bool result = true;

            if (false == m_PisaIPC.Prepare())
            {
                CSLogger.Error("Failed to connect cms-daemon");
                result = false;
            }
            else
            {
                PisaIPCProxy proxy = m_PisaIPC.GetCmsProxyInstance();

                //set method from Definition
                PisaIPCFunc _param = new PisaIPCFunc(METHOD_CheckAgreementForLogin);
                _param.SetParamString(METHOD_PARAM_GUID, strGUID);
                _param.SetParamString(METHOD_PARAM_SA_HOST_URL, strSAHostUrl);
                _param.SetParamString(METHOD_PARAM_SA_USER_COUNTRYCODE, strSAUserCountryCode);
                _param.SetTimeout(40 * 1000);

                //  to be woked in callback
                //  store callback
                BundleDataActionTable.TryAdd(METHOD_CheckAgreementForLogin, Tuple.Create(actionCB, user_data));

                // get result
                proxy.CallFunctionAsync(_param, (string res, object obj) =>
                {
                    // checkCB gets the immediate asynchronous reply with user_data. actionCB was
                    // stored just before the call was sent, so it is already in the table when the
                    // later bundle reaches PisaBundleDataAction.
                    checkCB?.Invoke(res, obj);
                }, user_data);
            }

            // True means the request was dispatched; the outcome arrives only through the
            // callbacks.
            return result;
        }

        /// <summary>
        ///   This function checks whether the mandatory terms were revised.
        ///   if this method failed, return false;
        /// </summary>
        public bool CheckMandateRevised(string strGUID, out bool resultOfRevised)
        {
            bool result = true;
            // Stays false unless the daemon call succeeds.
            resultOfRevised = false;

            if (false == m_PisaIPC.Prepare())
            {
                CSLogger.Error("Failed to connect cms-daemon");
                result = false;
            }
            else
            {
                PisaIPCProxy proxy = m_PisaIPC.GetCmsProxyInstance();

                //set method from Definition
                PisaIPCFunc _param = new PisaIPCFunc(METHOD_CheckMandateRevised);
                _param.SetParamString(METHOD_PARAM_GUID, strGUID);
                _param.SetTimeout(40 * 1000);
                // get result
                PisaIPCFuncResult _result = new PisaIPCFuncResult();
                proxy.CallFunctionResult(_param, _result);
                CSLogger.Info("result = " + _result.GetResult().ToString());
                if (CmsErrorHandler.checkResultThrowException(_result))
                {
                    _result.GetParamInt(CMS_CHECK_MANDATE_REVISE_VALUE, out int result_value);
                    // Any nonzero integer becomes true and 0 becomes false, e.g. 2 → true.
                    resultOfRevised = Convert.ToBoolean(result_value);
                    result = true;
                }
            }
            return result;
        }


        /// <summary>
        ///   This function request Account Agreement Permission.
        ///   if this method failed, throw CmsAPIException.
        /// </summary>
        public bool RequestAccountAgreement(string strGUID, CMSCommonCallback checkCB, CMSCommonCallback actionCB, object user_data)
        {
            bool result = true;

            if (false == m_PisaIPC.Prepare())
            {
                CSLogger.Error("Failed to connect cms-daemon");
                result = false;
            }
            else
            {
                PisaIPCProxy proxy = m_PisaIPC.GetCmsProxyInstance();

                //set method from Definition
                PisaIPCFunc _param = new PisaIPCFunc(METHOD_AccountAgreement);
                _param.SetParamString(METHOD_PARAM_GUID, strGUID);
                _param.SetTimeout(40 * 1000);

                //  to be woked in callback
                //  store callback
                BundleDataActionTable.TryAdd(METHOD_AccountAgreement, Tuple.Create(actionCB, user_data));

                // get result
                proxy.CallFunctionAsync(_param, (string res, object obj) =>
                {
                    // As in CheckAgreementForLogin, checkCB handles the direct reply and actionCB
                    // waits in the table for the AccountAgreement bundle.
                    checkCB?.Invoke(res, obj);
                }, user_data);
            }
            // True once the request is sent; no result is awaited here.
            return result;
        }
    }
}
