/*
 * Shows a zone's position number as a single text box that fills the zone, and restyles it for the
 * idle and current states. The label is built once in the constructor; SetNotSelected and
 * SetCurrent change only its point size, color chip and weight. LayoutTypeBase hides this whole
 * layout when a zone shows an icon, so both methods also call Show on the layout itself to undo
 * that.
 */
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.ScreenOnScreen.Common;
using static Tizen.TV.ScreenOnScreen.Common.MVInfo;

namespace MultiViewSetupApp
{
    public class ZoneNumLayout : Layout
    {
        private TextBox ZoneNumTextBox = null;
        public ZoneNumLayout(MVInfo.MVScreenPosition screen) : base(LayoutTypes.Vertical)
        {
            Name = " ZoneNumLayout" + screen.ToString();
            LayoutParam.Rearrange = RearrangeRules.VERTICAL;
            LayoutParam.Align = Aligns.Center;
            // Fills the zone in both directions, so the centered number sits in the middle of
            // whatever size the zone has.
            LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;

            {
                // Not focusable, so it is never a focus target. Its text is the position's
                // underlying integer value, not the order in which screens were added.
                ZoneNumTextBox = new TextBox("C_TextBoxSingleLine_01")
                {
                    Name = "ZoneNumTextBox" + MVInfo.MVScreenPosition.Left.ToString(),
                    UnitPosition = new UnitPosition(0, 0),
                    UnitSize = new UnitSize(10, 7),
                    Focusable = false,
                    Text = string.Format("{0}", (int)screen),
                    HorizontalAlign = Tizen.NUI.HorizontalAlignment.Center,
                    VerticalAlign = Tizen.NUI.VerticalAlignment.Center
                };
                Add(ZoneNumTextBox);
            }
        }

        /// <summary>
        /// Idle style: T32 size with the CC_Basic120 chip.
        /// </summary>
        public void SetNotSelected()
        {
            ZoneNumTextBox.PointSize = Constant.T32;
            ZoneNumTextBox.ThemeTextColorChip = "CC_Basic120";
            ZoneNumTextBox.TextWeight = "QuavilorOneUI_600";

            ZoneNumTextBox.Show();
            ZoneNumTextBox.UpdateLayout();
            Show();
        }

        /// <summary>
        /// Current style: the larger T40 size with the CC_Basic1100 chip, and the same weight as
        /// idle.
        /// </summary>
        public void SetCurrent()
        {
            ZoneNumTextBox.PointSize = Constant.T40;
            ZoneNumTextBox.ThemeTextColorChip = "CC_Basic1100";
            ZoneNumTextBox.TextWeight = "QuavilorOneUI_600";

            ZoneNumTextBox.Show();
            ZoneNumTextBox.UpdateLayout();
            Show();
        }


    }
}
