namespace Tizen.TV.FLUX
{
    /// <summary>
    /// The base of a renderer that draws into a <see cref="GLSurfaceView"/>: set up with the
    /// surface's size, drawn a frame at a time, ended with the surface. A renderer ends a
    /// synchronized update its view started (<see cref="GLSurfaceView.StartSynchronizedUpdate"/>)
    /// once it has drawn the frame the window waits for.
    /// </summary>
    public abstract class GLSurfaceViewBaseRenderer : IGLSurfaceViewRenderer
    {
        GLSurfaceView view;

        public abstract void Initialize(uint width, uint height);

        public abstract void Draw();

        public abstract void Terminate();

        /// <summary>Ends the synchronized update of the view this renderer draws into.</summary>
        public void EndSynchronizedUpdate()
        {
            view?.EndSynchronizedUpdate();
        }

        internal void AttachTo(GLSurfaceView surface)
        {
            view = surface;
        }
    }
}
