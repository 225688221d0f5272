/*
 * Drives a native player backend through PlayerApi as a renderer. Initialize fills an init record
 * from the NUI window size and AppInformation paths and starts the backend. Draw then renders one
 * frame per call, with the OnPreRender and OnAfterRender events fired around it.
 * SetWindowOrientation only stores a requested orientation; the next Draw applies it and then ends
 * a synchronized update while holding the lock returned by GetRotateLock. Pause, Resume,
 * PreTerminate and Terminate pass straight through to the matching PlayerApi calls.
 */
using Tizen.TV.LCC.Common;
using Tizen.TV.LCC.LCCPlayer.Interop;

namespace Tizen.TV.LCC.LCCPlayer
{
    using Log = Tizen.TV.LCC.Common.Log;

    public class LCCRenderer : IRenderer
    {
        /// <summary>
        /// Set by the first PreTerminate so that later calls skip PlayerApi.PreFinalize; nothing
        /// here resets it.
        /// </summary>
        private bool isPreTerminate = false;

        /// <summary>
        /// Read from the backend only after the layout script is set, and stays false if Initialize
        /// throws before that.
        /// </summary>
        public bool IsRunVideo { get; private set; } = false;
        /// <summary>
        /// Set only at the end of a successful Initialize; Draw does nothing while it is false.
        /// </summary>
        public bool IsInit { get; private set; } = false;
        public bool IsFirstRenderDone { get; private set; } = false;

        /// <summary>
        /// Counts Draw calls between periodic log lines; see the end of Draw for how it wraps.
        /// </summary>
        private int renderLogCount = 0;

        public delegate void DelegateRender();
        public event DelegateRender OnPreRender = null;
        public event DelegateRender OnAfterRender = null;

        #region Rotate
        /// <summary>
        /// Only handed out through GetRenderLock; this class never locks it itself.
        /// </summary>
        private readonly object _renderLock = new object();
        /// <summary>
        /// Held around base.EndSynchronizedUpdate in Draw and handed out by GetRotateLock, so
        /// outside code can lock against that call.
        /// </summary>
        private readonly object _rotateLock = new object();

        /// <summary>
        /// Written by SetWindowOrientation and cleared by Draw once the orientation has reached the
        /// backend and a frame has been rendered.
        /// </summary>
        private bool needRotate = false;
        private int orientation = 0;
        #endregion

        public LCCRenderer()
        {
            Log.E("LCCRenderer");
        }

        /// <summary>
        /// Any exception from these calls is logged and swallowed. IsInit is set only after every
        /// step has returned, so a failed start leaves Draw doing nothing. The size sent to the
        /// backend is the current NUI window size.
        /// </summary>
        override public void Initialize(uint width, uint height)
        {
            try
            {
                Log.E($"PlayerBackendView::Init size[{Tizen.NUI.Window.Instance.WindowSize.Width}x{Tizen.NUI.Window.Instance.WindowSize.Height}]");
                Log.E("LCCRenderer ProjectInfo [" + AppInformation.Instance.PackageName + "]");

                PlayerApi.InitData initData = new PlayerApi.InitData();
                initData.width = Tizen.NUI.Window.Instance.WindowSize.Width;
                initData.height = Tizen.NUI.Window.Instance.WindowSize.Height;
                initData.resPath = AppInformation.Instance.ResourcePath;

                initData.systemResPath = AppInformation.Instance.SystemResourcePath;
                initData.saveFilePath = AppInformation.Instance.DataSavePath;
                initData.windowResID = AppInformation.Instance.NativeWindowID;
                initData.runEnv = PlayerApi.RunEnv.Ambient;
                initData.windowOrientationAngle = AppInformation.Instance.WindowOrientationAngle;

                Log.E("PlayerBackendView::Init : Backend Init");
                PlayerApi.Init(initData);
                PlayerApi.EnableCommandListener();

                Log.E("PlayerBackendView::Init : Backend Set Layout");
                PlayerApi.SetScriptPath(AppInformation.Instance.LayoutFile);

                IsRunVideo = PlayerApi.IsRunVideo();

                Log.E($"Init Success :RunVideo[{IsRunVideo}]");

                IsInit = true;
            }
            catch (global::System.Exception e)
            {
                Log.E(e.ToString());
            }
        }

        public object GetRotateLock()
        {
            return this._rotateLock;
        }

        /// <summary>
        /// Only records the request. The angle reaches the backend on the next Draw, and a second
        /// call before then replaces the first angle.
        /// </summary>
        public void SetWindowOrientation(int orientation)
        {
            Log.E("RENDERER: Rotate Content");

            try
            {
                needRotate = true;
                this.orientation = orientation;
            }
            catch (global::System.Exception e)
            {
                Log.E(e.ToString());
            }
        }

        /// <summary>
        /// The first call after a successful Initialize sets IsFirstRenderDone. When a rotation is
        /// pending, the new orientation is sent before rendering, so that frame is drawn with it,
        /// and only afterwards is the synchronized update ended under the rotate lock. Other frames
        /// only render.
        /// </summary>
        public override void Draw()
        {
            if (!IsInit)
            {
                Log.E("Draw Fail.... IsInit is False??");
                return;
            }

            if (!IsFirstRenderDone)
            {
                IsFirstRenderDone = true;
                Log.E("First Render Done");
            }

            if (needRotate)
            {
                Log.E("RENDERER: send WindowOrientation");

                PlayerApi.SetWindowOrientation(orientation);
                render();

                needRotate = false;
                lock (_rotateLock)
                {
                    Log.E("lock - EndSynchronizedUpdate");
                    base.EndSynchronizedUpdate();
                    Log.E("lock - EndSynchronizedUpdate END");
                }
            }
            else
            {
                render();
            }

            if (Common.Define.ENABLE_UPDATE_LOG)
            {
                // The post-increment compares the old count. With a skip count of 3, old counts 0
                // to 3 stay silent and the fifth Draw (old count 4) logs and resets the count to
                // 0, giving one line every skip count plus two frames.
                if (renderLogCount++ > Common.Define.UPDATE_LOG_SKIP_COUNT)
                {
                    Log.E("renderLog - Draw Start");
                    renderLogCount = 0;
                }
            }

        }

        public override void Terminate()
        {
            Log.E("PlayerBackendView::Terminate Start");
            PlayerApi.Finalize();
            Log.E("PlayerBackendView::Terminate End");
        }


        /// <summary>
        /// Guarded by isPreTerminate so PlayerApi.PreFinalize runs at most once; Terminate has no
        /// such guard.
        /// </summary>
        public override void PreTerminate()
        {
            if (isPreTerminate)
                return;

            Log.E("PlayerBackendView::PreTerminate Start");
            isPreTerminate = true;
            PlayerApi.PreFinalize();
            Log.E("PlayerBackendView::PreTerminate End");
        }

        public override void Pause()
        {
            PlayerApi.Pause();
        }

        public override void Resume()
        {
            PlayerApi.Resume();
        }

        public override void SetFirstRenderPause(bool firstRenderPause)
        {
        }

        public override void SetConfig(string config)
        {
        }

        public override void NeedRecreation()
        {
        }

        public override void SetWeatherInfo(string weatherInfo)
        {
        }

        public override object GetRenderLock()
        {
            return _renderLock;
        }

        /// <summary>
        /// Subscribers run synchronously on the calling thread, immediately before and after each
        /// backend frame, including the frame drawn after a rotation.
        /// </summary>
        private void render()
        {
            OnPreRender?.Invoke();
            PlayerApi.Render();
            OnAfterRender?.Invoke();
        }
    }
}
