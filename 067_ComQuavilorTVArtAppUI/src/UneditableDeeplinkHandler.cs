/*
 * Launches the saved full-screen content in uneditable mode from a deep link. It reads the saved
 * full-screen info from the data layer and tags the request with a mode of "uneditable" or
 * "uneditable_tlog". For tlog deep links it also records how the content cycle was entered. The
 * entry kind is judged first from the deep link's extra and then from the caller app id.
 */
using System;
using System.Collections.Generic;
using Com.Quavilor.TV.ArtApp.DataManagement;
using static Com.Quavilor.TV.ArtApp.DataManagement.Config;

namespace Com.Quavilor.TV.ArtApp.UI
{
    /// <summary>
    /// Launches the art content for Uneditable mode
    /// </summary>
    internal class UneditableDeeplinkHandler : LaunchDeeplinkHandlerBase
    {
        public override void Invoke(MainControl mainControl, DeepLinkInfo deepLinkInfo, EntranceInfo info)
        {
            ArtLog.E("UneditableDeeplinkHandler");

            DataAPI.GetFullScreenInfoAtUnEditableMode(out SaveFullScreen fs, out bool isCatOfLastContentIsGA);

            // With no saved content there is nothing to show, so the failure is raised to the
            // caller.
            if (fs == null)
            {
                throw new Exception("Failed to launch by Uneditable Mode");
            }

            var additionalInfo = new Dictionary<string, string>();
            // ContentType must be non-null here because Equals is called on it.
            if (info.DeepLinkInfo.ContentType.Equals("tlog"))
            {
                additionalInfo.Add("mode", "uneditable_tlog");
                // An unmatched caller is recorded as UNCLASSIFIED, not as the OTHER_APP value the
                // helper sets when it returns false.
                if (!TryGetTlogEnterTypeByCallerAppID(info, MainControlData.ReturnData.CallerAppID, out var enterType))
                {
                    enterType = TlogEnterByTypes.UNCLASSIFIED;
                }
                VconfKeyUtil.SetTlogContentCycle(new TlogContentCycleInfo(enterType, TlogExitByTypes.UNCLASSIFIED));
            }
            else
            {
                additionalInfo.Add("mode", "uneditable");
            }

            // No category is passed, so the request carries only the saved content.
            var scInfo = new RequestFullScreen(null, fs.Content, FullScreenRequester.DEEPLINK,
                RequestFullScreenType.DEEPLINK, string.Empty, additionalInfo);

            mainControl.StartWithLaunchContent(info, scInfo);
        }

        /// <summary>
        /// An extra of "workspace" or "csfs" takes precedence over the caller id; for example, an
        /// extra of "csfs" with any caller gives CSFS. Returns false only when neither the extra
        /// nor the caller matches.
        /// </summary>
        private bool TryGetTlogEnterTypeByCallerAppID(EntranceInfo ent, string callerAppID, out TlogEnterByTypes enterType)
        {
            if (ent != null && ent.DeepLinkInfo?.Extra != null)
            {
                string extra = ent?.DeepLinkInfo?.Extra;
                if (extra.Equals("workspace"))
                {
                    enterType = TlogEnterByTypes.WORK_SPACE;
                    return true;
                }
                else if (extra.Equals("csfs"))
                {
                    enterType = TlogEnterByTypes.CSFS;
                    return true;
                }
            }

            if (callerAppID == "com.quavilor.tv.coba.pconscreen")
            {
                enterType = TlogEnterByTypes.WORK_SPACE;
                return true;
            }
            else if (callerAppID == Define.ApplicationID.CSFSApp)
            {
                enterType = TlogEnterByTypes.CSFS;
                return true;
            }
            enterType = TlogEnterByTypes.OTHER_APP;
            return false;
        }
    }
}
