/*
 * Collects popup helpers. PopupBack offers static predicates that classify a PopupBackEventType,
 * and two INetErrPopup implementations show a network error popup. NetworkNotConnectionPopup
 * delegates to SSOPopupUtil. WirelessSetupInfoLess builds its own PopupView, whose Connect button
 * asks the system to launch the network settings app before the result is handed to the caller's
 * callback.
 */
using System;
using Tizen.TV.Service;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Binding;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using static Tizen.TV.FLUX.Component.PopupBase;
using static Tizen.TV.FLUX.Component.PopupToastBase;
using Tizen.TV.UIFW.UIConfig;
using Tizen.TV.System;
using Tizen.TV.Service.Sso;
using MyAccountTextResources.MyAccountTextResources;
using Buffer = System.Buffer;
using CSAccount.Common_Util.Views;

namespace CSAccount.Common_Util.Widget
{
    /// <summary>
    /// Each predicate returns true for exactly the event types it names; IsBackKeyOrTimeout treats
    /// a timeout the same as the Back key.
    /// </summary>
    public class PopupBack
    {
        public static bool IsExitKey(PopupBackEventType t)
        {
            return (t == PopupBackEventType.XF86Exit) ? true : false;
        }
        public static bool IsTimeout(PopupBackEventType t)
        {
            return (t == PopupBackEventType.Timeout) ? true : false;
        }
        public static bool IsBackKey(PopupBackEventType t)
        {
            return (t == PopupBackEventType.XF86Back) ? true : false;
        }

        public static bool IsBackKeyOrTimeout(PopupBackEventType t)
        {
            return (t == PopupBackEventType.XF86Back || t == PopupBackEventType.Timeout) ? true : false;
        }

        public static bool IsButton1Click(PopupBackEventType t)
        {
            return (t == PopupBackEventType.Button1Click) ? true : false;
        }

        public static bool IsButton2Click(PopupBackEventType t)
        {
            return (t == PopupBackEventType.Button2Click) ? true : false;
        }
    }

    #region Network popup
    public class NetworkNotConnectionPopup : INetErrPopup
    {
        public void ShowNetErrPopup(PopupAction exitCB = null)
        {
            SSOLogger.Start();
            SSOPopupUtil.ShowNetworkNotConnectionPopup(exitCB);
            SSOLogger.End();
        }
    }

    /// <summary>
    /// Shows a no-connection popup with Connect and Cancel buttons that stays open until the user
    /// acts, because NeedAutoHide is false.
    /// </summary>
    public class WirelessSetupInfoLess : INetErrPopup
    {
        public void ShowNetErrPopup(PopupAction exitCB = null)
        {
            SSOLogger.Start();
            PopupView netPopup = new PopupView();
            netPopup.TitleText = Resources.TV_SID_PRINCIPLE_CBJAN_NO_NETWORK_CONNECTION;
            netPopup.MessageText = Resources.TV_SID_NW_NO_NETWORK_CONNECTION_SETTINGS;
            netPopup.ButtonText = new string[] { Resources.TV_SID_CONNECT, Resources.SID_CANCEL };
            netPopup.NeedAutoHide = false;
            netPopup.Type = PopupType.InternetError;
            // Every back event reaches exitCB when one is supplied; Button1 (Connect) first
            // requests the settings app.
            netPopup.PopupBackEvent = (backType, popupInfo) =>
            {
                if (backType == PopupBackEventType.Button1Click)
                {
                    SSOLogger.Info("backType : " + backType.ToString());
                    AppControl launchControl = new AppControl();
                    // Set App Id
                    launchControl.ApplicationId = "org.tizen.NetworkSetting-Tizen";
                    // Set App Control Operation
                    launchControl.Operation = AppControlOperations.Default;
                    // Group mode launches the settings app within the caller's group, and
                    // start_page asks it to open on the NetworkWireless page.
                    launchControl.LaunchMode = AppControlLaunchMode.Group;
                    launchControl.ExtraData.Add("start_page", "NetworkWireless");
                    // A failed launch request is only logged, and exitCB still runs afterwards.
                    try
                    {
                        AppControl.SendLaunchRequest(launchControl,
                            new AppControlReplyCallback(
                                (
                                    AppControl launchRequest,
                                    AppControl replyRequest,
                                    AppControlReplyResult result) =>
                                {
                                    SSOLogger.Info("Reply Callback");
                                }
                            )
                        );
                    }
                    catch (Exception e)
                    {
                        SSOLogger.Err(e.Message);
                    }

                    if (exitCB != null)
                    {
                        exitCB(backType, popupInfo);
                    }
                    // Returns here so exitCB is not called a second time below.
                    return;
                }
                SSOLogger.Info("backType : " + backType.ToString());
                if (exitCB != null)
                {
                    exitCB(backType, popupInfo);
                }
            };

            netPopup.CreatePopup();
            SSOLogger.End();
        }
    }
    #endregion
}
