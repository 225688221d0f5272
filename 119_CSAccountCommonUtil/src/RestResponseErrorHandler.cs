/*
 * Turns REST error codes into popups and sends popup button events back to the page that raised
 * them. A static constructor loads a table from the package's res/ErrorMessage.json once, keyed by
 * error code. Each instance scans its page with reflection for public methods tagged
 * ErrorPopupType and maps every PopupType they list to that method. ErrorHandler looks up a code
 * and builds a PopupView from the table entry, or a generic connection-error popup if that fails.
 * CheckAndSetPopupBackEvent then attaches ErrorPopupOnButtonClickEvent, which calls the page
 * method or falls back to Button1Click, Button2Click or BackKeyAction.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Tizen.TV.FLUX;
using CSAccount.Common_Util.Widget;
using MyAccountTextResources;

namespace CSAccount.Common_Util
{
    public class RestResponseErrorHandler
    {
        /// <summary>
        /// Codes tested by IsClientError. "201" to "203" are also the terms codes that
        /// LoginFailedByTerm checks, and "120" appears both here and in TokenError.
        /// </summary>
        public static readonly List<string> ClientError = new List<string>() 
        { "100","101", "104", "105", "110", "111", "120", "122", "129", "145", "146", "147", "150", "151", "152", "153", "154", "155", "156", "157", "158"
        , "159", "164", "170", "171", "172", "173", "174", "175", "185", "187", "188", "189", "190", "191", "201", "202"
        , "203", "900", "903", "904", "600","601","602","603","604","605","606","607","608","609"};

        /// <summary>
        /// Codes for which ErrorHandler replaces the table message with a fixed server-connection
        /// text. IsATokenError is an exact string match, so "1000" matches but "01000" does not.
        /// </summary>
        public static readonly List<string> TokenError = new List<string>() 
        { "103", "107", "116", "117", "119", "120", "186", "1000", "1001", "1006", "1007" };

        /// <summary>
        /// Starts empty so lookups still work when the JSON cannot be read. The static constructor
        /// replaces it with the deserialized table, whose keys are the code strings passed to
        /// ErrorHandler.
        /// </summary>
        private static readonly Dictionary<string, ErrorPoupInfo> ErrorMessageForPopup = new Dictionary<string, ErrorPoupInfo>();

        /// <summary>
        /// Maps each PopupType to the page method that handles it. It stays null when there is no
        /// page or no tagged method, and every reader checks for null before use.
        /// </summary>
        private readonly Dictionary<PopupType, MethodInfo> ErrorHandlerList = null;
        private readonly object basePage;

        public static bool IsATokenError(string error)
        {
            return TokenError.Contains(error);
        }

        public static bool IsClientError(string error)
        {
            return ClientError.Contains(error);
        }

        /// <summary>
        /// Runs once, before the type is first used. If reading or parsing throws, the error is
        /// only logged and the empty dictionary remains, so every code then gets the generic popup
        /// in ErrorHandler.
        /// </summary>
        static RestResponseErrorHandler()
        {
            try
            {
                ErrorMessageForPopup = Json_Util.Deserialize<Dictionary<string, ErrorPoupInfo>>(
                                            File.ReadAllText(Common_Data.PKG_PATH + "/res/ErrorMessage.json"));
            }
            catch (Exception e)
            {
                SSOLogger.Err(e.Message + " " + e.StackTrace);
            }
        }

        /// <summary>
        /// Without a page no handler map is built, so popups can only reach the three action
        /// properties.
        /// </summary>
        public RestResponseErrorHandler()
        {
        }

        public RestResponseErrorHandler(object page)
        {
            SSOLogger.Start(string.Format("{0}", page));

            ErrorHandlerList = null;
            basePage = page;

            if (basePage != null)
            {
                try
                {
                    Type type = basePage.GetType();
                    SSOLogger.Info(type.Name);
                    // GetMethods without binding flags returns only public methods, so a
                    // non-public handler on the page is never registered.
                    IEnumerable<MethodInfo> methodInfos = type.GetMethods().Where(m => m.GetCustomAttribute(typeof(ErrorPopupType), false) != null);
                    if (methodInfos != null && methodInfos.Count() > 0)
                    {
                        ErrorHandlerList = new Dictionary<PopupType, MethodInfo>();
                        foreach (MethodInfo mi in methodInfos)
                        {
                            foreach (ParameterInfo pi in mi.GetParameters())
                            {
                                // Only methods with a PopupBackEventType parameter qualify.
                                // ErrorPopupOnButtonClickEvent later invokes them with (backType,
                                // type) or (backType, type, extra info), so their signatures must
                                // accept that argument list.
                                if (pi.ParameterType == typeof(PopupBackEventType))
                                {
                                    if (mi.GetCustomAttribute(typeof(ErrorPopupType), false) is ErrorPopupType info)
                                    {
                                        foreach (PopupType type_ in info.Type)
                                        {
                                            SSOLogger.Info(string.Format("Add Error Handler {0}, {1}", type_, mi.Name));
                                            // Dictionary.Add throws on a repeated PopupType. The
                                            // catch below logs it, and the map keeps the entries
                                            // added before the repeat.
                                            ErrorHandlerList.Add(type_, mi);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    SSOLogger.Err(e.Message + " : " + e.StackTrace);
                }
            }
        }
        /// <summary>
        /// Fallbacks used by ErrorPopupOnButtonClickEvent when the page has no handler for the
        /// popup's type. Setting either button action also makes CheckAndSetPopupBackEvent hook
        /// every popup.
        /// </summary>
        public PopupAction Button1Click { get; set; }
        public PopupAction Button2Click { get; set; }
        /// <summary>
        /// Setting only this action does not hook a popup. It runs only when a page handler or a
        /// button action has already caused the hook.
        /// </summary>
        public PopupAction BackKeyAction { get; set; }

        /// <summary>
        /// Receives back and button events of hooked popups. A page handler registered for the
        /// popup's type wins and ends the call; only otherwise is backType sorted into one of the
        /// three actions. A null popupInfo does nothing.
        /// </summary>
        private void ErrorPopupOnButtonClickEvent(PopupBackEventType backType, PopupView popupInfo)
        {// response error popup func point
            SSOLogger.Start();
            PopupType type = PopupType.Default;
            if (popupInfo != null)
            {
                type = popupInfo.Type;
                SSOLogger.Info(string.Format("popupType code {0}", type));
                if (ErrorHandlerList != null)
                {
                    ErrorHandlerList.TryGetValue(type, out MethodInfo method);
                    if (method != null)
                    {
                        SSOLogger.Info(string.Format("page {0} invoke {1}", basePage, type));
                        // The extra argument is passed only when present, so the same handler may
                        // be called with two or three arguments depending on the popup.
                        if (popupInfo.EventHandleSubInfo != null)
                        {
                            method.Invoke(basePage, new object[] { backType, type, popupInfo.EventHandleSubInfo });
                        }
                        else
                        {
                            method.Invoke(basePage, new object[] { backType, type });
                        }
                        return;
                    }
                }

                if (PopupBack.IsButton1Click(backType))
                {
                    Button1Click?.Invoke(backType, popupInfo);
                }
                else if (PopupBack.IsButton2Click(backType))
                {
                    Button2Click?.Invoke(backType, popupInfo);
                }
                else if (PopupBack.IsBackKeyOrTimeout(backType))
                {
                    BackKeyAction?.Invoke(backType, popupInfo);
                }
            }
        }

        /// <summary>
        /// The checks run in order and later ones overwrite the message, so a UBD product gets the
        /// PP text even if it also has wall or screen support.
        /// </summary>
        public static string GetTextTermsConditionRevised()
        {
            SSOLogger.Start();
            string message = MyAccountTextResources.MyAccountTextResources.Resources.COM_SID_TERMS_CONDITIONS_REVISED_SERSIONS;
            if (DeviceInfo.WallSupport || SSOUtil.IsScreenProductSupport())
            {
                message = MyAccountTextResources.MyAccountTextResources.Resources.WALL_SID_TERMS_CONDITIONS_REVISED_SERSIONS;
            }
            if (SSOUtil.IsUBDProduct())
            {
                message = MyAccountTextResources.MyAccountTextResources.Resources.COM_SID_SSOLOGIN_TERMS_CONDITIONS_PP_MSG;
            }
            return message;
        }

        private static string GetTextUnableConnectServerTryAgain(string res)
        {
            SSOLogger.Start();
            // The error code is formatted into the resource text, so the shown message carries the
            // code that failed.
            string message = string.Format(MyAccountTextResources.MyAccountTextResources.Resources.TV_SID_MIX_UNABLE_CONNECT_QUAVILOR_SERVER, res);
            if (SSOUtil.IsUBDProduct())
            {
                message = string.Format(MyAccountTextResources.MyAccountTextResources.Resources.COM_BDP_SID_SSO_LOGIN_MIX_CONNECT_QUAVILOR_SERVER_UHD_BLURAY_PLAYER, res);
            }
            return message;
        }

        /// <summary>
        /// Terms codes. For these, ErrorHandler shows the revised-terms text instead of the table
        /// message.
        /// </summary>
        public static bool LoginFailedByTerm(string res)
        {
            return res == "201" || res == "202" || res == "203";
        }

        /// <param name="closeHandler">if popup is auto hided, closeHandler will be invoked</param>
        public void ErrorHandler(string res, object extendInfo, PopupAction closeHandler = null)
        {
            // Set from the table title below and kept if a later step throws, so in that case the
            // generic popup can also auto-hide.
            bool isSpecialCondition = false;

            if (res == null)
            {
                // A null code becomes the generic unknown-error code, which then goes through the
                // same table lookup.
                res = Common_Data.HTTPREQUEST_UNKNOWERROR;
            }

            SSOLogger.Start(string.Format("ErrorHandler : {0} : {1}", res, SSOUtil.EnumParse<SSOOpenApiErrorCode>(res)));

            // A null table, a missing key or a null entry all skip to the generic popup at the
            // end.
            if (ErrorMessageForPopup != null && ErrorMessageForPopup.TryGetValue(res, out ErrorPoupInfo rsp)
                                             && rsp != null)
            {
                SSOLogger.Info(string.Format("rsp : {0}", rsp));
                try
                {
                    string title = ResourceText.R(rsp.title, null);
                    // Popups whose title equals this information text auto-hide, and closeHandler
                    // only matters for them.
                    isSpecialCondition = title == MyAccountTextResources.MyAccountTextResources.Resources.COM_SID_INFORMATION_M_INFO_FEMALEID;
                    string message = ResourceText.R(rsp.message, null);
                    string ext1 = rsp.ext1;
                    string ext2 = rsp.ext2;
                    SSOLogger.Info(string.Format("{0} : {1} : {2}", ext1, extendInfo, extendInfo is string));

                    // A non-empty string extendInfo fills {0} ahead of ext1; any other extendInfo
                    // leaves {0} to ext1. For example, "ID {0} locked" with extendInfo "user1"
                    // becomes "ID user1 locked". ext2 fills {1} in either case.
                    if (extendInfo is string userID && !string.IsNullOrEmpty(userID))
                    {
                        message = message.Replace("{0}", userID);
                    }
                    else if (!string.IsNullOrEmpty(ext1))
                    {
                        message = message.Replace("{0}", ext1);
                    }

                    if (!string.IsNullOrEmpty(ext2))
                    {
                        message = message.Replace("{1}", ext2);
                    }

                    // These overrides replace the whole message, so the substitutions above are
                    // lost for terms codes, token codes and "175". Terms codes are tested first,
                    // so "201" to "203" never reach the token check.
                    if (LoginFailedByTerm(res))
                    {
                        message = GetTextTermsConditionRevised();
                        SSOLogger.Info(message);
                    }
                    else if (IsATokenError(res))
                    {
                        message = MyAccountTextResources.MyAccountTextResources.Resources.COM_SID_PRINCIPLE_CCOCT_UNABLE_CONNECT_SERVER_UNPLUG_POWER_RESET_PATH;
                    }
                    else if (res == "175")
                    {
                        // Code 175 builds a menu path, the settings text then " > " support text
                        // then " > " device text, and formats it into the block-list message.
                        string info = MyAccountTextResources.MyAccountTextResources.Resources.TV_SID_ACCOUNT_MIX_CBJUL_ACCOUNT_BLOCKLIST_CONTATCT_MSG;
                        string deviceType = string.Format(MyAccountTextResources.MyAccountTextResources.Resources.PJT_SID_SUPPORT_ABOUT_THIS_TV, SSOUtil.GetDeviceType());
                        message = string.Format(info, MyAccountTextResources.MyAccountTextResources.Resources.COM_SID_SETTINGS +
                            " > " + MyAccountTextResources.MyAccountTextResources.Resources.COM_SID_SUPPORT + " > " + deviceType);
                    }

                    PopupView popup = new PopupView
                    {
                        TitleText = title,
                        MessageText = message,
                        NeedAutoHide = isSpecialCondition,
                        Type = SSOUtil.EnumParse<PopupType>(rsp.func),
                        EventHandleSubInfo = extendInfo
                    };

                    if (closeHandler != null)
                    {
                        popup.CloseHandlerAfterAutoHide = closeHandler;
                    }

                    if (rsp.buttons != null)
                    {
                        // A single entry gives one button, and any other count uses the first two
                        // entries. An empty list throws at index 0, and the catch sends control to
                        // the generic popup.
                        popup.ButtonText = rsp.buttons.Count == 1 ? 
                            new string[] { ResourceText.R(rsp.buttons[0], null)}
                            : new string[] { ResourceText.R(rsp.buttons[0], null), ResourceText.R(rsp.buttons[1], null) };
                    }

                    CheckAndSetPopupBackEvent(popup);

                    popup?.CreatePopup();
                    // Returning here means the generic popup below is only shown for unknown codes
                    // and failures.
                    return;
                }
                catch (Exception e)
                {
                    SSOLogger.Err(string.Format("{0}  :  {1}", e.GetType(), e.Message));
                }
            }

            // Fallback for unknown codes and for exceptions thrown above. Its type is Default, so
            // only a page handler registered for PopupType.Default receives its events.
            PopupView popupUnknow = new PopupView
            {
                TitleText = MyAccountTextResources.MyAccountTextResources.Resources.COM_SID_ERROR_KR_ERROR,
                MessageText = GetTextUnableConnectServerTryAgain(res),
                ButtonText = new string[] { MyAccountTextResources.MyAccountTextResources.Resources.SID_OK },
                NeedAutoHide = isSpecialCondition,
                Type = PopupType.Default,
                EventHandleSubInfo = extendInfo
            };

            if (closeHandler != null)
            {
                popupUnknow.CloseHandlerAfterAutoHide = closeHandler;
            }

            CheckAndSetPopupBackEvent(popupUnknow);

            popupUnknow?.CreatePopup();
        }

        /// <summary>
        /// Hooks ErrorPopupOnButtonClickEvent when a page method is registered for the popup's type
        /// or a button action is set. Both branches assign the same handler; if neither applies,
        /// PopupBackEvent is left unchanged.
        /// </summary>
        private void CheckAndSetPopupBackEvent(PopupView popup)
        {
            SSOLogger.Start();
            if(popup == null)
            {
                SSOLogger.Err("Input popup is null.");
                return;
            }

            if (ErrorHandlerList != null)
            {
                ErrorHandlerList.TryGetValue(popup.Type, out MethodInfo method);
                if (method != null)
                {
                    SSOLogger.Info("Add sErrorPopupOnButtonClickEvent for response Error");
                    popup.PopupBackEvent = ErrorPopupOnButtonClickEvent;
                }
            }
            if (Button1Click != null || Button2Click != null)
            {
                SSOLogger.Info("Add special Button handler for response Error");
                popup.PopupBackEvent = ErrorPopupOnButtonClickEvent;
            }
        }
    }
}
