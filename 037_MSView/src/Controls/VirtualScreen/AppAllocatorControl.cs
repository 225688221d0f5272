/*
 * Bridges app-allocation traffic between the screen layer and listeners that use virtual-screen
 * names. Going up, it validates direct alloc requests and relays AppAllocator's alloc and cancel
 * requests, turning each screen position into an EnumVSName through ScreenManager before raising
 * its own events. Going down, it stores each position's top app in AppAllocator whenever
 * ScreenListManager reports a screen count change. It raises OnAllocAppDone when that change
 * brings in a new top app. Subscriptions are made once, in the constructor; Initialize and
 * Terminate only open and close the gate on count-change handling.
 */
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.ScreenOnScreen;
using Tizen.TV.ScreenOnScreen.Common;
using MSView.Common;
using MSView.Controls.Screen;

namespace MSView.Controls.VirtualScreen
{
    internal class AppAllocatorControl : Singleton<AppAllocatorControl>
    {
        public delegate void DelegateOnAllocAppRequest(EnumVSName vsName, string appId);
        public delegate void DelegateOnAllocAppDone(EnumVSName vsName, string appId);
        public delegate void DelegateOnCancelAllocAppRequest(EnumVSName vsName, string appId);

        /// <summary>
        /// Only OnScreenCntChange reads this gate. The alloc and cancel paths ignore it, so
        /// requests still flow before Initialize and after Terminate.
        /// </summary>
        bool initDone = false;

        public event DelegateOnAllocAppRequest OnAllocRequest = delegate (EnumVSName e, string h) { };
        public event DelegateOnAllocAppDone OnAllocAppDone = delegate (EnumVSName e, string h) { };
        public event DelegateOnCancelAllocAppRequest OnCancelAllocRequest = delegate (EnumVSName e, string h) { };

        AppAllocatorControl()
        {
            // Because subscribing happens here and not in Initialize, the handlers stay attached
            // for the singleton's whole lifetime, and Terminate does not detach them.
            RegisterCallback();
        }

        public void Initialize()
        {
            FSLogger.Info("Initialize");
            initDone = true;
        }

        public void Terminate()
        {
            FSLogger.Info("Termiate");
            initDone = false;
            ClearTopAppList();
        }

        public void AllocRequest(EnumVSName vsName, string appId)
        {
            FSLogger.Error("AllocRequest VSName:[" + vsName.ToString() + "] AppID:[" + appId + "]");

            // Only names whose underlying integer lies from 5 to 9 inclusive get through. Any
            // other name, or a null or empty appId, is logged and dropped without raising
            // OnAllocRequest.
            if ((int)vsName < 5 || (int)vsName > 9)
            {
                FSLogger.Error("VSName is invalid. Fail to process alloc request");
                return;
            }
            else if (string.IsNullOrEmpty(appId))
            {
                FSLogger.Error("AppID is empty or null. Ignore this request.");
                return;
            }
            
            OnAllocRequest(vsName, appId);
        }

        public void AllocRequest(MVInfo.MVScreenPosition pos, string appId)
        {
            FSLogger.Error(string.Format("AllocRequest Pos:[{0}] AppID:[{1}]", pos, appId));

            if (pos == MVInfo.MVScreenPosition.InvalidPosition)
            {
                FSLogger.Error("MVScreenPosition is invalid. Ignore this request.");
                return;
            }
            else if (string.IsNullOrEmpty(appId))
            {
                FSLogger.Error("AppID is empty or null. Ignore this request.");
                return;
            }

            // In this position-based overload the position is converted to its virtual-screen
            // name, so subscribers receive the same EnumVSName form as with the other overload.
            EnumVSName vsName = Singleton<ScreenManager>.GetInstance().GetVSName(pos);
            OnAllocRequest(vsName, appId);
        }

        public void SetFocusedScreenPosition(MVInfo.MVScreenPosition pos)
        {
            FSLogger.Error(string.Format("SetFocusedScreenPosition Pos:[{0}]", pos));
            // The position is forwarded straight to AppAllocator with no validation, so
            // InvalidPosition is passed on unchanged.
            Singleton<AppAllocator>.GetInstance().SetFocusedScreenPosition(pos);
        }

