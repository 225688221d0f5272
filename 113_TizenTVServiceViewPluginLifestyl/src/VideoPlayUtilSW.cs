/*
 * Video helper that draws a player through a VideoImageView. It is reached as a lazily built
 * single instance. The base class drives it through overrides that create the view, attach or
 * detach the player handle, and show or dispose it. When shown, the video is scaled to the
 * parent's height and centered horizontally, with the parent clipping any overflow.
 */
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.Service.CoBA.Common;
using Tizen.Multimedia;
using Tizen.TV.UIFW.UIConfig;

namespace Tizen.TV.Service.ViewPlugin.Lifestyle
{
    class VideoPlayUtilSW : VideoPlayUtilBase
    {
        VideoImageView videoImageView;

        /// <summary>
        /// Lazy creates the one instance on the first GetInstance call. Activator passes
        /// SW_VIDEOIMAGE to the constructor.
        /// </summary>
        static readonly Lazy<VideoPlayUtilSW> instance = new Lazy<VideoPlayUtilSW>(() => {
            return CreateInstanceOfVideoPlayUtilSW();
        });

        static VideoPlayUtilSW CreateInstanceOfVideoPlayUtilSW()
        {
            return Activator.CreateInstance(typeof(VideoPlayUtilSW), VideoPlayType.SW_VIDEOIMAGE) as VideoPlayUtilSW;
        }
        public static VideoPlayUtilSW GetInstance()
        {
            return instance.Value;
        }

        public VideoPlayUtilSW(VideoPlayType type = VideoPlayType.SW_VIDEOIMAGE) : base(type)
        {

        }

        protected override bool VideoViewAvailable()
        {
            return videoImageView != null;
        }
        protected override void CreateVideoView()
        {
            videoImageView = new VideoImageView();
        }

        protected override void InitVideoViewPlayer()
        {
            // The view is hidden before the handle is attached, so nothing is drawn until
            // ShowVideoView runs.
            videoImageView?.Hide();
            videoImageView?.SetPlayerHandle(player.GetType(), player.Handle);
        }
        protected override void SetPlayerHandler()
        {
            videoImageView?.SetPlayerHandle(player.GetType(), player.Handle);
        }

        protected override void DestroyVideoViewPlayer()
        {
            videoImageView?.UnSetPlayerHandle();
        }

        /// <summary>
        /// The height matches the parent and the width keeps the video's aspect ratio. For example,
        /// a 1920×1080 video in an 800×540 parent gets a width of 540 × 1920 / 1080 = 960 and X =
        /// -((960 - 800) / 2) = -80. ClipChildren then trims 80 from each side.
        /// </summary>
        protected override void ShowVideoView()
        {
            videoImageView.UnitSizeHeight = parentView.UnitSize.Height;
            videoImageView.UnitSizeWidth = parentView.UnitSize.Height * videoResWidth / videoResHeight;
            videoImageView.UnitPositionX = - ((parentView.UnitSize.Height * videoResWidth / videoResHeight - parentView.UnitSize.Width) / 2);
            videoImageView.Show();

            parentView.Add(videoImageView);
            parentView.ClippingMode = ClippingModeType.ClipChildren;
        }

        protected override void UnparentVideoView()
        {
            // The view is disposed rather than only removed from its parent, so CreateVideoView
            // must build a new one before the next show.
            Common.EraseUtil.DisposeAndErase(ref videoImageView);
        }

    }
}
