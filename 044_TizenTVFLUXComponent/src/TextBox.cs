using System.Linq;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// A FLUX text: the text with its size (points), weight, alignment, line mode, overflow option
    /// and theme text colour, drawn by a toolkit text label that fills the box (the dump shows the
    /// text there). LineCount is the number of lines the text runs to.
    /// </summary>
    public partial class TextBox : Component
    {
        /// <summary>The names the multi-view setup app (102) uses: Truncate = clipped.</summary>
        public static class OverflowType
        {
            public const int Truncate = OverflowOptions.Clip;
        }

        /// <summary>The values of <see cref="OverflowOption"/>.</summary>
        public static class OverflowOptions
        {
            public const int Clip = 0;
            public const int Ellipsis = 1;
            public const int Wrap = 2;
            public const int WrapEllipsis = 3;
            public const int Marquee = 4;
            public const int MarqueeMulti = 5;
            /// <summary>The text shrinks to fit the box.</summary>
            public const int Shrink = 6;
            /// <summary>The name the camera launcher (003) uses: overflowing text scrolls.</summary>
            public const int TextOverflowingOption = Marquee;
        }

        /// <summary>The names the camera launcher (003) uses for a text that does not scroll (ellipsis).</summary>
        public static class MarqueeOption
        {
            public const int None = OverflowOptions.Ellipsis;
            public const int Marquee = OverflowOptions.Marquee;
        }

        /// <summary>The same values under the other names callers use.</summary>
        public static class Overflows
        {
            public const int Clip = OverflowOptions.Clip;
            public const int Ellipsis = OverflowOptions.Ellipsis;
            public const int Marquee = OverflowOptions.Marquee;
            // The names the hotel home plug-in (211) uses.
            public const int WordWrap = OverflowOptions.Wrap;
            public const int WordWrapAndDotdotdot = OverflowOptions.WrapEllipsis;
        }

        /// <summary>The same values under the other names callers use.</summary>
        public static class TextOverflowOption
        {
            public const int clip = OverflowOptions.Clip;
            public const int ellipsis = OverflowOptions.Ellipsis;
            public const int Ellipsis = OverflowOptions.Ellipsis;
            public const int ELLIPSIS = OverflowOptions.Ellipsis;
            public const int WrapEllipsis = OverflowOptions.WrapEllipsis;
            public const int marquee = OverflowOptions.Marquee;
            /// <summary>The names the IoT dashboard (071) uses.</summary>
            public const int AutoScrollMarquee = OverflowOptions.Marquee;
            public const int Truncation = OverflowOptions.Clip;
            public const int WordWrap = OverflowOptions.Wrap;
            /// <summary>The names the multi-view plug-in (037) uses.</summary>
            public const int Clip = OverflowOptions.Clip;
            public const int Marqueeing = OverflowOptions.Marquee;
        }

        /// <summary>The names the IoT dashboard (071) uses: Stop = a text that does not scroll (clipped).</summary>
        public static class TextOverflowOptionType
        {
            public const int Ellipsis = OverflowOptions.Ellipsis;
            public const int Stop = OverflowOptions.Clip;
        }

        readonly TextLabel label = new TextLabel
        {
            WidthResizePolicy = ResizePolicyType.FillToParent,
            HeightResizePolicy = ResizePolicyType.FillToParent,
        };

        public TextBox() : this(null)
        {
        }

        public TextBox(string preset) : base(preset)
        {
            base.Add(label);
        }

        public string Text
        {
            get => label.Text;
            set => label.Text = value ?? "";
        }

        public string TranslatableText { get; set; }

        public float PointSize
        {
            get => label.PointSize;
            set => label.PointSize = value;
        }

        /// <summary>The font weight style, e.g. "QuavilorOneUI_600".</summary>
        public string TextWeight
        {
            get => label.FontFamily;
            set => label.FontFamily = value;
        }

        public HorizontalAlignment HorizontalAlign
        {
            get => label.HorizontalAlignment;
            set => label.HorizontalAlignment = value;
        }

        public VerticalAlignment VerticalAlign
        {
            get => label.VerticalAlignment;
            set => label.VerticalAlignment = value;
        }

        public bool MultiLine
        {
            get => label.MultiLine;
            set => label.MultiLine = value;
        }

        public bool EnableMarkup { get; set; }

        /// <summary>What happens to text longer than the box (see <see cref="OverflowOptions"/>).</summary>
        public int OverflowOption
        {
            get => overflowOption;
            set
            {
                overflowOption = value;
                label.Ellipsis = value == OverflowOptions.Ellipsis || value == OverflowOptions.WrapEllipsis;
                label.EnableAutoScroll = value == OverflowOptions.Marquee || value == OverflowOptions.MarqueeMulti;
            }
        }

        int overflowOption = OverflowOptions.Ellipsis;

        public bool EnableAutoScroll
        {
            get => label.EnableAutoScroll;
            set => label.EnableAutoScroll = value;
        }

        public float AutoScrollLoopDelay { get; set; }

        public int AutoScrollLoopCount { get; set; }

        public Color TextColor
        {
            get => label.TextColor;
            set => label.TextColor = value;
        }

        public string ThemeTextColorChip
        {
            get => ThemeColor["TextColor"].ColorChip;
            set => ThemeColor["TextColor"].ColorChip = value;
        }

        public string ThemeTextColorPreset
        {
            get => ThemeColor["TextColor"].ColorPreset;
            set => ThemeColor["TextColor"].ColorPreset = value;
        }

        /// <summary>Space around the text inside the box, in units.</summary>
        public Extents UnitPadding { get; set; } = new Extents();

        public float LineGap { get; set; }

        public float OutStrokeWidth { get; set; }

        /// <summary>The lines the text runs to: its line breaks, and more where a multi-line text is wider than the box.</summary>
        public int LineCount
        {
            get
            {
                var text = Text ?? "";
                if (text.Length == 0)
                {
                    return 0;
                }
                var lines = text.Split('\n');
                if (!MultiLine)
                {
                    return lines.Length;
                }
                float width = SizeWidth;
                float charWidth = PointSize > 0 ? PointSize * 0.55f : 12;
                int count = 0;
                foreach (var line in lines)
                {
                    count += width <= 0 ? 1 : global::System.Math.Max(1, (int)global::System.Math.Ceiling(line.Length * charWidth / width));
                }
                return count;
            }
        }

        public void UpdateText()
        {
        }

        /// <summary>
        /// The text's natural size (as a box as wide and high as its children, FitToChildren):
        /// its longest line, no wider than the box's largest unit width, by the lines it runs to,
        /// with the box's padding.
        /// </summary>
        internal override float FitExtent(bool horizontal)
        {
            var lines = (Text ?? "").Split('\n');
            float charWidth = PointSize > 0 ? PointSize * 0.55f : 12;
            float width = Text?.Length > 0 ? (float)global::System.Math.Ceiling(lines.Max(line => line.Length) * charWidth) : 0;
            if ((MaximumUnitSize?.Width ?? 0) > 0)
            {
                width = global::System.Math.Min(width, Px(MaximumUnitSize.Width));
            }
            if (horizontal)
            {
                return width + Px(UnitPadding?.Start ?? 0) + Px(UnitPadding?.End ?? 0);
            }
            int count = Text?.Length > 0 ? lines.Sum(line => !MultiLine || width <= 0 ? 1 : global::System.Math.Max(1, (int)global::System.Math.Ceiling(line.Length * charWidth / width))) : 0;
            float lineHeight = PointSize > 0 ? (float)global::System.Math.Ceiling(PointSize * 1.3f) : 28;
            return count * lineHeight + Px(UnitPadding?.Top ?? 0) + Px(UnitPadding?.Bottom ?? 0);
        }
    }
}
