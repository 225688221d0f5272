/*
 * Declares constant ViewInfo flags for one view. No field or computation is involved, so the
 * answers hold for every instance.
 */
namespace Com.Quavilor.TV.ArtApp.UI
{
    using DM = Com.Quavilor.TV.ArtApp.DataManagement;

    /// <summary>
    /// Background and stacking are true; blueline, rendering pause and timeless are false. No other
    /// class here combines background with stacking.
    /// </summary>
    internal class QuickInfoViewInfo : ViewInfo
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
        /// Forwards its arguments to the base constructor unchanged.
        /// </summary>
        public QuickInfoViewInfo(ViewTypes type, DM.ContentBase categoryInfo = null, DM.ContentBase contentInfo = null, object userData = null)
            : base(type, categoryInfo, contentInfo, userData)
        {
        }
    }
}
