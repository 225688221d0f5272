/*
 * Declares the ViewInfo flags for one view as constants. Since the getters read no fields, the
 * answers cannot vary between instances or over time.
 */
namespace Com.Quavilor.TV.ArtApp.UI
{
    using DM = Com.Quavilor.TV.ArtApp.DataManagement;

    /// <summary>
    /// Reports true for stacking and timeless, and false for background, blueline and rendering
    /// pause.
    /// </summary>
    internal class FullScreenPhotoViewInfo : ViewInfo
    {
        public override bool IsBgNeededView
        {
            get
            {
                return false;
            }
        }

        public override bool IsBluelineView
        {
            get
            {
                return false;
            }
        }

        public override bool IsContentRenderingPauseView
        {
            get
            {
                return false;
            }
        }

        public override bool IsStackableView
        {
            get
            {
                return true;
            }
        }

        public override bool IsTimelessView
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Forwards all four arguments to the base constructor as received.
        /// </summary>
        public FullScreenPhotoViewInfo(ViewTypes type, DM.ContentBase categoryInfo = null, DM.ContentBase contentInfo = null, object userData = null)
            : base(type, categoryInfo, contentInfo, userData)
        {
        }
    }
}
