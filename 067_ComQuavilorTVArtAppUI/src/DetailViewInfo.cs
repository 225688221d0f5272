/*
 * Supplies constant answers to the five abstract ViewInfo flags for one view. Nothing is computed,
 * so each instance reports identical flags.
 */
namespace Com.Quavilor.TV.ArtApp.UI
{
    using DM = Com.Quavilor.TV.ArtApp.DataManagement;

    /// <summary>
    /// Stacking and timeless are true; background, blueline and rendering pause are false, matching
    /// GridViewInfo and FolderViewInfo.
    /// </summary>
    internal class DetailViewInfo : ViewInfo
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
        /// Only forwards to ViewInfo, which stores type, category, content and user data.
        /// </summary>
        public DetailViewInfo(ViewTypes type, DM.ContentBase categoryInfo = null, DM.ContentBase contentInfo = null, object userData = null)
            : base(type, categoryInfo, contentInfo, userData)
        {
        }
    }
}
