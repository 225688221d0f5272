/*
 * Stores the content app's background music state in the memory/ambientscreen/musicplay_status
 * vconf key as an integer.
 */
using Tizen.Applications;
using Com.Quavilor.TV.ArtApp.DataManagement;

namespace Com.Quavilor.TV.ArtApp.UI
{
    internal class ReceivedMusicPlayStatusChangedMessage : ReceivedMessageHandlerBase
    {
        public ReceivedMusicPlayStatusChangedMessage(string type, Bundle message) : base(type, message) { }

        public override void Invoke()
        {
            // Only "MusicPlay" maps to Play; every other type string, including MusicStop, stores
            // Stop.
            BackgroundMusicStatus status = MessageType == "MusicPlay" ? BackgroundMusicStatus.Play : BackgroundMusicStatus.Stop;

            VconfKeyUtil.SetVconfInt("memory/ambientscreen/musicplay_status", (int)status);
        }
    }
}
