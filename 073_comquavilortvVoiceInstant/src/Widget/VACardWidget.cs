/*
 * Defines a card whose icon and text are looked up by element key after the base Card builds its
 * preset and are exposed as properties, plus preset classes that register an ImageBox under
 * "1-2-1", a TextBox under "1-2-2" named "text", and a frame layout under "1-2". The keys
 * VACardWidget looks up are the ones these preset classes register, so the card's properties reach
 * those two elements.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using VoiceInstantTextResources;

namespace com.quavilor.tv.VoiceInstant.Widget
{
    public class VACardWidget : Card
    {
        TextBox VAText;
        ImageBox VAImage;

        public VACardWidget(string preset = "C_VerticalCard_01") : base(preset)
        {
            Initialize();
        }

        public VACardWidget(string preset, bool isUIPlateSharing) : base(preset, isUIPlateSharing)
        {
            Initialize();
        }
        protected override void Dispose(DisposeTypes type)
        {
            // Returns early once disposed is set, so a repeated call neither clears the fields nor
            // reaches base.Dispose again.
            if (disposed)
            {
                return;
            }

            VAText = null;
            VAImage = null;

            base.Dispose(type);
        }

        public string ImageFilePath
        {
            get
            {
                return VAImage == null ? null : VAImage.ResourceUrl;
            }
            set
            {
                if (VAImage != null)
                {
                    VAImage.ResourceUrl = value;
                }
            }
        }

        public string Text
        {
            get
            {
                return VAText?.Text;
            }
            set
            {
                VAText.Text = value;
            }
        }

        public bool TextOverflowOption
        {
            set
            {
                if (VAText != null)
                {
                    // Maps true to overflow option 5 and false to 1; there is no getter, and
                    // nothing happens without a text element.
                    VAText.OverflowOption = value ? 5 : 1;
                }
            }
        }

        private void Initialize()
        {
            // If the preset lacks either key the field stays null: ImageFilePath then reads null
            // and ignores writes, and the Text getter returns null.
            VAImage = GetElement("1-2-1") as ImageBox;
            VAText = GetElement("text") as TextBox;
        }
    }

    /////// Create custom  preset
    class VAVerticalCardPreset : VACardCustomPresetBase
    {
        public VAVerticalCardPreset()
        {
            // The base constructor runs first, so the icon and text entries are added to the
            // element tree before this frame layout at "1-2".
            Layout bodyLayout = new Layout(LayoutTypes.Frame);
            bodyLayout.LayoutParam.Align = Aligns.Middle;
            bodyLayout.LayoutParam.ItemGap = 2;

            AddToElementTree("1-2", bodyLayout);
        }
    }

    class VACardCustomPresetBase : CardPresetBase
    {
        public VACardCustomPresetBase()
        {
            VoiceInstantLogger.E();
            // Icon
            ImageBox leftIcon = new ImageBox()
            {
                UnitSize = new UnitSize(9, 9)
            };
            AddToElementTree("1-2-1", leftIcon);

            // Create Text
            TextBox bodyText = this.CreateTextBox("C_TextBoxSingleLine_01", "CP_Info1100", Constant.T28, "QuavilorOneUI_500");  
            bodyText.UnitSize = new UnitSize(39, 6);

            AddToElementTree("1-2-2", bodyText, "text");
            VoiceInstantLogger.E();
        }

        private TextBox CreateTextBox(string textBoxStyle, string colorPreset, int pointSize, string textWeight)
        {
            // Text is centered both vertically and horizontally, with style, color preset, point
            // size and weight taken from the arguments.
            return new TextBox(textBoxStyle)
            {
                VerticalAlign = Tizen.NUI.VerticalAlignment.Center,
                HorizontalAlign = Tizen.NUI.HorizontalAlignment.Center,
                ThemeTextColorPreset = colorPreset,
                PointSize = pointSize,
                TextWeight = textWeight
            };
        }
    }
}
