/*
 * Builds the My Account menu and runs the action behind each entry. A static table of icon entries
 * is pruned by GetMyAccountIcons according to country settings, device features and installed
 * packages, and each remaining entry carries a handler that takes the view to refocus afterwards.
 * Handlers share the static login state (LoginAccountId, LoginAccountInfo) and the launch event
 * kept in eSsoApp. Most of them confirm through a popup or launch another app or module, then
 * restore focus and send KPI events. The security and about entries first check for revised terms,
 * then chain the agreement request, the CMS web app and the account web app.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Service.Billing;

using CSAccount.Common_Util;
using CSAccount.Common_Util.Views;
using CSAccount.Common_Util.Widget;
using static CSAccount.Common_Util.SSOServerResponse;
using MyAccountTextResources;
using TextResources = MyAccountTextResources.MyAccountTextResources.Resources;

namespace com.quavilor.tv.CSAccount.MyAccount.My_Account_ViewModel
{
    /// <summary>
    /// Holds only static state and static handlers. The icon table below is built once, when the
    /// type is first used, so the subtitle strings chosen from the device type and from
    /// CMSAPIWrapper.SupportAdv() are fixed at that point and are not chosen again later.
    /// </summary>
    public class MyAccountViewModel
    {
        // Private member variable
        private static Dictionary<My_Account_View.IconType, My_Account_View.IconInfo> DefaultIcons = new Dictionary<My_Account_View.IconType, My_Account_View.IconInfo>
        {
            {
                My_Account_View.IconType.LogOut,
                new My_Account_View.IconInfo(
                    (int)My_Account_View.IconType.LogOut,
                    TextResources.COM_IDWS_MOIP_POPUP_EXIT_SIGN_OUT,
                    SSOUtil.GetImageUrlInSSOResource("account_icon_signout.svg"),
                    TextResources.TV_SID_LOGIN_SELECT_TO_SIGN_OUT_OF_YOUR_ACCOUNT,
                    LogoutFunc)
            },
            {
                My_Account_View.IconType.EditProfile,
                new My_Account_View.IconInfo(
                    (int)My_Account_View.IconType.EditProfile,
                    TextResources.TV_SID_EDIT_PROFILE_KR_MODY,
                    SSOUtil.GetImageUrlInSSOResource("account_icon_editprofile.svg"),
                    TextResources.COM_SID_SELECT_CHANGE_UR_ACCOUNT_INFORMATION,
                    EditProfileFunc)
            },
            {
                My_Account_View.IconType.RemoveAccount,
                new My_Account_View.IconInfo(
                    (int)My_Account_View.IconType.RemoveAccount,
                    TextResources.COM_TV_SID_REMOVE_ACCOUNT,
                    SSOUtil.GetImageUrlInSSOResource("account_icon_remove.svg"),
                    string.Format(TextResources.TV_SID_ACCOUNT_MIX_CASEP_QUAVILOR_ACCOUNT_OPEN_TO_CLOSE_URL, SSOUtil.GetDeviceType()),
                    RemoveAccountFunc)
            },
            {
                My_Account_View.IconType.SyncInternet,
                new My_Account_View.IconInfo(
                    (int)My_Account_View.IconType.SyncInternet,
                    TextResources.TV_SID_WEBBROWSER_SYNC_INTERNET,
                    SSOUtil.GetImageUrlInSSOResource("account_icon_sync.svg"),
                    TextResources.TV_SID_SSO_LOGIN_SELELCT_FONFIGURE_SYNC_INTERNET_SETTINGS,
                    SyncInternetFunc)
            },
            {
                My_Account_View.IconType.BackUp,
                new My_Account_View.IconInfo(
                    (int)My_Account_View.IconType.BackUp,
                    TextResources.TV_SID_BACK_UP,
                    SSOUtil.GetImageUrlInSSOResource("account_icon_backup.svg"),
                    SIDDefinesSub.BNRSubtitle,
                    BackupFunc)
            },
            {
                My_Account_View.IconType.Payment,
                new My_Account_View.IconInfo(
                    (int)My_Account_View.IconType.Payment,
                    TextResources.TV_SID_PAYMENT_INFO,
                    SSOUtil.GetImageUrlInSSOResource("account_icon_payment.svg"),
                    TextResources.TV_SID_SELECT_VIEW_MANAGE_PAYMENT,
                    PaymentInfoFunc)
            },
            {
                My_Account_View.IconType.TVRegistartion,
                new My_Account_View.IconInfo(
                    (int)My_Account_View.IconType.TVRegistartion,
                    TextResources.TV_SID_ACCOUNT_CAOCT_PRODUCT_REGISTRATION,
                    SSOUtil.GetImageUrlInSSOResource(SIDDefinesSub.TVRegisterIcon),
                    SIDDefinesSub.TVRegisterSubTitle,
                    RegistrationFunc)
            },
            {
                My_Account_View.IconType.PinSetting,
                new My_Account_View.IconInfo(
                    (int)My_Account_View.IconType.PinSetting,
                    TextResources.TV_SID_ACCOUNT_CBSEP_PIN_SETTING,
                    SSOUtil.GetImageUrlInSSOResource("account_icon_pin_setting.svg"),
                    TextResources.TV_SID_ACCOUNT_CBSEP_SELECT_SETUP_CHANGE_PIN,
                    PINSettingFunc)
            },
            {
                My_Account_View.IconType.SecurityAndPrivacy,
                new My_Account_View.IconInfo(
                    (int)My_Account_View.IconType.SecurityAndPrivacy,
                    TextResources.TV_SID_ACCOUNT_CDAUG_SECURITY_AND_PRIVACY,
                    SSOUtil.GetImageResourceURL("account_icon_security.svg"),
                    CMSAPIWrapper.SupportAdv() ? TextResources.TV_SID_ACCOUNT_CDJUL_SELECT_TO_DISPLAY_THE_QUAVILOR_ACCOUNT_PRIVACY_NOTICE_OR_CHANGE_SETTINGS_FOR_THE_CUSTOMIZATION_SERVI : TextResources.TV_SID_ACCOUNT_CDJUL_SELECT_TO_DISPLAY__QUAVILOR_ACCOUNT_PRIVACY_NOTICE_SERVICE_ADS,
                    SecurityAndPrivacyFunc)
            },
            {
                My_Account_View.IconType.AboutQuavilorAccount,
                new My_Account_View.IconInfo(
                    (int)My_Account_View.IconType.AboutQuavilorAccount,
                    TextResources.TV_SID_ACCOUNT_CDAUG_ABOUT_QUAVILOR_ACCOUNT,
                    SSOUtil.GetImageResourceURL("account_icon_about_sa.svg"),
                    TextResources.TV_SID_ACCOUNT_CDJUL_SELECT_TO_VIEW_THE_QUAVILOR_ACCOUNT_TERMS_CONDITIONS,
                    AboutQuavilorAccountFunc)
            }
        };

        /// <summary>
        /// Launch request that the reply in ReplyMyAccountExitType answers; while it is null, no
        /// reply is sent.
        /// </summary>
        public static AppControlReceivedEventArgs eSsoApp = null;
        /// <summary>
        /// Chooses the logout path: true returns to the account list page, false replies SIGN_OUT
        /// to the caller and exits the app.
        /// </summary>
        public static bool IsLaunchInAccountListLocal = false;

        /// <summary>
        /// Account id shown in the sign-out prompt and passed to logout, account lookup and module
        /// launches.
        /// </summary>
        public static string LoginAccountId = String.Empty;

        /// <summary>
        /// Starts as an empty instance rather than null, so GetCurrentLoginAccountInfo without
        /// refresh returns true without fetching until a refresh has been requested or a lookup has
        /// returned null.
        /// </summary>
        public static AccountInfo.Account LoginAccountInfo = new AccountInfo.Account();

        public MyAccountViewModel()
        { }
        /// <summary>
        /// Returns the menu entries that apply to this device by removing unsupported keys from the
        /// shared static table and copying what remains. Because the table itself is changed, an
        /// entry removed once stays removed for the rest of the process, even if a later call finds
        /// the feature supported.
        /// </summary>
        public static List<My_Account_View.IconInfo> GetMyAccountIcons()//making list for icons information
        {
            SSOLogger.Start();
            List<My_Account_View.IconInfo> iconInfos = new List<My_Account_View.IconInfo>();
            (bool NeedBilling, bool NeedMandate) = NeedBillingRegistrationIcon();

            if (!NeedBilling)
            {
                SSOLogger.Info("TV donot support Billing");
                DefaultIcons.Remove(My_Account_View.IconType.Payment);
            }
            if (!NeedMandate)
            {
                SSOLogger.Info("TV donot support TV Registration");
                DefaultIcons.Remove(My_Account_View.IconType.TVRegistartion);
            }
            if (!DeviceInfo.BnRSupport)
            {
                SSOLogger.Info("TV donot support Backup");
                DefaultIcons.Remove(My_Account_View.IconType.BackUp);
            }
            if (!DeviceInfo.InternetSyncSupport)
            {
                SSOLogger.Info("TV donot support Internet");
                DefaultIcons.Remove(My_Account_View.IconType.SyncInternet);

            }

            // If any one of the three packages is missing, both the Security and Privacy entry and
            // the About entry are dropped, since both lead through the CMS and account web apps.
            // Removing a key that is already gone does nothing.
            if (!SSOUtil.IsAppInstalledByPkgManager(Common_Data.CMSWEBAPP_PKGID) ||
               !SSOUtil.IsAppInstalledByPkgManager(Common_Data.ACCOUNTWEBAPP_PKGID) ||
               !SSOUtil.IsAppInstalledByPkgManager(Common_Data.CMSDAEMON_PKGID))
            {
                DefaultIcons.Remove(My_Account_View.IconType.SecurityAndPrivacy);
                DefaultIcons.Remove(My_Account_View.IconType.AboutQuavilorAccount);
            }

            // Only the values are copied, so callers get a new list that holds the same IconInfo
            // objects as the table.
            foreach (KeyValuePair<My_Account_View.IconType, My_Account_View.IconInfo> entry in DefaultIcons)
            {
                iconInfos.Add(entry.Value);
            }
            return iconInfos;
        }

        /// <summary>
        /// Returns true when login account info is available. With refresh set, or when the cached
        /// value is null, it looks the account up again by LoginAccountId and replaces the cache. A
        /// failed lookup leaves the cache null and returns false, so the next call without refresh
        /// tries again.
        /// </summary>
        public static bool GetCurrentLoginAccountInfo(bool refresh = false)
        {
            SSOLogger.Start();
            if (LoginAccountInfo == null || refresh)
            {
                SSOLogger.Info("Try to get login account again");
                LoginAccountInfo = AccountInfo.GetCurrentAccountInfo(LoginAccountId);
                if (LoginAccountInfo == null)
                {
                    SSOLogger.Err("get current login account failed");
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Decides whether the Payment and TV Registration entries apply. Example: BillingYN "Y",
        /// SnPageYN "Y", serial support true and partner product false gives (true, true). A null
        /// response gives (false, false).
        /// </summary>
        public static (bool NeedBilling, bool NeedMandate) NeedBillingRegistrationIcon()
        {
            bool needBilling = false;
            bool needMandate = false;
            CountryDefaultResponse countryDefaultResponse = CountryDefaultResponse.Get();
            // With a null response the comparison is null == "Y", which is false, so billing is
            // hidden.
            needBilling = countryDefaultResponse?.BillingYN == "Y";
            if (countryDefaultResponse?.SnPageYN == "Y")
            {
                SSOLogger.Info("Serial Page Icon Y");
                bool serialSupport = DeviceInfo.RegistrationSerialSupport;
                bool isPartnerProduct = DeviceInfo.IsPartnerProduct;
                // Example: serial support true on a partner product gives false, and the
                // registration entry is removed.
                needMandate = serialSupport && !isPartnerProduct;
            }
            return (needBilling, needMandate);
        }

        /// <summary>
        /// Shows a sign-out confirmation naming the current account. Only the first button performs
        /// the logout. Any other result just ends the log scope, and BackFocusView receives focus.
        /// </summary>
        public static void LogoutFunc(View focusItem)
        {
            SSOLogger.Start();
            SSOKPILog.Instance.SendEventLog(KPIEventCategory.LOG_VALUE_ADD_SO, "SO");

            string popupText = string.Format(TextResources.COM_SID_ARE_U_WANT_SIGN_OUT, LoginAccountId);

            PopupView sufficientStoragePopup = new PopupView();
            sufficientStoragePopup.TitleText = TextResources.COM_IDWS_MOIP_POPUP_EXIT_SIGN_OUT;
            sufficientStoragePopup.MessageText = popupText;
            sufficientStoragePopup.ButtonText = new string[] {
                                                TextResources.COM_IDWS_MOIP_POPUP_EXIT_SIGN_OUT,
                                                TextResources.SID_CANCEL };
            sufficientStoragePopup.NeedAutoHide = false;
            // The default focus is on Cancel, so an accidental OK press does not sign the user
            // out.
            sufficientStoragePopup.FocusedIndex = PopupButtonType.Button2;
            sufficientStoragePopup.BackFocusView = focusItem;
            sufficientStoragePopup.PopupBackEvent = (backType, popupInfo) =>
            {
                SSOLogger.Start();
                // Everything inside runs when the popup reports its result, not when LogoutFunc
                // returns.
                if (PopupBack.IsButton1Click(backType))
                {
                    SSOLogger.Info("Perform Logout");
                    try
                    {
                        string result = RequestManager.AccountLogOut(LoginAccountId);

                        SSOLogger.Info(result);
                        ActionResultFromWrapper actionResult = ActionResultFromWrapper.GetResult(result);
                        // A null parse result compares as null != 0, which is true, so an
                        // unparsable reply is treated as failure just like a non-zero code.
                        if (actionResult?.result != 0)
                        {
                            SSOLogger.Err("result is not success");
                            // The throw moves control to the catch below, so every failure ends in
                            // the common error popup and nothing is navigated.
                            throw new FormatException();
                        }

                        // The account list is told about the logout before going back, so it can
                        // update its entries for LoginAccountId.
                        if (IsLaunchInAccountListLocal)
                        {
                            SSOLogger.Info("Back to Account list");
                            EventMediator.Trigger(SSOEvent.EVENT_ACCOUNT_LOGOUT, LoginAccountId);
                            PageManager.Instance.Back();
                        }
                        else
                        {
                            SSOLogger.Info("Send SIGN_OUT to sso");
                            // The reply goes out before the exit, because the launch request can
                            // no longer be answered once the app has ended.
                            ReplyMyAccountExitType(Common_Data.SIGN_OUT, "Return");
                            SSOUtil.AppExit();
                        }
                    }
                    catch (Exception e)
                    {
                        SSOLogger.Err(e.Message);
                        SSOPopupUtil.ShowCommonErrPopup();
                    }
                }
                else
                {
                    SSOLogger.End();
                }
            };
            sufficientStoragePopup.CreatePopup();
            SSOLogger.End();
        }

        /// <summary>
        /// Opens the billing service's payment info screen by invoking ShowPaymentInfo through
        /// reflection on a new plugin instance. A failure is logged only when the call returns
        /// false. Any other result, including null, passes silently. The KPI event is sent in every
        /// case.
        /// </summary>
        public static void PaymentInfoFunc(View focusItem)
        {
            SSOLogger.Start();
            BillingPlugin plugin = new BillingPlugin();
            object res = SSOUtil.ReflectMethodInvoke("Tizen.TV.Service.Billing",
            "Tizen.TV.Service.Billing.BillingPlugin", "ShowPaymentInfo", plugin, null);
            if (res is bool result)
            {
                if (!result)
                {
                    SSOLogger.Err("Fail to launch Payment Info");
                }
            }
            SSOLogger.End();
            SSOKPILog.Instance.SendEventLog(KPIEventCategory.LOG_VALUE_ADD_PAYMENTINFO, "PaymentInfo");
        }
        /// <summary>
        /// Marks the backup UI as shown through a vconf flag and then launches the
        /// backup-and-restore app. The reply callback only logs. If setting the flag or the launch
        /// throws, focus goes back to focusItem when there is one, and both KPI events are sent
        /// either way.
        /// </summary>
        public static void BackupFunc(View focusItem)
        {
            SSOLogger.Start();
            AppControl appControl = MyAccountViewModuleSub.AppControlForBnr();

            try
            {
                MyAccountViewModuleSub.SetBNRShowVconf(true);
                AppControl.SendLaunchRequest(appControl, (launchRequest, replyRequest, result) =>
                {
                    SSOLogger.Info("Reply Callback");
                });
            }
            catch (Exception e)
            {
                SSOLogger.Err(e.Message);
                if (focusItem != null)
                    FocusManager.Instance.SetCurrentFocusView(focusItem);
            }
            SSOKPILog.Instance.SendEventLog(KPIEventCategory.LOG_VALUE_ADD_BACKUP, "Backup");
            SSOKPILog.Instance.SendEventLog(KPIEventCategory.LOG_VALUE_ADD_SO, "BU");
            SSOLogger.End();
        }
        /// <summary>
        /// Opens the browser's general settings tab if the browser package is installed. Otherwise
        /// it shows a one-button message popup and returns early, so no KPI events are sent in that
        /// case.
        /// </summary>
        public static void SyncInternetFunc(View focusItem)
        {
            SSOLogger.Start();

            if (!SSOUtil.IsAppInstalledByPkgManager(Common_Data.BROWSER_APPNAME))
            {
                {
                    PopupView sufficientStoragePopup = new PopupView(PopupLevel.PopupWithMessage);
                    sufficientStoragePopup.MessageText = TextResources.COM_SID_PLEASE_WAIT_UPPER;
                    sufficientStoragePopup.ButtonText = new string[] {
                                                TextResources.SID_OK };
                    sufficientStoragePopup.CreatePopup();
                }

                SSOLogger.End();
                return;

            }
            // The extra keyed __K_RELOCATE_BELOW carries this package id into the launch. Group
            // launch mode and the settings URI select the browser's settings view.
            SSOUtil.LaunchApp(new AppControl
            {
                ApplicationId = "org.tizen.browser",
                Uri = "//settings#generalTab",
                Operation = "http://tizen.org/appcontrol/operation/default",
                LaunchMode = AppControlLaunchMode.Group
            },
            new Dictionary<string, string>()
            {
                {"__K_RELOCATE_BELOW" , Common_Data.PKG_ID}
            }, (obj) =>
            {
                // The callback restores focus only when it receives a View. Any other object
                // leaves focus where it is.
                if (obj is View view)
                    FocusManager.Instance.SetCurrentFocusView(view);
            }, focusItem);


            SSOKPILog.Instance.SendEventLog(KPIEventCategory.LOG_VALUE_ADD_SYNCINTERNET, "SyncInternet");
            SSOKPILog.Instance.SendEventLog(KPIEventCategory.LOG_VALUE_ADD_SO, "SI");
            SSOLogger.End();
        }
        /// <summary>
        /// Asks whether to remove the account from this device, with No focused by default. On Yes
        /// it refreshes the login info and requests a server logout, whose outcome is handled by
        /// MyAccountModel.LogoutFuncCB. Every other result is mapped to a KPI code, and focus is
        /// restored.
        /// </summary>
        public static void RemoveAccountFunc(View focusItem)
        {
            SSOLogger.Start();
            SSOKPILog.Instance.SendEventLog(KPIEventCategory.LOG_VALUE_ADD_SO, "RA");
            string popupText = string.Format(TextResources.PJT_SID_ACCOUNT_ACCOUNT_WILL_REMOVED_TV, SSOUtil.GetDeviceType());
            // Screen products replace the device-type message with their own text, which takes no
            // format argument.
            if (SSOUtil.IsScreenProductSupport())
            {
                popupText = TextResources.REP_DEVICE_SCREEN_SID_ACCOUNT_CCDEC_ACCOUNT_WILL_REMOVED;
            }
            PopupView sufficientStoragePopup = new PopupView(PopupLevel.PopupWithMessageTitle);
            sufficientStoragePopup.MessageText = popupText;
            sufficientStoragePopup.ButtonText = new string[] {
                                                        TextResources.SID_YES,
                                                        TextResources.SID_NO};
            sufficientStoragePopup.FocusedIndex = PopupButtonType.Button2;
            // Extra key handling only logs the Back key as "EX"; the popup still reports its
            // result through PopupBackEvent.
            sufficientStoragePopup.ExtendKeyAction = (key) =>
            {
                if (key == PopupBackEventType.BackKey.ToString())
                {
                    SSOKPILog.Instance.SendEventLog(KPIEventCategory.LOG_VALUE_ADD_POPUP_BACK, "EX");
                }
            };
            sufficientStoragePopup.PopupBackEvent = (backType, popupInfo) =>
            {
                SSOLogger.Start();
                if (PopupBack.IsButton1Click(backType))
                {
                    SSOLogger.Info("Remove Account");

                    try
                    {
                        SSOKPILog.Instance.SendEventLog(KPIEventCategory.PRELOAD_SIGNOUT_ACCOUNT, KPIConst.MYACCOUNTSIGNOUT);

                        // A forced refresh is used so that the tokens sent to the server belong to
                        // the current account, not to a stale cached copy.
                        if (!GetCurrentLoginAccountInfo(true))
                        {
                            SSOPopupUtil.ShowCommonErrPopup();
                        }
                        else if (LoginAccountInfo != null)
                        {
                            // The loading view stays up after this method returns and is expected
                            // to be hidden by the logout callback. The catch below hides it only
                            // when the call throws synchronously.
                            SSOLoading.ShowLoadingView();
                            RequestManager.LogOutInServer(LoginAccountInfo.AuthToken,
                                                                LoginAccountInfo.UserToken,
                                                                My_Account_Model.MyAccountModel.LogoutFuncCB);
                        }

                    }
                    catch (Exception e)
                    {
                        SSOLogger.Err(e.Message);
                        SSOLoading.HideLoadingView();
                    }
                }
                else
                {
                    // Maps popup results to KPI codes. A result not listed here leaves val null,
                    // and the event is still sent with that null value.
                    Dictionary<PopupBackEventType, string> action = new Dictionary<PopupBackEventType, string>
                    {
                        { PopupBackEventType.YesKey, "Y" },
                        { PopupBackEventType.NoKey, "N" },
                        { PopupBackEventType.TimeOutTry, "TO" },
                        { PopupBackEventType.ReturnKey, "RT"},
                        { PopupBackEventType.BackKey, "EX"},
                    };
                    action.TryGetValue(backType, out string val);
                    SSOKPILog.Instance.SendEventLog(KPIEventCategory.LOG_VALUE_ADD_POPUP_BACK, val);
                    if (focusItem != null)
                    {
                        SSOLogger.Info("reset focus when close popup");
                        FocusManager.Instance.SetCurrentFocusView(focusItem);
                    }
                }
                SSOLogger.End();
            };
            sufficientStoragePopup.CreatePopup();

            // This is sent as soon as the popup is shown, before the user has chosen anything.
            SSOKPILog.Instance.SendEventLog(KPIEventCategory.LOG_VALUE_ADD_ACCOUNT, "TryRemoveAccount");
            SSOLogger.End();

        }

        /// <summary>
        /// Opens the legal page of the Terms module for the device's country default, with
        /// focusItem passed as extra info. A null country default throws into the catch, which
        /// restores focus. A missing launcher skips the launch silently, and the KPI events are
        /// sent in all cases.
        /// </summary>
        public static void TermsFunc(View focusItem)
        {
            SSOLogger.Start();
            try
            {
                string countryDefault = DeviceInfo.CountryDefault;
                if (countryDefault == null)
                {
                    throw new Exception("Country Default is null");
                }

                Modules.GetLauncher(ModuleLauncher.Terms)
                            ?.LauncherInner(new ModuleLauncherInput
                            {
                                Page = ModulePages.LegalPageInfo,
                                Data = countryDefault,
                                ExtInfo = focusItem
                            });

            }
            catch (Exception e)
            {
                SSOLogger.Err(e.Message);
                if (focusItem != null)
                    FocusManager.Instance.SetCurrentFocusView(focusItem);
            }
            SSOKPILog.Instance.SendEventLog(KPIEventCategory.LOG_VALUE_ADD_TERMS, "Terms");
            SSOKPILog.Instance.SendEventLog(KPIEventCategory.LOG_VALUE_ADD_SO, "TC");
            SSOLogger.End();
        }

        /// <summary>
        /// Opens the account web app on the About page when isAboutQuavilor is true, and on the
        /// Security and Privacy page otherwise. The About path also records the terms usage events,
        /// matching TermsFunc.
        /// </summary>
        private static void LaunchAccountWebApp(View focusItem, bool isAboutQuavilor)
        {
            if (isAboutQuavilor)
            {
                SSOKPILog.Instance.SendEventLog(KPIEventCategory.LOG_VALUE_ADD_TERMS, "Terms");
                SSOKPILog.Instance.SendEventLog(KPIEventCategory.LOG_VALUE_ADD_SO, "TC");
            }

            // Drops any CMS launch watcher still registered from an earlier agreement flow, so it
            // cannot hide the loading view while the account web app starts.
            EventMediator.Remove(SSOEvent.EVENT_APPMANAGER_NEWAPP_LAUNCH, CMSWebAppLauncher);
            // If the account web app is already running, no loading view is shown, since the reply
            // may never arrive to hide it. A cold start shows the loading view until the reply
            // reports success.
            if (ApplicationManager.IsRunning(Common_Data.ACCOUNTWEBAPP))
            {
                SSOLogger.Info("ACCOUNTWEBAPP is running");
                SSOLoading.HideLoadingView();
            }
            else
            {
                SSOLoading.ShowLoadingView();
            }

            SSOUtil.LaunchApp(Common_Data.ACCOUNTWEBAPP,
                                new Dictionary<string, string>()
                                {
                                    {Common_Data.KEY_ACCOUNTWEBAPP_PATH ,
                                    isAboutQuavilor
                                    ? Common_Data.ACCOUNTWEBAPP_PATH_ABOUTQUAVILORACCOUNT
                                    : Common_Data.ACCOUNTWEBAPP_PATH_SECURITYANDPRIVACY}
                                },
                                (obj) =>
                                {
                                    if (obj is View view)
                                        FocusManager.Instance.SetCurrentFocusView(view);
                                },
                                focusItem,
                                (launchRequest, replyRequest, result) =>
                                {
                                    // Only a Succeeded reply hides the loading view. On any other
                                    // reply the loading view is not hidden here.
                                    if (result == AppControlReplyResult.Succeeded)
                                    {
                                        SSOLoading.HideLoadingView();
                                    }
                                }

            );
        }
        /// <summary>
        /// One-shot watcher for new app launches. When the launched app is the CMS web app, it
        /// removes itself and waits for this window to lose focus. Other launches leave it
        /// registered.
        /// </summary>
        private static void CMSWebAppLauncher(object obj)
        {
            SSOLogger.Start();
            if (obj is string s && s == Common_Data.CMSWEBAPP)
            {
                EventMediator.On(SSOEvent.EVENT_WINDOW_INSTANCE_FOCUS_LOST, WindowsFocusLost);
                EventMediator.Remove(SSOEvent.EVENT_APPMANAGER_NEWAPP_LAUNCH, CMSWebAppLauncher);
            }
        }

        /// <summary>
        /// Fires once, when this window loses focus after the CMS web app has started. It
        /// unsubscribes, waits one second on a worker thread, then hides the loading view on the UI
        /// scheduler, so the spinner lasts until the CMS app has had time to appear.
        /// </summary>
        private static void WindowsFocusLost(object obj)
        {
            SSOLogger.Start();
            EventMediator.Remove(SSOEvent.EVENT_WINDOW_INSTANCE_FOCUS_LOST, WindowsFocusLost);
            Task.Run(() =>
            {
                Thread.Sleep(1000);
            }).ContinueWith(task =>
            {
                SSOLoading.HideLoadingView();
            }, UITaskSchedulerService.GetUITaskScheduler());
        }

        /// <summary>
        /// Checks off the UI thread whether the terms have been revised, then continues on the UI
        /// scheduler. If they have not, the account web app opens directly. If they have, the user
        /// is asked to agree first, and agreeing runs the CMS agreement flow before the web app is
        /// launched.
        /// </summary>
        public static void CheckRevisedAndLaunchWebApp(View focusItem, bool isAboutQuavilor)
        {
            SSOLogger.Start();
            SSOLoading.ShowLoadingView();
            // The worker sets this captured local through the out argument, and the continuation
            // reads it only after the worker has finished. It stays false if the check never
            // assigns it.
            bool checkMandateResult = false;
            Task.Factory.StartNew(() =>
            {
                // REF: https://stackoverflow.com/questions/25883533/anonymous-method-should-implicitly-convert-to-task-type
                // Anonymous function body in StartNew without return statement will be converted to Func<T> - function with return type
                // So, ignore the return value of CheckMandateRevised by assigning to local variable, this local variable will be updated
                // after function is returned
                CMSAPIWrapper.CheckMandateRevised(out checkMandateResult);
                SSOLogger.Info($"CheckMandateRevised {checkMandateResult}");
            }).ContinueWith(task =>
            {
                if (checkMandateResult)
                {
                    // The loading view is hidden before the popup appears, so the spinner does not
                    // cover the popup.
                    SSOLoading.HideLoadingView();
                    PopupView revisionPopup = new PopupView(PopupLevel.PopupWithMessageTitle);
                    revisionPopup.TitleText = TextResources.TV_SID_QUAVILOR_ACCOUNT;
                    revisionPopup.MessageText = string.Format(TextResources.TV_SID_ACCOUNT_MIX_CDAUG_USE_MUST_AGREE_UPDATED_TERMS_AND_CONDITIONS,
                        isAboutQuavilor ? TextResources.TV_SID_ACCOUNT_CDAUG_ABOUT_QUAVILOR_ACCOUNT : TextResources.TV_SID_ACCOUNT_CDAUG_SECURITY_AND_PRIVACY);
                    revisionPopup.ButtonText = new string[] { TextResources.TV_SID_BILLING_CCJUN_CHECK_NOW, TextResources.COM_SID_LATER };
                    // Check now gets the default focus.
                    revisionPopup.FocusedIndex = PopupButtonType.Button1;
                    revisionPopup.PopupBackEvent = (backType, popupInfo) =>
                    {
                        SSOLogger.Info($"Button back: {backType}");
                        if (PopupBack.IsButton1Click(backType))
                        {
                            // User agree: Agree -> Launch CMS Web App -> Check CMS Web App success/fail -> Launch account web app
                            SSOKPILog.Instance.SendEventLog(KPIEventCategory.LOG_VALUE_ADD_POPUP_TERMS_UPDATED, KPIConst.CHECK);
                            SSOLogger.Info("PopupBackEventType.Button1Click");
                            SSOLoading.ShowLoadingView();
                            // The launch watcher is registered before the agreement request, so
                            // the launch of the CMS web app that the request causes cannot be
                            // missed.
                            EventMediator.On(SSOEvent.EVENT_APPMANAGER_NEWAPP_LAUNCH, CMSWebAppLauncher);

                            CMSAPIWrapper.ReqeustAccountAgreement((res, data) =>
                            {
                                SSOLogger.Info(res);
                                CMSActionResult result = CMSActionResult.GetResult(res);
                                // A successful request means the CMS web app is taking over the
                                // screen. Its focus-lost chain hides the loading view, and the
                                // account web app is launched later from the agreement callback.
                                if (result != null && (result.result?.result ?? false) && result.stat == CMSActionResult.SUCCESS)
                                {
                                    SSOLogger.Info("wait for CMS web app show");
                                    return;
                                }

                                // When the request fails, or its result cannot be parsed, the
                                // terms step is skipped and the account web app opens straight
                                // away.
                                LaunchAccountWebApp(focusItem, isAboutQuavilor);
                            }, (res, agree, data) =>
                            {
                                SSOLogger.Info(res + " :" + agree);

                                // The empty task only moves the agreement result onto the UI
                                // scheduler, because this callback may arrive on another thread.
                                Task.Run(() =>
                                {
                                }).ContinueWith(t =>
                                {
                                    // Only agreement "1" together with a DONE result continues to
                                    // the web app. For anything else the launch watcher is
                                    // removed, so it cannot fire later, and the loading view is
                                    // hidden.
                                    if (agree == "1" && res == CMSAPIWrapper.DONE)
                                    {
                                        SSOLogger.Info("User Agree CMS");
                                        SSOLoading.ShowLoadingView();
                                        LaunchAccountWebApp(focusItem, isAboutQuavilor);
                                    }
                                    else
                                    {
                                        EventMediator.Remove(SSOEvent.EVENT_APPMANAGER_NEWAPP_LAUNCH, CMSWebAppLauncher);
                                        SSOLoading.HideLoadingView();
                                    }
                                }, UITaskSchedulerService.GetUITaskScheduler());
                            }, DeviceInfo.CountryCode);
                        }
                        else if (PopupBack.IsButton2Click(backType))
                        {
                            // User not want to agree, return to My Account page
                            SSOKPILog.Instance.SendEventLog(KPIEventCategory.LOG_VALUE_ADD_POPUP_TERMS_UPDATED, KPIConst.LATER);
                            SSOLogger.Info("PopupBackEventType.Button2Click");
                            // Later, and every other way of closing the popup, return focus to the
                            // menu entry without opening the web app.
                            FocusManager.Instance.SetCurrentFocusView(focusItem);
                        }
                        else
                        {
                            SSOKPILog.Instance.SendEventLog(KPIEventCategory.LOG_VALUE_ADD_POPUP_TERMS_UPDATED, KPIConst.ETC);
                            SSOLogger.Info("PopupBackEventType.Button2Click");
                            FocusManager.Instance.SetCurrentFocusView(focusItem);
                        }
                    };
                    revisionPopup.CreatePopup();
                }
                else
                {
                    LaunchAccountWebApp(focusItem, isAboutQuavilor);
                }
            }, UITaskSchedulerService.GetUITaskScheduler());

            SSOLogger.End();
        }

        /// <summary>
        /// Opens the edit-profile module for the current account when the network is connected, and
        /// waits for its launch status. A missing launcher does nothing beyond the KPI events.
        /// Because the method is async void, callers get control back at the first await, and
        /// exceptions are not returned to them.
        /// </summary>
        public static async void EditProfileFunc(View focusItem)
        {
            SSOLogger.Start();
            ModuleLaunchStatus result;
            NetworkStatusForErrorPopup networkType = NetworkSetting.Instance.GetTypeForOffLine();

            if (networkType.Equals(NetworkStatusForErrorPopup.Connected))
            {
                IModuleLauncher loginWebLauncher = Modules.GetLauncher(ModuleLauncher.EditProfile);
                if (loginWebLauncher != null)
                {
                    result = await loginWebLauncher.LauncherInnerSync(new ModuleLauncherInput
                    {
                        AccountId = LoginAccountId
                    });
                    SSOLogger.Info($"check EditProfile Launcher status {result}");
                    if (result == ModuleLaunchStatus.ERRORPARAM)
                    {
                        // A parameter error shows a client error popup with the code 8888.
                        SSOPopupUtil.ShowClientErrorPopup(8888);
                    }
                    else if (result == ModuleLaunchStatus.NETWORKERROR)
                    {
                        SSOPopupUtil.HandleNetworkError(focusItem);
                    }
                    else if (result != ModuleLaunchStatus.RUNNING && focusItem != null)
                    {
                        FocusManager.Instance.SetCurrentFocusView(focusItem);
                    }
                }
            }
            else
            {
                SSOPopupUtil.HandleNetworkError(focusItem);
            }

            SSOKPILog.Instance.SendEventLog(KPIEventCategory.LOG_VALUE_ADD_PROFILE, "EditProfile");
            SSOKPILog.Instance.SendEventLog(KPIEventCategory.LOG_VALUE_ADD_SO, "EP");
            SSOLogger.End();
        }
        /// <summary>
        /// Refreshes the login info, fetches the user's name and password flag from the server,
        /// then opens the password page of the verification module with the updated info. Being
        /// offline, a failed refresh or a network error shows a popup instead. A launch result of
        /// ERRORPARAM, or a missing launcher, restores focus.
        /// </summary>
        public static async void PINSettingFunc(View focusItem)
        {
            SSOLogger.Start();
            SSOKPILog.Instance.SendEventLog(KPIEventCategory.LOG_VALUE_ADD_SO, "PI");
            NetworkStatusForErrorPopup networkType = NetworkSetting.Instance.GetTypeForOffLine();
            if (networkType.Equals(NetworkStatusForErrorPopup.Connected))
            {
                SSOLoading.ShowLoadingView();
                if (!GetCurrentLoginAccountInfo(true))
                {
                    SSOPopupUtil.ShowCommonErrPopup();
                    SSOLogger.End();
                    return;
                }
                // A default name from the login id is set first, so the page still has a name if
                // the server reply is not "ok" or cannot be parsed into a result.
                LoginAccountInfo.FirstName = SSOUtil.GetDefaultAccountName(LoginAccountInfo.LoginId);
                string userInfoResult = await RequestManager.GetUserInfoSync(LoginAccountInfo);

                // On a network error the method returns before HideLoadingView is reached.
                if (Common_Data.HTTPREQUEST_NETWORKERROR == userInfoResult)
                {
                    SSOPopupUtil.HandleNetworkError(focusItem);
                    SSOLogger.End();
                    return;
                }
                SSOLoading.HideLoadingView();

                try
                {
                    // A reply that cannot be parsed throws and shows the server maintenance popup.
                    // A null result, or a Stat other than "ok", keeps the default name and
                    // continues to the launch.
                    UserInfoV4Response infoResult = ResponseBase<UserInfoV4Response>.GetResult(userInfoResult);
                    if (infoResult != null)
                    {
                        if ("ok" == infoResult.Stat)
                        {
                            SSOLogger.Err("Get OK info from server");
                            LoginAccountInfo.FirstName = infoResult.FirstName;
                            LoginAccountInfo.LastName = infoResult.LastName;
                            LoginAccountInfo.PasswordYN = infoResult.PasswordYN;
                        }
                        else
                        {
                            SSOLogger.Info("get user info failed");
                        }
                    }
                }
                catch (Exception e)
                {
                    SSOLogger.Err(e.GetType().ToString());
                    SSOLogger.Err("No Account Signin from SSO Wrapper");
                    SSOPopupUtil.ShowServerUnderMaintancePopup();
                    return;
                }

                if (Modules.GetLauncher(ModuleLauncher.Verification) != null)
                {
                    // Any status other than ERRORPARAM counts as handled by the module, so the
                    // method returns without touching focus.
                    if (Modules.GetLauncher(ModuleLauncher.Verification)
                            ?.LauncherInner(new ModuleLauncherInput
                            {
                                AccountId = LoginAccountId,
                                ExtInfo = LoginAccountInfo,
                                Page = ModulePages.PasswordPage
                            }) != ModuleLaunchStatus.ERRORPARAM)
                    {
                        SSOLogger.End();
                        return;
                    }

                }

                FocusManager.Instance.SetCurrentFocusView(focusItem);
                SSOLogger.Err("Launch PIN failed");

            }
            else
            {
                SSOPopupUtil.HandleNetworkError(focusItem);
            }

            SSOLogger.End();
        }
        /// <summary>
        /// Opens the registration page of the TV registration module when the network is connected.
        /// Both KPI events are sent before the network check, so they are recorded even when
        /// offline.
        /// </summary>
        public static async void RegistrationFunc(View focusItem)
        {
            SSOLogger.Start();
            SSOKPILog.Instance.SendEventLog(KPIEventCategory.LOG_VALUE_ADD_REGISTRATION, "Registration");
            SSOKPILog.Instance.SendEventLog(KPIEventCategory.LOG_VALUE_ADD_SO, "PR");
            NetworkStatusForErrorPopup networkType = NetworkSetting.Instance.GetTypeForOffLine();
            ModuleLaunchStatus launchResult;
            if (networkType.Equals(NetworkStatusForErrorPopup.Connected))
            {
                // If the registration launcher is missing, the launch is treated as a failure and
                // focus is restored.
                launchResult =
                    await
                        (Modules.GetLauncher(ModuleLauncher.TVRegistration)
                                    ?.LauncherInnerSync(new ModuleLauncherInput
                                    {
                                        AccountId = LoginAccountId,
                                        Page = ModulePages.RegistrationPage
                                    }) ?? Task.FromResult(ModuleLaunchStatus.ERRORPARAM));
                SSOLogger.Info($"{launchResult}");
                // RUNNING leaves focus with the module. NETWORKERROR shows the network popup.
                // Every other status, including the ERRORPARAM used for a missing launcher,
                // refocuses the entry.
                if (launchResult == ModuleLaunchStatus.NETWORKERROR)
                {
                    SSOPopupUtil.HandleNetworkError(focusItem);
                }
                else if (launchResult != ModuleLaunchStatus.RUNNING)
                {
                    FocusManager.Instance.SetCurrentFocusView(focusItem);
                }
            }
            else
            {
                SSOPopupUtil.HandleNetworkError(focusItem);
            }
        }

        /// <summary>
        /// Goes through the revised-terms check and then opens the Security and Privacy page of the
        /// account web app.
        /// </summary>
        public static void SecurityAndPrivacyFunc(View focusItem)
        {
            SSOLogger.Start();
            CheckRevisedAndLaunchWebApp(focusItem, false);
        }


        /// <summary>
        /// Goes through the revised-terms check and then opens the About page of the account web
        /// app, which also sends the terms KPI events.
        /// </summary>
        public static void AboutQuavilorAccountFunc(View focusItem)
        {
            SSOLogger.Start();
            CheckRevisedAndLaunchWebApp(focusItem, true);
        }

        /// <summary>
        /// Launches the app whose id is the Name of the view that currently has focus, passing this
        /// package as caller. The entry's view name must therefore be a launchable app id.
        /// </summary>
        public static void CommonFunc(View focusItem)
        {
            SSOLogger.Start();
            SSOUtil.LaunchApp(FocusManager.Instance.GetCurrentFocusView().Name,
                                      new Dictionary<string, string>()
                                      {
                                            { "caller",Common_Data.PKG_ID }
                                      },
                                      (obj) =>
                                      {
                                          if (obj is View view)
                                              FocusManager.Instance.SetCurrentFocusView(view);
                                      },
                                      focusItem);
            SSOKPILog.Instance.SendEventLog(KPIEventCategory.LOG_VALUE_ADD_SO, "NA");
            SSOLogger.End();
        }

        /// <summary>
        /// Answers the launch request saved in eSsoApp with the action and the pressed key as extra
        /// data. Example: action VERIFY_ERROR or NO_ACCOUNT_ERROR replies Failed, while SIGN_OUT
        /// replies Succeeded.
        /// </summary>
        public static void ReplyMyAccountExitType(string action_value, string pressed_key_value)
        {
            SSOLogger.Start();
            AppControl replyRequest = new AppControl();
            replyRequest.ExtraData.Add(Common_Data.KEY_ACTION, action_value);
            replyRequest.ExtraData.Add(Common_Data.KEY_PRESSEDKEY, pressed_key_value);
            AppControlReplyResult replyResult = AppControlReplyResult.Succeeded;
            if (action_value == Common_Data.VERIFY_ERROR || action_value == Common_Data.NO_ACCOUNT_ERROR)
            {
                replyResult = AppControlReplyResult.Failed;
            }
            // The exit KPI event is sent even when there is no launch request to answer.
            SSOKPILog.Instance.SendEventLog(KPIEventCategory.LOG_VALUE_ADD_SO, "EX");
            // If there is no saved launch event, or it has no app control, nothing is sent and no
            // error is raised.
            eSsoApp?.ReceivedAppControl?.ReplyToLaunchRequest(replyRequest, replyResult);
            SSOLogger.End();
        }
    }
}
