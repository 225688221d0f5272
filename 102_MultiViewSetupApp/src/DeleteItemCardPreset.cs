/*
 * Defines the element tree for DeleteItemCard: a 94x18 horizontal row with a check box, an icon,
 * and a vertical text column holding a single-line title above a multi-line description. The
 * hyphenated keys encode nesting, with each child key extending its parent's. The optional third
 * argument names the elements that DeleteItemCard later looks up with GetElement. None of these
 * elements is focusable.
 */
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.UIFW.UIConfig;

namespace MultiViewSetupApp
{
    internal class DeleteItemCardPreset : CardPresetBase
    {
        public DeleteItemCardPreset() : base()
        {
            {
                // The row's height is fixed at 18, while its width follows its children: 5 + 9 +
                // 73 units of content plus the text column's padding.
                Layout mainLayout = new Layout(Tizen.TV.FLUX.Component.LayoutTypes.LayoutAbsolute)
                {
                    Name = "DeleteItemCardPreset mainLayout",
                    UnitSize = new UnitSize(94, 18),
                    LayoutParam =
                {
                        Rearrange = Tizen.TV.FLUX.Component.RearrangeRules.HORIZONTAL,
                        Align = Tizen.TV.FLUX.Component.Aligns.CENTER,
                        WidthResizePolicy = ResizePolicyTypes.FitToChildren,
                        HeightResizePolicy = ResizePolicyTypes.Fixed
                    }
                };

                AddToElementTree("1-2", mainLayout);

                {
                    CheckBox checkBox = new CheckBox("C_CheckBox_01")
                    {
                        UnitSize = new UnitSize(5, 5),
                        Focusable = false
                    };

                    // The registered names "checkBox", "mainImage", "mainText" and "subText" must
                    // stay in step with the lookups in DeleteItemCard.
                    AddToElementTree("1-2-1", checkBox, "checkBox");


                    ImageBox mainImage = new ImageBox()
                    {
                        UnitSize = new UnitSize(9, 9),
                        ResourceUrl = string.Empty,
                        Focusable = false
                    };
                    AddToElementTree("1-2-2", mainImage, "mainImage");
                }

                {
                    // The text column is 73x14 with a fixed height: the 6-unit title plus the
                    // 8-unit description fill exactly 14. Padding.Left of 1 puts a unit of space
                    // before the text.
                    Layout textLayout = new Layout(Tizen.TV.FLUX.Component.LayoutTypes.LayoutLinear)
                    {
                        Name = "DeleteItemCardPreset textLayout",
                        UnitSize = new UnitSize(73, 14),
                        LayoutParam =
                        {
                            Rearrange = Tizen.TV.FLUX.Component.RearrangeRules.VERTICAL,
                            HeightResizePolicy = ResizePolicyTypes.Fixed,
                            Padding =
                            {
                                Left = 1
                            }
                        }
                    };

                    AddToElementTree("1-2-3", textLayout);

                    {
                        TextBox mainText = new TextBox("C_TextBoxSingleLine_01")
                        {
                            UnitSize = new UnitSize(73, 6),
                            HorizontalAlign = Tizen.NUI.HorizontalAlignment.Begin,
                            VerticalAlign = Tizen.NUI.VerticalAlignment.Center,
                            PointSize = Constant.T28,
                            ThemeTextColorPreset = "CP_Info1100",
                            TextWeight = "QuavilorOneUI_600",
                            Text = string.Empty,
                            Focusable = false
                        };

                        AddToElementTree("1-2-3-1", mainText, "mainText");

                        // MinimumUnitSize keeps the description at least 73x8 even when its text
                        // is empty. It is top-aligned, so wrapped lines start right below the
                        // title.
                        TextBox subText = new TextBox("C_TextBoxMultiLine_01")
                        {
                            UnitSize = new UnitSize(73, 8),
                            MinimumUnitSize = new UnitSize(73, 8),
                            HorizontalAlign = Tizen.NUI.HorizontalAlignment.Begin,
                            VerticalAlign = Tizen.NUI.VerticalAlignment.Top,
                            PointSize = Constant.T20,
                            OverflowOption = 3,
                            ThemeTextColorPreset = "CP_Info180",
                            TextWeight = "QuavilorOneUI_400",
                            Text = string.Empty,
                            Focusable = false
                        };

                        AddToElementTree("1-2-3-2", subText, "subText");
                    }
                }
            }
        }
    }
}
