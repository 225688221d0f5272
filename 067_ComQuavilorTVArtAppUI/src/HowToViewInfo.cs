/*
 * Answers the abstract ViewInfo flags with literals for one view. No state is held, so the flags
 * never change for an instance.
 */
namespace Com.Quavilor.TV.ArtApp.UI
{
    using DM = Com.Quavilor.TV.ArtApp.DataManagement;

    /// <summary>
    /// Rendering pause, stacking and timeless are true, and background and blueline false, as in
    /// AmbientContentDetailViewInfo.
    /// </summary>
    internal class HowToViewInfo : ViewInfo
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
        /// Forwards the arguments to ViewInfo; omitted ones default to null.
        /// </summary>
        public HowToViewInfo(ViewTypes type, DM.ContentBase categoryInfo = null, DM.ContentBase contentInfo = null, object userData = null)
            : base(type, categoryInfo, contentInfo, userData)
        {
        }
    }
}
