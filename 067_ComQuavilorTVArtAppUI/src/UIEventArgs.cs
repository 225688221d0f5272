/*
 * Defines the argument types carried with UI events, each deriving from UIEventArgs and passing a
 * UIEventType to its base. Most constructors fix that type themselves, so such a class always
 * travels with one event type; LaunchContentEventArgs and DownloadProgressEventArgs take the type
 * from the caller instead. Get-only properties are set once in the constructor, while settable
 * properties and the public extraData fields can be changed after construction.
 */
using Com.Quavilor.TV.ArtApp.DataManagement;
using Tizen.TV.System.Screen;

namespace Com.Quavilor.TV.ArtApp.UI
{
    /// <summary>
    /// Event type comes from the caller; FullscreenInfo stays null unless a request is passed.
    /// </summary>
    class LaunchContentEventArgs : UIEventArgs
    {
        public RequestFullScreen FullscreenInfo { get; set; }
        public LaunchContentEventArgs(UIEventType type, RequestFullScreen info = null) : base(type)
        {
            this.FullscreenInfo = info;
        }
    }

    class DownloadProgressEventArgs : UIEventArgs
    {
        /// <summary>
        /// Stored as given with no range check, so values outside 0 to 100 pass through unchanged.
        /// </summary>
        public int Percentage { get; set; }
        public DownloadProgressEventArgs(UIEventType type, int value) : base(type)
        {
            this.Percentage = value;
        }
    }

    class LaunchContentCompletedEventArgs : UIEventArgs
    {
        public RequestFullScreen FullscreenInfo { get; set; }
        public ErrorDefine.ErrorType Result { get; set; }
        /// <summary>
        /// Result defaults to ErrorType.None when the caller reports no error.
        /// </summary>
        public LaunchContentCompletedEventArgs(RequestFullScreen info, ErrorDefine.ErrorType result = ErrorDefine.ErrorType.None) : base(UIEventType.LaunchContentCompleted)
        {
            this.FullscreenInfo = info;
            this.Result = result;
        }
    }

    class SwitchByReturnEventArgs : UIEventArgs
    {
        /// <summary>
        /// Tells handlers whether the switch came from a Return key press or from ending a preview.
        /// </summary>
        public enum SwitchReason
        {
            ReturnKeyPressed,
            TerminatePreview
        }
        public SwitchReason Reason { get; set; }
        /// <summary>
        /// Holds whatever object the sender passes, null by default; handlers must cast it to the
        /// type they expect.
        /// </summary>
        public object extraData;

        public SwitchByReturnEventArgs(SwitchReason reason, object extra = null) : base(UIEventType.SwitchByReturn)
        {
            Reason = reason;
            extraData = extra;
        }
    }

    class SwitchByLaunchEventArgs : UIEventArgs
    {
        public object extraData;

        public SwitchByLaunchEventArgs(object extra) : base(UIEventType.SwitchByLaunch)
        {
            extraData = extra;
        }
    }

    class CreateViewEventArgs : UIEventArgs
    {
        public ViewInfo CreateViewInfo { get; }
        public CreateViewEventArgs(ViewInfo createViewInfo) : base(UIEventType.CreateView)
        {
            CreateViewInfo = createViewInfo;
        }
    }

    class SwitchViewEventArgs : UIEventArgs
    {
        public ViewInfo CreateViewInfo { get; }
        public ViewInfo DestroyViewInfo { get; }
        /// <summary>
        /// Carries both the view to create and the view to destroy for one switch.
        /// </summary>
        public SwitchViewEventArgs(ViewInfo createViewInfo, ViewInfo destroyViewInfo) : base(UIEventType.SwitchView)
        {
            CreateViewInfo = createViewInfo;
            DestroyViewInfo = destroyViewInfo;
        }
    }

    class DestroyViewEventArgs : UIEventArgs
    {
        public ViewInfo DestroyViewInfo { get; }
        public bool NeedToReturn { get; }
        public DestroyViewEventArgs(ViewInfo destroyViewInfo, bool needToReturn) : base(UIEventType.DestroyView)
        {
            DestroyViewInfo = destroyViewInfo;
            NeedToReturn = needToReturn;
        }
    }

    class ChangeCustomSettingEventArgs : UIEventArgs
    {
        public string Message { get; }
        public ChangeCustomSettingEventArgs(string message) : base(UIEventType.ChangeCustomSetting)
        {
            Message = message;
        }
    }

    class ExitEventArgs : UIEventArgs
    {
        public ScreenManagerAmbientappTerminateReason Reason { get; }
        public ExitType ExitType { get; }

        /// <summary>
        /// Pairs the screen manager's terminate reason with an ExitType, such as one returned
        /// through KeyUtil.GetExitTypeByKeyName.
        /// </summary>
        public ExitEventArgs(ScreenManagerAmbientappTerminateReason reason, ExitType exitType) : base(UIEventType.Exit)
        {
            Reason = reason;
            ExitType = exitType;
        }
    }

    class UpdatedViewInfoEventArgs : UIEventArgs
    {
        public ViewInfo ViewInfo { get; }

        public UpdatedValueType Type { get; }
        /// <summary>
        /// GroupTagValue is the only kind of update defined.
        /// </summary>
        public enum UpdatedValueType
        {
            GroupTagValue
        }

        public UpdatedViewInfoEventArgs(ViewInfo info, UpdatedValueType type) : base(UIEventType.UpdatedViewInfo)
        {
            this.ViewInfo = info;
            Type = type;
        }
    }
}
