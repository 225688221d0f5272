/*
 * Keeps the window's input region in step with the multiview state, deciding whether the UI window
 * or the app under a screen receives mouse input. InitiallizeMouse subscribes to StateMachine
 * status changes and ScreenListManager screen-count changes, and FinalizeMouse removes both
 * handlers, so calls must be paired or handlers pile up. Both events lead to UpdateInputRegion,
 * which reads the current focus, the top app and the screen rectangles for the state's layout from
 * shared singletons.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI;
using static Tizen.TV.ScreenOnScreen.Common.MVInfo;
using Tizen.TV.ScreenOnScreen.StateMachine;
using Tizen.TV.ScreenOnScreen.VirtualScreen;
using Tizen.TV.Service.CoBA.Common;
using MSView.Controls.Layout;
using MSView.Controls.ContextualMenu;
using MSView.Controls.Screen;
using MSView.Controls.StateChange;
using MSView.Models.Layout;
using MSView.Models.MVLayout;
using MSView.Views.MVLayout;
using MSView.Common;

namespace MSView.Controls.Mouse
{
    class MouseControl
    {
        public MouseControl()
        {
            FSLogger.Error("");
        }
        public void InitiallizeMouse()
        {
            FSLogger.Error("");
            Singleton<StateMachine>.GetInstance().OnChangeStatus += OnChangeStatus;
            Singleton<ScreenListManager>.GetInstance().OnScreenCountChange += OnScreenCntChange;
        }
        public void FinalizeMouse()
        {
            FSLogger.Error("");
            Singleton<StateMachine>.GetInstance().OnChangeStatus -= OnChangeStatus;
            Singleton<ScreenListManager>.GetInstance().OnScreenCountChange -= OnScreenCntChange;
        }
        /// <summary>
        /// Including and then excluding the same full-window rectangle leaves an empty region, so
        /// the window takes no input until something is included again.
        /// </summary>
        private void ResetInputRegion()
        {
            Rectangle rect = new Rectangle(0, 0, Window.Instance.WindowSize.Width, Window.Instance.WindowSize.Height);
            FSLogger.Error($"{rect.X}, {rect.Y}, {rect.Width}, {rect.Height}");
            Window.Instance.IncludeInputRegion(rect);
            Window.Instance.ExcludeInputRegion(rect);
        }
        /// <summary>
        /// The window takes input everywhere except the viewport of one screen, found in the
        /// rectangle table for dest's screen type. A screen missing from that table throws
        /// KeyNotFoundException.
        /// </summary>
        private void RemoveInputRegionScreen(MVState dest, ScreenInfo screenInfo)
        {
            Rectangle rect = new Rectangle(0, 0, Window.Instance.WindowSize.Width, Window.Instance.WindowSize.Height);
            VSRect viewport = MSView.Views.MVLayout.MVLayoutUIFactory.ScreenViewDataManager.GetScreenRectDictionary(dest.GetScreenType())[screenInfo];
            Rectangle removeRect = new Rectangle(viewport.x,viewport.y,viewport.w,viewport.h);
            FSLogger.Error($"rect : {rect.X}, {rect.Y}, {rect.Width}, {rect.Height}");
            FSLogger.Error($"excluderect : {removeRect.X}, {removeRect.Y}, {removeRect.Width}, {removeRect.Height}");
            Window.Instance.IncludeInputRegion(rect);
            Window.Instance.ExcludeInputRegion(removeRect);
        }
        /// <summary>
        /// Same as the single-screen overload, but it cuts out every listed position; the cast to
        /// ScreenInfo maps each position by its numeric value.
        /// </summary>
        private void RemoveInputRegionScreen(MVState dest, List<MVScreenPosition> list)
        {
            Rectangle rect = new Rectangle(0, 0, Window.Instance.WindowSize.Width, Window.Instance.WindowSize.Height);
            FSLogger.Error($"rect : {rect.X}, {rect.Y}, {rect.Width}, {rect.Height}");
            Window.Instance.IncludeInputRegion(rect);
            foreach (var pos in list)
            {
                VSRect viewport = MSView.Views.MVLayout.MVLayoutUIFactory.ScreenViewDataManager.GetScreenRectDictionary(dest.GetScreenType())[(ScreenInfo)pos];
                Rectangle removeRect = new Rectangle(viewport.x, viewport.y, viewport.w, viewport.h);
                FSLogger.Error($"excluderect : {removeRect.X}, {removeRect.Y}, {removeRect.Width}, {removeRect.Height}");
                Window.Instance.ExcludeInputRegion(removeRect);
            }
        }
        private void SetInputRegion(MVState dest, ScreenInfo screenInfo = ScreenInfo.Invalid)
        {
            FSLogger.Error($"SetInputRegion : {screenInfo}");
            // Invalid, the default, means the whole window takes input.
            if (screenInfo == ScreenInfo.Invalid)
            {
                Rectangle rect = new Rectangle(0, 0, Window.Instance.WindowSize.Width, Window.Instance.WindowSize.Height);
                Window.Instance.IncludeInputRegion(rect);
            }
            else
            {
                // Otherwise the region is emptied first, so only the chosen screen's viewport
                // takes input afterwards.
                ResetInputRegion();
                VSRect viewport = MSView.Views.MVLayout.MVLayoutUIFactory.ScreenViewDataManager.GetScreenRectDictionary(dest.GetScreenType())[screenInfo];
                Rectangle rect = new Rectangle(viewport.x,viewport.y,viewport.w,viewport.h);
                FSLogger.Error($"rect : {rect.X}, {rect.Y}, {rect.Width}, {rect.Height}");
                Window.Instance.IncludeInputRegion(rect);
            }
        }
        private void UpdateInputRegion(MVState dest)
        {
            // In control mode, the focused screen's area is cut out only when its top app handles
            // the mouse; otherwise the region is left as it was.
            if(dest.IsControlMode())
            {
                var appInfo = Singleton<ScreenListManager>.GetInstance().GetTopAppInfo(Singleton<FocusControl>.GetInstance().GetCurrentFocus());
                // appInfo may be null, in which case a null AppID reaches CheckMouseSupport.
                var defaultScreen = appInfo?.CurTopApp;
                if (CheckMouseSupport(defaultScreen?.AppID))
                {
                    RemoveInputRegionScreen(dest, (ScreenInfo)Singleton<FocusControl>.GetInstance().GetCurrentFocus());
                }
            }
            else
                SetInputRegion(dest);
        }
        private void OnChangeStatus(State source, State destination, Status status, RequestInfo requestInfo)
        {
            FSLogger.Error($"OnCompleteStatus : {status} {requestInfo} {destination}");
            MVState dest = destination as MVState;
            // Transitions to states that are not MVState are ignored.
            if (dest == null)
            {
                FSLogger.Error("dest is null");
                return;
            }
            // Only the PostCondition phase of a status change updates the region; other phases are
            // ignored.
            if (status == Status.PostCondition)
            {
                UpdateInputRegion(dest);
            }
        }
        private void OnScreenCntChange(MVScreenPosition pos, int preCount, int curCount, MSView.Models.VirtualScreeen.VSInfo.VSScreenInfo preTopApp, MSView.Models.VirtualScreeen.VSInfo.VSScreenInfo curTopApp)
        {
            FSLogger.Error($"OnScreenCntChange MVScreenPosition:{pos}, pre:{preCount}, cur:{curCount}, preTop:{preTopApp?.AppID}, curTop:{curTopApp?.AppID}");
            // Without a current top app, or when the top app did not change, the region stays as
            // it is.
            if (curTopApp?.AppID == null)
            {
                FSLogger.Error("curTopApp.App is null");
                return;
            }
            if (preTopApp?.AppID == curTopApp?.AppID)
            {
                FSLogger.Error("TopApp App is Same");
                return;
            }
            if (CheckMouseSupport(curTopApp?.AppID) || ContentActionConstants.RemotePCAppList.Contains(curTopApp?.AppID))
            {
                // Uses the state machine's current state, because this event carries no
                // destination state.
                UpdateInputRegion(Singleton<StateMachineControl>.GetInstance().GetCurMVState());
            }
        }
        private List<MVScreenPosition> GetRemotePCScreenPosition(MVState dest)
        {
            List<MVScreenPosition> test = new List<MVScreenPosition>();
            // Visits positions from ScreenPosition1 while their integer value is at most the
            // state's screen count, collecting those whose top app is in RemotePCAppList.
            for (MVScreenPosition i = MVScreenPosition.ScreenPosition1; (int)i <= dest.GetScreenCount(); i++)
            {
                if (ContentActionConstants.RemotePCAppList.Contains(Singleton<ScreenListManager>.GetInstance().GetTopAppInfo(i)?.CurTopApp.AppID))
                {
                    test.Add(i);
                }
            }
            return test;
        }
        private bool CheckMouseSupport(string appId)
        {
            // When Android-on-Tizen is supported, any app reported as Android counts as
            // mouse-capable, and the metadata check is skipped.
            if(CommonConfig.IsAndroidOnTizenSupport)
            {
                if(Singleton<AppInfo.AppInformationDataManager>.GetInstance().IsAndroidApp(appId) == true)
                {
                    FSLogger.Error("All Android apps support mouse.");
                    return true;
                }
            }

            // Other apps need metadata declaring HidSupport All or Mouse; an app with no metadata,
            // or with any other value, returns false.
            var found = Singleton<AppInfo.AppInformationDataManager>.GetInstance().GetAppMetaData(appId);
            if (found != null)
            {
                FSLogger.Error($"CheckMouseSupport : {appId} {found.MultiviewHidSupport}");
                if (found.MultiviewHidSupport == Models.AppInfo.AppMetadata.HidSupport.All || found.MultiviewHidSupport == Models.AppInfo.AppMetadata.HidSupport.Mouse)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
