using System;

namespace Tizen.TV.FLUX.Component
{
    public partial class ImageBox
    {
        public class ResourceReadyEventArgs : EventArgs
        {
        }

        /// <summary>Raised when a new image URL has been taken (see <see cref="ResourceUrl"/>).</summary>
        public event EventHandler<ResourceReadyEventArgs> ResourceReady;

        internal void RaiseResourceReady() => ResourceReady?.Invoke(this, new ResourceReadyEventArgs());

        /// <summary>Drops the box's background colour and image.</summary>
        public void ClearBackground()
        {
            BackgroundColor = Tizen.NUI.Color.Transparent;
            BackgroundImage = "";
            ThemeBackgroundColorChip = null;
            ThemeBackgroundColorPreset = null;
        }
    }
}
