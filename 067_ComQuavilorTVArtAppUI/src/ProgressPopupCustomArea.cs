/*
 * Shows a wide progress bar in a popup's custom area, with a range of 0 to 100 and its value taken
 * from CustomArea.CurrentProgress. The constructor sizes the area from CustomSize, adds the bar,
 * and then calls BindData. This way the first value takes the same path as later updates. Dispose
 * releases the bar on explicit disposal.
 */
using Tizen.NUI;
using Tizen.TV.NUI;
using Tizen.TV.FLUX.Component;

namespace Com.Quavilor.TV.ArtApp.UI
{
    using static Com.Quavilor.TV.ArtApp.UI.Popup;
    /// <summary>
    /// ProgressPopupCustomArea
    /// </summary>
    internal class ProgressPopupCustomArea : BasePopupCustomArea
    {
        private ProgressBarWide progressBarWide = null;
        public ProgressPopupCustomArea( CustomArea data ) : base( data )
        {
            this.UnitSize = new UnitSize( data.CustomSize.Width, data.CustomSize.Height );
            this.LayoutParam.Padding.Top = 2;

            progressBarWide = new ProgressBarWide("C_ProgressBarWide_01")
            {
                UnitSize = new UnitSize( 48 , 6 ),
                MinValue = 0,
                MaxValue = 100
            };
            Add( progressBarWide );

            // The bar must exist before this call because BindData writes to it; calling it
            // earlier would dereference a null field.
            BindData( data );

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
                ArtLog.D( "Dispose ArtProgressPopupCustomArea" );

                UIUtil.DisposeAndErase( ref progressBarWide );

            }
            base.Dispose( type );
        }

        public override void BindData( CustomArea data )
        {
            base.BindData( data );

            // The value is passed as given; a CurrentProgress of 40 fills 40 percent of the 0 to
            // 100 range.
            progressBarWide.CurrentValue = data.CurrentProgress;
            progressBarWide.UpdateLayout();
        }
    }
}
