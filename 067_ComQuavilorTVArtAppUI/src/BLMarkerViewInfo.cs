/*
 * Declares constant ViewInfo flags for one view. Each getter returns a literal and the constructor
 * only forwards its arguments, so the class holds nothing of its own.
 */
namespace Com.Quavilor.TV.ArtApp.UI
{
    using DM = Com.Quavilor.TV.ArtApp.DataManagement;

    /// <summary>
    /// True for blueline and stacking, false for the other three flags.
    /// </summary>
    internal class BLMarkerViewInfo : ViewInfo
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
                return true;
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
        /// Optional arguments default to null and are stored by ViewInfo unchanged.
        /// </summary>
        public BLMarkerViewInfo(ViewTypes type, DM.ContentBase categoryInfo = null, DM.ContentBase contentInfo = null, object userData = null)
            : base(type, categoryInfo, contentInfo, userData)
        {
        }
    }
}
