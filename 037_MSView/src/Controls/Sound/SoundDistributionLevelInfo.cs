/*
 * Holds one integer value per screen position in a publicly writable dictionary.
 */
using System.Collections.Generic;
using static Tizen.TV.ScreenOnScreen.Common.MVInfo;

namespace MSView.Controls.Sound
{
    public class SoundDistributionLevelInfo
    {
        /// <summary>
        /// Starts empty, and each position key holds at most one value.
        /// </summary>
        public Dictionary<MVScreenPosition, int> SDLevelMap = new Dictionary<MVScreenPosition, int>();
    }
}
