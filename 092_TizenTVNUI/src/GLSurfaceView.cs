namespace Tizen.TV.NUI
{
    /// <summary>
    /// A view that an app draws into with GL (Interop.GLSurfaceView); the view itself comes in with
    /// its callers.
    /// </summary>
    public partial class GLSurfaceView
    {
        /// <summary>Draw every frame, or only when a render is requested.</summary>
        public enum RenderMode
        {
            Continuous,
            WhenDirty,
        }
    }
}
