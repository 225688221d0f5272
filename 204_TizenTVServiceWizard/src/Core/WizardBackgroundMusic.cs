using System;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.Wizard.Core
{
    /// <summary>
    /// Plays the wizard's background music (the app's bgm_path) in a loop on the media player
    /// (Interop.MMPlayerAPI) until it is stopped.
    /// </summary>
    internal sealed class WizardBackgroundMusic : Singleton<WizardBackgroundMusic>
    {
        private IntPtr player = IntPtr.Zero;

        /// <summary>
        /// False when there is no path, music already plays, or the player refuses a step.
        /// </summary>
        public bool Create(string path)
        {
            if (string.IsNullOrEmpty(path) || player != IntPtr.Zero)
            {
                return false;
            }

            if (Interop.MMPlayerAPI.player_create(out player) != 0)
            {
                player = IntPtr.Zero;
                return false;
            }

            int ret = Interop.MMPlayerAPI.player_set_uri(player, path);
            if (ret == 0) ret = Interop.MMPlayerAPI.player_set_looping(player, true);
            if (ret == 0) ret = Interop.MMPlayerAPI.player_prepare(player);
            if (ret == 0) ret = Interop.MMPlayerAPI.player_start(player);
            if (ret != 0)
            {
                FSLogger.Error(string.Format("player error : {0}", ret));
                Destroy();
                return false;
            }
            return true;
        }

        public void Destroy()
        {
            if (player == IntPtr.Zero)
            {
                return;
            }

            Interop.MMPlayerAPI.player_stop(player);
            Interop.MMPlayerAPI.player_unprepare(player);
            Interop.MMPlayerAPI.player_destroy(player);
            player = IntPtr.Zero;
        }
    }
}
