/*
 * Holds the fields for both text area layouts: truncated text with a more button, or scrollable
 * text with shadows and a scroll bar. It also builds their shared horizontal root at 1, aligned
 * center-left. Its virtual members are defaults: ScrollText does nothing, GetTextElement returns
 * null, and Text is a plain stored value until a subclass overrides them.
 */
using Tizen.NUI;

using Tizen.TV.UIFW.UIConfig;

namespace Tizen.TV.FLUX.Component
{
    public class TextAreaBasicPreset : PresetBase
    {
        internal Layout RootLayout = null;
        internal TextBox TruncateText = null;
        internal ButtonBasicIcon MoreButton = null;

        internal ScrollableText ScrollableText = null;
        internal ScrollBar ScrollBar = null;

        internal ScrollShadow ShadowTop = null;
        internal ScrollShadow ShadowBottom = null;

        /// <summary>
        /// The Line default is stored in this property's own backing field, so an override that
        /// forwards elsewhere does not see it.
        /// </summary>
        internal virtual TextArea.ScrollTypes ScrollType { get; set; } = TextArea.ScrollTypes.Line;

        public TextAreaBasicPreset()
            : base()
        {
            Initialize();
        }

        internal override void Destroy()
        {
            base.Destroy();

            this.RootLayout = null;
            this.TruncateText = null;
            this.MoreButton = null;

            this.ScrollableText = null;
            this.ScrollBar = null;

            this.ShadowTop = null;
            this.ShadowBottom = null;
        }

        internal virtual void ScrollText(string direction)
        {
        }

        internal virtual TextBox GetTextElement()
        {
            return null;
        }

        internal virtual string Text { get; set; }

        #region private method

        private void Initialize()
        {
            this.RootLayout = new Layout(LayoutTypes.FlexH);
            this.RootLayout.LayoutParam.Rearrange = RearrangeRules.Off;
            this.RootLayout.LayoutParam.Align = Aligns.CenterLeft;
            AddToElementTree("1", this.RootLayout, "RootLayout");
        }
        #endregion
    }
}
