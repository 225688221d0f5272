/*
 * Shows a bottom popup with a loading indicator while an app is installed, and follows that
 * install through its progress callbacks. Show stores the popup data, builds the common UI,
 * creates the popup and its loading area, calls BPIShow, speaks the TTS text and only then
 * requests the install. InstallNotify ignores events unless they carry the stored store id; a
 * download or already-installed event opens the store detail page, and completion launches the
 * app. The Back key or the button click cancels the download and then hides, and hiding clears
 * popupData so later callbacks are dropped.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.DownloadableApplications;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.LifestyleHome.Util;
using Tizen.TV.Service.ViewPlugin.Common;

namespace Tizen.Tv.App.CoBA.Widget.Lifestyle
{
    /// <summary>
    /// Holds the popup texts, the store id used both to request the install and to match its
    /// callbacks, and the text spoken on show.
    /// </summary>
    class AppDownloadingPopupData
    {
        public AppDownloadingPopupData(string title, string message, string buttonLabel, string appStoreId, String tTSText)
        {
            this.Title = title;
            this.Message = message;
            this.ButtonLabel = buttonLabel;
            this.AppStoreId = appStoreId;
            this.TTSText = tTSText;
        }

        public string Title { get; set; }
        public string Message { get; set; }
        public string ButtonLabel { get; set; }
        public string AppStoreId { get; set; }
        public String TTSText { get; set; }
    }

    class AppDownloadingPopup : WidgetBase, ExternalWidget
    {
        /// <summary>
        /// Width and height passed to UnitSize when the popup is built, 121 by 68.
        /// </summary>
        private readonly int PopupWidth = 121;
        private readonly int PopupHeight = 68;
        private Layout loadingWrapperLayout;
        private Loading loading;
        private AppDownloadingPopupData popupData;

        public AppDownloadingPopup()
        {
        }

        /// <summary>
        /// Static, so every instance returned by GetInstance shares this one install manager and
        /// its registered callbacks.
        /// </summary>
        private static AppManager appManagerHandler = new AppManager();

        /// <summary>
        /// Get Instance
        /// </summary>
        /// <returns>a new instance of the downloading popup</returns>
        public static AppDownloadingPopup GetInstance()
        {
            // Each call builds a fresh popup, so callers do not share popup state; only the static
            // manager is shared.
            return new AppDownloadingPopup();
        }

        /// <summary>
        /// Needs popup to exist already, since the wrapper is added to its custom area; Show runs
        /// CreatePopup first for that reason.
        /// </summary>
        private void CreateCustomArea()
        {
            // The loading view and its wrapper are built only when missing, so a repeated call
            // reuses them.
            if (loading == null)
            {
                loading = new Loading("C_Loading_01")
                {
                    UnitSize = new UnitSize(16, 16)
                };
            }
            if (loadingWrapperLayout == null)
            {
                loadingWrapperLayout = new Layout(LayoutTypes.LAYOUT_ABSOLUTE);
                loadingWrapperLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
                loadingWrapperLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.SIZE_RELATIVE_TO_PARENT;
                loadingWrapperLayout.LayoutParam.Align = Aligns.CENTER_HORIZONTAL;
            }
            loadingWrapperLayout.Add(loading);
            loading.RaiseToTop();
            loading.Show();
            loading.UpdateLayout();
            popup.AddToCustom(loadingWrapperLayout);
            popup.UpdateLayout();
        }

        private void CreatePopup()
        {
            FSLogger.ErrorC();
            // Texts and button label are read from popupData only when the popup is first built,
            // so popupData must be set before this runs.
            if (popup == null)
            {
                popup = new PopupBottom("P_PopupBasicBottom_01")
                {
                    UnitSize = new UnitSize(PopupWidth, PopupHeight),
                    TitleText = popupData.Title,
                    MessageText = popupData.Message,
                    ThemeCustomAreaColorChip = "CC_BG200",
                    CustomHeight = 15,
                    ButtonCount = 1
                };
                popup.SetButtonText(0, popupData.ButtonLabel);
                popup.ButtonEvent += PopupButtonEventHandler;
                popup.KeyEvent += PopupKeyEventHandler;
                popup.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FIT_TO_CHILDREN;
                dimView?.Add(popup);
            }
        }

        /// <summary>
        /// The order matters: popupData is read by CreatePopup for the texts and by RequestDownload
        /// for the store id.
        /// </summary>
        public void Show(AppDownloadingPopupData data)
        {
            popupData = data;

            CreateCommonUIElements();

            CreatePopup();

            CreateCustomArea();

            BPIShow(this);
            TtsWrapper.GetInstance().Play(popupData.TTSText);
            // Runs last, so callbacks arriving from the install already find popupData set and can
            // match it.
            RequestDownload();
        }

        /// <summary>
        /// Children are disposed before their containers, and popupData is cleared so InstallNotify
        /// ignores any event that arrives afterwards.
        /// </summary>
        public override void Hide()
        {
            EraseUtil.DisposeAndEraseComponent(ref loading);
            EraseUtil.DisposeAndEraseLayout(ref loadingWrapperLayout);
            EraseUtil.DisposeAndEraseComponent(ref popup);
            EraseUtil.DisposeAndEraseLayout(ref dimView);
            EraseUtil.DisposeAndEraseLayout(ref rootLayout);
            BPIHide(this);
            popupData = null;
            base.Hide();
        }


        public void OnHide()
        {
            FSLogger.ErrorC();
            Hide();
        }

        public void OnShow()
        {
        }

        /// <summary>
        /// Opens the store's detail page through a deep link; an empty or null id is logged and
        /// nothing is launched.
        /// </summary>
        private static void LaunchAppStore(string storeID)
        {
            FSLogger.ErrorC();
            if (string.IsNullOrEmpty(storeID))
            {
                FSLogger.ErrorC("Cannot found the appID to be launch");
                return;
            }
            FSLogger.DebugC("app ID = %s1 ", s1: storeID);
            // Key_List lists the names of the other two keys, separated by spaces.
            var d = new Dictionary<string, string>
            {
                { "Key_List", "Sub_Menu  widget_id" },
                { "Sub_Menu", "detail" },
                { "widget_id", storeID }
            };
            Singleton<DeepLinkUtil>.GetInstance().LaunchApp("com.quavilor.tv.store", d);
        }

        /// <summary>
        /// Called by the install manager for each progress event of any requested install, not only
        /// this popup's.
        /// </summary>
        private void InstallNotify(string storeId, AppManager.CallBackEventType type, int progress, AppManager.ErrorCodeEnum errorcode, IntPtr userData)
        {
            FSLogger.ErrorC("appId : %s1 type: %s2 progress: %d1 errorCode: %s3",
                d1: progress, s1: storeId, s2: FSLogger.GetEnumName(type), s3: FSLogger.GetEnumName(errorcode));

            // With AppStoreId "A" stored, an event for "B" is logged and dropped, as is any event
            // after Hide has nulled popupData.
            if (popupData == null || (storeId != popupData.AppStoreId))
            {
                FSLogger.ErrorC("No concerned app install progress event , ignore!");
                return;
            }
            // This return comes before the switch, so an event carrying this error code never
            // reaches the DA_ALREADY_INSTALLED case.
            if (errorcode == AppManager.ErrorCodeEnum.APP_MANAGER_ERROR_ALREADY_INSTALLED)
            {
                FSLogger.ErrorC("Ignore if user already request install it");
                return;
            }
            try
            {
                // Any other event type, such as plain progress, falls through without action;
                // exceptions from launching are logged and not rethrown.
                switch (type)
                {
                    case AppManager.CallBackEventType.DA_DOWNLOADED:
                    case AppManager.CallBackEventType.DA_ALREADY_INSTALLED:
                        LaunchAppStore(storeId);
                        break;
                    case AppManager.CallBackEventType.DA_INSTALL_COMPLETED:
                        // The store id is used directly as the application id to launch.
                        AppControl control = new AppControl
                        {
                            ApplicationId = storeId
                        };
                        AppControl.SendLaunchRequest(control);
                        break;
                }
            }
            catch (Exception err)
            {
                FSLogger.ErrorC("Error message: %s1", s1: err.Message);
            }
        }

        /// <summary>
        /// Asks the install manager to download and install the app with the store id from
        /// popupData, passing InstallNotify as the progress callback.
        /// </summary>
        private void RequestDownload()
        {
            FSLogger.ErrorC("Install Start");
            try
            {
                AppControl control = new AppControl();
                control.ExtraData.Add("skip_install_noti", "true");
                control.ExtraData.Add("id", popupData.AppStoreId);
                appManagerHandler?.InstallApp(control, InstallNotify, IntPtr.Zero);
            }
            catch (Exception e)
            {
                // If the request throws, the user is sent to the app's store page instead.
                FSLogger.ErrorC("Failed to install %s1 app, need go to app strore, exception: %s2 !", s1: popupData.AppStoreId, s2: e.Message);
                LaunchAppStore(popupData.AppStoreId);
            }
        }

        /// <summary>
        /// Must run before Hide, because it reads popupData, which Hide sets to null.
        /// </summary>
        private void CancelDownload()
        {
            FSLogger.ErrorC("Install canceled");
            InstallControl control = new InstallControl(popupData.AppStoreId);
            appManagerHandler.CancelDownload(control, InstallNotify);
        }

        private void PopupButtonEventHandler(object sender, PopupBase.ButtonEventArgs e)
        {
            // Only click events cancel; other button event types are ignored.
            if (e.EventType == PopupBase.EventTypes.KeyClick)
            {
                CancelDownload();
                Hide();
            }
        }

        /// <summary>
        /// Returns true only for a Back key press, which cancels and hides; all other keys return
        /// false so they are not consumed.
        /// </summary>
        private bool PopupKeyEventHandler(object source, View.KeyEventArgs e)
        {
            FSLogger.ErrorC();
            if (e.Key == null)
            {
                FSLogger.ErrorC("key is null");
                return false;
            }

            if (e.Key.State == Key.StateType.Down)
            {
                FSLogger.ErrorC("%s1 is pressed", s1: e.Key.KeyPressedName);
                if (e.Key.KeyPressedName == "XF86Back")
                {
                    CancelDownload();
                    Hide();
                    return true;
                }
            }

            return false;
        }
    }
}
