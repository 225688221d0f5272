using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.NUI.BaseComponents;

namespace com.quavilor.tv.remoteguide
{
    /// <summary> 
    /// Background View class
    /// </summary>
    public class BackgroundView : BaseView
    {
        private Layout mLayout;

        public Layout Layout
        {
            get {return mLayout;}
        }

        public BackgroundView(Tizen.TV.FLUX.Component.Template parent) : base (parent) 
        {
        } 

        /// <summary>
        /// Creates GUI of the view
        /// </summary>
        public override void Create()
        {
            base.Create();

            // Create may be called again without fetching the layout a second time.
            if (null == mLayout)
            {
                // The root layout starts fully transparent and becomes visible only on the first
                // window resize.
                mLayout = mParent.GetAreaLayout("RootLayout");
                mLayout.Opacity = 0.0f;
            }
        }

        /// <summary>
        /// Dispose resources
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            //empty Dispose
        }

        /// <summary>
        /// Shows the view
        /// </summary>
        public override void Show()
        {
            base.Show();
        }

        /// <summary>
        /// Post-process window resizing
        /// with new resolution scale factor.
        /// </summary>
        /// <param name="w">New width.</param>
        /// <param name="h">New height.</param>
        public override void WindowResized(int w, int h)
        {
            if (null != mLayout)
            {
                // Opacity is set to 1 regardless of the new width and height; the values
                // themselves are not used.
                this.mLayout.Opacity = 1.0f;
            }
        }
    }
}
