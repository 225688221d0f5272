using Tizen.NUI;

namespace Tizen.TV.FLUX.Component
{
    public static partial class Utility
    {
        /// <summary>The colour of a 0xRRGGBB value with the given opacity (0x262626, 0.4f = dark grey at 40%).</summary>
        public static Color Hex2Color(uint rgb, float alpha = 1.0f)
        {
            return new Color(((rgb >> 16) & 0xFF) / 255f, ((rgb >> 8) & 0xFF) / 255f, (rgb & 0xFF) / 255f, alpha);
        }
    }
}
