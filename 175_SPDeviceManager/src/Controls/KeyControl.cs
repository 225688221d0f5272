/*
 * Holds the app's top-mode grab on the red, green, yellow and blue remote keys, and tracks it in
 * the IsGrapKey flag so that grab and release each run once per change of state. Initialize
 * subscribes to window key events and takes the grab. PowerManager power-state changes release the
 * grab on pause or terminate and take it again on resume. A key-down of Exit or Back pauses the
 * app through PowerManager.
 */
using SPDeviceManager.Managers;
using Tizen.TV.NUI;
using Tizen.NUI;
using static Tizen.TV.Service.CoBA.Common.Singleton<SPDeviceManager.Controls.KeyControl>;
using static SPDeviceManager.Configs.Enums;
using Tizen.TV.Service.CoBA.Common;

namespace SPDeviceManager.Controls
{
    internal class KeyControl : Singleton<KeyControl>
    {
        public bool IsGrapKey;
        PowerManager pwrMgr = PowerManager.GetInstance();

        public KeyControl()
        {
            pwrMgr.OnPowerStateChange += OnPowerStateChange;
        }

        public void Terminate()
        {
            UnGrabKey();
            Window.Instance.KeyEvent -= OnKeyEvent;
        }

        void OnPowerStateChange(POWER_STATE state)
        {
            switch (state)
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

        private void OnKeyEvent(object sender, Window.KeyEventArgs e)
        {
            // Key-up events are ignored so that a single press acts only once.
            if (e.Key.State != Key.StateType.Down)
                return;

            string keyName = e.Key.KeyPressedName;
            switch (keyName)
            {
                case ("XF86Exit"):
                case ("XF86Back"):
                    pwrMgr.PauseApp();
                    break;
                case ("XF86Red"):
                case ("XF86Green"):
                case ("XF86Blue"):
                default:
                    break;
            }
        }

        public void Initialize()
        {
            Window.Instance.KeyEvent += OnKeyEvent;

            // The flag is reset before GrabKey so that the guard there does not skip the grab.
            IsGrapKey = false;
            GrabKey();
        }

        public void GrabKey()
        {
            if (IsGrapKey == true)
                return;

            FSLogger.Error("GrabKey");
            // All top-mode grabs are cleared first, so the four grabs below become the whole set,
            // whatever was grabbed before.
            TVWindow.UnGrabAllKey(Window.Instance, TVKeyGrabModes.Top);
            TVWindow.GrabKey(Window.Instance, "XF86Red", TVKeyGrabModes.Top);
            TVWindow.GrabKey(Window.Instance, "XF86Green", TVKeyGrabModes.Top);
            TVWindow.GrabKey(Window.Instance, "XF86Yellow", TVKeyGrabModes.Top);
            TVWindow.GrabKey(Window.Instance, "XF86Blue", TVKeyGrabModes.Top);
            IsGrapKey = true;
        }

        public void UnGrabKey()
        {
            if (IsGrapKey == false)
                return;

            FSLogger.Error("UnGrabKey");

            // This releases every top-mode grab on the window, not just the four colour keys.
            TVWindow.UnGrabAllKey(Window.Instance, TVKeyGrabModes.Top);
            IsGrapKey = false;
        }
    }
}
