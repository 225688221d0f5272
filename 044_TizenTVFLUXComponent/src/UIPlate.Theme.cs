namespace Tizen.TV.FLUX.Component
{
    public partial class UIPlate
    {
        /// <summary>The theme colour chip of the plate's plane (kept, not drawn).</summary>
        public string ThemeBackgroundPlaneColorChip
        {
            get => ThemeColor["BackgroundPlaneColor"].ColorChip;
            set => ThemeColor["BackgroundPlaneColor"].ColorChip = value;
        }

        /// <summary>The theme colour preset of the plate's plane (kept, not drawn).</summary>
        public string ThemeBackgroundPlaneColorPreset
        {
            get => ThemeColor["BackgroundPlaneColor"].ColorPreset;
            set => ThemeColor["BackgroundPlaneColor"].ColorPreset = value;
        }
    }
}
