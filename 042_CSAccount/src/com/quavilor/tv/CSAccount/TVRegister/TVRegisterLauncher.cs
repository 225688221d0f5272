/*
 * Handles the TV registration module: it checks whether this device's serial number is registered
 * to the logged-in account, and it answers mobile setup commands. Launch and LauncherInnerSync
 * both reach Launcher. Launcher uses the server text cached by the serial-register event, or
 * fetches it itself, then opens the TV_REGISTER page, shows a registered popup, or reports a
 * status through the callback. OnMobileRequestHandler replies to each known command through
 * SendMessageToUG. The support query stores snCheckResponse, whose DeviceId the agree command
 * reuses, so the support query must come first. Dispose removes both event handlers that the
 * constructor adds.
 */
using System;
using Tizen.Applications;
using CSAccount.Common_Util;
using MyAccountTextResources.MyAccountTextResources;
using System.Threading.Tasks;
using CSAccount.TVRegister;
using System.Collections.Concurrent;
using Tizen.NUI;
using CSAccount.CSApp_Control;
using Account = CSAccount.Common_Util.AccountInfo.Account;
using Widget = CSAccount.Common_Util.Widget;
namespace com.quavilor.tv.CSAccount.TVRegister
{

    [LauncherInfo(ModuleLauncher.TVRegistration)]
    internal class TVRegisterLauncher : ModuleLauncherBase
    {
        /// <summary>
        /// Set by Launch and passed back on every callback; it stays null when only
        /// LauncherInnerSync has run.
        /// </summary>
        private AppControlReceivedEventArgs appControl = null;
        /// <summary>
        /// Filled by the IS_SUPPORT command only when serial support and a login id are present; if
        /// REQUEST_AGREE arrives first, its DeviceId argument is null.
        /// </summary>
        private SSOServerResponse.SNCheckResponse snCheckResponse = null;
        /// <summary>
        /// Raw server text pushed by the serial-register event; while it is non-empty, Launcher
        /// uses it and makes no request of its own.
        /// </summary>
        private string snResponse = string.Empty;
        /// <summary>
        /// Holds the commands still being handled, with the same string as key and value, so a
        /// repeated command is dropped while an earlier one is still awaiting.
        /// </summary>
        private ConcurrentDictionary<string, string> oobeCommand = new ConcurrentDictionary<string, string>();

        public TVRegisterLauncher()
        {
            // Each subscription here has a matching removal in Dispose.
            EventMediator.On(SSOEvent.EVENT_USERSNREGISTER_RESPONSE, OnSetUserSNCheckerResponse);
            EventMediator.On(SSOEvent.EVENT_KEY_TVREGISTRATION_MOBILE_OOBE, OnMobileRequestHandler);
        }

        private void OnSetUserSNCheckerResponse(object obj)
        {
            // Payloads that are not strings are ignored and leave the earlier value in place.
            if (obj is string str)
            {
                this.snResponse = str;
            }
        }

