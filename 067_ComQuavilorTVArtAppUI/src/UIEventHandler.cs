/*
 * Turns UI-side events into calls on ContentControl and messages to the running content. Each
 * handler class derives from UIEventHandlerBase and names its UIEventType, so a caller can pick
 * the handler by type and pass the arguments to Invoke. Handlers that need a payload cast the
 * arguments to their specific type and do nothing when the cast fails. The view-state handler also
 * asks ViewControl for the top visible view to decide whether content may resume.
 */
using Tizen.NUI;
using Com.Quavilor.TV.ArtApp.DataManagement;

namespace Com.Quavilor.TV.ArtApp.UI
{
    /// <summary>
    /// Contract shared by all UI event handlers: EventType identifies the event served, and Invoke
    /// handles it.
    /// </summary>
    abstract class UIEventHandlerBase
    {
        public abstract UIEventType EventType { get; }

        public abstract void Invoke(UIEventArgs args);
    }

    class UILaunchContentEventHandler : UIEventHandlerBase
    {
        public override UIEventType EventType => UIEventType.LaunchContent;

        public override void Invoke(UIEventArgs args)
        {
            LaunchContentEventArgs launchEventArg = args as LaunchContentEventArgs;

            if (launchEventArg != null)
            {
                ContentControl.Instance.LaunchContent(launchEventArg.FullscreenInfo);
            }
        }
    }

    class UITerminateContentEventHandler : UIEventHandlerBase
    {
        public override UIEventType EventType => UIEventType.TerminateContent;

        public override void Invoke(UIEventArgs args)
        {
            // Terminates the content without reading any payload from args.
            ContentControl.Instance.TerminateContent(false);
        }
    }

    class UIChangeCustomSettingEventHandler : UIEventHandlerBase
    {
        public override UIEventType EventType => UIEventType.ChangeCustomSetting;

        public override void Invoke(UIEventArgs args)
        {
            ChangeCustomSettingEventArgs customSettingEventArg = args as ChangeCustomSettingEventArgs;

            if (customSettingEventArg != null)
            {
                ContentControl.Instance.SetEvent(ContentEventTypes.CustomSetting, customSettingEventArg.Message);
            }
        }
    }

    class UIStartSlideShowEventHandler : UIEventHandlerBase
    {
        public override UIEventType EventType => UIEventType.StartSlideShow;

        public override void Invoke(UIEventArgs args)
        {
            LaunchContentEventArgs launchEventArg = args as LaunchContentEventArgs;

            if (launchEventArg != null)
            {
                // Whatever GetSlideShowType writes to curSlideShowType is passed to StartSlideShow
                // along with the full-screen launch info.
                SlideShowType curSlideShowType = default(SlideShowType);
                DataAPI.GetSlideShowType(out curSlideShowType);

                ContentControl.Instance.StartSlideShow(launchEventArg.FullscreenInfo,
                    curSlideShowType);
            }
        }
    }

    class UIViewStateChangedEventHandler : UIEventHandlerBase
    {
        public override UIEventType EventType => UIEventType.ViewStateChanged;

        public override void Invoke(UIEventArgs args)
        {
            ViewStateChangedEventArgs viewStateChangedEvent = args as ViewStateChangedEventArgs;

            if (viewStateChangedEvent != null)
            {
                HandleViewStateChangedEvent(viewStateChangedEvent.ViewInfo, viewStateChangedEvent.IsShown);
            }
        }

        /// <summary>
        /// Showing or hiding the style/settings or screen settings views always sends SettingsShown
        /// or SettingsHidden. For other views, only those marked IsContentRenderingPauseView
        /// matter. Showing one sends Pause. Hiding one sends Resume and TtsResume only if the new
        /// top visible view does not pause rendering. For example, when two pausing views are
        /// stacked and the upper one closes, the content stays paused.
        /// </summary>
        void HandleViewStateChangedEvent(ViewInfo viewInfo, bool isShown)
        {
            ArtLog.I?.Invoke($"ViewType : {viewInfo.Type} , is shown? {isShown}");

            if (viewInfo.Type == ViewTypes.StyleAndSettings ||
                viewInfo.Type == ViewTypes.ScreenSettings)
            {
                ContentMessageTypes messageType = 
                    isShown ? ContentMessageTypes.SettingsShown : ContentMessageTypes.SettingsHidden;
                AmbientContentMessageControl.Instance.SendMessageToContent(messageType);
            }
            else
            {
                if (viewInfo.IsContentRenderingPauseView)
                {
                    if (isShown)
                    {
                        AmbientContentMessageControl.Instance.SendMessageToContent(ContentMessageTypes.Pause);
                    }
                    else
                    {
                        ViewBase topView = ViewControl.Instance.GetTopVisibleViewBase();
                        if (topView == null || !topView.GetViewInfo().IsContentRenderingPauseView)
                        {
                            AmbientContentMessageControl.Instance.SendMessageToContent(ContentMessageTypes.Resume);
                            AmbientContentMessageControl.Instance.SendMessageToContent(ContentMessageTypes.TtsResume);
                        }
                    }
                }
            }
        }
    }

    class UISetIntensityEventHandler : UIEventHandlerBase
    {
        public override UIEventType EventType => UIEventType.SetIntensity;

        public override void Invoke(UIEventArgs args)
        {
            SetIntensityEventArgs setIntensityEvent = args as SetIntensityEventArgs;

            if (setIntensityEvent != null)
            {
                // Forwards the intensity message to the content unchanged as a SetIntensity event.
                ContentControl.Instance.SetEvent(ContentEventTypes.SetIntensity,
                    setIntensityEvent.Message);
            }
        }
    }
}
