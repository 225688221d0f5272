namespace Tizen.TV.FLUX.Component
{
    /// <summary>A FLUX popup at the bottom of the screen (see <see cref="PopupBase"/>); the whole width unless sized.</summary>
    public partial class PopupBottom : PopupBase
    {
        public PopupBottom() : this("P_PopupBasicBottom_01")
        {
        }

        public PopupBottom(string preset) : base(preset)
        {
            if (UnitSizeWidth == 0 && UnitSizeHeight == 0)
            {
                var window = TVWindow.GetWindowUnitSize(Tizen.NUI.Window.Instance);
                UnitSize = new UnitSize(window.Width, 45);
            }
        }
    }
}
