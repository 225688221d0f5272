/*
 * Handles ambient-routine deep links. A "notification" extra starts the notification path. Any
 * other extra activates or deactivates the routine named by the deep link's ID, and the main
 * control then starts only if the routine status is active.
 */
namespace Com.Quavilor.TV.ArtApp.UI
{
    internal class RoutineDeeplinkHandler : LaunchDeeplinkHandlerBase
    {
        public override void Invoke(MainControl mainControl, DeepLinkInfo deepLinkInfo, EntranceInfo info)
        {
            ArtLog.E("RoutineDeeplinkHandler");
            if (info.DeepLinkInfo.Extra == "notification")
            {
                mainControl.StartWithNotification(info);
            }
            else
            {
                // Only the exact string "enable" activates; for example, "disable" or null
                // deactivates.
                var IsActive = (info.DeepLinkInfo.Extra == "enable") ? true : false;
                ArtLog.E(string.Format(" routine enable : {0}", IsActive));
                AmbientRoutineControl.Instance.RoutineActivate(info.DeepLinkInfo.ID, IsActive);

                if (AmbientRoutineControl.Instance.RoutineStatus)
                {
                    mainControl.Start(info);
                }
            }
        }
    }
}
