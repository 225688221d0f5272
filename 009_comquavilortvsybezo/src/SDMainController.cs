/*
 * Coordinates the window and UI controllers across the application lifecycle. OnCreate builds the
 * window, the default layout and the mirroring callbacks. Each window focus gain tries to build
 * the guide UI, and on success registers the device-name, touch, pointer-size and enlarge
 * callbacks. OnResume and OnPause flip a shared isResumeState flag that gates the mirroring,
 * RA-state and touch callbacks. They also start or stop mirroring on hotel, business P2P and LFD
 * devices.
 */
using System;
using Tizen.TV.FLUX.Component;
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.Application.Window;
using Tizen.Applications;

namespace com.quavilor.tv.sybezo
{

    internal class SDMainController
    {
        private SDWindowController windowController = null;
        private SDUIController UIController = null;
        /// <summary>
        /// True between OnResume and OnPause. Callbacks that check this flag ignore mirroring and
        /// touch changes while it is false.
        /// </summary>
        private bool isResumeState = false;

        public SDMainController(Program program)
        {
            windowController = new SDWindowController();
            UIController = new SDUIController(program);
        }

        private void CreateWindow()
        {
            windowController.CreateWindow();
            windowController.SetWindowResize(WindowResized);
            windowController.SetFocusCanged(WindowFocusChanged);
        }

        /// <summary>
        /// Callbacks that act on guide-UI elements are registered only after CreateGuideUI reports
        /// success, so their handlers are not set up before the guide UI exists.
        /// </summary>
        private void CreateGuideUI()
        {
            if (UIController.CreateGuideUI() == true)
            {
                windowController.RootLayout.UpdateLayout();
                RegisterVconfCallback();
            }
        }

        private void WindowFocusChanged(object sender, Window.FocusChangedEventArgs e)
        {
            Logger.Debug(string.Format("WindowFocusChanged : {0}", e.FocusGained));
            if (e.FocusGained == true)
            {
                Logger.Debug("WindowFocusChanged : FocusGained CreateGuideUI");
                CreateGuideUI();
                UIController.RaiseToTop();
            }
        }

        private void WindowResized(object sender, Window.ResizedEventArgs e)
        {
            Logger.Debug("WindowResized");
            UIController.UpdateGuideLayout();
        }

        /// <summary>
        /// Registered in OnCreate, before any guide UI exists, because these handlers only call
        /// SystemConfigUtil and read isResumeState.
        /// </summary>
        private void RegisterVconfPreCallback()
        {
            SystemConfigUtil.Instance.SetMirroringChangedCallback(
                (node, ud) =>
                {
                    if (isResumeState == true)
                    {
                        SystemConfigUtil.Instance.SetMirroringCheckAlways();
                    }
                }, IntPtr.Zero);

            SystemConfigUtil.Instance.SetRAStateChangedCallback(
                (node, ud) =>
                {
                    if (isResumeState == true)
                    {
                        SystemConfigUtil.Instance.StartMirroringWhenResume();
                    }
                }, IntPtr.Zero);
            
        }

        private void RegisterVconfCallback()
        {
            SystemConfigUtil.Instance.SetDeviceNameChangedCallback(
                (node, ud) =>
                {
                    // A device name change refreshes the text and the layout regardless of resume
                    // state.
                    UIController.UpdateSID();
                    windowController.RootLayout.UpdateLayout();
                }, IntPtr.Zero);


            SystemConfigUtil.Instance.SetTouchStateChangedCallback(
                (node, ud) =>
                {
                    if (isResumeState == true)
                    {
                        UIController.TouchStateChangedEvent();                        
                    }
                    
                }, IntPtr.Zero);

            SystemConfigUtil.Instance.SetMousePointerSizeCallback(
                (node, ud) =>
                {
                    // The pointer size is applied through a call on the SDWindowController type
                    // rather than on the stored instance.
                    SDWindowController.SetCursor();
                }, IntPtr.Zero);

            SystemConfigUtil.Instance.SetEnlargeCallback(
                (node, ud) =>
                {
                    UIController.UpdateGuideLayout();
                }, IntPtr.Zero);            
        }

        public void OnCreate()
        {
            CreateWindow();
            UIController.CreateDefaultLayout();

            windowController.RootLayout.UpdateLayout();
            windowController.RootLayout.Show();

            RegisterVconfPreCallback();
        }

        public void OnResume()
        {
            Logger.Debug("OnResume");
            isResumeState = true;
            // Mirroring is started only on hotel, business P2P-discovering or LFD devices, and
            // other models skip it. OnPause applies the same three checks to stop it.
            if (SystemConfigUtil.Instance.GetDeviceFeatureSupport(DeviceFeature.IS_HOTEL_TV) == true
            || SystemConfigUtil.Instance.GetDeviceFeatureSupport(DeviceFeature.IS_BIZ_TV_NEED_P2P_DISCOVERING) == true
            || SystemConfigUtil.Instance.GetDeviceFeatureSupport(DeviceFeature.IS_LFD) == true)
            {
                SystemConfigUtil.Instance.StartMirroring(true);
            }

            SystemConfigUtil.Instance.SetLastService();
            SystemConfigUtil.Instance.SetCurrentSource();
            SystemConfigUtil.Instance.SetDisableMenu(true);
            // Set on every resume, so the speech controller starts its first-utterance state over.
            TTSController.isFirstTTS = true;
        }

        public void OnPause()
        {
            Logger.Debug("OnPause");
            // Cleared first, so any mirroring, RA-state or touch callback that arrives after this
            // point is ignored by the resume check.
            isResumeState = false;
            if (SystemConfigUtil.Instance.GetDeviceFeatureSupport(DeviceFeature.IS_HOTEL_TV) == true ||
                SystemConfigUtil.Instance.GetDeviceFeatureSupport(DeviceFeature.IS_BIZ_TV_NEED_P2P_DISCOVERING) == true
                 || SystemConfigUtil.Instance.GetDeviceFeatureSupport(DeviceFeature.IS_LFD) == true)
            {
                SystemConfigUtil.Instance.StartMirroring(false);
            }
            SystemConfigUtil.Instance.SetDisableMenu(false);
        }
    }

}
