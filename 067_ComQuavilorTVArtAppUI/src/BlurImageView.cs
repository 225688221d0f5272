/*
 * Fills the window with a blurred, matte-coloured rendering of one content item's small thumbnail.
 * The content is captured from the view info during validation, and the constructor then builds
 * one full-window image box and sets its buffer. When the thumbnail is not on disk yet, a download
 * is requested and the current wallpaper's full-size thumbnail is shown until the matching
 * download event arrives; a rotation of the root layout repeats the whole buffer step. Each new
 * blur result replaces and disposes the previous native buffer.
 */
using Com.Quavilor.TV.ArtApp.DataManagement;
using Tizen.TV.FLUX;
using Tizen.NUI;
using System;
using Tizen.TV.FLUX.Component;

namespace Com.Quavilor.TV.ArtApp.UI
{
    internal class BlurImageView : ViewBase
    {
        ImageBox blurImage;
        /// <summary>
        /// Pixel buffer behind blurImage; this class owns it and disposes the old one before each
        /// replacement and in Dispose.
        /// </summary>
        ImageBuffer blurImageBuffer;

        /// <summary>
        /// Captured during view-info validation, not in the constructor; every later step reads the
        /// thumbnail and matte fields from it.
        /// </summary>
        Content currentContent;

        public BlurImageView(BlurImageViewInfo info, Window uiWindow) : base(info, uiWindow)
        {
            // Subscribed before the first buffer is built, so a small-thumbnail download requested
            // inside Initialize can be picked up by OnDownload.
            DownloadManager.Instance.DownloadEventHandler += OnDownload;
            Initialize(info, uiWindow);
        }

        public override void Show()
        {
            base.Show();
            rootLayout.Show();
        }

        public override void Hide()
        {
            base.Hide();
            rootLayout.Hide();
        }

        public override void Dispose()
        {
            // Repeated Dispose calls return here, so the handler is not removed and the buffer not
            // disposed a second time.
            if (Disposed == true)
            {
                ArtLog.E("Already disposed");
                return;
            }
            DownloadManager.Instance.DownloadEventHandler -= OnDownload;
            if (blurImageBuffer != null)
            {
                blurImageBuffer.Dispose();
                blurImageBuffer = null;
            }
            UIUtil.DisposeAndErase(ref blurImage);
            base.Dispose();
        }

        protected override void CreateRootLayout(Window window)
        {
            rootLayout = new RootLayout(window.GetDefaultLayer(),LayoutTypes.FrameLayout)
            {
                Name = "BlurImageLayout",
                Focusable = false
            };
            rootLayout.LayoutParam.Align = Aligns.Center;
            rootLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            rootLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;

            // Rotation rebuilds the blur, because both the matte type and the rotation passed to
            // the blur depend on orientation.
            rootLayout.AngleChangeEventHandler += OnAngleChanged;
        }

        protected override void DisposeRootLayout()
        {
            if (rootLayout != null)
            {
                rootLayout.AngleChangeEventHandler -= OnAngleChanged;
            }
            UIUtil.DisposeAndErase(ref rootLayout);
        }

        protected override void ThrowIfViewInfoIsInvalid(ViewInfo viewInfo)
        {
            base.ThrowIfViewInfoIsInvalid(viewInfo);
            // Validation also stores the content; a view info whose ContentInfo is not a Content
            // is rejected.
            if (viewInfo.ContentInfo is Content content &&
                content != null)
            {
                currentContent = content;
            }
            else
            {
                throw new ArgumentException("content info is null");
            }
        }

        protected override bool TryGetUIStatusToSetWhenViewAppear(out AppUIStatus appUIStatus)
        {
            appUIStatus = AppUIStatus.INVALID;
            return false;
        }

        void Initialize(ViewInfo info, Window uiWindow)
        {
            CreateBlurImage(info);
            rootLayout.UpdateLayout();
        }