        /// <summary>
        /// Handle MobileAddDeviceRequest
        /// </summary>
        /// <param name="obj"></param>
        private async void OnMobileRequestHandler(object obj)
        {
            SSOLogger.Start($"{obj}");
            // Read once per request and may be null, so every branch reads it through
            // null-conditional access.
            CountryDefaultResponse defaultResponse = CountryDefaultResponse.Get();

            // A command already in progress gets no reply at all.
            if (obj is string req && !this.oobeCommand.ContainsKey(req))
            {
                this.oobeCommand.TryAdd(req, req);
                Task<string> reqTask;
                // The result is "1" only when SnPageYN is "Y", the device supports serial
                // registration and is not a partner product, a login id exists, and the server
                // says the serial does not exist yet; in every other case it is "0".
                if (req == Common_Data.MOBILEOOBE_ACTION_IS_SUPPORT)
                {
                    string result = "0";
                    bool isSerialSupport = false;

                    if ("Y".Equals(defaultResponse?.SnPageYN))
                    {
                        SSOLogger.Info("Serial Page Icon Y");
                        isSerialSupport = DeviceInfo.RegistrationSerialSupport && !DeviceInfo.IsPartnerProduct;
                    }
                    if (isSerialSupport)
                    {
                        string loginId = AccountInfo.GetLoginId();
                        if (!string.IsNullOrEmpty(loginId))
                        {
                            SSOLogger.Err("Get user info succeed");
                            Account curAccount = AccountInfo.GetCurrentAccountInfo(loginId, true);
                            string serialNum = DeviceInfo.SerialNumber;
                            reqTask = RequestManager.CheckDeviceSNRegisterSync(curAccount?.GUID, serialNum);
                            // The parsed response is kept for a later REQUEST_AGREE, which needs
                            // its DeviceId.
                            this.snCheckResponse = SSOServerResponse.ResponseBase<SSOServerResponse.SNCheckResponse>.GetResult(await reqTask);
                            // Exist is compared as the text "false"; a null parse or any other
                            // value leaves the result at "0".
                            if (this.snCheckResponse?.Exist == "false")
                            {
                                result = "1";
                            }
                        }
                    }

                    MobileOOBEData reponse = new MobileOOBEData()
                    {
                        command = req,
                        result = result
                    };
                    SendMessageToUG(reponse.ToString());
                }
                else if (req == Common_Data.MOBILEOOBE_ACTION_GET_UIDATA)
                {
                    // An empty string stands in for a missing URL, so the format argument is never
                    // null.
                    string snUrl = defaultResponse?.SnPageUrl ?? "";
                    RegisterMobileOOBE oobeData = new RegisterMobileOOBE()
                    {
                        tvinfo1 = string.Concat(Resources.SID_ID, ": ", AccountInfo.GetLoginId()),
                        disclaimer = string.Format(Resources.COM_SID_CS_MIX_CBMAR_WITHDRAW_CONSENT_PRODUCT_REG_BY_VISITING, snUrl)
                    };
                    MobileOOBEData reponse = new MobileOOBEData()
                    {
                        command = req,
                        result = oobeData.GetData()
                    };
                    SendMessageToUG(reponse.ToString());
                }
                else if (req == Common_Data.MOBILEOOBE_ACTION_REQUEST_AGREE)
                {
                    string loginId = AccountInfo.GetLoginId();
                    if (!string.IsNullOrEmpty(loginId))
                    {
                        SSOLogger.Err("Get user info succeed");
                        Account curAccount = AccountInfo.GetCurrentAccountInfo(loginId, true);
                        string serialNum = DeviceInfo.SerialNumber;
                        TVRegisterModel model = new TVRegisterModel(ModuleLauncher.TVRegistration.ToString());

                        // The reply is sent from the completion callback, using the Result and
                        // ErrorCode the model holds at that point; when there is no login id, no
                        // reply is sent.
                        model.UpdateDeviceSN(curAccount?.GUID, serialNum, this.snCheckResponse?.DeviceId, (o) =>
                        {
                            MobileOOBEData reponse = new MobileOOBEData()
                            {
                                command = req,
                                result = model.Result,
                                error = model.ErrorCode
                            };
                            SendMessageToUG(reponse.ToString());
                        });
                    }
                }
                else if (req == Common_Data.MOBILEOOBE_ACTION_SET_SKIP)
                {
                    MobileOOBEData reponse = new MobileOOBEData()
                    {
                        command = req,
                        result = "OK"
                    };
                    SendMessageToUG(reponse.ToString());
                }
                // Runs once the branch returns: for IS_SUPPORT that is after the server await, and
                // for REQUEST_AGREE it is when UpdateDeviceSN returns, not necessarily after its
                // callback. An unknown command is added and removed with no reply.
                this.oobeCommand.TryRemove(req, out string value);
            }
        }

