/*
 * Hands a URI to the TV video player application through an app-control launch request, with
 * repeat turned off and a button-hide command in its extra data.
 */
using Tizen.Applications;

namespace Com.Quavilor.TV.ArtApp.UI
{
    class VideoControl
    {
        private VideoControl()
        {
        }

        public static VideoControl Instance { get; } = new VideoControl();
        private static readonly string playerAppId = "org.tizen.video-player-tv";

        /// <summary>
        /// Failures to launch are logged rather than passed to the caller.
        /// </summary>
        public void Play(string uri)
        {
            ArtLog.E("uri = " + uri);
            try
            {
                LaunchPlayer(uri);
            }
            catch (System.Exception error)
            {
                ArtLog.E(error.ToString());
            }
        }

        private void LaunchPlayer(string uri)
        {
            ArtLog.E("uri = " + uri);
            AppControl appControl = new AppControl()
            {
                ApplicationId = playerAppId,
                Uri = uri
            };
            appControl.ExtraData.Add("repeat_option", "repeat_off");
            appControl.ExtraData.Add("player_control_command", "button_hide");

            // Sends the request without waiting for a reply.
            AppControl.SendLaunchRequest(appControl);
        }
    }
}
