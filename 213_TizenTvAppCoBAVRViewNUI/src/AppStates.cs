/*
 * Holds app-wide visibility flags and app state, and reacts to show and hide requests by toggling
 * the NUI window. OnAppHide sets IconifyFlag, which OnAppShow later reads to decide whether to
 * bring the window back.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.Tv.App.CoBA.VRView.NUI
{
    internal class AppStates
    {
        /// <summary>
        /// APPState
        /// </summary>
        public enum APPSTATE
        {
            NONE = 0,
            INIT,
            FIRST_LAUNCH,
            NORMAL,
            SWITCH_VIEW
        };

        public static bool IsHideSelf { get; set; }

        public static bool IconifyFlag { get; set; }

        public static APPSTATE AppState { get; set; }

        public static void OnAppShow()
        {
            CommLogger.Error(string.Format("{0}", IconifyFlag));
            // The window is activated and shown only after an earlier hide and when the launch
            // mode is not "init"; IsHideSelf is cleared either way.
            if (IconifyFlag && ("init" != EntryParameters.launch_mode))
            {
                CommLogger.Error("OnAppShow");
                Window.Instance.Activate();
                Window.Instance.Show();
            }
            IsHideSelf = false;
        }

        public static void OnAppHide(NUIApp App)
        {
            CommLogger.Error(string.Format("{0}", IconifyFlag));

            // Hiding also stores a false pad show state and raises a KPI REMOVE event.
            IconifyFlag = true;
            IsHideSelf = true;
            Window.Instance.Hide();
            Window.Instance.Lower();
            PreferenceLoc.Set("pad.show.state", false);
            EventMgr.Instance.OnKpiProcessEvent(TypeDef.KPIEvents.REMOVE, "");
        }
    }
}
