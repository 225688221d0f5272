/*
 * Fixed sizes and scale factors for screen elements, grouped into static classes by area: page
 * layout, header, tab bar and focus enlargement. Sizes are UnitSize pairs of width and height, and
 * the enlargement values are Vector3 scale factors.
 */
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace MimeVex.Style
{
    public static class Layout
    {
        public static readonly int FullWidth = 240;

        public static readonly int Card_Item_Gap = 2;

        public static readonly int List_Width = 218;

        public static readonly int List_Padding_Top = 8;

        public static readonly int Device_Padding_Top = 5;

        public static readonly int Layout_1_1_Height = 10;
        /// <summary>
        /// Static readonly fields are initialized in textual order. FullWidth and Layout_1_1_Height
        /// must stay above this line; if moved below, they would still read 0 here and the size
        /// would become 0 by 0. As written it is 240 by 10.
        /// </summary>
        public static readonly UnitSize Layout_1_1_Size = new UnitSize(FullWidth, Layout_1_1_Height);
        public static readonly ResizePolicyTypes Layout_1_1_WidthResizePolicy = ResizePolicyTypes.FillToParent;
        public static readonly ResizePolicyTypes Layout_1_1_HeightResizePolicy = ResizePolicyTypes.UseNaturalSize;

        public static readonly int Layout_1_2_Height = 10;
        /// <summary>
        /// Same 240 by 10 size and resize policies as Layout_1_1.
        /// </summary>
        public static readonly UnitSize Layout_1_2_Size = new UnitSize(FullWidth, Layout_1_2_Height);
        public static readonly ResizePolicyTypes Layout_1_2_WidthResizePolicy = ResizePolicyTypes.FillToParent;
        public static readonly ResizePolicyTypes Layout_1_2_HeightResizePolicy = ResizePolicyTypes.UseNaturalSize;
    }

    public static class Header
    {
        public static readonly UnitSize MainIconSize = new UnitSize(43, 9);
        public static readonly UnitSize DropDownSize = new UnitSize(39, 9);

        public static readonly int IconPlateSize = 9;
        public static readonly int IconSize = 5;
        public static readonly int ItemGap = 2;
    }

    public static class Tab
    {
        /// <summary>
        /// Width 240 is a literal that matches Layout.FullWidth but is not tied to it, so changing
        /// one does not change the other.
        /// </summary>
        public static readonly UnitSize TabSize = new UnitSize(240, 10);
        public static readonly UnitSize ItemSize = new UnitSize(67, 9);

        public static readonly ResizePolicyTypes WidthResizePolicy = ResizePolicyTypes.FillToParent;
        public static readonly ResizePolicyTypes HeightResizePolicy = ResizePolicyTypes.UseNaturalSize;
    }

    public static class Enlargement
    {
        /// <summary>
        /// Normal leaves all three axes at 1. Each card vector scales only x and y, by 1.1 or 1.08,
        /// and keeps z at 1. For example, a 100 by 50 card at 1.1 becomes 110 by 55.
        /// </summary>
        public static readonly Vector3 Normal = new Vector3(1.0f, 1.0f, 1.0f);
        public static readonly Vector3 SceneCard = new Vector3(1.1f, 1.1f, 1.0f);
        public static readonly Vector3 DeviceCard = new Vector3(1.1f, 1.1f, 1.0f);
        public static readonly Vector3 SummaryCard = new Vector3(1.1f, 1.1f, 1.0f);
        public static readonly Vector3 CameraCard = new Vector3(1.08f, 1.08f, 1f);
        public static readonly Vector3 ServiceCard = new Vector3(1.08f, 1.08f, 1f);
        public static readonly Vector3 PromotionCard = new Vector3(1.08f, 1.08f, 1f);
    }
}
