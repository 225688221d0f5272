using System;
using Tizen.Applications;

namespace Tizen.TV.NUI
{
    /// <summary>
    /// An app that draws its whole window with GL (Interop.GLApplication): it lives as an app of
    /// the platform (OnCreate, OnAppControlReceived, OnTerminate) and, while resumed, asks
    /// <see cref="OnUpdate"/> for a frame every 16 ms until OnUpdate returns false. It resumes with
    /// the first app control and pauses when it terminates; OnPause stops the frames and
    /// OnResume starts them again.
    /// </summary>
    public abstract class TVGLApplication : CoreApplication
    {
        const uint FrameMilliseconds = 16;

        readonly TVGLWindow window;
        Tizen.NUI.Timer frameTimer;
        bool shown;

        protected TVGLApplication(int width, int height, bool isTransparent, string windowTitle, string windowClassName, int nSample)
        {
            window = new TVGLWindow();
            Tizen.NUI.Window.Instance.Title = windowTitle;
            Tizen.NUI.Window.Instance.SetTransparency(isTransparent);
            Tizen.NUI.Window.Instance.WindowSize = new Tizen.NUI.Size2D(width, height);
        }

        public TVGLWindow GetTVGLWindow() => window;

        /// <summary>Draws one frame; false ends the frames.</summary>
        protected virtual bool OnUpdate()
        {
            return true;
        }

        /// <summary>The app is shown: frames run.</summary>
        protected virtual void OnResume()
        {
            if (frameTimer == null)
            {
                frameTimer = new Tizen.NUI.Timer(FrameMilliseconds);
                frameTimer.Tick += OnFrame;
                frameTimer.Start();
            }
        }

        /// <summary>The app is hidden: frames stop.</summary>
        protected virtual void OnPause()
        {
            StopFrames();
        }

        protected override void OnAppControlReceived(AppControlReceivedEventArgs e)
        {
            base.OnAppControlReceived(e);
            if (!shown)
            {
                shown = true;
                OnResume();
            }
        }

        protected override void OnTerminate()
        {
            OnPause();
            base.OnTerminate();
        }

        bool OnFrame(object sender, Tizen.NUI.Timer.TickEventArgs e)
        {
            if (OnUpdate())
            {
                return true;
            }
            frameTimer = null;
            return false;
        }

        void StopFrames()
        {
            if (frameTimer != null)
            {
                frameTimer.Stop();
                frameTimer.Tick -= OnFrame;
                frameTimer = null;
            }
        }
    }
}
