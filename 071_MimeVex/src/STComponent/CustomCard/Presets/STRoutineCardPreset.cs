/*
 * Builds a routine card's element tree from three parts: an outer card layout, a content row split
 * into an info column and a switch area, and name, status and extra rows inside the info column.
 * Each layout gets its gap, alignment and uniform padding from MakeLayoutParam, and single sides
 * or resize policies are then changed on the returned object. The name box, status icon and switch
 * image are then placed by key into those layouts, and both images get their paths from
 * GlobalImageResourceManager. Layouts are added before components, so each component key extends a
 * layout key already present.
 */
using MimeVex.Style;
using MimeVex.Utility;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

using Layout = Tizen.TV.FLUX.Component.Layout;

namespace MimeVex.STComponent.CustomCard.Presets
{
  /// <summary>
  /// 라우틴에 사용되는 카드를 정의합니다.
  /// </summary>
  internal class STRoutineCardPreset : CardPresetBase
  {
    /// <summary>
    /// <see cref="STRoutineCardPreset"/>의 새 인스턴스를 초기화합니다.
    /// </summary>
    public STRoutineCardPreset()
    {
      InitializeLayouts();
      InitializeComponent();
    }

    /// <summary>
    /// 레이아웃을 초기화 합니다.
    /// </summary>
    private void InitializeLayouts()
    {
      // LayoutParam is assigned a whole new object from MakeLayoutParam. Padding 4 sets all four
      // sides to 4, the gap is 0 and alignment is MiddleRight. The card's size comes from
      // RoutineCard.Size.
      var cardLayout = new Layout(LayoutTypes.Horizontal)
      {
        UnitSize = RoutineCard.Size,
        LayoutParam = MakeLayoutParam(gap: 0, align: Aligns.MiddleRight, padding: 4),
      };
      cardLayout.LayoutParam.Padding.Top = 4;
      cardLayout.LayoutParam.Padding.Bottom = 4;
      AddToElementTree("1-1", cardLayout);

      // The content row uses a literal 90 by 20 unit size and an 8-unit gap between the info
      // column and the switch area.
      var contentLayout = new Layout(LayoutTypes.Horizontal)
      {
        UnitSize = new UnitSize(90, 20),
        LayoutParam = MakeLayoutParam(gap: 8, align: Aligns.MiddleCenter, padding: 0),
      };
      // Starting from uniform padding 0, these two lines give Top 0, Bottom 0, Left 4 and Right 4.
      contentLayout.LayoutParam.Padding.Left = 4;
      contentLayout.LayoutParam.Padding.Right = 4;
      AddToElementTree("1-2", contentLayout);

      var infoLayout = new Layout(LayoutTypes.Vertical)
      {
        UnitSize = RoutineCard.Layout_1_2_1_Size,
        LayoutParam = MakeLayoutParam(gap: 0, align: Aligns.MiddleCenter, padding: 0),
      };
      // The info column fills its parent's width, and FitToChild makes its height follow its rows.
      infoLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
      infoLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FitToChild;
      AddToElementTree("1-2-1", infoLayout);

      var nameLayout = new Layout(LayoutTypes.Horizontal)
      {
        UnitSize = RoutineCard.Layout_1_2_1_1_Size,
        LayoutParam = MakeLayoutParam(gap: 1, align: Aligns.MiddleCenter, padding: 0),
      };
      // The name row fills the column's width, while the status and extra rows below use
      // FitToChild width and are only as wide as their contents.
      nameLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
      AddToElementTree("1-2-1-1", nameLayout);

      var statusLayout = new Layout(LayoutTypes.Horizontal)
      {
        UnitSize = RoutineCard.Layout_1_2_1_2_Size,
        LayoutParam = MakeLayoutParam(gap: 1, align: Aligns.MiddleCenter, padding: 0),
      };
      // The status row's width follows its content, here the icon added at "1-2-1-2-2".
      statusLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FitToChild;
      AddToElementTree("1-2-1-2", statusLayout);

      var extraLayout = new Layout(LayoutTypes.Horizontal)
      {
        UnitSize = RoutineCard.Layout_1_2_1_3_Size,
        LayoutParam = MakeLayoutParam(gap: 0, align: Aligns.MiddleCenter, padding: 0),
      };
      extraLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FitToChild;
      AddToElementTree("1-2-1-3", extraLayout);

      var switchLayout = new Layout(LayoutTypes.Horizontal)
      {
        UnitSize = RoutineCard.Layout_1_2_2_Size,
        LayoutParam = MakeLayoutParam(gap: 0, align: Aligns.MiddleRight, padding: 0),
      };
      // With uniform padding 0, this leaves only Right at 4, so the right-aligned switch is held 4
      // units from the edge.
      switchLayout.LayoutParam.Padding.Right = 4;
      AddToElementTree("1-2-2", switchLayout);
    }

