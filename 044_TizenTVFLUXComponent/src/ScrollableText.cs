/*
 * Shows a multi-line text inside a clipping box and scrolls it by whole lines. firstLine is the
 * top shown line. Setting Text resets it to 0, Move shifts it by a line or a page within the
 * text's line count, and UpdateLayout turns it into the text box's upward offset.
 */
using System;
using Tizen.NUI;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// A text longer than its box that scrolls by line or by page: Move("Up"/"Down") moves the
    /// shown part; the text box (element "Text") moves up inside the clipped area.
    /// </summary>
    public partial class ScrollableText : Component
    {
        public enum ScrollTypes
        {
            Line,
            Page,
        }

        readonly TextBox text = new TextBox("C_TextBoxMultiLine_01") { Name = "Text", MultiLine = true, PointSize = Constant.T32 };
        int firstLine;

        public ScrollableText() : base(null)
        {
            text.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            ClippingMode = ClippingModeType.ClipChildren;
            Add(text);
            RegisterElement("Text", text);
        }

        public string Text
        {
            get => text.Text;
            set
            {
                text.Text = value;
                firstLine = 0;
                UpdateLayout();
            }
        }

        public ScrollTypes ScrollType { get; set; } = ScrollTypes.Line;

        public Extents UnitPadding
        {
            get => text.UnitPadding;
            set => text.UnitPadding = value;
        }

        /// <summary>Lines that fit in the box.</summary>
        public int VisibleLines => Math.Max(1, (int)(SizeHeight / LineHeight));

        /// <summary>
        /// Line height is taken as 1.5 times the point size, never below 1, so VisibleLines never
        /// divides by zero.
        /// </summary>
        float LineHeight => Math.Max(1, text.PointSize * 1.5f);

        public TextBox GetTextBox() => text;

        public void Move(string direction)
        {
            int step = ScrollType == ScrollTypes.Page ? VisibleLines : 1;
            int last = Math.Max(0, text.LineCount - VisibleLines);
            firstLine = Math.Clamp(firstLine + (direction == "Up" ? -step : step), 0, last);
            UpdateLayout();
        }

        public override void UpdateLayout()
        {
            base.UpdateLayout();
            // The text box is made at least as tall as all its lines, so the lines below the box
            // exist and the clipping hides them.
            text.SizeHeight = Math.Max(SizeHeight, text.LineCount * LineHeight);
            // Continuing the example, firstLine 6 gives PositionY -288.
            text.PositionY = -firstLine * LineHeight;
        }
    }
}
