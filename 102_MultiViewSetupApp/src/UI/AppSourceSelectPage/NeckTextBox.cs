/*
 * A multi-line heading text box, centered both ways, whose text is a localized template filled
 * with the layout's screen count and a localized name string. The text is set once at
 * construction, so it does not follow later layout changes. The width may shrink from 208 to 119
 * units, while the height stays at 18.
 */
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;
using Tizen.Tv.App.MultiViewSetupApp.Text.TextResources;
using TextResources = Tizen.Tv.App.MultiViewSetupApp.Text.TextResources;

namespace MultiViewSetupApp.UI.AppSourceSelectPage
{
    class NeckTextBox : TextBox
    {
        public NeckTextBox(MMOLayout layout) : base("C_TextBoxMultiLine_01")
        {
            this.Name = "NeckTextBox";
            Initialize(layout);
        }

        private void Initialize(MMOLayout layout)
        {
            FSLogger.Error("Initialize()");

            // ex) Make Own 2-scr View, MultiView Name_Hotel Remote
            Text = string.Format(TextResources.Resources.TV_SID_MVIEW_MIX_CBJUL_MAKE_OWN_VIEW, layout.MaxScreen(), TextResources.Resources.TV_SID_MULTI_VIEW_NAME_KR_REMOTE);
            UnitSize = new UnitSize(208, 18);
            MaximumUnitSize = new UnitSize(208, 18);
            MinimumUnitSize = new UnitSize(119, 18);
            PointSize = Constant.T56;
            ThemeTextColorChip = "CC_Basic1100";
            TextWeight = "QuavilorOneUI_700";
            OverflowOption = 2;
            VerticalAlign = VerticalAlignment.Center;
            HorizontalAlign = HorizontalAlignment.Center;
        }
    }
}