        void CreateBlurImage(ViewInfo info)
        {
            // Sized to the full window and loaded synchronously, so the image is ready as soon as
            // it is set.
            blurImage = new ImageBox
            {
                UnitSize = new UnitSize(GUIDefines.WINDOW_WIDTH, GUIDefines.WINDOW_HEIGHT),
                SynchronousLoading = true
            };

            rootLayout.Add(blurImage);
            SetBlurImageBuffer();
        }

        void SetBlurImageBuffer()
        {
            // Without the small thumbnail on disk, a download is requested and the current
            // wallpaper's full-size thumbnail is shown as background until OnDownload supplies the
            // blur.
            if (DownloadManager.Instance.CheckDownloaded(currentContent.SmallThumbnailUrl, currentContent.SmallThumbnailPath, currentContent.PreInstalled) == false)
            {
                ArtLog.E("small thumbnail is not downloaded");
                DownloadManager.Instance.RequestDownload(new DownloadManager.DownloadInfo(currentContent, DownloadManager.ImageType.SMALL_THUMBNAIL, true));

                Wallpaper wallpaper = DataAPI.GetCurrentWallpaper();
                blurImage.BackgroundImage = wallpaper.FullSizeThumbnail;
                blurImage.BackgroundImageSynchronousLoading = true;
                return;
            }

            UpdateBlurImage(currentContent.SmallThumbnailPath);
        }

        void UpdateBlurImage(string imagePath)
        {
            // Null or empty paths are ignored, leaving the current image as it is.
            if (String.IsNullOrEmpty(imagePath))
            {
                ArtLog.E("invalid imagePath");
                return;
            }
            ArtLog.I("Show blur image path : " + imagePath);

            MatteInfo matteInfo;
            // Portrait and landscape read separate matte types from the content; the matte's type
            // and colour feed the blur together with the current rotation.
            DataAPI.GetMatteInfo(PanelInfo.IsPortraitMode() ? currentContent.PortraitMatteType : currentContent.MatteType, out matteInfo);

            BufferInfo bufferInfo;
            DataAPI.ApplyGaussianBlurEffect(imagePath, matteInfo.MatteType, matteInfo.MatteColor, out bufferInfo, PanelInfo.CurrentRotation);
            // If the blur yields no buffer, the previous buffer stays in place and on screen.
            if (bufferInfo.Buffer == null)
            {
                ArtLog.E("Buffer is null");
                return;
            }

            if (blurImageBuffer != null)
            {
                ArtLog.E("Dispose blurImageBuffer+");
                blurImageBuffer.Dispose();
                blurImageBuffer = null;
                ArtLog.E("Dispose blurImageBuffer-");
            }

            // Wraps the blur result as RGB888 using the size, width and height it reports, cast to
            // uint for ImageBuffer.
            blurImageBuffer = new ImageBuffer(bufferInfo.Buffer, (uint)bufferInfo.Size, (uint)bufferInfo.Width, (uint)bufferInfo.Height, Tizen.NUI.PixelFormat.RGB888);
            blurImage.ImageBuffer = blurImageBuffer;
        }

        void OnAngleChanged(object sender, RootLayout.AngleChangeEventArgs args)
        {
            // Resets the size from GUIDefines, then rebuilds the buffer, which requests a download
            // again if the thumbnail is still missing.
            blurImage.UnitSize = new UnitSize(GUIDefines.WINDOW_WIDTH, GUIDefines.WINDOW_HEIGHT);
            SetBlurImageBuffer();
        }

        void OnDownload(object sender, DownloadManager.DownloadEventHandlerArgs e)
        {
            // Reacts only to successful small-thumbnail downloads for the content shown here;
            // events for other contents or image types are ignored.
            if (e.Result == true && currentContent.ContentID == e.DownloadedContentID &&
                e.DownloadedType == DownloadManager.ImageType.SMALL_THUMBNAIL)
            {
                ArtLog.E(String.Format("DownloadEventHandlerArgs : {0}, {1}, {2} / {3}",
                    e.Result, e.DownloadedContentID, e.DownloadedType, currentContent.SmallThumbnailPath));
                UpdateBlurImage(currentContent.SmallThumbnailPath);
            }
        }
    }
}
