/*
 * Fixes the ViewInfo flags for one view as literals and relies on the base class for every stored
 * value.
 */
namespace Com.Quavilor.TV.ArtApp.UI
{
    using DM = Com.Quavilor.TV.ArtApp.DataManagement;

    /// <summary>
    /// Every flag, stacking and timeless included, returns false, the same answers as
    /// BlurImageViewInfo and PowerKeyGuideViewInfo.
    /// </summary>
    internal class DemoScreenViewInfo : ViewInfo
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
        /// Calls the base constructor with all four arguments; omitted ones arrive as null.
        /// </summary>
        public DemoScreenViewInfo(ViewTypes type, DM.ContentBase categoryInfo = null, DM.ContentBase contentInfo = null, object userData = null)
            : base(type, categoryInfo, contentInfo, userData)
        {
        }
    }
}
