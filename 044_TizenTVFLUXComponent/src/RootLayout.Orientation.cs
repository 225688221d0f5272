/*
 * Adds two kinds of notice to the root layout: an event after each layout pass, and portrait or
 * landscape events driven by window resizes. The window's Resized hook is attached lazily, the
 * first time either orientation event gets a handler, and only once. After that, each resize goes
 * to exactly one of the two handler lists, chosen by comparing height and width.
 */
using System;
using Tizen.NUI;

namespace Tizen.TV.FLUX.Component
{
    public partial class RootLayout
    {
        /// <summary>
        /// Carries no data; the event itself is the signal that layout is done.
        /// </summary>
        public class UpdateLayoutFinishedEventArgs : EventArgs
        {
        }

        /// <summary>Raised after each <see cref="UpdateLayout"/> has placed the children.</summary>
        public event EventHandler<UpdateLayoutFinishedEventArgs> UpdateLayoutFinished;

        EventHandler<Window.ResizedEventArgs> portraitHandler;
        EventHandler<Window.ResizedEventArgs> landscapeHandler;
        /// <summary>
        /// Set once the Resized hook is attached and never cleared, so removing every handler
        /// leaves the hook in place, with nothing to call.
        /// </summary>
        bool resizeWatched;

        /// <summary>Raised when the window is resized to portrait (taller than wide).</summary>
        public event EventHandler<Window.ResizedEventArgs> PortraitHandler
        {
            add
            {
                WatchResize();
                portraitHandler += value;
            }
            remove => portraitHandler -= value;
        }

        /// <summary>Raised when the window is resized to landscape.</summary>
        public event EventHandler<Window.ResizedEventArgs> LandscapeHandler
        {
            add
            {
                WatchResize();
                landscapeHandler += value;
            }
            remove => landscapeHandler -= value;
        }

        void WatchResize()
        {
            if (resizeWatched)
            {
                return;
            }
            resizeWatched = true;
            Window.Instance.Resized += (s, e) =>
            {
                // Only a strictly taller window counts as portrait, so a square window such as
                // 1080 by 1080 raises the landscape event.
                if (e.WindowSize.Height > e.WindowSize.Width)
                {
                    portraitHandler?.Invoke(this, e);
                }
                else
                {
                    landscapeHandler?.Invoke(this, e);
                }
            };
        }

        /// <summary>
        /// Called from UpdateLayout after the base pass has placed the children.
        /// </summary>
        void OnUpdateLayoutFinished()
        {
            UpdateLayoutFinished?.Invoke(this, new UpdateLayoutFinishedEventArgs());
        }
    }
}
