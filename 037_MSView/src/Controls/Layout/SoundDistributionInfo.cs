/*
 * Wraps one public map from screen position to integer, with no other behavior.
 */
using System.Collections.Generic;
using static Tizen.TV.ScreenOnScreen.Common.MVInfo;

namespace MSView.Controls.Layout
{
    public class SoundDistributionInfo
    {
        /// <summary>
        /// Starts empty; each position holds at most one value.
        /// </summary>
        public Dictionary<MVScreenPosition, int> SDMap = new Dictionary<MVScreenPosition, int>();

        public SoundDistributionInfo()
        { }
    }
}
