using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core.Util
{
    /// <summary>
    /// Show the message box
    /// </summary>
    public sealed class Message
    {
        /// <summary>
        /// Handler that may take over showing a message box
        /// </summary>
        /// <param name="msgBox"> Type of MsgBox </param>
        /// <returns>true if the message box is handled by the handler</returns>
        public delegate bool DiscardMsgBoxHandler(Message.Type msgBox);

        /// <summary>
        /// Message box type
        /// </summary>
        public enum Type
        {
            DrmWarning = 0,
            NetworkDisable = 1,
            DisclaimerWarning = 2,
            // The name the hotel message (013) uses.
            NET_DISABLED = NetworkDisable,
            // The name the workspace tiles (018) use.
            DISCLAIMER_WARNING = DisclaimerWarning,
            // The name the SmartThings preview (048) checks the disclaimer by (its log: "DisclaimerWarning return").
            DigitalButlerPluginSuccess = DisclaimerWarning,
            // The names the multi-view components (080) use.
            NETWORK_DISABLE = NetworkDisable,
            Network = NetworkDisable,
            NETWORK_WARINING = NetworkDisable,
            CONFIRM_NETWORK_FAIL = NetworkDisable,
            WARNING_DISCLAIMER_POP = DisclaimerWarning,
            NETWORK_DISCLAIMER_WARNING = DisclaimerWarning,
            // The name the lifestyle components (053) use.
            DISCLAIMER = DisclaimerWarning,
        }

        /// <summary>
        /// Registered message box event handlers
        /// </summary>
        private static DiscardMsgBoxHandler notifier = null;


        /// <summary>
        /// Register message box event handler
        /// </summary>
        /// <param name="eventHandler"> event handle </param>
        public static void RegisterEventHandler(DiscardMsgBoxHandler eventHandler)
        {
            // Multicast delegate: every registered handler runs, but the caller sees only the last
            // handler's return value, so an earlier handler returning true can be masked by a
            // later one returning false.
            notifier += eventHandler;
        }

        /// <summary>
        /// Unregister message box event handler
        /// </summary>
        /// <param name="eventHandler"> event handle </param>
        public static void UnregisterEventHandler(DiscardMsgBoxHandler eventHandler)
        {
            // Removing a handler that was never registered leaves the delegate unchanged; removing
            // the last one sets notifier back to null, which the Show branches check before
            // calling.
            notifier -= eventHandler;
        }

        /// <summary>
        /// Show message box of the given type.
        /// </summary>
        /// <param name="type"> Type of MsgBox </param>
        /// <param name="appId"> Application id </param>
        /// <param name="force"> </param>
        /// <returns>true if message box is called, or false.</returns>
        public static bool Show(Type type, String appId = null, bool force = false)
        {
            FSPrivilegeUtil.PrivilegeChecker();
            FSLogger.Debug("Type: %s1", FSLogger.GetEnumName(type));

            // Each branch returns true when a popup was shown by either a handler or the built-in
            // box, and false when nothing was shown; unknown types return false.
            switch (type)
            {
                case Type.DrmWarning:
                    return ShowDrmWarningMessage();
                case Type.NetworkDisable:
                    return ShowNetworkDisableMessage(appId, force);
                case Type.DisclaimerWarning:
                    return ShowDisclaimerWarningMessage(appId, force);
                default:
                    return false;
            }
        }

        /// <summary>
        /// Show Need to uninstall popup and call Uninstall Handler on "yes" option
        /// This api use status,webapp interface to check if need to uninstall,
        /// so tvservice is needed.
        /// return false: no need to uninstall
        /// </summary>
        /// <param name="storeId"></param>
        /// <param name="onUnInstallHandler"></param>
        /// <returns>true if it is needed to uninstall</returns>
        public static bool ShowNeedToUninstallMessage(String storeId, MessageBox.Button.ButtonSelectHandler onUnInstallHandler)
        {
            FSPrivilegeUtil.PrivilegeChecker();
            // Returns false when the app does not need removal, so the caller can go on normally
            // without any popup.
            if (!FSWebApp.IsNeedToUninstall(storeId))
            {
                return false;
            }

            List<MessageBox.Button> btnLst = new List<MessageBox.Button>{
                    new MessageBox.Button(ResourceCommon.Text(ResourceCommon.TextType.Yes), onUnInstallHandler),
                    new MessageBox.Button(ResourceCommon.Text(ResourceCommon.TextType.No), null), };

            String title = ResourceCommon.Text(ResourceCommon.TextType.Information);
            // The app title fills the placeholder in the no-longer-available text, and the delete
            // confirmation follows after a single space.
            String contents = String.Format(ResourceCommon.Text(ResourceCommon.TextType.NoLongerAvailableMix), FSWebApp.Title(storeId)) +
                              " " + ResourceCommon.Text(ResourceCommon.TextType.ConfirmDelete);

            // The focus index 1 puts initial focus on "No", so pressing OK straight away does not
            // uninstall.
            MessageBox msgBox = new MessageBox(title, contents, btnLst, 1, DimType.TransparentWithBlur);
            msgBox.Show();
            return true;
        }


        /// <summary>
        /// Show drm warning message branch for China regulation
        /// </summary>
        /// <returns>true if application can launch, or false.</returns>
        private static bool ShowDrmWarningMessage()
        {
            int drmInstaller;
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.CONFIG_DRM_INSTALLER, out drmInstaller);
            FSLogger.Debug("drmInstaller: %d1", drmInstaller);

            //check NG Auth Mode, configType : 45
            if (drmInstaller != 2)
            {
                return false;
            }

            // A handler returning true means it has shown the warning itself, so the built-in box
            // is skipped, yet true is still returned because a warning was shown.
            if (notifier != null)
            {
                if (notifier(Message.Type.DrmWarning))
                {
                    // drm warning messsage exactly to be shown and not to be exists in JavaScript
                    FSLogger.Debug("DiscardMsgBoxHandler return true");
                    return true;
                }
            }

            ///drm n/a popup to tell that it is under construction brach start
            List<MessageBox.Button> btnLst = new List<MessageBox.Button>{
                new MessageBox.Button(ResourceCommon.Text(ResourceCommon.TextType.Ok), null),
            };

            string title = ResourceCommon.Text(ResourceCommon.TextType.Information);
            string contents = ResourceCommon.Text(ResourceCommon.TextType.DrmWarning);
            // Single OK button with no handler: the box only informs and triggers nothing when
            // closed.
            MessageBox msgBox = new MessageBox(title, contents, btnLst, 0, DimType.TransparentWithBlur);
            msgBox.Show();
            ///drm n/a popup to tell that it is under construction brach end
            return true;
        }

        /// <summary>
        /// Show network disconnect warning message.
        /// </summary>
        /// <returns>true if application can launch, or false.</returns>
        private static bool ShowNetworkDisableMessage(String appId, bool force)
        {
            FSLogger.Debug("appId: %s1", appId);

            if (!force)
            {
                int useMode;
                FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.CONFIG_USE_MODE, out useMode);
                FSLogger.Debug("useMode :%d1", useMode);
                // With force false, the popup is checked only for the browser, the searchall app,
                // or the store app when useMode is not 1; any other appId, or the store under
                // useMode 1, returns false here.
                if ((useMode == 1 || appId != "com.quavilor.tv.store") && appId != "org.tizen.browser"
                                     && appId != "com.quavilor.tv.searchall")
                {
                    return false;
                }
            }

            // if has network connect, popup don't show
            if (FSNetworkUtil.FlagNetworkConnected())
            {
                return false;
            }
            
            if (notifier != null)
            {
                if (notifier(Message.Type.NetworkDisable))
                {
                    // network warning messsage exactly to be shown and not to be exists in JavaScript
                    FSLogger.Debug("DiscardMsgBoxHandler return false");
                    return true;
                }
            }
            
            Singleton<NetworkErrorPopup>.GetInstance().ShowPopup();
            return true;
        }

        private static void OnTroubleShootSelected()
        {
            Dictionary<string, string> extraInfo = new Dictionary<string, string> { { "caller_id", DB.PACKAGE_NAME },
                                                                                    { "__K_RELOCATE_BELOW", DB.PACKAGE_NAME } };
            // Both extras carry this package name so the connection test knows the caller; the
            // final false argument is passed as is to the launcher.
            AppLauncher.LaunchApp("org.tizen.smarthub-connection-test", extraInfo, false);
        }

        /// <summary>
        /// Show disclaimer message, if it is needed(In case of first boot, or user don't agree when booting )
        /// </summary>
        /// <returns>true if application should not launch now, or false.</returns>
        private static bool ShowDisclaimerWarningMessage(String appId, bool force)
        {
            if (!force)
            {
                int useMode;
                FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.CONFIG_USE_MODE, out useMode);
                FSLogger.Debug("useMode :%d1", useMode);
                // Same gate as the network check but with the ambient app in place of the browser:
                // the store app passes only when useMode is not 1, and searchall and the ambient
                // app always pass.
                if ((useMode == 1 || appId != "com.quavilor.tv.store") && appId != "com.quavilor.tv.searchall"
                                     && appId != "org.tizen.ambientapp")
                {
                    return false;
                }
            }

            /* show block msg-box if super user restricted content */
            if (Singleton<Disclaimer>.GetInstance().ShowCISBlock())
            {
                return true;
            }

            // Terms already agreed means nothing to show and the app may launch now.
            if (Singleton<Disclaimer>.GetInstance().IsDisclaimerAgreeDefault())
            {
                return false;
            }

            // Handlers are consulted only after the block and agreement checks, so they never see
            // a request for a user who has already agreed.
            if (notifier != null)
            {
                if (notifier(Message.Type.DisclaimerWarning))
                {
                    // disclaimer warning messsage exactly to be shown and not to be exists in JavaScript
                    FSLogger.Debug("DiscardMsgBoxHandler return false");
                    return true;
                }
            }

            List<MessageBox.Button> btnLst = new List<MessageBox.Button>();
            btnLst.Add(new MessageBox.Button(ResourceCommon.Text(ResourceCommon.TextType.StartSetup), OnDisclaimerOkSelected));

            string title = ResourceCommon.Text(ResourceCommon.TextType.CanUseSmartFeatures) ?? "";
            string contents = ResourceCommon.Text(ResourceCommon.TextType.ContentSmartHub) ?? ""; // For Root TV, Text(ContentSmartHub_CN)
            string contents2 = ResourceCommon.Text(ResourceCommon.TextType.AppAvailMsg) ?? "";
            string contents3 = ResourceCommon.Text(ResourceCommon.TextType.ByAgreeingCanDoThings) ?? "";
            // The sign-in text replaces the agreement text in the last extra line; the China text
            // changes only the main contents, so both can apply together.
            if (FSSystemProperty.IsAccoutSignInMandatory)
            {
                contents3 = ResourceCommon.Text(ResourceCommon.TextType.GetServicesFeatures) ?? "";
            }

            if (FSSystemProperty.IsChinaTV)
            {
                contents = ResourceCommon.Text(ResourceCommon.TextType.ContentSmartHub_CN) ?? "";
            }

            MessageBox msgBox = new MessageBox(title, contents, btnLst, 0, DimType.TransparentWithBlur);
            msgBox.SetType(MessageBox.MsgType.Nudge);

            string img_path = Tizen.TV.UIFW.UIConfig.ResourceUtility.GetResourcePath("com.quavilor.tv.csfs", "account_img_nudge_popup.9.png");
                FSLogger.Info("GetResourcePath: img_path [%s1]", img_path);
            msgBox.SetImage(img_path);

            // Extra lines appear in this order below the main contents; each falls back to an
            // empty string when its text is not found.
            List<string> lstExtraContents = new List<string>{ contents2, contents3 };
            msgBox.SetExtraContents(lstExtraContents);

            msgBox.Show();
            return true;
        }

        private static void OnDisclaimerOkSelected()
        {
            FSLogger.Info("");
            Singleton<Disclaimer>.GetInstance().Launch(Disclaimer.LaunchType.SmartHubSetup);
        }
    }
}
