using System;

namespace Tizen.TV.FLUX.Component
{
    public partial class ImageBox
    {
        public class ResourceReadyEventArgs : EventArgs
        {
        }

        /// <summary>
        /// Raised once a new image URL has been taken (see <see cref="ResourceUrl"/>): later, from
        /// the main loop, as the toolkit reports an image it has loaded, so handlers added right
        /// after setting the URL hear of it.
        /// </summary>
        public event EventHandler<ResourceReadyEventArgs> ResourceReady;

        internal void RaiseResourceReady()
        {
            var loaded = new Tizen.NUI.Timer(1);
            loaded.Tick += (sender, e) =>
            {
                if (!disposed)
                {
                    ResourceReady?.Invoke(this, new ResourceReadyEventArgs());
                }
                return false;
            };
            loaded.Start();
        }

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
