/*
 * Holds fixed style values for settings cards, dividers and popups as static readonly fields. The
 * values are colors as red, green, blue and alpha floats, UnitSize pairs and FLUX resize policies.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace MimeVex.Settings.Style
{
    public static class SettingsCard
    {
        /// <summary>
        /// Alpha 0 makes this card background fully transparent, whatever its RGB values.
        /// </summary>
        public static readonly Color BackgroundColor = new Color(0.2f, 0.2f, 0.80f, 0.0f);
        public static readonly UnitSize IconSize = new UnitSize(9, 9);
        public static readonly UnitSize ComponentAreaSize = new UnitSize(5, 5);
        /// <summary>
        /// The default width matches MaximumSize. The width may shrink to 50, while the height
        /// stays 13 in all three sizes.
        /// </summary>
        public static readonly UnitSize Size = new UnitSize(100, 13);
        public static readonly UnitSize MinimumSize = new UnitSize(50, 13);
        public static readonly UnitSize MaximumSize = new UnitSize(100, 13);
        public static readonly ResizePolicyTypes WidthResizePolicy = ResizePolicyTypes.HORIZONTAL_RESIZE_HHEAD;
        public static readonly ResizePolicyTypes HeightResizePolicy = ResizePolicyTypes.VERTICAL_RESIZE_HBODY;
    }
    
    /// <summary>
    /// The dividers pair a thickness of one unit with a length of 100 for the horizontal divider
    /// and 119 for the vertical one.
    /// </summary>
    public class HDivider
    {
        public HDivider() { }
        public static readonly UnitSize Size = new UnitSize(100, 1);
        public static readonly ResizePolicyTypes WidthResizePolicy = ResizePolicyTypes.HORIZONTAL_RESIZE_HBODY;
        public static readonly ResizePolicyTypes HeightResizePolicy = ResizePolicyTypes.VERTICAL_RESIZE_HBODY;
    }

    public class VDivider
    {
        public VDivider() { }
        public static readonly UnitSize Size = new UnitSize(1, 119);
        public static readonly ResizePolicyTypes WidthResizePolicy = ResizePolicyTypes.HORIZONTAL_RESIZE_HBODY;
        public static readonly ResizePolicyTypes HeightResizePolicy = ResizePolicyTypes.VERTICAL_RESIZE_HBODY_COML;
    }

    public class Popup
    {
        public Popup() { }
        /// <summary>
        /// Black with alpha 0.5, so whatever lies under it shows through at half strength.
        /// </summary>
        public static readonly Color BackgroundColor = new Color(0f, 0f, 0f, 0.5f);
    }

    public class EditPopup
    {
        public EditPopup() {}
        public static readonly UnitSize ButtonDropDownSize = new UnitSize(69, 9);
    }
}
