/*
 * Shared base classes for the app's cards: CardBase fixes the card style, and CardPresetBase adds
 * a helper that presets use to build styled text boxes.
 */
using System;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.NUI.BaseComponents;

namespace Com.Quavilor.TV.ArtApp.UI
{
    class CardBase : Card
    {
        public CardBase() : base("C_Card_01")
        {
        }
    }

    class CardPresetBase : Tizen.TV.FLUX.Component.CardPresetBase
    {
        protected TextBox CreateTextBox(string textBoxStyle, string textColor, int pointSize, string textWeight, Tizen.NUI.VerticalAlignment vAlign = Tizen.NUI.VerticalAlignment.Center, Tizen.NUI.HorizontalAlignment hAlign = Tizen.NUI.HorizontalAlignment.Begin, int overflowOption = 1)
        {
            TextBox textBox = new TextBox(textBoxStyle);
            textBox.VerticalAlign = vAlign;
            textBox.HorizontalAlign = hAlign;
            textBox.PointSize = pointSize;
            textBox.TextWeight = textWeight;
            textBox.OverflowOption = overflowOption;
            // The color name's prefix picks the theme slot: "CC..." sets a color chip and "CP..."
            // sets a color preset, so "CP_Info190" goes to ColorPreset.
            if (textColor.StartsWith("CC"))
            {
                textBox.ThemeColor["TextColor"].ColorChip = textColor;
            }
            else if (textColor.StartsWith("CP"))
            {
                textBox.ThemeColor["TextColor"].ColorPreset = textColor;
            }
            else
            {
                // Any other prefix is only logged; the text box is still returned, but without a
                // theme text color.
                ArtLog.Exception(new Exception("Wrong textColor Value " + textColor));
            }
            return textBox;
        }
    }
}
