using Tizen.NUI;

namespace Tizen.TV.FLUX
{
    public partial class GLSurfaceView
    {
        /// <summary>How the GL content is fitted to the window: to the device's long side.</summary>
        public enum GLContentResizeMode
        {
            DeviceFitInLongside,
        }

        Timer synchronizedUpdateTimer;

        /// <summary>How the GL content follows the window's size (kept).</summary>
        public GLContentResizeMode GLContentResizingMode { get; set; }

        /// <summary>Whether the window waits for the renderer to end a synchronized update.</summary>
        public bool IsSynchronizedUpdating => synchronizedUpdateTimer != null;

        /// <summary>
        /// The window holds its next change (a turn, a resize) until the renderer has drawn for it
        /// and called <see cref="GLSurfaceViewBaseRenderer.EndSynchronizedUpdate"/>, or until
        /// <paramref name="timeoutMilliseconds"/> have passed.
        /// </summary>
        public void StartSynchronizedUpdate(int timeoutMilliseconds)
        {
            synchronizedUpdateTimer?.Stop();
            synchronizedUpdateTimer = new Timer((uint)timeoutMilliseconds);
            synchronizedUpdateTimer.Tick += (sender, e) =>
            {
                FluxLogger.Info("Synchronized update timed out");
                synchronizedUpdateTimer = null;
                return false;
            };
            synchronizedUpdateTimer.Start();
            FluxLogger.Info("Synchronized update started");
        }

        internal void EndSynchronizedUpdate()
        {
            if (synchronizedUpdateTimer == null)
            {
                return;
            }
            synchronizedUpdateTimer.Stop();
            synchronizedUpdateTimer = null;
            FluxLogger.Info("Synchronized update ended");
        }
    }
}
