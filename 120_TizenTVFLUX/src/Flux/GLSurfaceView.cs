using Tizen.NUI;

namespace Tizen.TV.FLUX
{
    /// <summary>What draws into a <see cref="GLSurfaceView"/>: set up once with the surface's size, drawn a frame at a time, ended with the surface.</summary>
    public interface IGLSurfaceViewRenderer
    {
        void Initialize(uint width, uint height);

        void Draw();

        void Terminate();
    }

    /// <summary>
    /// A FLUX view an app draws into with GL through its renderer. Once the view is on the window
    /// with a renderer, the renderer is initialized with the surface's size and then drawn: a frame
    /// every 16 ms while the mode is Continuous, one frame a RequestRender while it is WhenDirty
    /// (and one when the surface is shown or resized, whose content must be drawn again). Frames stop when the view leaves the window; the renderer is terminated when the view is
    /// disposed. Frames run on the UI loop; what the renderer draws goes to its own native side.
    /// </summary>
    public partial class GLSurfaceView : FluxView
    {
        public enum RenderMode
        {
            Continuous,
            WhenDirty,

            Continual = Continuous,
            RenderWhenDirty = WhenDirty,
        }

        const uint FrameMilliseconds = 16;

        readonly uint surfaceWidth;
        readonly uint surfaceHeight;
        IGLSurfaceViewRenderer renderer;
        RenderMode renderingMode = RenderMode.Continuous;
        Timer frameTimer;
        bool onWindow;
        bool initialized;

        public GLSurfaceView(uint width, uint height)
        {
            surfaceWidth = width;
            surfaceHeight = height;
            Size = new Size(width, height, 0);
            AddedToWindow += OnSurfaceAddedToWindow;
            RemovedFromWindow += OnSurfaceRemovedFromWindow;
            Relayout += OnSurfaceRelayout;
        }

        public RenderMode RenderingMode
        {
            get => renderingMode;
            set
            {
                renderingMode = value;
                Schedule();
            }
        }

        public void SetRenderer(IGLSurfaceViewRenderer glRenderer)
        {
            renderer = glRenderer;
            (glRenderer as GLSurfaceViewBaseRenderer)?.AttachTo(this);
            Schedule();
        }

        /// <summary>Draws one frame (the way to draw while the mode is WhenDirty).</summary>
        public void RequestRender()
        {
            if (renderer == null || !onWindow)
            {
                return;
            }
            var once = new Timer(1);
            once.Tick += (sender, e) =>
            {
                DrawFrame();
                return false;
            };
            once.Start();
        }

        void OnSurfaceAddedToWindow(object sender, global::System.EventArgs e)
        {
            onWindow = true;
            Schedule();
        }

        /// <summary>Shown or resized: a surface drawn on request draws its content again.</summary>
        void OnSurfaceRelayout(object sender, global::System.EventArgs e)
        {
            if (renderingMode == RenderMode.WhenDirty)
            {
                RequestRender();
            }
        }

        void OnSurfaceRemovedFromWindow(object sender, global::System.EventArgs e)
        {
            onWindow = false;
            StopFrames();
        }

        /// <summary>Initializes the renderer once it can draw, then runs or stops the frames by the mode.</summary>
        void Schedule()
        {
            if (renderer == null || !onWindow || disposed)
            {
                StopFrames();
                return;
            }
            if (!initialized)
            {
                initialized = true;
                renderer.Initialize(surfaceWidth, surfaceHeight);
            }
            if (renderingMode != RenderMode.Continuous)
            {
                StopFrames();
                return;
            }
            if (frameTimer == null)
            {
                frameTimer = new Timer(FrameMilliseconds);
                frameTimer.Tick += OnFrame;
                frameTimer.Start();
            }
        }

        bool OnFrame(object sender, Timer.TickEventArgs e)
        {
            DrawFrame();
            return true;
        }

        void DrawFrame()
        {
            if (initialized && onWindow && !disposed)
            {
                renderer?.Draw();
            }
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

        protected override void Dispose(DisposeTypes type)
        {
            if (disposed)
            {
                return;
            }
            StopFrames();
            AddedToWindow -= OnSurfaceAddedToWindow;
            RemovedFromWindow -= OnSurfaceRemovedFromWindow;
            Relayout -= OnSurfaceRelayout;
            if (initialized)
            {
                initialized = false;
                renderer?.Terminate();
            }
            base.Dispose(type);
        }
    }
}
