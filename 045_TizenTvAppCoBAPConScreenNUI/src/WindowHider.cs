using Tizen.NUI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.ViewPlugin.Page;
using Tizen.Tv.App.CoBA.Components.PConScreen;

namespace Tizen.Tv.App.CoBA.PConScreen.NUI
{
    /// <summary>
    /// Manage window hiding node and window auxhint
    /// </summary>
    internal class WindowHider
    {
        /// <summary>
        /// The default lets callers hide without giving a reason. The timer passes BySelf.
        /// </summary>
        public delegate void WindowHide(HideReason hideReason = HideReason.None);
        /// <summary>
        /// Information about Window Hiding
        /// </summary>
        private Window window;

        /// <summary>
        /// Timer for hiding this application
        /// </summary>
        private Timer timer = null;

        /// <summary>
        /// For testing,
        /// autoHideEnabled is false, then this window isn't hided automatically.
        /// </summary>
        private bool autoHideEnabled = true;

        /// <summary>
        /// Checking to restart timer in a case of value which is different from the previous it.
        /// </summary>
        private uint lastTimeout = default(uint);

        /// <summary>
        /// Default timer
        /// </summary>
        private readonly int autoHideTime = 60000;

        /// <summary>
        /// Parent window
        /// </summary>
        private WindowHide ParentWindowHide = null;

        /// <summary>
        /// Window ititialization
        /// Set window object and ParentWindowHide thread
        /// </summary>
        public WindowHider(Window window, WindowHide WindowHide)
        {
            this.window = window;
            ParentWindowHide = WindowHide;

            // Register key listener 
            window.KeyEvent += OnWindowKeyEvent;


            //Set Window Properties 
            Window.Instance.BackgroundColor = Color.Transparent;
            // The window starts hidden. It is shown only by the owner once plugins are ready.
            Window.Instance.Hide();
            Window.Instance.AddAuxiliaryHint("wm.policy.win.deiconify.update", "1");
            Window.Instance.AddAuxiliaryHint("wm.comp.win.effect.enable", "0");
            Window.Instance.AddAuxiliaryHint("wm.policy.win.iconify", "enable");


            //Opaque it in a case of general mode, since it was transparent at previous on launchpad
            if (!ResourcePConScreen.workMode)
            {
                // Only general mode makes the window opaque. Work mode keeps the transparency.
                Window.Instance.SetTransparency(false);
            }
        }

        /// <summary>
        /// Set auxiliary hint for tv.home.input window
        /// </summary>
        public void SetAuxHint( )
        {
            // A missing custom key leaves the hint unset. The value is passed through unchanged.
            var auxHint = (string)Singleton<Vdb>.GetInstance().DataCustomKey("aux_hint");

            FSLogger.Debug("AuxHint = " + auxHint);

            if (auxHint != null)
                Window.Instance.AddAuxiliaryHint("wm.hwc.window", auxHint);
        }

        /// <summary>
        /// Lower it down, and not topmost
        /// </summary>
        public void WindowLower()
        {
            window.Lower();
        }

        public void StartAutoHideIfEnabled()
        {
            FSLogger.Debug($"StartAutoHide enabled={autoHideEnabled}, IsColdBoot={CurrentState.IsColdBoot}");

            if (autoHideEnabled)
            {
                using (new CheckTime("StartAutoHide"))
                {
                    // Check timer resetting
                    uint tmpTimeout = (uint)autoHideTime;
                    // The timer is rebuilt only when the interval changes. The interval is
                    // constant, so this happens on the first call only.
                    if (lastTimeout != tmpTimeout)
                    {
                        FSLogger.Info(string.Format("Reset timer time = {0} -> {1}", lastTimeout, tmpTimeout));
                        if (timer != null)
                        {
                            timer.Stop();
                            timer.Dispose();
                            timer = null;
                        }

                        lastTimeout = tmpTimeout;
                    }

                    // An existing timer is reused. Calling Start again restarts the one-minute
                    // countdown, so each key press postpones hiding.
                    if (timer == null)
                    {
                        timer = new Timer(tmpTimeout);
                        timer.Tick += (object source, Timer.TickEventArgs e) =>
                        {
                            ParentWindowHide?.Invoke(HideReason.BySelf);
                            // Returning false stops the timer after one tick. A later
                            // StartAutoHideIfEnabled is needed to arm it again.
                            return false;    //  one-shot timer
                        };
                    }

                    timer.Start();
                }
            }
        }

        /// <summary>
        /// Stop timer for ui-timeout hiding
        /// </summary>
        public void StopAutoHide()
        {
            FSLogger.Debug("StopAutoHide");
            if (timer != null)
            {
                timer.Stop();
                timer.Dispose();
                // Clearing the field makes the next start build a fresh timer with a new Tick
                // handler.
                timer = null;
            }
        }

        /// <summary>
        /// If true, window will be hided after ui-timeout.
        /// </summary>
        public void SetAutoHideEnabled(bool autoHideEnabled)
        {
            this.autoHideEnabled = autoHideEnabled;

            // Enabling starts the countdown right away, even if no key has been pressed.
            if (autoHideEnabled)
                StartAutoHideIfEnabled();
            else
                StopAutoHide();
        }

        /// <summary>
        /// Key event handler
        /// </summary>
        private void OnWindowKeyEvent(object source, Window.KeyEventArgs e)
        {
            if (e?.Key?.State == Key.StateType.Down)
            {
                FSLogger.Debug(string.Concat("Key=", e.Key.KeyPressedName));
                if (e.Key.KeyPressedName == "XF86Back"
                        || e.Key.KeyPressedName == "XF86Exit"
                        || e.Key.KeyPressedName == "XF86Home")
                {
                    // In work mode with a button focused, Back, Exit and Home are sent on as a
                    // button click.
                    if (ResourcePConScreen.workMode && CurrentState.IsFocused(FocusType.BUTTON))
                    {
                        // For sending TVBackPressed
                        ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.BTN_CLICK,
                            true);
                    }
                }
            }


            // Back, Exit and Home do not restart the countdown, because they usually lead to
            // hiding. Any other key event, up or down, resets it and clears the cold-boot flag.
            if (e?.Key?.KeyPressedName != "XF86Back"
                && e?.Key?.KeyPressedName != "XF86Exit"
                && e?.Key?.KeyPressedName != "XF86Home")
            {
                CurrentState.IsColdBoot = false;
                StartAutoHideIfEnabled();
            }
        }
    }
}
