/*
 * Builds one membership card: a fixed 49 by 30 unit layout with a themed background, holding a
 * title line above a larger price line, both centred. The strings are set once in the constructor
 * and read back with GetTitle and GetPrice. Dispose releases both text boxes only on explicit
 * disposal.
 */
using Tizen.NUI;
using Tizen.TV.NUI;
using Tizen.TV.FLUX.Component;

namespace Com.Quavilor.TV.ArtApp.UI
{
    using static Com.Quavilor.TV.ArtApp.UI.Popup;
    /// <summary>
    /// PopupMemebershipItem
    /// </summary>
    public class PopupMemebershipItem : Layout
    {
        TextBox titleTextBox = null;
        TextBox priceTextBox = null;
        public PopupMemebershipItem( string title, string price ) : base()
        {
            UnitSize = new UnitSize( 49, 30 );
            ThemeBackgroundColorChip = "CC_Lifestyle_Membership";
            LayoutParam.Align = Aligns.ParentCenterHorizontal;
            // There is a top padding of 6 units and a gap of 3 units. With the 5-unit title and
            // the 9-unit price, the content spans 6 + 5 + 3 + 9 = 23 of the 30 units.
            LayoutParam.Padding.Top = 6;
            LayoutParam.ItemGap = 3;

            titleTextBox = new TextBox("C_TextBoxSingleLine_01")
            {
                UnitSize = new UnitSize(44, 5),
                ThemeTextColorChip = "CC_Basic1100",
                TextWeight = "QuavilorOneUI_700",
                PointSize = Constant.T24,
                HorizontalAlign = HorizontalAlignment.Center,
                VerticalAlign = VerticalAlignment.Center,
                Text = title
            };
            Add( titleTextBox );

            // Uses the title's style, with a taller box and the larger T48 point size.
            priceTextBox = new TextBox("C_TextBoxSingleLine_01")
            {
                UnitSize = new UnitSize(44, 9),
                ThemeTextColorChip = "CC_Basic1100",
                TextWeight = "QuavilorOneUI_700",
                PointSize = Constant.T48,
                HorizontalAlign = HorizontalAlignment.Center,
                VerticalAlign = VerticalAlignment.Center,
                Text = price
            };
            Add( priceTextBox );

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
                ArtLog.D( "Dispose ArtImagePopupCustomArea" );
                UIUtil.DisposeAndErase( ref titleTextBox );
                UIUtil.DisposeAndErase( ref priceTextBox );
            }

            base.Dispose( type );
        }

        public string GetTitle()
        {
            // Reads the text box directly rather than a cached string.
            return titleTextBox.Text;
        }

        public string GetPrice()
        {
            return priceTextBox.Text;
        }
    }
}
