/*
 * Builds a scrollable text area: a ScrollableText with top and bottom scroll shadows, plus a
 * vertical scroll bar beside it. Text, ScrollText, GetTextElement and ScrollType all forward to
 * the ScrollableText. When it is absent they fall back to null, a no-op or zero. The text, the
 * shadows and the scroll bar are each registered under two names at the same tree index, so either
 * name resolves to them.
 */
using Tizen.NUI;

using Tizen.TV.UIFW.UIConfig;

namespace Tizen.TV.FLUX.Component
{
    public class CTextArea02 : TextAreaBasicPreset
    {
        public CTextArea02()
            : base()
        {
            Initialize();
        }

        internal override void ScrollText(string direction)
        {
            this.ScrollableText?.Move(direction);
        }

        internal override TextBox GetTextElement()
        {
            return this.ScrollableText?.GetTextBox();
        }

        internal override string Text
        {
            get => this.ScrollableText?.Text;
            set
            {
                if (this.ScrollableText != null)
                {
                    this.ScrollableText.Text = value;
                }
            }
        }

        /// <summary>
        /// Converts between TextArea.ScrollTypes and ScrollableText.ScrollTypes by numeric value,
        /// so the two enums must keep matching values. With no ScrollableText, the getter returns
        /// the member numbered 0.
        /// </summary>
        internal override TextArea.ScrollTypes ScrollType
        {
            get => (TextArea.ScrollTypes)(this.ScrollableText != null ? this.ScrollableText.ScrollType : 0);
            set
            {
                if (this.ScrollableText != null)
                {
                    this.ScrollableText.ScrollType = (ScrollableText.ScrollTypes)value;
                }
            }
        }
        private void Initialize()
        {
            // RootLayout is read without a null check because it is set by the base constructor,
            // which runs before this Initialize.
            this.RootLayout.LayoutParam.ItemGap = 0;

            this.ScrollableText = new ScrollableText()
            {
                UnitPadding = new Extents(2, 2, 2, 2),
            };
            this.ScrollableText.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Shared;
            this.ScrollableText.LayoutParam.HeightResizePolicy = ResizePolicyTypes.MatchParent;


            AddToElementTree("1-1", this.ScrollableText, "ScrollableText");
            AddToElementTree("1-1", this.ScrollableText, "Text");

            ShadowTop = new ScrollShadow(ScrollShadow.Types.Top);
            AddToElementTree("1-1-1", ShadowTop, "TopShadow");
            AddToElementTree("1-1-1", ShadowTop, "ScrollShadowTop");


            ShadowBottom = new ScrollShadow(ScrollShadow.Types.Bottom);
            AddToElementTree("1-1-2", ShadowBottom, "BottomShadow");
            AddToElementTree("1-1-2", ShadowBottom, "ScrollShadowBottom");

            // The scroll range is fixed at 0 to 100, and the bar starts at 0.
            this.ScrollBar = new ScrollBar("C_ScrollBarV_01")
            {
                MinValue = 0,
                MaxValue = 100,
                UnitSizeWidth = 1,
                CurrentValue = 0,
            };
            this.ScrollBar.LayoutParam.HeightResizePolicy = ResizePolicyTypes.MatchParent;


            AddToElementTree("1-2", this.ScrollBar, "ScrollBar");
            AddToElementTree("1-2", this.ScrollBar, "More");
        }
    }
}
