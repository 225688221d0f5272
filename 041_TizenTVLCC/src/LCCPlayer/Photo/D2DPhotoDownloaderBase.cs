/*
 * Common base for photo downloaders: subclasses override the virtual members and report progress
 * through three events, start, end and cancel. A private flag pairs each start with exactly one
 * end or cancel; an out-of-order call is logged and its event is not raised.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.ContentSharing.Resolver;
using static Tizen.TV.LCC.Common.Log;

namespace Tizen.TV.LCC.LCCPlayer.Photo
{
    using Log = Tizen.TV.LCC.Common.Log;

    class D2DPhotoDownloaderBase : IDisposable
    {
        public int SCloudPhotoCacheCount { get; set; } = PhotoDefine.SCLOUD_PHOTO_CACHE_COUNT;
        private bool downloadValidCheck = false;
        /// <summary>
        /// Holds SmartThings until StartDownloadWithMobileInfo copies a value from the mobile info.
        /// </summary>
        private string uploadPath = "SmartThings";
        protected D2DPhotoDownloaderBase() { }
        /// <summary>
        /// Drops the start and end subscribers; derived classes call this after their own cleanup.
        /// </summary>
        public virtual void Dispose()
        {
            this.DownloadEndEvent = null;
            this.DownloadStartEvent = null;
        }
        public virtual void Clear(DownloadCancelInfo info) { }
        public virtual void Update() { }

        public virtual bool IsDownloading() {
            return false;
        }

        public string UploadPath => uploadPath;

        public enum DownloadSource
        {
            MOBILE = 0,
            SCLOUD,
            DEFAULT,
            NONE,
            D2D,
        }
        public delegate void PhotoDownloadEnd(D2DPhotoDownloaderBase.DownloadSource source, List<DownloadInfo> downloadInfos);
        public event PhotoDownloadEnd DownloadEndEvent = null;
        public delegate void PhotoDownloadStart(D2DPhotoDownloaderBase.DownloadSource source);
        public event PhotoDownloadStart DownloadStartEvent = null;
        public delegate void PhotoDownloadCancel(D2DPhotoDownloaderBase.DownloadSource source, DownloadCancelInfo info);
        public event PhotoDownloadCancel DownloadCancelEvent = null;

        public virtual void OnContentProviderChanged(ContentProviderEventArgs e)
        { }
        /// <summary>
        /// Always returns false; overrides call it only to record the upload path, and a null info
        /// keeps the previous one.
        /// </summary>
        public virtual bool StartDownloadWithMobileInfo(D2DPhotoDataType.MobileImageInfo info)
        {
            if (info != null)
            {
                uploadPath = info.UploadPath;
            }
            return false;
        }
        
        /// <summary>
        /// A second start while the flag is set throws inside the try, so the error is logged and
        /// subscribers are not notified.
        /// </summary>
        protected void InvokeDownloadStartEvent(D2DPhotoDownloaderBase.DownloadSource source)
        {
            try
            {
                if (downloadValidCheck)
                    throw new Exception($"InvokeDownloadStartEvent : Already Active Download State.");
                
                downloadValidCheck = true;

                DownloadStartEvent?.Invoke(source);

            }
            catch (Exception e)
            {
                Log.E(e.ToString());
            }
        }

        protected void InvokeDownloadEndEvent(D2DPhotoDownloaderBase.DownloadSource source, List<DownloadInfo> downloadList)
        {
            try
            {
                // A null list turns into a cancel with cause Unknown, so subscribers to the end
                // event never receive null.
                if (downloadList == null)
                {
                    InvokeDownloadCancelEvent(source, new DownloadCancelInfo(DownloadCancelInfo.Cause.Unknown));
                    return;
                }

                // Clearing the flag before invoking lets a handler start the next download without
                // hitting the already-active check.
                if (!downloadValidCheck)
                    throw new Exception($"InvokeDownloadEndEvent : Already InActive Download State.");

                downloadValidCheck = false;

                DownloadEndEvent?.Invoke(source, downloadList);

            }
            catch (Exception e)
            {
                Log.E(e.ToString());
            }
        }
        /// <summary>
        /// Same flag rule as the end event: raised only while a download is active, after which the
        /// state returns to idle.
        /// </summary>
        protected void InvokeDownloadCancelEvent(D2DPhotoDownloaderBase.DownloadSource source, DownloadCancelInfo info)
        {
            try
            {
                if (!downloadValidCheck)
                    throw new Exception($"InvokeDownloadCancelEvent : Already InActive Download State.");

                downloadValidCheck = false;

                DownloadCancelEvent?.Invoke(source, info);
            }
            catch (Exception e)
            {
                Log.E(e.ToString());
            }
        }
    }
}
