// Stand-in for the UI toolkit's text label: the text and its look kept as set; `dump` shows the text.
using Tizen.NUI;

namespace Tizen.NUI.BaseComponents
{
    public partial class TextLabel : View
    {
        public TextLabel()
        {
        }

        public TextLabel(string text)
        {
            Text = text;
        }

        public string Text { get; set; } = "";
        public float PointSize { get; set; }
        /// <summary>Font weight as a number (400 regular, 500 medium ...) (kept).</summary>
        public float Weight { get; set; }
        /// <summary>Smallest line height in pixels (kept).</summary>
        public float MinLineSize { get; set; }
        public float PixelSize { get; set; }
        public Color TextColor { get; set; } = Color.Black;
        public string FontFamily { get; set; }
        public HorizontalAlignment HorizontalAlignment { get; set; }
        public VerticalAlignment VerticalAlignment { get; set; }
        public bool MultiLine { get; set; }
        public bool Ellipsis { get; set; } = true;
        public bool EnableAutoScroll { get; set; }
        /// <summary>How the text scrolls while EnableAutoScroll (kept): loops (0 endless), pause between loops (s), gap (px), speed (px/s), how it stops.</summary>
        public int AutoScrollLoopCount { get; set; }
        public float AutoScrollLoopDelay { get; set; }
        public float AutoScrollGap { get; set; }
        public int AutoScrollSpeed { get; set; }
        public AutoScrollStopMode AutoScrollStopMode { get; set; } = AutoScrollStopMode.FinishLoop;
        public bool MatchSystemLanguageDirection { get; set; }
        public bool UnderlineEnabled { get; set; }
        /// <summary>The text's outline (color, width) (kept).</summary>
        public PropertyMap Outline { get; set; }
        /// <summary>The lines the text takes: one a line break (nothing is laid out).</summary>
        public int LineCount => string.IsNullOrEmpty(Text) ? 0 : Text.Split('\n').Length;

        internal override string DumpDetails() => " text=\"" + Text + "\"" + base.DumpDetails();
    }
}
