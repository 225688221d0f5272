/*
 * Fills the base page's logo row with a small image followed by a line of logo text. Both are
 * added after base.CreateUI builds the row, and then the root is laid out again. Destroy disposes
 * both before the base disposes the row.
 */
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Com.Quavilor.TV.AmbientFTE.Common;

namespace Com.Quavilor.TV.AmbientFTE.UIView.Pages
{
    class BackgroundPageArt : BackgroundPage
    {
        /// <summary>
        /// Text shown beside the logo image; it is held until CreateUI.
        /// </summary>
        private string logoText;

        private ImageBox logoImageBox;
        private TextBox logoTextBox;

        public BackgroundPageArt(int numPages, string logoImageURL, string logoText) :
            base(numPages, logoImageURL)
        {
            this.logoText = logoText;
        }

        public override void Destroy()
        {
            AmbientFTEUtil.DisposeAndErase(ref logoImageBox);
            AmbientFTEUtil.DisposeAndErase(ref logoTextBox);
            base.Destroy();
        }

        public override void CreateUI()
        {
            base.CreateUI();

            // 5 by 7 units, scaled with INSIDE, loaded from the constructor's URL.
            logoImageBox = new ImageBox()
            {
                Name = "LogoImage",
                UnitSize = new UnitSize(5, 7), // 0 + art gap, art_hsize
                ResourceUrl = logoImageURL,
                ScaleType = ImageBox.ScaleTypes.INSIDE
            };

            // Single-line box 64 units wide with the same 7-unit height as the image,
            // begin-aligned and vertically centered.
            logoTextBox = new TextBox("C_TextBoxSingleLine_01")
            {
                Name = "LogoText",
                UnitSize = new UnitSize(64, 7), // exapandsion_ccp_width_max
                Text = logoText,
                PointSize = Constant.T36,
                ThemeTextColorChip = "CC_Basic1100",
                TextWeight = "QuavilorOneUI_700",
                HorizontalAlign = HorizontalAlignment.Begin,
                VerticalAlign = VerticalAlignment.Center,
                OverflowOption = 2
            };
           	

            // The order of adding sets the left-to-right order in the horizontal row: image first,
            // then text.
            layout1_2_1.Add(logoImageBox);
            layout1_2_1.Add(logoTextBox);
            layout1.UpdateLayout();
        }
    }
}
