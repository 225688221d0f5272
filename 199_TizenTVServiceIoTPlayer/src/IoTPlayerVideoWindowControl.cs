/*
 * Connects the player's video output to a window: SetEcoreWindowHandle binds the native display to
 * a window handle and sets a display mode, and SetDisplayArea sets the render rectangle. Both run
 * under the player's lock and report failures through the error factory.
 */
using System;

namespace Tizen.TV.Service.IoTPlayer
{
    /// <summary>
    /// Implementation for video window configuration API
    /// </summary>
    internal partial class IoTPlayer
    {
        /// <inheritdoc/>
        public void SetEcoreWindowHandle(IntPtr handle)
        {
            lock (_mutex)
            {
                CheckDisposed();
                // Two native calls in a fixed order with literal arguments; if setting the display
                // fails, the display mode is not set.
                int ret = _native.SetDisplay(_handle, 2, handle);
                if (ret != (int)IoTPlayerError.None)
                {
                    IoTPlayerErrorFactory.ThrowException(ret, "Failed to set display");
                }
                ret = _native.SetDisplayMode(_handle, 5);
                if (ret != (int)IoTPlayerError.None)
                {
                    IoTPlayerErrorFactory.ThrowException(ret, "Failed to set display");
                }
            }
        }

        /// <inheritdoc/>
        public void SetDisplayArea(int x, int y, int w, int h)
        {
            lock (_mutex)
            {
                CheckDisposed();
                // The coordinates are passed unchanged; nothing here checks that w and h are
                // positive.
                int ret = _native.SetRenderRectangle(_handle, x, y, w, h);
                if (ret != (int)IoTPlayerError.None)
                {
                    IoTPlayerErrorFactory.ThrowException(ret, "Failed to set render rectangle the IoT player");
                }
            }
        }
    }
}
