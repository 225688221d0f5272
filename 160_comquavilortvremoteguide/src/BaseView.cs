namespace com.quavilor.tv.remoteguide
{
    /// <summary>
    /// Base for views placed in a FLUX template. Every lifecycle method is a no-op by default so
    /// subclasses override only what they need.
    /// </summary>
    public abstract class BaseView : System.IDisposable
    {
        /// <summary>
        /// parent 
        /// </summary>            
        protected Tizen.TV.FLUX.Component.Template mParent;

        /// <summary>
        /// Constructor
        /// </summary>
        protected BaseView(Tizen.TV.FLUX.Component.Template parent)
        {
            // The parent template supplies the area layouts that subclasses add items to.
            mParent = parent;
        }

        /// <summary>
        /// Creates GUI of the view
        /// </summary>
        public virtual void Create()
        {
            //Empty Create
        }

        /// <summary>
        /// Shows the view
        /// </summary>
        public virtual void Show()
        {
            //Empty Show 
        }

        /// <summary>
        /// Hides the view
        /// </summary>
        public virtual void Hide()
        {
            //Empty Hide 
        }

        /// <summary>
        /// Post-process window resizing
        /// with new resolution scale factor.
        /// </summary>
        /// <param name="w">New width.</param>
        /// <param name="h">New height.</param>
        public virtual void WindowResized(int w, int h)
        {
            // do nothing
        }

        /// <summary>
        /// Get tts string
        /// </summary>
        public virtual string GetTtsString()
        {
            // do nothing
            return "";
        }

        /// <summary>
        /// Dispose resources
        /// </summary>
        public virtual void Dispose()
        {
            Logger.Info("Dispose");
        }
    }
}
