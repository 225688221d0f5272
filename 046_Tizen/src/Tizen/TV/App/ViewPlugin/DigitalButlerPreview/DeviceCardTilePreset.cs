/*
 * Builds the element set for a device card. Each element gets a dash-separated id, is stored in
 * elements under that id, and is given a readable key in ElementName. The root grid and rounded
 * plate span the card size. A vertical layout holds a 7-unit top row, with a transparent icon area
 * and a right-aligned action area holding the active icon, and a 12-unit text block with room,
 * name and state labels. All three labels share the single-line text preset, T20 size, start
 * alignment and one colour preset.
 */
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.NUI;

namespace Tizen.Tv.App.ViewPlugin.DigitalButlerPreview
{
    /// <summary>
    /// Class to define preset elements and information.
    /// </summary>
    public class DeviceCardTilePreset : PresetBase
    {
        private Layout layoutFrame1;
        private UIPlate uiPlate1_1;
        private Layout layout1_2;
        private Layout layout1_2_1;
        private Layout layout1_2_2;
        private Layout layout_1_2_1_1;
        private Layout layout1_2_1_2;
        private TextBox nameLabel;
        private TextBox stateLabel;
        private TextBox roomLabel;
        private ImageBox iconImageView;
        private Layout activeIconBg;
        private ImageBox activeIconImageView;

