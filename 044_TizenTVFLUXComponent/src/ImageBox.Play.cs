namespace Tizen.TV.FLUX.Component
{
    public partial class ImageBox
    {
        bool imagePlaying;

        /// <summary>Whether an animated image plays (Play/Stop; nothing is drawn).</summary>
        public bool ImagePlaying => imagePlaying;

        /// <summary>Starts an animated image (the page plug-ins' lighting image, 130).</summary>
        public void Play() => imagePlaying = true;

        public void Stop() => imagePlaying = false;
    }
}
