/*
 * Builds the "C_SettingsListCard_03" preset as a single empty vertical layout named "baseLayout"
 * at "1-2". SettingsListCard exposes it as BaseLayout. No "mainText", "mainIconArea" or
 * "componentArea" element is added here.
 */
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using MimeVex.Scene3DMap;
using MimeVex.Settings.Utility;
using MimeVex.Settings.Style;

namespace MimeVex.Settings.SettingsComponent.CustomCard.Preset
{
    internal class SettingsListCardPreset03 : CardPresetBase
    {
        public SettingsListCardPreset03()
        {
            InitializeLayouts();
        }

        private void InitializeLayouts()
        {
            Layout mainLayout = new Layout();
            // Vertical box with defaults: no gap, centered, no padding.
            mainLayout.LayoutParam = MakeLayoutParam(LayoutTypes.Vbox);

            AddToElementTree("1-2", mainLayout, "baseLayout");
        }

        private FluxLayoutParam MakeLayoutParam(LayoutTypes type = LayoutTypes.Hbox, int gap = 0,
           Aligns align = Aligns.Center, int leftRightPadding = 0, int topBottomPadding = 0)
        {
            return new FluxLayoutParam
            {
                type = type,
                ItemGap = gap,
                Align = align,
                Padding =
                {
                    Top = topBottomPadding,
                    Bottom = topBottomPadding,
                    Left = leftRightPadding,
                    Right = leftRightPadding
                }
            };
        }
    }
}
