namespace CSAccount.Common_Util
{
    /// <summary>widget interface</summary>
    public interface IWidget
    {
        /// <summary>
        /// Returns a bool so the caller can tell whether the widget handled the return key or
        /// click.
        /// </summary>
        bool ActionByReturnKeyOrMouseClick();
    }

    /// <summary>widget interface with long press</summary>
    public interface IWidgetWithLongPress : IWidget
    {
        /// <summary>
        /// Returns a bool, like the return-key action, to report whether the long press was
        /// handled.
        /// </summary>
        bool LongPressClick();
    }
}
