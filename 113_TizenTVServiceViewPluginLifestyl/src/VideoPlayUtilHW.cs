/*
 * Hardware-canvas singleton: it shows the player's video window in a VideoCanvasView, scaled to
 * cover the parent view while keeping the video's aspect ratio, with the overflow clipped.
 */
using System;
using Tizen.TV.FLUX;
using Tizen.NUI;

namespace Tizen.TV.Service.ViewPlugin.Lifestyle
{
    class VideoPlayUtilHW : VideoPlayUtilBase
    {
        /// <summary>
        /// Built on the first GetInstance call with HW_CANVAS; the true argument makes
        /// initialization thread-safe.
        /// </summary>
        private static readonly Lazy<VideoPlayUtilHW> instance = new Lazy<VideoPlayUtilHW>(() => CreateInstanceOfVideoPlayUtilHW(), true);
        private VideoCanvasView videoView;

        private static VideoPlayUtilHW CreateInstanceOfVideoPlayUtilHW()
        {
            return Activator.CreateInstance(typeof(VideoPlayUtilHW), new object[] { VideoPlayType.HW_CANVAS }) as VideoPlayUtilHW;
        }

        public static VideoPlayUtilHW GetInstance()
        {
            return instance.Value;
        }

        public VideoPlayUtilHW(VideoPlayType type = VideoPlayType.HW_CANVAS) : base(type)
        {
        }

        protected override bool VideoViewAvailable()
        {
            return videoView != null;
        }

        protected override void CreateVideoView()
        {
            videoView = new VideoCanvasView();
        }

        protected override void InitVideoViewPlayer()
        {
            // The view stays hidden after binding and is shown only in ShowVideoView, once the
            // video size is known.
            player.Display = new Tizen.Multimedia.Display(Tizen.NUI.Window.Instance);
            videoView?.Hide();
            videoView?.SetPlayer(player.DisplaySettings.GetVideoWindowControl());
        }

        protected override void SetPlayerHandler()
        {
            videoView?.SetPlayer(player.DisplaySettings.GetVideoWindowControl());
        }

        protected override void DestroyVideoViewPlayer()
        {
            videoView?.SetPlayer(null);
        }

        /// <summary>
        /// Fits the height first. If the scaled video is at least as wide as the parent, it is
        /// centered horizontally with a non-positive X offset; otherwise the width is fitted and
        /// the video is centered vertically. Example: a 720x1280 video in a 1920x1080 parent gives
        /// width 607 and X 656, which is positive; the view then becomes 1920 wide, 3413 tall, with
        /// Y set to -1166.
        /// </summary>
        protected override void ShowVideoView()
        {
            videoView.UnitSizeHeight = parentView.UnitSize.Height;

            int videoUnitWidth = parentView.UnitSize.Height * videoResWidth / videoResHeight;
            videoView.UnitSizeWidth = videoUnitWidth;
            int videoUnitPositionX = -(videoUnitWidth - parentView.UnitSize.Width) / 2;

            if (videoUnitPositionX <= 0)
            {
                videoView.UnitPositionX = videoUnitPositionX;
            }
            else
            {
                videoView.UnitSizeWidth = parentView.UnitSize.Width;

                int videoUnitHeight = parentView.UnitSize.Width * videoResHeight / videoResWidth;
                videoView.UnitSizeHeight = videoUnitHeight;
                videoView.UnitPositionY = -(videoUnitHeight - parentView.UnitSize.Height) / 2;
            }

            videoView.Show();
            parentView.Add(videoView);
            // Clips the parts of the video view that extend past the parent's bounds.
            parentView.ClippingMode = ClippingModeType.ClipChildren;
        }

        protected override void UnparentVideoView()
        {
            videoView?.Unparent();
        }
    }
}
