/*
 * Manages the app's main NUI window: it starts lowered, hidden and transparent, keeps track of
 * whether it has been raised, lowered or paused, and reports window-manager stack changes.
 * Initialize sets the auxiliary hints and subscribes to auxiliary messages, and RaiseWindow and
 * LowerWindow move the window and update WindowState. DeInitialize removes that subscription and
 * disposes the placeholder view. WindowStackChanged is raised whenever a stack_changed message
 * arrives.
 */
using System;
using System.Linq;
using Tizen;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.NUI;
using Tizen.TV.System.Screen;
using Com.Quavilor.TV.ArtApp.DataManagement;

namespace Com.Quavilor.TV.ArtApp.UI
{
    internal class MainWindow
    {
        public delegate void WindowStackChangedHandler ();

        public WindowStackChangedHandler WindowStackChanged;
        /// <summary>
        /// Starts as None and becomes Lower once Initialize runs; RaiseWindow uses it to skip
        /// repeated raises.
        /// </summary>
        public WindowStateTypes WindowState { get; private set; } = WindowStateTypes.None;

        private View emptyView = null;

        public MainWindow ()
        {
        }

        /// <summary>
        /// An exception at any step is logged rather than thrown, and the steps after it are
        /// skipped.
        /// </summary>
        public void Initialize ()
        {
            try
            {
                Window mainWindow = Window.Instance;
                mainWindow.Lower();
                mainWindow.Hide();
                WindowState = WindowStateTypes.Lower;

                mainWindow.BackgroundColor = new Color (0.0f, 0.0f, 0.0f, 0.0f);
                Window.Instance.AddAuxiliaryHint ("wm.comp.win.effect.enable", "0");
                Window.Instance.AddAuxiliaryHint ("wm.video.follow.visibility", "0");
                Window.Instance.AddAuxiliaryHint ("wm.policy.win.msg.use", "1");
                Window.Instance.Title = "ArtMainWindow";
                Window.Instance.AuxiliaryMessage += OnAuxiliaryMessageHandler;
                // On FHD panels, resize events are only logged with the orientation and rotation;
                // nothing else handles them.
                if (PanelInfo.CurrentResolution == PanelInfo.Resolution.Fhd)
                {
                    ArtLog.E(
                        $"FHD {Window.Instance.GetCurrentOrientation()} {PanelInfo.CurrentRotation}");
                    Window.Instance.Resized += (objs, args) =>
                    {
                        ArtLog.E(
                            $"Resized {Window.Instance.GetCurrentOrientation()} {PanelInfo.CurrentRotation}");
                    };
                }
            }
            catch (Exception e)
            {
                ArtLog.E(e.ToString());
            }
        }

        public void DeInitialize ()
        {
            Window.Instance.AuxiliaryMessage -= OnAuxiliaryMessageHandler;
            DestroyEmptyView ();
        }

        public void RaiseWindow ()
        {
            if (WindowState == WindowStateTypes.Raise)
            {
                ArtLog.E ("already raised");
                return;
            }
            // An empty clipping view is added to the window on the first raise and kept until
            // DeInitialize.
            CreateEmptyView ();
            DataManagement.DataAPI.SetAmbientAppTerminateReason (ScreenManagerAmbientappTerminateReason.None);
            ArtLog.E($"Raise and Show main window");
            Window.Instance.Raise (); 
            Window.Instance.Show();
            WindowState = WindowStateTypes.Raise;
        }

        /// <summary>
        /// With lowerRequested the window is actually lowered. Without it the window is left in
        /// place and only marked Pause, unless it is already Lower, so a later RaiseWindow still
        /// raises it.
        /// </summary>
        public void LowerWindow (bool lowerRequested)
        {
            if (lowerRequested)
            {
                Window.Instance.Lower ();
                WindowState = WindowStateTypes.Lower;
            }
            else
            {
                if (WindowState != WindowStateTypes.Lower)
                {
                    WindowState = WindowStateTypes.Pause;
                }
            }
        }

        public bool IsVisible ()
        {
            return Window.Instance.IsVisible ();
        }

        private void CreateEmptyView ()
        {
            if (emptyView == null)
            {
                ArtLog.I ("CreateEmptyView");
                emptyView = new View ();
                emptyView.Name = "MainWindow_EmptyView"; 
                emptyView.ClippingMode = ClippingModeType.ClipChildren;
                Window.Instance.Add (emptyView);
            }
        }

        private void DestroyEmptyView ()
        {
            ArtLog.I ("DestroyEmptyView");
            UIUtil.DisposeAndErase (ref emptyView);
        }

        private void OnAuxiliaryMessageHandler (object sender, AuxiliaryMessageEventArgs e)
        {
            // Options are joined with commas only for the log line; null or empty options are
            // logged as an empty string.
            string argumentString = e.Options?.Any() == true
                ? string.Join (",", e.Options)
                : string.Empty;
            ArtLog.I ("key : " + e.Key + " , value : " + e.Value + " , options : " + argumentString);
            if (e.Key == "stack_changed")
            {
                ArtLog.E ("Main window stack is changed");
                WindowStackChanged?.Invoke ();
            }
        }
    }
}
