/*
 * Adds a single logo image to the base page's logo row. CreateUI adds it after the base tree
 * exists and lays out the root again; Destroy disposes it before the base disposes the row that
 * contains it.
 */
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Com.Quavilor.TV.AmbientFTE.Common;

namespace Com.Quavilor.TV.AmbientFTE.UIView.Pages
{
    class BackgroundPageAmbient : BackgroundPage
    {
        private ImageBox logoImageBox;

        public BackgroundPageAmbient(int numPages, string logoImageURL):
            base(numPages, logoImageURL){}

        public override void Destroy()
        {
            AmbientFTEUtil.DisposeAndErase(ref logoImageBox);
            base.Destroy();
        }

        public override void CreateUI()
        {
            base.CreateUI();

            // 34 by 5 units, loaded from the URL passed to the constructor.
            logoImageBox = new ImageBox()
            {
                Name = "LogoImage",
                UnitSize = new UnitSize(34, 5), // ccp_small_logo_gap + ccp_small_logo_wsize, logo_hsize
                ResourceUrl = logoImageURL
            };
            layout1_2_1.Add(logoImageBox);
            layout1.UpdateLayout();
        }


    }
}
