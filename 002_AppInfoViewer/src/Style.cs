using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace AppInfoViewer
{
    /// <summary>The viewer's text styles: regular black text, titles fully opaque, info a little lighter.</summary>
    enum FontStyle
    {
        R_BLACKTEXT_TITLEITEM,
        R_BLACKTEXT_INFO,
    }

    static class Style
    {
        public static void SetFontStyle(TextLabel label, FontStyle style)
        {
            float opacity = style == FontStyle.R_BLACKTEXT_TITLEITEM ? 1.0f : 0.9f;
            label.TextColor = new Color(0x26 / 255.0f, 0x26 / 255.0f, 0x26 / 255.0f, opacity);
        }
    }
}
