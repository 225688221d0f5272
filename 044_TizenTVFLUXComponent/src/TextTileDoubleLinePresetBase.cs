/*
 * Builds the two-line text tile on top of the shared text tile tree. It adds a marquee MainText
 * row at 1-2-3-1 and a sub-text row at 1-2-3-2 that holds SubText1, plus reserved ComponentArea
 * and AdditionalInfo slots at 1-2-3-2-3. A progress slot is reserved at 1-2-3-3. The base
 * constructor runs first, so the paths 1, 1-2 and 1-2-3 already exist when this constructor adds
 * children.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    public class TextTileDoubleLinePresetBase : TextTilePreset
    {
        /// <summary>
        /// Unit height of the sub-text row at 1-2-3-2, which sits below the 6-unit main text row.
        /// </summary>
        private readonly int subTextHeight = 4;
        internal TextBox SubText2 = null;

        public TextTileDoubleLinePresetBase()
        {
            // This runs after the base constructor has set 49x10, so two-line tiles default to 49
            // wide by 16 high.
            DefaultUnitSize = new UnitSize(49, 16);

            ImageDefaultUnitSize = new UnitSize(9, 9);
            ImageMinimumUnitSize = new UnitSize(4, 4);

            {
                {
                    MainText = CreateTextBox("C_TextBoxSingleLine_01", "CP_Info1100", Constant.T28, HorizontalAlignment.Begin);

                    MainText.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
                    MainText.UnitSizeHeight = MainTextHeight;
                    MainText.OverflowOption = TextBox.OverflowOptions.Marquee;
                    MainText.State.ChangeStatePropertyValueInternal(StateUtility.Basic, "TextWeight", "QuavilorOneUI_600");
                    MainText.State.ChangeStatePropertyValueInternal(StateUtility.Focused, "TextWeight", "QuavilorOneUI_700");

                    AddToElementTree("1-2-3-1", MainText, "MainText");
                }

                {
                    // The row is registered under two names at the same path, so it can be looked
                    // up as either SubTextLayout or SubTextArea.
                    Layout subTextLayout = new Layout(LayoutTypes.FlexH);
                    subTextLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
                    subTextLayout.UnitSizeHeight = subTextHeight;
                    subTextLayout.LayoutParam.ItemGap = 1;
                    subTextLayout.LayoutParam.Align = Aligns.Center;
                    subTextLayout.LayoutParam.Rearrange = RearrangeRules.Off;
                    AddToElementTree("1-2-3-2", subTextLayout, "SubTextLayout");
                    AddToElementTree("1-2-3-2", subTextLayout, "SubTextArea");

                    {
                        SubText1 = CreateTextBox("C_TextBoxSingleLine_01", "CP_Info180", Constant.T20, HorizontalAlignment.Begin);

                        SubText1.LayoutParam.HeightResizePolicy = ResizePolicyTypes.MatchParent;
                        // Shared width with weight 1 lets SubText1 take the row width that the
                        // other children leave over.
                        SubText1.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Shared;
                        SubText1.LayoutParam.Weight = 1;
                        SubText1.State.ChangeStatePropertyValueInternal(StateUtility.Basic, "TextWeight", "QuavilorOneUI_400");
                        SubText1.State.ChangeStatePropertyValueInternal(StateUtility.Focused, "TextWeight", "QuavilorOneUI_600");

                        AddToElementTree("1-2-3-2-1", SubText1, "SubText1");
                        // Null registrations only reserve this path under a name. The
                        // ComponentArea getter in TextTilePreset later looks the path up and
                        // places the component here.
                        AddToElementTree("1-2-3-2-3", null, "ComponentArea");
                        AddToElementTree("1-2-3-2-3", null, "AdditionalInfo");
                    }
                }

                AddToElementTree("1-2-3-3", null, PROGRESSBAR);
                AddToElementTree("1-2-3-3", null, "ProgressInfo");
            }
        }

        internal override void Destroy()
        {
            base.Destroy();
            SubText2 = null;
        }

        /// <summary>
        /// SubText2 is handled first, and only when it is set. The base call then aligns MainText
        /// and SubText1.
        /// </summary>
        internal override void UpdateTextAlign(UIDirection UIDirection)
        {
            if (SubText2 != null)
            {
                UpdateSubText2(UIDirection);
            }

            base.UpdateTextAlign(UIDirection);
        }

        internal override void UpdateMainText(UIDirection UIDirection)
        {
            // When the original settings are kept, the text stays at Begin. Any other direction
            // moves it to End.
            if (Utility.NeedKeepOriginalSettings(UIDirection))
            {
                MainText.HorizontalAlign = HorizontalAlignment.Begin;
            }
            else
            {
                MainText.HorizontalAlign = HorizontalAlignment.End;
            }
        }

        internal override void UpdateSubText1(UIDirection UIDirection)
        {
            if (Utility.NeedKeepOriginalSettings(UIDirection))
            {
                SubText1.HorizontalAlign = HorizontalAlignment.Begin;
            }
            else
            {
                SubText1.HorizontalAlign = HorizontalAlignment.End;
            }
        }

        /// <summary>
        /// Empty hook for subclasses that own a second sub-text. UpdateTextAlign calls it only when
        /// SubText2 is not null.
        /// </summary>
        internal virtual void UpdateSubText2(UIDirection UIDirection)
        {
        }

    }
}
