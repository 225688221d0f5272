/*
 * Builds the three-line text tile with an image. MainImage is placed at 1-2-2, between the
 * selection slot and the text column. The column holds a marquee MainText at 1-2-3-1 and a second
 * row at 1-2-3-2 with two equal-width sub-texts plus reserved ComponentArea and AdditionalInfo
 * slots. A single sub-text fills the third row at 1-2-3-3, and the progress slot comes last at
 * 1-2-3-4. Text alignment updates the three extra sub-texts first, each only if set, and then the
 * base handles MainText and SubText1.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Components;

namespace Tizen.TV.FLUX.Component
{
    public class TextTileTripleLinePresetBase : TextTilePreset
    {
        /// <summary>
        /// Sub-texts of the second row (SubText11, SubText12) and the third row (SubText21).
        /// </summary>
        internal TextBox SubText11 = null;
        internal TextBox SubText12 = null;
        internal TextBox SubText21 = null;

        /// <summary>
        /// Unit heights of the second and third rows, each below the 6-unit main text row.
        /// </summary>
        private readonly int SubText1Height = 4;
        private readonly int SubText2Height = 4;

        public TextTileTripleLinePresetBase()
        {
            // Replaces the base 49x10 after base construction, giving three-line tiles a default
            // of 49x20.
            DefaultUnitSize = new UnitSize(49, 20);

            // These are set before MainImage is built below, so the image starts at 9x9 and may
            // shrink to 4x4.
            ImageDefaultUnitSize = new UnitSize(9, 9);
            ImageMinimumUnitSize = new UnitSize(4, 4);

            {
                {
                    // Unlike the one- and two-line presets, this one places an image, at 1-2-2
                    // between the selection slot 1-2-1 and the text column 1-2-3.
                    MainImage = new ImageBox();
                    MainImage.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Reserved;
                    MainImage.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Reserved;
                    MainImage.UnitSize = ImageDefaultUnitSize;
                    MainImage.MinimumUnitSize = ImageMinimumUnitSize;
                    MainImage.EnablePropagateState = false;
                    MainImage.PressedStateEnabled = true;
                    // The disabled state uses the shared dim opacity, like the component and
                    // selection controls.
                    StateUtility.UpdateDisabledOpacityValue(MainImage, Constant.OPACITY_DIM);

                    AddToElementTree("1-2-2", MainImage, "MainImage");
                }

                // 1-2-3-1 (main text)
                {
                    MainText = CreateTextBox("C_TextBoxSingleLine_01", "CP_Info1100", Constant.T28, HorizontalAlignment.Begin);

                    MainText.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
                    // MainTextHeight still holds the base value 6 here.
                    MainText.UnitSizeHeight = MainTextHeight;
                    MainText.OverflowOption = TextBox.OverflowOptions.Marquee;
                    MainText.State.ChangeStatePropertyValueInternal(StateUtility.Basic, "TextWeight", "QuavilorOneUI_600");
                    MainText.State.ChangeStatePropertyValueInternal(StateUtility.Focused, "TextWeight", "QuavilorOneUI_700");

                    AddToElementTree("1-2-3-1", MainText, "MainText");
                }

                // 1-2-3-2 (subtext layout)
                {
                    Layout subText1Layout = new Layout(LayoutTypes.FlexH);

                    subText1Layout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
                    subText1Layout.UnitSizeHeight = SubText1Height;
                    subText1Layout.LayoutParam.ItemGap = 1;
                    subText1Layout.LayoutParam.Align = Aligns.Center;
                    subText1Layout.LayoutParam.Rearrange = RearrangeRules.Off;
                    AddToElementTree("1-2-3-2", subText1Layout, "SubText1Layout");
                    // Registered under two names at the same path, so the row is found as
                    // SubText1Layout or SubTextArea.
                    AddToElementTree("1-2-3-2", subText1Layout, "SubTextArea");

                    // 1-2-3-2-1
                    {
                        SubText11 = CreateTextBox("C_TextBoxSingleLine_01", "CP_Info180", Constant.T20, HorizontalAlignment.Begin);

                        SubText11.LayoutParam.HeightResizePolicy = ResizePolicyTypes.MatchParent;
                        // Both second-row texts use shared width with weight 1, so they split the
                        // width left by the component slot evenly.
                        SubText11.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Shared;
                        SubText11.LayoutParam.Weight = 1;
                        SubText11.State.ChangeStatePropertyValueInternal(StateUtility.Basic, "TextWeight", "QuavilorOneUI_400");
                        SubText11.State.ChangeStatePropertyValueInternal(StateUtility.Focused, "TextWeight", "QuavilorOneUI_600");

                        AddToElementTree("1-2-3-2-1", SubText11, "SubText1-1");
                    }

                    // 1-2-3-2-2
                    {
                        SubText12 = CreateTextBox("C_TextBoxSingleLine_01", "CP_Info180", Constant.T20, HorizontalAlignment.Begin);

                        SubText12.LayoutParam.HeightResizePolicy = ResizePolicyTypes.MatchParent;
                        SubText12.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Shared;
                        SubText12.LayoutParam.Weight = 1;
                        SubText12.State.ChangeStatePropertyValueInternal(StateUtility.Basic, "TextWeight", "QuavilorOneUI_400");
                        SubText12.State.ChangeStatePropertyValueInternal(StateUtility.Focused, "TextWeight", "QuavilorOneUI_600");

                        AddToElementTree("1-2-3-2-2", SubText12, "SubText1-2");
                    }

                    // Reserved slot at the end of the second row. The base ComponentArea getter
                    // resolves this path on first access.
                    AddToElementTree("1-2-3-2-3", null, "ComponentArea");
                    AddToElementTree("1-2-3-2-3", null, "AdditionalInfo");
                }

                // 1-2-3-3 (subtext 2)
                {
                    SubText21 = CreateTextBox("C_TextBoxSingleLine_01", "CP_Info180", Constant.T20, HorizontalAlignment.Begin);

                    // The third row is a single text that fills the column width at 4 units high.
                    SubText21.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
                    SubText21.UnitSizeHeight = SubText2Height;
                    SubText21.State.ChangeStatePropertyValueInternal(StateUtility.Basic, "TextWeight", "QuavilorOneUI_400");
                    SubText21.State.ChangeStatePropertyValueInternal(StateUtility.Focused, "TextWeight", "QuavilorOneUI_600");

                    AddToElementTree("1-2-3-3", SubText21, "SubText21");
                    // The progress slot comes last, at 1-2-3-4, below all three text rows.
                    AddToElementTree("1-2-3-4", null, PROGRESSBAR);
                    AddToElementTree("1-2-3-4", null, "ProgressInfo");
                }
            }
        }

        internal override void Destroy()
        {
            base.Destroy();
            SubText11 = null;
            SubText12 = null;
            SubText21 = null;
        }

        /// <summary>
        /// The extra sub-texts are aligned first, each only when it is set. The base call then
        /// aligns MainText and SubText1.
        /// </summary>
        internal override void UpdateTextAlign(UIDirection UIDirection)
        {
            if (SubText11 != null)
            {
                UpdateSubText11(UIDirection);
            }

            if (SubText12 != null)
            {
                UpdateSubText12(UIDirection);
            }

            if (SubText21 != null)
            {
                UpdateSubText21(UIDirection);
            }

            base.UpdateTextAlign(UIDirection);
        }

        internal override void UpdateMainText(UIDirection UIDirection)
        {
            if (Utility.NeedKeepOriginalSettings(UIDirection))
            {
                MainText.HorizontalAlign = HorizontalAlignment.Begin;
            }
            else
            {
                MainText.HorizontalAlign = HorizontalAlignment.End;
            }
        }

        /// <summary>
        /// Each of these follows MainText: Begin when the original settings are kept, End
        /// otherwise. They are virtual, so a subclass can change one row on its own.
        /// </summary>
        internal virtual void UpdateSubText11(UIDirection UIDirection)
        {
            if (Utility.NeedKeepOriginalSettings(UIDirection))
            {
                SubText11.HorizontalAlign = HorizontalAlignment.Begin;
            }
            else
            {
                SubText11.HorizontalAlign = HorizontalAlignment.End;
            }
        }

        internal virtual void UpdateSubText12(UIDirection UIDirection)
        {
            if (Utility.NeedKeepOriginalSettings(UIDirection))
            {
                SubText12.HorizontalAlign = HorizontalAlignment.Begin;
            }
            else
            {
                SubText12.HorizontalAlign = HorizontalAlignment.End;
            }
        }

        internal virtual void UpdateSubText21(UIDirection UIDirection)
        {
            if (Utility.NeedKeepOriginalSettings(UIDirection))
            {
                SubText21.HorizontalAlign = HorizontalAlignment.Begin;
            }
            else
            {
                SubText21.HorizontalAlign = HorizontalAlignment.End;
            }
        }
    }
}
