/*
 * Builds the element tree of a card preset: a horizontal outer layout holds a text column and an
 * image column, which are then filled with a single-line title, a multi-line content box and an
 * image. The constructor creates the layouts before the components, so the layouts keyed "1-2",
 * "1-2-1" and "1-2-2" are in the tree before components whose keys extend them, such as "1-2-1-1".
 * Sizes and paddings come from the shared BigCard and RecommendedCard style constants, not from
 * literals.
 */
using Tizen.TV.FLUX.Component;
using MimeVex.Style;
using MimeVex.Utility;
using NUIColor = Tizen.NUI.Color;

using Layout = Tizen.TV.FLUX.Component.Layout;

namespace MimeVex.STComponent.CustomCard.Presets
{
  /// <summary>
  /// Recommended Card의 Preset 코드입니다.
  /// </summary>
  /// <seealso cref="Tizen.TV.FLUX.Component.CardPresetBase" />
  internal class STRecommendedCardPreset : CardPresetBase
  {
    public STRecommendedCardPreset()
      : base()
    {
      // The text column "1-2-1" sets only a height from style and uses FillToParent for its width.
      // The image column "1-2-2" has a fixed UnitSize and a FitToChild width. Both use nested
      // LayoutParam initializers, which set properties on the Layout's existing LayoutParam
      // object.
      InitializeLayouts();
      InitializeComponents();
    }

    /// <summary>
    /// 레이아웃을 초기화 합니다.
    /// </summary>
    private void InitializeLayouts()
    {
      // 가장 상단에 있는 Layout
      AddToElementTree("1-2",
        new Layout(LayoutTypes.Horizontal)
        {
          UnitSize = MimeVex.Style.BigCard.Size,
          LayoutParam = {
            ItemGap = 1,
            Align = Aligns.TopCenter,
            Padding = RecommendedCard.Layout_1_2_Padding,
          }
        });

      // Text가 있는 Layout
      AddToElementTree("1-2-1",
          new Layout(LayoutTypes.Vertical)
          {
            UnitSizeHeight = RecommendedCard.Layout_1_2_1_Size.Height,
            LayoutParam = {
              ItemGap = 1,
              Align = Aligns.MiddleCenter,
              Padding = RecommendedCard.Layout_1_2_1_Padding,
              WidthResizePolicy = ResizePolicyTypes.FillToParent,
              HeightResizePolicy = ResizePolicyTypes.FillToParent
            }
          });

      // Image가 있는 Layout
      AddToElementTree("1-2-2",
        new Layout(LayoutTypes.Vertical)
        {
          UnitSize = RecommendedCard.Layout_1_2_2_Size,
          LayoutParam = {
            ItemGap = 1,
            Align = Aligns.BottomLeft,
            Padding = RecommendedCard.Layout_1_2_2_Padding,
            WidthResizePolicy = ResizePolicyTypes.FitToChild,
            HeightResizePolicy = ResizePolicyTypes.FillToParent,
          }
        });
    }

    /// <summary>
    /// 컴포넌트 및 텍스트를 초기화합니다.
    /// </summary>
    private void InitializeComponents()
    {
      // The title uses the single-line style. Its height comes from the style's Layout_1_2_1_1
      // size, its width grows with the "1-2-1" column, its height policy is FitToChild and its
      // font size is Constant.T28.
      var titleTextBox = new TextBox("C_TextBoxSingleLine_01")
      {
        UnitSizeHeight = RecommendedCard.Layout_1_2_1_1_Size.Height,
        LayoutParam = {
          WidthResizePolicy= ResizePolicyTypes.GrowToParent,
          HeightResizePolicy= ResizePolicyTypes.FitToChild,
        },

        HorizontalAlign = Tizen.NUI.HorizontalAlignment.Begin,
        VerticalAlign = Tizen.NUI.VerticalAlignment.Center,
        OverflowOption = 5,
        PointSize = Constant.T28,
        TextWeight = "QuavilorOneUI_600",
      };
      // The colour comes from a named theme preset, not an NUIColor value. It is set after the
      // initializer and before the box is added to the tree.
      titleTextBox.ThemeColor["TextColor"].ColorPreset = "CP_SmartThings_Info2100";
      // The third argument gives this element the label "Title"; the layouts above are added
      // without a label.
      AddToElementTree("1-2-1-1", titleTextBox, "Title");

      // The content box uses the multi-line style and the smaller T24 font. Its height policy is
      // FillToParent, where the title uses FitToChild, and its height constant is Layout_1_2_1_2
      // rather than the title's.
      var contentTextBox = new TextBox("C_TextBoxMultiLine_01")
      {
        UnitSizeHeight = RecommendedCard.Layout_1_2_1_2_Size.Height,
        LayoutParam = {
          WidthResizePolicy= ResizePolicyTypes.GrowToParent,
          HeightResizePolicy= ResizePolicyTypes.FillToParent,
        },
        HorizontalAlign = Tizen.NUI.HorizontalAlignment.Begin,
        VerticalAlign = Tizen.NUI.VerticalAlignment.Center,
        OverflowOption = 3,
        PointSize = Constant.T24,
        TextWeight = "QuavilorOneUI_600",
      };
      // The content box uses a different preset from the title, so the two text colours are set
      // independently.
      contentTextBox.ThemeColor["TextColor"].ColorPreset = "CP_SmartThings_Info260";
      AddToElementTree("1-2-1-2", contentTextBox, "Content");

      // The image is the only child added under "1-2-2" and carries the label "Image". Its size
      // comes from RecommendedCard.Image_Size, with GrowToParent on both axes.
      AddToElementTree("1-2-2-1",
        new ImageBox("C_ImageBox_01")
        {
          UnitSize = RecommendedCard.Image_Size,

          LayoutParam ={
                  WidthResizePolicy = ResizePolicyTypes.GrowToParent,
                  HeightResizePolicy = ResizePolicyTypes.GrowToParent,
          },
        }, "Image");
    }
  }
}
