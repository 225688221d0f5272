namespace Tizen.TV.FLUX.Component
{
    /// <summary>What a pointer press on a button does.</summary>
    public enum PointingBehaviorMode
    {
        Execute,
        Repeat,
        NoRepeat,
        MousePointing,
        /// <summary>A press moves the focus onto the component.</summary>
        PressIsFocus,
        /// <summary>The focus moves onto the component only when the press executes it.</summary>
        ExecuteIsFocus,

        // Names the camera launcher (003) uses.
        Default = Execute,
        Automatic = Execute,
        Button = Execute,
        LongKey = Repeat,
        TouchReceive = PressIsFocus,
    }

    public partial class ButtonBasicIcon
    {
        /// <summary>What a pointer press on the button does (keys are not affected).</summary>
        public PointingBehaviorMode PointingBehavior { get; set; }
    }
}
