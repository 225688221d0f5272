/*
 * Builds a scene card's element tree: a horizontal row "1-2" split into a scene area (an icon and
 * a name) and an action icon area on the right. The outer row and the scene area set no UnitSize
 * and are sized by resize policies, while the action area uses SmallCard.IconAreaSize. Layouts are
 * added first, then icons, then the name box, each at a key that extends its layout's key.
 */
using MimeVex.Style;
using MimeVex.Utility;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

using Layout = Tizen.TV.FLUX.Component.Layout;

namespace MimeVex.STComponent.CustomCard.Presets
{
  /// <summary>
  /// Smart Actions Card의 preset을 정의합니다.
  /// </summary>
  internal class STSceneCardPreset : CardPresetBase
  {
    public STSceneCardPreset()
    {
      InitializeLayouts();
      InitializeComponents();
    }
    private void InitializeLayouts()
    {
      // Only align and padding are passed, so the gap takes the default 0. With no UnitSize, the
      // row's size depends on GrowToParent on both axes.
      var cardLayout = new Layout(LayoutTypes.Horizontal)
      {
        LayoutParam = MakeLayoutParam(
          align: Aligns.MiddleRight,
          padding: 0
         ),
      };
      cardLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.GrowToParent;
      cardLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.GrowToParent;
      AddToElementTree("1-2", cardLayout);

      var sceneLayout = new Layout(LayoutTypes.Horizontal)
      {
        LayoutParam = MakeLayoutParam(
            gap: 1,
            align: Aligns.MiddleCenter,
            padding: 0
             ),
      };
      // After this line the scene area has Left 2, all other sides 0, and a gap of 1 between the
      // icon and the name.
      sceneLayout.LayoutParam.Padding.Left = 2;
      sceneLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
      sceneLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.GrowToParent;
      AddToElementTree("1-2-1", sceneLayout);

      // The action area is a Fixed layout labelled "actionIconArea". Its nested LayoutParam
      // initializer sets only Align, Right padding 2 and FitToChild width; every other value stays
      // as the existing LayoutParam holds it.
      AddToElementTree(
        "1-2-2",
        new Layout(LayoutTypes.Fixed)
        {
          UnitSize =MimeVex.Style.SmallCard.IconAreaSize,
          LayoutParam =
          {
            Align = Aligns.MiddleCenter,
            Padding ={ Right = 2 },
            WidthResizePolicy= ResizePolicyTypes.FitToChild,
          },
          BorderWidth = 1, // For debugging layout area.
        }, "actionIconArea");
    }

    private void InitializeComponents()
    {
      Icons();
      TextBoxs();
    }

    private void Icons()
    {
      // The scene icon is added first in the scene area, ahead of the name box at "1-2-1-2". It is
      // identified by its Name rather than by a label argument.
      AddToElementTree(
        "1-2-1-1",
        new ImageBox
        {
          Name = "sceneIcon",
          UnitSize = MimeVex.Style.Card.IconSize,
          BorderWidth = 1,
        });

      // The background icon and the animated action icon both go into "1-2-2" at Card.IconSize.
      // The background path is resolved from a file name.
      AddToElementTree(
        "1-2-2-1",
        new ImageBox
        {
          Name = "bgIcon",
          UnitSize = MimeVex.Style.Card.IconSize,
          BorderWidth = 1,
          ResourceUrl = GlobalImageResourceManager.GetImageResourcePath("st_card_btn_bg.svg"),
          ScaleType = ImageBox.ScaleTypes.DiscardToFit,
        });

      // The animated icon is added with the label "actionIcon" and uses GrowToParent on both axes
      // inside the Fixed area.
      AddToElementTree(
        "1-2-2-2",
        new AnimationIcon.ActionAnimationIcon
        {
          UnitSize = MimeVex.Style.Card.IconSize,
          LayoutParam =
          {
            WidthResizePolicy = ResizePolicyTypes.GrowToParent,
            HeightResizePolicy = ResizePolicyTypes.GrowToParent,
          },
        }, "actionIcon");
    }

    private void TextBoxs()
    {
      // The name box has a fixed UnitSize from SmallCard.TextBox, uses the single-line style and
      // sets the T24 font size.
      var sceneName = new TextBox("C_TextBoxSingleLine_01")
      {
        Name = "sceneName",
        UnitSize = MimeVex.Style.SmallCard.TextBox,
        TextWeight = "QuavilorOneUI_600",
        PointSize = Constant.T24,
        OverflowOption = 4,
        HorizontalAlign = Tizen.NUI.HorizontalAlignment.Begin,
        VerticalAlign = Tizen.NUI.VerticalAlignment.Center,
        BorderWidth = 1,
      };
      // The colour comes from a theme preset name and is set before the box is added.
      sceneName.ThemeColor["TextColor"].ColorPreset = "CP_SmartThings_Info2100";

      AddToElementTree(
        "1-2-1-2",
        sceneName);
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
      // Every layout built here starts with the same value on all four sides; callers adjust
      // single sides afterwards.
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
