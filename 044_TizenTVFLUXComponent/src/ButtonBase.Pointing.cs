namespace Tizen.TV.FLUX.Component
{
    public partial class ButtonBase
    {
        /// <summary>Whether the button has the focus because a pointer moved onto it (the launcher has no pointer: false).</summary>
        public bool FocusedByPointing { get; internal set; }
    }
}
