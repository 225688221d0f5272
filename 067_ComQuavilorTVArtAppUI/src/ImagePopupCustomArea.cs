/*
 * Shows one image inside a popup's custom area, sized from the CustomArea data and scaled to fit.
 * The constructor builds, adds and lays out the ImageBox once. BindData later changes only the
 * image URL, and Dispose releases the box on explicit disposal before handing off to the base
 * class.
 */
using Tizen.NUI;
using Tizen.TV.NUI;
using Tizen.TV.FLUX.Component;

namespace Com.Quavilor.TV.ArtApp.UI
{
    using static Com.Quavilor.TV.ArtApp.UI.Popup;
    /// <summary>
    /// ImagePopupCustomArea
    /// </summary>
    public class ImagePopupCustomArea : BasePopupCustomArea
    {
        private ImageBox imageBox = null;
        public ImagePopupCustomArea( CustomArea data ) : base( data )
        {
            imageBox = new ImageBox
            {
                Name = "ImageBox",
                UnitSize = data.CustomSize,
                ScaleType = ImageBox.ScaleTypes.Fit
            };
            // Width fits the content while height uses the custom policy, so the unit height from
            // CustomSize decides the box height; CustomSize is 100 by 32 units unless the caller
            // sets it.
            imageBox.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Custom;
            imageBox.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fit;
            Add( imageBox );
            imageBox.ResourceUrl = data.ImageURL;
            imageBox.UpdateLayout();
            this.UpdateLayout();
        }

        protected override void Dispose( DisposeTypes type )
        {
            if ( disposed )
            {
                return;
            }
            if ( type == DisposeTypes.Explicit )
            {
                ArtLog.D( "Dispose ArtImagePopupCustomArea" );
                UIUtil.DisposeAndErase( ref imageBox );
            }
            base.Dispose( type );
        }

        public override void BindData( CustomArea data )
        {
            base.BindData( data );

            // The comparison skips a reload and relayout when the same URL is bound again, for
            // example when BindData is repeated with unchanged data.
            if ( imageBox.ResourceUrl != data.ImageURL )
            {
                imageBox.ResourceUrl = data.ImageURL;
                imageBox.UpdateLayout();
            }
        }
    }
}