        private void RegisterCallback()
        {
            // Removing each handler before adding it keeps it attached only once, even if this
            // method runs more than once.
            Singleton<AppAllocator>.GetInstance().OnAllocAppRequest -= OnAllocAppRequestEvent;
            Singleton<AppAllocator>.GetInstance().OnCancelAllocAppRequest -= OnCancelAllocAppRequestEvent;
            Singleton<ScreenListManager>.GetInstance().OnScreenCountChange -= OnScreenCntChange;

            Singleton<AppAllocator>.GetInstance().OnAllocAppRequest += OnAllocAppRequestEvent;
            Singleton<AppAllocator>.GetInstance().OnCancelAllocAppRequest += OnCancelAllocAppRequestEvent;
            Singleton<ScreenListManager>.GetInstance().OnScreenCountChange += OnScreenCntChange;
        }

        private void ClearTopAppList()
        {
            FSLogger.Error("ClearTopAppList");
            // The loop bound compares the position's integer value with CommonConfig.NumOfViews,
            // so which positions get cleared depends on how the enum is numbered against that
            // count.
            for (MVInfo.MVScreenPosition i = MVInfo.MVScreenPosition.MVScreenPosTopLeft; (int)i <= CommonConfig.NumOfViews; i++)
            {
                Singleton<AppAllocator>.GetInstance().SetCurrentTopAppId(i, string.Empty);
            }
        }

        private void OnScreenCntChange(MVInfo.MVScreenPosition screenPos, int preCount, int curCount,
                                    Models.VirtualScreeen.VSInfo.VSScreenInfo preTopApp, Models.VirtualScreeen.VSInfo.VSScreenInfo curTopApp)
        {
            FSLogger.Error($"OnScreenCntChange screenPos:[{screenPos}] preCount:[{preCount}] -> curCount:[{curCount}] preTopApp:[{preTopApp?.AppID}] -> curTopApp:[{curTopApp?.AppID}]");

            // Before Initialize or after Terminate, count changes are ignored completely,
            // including the top-app bookkeeping.
            if (!initDone)
            {
                FSLogger.Error($"AppAllocatorControl is not ready");
                return;
            }

            if (curTopApp == null)
            {
                FSLogger.Error($"curTopApp should not be null!!!");
                return;
            }

            FSLogger.Error($"Set TopApp Pos:{screenPos} appid:{curTopApp.AppID}");
            Singleton<AppAllocator>.GetInstance().SetCurrentTopAppId(screenPos, curTopApp.AppID);
            
            // if current screen count is larger than pre one, CA needs to regard this as app alloc done.
            if (preCount <= curCount && preTopApp?.AppID != curTopApp.AppID)
            {
                // With preCount 1 and curCount 2, a top app changing from A to B raises alloc-done
                // for B. With preCount 2 and curCount 1, nothing is raised. Equal counts with the
                // same top app also raise nothing. A null preTopApp compares as a null id, so a
                // first app counts as new.
                OnAllocAppDone(Singleton<ScreenManager>.GetInstance().GetVSName(screenPos), curTopApp.AppID);
            }
        }

        private void OnAllocAppRequestEvent(MVInfo.MVScreenPosition pos, string appId)
        {
            FSLogger.Error($"OnAllocAppRequestEvent pos:[{pos}] appId:[{appId}]");
            if (pos == MVInfo.MVScreenPosition.InvalidPosition)
            {
                FSLogger.Error("ScreenPosition is invalid");
                return;
            }

            // Only the position is checked here, and appId is passed through as received, unlike
            // in the public AllocRequest overloads.
            EnumVSName vsName = Singleton<ScreenManager>.GetInstance().GetVSName(pos);
            OnAllocRequest(vsName, appId);
        }

        private void OnCancelAllocAppRequestEvent(MVInfo.MVScreenPosition pos, string appId)
        {
            FSLogger.Error($"OnCancelAllocAppRequestEvent pos:[{pos}] appId:[{appId}]");
            if (pos == MVInfo.MVScreenPosition.InvalidPosition)
            {
                FSLogger.Error("ScreenPosition is invalid");
                return;
            }

            EnumVSName vsName = Singleton<ScreenManager>.GetInstance().GetVSName(pos);
            OnCancelAllocRequest(vsName, appId);
        }
    }
}
