namespace Tizen.TV.FLUX.Component
{
    public partial class PopupBase
    {
        /// <summary>The buttons by place, left to right (SetButtonText, FocusedButtonIndex, ButtonIndex).</summary>
        public enum ButtonIndexTypes
        {
            First = 0,
            Second = 1,
            Third = 2,
        }
    }
}
