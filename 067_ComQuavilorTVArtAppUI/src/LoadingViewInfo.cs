/*
 * Fixes the five ViewInfo flags for one view as constants and leaves all stored data to the base
 * class.
 */
namespace Com.Quavilor.TV.ArtApp.UI
{
    using DM = Com.Quavilor.TV.ArtApp.DataManagement;

    /// <summary>
    /// Background is the only flag answered true; stacking, timeless, blueline and rendering pause
    /// are false, as in PopupViewInfo and ToastPopupViewInfo.
    /// </summary>
    internal class LoadingViewInfo : ViewInfo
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
        /// Delegates all four arguments to ViewInfo unchanged.
        /// </summary>
        public LoadingViewInfo(ViewTypes type, DM.ContentBase categoryInfo = null, DM.ContentBase contentInfo = null, object userData = null)
            : base(type, categoryInfo, contentInfo, userData)
        {
        }
    }
}
