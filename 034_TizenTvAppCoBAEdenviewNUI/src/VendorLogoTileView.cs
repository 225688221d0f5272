/*
 * A tile view that shows only an image: the bound tile's unfocused icon, sized to the folded
 * sidebar's width and 12 units high. It never takes focus.
 */
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.ViewPlugin.Page;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    /// <summary>The vendor's logo under the sidebar: the logo tile's icon (not focusable).</summary>
    internal class VendorLogoTileView : TileView
    {
        private ImageBox logo;

        public VendorLogoTileView(string presetName) : base(presetName)
        {
            Focusable = false;
            logo = new ImageBox
            {
                Name = "vendorLogo",
                UnitSize = new UnitSize(GUIDef.SIDEBAR_FOLDED_WIDTH, 12)
            };
            Add(logo);
        }

        public override void BindData(TileViewModel data)
        {
            // Falls back to an empty URL when the data or its element is null, before the base
            // binds the data.
            logo.ResourceUrl = data?.CurrentElement?.UnfocusedIcon ?? "";
            base.BindData(data);
        }
    }
}
