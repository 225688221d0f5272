namespace Tizen.TV.NUI
{
    /// <summary>
    /// A GL window of the TV (Interop.GLWindow); the window itself comes in with its callers.
    /// </summary>
    public partial class TVGLWindow
    {
        /// <summary>The state of a window transition effect that the server reports.</summary>
        public enum TransitionEffectState
        {
        }

        /// <summary>The type of a window transition effect that the server reports.</summary>
        public enum TransitionEffectType
        {
        }
    }
}
