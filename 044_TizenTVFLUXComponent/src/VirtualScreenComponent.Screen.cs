namespace Tizen.TV.FLUX.Component
{
    public partial class VirtualScreenComponent
    {
        /// <summary>While true the screen's app follows the component's animation (the owner switches it off when done).</summary>
        public bool SupportAnimation { get; set; }

        /// <summary>Whether the screen's geometry is reported again on its own when the window is resized.</summary>
        public bool AutoUpdateLayoutWindowResized { get; set; } = true;

        /// <summary>Whether the screen saver (pixel shift) may run over the screen's app.</summary>
        public bool ScreenSaverEnabled { get; set; }

        /// <summary>Whether the screen saver is over the screen now.</summary>
        public bool ScreenSaverVisible { get; private set; }

        /// <summary>Whether the app is shrunk to an icon, and the place and size it is shrunk to (pixels).</summary>
        public bool Iconified { get; private set; }

        public (int X, int Y, int W, int H) IconRect { get; private set; }

        public void HideScreenSaver()
        {
            ScreenSaverVisible = false;
        }

        /// <summary>Shrinks the screen's app to the given place and size (true), or brings it back (false).</summary>
        public void Iconify(bool iconify, int x, int y, int w, int h)
        {
            Iconified = iconify;
            IconRect = iconify ? (x, y, w, h) : (0, 0, 0, 0);
        }
    }
}
