/*
 * Keeps one process-wide video canvas view, created on first use and bound to a TV window control
 * as its player. VideoView builds both objects inside a CheckTime block and caches the view. Both
 * setters reach the view through VideoView, so calling either one first also creates it. Creation
 * errors are logged, not rethrown.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin;
using Tizen.TV.FLUX;
using Tizen.TV.Broadcast.TVWindowControl;
using Tizen.TV.NUI.VideoWindowControl;

namespace Tizen.TV.Service.ViewPlugin
{
    internal class TvWindowView
    {
        private VideoCanvasView videoView = null;
        private TVWindowControlAPI tvWindowControl = null;
        private static TvWindowView instance;

        internal static TvWindowView GetInstance()
        {
            // Lazily creates the single instance on the first call; later calls return the same
            // object.
            if (instance == null)
            {
                instance = new TvWindowView();
            }
            return instance;
        }

        internal VideoCanvasView VideoView()
        {
            try
            {
                // Creation happens once and later calls return the cached view. If the view
                // constructor throws, videoView stays null and the next call tries again. A
                // failure after that point leaves the view cached without a player.
                if (videoView == null)
                {
                    using (var check = new CheckTime("CreateVideoView", "VideoView"))
                    {
                        videoView = new VideoCanvasView();
                        check.Check();
                        tvWindowControl = new TVWindowControlAPI();
                        check.Check();
                        videoView.SetPlayer(tvWindowControl);
                    }
                }
            }
            catch (global::System.Exception e)
            {
                FSLogger.Exception(e);
            }
            // Returns null if the view could not be created.
            return videoView;
        }

        internal void DisableAutoUpdateVideoGeometry(bool disable)
        {
            FSLogger.InfoC($"DisableAutoUpdateVideoGeometry {(disable ? "true" : "false")}");
            // Forwards the flag to the shared view and creates it first if needed.
            VideoView().DisableAutoUpdateVideoGeometry = disable;
        }

        internal void AsynchronousPlayerUpdate(bool async)
        {
            FSLogger.InfoC($"{(async ? "async" : "sync")}");
            VideoView().AsynchronousPlayerUpdate = async;
        }
    }
}
