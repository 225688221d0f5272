using Tizen.TV.FLUX.Component;
using static Tizen.TV.UIFW.UIConfig.ResourceUtility;

namespace Tizen.TV.Prism.Source
{
    /// <summary>
    /// The PC guide of the connected-source screen's bottom area: the PC device picture (the
    /// screen shows or hides it as a whole).
    /// </summary>
    public partial class Layout_1_3_L_FlexV_B7456B7B : Layout
    {
        public Layout_1_3_L_FlexV_B7456B7B(LayoutTypes param1 = LayoutTypes.Vertical) : base(param1)
        {
            Name = "Layout_1_3_L_FlexV_B7456B7B";
            LayoutParam.Align = Aligns.Center;
            Add(new ImageBox { Name = "PCGuideIcon", ResourceUrl = GetCommonResourcePath("i_icon_device_m_pc.svg"), UnitSize = new Tizen.TV.FLUX.UnitSize(16, 16) });
        }
    }
}
