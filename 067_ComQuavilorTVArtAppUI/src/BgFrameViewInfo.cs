/*
 * Overrides the five abstract ViewInfo flags with constants for one view and adds no members
 * beyond them and a forwarding constructor.
 */
namespace Com.Quavilor.TV.ArtApp.UI
{
    using DM = Com.Quavilor.TV.ArtApp.DataManagement;

    /// <summary>
    /// Stacking is the single flag this type answers true; background, blueline, rendering pause
    /// and timeless all return false.
    /// </summary>
    internal class BgFrameViewInfo : ViewInfo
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
                return false;
            }
        }

        /// <summary>
        /// Hands type, category, content and user data to ViewInfo as given.
        /// </summary>
        public BgFrameViewInfo(ViewTypes type, DM.ContentBase categoryInfo = null, DM.ContentBase contentInfo = null, object userData = null)
            : base(type, categoryInfo, contentInfo, userData)
        {
        }
    }
}
