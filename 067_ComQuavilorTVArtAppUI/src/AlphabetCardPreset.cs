/*
 * Element-tree template for AlphabetCard: a centered linear layout holding one single-line text
 * box whose weight changes with the card's state.
 */
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace Com.Quavilor.TV.ArtApp.UI
{
    class AlphabetCardPreset : CardPresetBase
    {
        public AlphabetCardPreset()
        {
            Layout root = new Layout(LayoutTypes.Linear)
            {
                UnitSize = GUIDefines.AlphabetCardItemSize
            };
            root.LayoutParam.ItemGap = 0;
            root.LayoutParam.Align = Aligns.Center;
            AddToElementTree("1-2", root);

            TextBox textBox = CreateTextBox("C_TextBoxSingleLine_01", "CP_Lifestyle_Index", Constant.T20, "QuavilorOneUI_400", Tizen.NUI.VerticalAlignment.Center, Tizen.NUI.HorizontalAlignment.Center);
            textBox.LayoutParam.WidthResizePolicy = ResizePolicyTypes.UseNaturalSize;
            textBox.LayoutParam.HeightResizePolicy = ResizePolicyTypes.UseNaturalSize;
            // Focused text is drawn heaviest, selected text in between, and basic text lightest.
            textBox.UpdateStateProperty(StateUtility.Basic, "TextWeight", "QuavilorOneUI_400");
            textBox.UpdateStateProperty(StateUtility.Focused, "TextWeight", "QuavilorOneUI_600");
            textBox.UpdateStateProperty(StateUtility.Selected, "TextWeight", "QuavilorOneUI_500");
            // The name ArtAlphabet is the key AlphabetCard passes to GetElement, so both strings
            // must stay equal.
            AddToElementTree("1-2-1", textBox, "ArtAlphabet");
        }
    }
}
