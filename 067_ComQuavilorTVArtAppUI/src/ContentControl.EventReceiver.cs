/*
 * Routes UI events and content events to handler classes chosen by event type, and attaches the
 * window of a launched content app to this app's window. RegisterEventReceiver subscribes every
 * handler here; the private constructor calls it once for the singleton. When the window of the
 * current ambient content appears, it is attached at once if a background is already displayed or
 * the sub window is visible. Otherwise AttachWindow is stored in AttachWindowHandler, and
 * OnBGShowFinished or OnSubwindowVisibilityChanged runs it later. All handlers read the shared
 * static launchedFullScreenInfo, which LaunchContent sets.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Application;
using Tizen.TV.Application.Window;
using Tizen.TV.Service.CoBA.Common;
using Com.Quavilor.TV.ArtApp.DataManagement;
using static Com.Quavilor.TV.ArtApp.DataManagement.Config.Define;

namespace Com.Quavilor.TV.ArtApp.UI
{
    public partial class ContentControl
    {
        /// <summary>
        /// HandleUIEvent creates a new handler object for every event, so handlers keep no state
        /// between events. Event types missing from this table are ignored. A listed type that does
        /// not derive from UIEventHandlerBase becomes null through the `as` cast, and the call is
        /// skipped.
        /// </summary>
        private Dictionary<UIEventType, Type> uiEventTypeToHandler = new Dictionary<UIEventType, Type>()
        {
            { UIEventType.LaunchContent, typeof(UILaunchContentEventHandler) },
            { UIEventType.TerminateContent, typeof(UITerminateContentEventHandler) },
            { UIEventType.ChangeCustomSetting, typeof(UIChangeCustomSettingEventHandler) },
            { UIEventType.StartSlideShow, typeof(UIStartSlideShowEventHandler) },
            { UIEventType.ViewStateChanged, typeof(UIViewStateChangedEventHandler) },
            { UIEventType.SetIntensity, typeof(UISetIntensityEventHandler) }
        };

        /// <summary>
        /// Content events are dispatched the same way as UI events: a new handler object per event.
        /// Content event types without an entry here are dropped.
        /// </summary>
        private Dictionary<ContentEvent.ContentEventTypes, Type> contentEventTypeToHandler = new Dictionary<ContentEvent.ContentEventTypes, Type>()
        {
            { ContentEvent.ContentEventTypes.InstallStart, typeof(ContentInstallStartEventHandler) },
            { ContentEvent.ContentEventTypes.InstallSuccess, typeof(ContentInstallSuccessEventHandler) },
            { ContentEvent.ContentEventTypes.InstallError, typeof(ContentInstallErrorEventHandler) },
            { ContentEvent.ContentEventTypes.FirstRenderFinished, typeof(ContentFirstRenderFinishedEventHandler) },
            { ContentEvent.ContentEventTypes.ContentLaunched, typeof(ContentLaunchedEventHandler) },
            { ContentEvent.ContentEventTypes.WASNotReady, typeof(ContentWASNotReadyEventHandler) },
            { ContentEvent.ContentEventTypes.ContentPrepared, typeof(ContentPreparedEventHandler) },
            { ContentEvent.ContentEventTypes.ContentHideWaitForBg, typeof(ContentHideWaitForBgEventHandler) }
        };

        /// <summary>
        /// The hide-done delegate is kept in a field instead of a local variable. HideDoneCallback
        /// can then clear hideDoneMonitoringPID, which IsWaitingContentHideDone checks.
        /// </summary>
        private void RegisterEventReceiver()
        {
            // DisplayStateControl
            hideDoneCB = new HideDoneCB(HideDoneCallback);

            // Content Control
            AppWindowExtension.WindowAppeared += HandleAppWindowAppeared;
            ContentEvent.ContentEventReceived += HandleContentEvent;
            // The control's own runtime type is the registration key, matching the type argument
            // that SendEvent takes elsewhere in this class.
            UIEventManager.Instance.RegisterUIEvent(GetType(), HandleUIEvent);
            AppManagerExtension.appStateChanged += AppMgrAppStateChanged;

            // BG
            BGControl.Instance.BGShowFinished += OnBGShowFinished;
            WindowControl.Instance.RegisterSubWindowVisibilityChangedHandler(OnSubwindowVisibilityChanged);
        }

        /// <summary>
        /// If the handler's constructor or Invoke throws, the exception is logged and does not
        /// reach the event source. Activator.CreateInstance wraps constructor failures in
        /// TargetInvocationException, so for those the log shows the wrapper's message.
        /// </summary>
        private void HandleUIEvent(object sender, UIEventArgs arg)
        {
            ArtLog.E("Handle UI event : [" + arg.EventType.ToString() + "]");
            Type eventHandler;
            if (uiEventTypeToHandler.TryGetValue(arg.EventType, out eventHandler))
            {
                try
                {
                    (Activator.CreateInstance(eventHandler) as UIEventHandlerBase)?.Invoke(arg);
                }
                catch (Exception e)
                {
                    ArtLog.E(e.Message);
                }
            }
        }

        /// <summary>
        /// The argument arrives as object. A null value, or any type other than ContentEventArgs,
        /// is ignored without logging.
        /// </summary>
        private void HandleContentEvent(object sender, object args)
        {
            ContentEvent.ContentEventArgs eventArgs = args as ContentEvent.ContentEventArgs;
            if (eventArgs != null)
            {
                ArtLog.E(String.Format("Handle content event : [{0}]", eventArgs.EvtType));
                Type eventHandler;
                if (contentEventTypeToHandler.TryGetValue(eventArgs.EvtType, out eventHandler))
                {
                    try
                    {
                        (Activator.CreateInstance(eventHandler) as ContentEventHandlerBase)?.Invoke(eventArgs);
                    }
                    catch (Exception e)
                    {
                        ArtLog.E(e.Message);
                    }
                }
            }
        }

        private void OnBGShowFinished(string path)
        {
            ArtLog.I("Bg show finished. " + path);
            // A stored attach runs only while a content with a non-empty AppID is current. With no
            // stored attach, only the window relationship is set again.
            if(!String.IsNullOrEmpty(launchedFullScreenInfo.Content?.AppID))
            {
                if (AttachWindowHandler != null)
                {
                    AttachWindowHandler?.Invoke(launchedFullScreenInfo.Content.AppID);
                }
                else
                {
                    WindowControl.Instance.SetWindowRelationship();
                }
            }
            // The handler is cleared even when no content is current. A deferred attach therefore
            // runs at most once and does not fire for a later background change.
            AttachWindowHandler = null;
            // The new background path goes to the content even when no window was attached.
            AmbientContentMessageControl.Instance.SendMessageToContent(ContentMessageTypes.BgChanged, path);
        }

        #region Event receiver
        /// <summary>
        /// Windows of non-ambient content and windows of other apps are ignored. For example, with
        /// content app "A" current, a window event from app "B" only produces log lines.
        /// </summary>
        private void HandleAppWindowAppeared(object sender, AppWindowEventArgs e)
        {
            ArtLog.E(String.Format("### Appeared Window AppId : {0} , PID : {1}, event : {2}", e.ApplicationId, e.ProcessId, e.EventName));
            ArtLog.E("launchedFullScreenInfo.Content : [" + launchedFullScreenInfo.Content?.ContentID + "(" + launchedFullScreenInfo.Content?.ContentName + ")]");

            if (launchedFullScreenInfo.Content?.IsAmbientContentType() != true)
            {
                ArtLog.E("Not Ambient Content");
                return;
            }

            ArtLog.E("### state changed app id : " + e.ApplicationId + " | latest content app id : " + launchedFullScreenInfo.Content.AppID);

            if (!string.IsNullOrEmpty(e.ApplicationId) && e.ApplicationId == launchedFullScreenInfo.Content.AppID)
            {
                ArtLog.E("### Attach Content Window");
                try
                {
                    Dictionary<string, string> extraData = launchedFullScreenInfo.ExtraData as Dictionary<string, string>;
                    // Views are cleaned up unless ExtraData is a string dictionary whose
                    // ViewControlDataType entry equals NotHandleViewControl. Any other ExtraData,
                    // including null or the string "coldboot", leads to cleanup.
                    if (extraData == null || !(extraData.TryGetValue(Config.Define.LaunchContentExtraData.ViewControlDataType, out string viewControlDataType))
                        || !viewControlDataType.Equals(Config.Define.LaunchContentExtraData.NotHandleViewControl))
                    {
                        // Handle stackable/returnable view
                        ViewControl.Instance.DestroyAllNonStackableView();
                        ViewControl.Instance.HideReturnableView();
                    }

                    // Attaching right away needs a displayed background or a visible sub window.
                    // Otherwise the attach is deferred until the background finishes showing.
                    if (BGControl.Instance.GetCurrentBGState() != Tizen.TV.System.PAM.DisplayState.NONE || WindowControl.Instance.GetSubWindow().IsVisible())
                    {
                        ArtLog.E("Attach windows right now");
                        AttachWindow(e.ApplicationId);
                    }
                    else
                    {
                        ArtLog.E("Attach windows after completion showing bg");
                        AttachWindowHandler = AttachWindow;
                    }
                    // SetContext is not awaited. Context is set on launchedFullScreenInfo after
                    // this method returns, once the list of running apps arrives.
                    SetContext(e.ApplicationId);

                    FSEventManager.Send<FSEventManager.Object>((ob) =>
                    {
                        // Content is checked again here because the content may have been
                        // terminated before this callback runs.
                        if (launchedFullScreenInfo.Content == null)
                        {
                            ArtLog.E("Content is terminated");
                            return;
                        }
                        // Only non-video content sends the completion event to MainControl and
                        // SlideShowControl from here and refreshes the burn-in timer.
                        if (!launchedFullScreenInfo.Content.UseVideo)
                        {
                            ArtLog.I("Send launch content completed event");
                            UIEventManager.Instance.SendEvent(new LaunchContentCompletedEventArgs(launchedFullScreenInfo, ErrorDefine.ErrorType.ER_NORMAL_NONE), typeof(MainControl));
                            UIEventManager.Instance.SendEvent(new LaunchContentCompletedEventArgs(launchedFullScreenInfo, ErrorDefine.ErrorType.ER_NORMAL_NONE), typeof(SlideShowControl));
                            BurnInPreventionControl.Instance.UpdateBurnInCheckTimerStatus();
                        }
                    }, null);
                }
                catch (Exception exp)
                {
                    ArtLog.E(exp.ToString());
                }
                ArtLog.C("### End Window Appear");
            }
        }

        private void HideDoneCallback(IntPtr user_data, uint pid)
        {
            ArtLog.E(string.Format("### HideDoneCallback. HideDone PID : {0} , monitoring PID : {1}", pid, hideDoneMonitoringPID));
            // The monitored PID is cleared only on a match. ContentHideDone is raised for every
            // PID.
            if (pid == hideDoneMonitoringPID)
            {
                hideDoneMonitoringPID = 0U;
            }
            ContentHideDone?.Invoke();
        }

        private void OnSubwindowVisibilityChanged(object sender, WindowEventArgs arg)
        {
            ArtLog.E(string.Format("Handle UI event : [{0}], bg state : {1}", arg.EventType, BGControl.Instance.GetCurrentBGState()));
            // A sub window that becomes visible while no background is displayed runs any stored
            // attach. AttachWindowHandler is not cleared here; only OnBGShowFinished clears it.
            if (arg.EventType == WindowVisibilityType.Show && BGControl.Instance.GetCurrentBGState() == Tizen.TV.System.PAM.DisplayState.NONE)
            {
                if(launchedFullScreenInfo?.Content != null)
                {
                    AttachWindowHandler?.Invoke(launchedFullScreenInfo.Content.AppID);
                }
            }
        }
        #endregion
    }
}
