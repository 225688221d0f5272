/*
 * Translates per-position screen-count changes from ScreenListManager into three events: an app
 * assigned to an empty position, an app terminated, or the top app changed. Each event carries a
 * ScreenAppInfo built from the list manager's screen info, with its app type taken from configured
 * app lists. Initialize and Terminate subscribe and unsubscribe the count handler. GetTopAppInfo
 * offers the same conversion on demand.
 */
using System.Collections.Generic;
using MSView.Common;
using MSView.Controls.VirtualScreen;
using MSView.Models.AppInfo;
using MSView.Models.VirtualScreeen.VSInfo;
using static Tizen.TV.ScreenOnScreen.Common.MVInfo;
using Tizen.TV.Service.CoBA.Common;

namespace MSView.Controls.Screen
{
    internal class ScreenCountController : IScreenCountController
    {
        public event DelegateOnTopAppChanged OnTopAppChanged = delegate { };
        public event DelegateOnAppAssigned OnAppAssigned = delegate { };
        public event DelegateOnAppTerminated OnAppTerminated = delegate { };

        public ScreenCountController()
        {
        }

        public void Initialize()
        {
            FSLogger.Info();
            RegisterCallback();
        }

        public void Terminate()
        {
            FSLogger.Info();
            UnregisterCallback();
        }

        /// <summary>
        /// Returns an empty ScreenAppInfo with AppType.None when the position has no top info or no
        /// current top app.
        /// </summary>
        public ScreenAppInfo GetTopAppInfo(MVScreenPosition pos)
        {
            VSTopInfo topInfo = Singleton<ScreenListManager>.GetInstance().GetTopAppInfo(pos);
            if (topInfo == null || topInfo.CurTopApp == null)
            {
                return new ScreenAppInfo();
            }

            return ConvertToScreenAppInfo(topInfo.CurTopApp);
        }

        private void RegisterCallback()
        {
            Singleton<ScreenListManager>.GetInstance().OnScreenCountChange += OnScreenCntChangedEvent;
        }

        private void UnregisterCallback()
        {
            Singleton<ScreenListManager>.GetInstance().OnScreenCountChange -= OnScreenCntChangedEvent;
        }

        /// <summary>
        /// Copies the ID, icon path and source type, then sets the type by the first match in this
        /// order: the TV viewer list gives Source, one fixed app ID gives USBCamera, the mobile
        /// list gives Mobile, and the graphic app list gives Graphic. Anything else stays None.
        /// </summary>
        private ScreenAppInfo ConvertToScreenAppInfo(VSScreenInfo zoneInfo)
        {
            ScreenAppInfo appInfo = new ScreenAppInfo();

            appInfo.AppID = zoneInfo.AppID;
            appInfo.AppIconPath = zoneInfo.AppLauncherIconPath;
            appInfo.SourceType = zoneInfo.SourceType;

            appInfo.AppType = AppType.None;

            if (MVConfig.TvViewerList.Contains(zoneInfo.AppID))
            {
                appInfo.AppType = AppType.Source;
            }
            else if ("com.quavilor.tv.UsbCameraApp".Equals(zoneInfo.AppID))
            {
                appInfo.AppType = AppType.USBCamera;
            }
            else if (MVConfig.MobileAppList.Contains(zoneInfo.AppID))
            {
                appInfo.AppType = AppType.Mobile;
            }
            else if (Singleton<VirtualScreenContext>.GetInstance().GetGraphicAppList().Contains(zoneInfo.AppID))
            {
                appInfo.AppType = AppType.Graphic;
            }

            return appInfo;
        }

        /// <summary>
        /// Both screen infos must be present, or the change is dropped with a log. A change that
        /// keeps the count equal raises nothing, even when the top app differs: 1 to 1 matches no
        /// branch, and equal counts of two or more return early.
        /// </summary>
        private void OnScreenCntChangedEvent(MVScreenPosition pos, int preCount, int curCount, VSScreenInfo preTopApp, VSScreenInfo curTopApp)
        {
            if (preTopApp == null || curTopApp == null)
            {
                FSLogger.Error("AppInfo should not be null.");
                return;
            }

            if (preCount <= 0 && curCount <= 0)
            {
                return;
            }
            else if (preCount == curCount && preTopApp?.AppID == curTopApp?.AppID)
            {
                return;
            }
            else if (preCount == 0 && curCount >= 1)
            {
                // A count going from 0 to 1 or more means an app arrived at an empty position.
                OnAppAssigned(pos, ConvertToScreenAppInfo(curTopApp));
            }
            else if (preCount >= 1 && curCount == 0)
            {
                // A count dropping to 0 reports the previous top app as terminated.
                OnAppTerminated(pos, ConvertToScreenAppInfo(preTopApp));
            }
            else if (preCount >= 2 && curCount == 1)
            {
                // The window check uses the same position the event is raised for.
                List<VSScreenInfo> screenInfoList = Singleton<ScreenListManager>.GetInstance().GetScreenInfoListOnZone(pos);
                // A drop from two or more to exactly one reports the previous top app as
                // terminated only when no window left on the zone has depth 24; a null list raises
                // nothing.
                if (screenInfoList != null && screenInfoList.Find(item => item.Depth == 24) == null)
                {
                    FSLogger.Error($"CurrentTopApp is 32bit window. Remove {pos}");
                    OnAppTerminated(pos, ConvertToScreenAppInfo(preTopApp));
                }
            }
            else if (preCount == 1 && curCount >= 2)
            {
                // A count going from 1 to 2 or more reports the new top app.
                OnTopAppChanged(pos, ConvertToScreenAppInfo(curTopApp));
            }
            else if (preCount >= 2 && curCount >= 2)
            {
                // A change between counts of two or more, e.g. 2 to 3, also reports the new top
                // app.
                if (preCount == curCount)
                {
                    return;
                }

                OnTopAppChanged(pos, ConvertToScreenAppInfo(curTopApp));
            }
        }
    }
}
