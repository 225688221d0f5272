using System;

namespace Tizen.TV.FLUX
{
    /// <summary>
    /// A FLUX view that shows a video player's frames as an image (the player renders into it;
    /// drawn by the platform, not here). It keeps the player it was given.
    /// </summary>
    public partial class VideoImageView : FluxView
    {
        /// <summary>The kind of player (its type name) and its native handle; null/zero when none is set.</summary>
        public string PlayerType { get; private set; }

        public IntPtr PlayerHandle { get; private set; }

        public void SetPlayerHandle(Type playerType, IntPtr playerHandle)
        {
            PlayerType = playerType?.FullName;
            PlayerHandle = playerHandle;
        }

        public void UnSetPlayerHandle()
        {
            PlayerType = null;
            PlayerHandle = IntPtr.Zero;
        }
    }
}