        /// <summary>
        /// Handlers are removed before the base dispose, so these events stop reaching this
        /// launcher.
        /// </summary>
        public override void Dispose(OnLauncherCB cb)
        {
            EventMediator.Remove(SSOEvent.EVENT_USERSNREGISTER_RESPONSE, OnSetUserSNCheckerResponse);
            EventMediator.Remove(SSOEvent.EVENT_KEY_TVREGISTRATION_MOBILE_OOBE, OnMobileRequestHandler);
            base.Dispose(cb);
        }

        /// <summary>
        /// Needs input with a non-empty AccountId; otherwise it returns ERRORPARAM without calling
        /// the callback. Only a Data value of "N" turns the popup off, so null or any other value
        /// turns it on.
        /// </summary>
        public override async Task<ModuleLaunchStatus> LauncherInnerSync(ModuleLauncherInput input = null)
        {
            if (input != null && !string.IsNullOrEmpty(input.AccountId))
            {
                SSOLogger.Info($"LauncherInner {DateTime.UtcNow}");
                return await this.Launcher((input.Data != "N"), input.Page, input.CB);
            }
            else
            {
                return ModuleLaunchStatus.ERRORPARAM;
            }
        }

        /// <summary>
        /// Returns COMPLETE when it opens the page or the popup, with no callback. For
        /// NETWORKERROR, NONEEDCHECK and ERRORPARAM it also calls cb with the same status.
        /// </summary>
        private async Task<ModuleLaunchStatus> Launcher(bool needRegisteredPopup, ModulePages fromPage, OnLauncherCB cb)
        {
            SSOLogger.Start();
            try
            {
                string loginId = AccountInfo.GetLoginId();
                if (!string.IsNullOrEmpty(loginId))
                {
                    SSOLogger.Err("Get user info succeed");
                    Account curAccount = AccountInfo.GetCurrentAccountInfo(loginId, true);
                    string serialNum = DeviceInfo.SerialNumber;
                    if (curAccount!=null)
                    {

                        // The cached text is preferred, and the loading view is shown only around
                        // a real network request.
                        string response = this.snResponse;
                        if (string.IsNullOrEmpty(response))
                        {
                            Widget.SSOLoading.ShowLoadingView();
                            response = await RequestManager.CheckDeviceSNRegisterSync(curAccount.GUID, serialNum);
                            SSOLogger.Info($"{response ?? ""}");
                            Widget.SSOLoading.HideLoadingView();
                        }
                        SSOLogger.Info("response from server : " + response);
                        // A null response or the network-error marker string ends the run as
                        // NETWORKERROR.
                        if (response == null || response == Common_Data.HTTPREQUEST_NETWORKERROR)
                        {
                            cb?.Invoke(ModuleLaunchStatus.NETWORKERROR.ToString(), string.Empty, this.appControl);
                            return ModuleLaunchStatus.NETWORKERROR;
                        }

                        SSOServerResponse.SNCheckResponse snCheckResponse= SSOServerResponse.ResponseBase<SSOServerResponse.SNCheckResponse>.GetResult(response);
                        // "false" means this serial is not registered to the account, so the
                        // register page opens with the account, the serial and the server
                        // DeviceId.
                        if ("false".Equals(snCheckResponse?.Exist))
                        {
                            PageManager.Instance.Launch(ModulePages.TV_REGISTER, new PageParams
                            {
                                Param1 = curAccount,
                                Param2 = serialNum,
                                Param3 = snCheckResponse.DeviceId
                            }, fromPage);
                            return ModuleLaunchStatus.COMPLETE;
                        }
                        else if (needRegisteredPopup)
                        {
                            TVRegisteredPopup popup = new TVRegisteredPopup(loginId, serialNum);
                            popup.Create();
                            return ModuleLaunchStatus.COMPLETE;
                        }
                        // Already registered and no popup wanted, so the caller is told no check
                        // is needed.
                        cb?.Invoke(ModuleLaunchStatus.NONEEDCHECK.ToString(), string.Empty, this.appControl);
                        return ModuleLaunchStatus.NONEEDCHECK;
                    }
                }
            }
            catch (Exception ec)
            {
                SSOLogger.Err(ec.GetType()?.ToString() + ec.Message);
            }
            // Reached when the login id is empty, the account lookup returns null, or an exception
            // was logged.
            cb?.Invoke(ModuleLaunchStatus.ERRORPARAM.ToString(), string.Empty, this.appControl);
            return ModuleLaunchStatus.ERRORPARAM;
        }

