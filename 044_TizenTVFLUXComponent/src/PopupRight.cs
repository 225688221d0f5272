namespace Tizen.TV.FLUX.Component
{
    /// <summary>A FLUX popup at the right edge of the screen (see <see cref="PopupBase"/>); the whole height unless sized.</summary>
    public partial class PopupRight : PopupBase
    {
        public PopupRight() : this("P_PopupBasicRight_01")
        {
        }

        public PopupRight(string preset) : base(preset)
        {
            var window = TVWindow.GetWindowUnitSize(Tizen.NUI.Window.Instance);
            if (UnitSizeWidth == 0 && UnitSizeHeight == 0)
            {
                UnitSize = new UnitSize(preset != null && preset.Contains("Large") ? 120 : 80, window.Height);
            }
            UnitPositionX = window.Width - UnitSizeWidth;
        }

        /// <summary>A popup sized again keeps its right edge at the screen's.</summary>
        protected override void OnUnitSizeSet()
        {
            base.OnUnitSizeSet();
            UnitPositionX = TVWindow.GetWindowUnitSize(Tizen.NUI.Window.Instance).Width - UnitSizeWidth;
        }
    }
}
