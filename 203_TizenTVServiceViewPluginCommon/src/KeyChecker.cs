using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.ViewPlugin.Common
{
    /// <summary>
    /// The home's record of the remote that gave the last key; it travels with a selection to the
    /// BP app (SocketClient, IPCManager), which reads it as the selection's RemoteType.
    /// </summary>
    public class KeyChecker : Singleton<KeyChecker>
    {
        private KeyChecker()
        {
        }

        public RemoteType LastInputRemoteType { get; set; } = RemoteType.Standard;

        /// <summary>
        /// Whether a key press waits that the window has not been given yet (the home then breaks
        /// off its long work so the key is handled first). Keys reach the window as they come
        /// here, so none waits.
        /// </summary>
        public bool CheckNotArrivedKeyEvent()
        {
            return false;
        }
    }
}
