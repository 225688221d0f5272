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
        /// <summary>A press executes the item at once, focused or not (lists).</summary>
        ClickFirst,

        // Names the camera launcher (003) uses.
        Default = Execute,
        Automatic = Execute,
        Button = Execute,
        LongKey = Repeat,
        TouchReceive = PressIsFocus,
        // names the art UI (067) uses
        Always,
        Passing,
        // The names the multi-view plug-in (037) uses.
        Normal = Execute,
        NONE = Execute,
        Allow = Execute,
        Blockable = NoRepeat,
        ExecuteOnFocusableArea = ExecuteIsFocus,
        NodeVisible = Execute,
        PointerPressBehavior = PressIsFocus,
    }

    public partial class ButtonBasicIcon
    {
        /// <summary>What a pointer press on the button does (keys are not affected).</summary>
        public PointingBehaviorMode PointingBehavior { get; set; }
    }
}
