// Written for the tiles that ask it before they start something (019's remote workspace, 080's
// multi-view tiles), which call it and hold no copy of it; modelled on Ziggo beside it.
using System;
using Tizen.TV.Broadcast.TVService;
using Tizen.TV.Broadcast.TVService.Types;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core.Util
{
    /// <summary>
    /// While the TV service holds the Valsalin child lock (not temporarily unblocked), nothing may
    /// start from a tile: the components ask ShowPopup first and stop when it answers true.
    /// </summary>
    public static class Valsalin
    {
        /// <summary>
        /// True when the TV service reports the child lock on (IRatingUtil
        /// FlagTempUnblockedValsalinChildLock): the user is told so in a toast. False otherwise,
        /// also when the TV service does not answer, and the caller goes on.
        /// </summary>
        public static bool ShowPopup()
        {
            bool childLocked = false;
            try
            {
                using (var ratingUtil = TVServiceAPI.Instance().CreateRatingUtil(Profile.Main))
                {
                    if (ratingUtil.FlagTempUnblockedValsalinChildLock(ref childLocked) != 0)
                    {
                        return false;
                    }
                }
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
                return false;
            }

            if (!childLocked)
            {
                return false;
            }

            FSLogger.Info("Valsalin child lock is on");
            new ToastPopup(ResourceHelper.Text("TV_SID_EDEN_CANOV_PARENTAL_LOCK_SETTINGS")).Show();
            return true;
        }
    }
}
