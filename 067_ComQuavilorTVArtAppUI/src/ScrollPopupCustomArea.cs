/*
 * Shows long text from CustomArea.LongScript in a popup's custom area, in a text area that cannot
 * take focus. Scrolling is driven from outside through ScrollText, which accepts only "Up" or
 * "Down". GetTTSString returns the same text for speech. Dispose releases the text area on
 * explicit disposal.
 */
using Tizen.NUI;
using Tizen.TV.NUI;
using Tizen.TV.FLUX.Component;

namespace Com.Quavilor.TV.ArtApp.UI
{
    using static Com.Quavilor.TV.ArtApp.UI.Popup;
    /// <summary>
    /// ScrollPopupCustomArea
    /// </summary>
    public class ScrollPopupCustomArea : BasePopupCustomArea
    {
        TextArea textArea = null;
        public ScrollPopupCustomArea( CustomArea data ) : base( data )
        {
            textArea = new TextArea("C_TextArea_02")
            {
                Text = data.LongScript,
                ScrollType = TextArea.ScrollTypes.None,
                Padding = new Extents(2, 0, 0, 0)
            };
            // Kept out of focus navigation, so scrolling happens only through ScrollText.
            textArea.Focusable = false;

            textArea.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fit;
            textArea.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fit;

            // The text element may be null, so the point size is set only when it exists.
            var textElement = textArea.GetTextElement();
            if (textElement != null)
            {
                textElement.PointSize = Constant.T28;
            }

            Add( textArea );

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
                ArtLog.D( "Dispose ArtScrollPopupCustomArea" );
                UIUtil.DisposeAndErase( ref textArea );
            }

            base.Dispose( type );
        }

        public void ScrollText(string direction)
        {
            ArtLog.I("Direction : " + direction);

            // Any other value, including null or other casing such as "up", is logged and then
            // ignored.
            if (direction != "Up" && direction != "Down")
                return;

            textArea.ScrollText(direction);
        }
        public override string GetTTSString()
        {
            // Returns null when the text area field is null.
            return textArea?.Text;
        }
    }
}
