/*
 * Supplies fixed flag answers for one kind of view on top of ViewInfo. It adds no state, so every
 * instance reports the same five flags whatever values it was built with.
 */
namespace Com.Quavilor.TV.ArtApp.UI
{
    using DM = Com.Quavilor.TV.ArtApp.DataManagement;

    /// <summary>
    /// Answers true for rendering pause, stacking and timelessness, and false for background and
    /// blueline.
    /// </summary>
    internal class AmbientContentDetailViewInfo : ViewInfo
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
                return true;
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
        /// Passes all four arguments straight to ViewInfo.
        /// </summary>
        public AmbientContentDetailViewInfo(ViewTypes type, DM.ContentBase categoryInfo = null, DM.ContentBase contentInfo = null, object userData = null)
            : base(type, categoryInfo, contentInfo, userData)
        {
        }
    }
}
