/*
 * Builds a text area from a multi-line text box that truncates with an ellipsis, followed by a 9
 * by 9 unit icon button, both in the base preset's horizontal root layout. The Text property and
 * GetTextElement both route to that text box. Both are null-safe until Initialize has created it.
 */
using Tizen.NUI;

using Tizen.TV.UIFW.UIConfig;

namespace Tizen.TV.FLUX.Component
{
    public class CTextArea01 : TextAreaBasicPreset
    {
        public CTextArea01()
            : base()
        {
            Initialize();
        }

        internal override TextBox GetTextElement()
        {
            return this.TruncateText;
        }

        /// <summary>
        /// The getter yields null and the setter does nothing while TruncateText is unset, so
        /// callers need no null check of their own.
        /// </summary>
        internal override string Text
        {
            get => TruncateText?.Text;
            set
            {
                if (TruncateText != null)
                {
                    TruncateText.Text = value;
                }
            }
        }

        private void Initialize()
        {
            if (this.RootLayout != null)
            {
                this.RootLayout.LayoutParam.ItemGap = 1;
            }

            TruncateText = CreateTextBox("C_TextBoxMultiLine_01", "CP_Info1100", Constant.T32, HorizontalAlignment.Begin);
            TruncateText.VerticalAlign = VerticalAlignment.Center;
            TruncateText.OverflowOption = TextBox.Overflows.Ellipsis;
            TruncateText.UnitPadding = new Extents(2, 2, 2, 2);
            TruncateText.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Shared;
            TruncateText.LayoutParam.HeightResizePolicy = ResizePolicyTypes.MatchParent;
            AddToElementTree("1-1", TruncateText, "Text");

            MoreButton = new ButtonBasicIcon("C_ButtonBasicIcon_01", null)
            {
                UnitSizeWidth = 9,
                UnitSizeHeight = 9,
                IconResourceURL = ResourceUtility.GetCommonResourcePath("i_icon_function_more"),
            };
            MoreButton.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Reserved;
            MoreButton.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Reserved;
            // The button is registered at 1-2 under both Button and More, so a lookup by either
            // name reaches the same element.
            AddToElementTree("1-2", MoreButton, "Button");
            AddToElementTree("1-2", MoreButton, "More");
        }
    }
}