        public override void Launch(AppControlReceivedEventArgs e)
        {
            SSOLogger.Start();
            this.appControl = e;
            // Only an extra-data KEY_ACTION value of exactly "Y" turns the registered popup on.
            string needPopupData = "N";
            e.ReceivedAppControl?.ExtraData?.TryGet(Common_Data.KEY_ACTION, out needPopupData);
            // Not awaited, so the returned status is discarded and the outcome arrives only
            // through RegisterLaunchCB.
            _ = Launcher((needPopupData == "Y"), ModulePages.NOPAGE, RegisterLaunchCB);
        }

        /// <summary>
        /// Send Message To Sso UG:
        /// 1. clear stack with template page
        /// 2. hide main window.
        /// 3. send message to UG
        /// 4. clear cpu boosting as soon as possible to speed up UG destroy process.
        /// </summary>
        private static void SendMessageToUG(string response)
        {
            // Exceptions are logged and swallowed, so callers go on as if the message had been
            // sent.
            SSOLogger.Start(response);
            try
            {
                //clear stack with template page
                PageManager.Instance.ClearStack(NavigateInfo.PageStackCleanWithRootTemplate);

                Window.Instance.Hide();

                // The reply text is sent under the REPLYMSG key.
                SSOUtil.SendMessageToNative(new System.Collections.Generic.Dictionary<string, string>
                {
                    { Common_Data.REPLYMSG, response }
                });
                //clear cpu boosting as soon as possible to speed up UG destroy process
                CsappControlManagerSub.ClearCpuBoosting();
            }
            catch (Exception ec)
            {
                SSOLogger.Err(ec.Message + " :      $" + ec.StackTrace);
            }
        }

        /// <summary>
        /// Outside an SSO UG launch, the common callback takes over. Inside it, each status becomes
        /// a reply, and ERRORPARAM and a dismissed network popup are both reported as NONEEDCHECK.
        /// </summary>
        private void RegisterLaunchCB(string result, string extObj, AppControlReceivedEventArgs appControl)
        {
            SSOLogger.Start();
            if (!SSOUtil.IsLaunchBySSOUG)
            {
                ModuleLauncherInput.CommonLaunchCB(result, extObj, appControl);
                return;
            }

            if (result == ModuleLaunchStatus.NETWORKERROR.ToString())
            {
                SSOLogger.Start();
                Widget.PopupView popup = new Widget.PopupView(Widget.PopupLevel.Normal);
                popup.MessageText = Resources.COM_TV_SID_TRY_AGAIN_LATER;
                popup.ButtonText = new string[] { Resources.SID_OK };
                popup.NeedAutoHide = false;
                // The reply is tied to the popup's back event, so nothing is sent while the popup
                // stays open.
                popup.PopupBackEvent = (ev, popupInfo) =>
                {
                    SendMessageToUG(ModuleLaunchStatus.NONEEDCHECK.ToString());
                };
                popup.CreatePopup();
            }
            else if (result == ModuleLaunchStatus.NONEEDCHECK.ToString())
            {
                SendMessageToUG(result);
            }
            else if (result == ModuleLaunchStatus.ERRORPARAM.ToString())
            {
                // The error is reported to the UG as NONEEDCHECK, so the setup flow moves on
                // without registration.
                SSOLogger.Info($"Something wrong when check user SN register, skip in OOBE");
                SendMessageToUG(ModuleLaunchStatus.NONEEDCHECK.ToString());
            }
        }
    }
}
