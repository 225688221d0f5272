/*
 * Hosts a USB import list inside a popup's custom area and builds the spoken text for it. The
 * constructor fills an ImportUSBListV from the CustomArea item list. GetTTSString reads the items
 * back through the list's bridge, and SetFocus hands focus to the list. Dispose releases the list
 * only on explicit disposal.
 */
using Tizen.NUI;
using Tizen.TV.NUI;
using Tizen.TV.FLUX.Component;

namespace Com.Quavilor.TV.ArtApp.UI
{
    using static Com.Quavilor.TV.ArtApp.UI.Popup;
    /// <summary>
    /// ImportUSBPopupCustomArea
    /// </summary>
    public class ImportUSBPopupCustomArea : BasePopupCustomArea
    {
        private ImportUSBListV usbList = null;
        public ImportUSBPopupCustomArea( CustomArea data ) : base( data )
        {
            usbList = new ImportUSBListV( null, data.ItemList );
            this.Add( usbList );

            ThemeBackgroundColorChip = "CC_BG210";

            this.UpdateLayout();
        }

        protected override void Dispose( DisposeTypes type )
        {
            if ( this.Disposed )
            {
                return;
            }

            if ( type == DisposeTypes.Explicit )
            {
                UIUtil.DisposeAndErase( ref usbList );
            }

            base.Dispose( type );
        }

        public override string GetTTSString()
        {
            // Returns an empty string when the list field is null or its bridge is not a
            // ListBridge.
            if ( usbList?.GetBridge() is ListBridge bridge )
            {
                int itemCnt = bridge.GetItemCount( 0 );
                string ttsString = string.Empty;

                // For two items named A and B the result is "2, " plus the plural items text, then
                // "A, B, ". A count of one or zero uses the singular text, and an item that is not
                // a SourceItem adds an empty name.
                ttsString += itemCnt.ToString( ) + ", ";

                ttsString += ( itemCnt > 1 ? ArtAppTextResources.Resources.COM_TV_SID_ITEMS : ArtAppTextResources.Resources.COM_ITEM ) + ", ";

                for ( int j = 0; j < itemCnt; j++ )
                {
                    Tizen.TV.Service.SourceList.SourceItem item = bridge.GetItemData( j ) as Tizen.TV.Service.SourceList.SourceItem;
                    ttsString += item?.editName + ", ";
                }

                return ttsString;
            }
            return string.Empty;
        }

        public void SetFocus()
        {
            ArtLog.I( "+" );

            // Focus is requested only when the list field is set.
            if ( usbList != null )
                FocusControl.Instance.SetCurrentFocusView( usbList );
        }
    }
}