        public DeviceCardTilePreset()
        {
            // ElementName maps a readable key to the element id, and elements maps that id to the
            // instance; keys such as NameLabel, StateLabel and ActiveIconImageView are the ones
            // CustomDeviceCardView asks for.
            ElementName["RootLayout"] = "1";
            layoutFrame1 = new Layout(LayoutTypes.GridLayout) { Name = "1", UnitSize = Globals.F_CARD_SIZE };
            elements["1"] = layoutFrame1;

            ElementName["Uiplate"] = "1-1";
            uiPlate1_1 = new UIPlate() { Name = "1-1", UnitSize = Globals.F_CARD_SIZE, PlateType = "RoundRect" };
            elements["1-1"] = uiPlate1_1;
            // The plate colour comes from a theme colour preset rather than a fixed colour.
            uiPlate1_1.ThemeColor["PlaneColorInternal"].ColorPreset = "CP_Smartthings_PlaneCard";

            ElementName["Layout1_2"] = "1-2";
            layout1_2 = new Layout(LayoutTypes.VerticalLayout) { Name = "1-2", UnitSize = Globals.F_CARD_SIZE };
            elements["1-2"] = layout1_2;

            ElementName["Layout_1_2_1"] = "1-2-1";
            layout1_2_1 = new Layout(LayoutTypes.LinearLayout) { Name = "1-2-1", UnitSizeHeight = 7 };
            layout1_2_1.LayoutParam.WidthResizePolicy = ResizePolicyTypes.DEVICE;
            // The chained assignment gives the top row 2 units of padding on both the left and the
            // top.
            layout1_2_1.LayoutParam.Padding.Left = layout1_2_1.LayoutParam.Padding.Top = 2;
            elements["1-2-1"] = layout1_2_1;

            ElementName["deviceIconArea"] = "1-2-1-1";
            // Alpha 0 makes this area's background invisible whatever its RGB values.
            layout_1_2_1_1 = new Layout(LayoutTypes.LinearLayout) { Name = "1-2-1-1", UnitSize = Globals.F_ICON_SIZE, BackgroundColor = new Color(0.2f, 0.2f, 0.8f, 0f) };
            layout_1_2_1_1.LayoutParam.Align = Aligns.Bottom;
            elements["1-2-1-1"] = layout_1_2_1_1;

            ElementName["Layout1_2_1_2"] = "1-2-1-2";
            layout1_2_1_2 = new Layout(LayoutTypes.VerticalLayout) { Name = "1-2-1-2", UnitSize = Globals.F_ACTION_AREA_SIZE, BackgroundColor = Color.Transparent };
            // Right alignment puts the action area at the end of the top row, opposite the icon
            // area.
            layout1_2_1_2.LayoutParam.Align = Aligns.Right;
            layout1_2_1_2.LayoutParam.Priority = 1;
            elements["1-2-1-2"] = layout1_2_1_2;

            ElementName["ActiveIconImageBg"] = "1-2-1-2-1";
            activeIconBg = new Layout(LayoutTypes.GridLayout) { Name = "1-2-1-2-1", UnitSize = Globals.F_ACTION_ICON_SIZE, BackgroundColor = Color.Transparent };
            elements["1-2-1-2-1"] = activeIconBg;

            ElementName["ActiveIconImageView"] = "1-2-1-2-1-1";
            // Pivot point and parent origin both follow the UI direction: top-right for
            // left-to-right, top-left for right-to-left, so the icon stays at the top corner on
            // the reading end.
            activeIconImageView = new ImageBox()
            {
                Name = "1-2-1-2-1-1",
                UnitSize = Globals.F_ACTION_ICON_SIZE,
                BackgroundColor = Color.Transparent,
                PositionUsesPivotPoint = true,
                PivotPoint = SystemProperty.Instance.UIDirection == UIDirection.RTL ? PivotPoint.TopLeft : PivotPoint.TopRight,
                ParentOrigin = SystemProperty.Instance.UIDirection == UIDirection.RTL ? ParentOrigin.TopLeft : ParentOrigin.TopRight
            };
            elements["1-2-1-2-1-1"] = activeIconImageView;

            ElementName["Layout_1_2_2"] = "1-2-2";
            layout1_2_2 = new Layout(LayoutTypes.VerticalLayout) { Name = "1-2-2", UnitSizeHeight = 12 };
            layout1_2_2.LayoutParam.WidthResizePolicy = ResizePolicyTypes.DEVICE;
            // Padding is 3 units on the left and 2 on the right, with no gap between the stacked
            // labels.
            layout1_2_2.LayoutParam.Padding.Left = 3;
            layout1_2_2.LayoutParam.Padding.Right = 2;
            layout1_2_2.LayoutParam.ItemGap = 0;
            elements["1-2-2"] = layout1_2_2;

            ElementName["RoomLabel"] = "1-2-2-1";
            // Each label takes its height from F_SUBTEXT_SIZE and its width from the device resize
            // policy; the three are stacked in the 12-unit text block.
            roomLabel = new TextBox("C_TextBoxSingleLine_01") { Name = "1-2-2-1", UnitSizeHeight = Globals.F_SUBTEXT_SIZE.Height, PointSize = Constant.T20, HorizontalAlign = HorizontalAlignment.Begin, VerticalAlign = VerticalAlignment.Center };
            roomLabel.ThemeColor["TextColor"].ColorPreset = "CP_Smartthings_Info2100";
            roomLabel.LayoutParam.WidthResizePolicy = ResizePolicyTypes.DEVICE;
            roomLabel.OverflowOption = 4;
            elements["1-2-2-1"] = roomLabel;

            ElementName["NameLabel"] = "1-2-2-2";
            nameLabel = new TextBox("C_TextBoxSingleLine_01") { Name = "1-2-2-2", UnitSizeHeight = Globals.F_SUBTEXT_SIZE.Height, PointSize = Constant.T20, HorizontalAlign = HorizontalAlignment.Begin, VerticalAlign = VerticalAlignment.Center };
            nameLabel.ThemeColor["TextColor"].ColorPreset = "CP_Smartthings_Info2100";
            nameLabel.LayoutParam.WidthResizePolicy = ResizePolicyTypes.DEVICE;
            nameLabel.OverflowOption = 4;
            elements["1-2-2-2"] = nameLabel;

            ElementName["StateLabel"] = "1-2-2-3";
            stateLabel = new TextBox("C_TextBoxSingleLine_01") { Name = "1-2-2-3", UnitSizeHeight = Globals.F_SUBTEXT_SIZE.Height, PointSize = Constant.T20, HorizontalAlign = HorizontalAlignment.Begin, VerticalAlign = VerticalAlignment.Center };
            stateLabel.ThemeColor["TextColor"].ColorPreset = "CP_Smartthings_Info2100";
            stateLabel.LayoutParam.WidthResizePolicy = ResizePolicyTypes.DEVICE;
            stateLabel.OverflowOption = 4;
            elements["1-2-2-3"] = stateLabel;
        }
    }

}
