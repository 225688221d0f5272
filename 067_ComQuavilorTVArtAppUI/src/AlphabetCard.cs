/*
 * Card showing one alphabet label: it builds its element tree from AlphabetCardPreset, finds the
 * text box named ArtAlphabet there, and exposes that box's text through AlphabetText.
 */
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.NUI.BaseComponents;

namespace Com.Quavilor.TV.ArtApp.UI
{
    class AlphabetCard : Card
    {
        private TextBox alphabet;

        public AlphabetCard() : base(typeof(AlphabetCardPreset).Name)
        {
            alphabet = GetElement("ArtAlphabet") as TextBox;
            ThemeBackgroundColorPreset = "CP_Plane200A";
            UnitSize = GUIDefines.AlphabetCardItemSize;
            // Focus enlarges the card to 1.2 times in width and height, with depth unchanged.
            UpdateStateProperty(StateUtility.Focused, "Scale", new Vector3(1.2f, 1.2f, 1f));
        }

        protected override void Dispose(DisposeTypes type)
        {
            if (Disposed)
            {
                return;
            }
            alphabet = null;
            base.Dispose(type);
        }

        public string AlphabetText
        {
            get
            {
                // Returns null once Dispose has cleared the field.
                if (alphabet == null)
                {
                    return null;
                }
                return alphabet.Text;
            }
            set
            {
                alphabet.Text = value;
            }
        }
    }
}
