/*
 * Fixes every abstract ViewInfo flag with a literal for one view and carries no data of its own
 * beyond what the base constructor stores.
 */
namespace Com.Quavilor.TV.ArtApp.UI
{
    using DM = Com.Quavilor.TV.ArtApp.DataManagement;

    /// <summary>
    /// All five flags are false, unlike FullScreenVideoViewInfo, which answers true for stacking
    /// and timeless.
    /// </summary>
    internal class FullScreenVideoFinishViewInfo : ViewInfo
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
        /// Passes type, category, content and user data to ViewInfo unchanged.
        /// </summary>
        public FullScreenVideoFinishViewInfo(ViewTypes type, DM.ContentBase categoryInfo = null, DM.ContentBase contentInfo = null, object userData = null)
            : base(type, categoryInfo, contentInfo, userData)
        {
        }
    }
}
