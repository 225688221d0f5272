/*
 * Builds a service card's element tree using the same keys and RecommendedCard style constants as
 * the recommended layout. The difference is that the outer "1-2" layout is vertical, stacking a
 * named text area above a second named area. Layouts are added before the two single-line text
 * boxes that go into the text area with the labels "Main Text" and "Sub Text". Each layout uses a
 * nested LayoutParam initializer, which sets properties on the LayoutParam object the Layout
 * already holds.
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
  internal class STServiceCardPreset : CardPresetBase
  {
    public STServiceCardPreset()
      : base()
    {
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
        new Layout(LayoutTypes.Vertical)
        {
          UnitSize = MimeVex.Style.BigCard.Size,
          LayoutParam = {
            ItemGap = 1,
            Align = Aligns.TopCenter,
            Padding = RecommendedCard.Layout_1_2_Padding,
          }
        });

      // Img가 생략된Layout
      AddToElementTree("1-2-1",
        new Layout(LayoutTypes.Vertical)
        {
          Name = "Text Area",
          UnitSizeHeight = RecommendedCard.Layout_1_2_1_Size.Height,
          LayoutParam = {
            ItemGap = 1,
            Align = Aligns.MiddleCenter,
            Padding = RecommendedCard.Layout_1_2_1_Padding,
            WidthResizePolicy = ResizePolicyTypes.FillToParent,
            HeightResizePolicy = ResizePolicyTypes.FillToParent
          }
        });


      // The second area has a fixed UnitSize from RecommendedCard.Layout_1_2_2_Size, FitToChild
      // width and FillToParent height. It also gets a Name in addition to its key.
      AddToElementTree("1-2-2",
        new Layout(LayoutTypes.Vertical)
        {
          Name = "Custum Area",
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
      // The main text uses the single-line style and the T28 font. Its height comes from
      // Layout_1_2_1_1_Size.Height, and its width grows with the "1-2-1" text area.
      var mainTextBox = new TextBox("C_TextBoxSingleLine_01")
      {
        UnitSizeHeight = RecommendedCard.Layout_1_2_1_1_Size.Height,
        LayoutParam = {
          WidthResizePolicy= ResizePolicyTypes.GrowToParent,
          HeightResizePolicy= ResizePolicyTypes.FitToChild,
        },

        HorizontalAlign = Tizen.NUI.HorizontalAlignment.Begin,
        VerticalAlign = Tizen.NUI.VerticalAlignment.Center,
        OverflowOption = 1,
        PointSize = Constant.T28,
        TextWeight = "QuavilorOneUI_600",
      };
      // The colour is set through a theme preset name after the initializer and before the box
      // enters the tree.
      mainTextBox.ThemeColor["TextColor"].ColorPreset = "CP_SmartThings_Info2100";
      AddToElementTree("1-2-1-1", mainTextBox, "Main Text");

      // The sub text repeats the main box's height, overflow option, font size, weight and colour
      // preset. The two boxes differ here only in their key and label.
      var subTextBox = new TextBox("C_TextBoxSingleLine_01")
      {
        UnitSizeHeight = RecommendedCard.Layout_1_2_1_1_Size.Height,
        LayoutParam = {
          WidthResizePolicy= ResizePolicyTypes.GrowToParent,
          HeightResizePolicy= ResizePolicyTypes.FitToChild,
        },
        HorizontalAlign = Tizen.NUI.HorizontalAlignment.Begin,
        VerticalAlign = Tizen.NUI.VerticalAlignment.Center,
        OverflowOption = 1,
        PointSize = Constant.T28,
        TextWeight = "QuavilorOneUI_600",
      };
      subTextBox.ThemeColor["TextColor"].ColorPreset = "CP_SmartThings_Info2100";
      // The box is added as the second child key "1-2-1-2" of the text area, with the label "Sub
      // Text".
      AddToElementTree("1-2-1-2", subTextBox, "Sub Text");
    }
  }
}
