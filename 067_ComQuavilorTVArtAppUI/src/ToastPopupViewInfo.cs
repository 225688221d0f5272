/*
 * Fixes each abstract ViewInfo flag with a constant for one view. The constructor only delegates,
 * so the class holds no state of its own.
 */
namespace Com.Quavilor.TV.ArtApp.UI
{
    using DM = Com.Quavilor.TV.ArtApp.DataManagement;

    /// <summary>
    /// Background is true and the other four flags false, the same answers as PopupViewInfo.
    /// </summary>
    internal class ToastPopupViewInfo : ViewInfo
    {
        public override bool IsBgNeededView
        {
            get
            {
                return true;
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
                return false;
            }
        }

        public override bool IsTimelessView
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Arguments reach ViewInfo unchanged, with null for any left out.
        /// </summary>
        public ToastPopupViewInfo(ViewTypes type, DM.ContentBase categoryInfo = null, DM.ContentBase contentInfo = null, object userData = null)
            : base(type, categoryInfo, contentInfo, userData)
        {
        }
    }
}