    /// <summary>
    /// 라우틴 카드에 들어가는 컴포넌트를 초기화합니다.
    /// </summary>
    private void InitializeComponent()
    {
      TextBoxs();
      StatusIcon();
      SwitchButton();
    }

    /// <summary>
    /// 라우틴 카드에 들어가는 아이콘을 초기화합니다.
    /// </summary>
    private void StatusIcon()
    {
      // A 4 by 4 unit icon. Its path is resolved from a bare file name by
      // GlobalImageResourceManager, and it sits one level below the status row.
      var exclamationInfo = new ImageBox()
      {
        UnitSize = new UnitSize(4, 4),
        ResourceUrl = GlobalImageResourceManager.GetImageResourcePath("st_card_routine_local_error.svg"),
        ScaleType = ImageBox.ScaleTypes.DiscardToFit,
      };

      AddToElementTree(
           "1-2-1-2-2",
           exclamationInfo
       );
    }

    /// <summary>
    /// 라우틴 카드에 들어가는 스위치큼을 초기화합니다.
    /// </summary>
    private void SwitchButton()
    {
      // The switch is an image, not an interactive control, and it loads the "on" asset. At 11 by
      // 6 units it sits in the "1-2-2" area.
      var SwitchButton = new ImageBox()
      {
        UnitSize = new UnitSize(11, 6),
        ResourceUrl = GlobalImageResourceManager.GetImageResourcePath("st_card_routine_switch_on.svg"),
        ScaleType = ImageBox.ScaleTypes.DiscardToFit,
      };

      AddToElementTree(
           "1-2-2-1",
           SwitchButton
       );
    }

    /// <summary>
    /// 라우틴 카드에 들어가는 컴포넌트를 초기화합니다.
    /// </summary>
    private void TextBoxs()
    {
      // The name box starts at its minimum width of 29 units and may range up to 73. All three
      // sizes keep the height at 6.
      var routineName = new TextBox("C_TextBoxSingleLine_01")
      {
        Name = "routineName",
        MinimumUnitSize = new UnitSize(29, 6),
        UnitSize = new UnitSize(29, 6),
        MaximumUnitSize = new UnitSize(73, 6),
        TextWeight = "QuavilorOneUI_600",
        PointSize = Constant.T28,
        OverflowOption = 4,
        HorizontalAlign = Tizen.NUI.HorizontalAlignment.Begin,
        VerticalAlign = Tizen.NUI.VerticalAlignment.Center,
        BorderWidth = 1,
      };
      // The colour is set through a named theme preset after construction and before the box is
      // added at "1-2-1-1-1".
      routineName.ThemeColor["TextColor"].ColorPreset = "CP_SmartThings_Info2100";

      AddToElementTree(
           "1-2-1-1-1",
           routineName);
    }

    /// <summary>
    /// <see cref="FluxLayoutParam"/>에 대한 새로운 인스턴스를 만듭니다.
    /// </summary>
    /// <param name="gap">간격</param>
    /// <param name="align">맞춤</param>
    /// <param name="padding">아이템 패딩</param>
    /// <returns>만들어진 <see cref="FluxLayoutParam"/></returns>
    private FluxLayoutParam MakeLayoutParam(int gap = 0, Aligns align = Aligns.MiddleRight, int padding = 0)
    {
      // Padding = { ... } is a nested object initializer. It sets the four sides on the Padding
      // instance the new FluxLayoutParam already holds rather than assigning a new one, and
      // callers later change single sides on that same instance.
      return new FluxLayoutParam()
      {
        ItemGap = gap,
        Align = align,
        Padding =
          {
            Top = padding, Bottom = padding,
            Left = padding, Right = padding
          }
      };
    }
  }
}
