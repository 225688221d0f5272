/*
 * Grabs the remote keys while the app is resumed and releases them on pause or terminate,
 * following PowerManager state changes. It also listens for key-down events on the window and,
 * while the UI is in a state that accepts it, turns Exit or Back into PowerManager.PauseApp.
 * Initialize must run before any key event is handled, because it subscribes the key handler; the
 * power-state subscription is made in the constructor.
 */
using Tizen.NUI;
using Tizen.TV.Service.CoBA.Common;
using EzcalApp.Managers;
using static EzcalApp.Configs.Enums;

using Tizen.TV.NUI;
using TVWindow = Tizen.TV.FLUX.TVWindow;
using TVKeyGrabModes = Tizen.TV.FLUX.TVKeyGrabModes;
using EzcalApp.Service.Multimedia;

namespace EzcalApp.Controls
{
    class KeyControl : Singleton<KeyControl>
    {
        /// <summary>
        /// Created when the field initializers run, before the constructor body subscribes to its
        /// OnPowerStateChange.
        /// </summary>
        PowerManager pwrMgr = Singleton<PowerManager>.GetInstance();

        public bool IsGrapKey = false;

        public KeyControl()
        {                
            // Grabbing follows power state from construction on, even before Initialize runs.
            pwrMgr.OnPowerStateChange += OnPowerStateChange;
        }

        /// <summary>
        /// Any state other than RESUME, PAUSE or TERMINATE leaves the key grab unchanged.
        /// </summary>
        void OnPowerStateChange(POWER_STATE state)
        {
            switch(state)
            {
                case POWER_STATE.RESUME:
                    GrabKey();
                    break;
                case POWER_STATE.PAUSE:
                case POWER_STATE.TERMINATE:
                    UnGrabKey();
                    break;
            }
        }

        void OnKeyEvent(object sender, Window.KeyEventArgs e)
        {
            bool doHandleKey = false;

            if (e.Key.State != Key.StateType.Down)
            {
                return;
            }               
            
            // Exit and Back are accepted only in these cases: the root layout is missing or
            // hidden, the guide or measure-complete layout is visible, or the movie layout is
            // visible and MultimediaManager reports the movie as complete. In every other view the
            // key is logged and dropped.
            if(Singleton<ViewControl>.GetInstance().rootLayout == null || !Singleton<ViewControl>.GetInstance().rootLayout.IsVisible())
            {
                doHandleKey = true;                
            }
            else if(Singleton<ViewControl>.GetInstance().guideLayout != null && Singleton<ViewControl>.GetInstance().guideLayout.IsVisible())
            {
                doHandleKey = true;
            }
            else if (Singleton<ViewControl>.GetInstance().measureCompleteLayout != null && Singleton<ViewControl>.GetInstance().measureCompleteLayout.IsVisible())
            {
                doHandleKey = true;
            }
            else if (Singleton<ViewControl>.GetInstance().movieLayout != null && Singleton<ViewControl>.GetInstance().movieLayout.IsVisible() && Singleton<MultimediaManager>.GetInstance().IsShownCompleteMovie())
            {
                doHandleKey = true;
            }

            if(doHandleKey == false)
            {
                FSLogger.Error("skip key event.");
                return;
            }


            // Only Exit and Back lead to an action; every other key that passes the checks above
            // is ignored.
            switch (e.Key.KeyPressedName)
            {
                case "XF86Exit":
                case "XF86Back":
                    pwrMgr.PauseApp();
                    break;
            }
        }

        public void Initialize()
        {
            Window.Instance.KeyEvent += OnKeyEvent;
            // Resets the grab flag so that the next RESUME performs a real grab.
            IsGrapKey = false;
        }

        public void GrabKey()
        {
            // The IsGrapKey guard makes repeated RESUME or PAUSE events harmless, because each
            // real grab or release happens only once per change.
            if (IsGrapKey == true)
                return;

            FSLogger.Error($"GrabKey");

            // All keys are grabbed in shared mode first, and then the power keys are released, so
            // the order of these calls matters.
            TVWindow.GrabAllKey(Window.Instance, TVKeyGrabModes.Shared);
            TVWindow.UnGrabKey(Window.Instance, "XF86PowerOff", TVKeyGrabModes.Shared); // Power handling by system process
            TVWindow.UnGrabKey(Window.Instance, "XF86DiscretPowerOff", TVKeyGrabModes.Shared); // Power handling by system process

            IsGrapKey = true;
        }
        public void UnGrabKey()
        {
            if (IsGrapKey == false)
                return;

            FSLogger.Error($"UnGrabKey");

            // One call releases every shared grab, including the general grab made in GrabKey.
            TVWindow.UnGrabAllKey(Window.Instance, TVKeyGrabModes.Shared);
            
            IsGrapKey = false;
        }
    }
}
