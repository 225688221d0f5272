namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    /// <summary>
    /// The blurred picture of the screen the home shows behind its popups: made ready once at
    /// start (nothing is captured here: no picture is drawn).
    /// </summary>
    internal class BlurCapture
    {
        internal static BlurCapture Instance { get; } = new BlurCapture();

        internal bool Initialized { get; private set; }

        internal void Initialize()
        {
            Initialized = true;
        }
    }
}
