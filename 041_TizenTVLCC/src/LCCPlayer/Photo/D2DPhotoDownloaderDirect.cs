/*
 * Receives photos pushed directly from a mobile device and decides when the batch is finished.
 * StartDownloadWithMobileInfo records the expected sources, raises the start event and arms a
 * five-minute timeout. OnContentProviderChanged turns each download notification into a
 * DownloadInfo. The polled Update then either completes the batch or cancels it for a count
 * mismatch or an oversized image. Every step, including the timer callback on its own thread, runs
 * under d2dDownloadLock, and CompleteDownload and CancelDownload do nothing once isRun is false,
 * so only the first outcome of a batch is reported.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.TV.LCC.LCCPlayer.Common;
using Tizen.TV.Service.ContentSharing;
using Tizen.TV.Service.ContentSharing.Resolver;
using System.Timers;
using Timer = System.Timers.Timer;

namespace Tizen.TV.LCC.LCCPlayer.Photo
{
    using Log = Tizen.TV.LCC.Common.Log;

    class D2DPhotoDownloaderDirect : D2DPhotoDownloaderBase
    {
        private bool isRun = false;
        /// <summary>
        /// Set when the batch is judged finished, either by a totalCount notification or by the
        /// received count reaching the expected count; Update acts only after this.
        /// </summary>
        private bool d2dDownloadDone = false;
        private readonly object d2dDownloadLock = new object();
        private D2DPhotoDataType.MobileImageInfo downloadTargetList = null;
        /// <summary>
        /// Filled by notifications and handed to the end event; null whenever no batch is running.
        /// </summary>
        private List<DownloadInfo> downloadCompleteList = null;

        private Timer timeOut = null;
        /// <summary>
        /// Milliseconds for System.Timers.Timer: 5 * 60 * 1000 = 300000, which is five minutes.
        /// </summary>
        private int TimeOutTime = 5 * 60 * 1000;

        public D2DPhotoDownloaderDirect()
        { }
        public override void Dispose()
        {
            timeOut?.Stop();
            timeOut?.Dispose();
            timeOut = null;
            base.Dispose();
        }

        /// <summary>
        /// Cancels with the given cause when a batch is running and does nothing otherwise; cancel
        /// subscribers run while the lock is held.
        /// </summary>
        public override void Clear(DownloadCancelInfo info)
        {
            lock (d2dDownloadLock)
            {
                CancelDownload(info);
            }
        }
        public override bool IsDownloading()
        {
            lock (d2dDownloadLock)
            {
                return isRun;
            }
        }
        public override void OnContentProviderChanged(ContentProviderEventArgs e)
        {
            try
            {
                lock (d2dDownloadLock)
                {
                    if (!isRun)
                    {
                        return;
                    }

                    // Notifications that arrive after the batch is marked done are ignored, so
                    // files beyond that point are not added.
                    if (d2dDownloadDone)
                    {
                        return;
                    }

                    if (e.EventType != ContentProviderEventType.Download)
                    {
                        return;
                    }

                    if (downloadCompleteList == null || downloadTargetList == null)
                    {
                        Log.E($"OnContentProviderChanged but cancel completeList is null[{downloadCompleteList == null}] or targetList is null[{downloadTargetList == null}]");
                        return;
                    }

                    foreach (var param in e.Params)
                    {
                        // Key matching ignores case; every filePath parameter in one event adds
                        // one entry.
                        if (String.Compare(param.Key, "filePath", StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            // The file name doubles as the id, so it must equal an imgid from the
                            // mobile info for the index and regions below to be found.
                            string id = global::System.IO.Path.GetFileName(param.Value);
                            string path = param.Value;

                            DownloadInfo info = new DownloadInfo()
                            {
                                id = id,
                                path = path,
                                type = DownloadInfo.SourceType.D2D,
                                imageIndex = 0,
                                uploadPath = downloadTargetList.UploadPath,
                                mobileOSType = downloadTargetList.osType
                            };



                            // Without a match the entry keeps index 0 and no regions.
                            var sourceInfo = downloadTargetList.GetImageSource(id);
                            if (sourceInfo != null)
                            {
                                info.imageIndex = sourceInfo.imgidx;
                                if (sourceInfo.IsExistImgPt())
                                {
                                    info.isExistImagePt = true;
                                    info.imageX = sourceInfo.imgsx;
                                    info.imageY = sourceInfo.imgsy;
                                    // The ex and ey values are passed on as width and height.
                                    info.imageWidth = sourceInfo.imgex;
                                    info.imageHeight = sourceInfo.imgey;
                                }
                                if (sourceInfo.IsExistImgPortraitPt())
                                {
                                    info.isExistImagePortraitPt = true;
                                    info.imagePortraitX = sourceInfo.imgsx_p;
                                    info.imagePortraitY = sourceInfo.imgsy_p;
                                    info.imagePortraitWidth = sourceInfo.imgex_p;
                                    info.imagePortraitHeight = sourceInfo.imgey_p;
                                }
                                
                            }

                            downloadCompleteList.Add(info);

                            Log.E($"Download Success : ID[{info.id}] Type[{info.type}] Index[{info.imageIndex}]");
                            Log.E("Download Success : Path[" + info.path);
                        }
                        else if(!d2dDownloadDone && String.Compare(param.Key, "totalCount", StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            // A totalCount parameter marks the batch done even when fewer files
                            // than expected have arrived; Update then cancels it as a count
                            // mismatch.
                            Log.E("d2dDownloadDone with totalCount");
                            d2dDownloadDone = true;
                        }
                    }

                    // With 3 expected sources, the third added file makes both counts 3 and ends
                    // the batch; url-type sources also count toward the expected total.
                    if (downloadCompleteList.Count == downloadTargetList.Count)
                    {
                        Log.E($"d2dDownloadDone with List Count[{downloadCompleteList.Count}] Compare");
                        d2dDownloadDone = true;
                    }
                }
            }
            catch(Exception ex)
            {
                Log.E(ex.ToString());
            }
        }

        /// <summary>
        /// Each call checks whether the batch is done; the outcome is decided here rather than in
        /// the notification handler.
        /// </summary>
        public override void Update()
        {
            base.Update();
            UpdateD2DDownloadResult();
        }

        private void UpdateD2DDownloadResult()
        {
            try
            {
                lock (d2dDownloadLock)
                {
                    if (!isRun)
                    {
                        return;
                    }

                    if (!d2dDownloadDone)
                    {
                        return;
                    }

                    // Example: with 3 expected and totalCount arriving after 2 files, 2 does not
                    // match 3, so the batch is cancelled with cause CossError below.
                    if (downloadCompleteList.Count == downloadTargetList.Count)
                    {
                        // Passing requires every file to be within the pixel limit; the first file
                        // above it supplies the reported width and height.
                        if (CheckPhotoSizeLimit(downloadCompleteList, out int width, out int height))
                        {
                            CompleteDownload(true, downloadCompleteList);
                        }
                        else
                        {
                            Log.E($"CheckPhotoSizeLimit Fail!! image size is {width}x{height}");
                            var info = new DownloadCancelInfo(DownloadCancelInfo.Cause.PhotoSizeLimit)
                            {
                                photoWidth = width,
                                photoHeight = height
                            };

                            Log.E("Go Cancel!!");
                            CancelDownload(info);
                        }
                    }
                    else
                    {
                        CancelDownload(new DownloadCancelInfo(DownloadCancelInfo.Cause.CossError));
                    }
                }
            }
            catch (Exception e)
            {
                Log.E(e.ToString());
            }
        }

        /// <summary>
        /// Returns true once the batch is armed, and false for scloud content or when an exception,
        /// such as from a null info, is caught.
        /// </summary>
        public override bool StartDownloadWithMobileInfo(D2DPhotoDataType.MobileImageInfo info)
        {
            try
            {
                lock (d2dDownloadLock)
                {
                    // Scloud content is rejected before any state changes, so a running batch is
                    // left alone.
                    if (info.ImgCP == Define.IMGCP_SCLOUD)
                        return false;

                    // A running batch is cancelled with cause NewPhoto first, which also clears
                    // the active flag so the start event below can be raised.
                    if (isRun)
                    {
                        CancelDownload(new DownloadCancelInfo(DownloadCancelInfo.Cause.NewPhoto));
                    }

                    // Called only to record the upload path; its false result is ignored.
                    base.StartDownloadWithMobileInfo(info);

                    downloadTargetList = info;
                    isRun = true;
                    d2dDownloadDone = false;
                    downloadCompleteList = new List<DownloadInfo>();

                    InvokeDownloadStartEvent(DownloadSource.MOBILE);

                    Log.E($"StartDownloadWithMobileInfo : DownloadTargetCount[{info.Count}");

                    
                    // One-shot timer: with AutoReset false, Elapsed fires once on a thread-pool
                    // thread, hence the lock in the callback.
                    timeOut = new Timer() { Interval = TimeOutTime, AutoReset = false };
                    timeOut.Elapsed += (obj, arg) =>
                    {
                        lock (d2dDownloadLock)
                        {
                            // A batch already completed or cancelled has cleared isRun, so a late
                            // tick does nothing.
                            if (isRun)
                            {
                                Log.E($"Download TimeOut[{TimeOutTime}]");
                                CancelDownload(new DownloadCancelInfo(DownloadCancelInfo.Cause.TimeOut));
                            }
                        }

                    };
                    timeOut.Start();
                }
                
                return true;

            }
            catch(Exception e)
            {
                Log.E(e.ToString());
                return false;
            }
        }

        /// <summary>
        /// Callers hold d2dDownloadLock. Resets the batch state and timer before raising the end
        /// event with the list reference passed in.
        /// </summary>
        private void CompleteDownload(bool success, List<DownloadInfo> list)
        {
            if (isRun)
            {
                isRun = false;
                downloadCompleteList = null;
                downloadTargetList = null;

                timeOut?.Stop();
                timeOut?.Dispose();
                timeOut = null;

                this.InvokeDownloadEndEvent(DownloadSource.MOBILE, list);
            }
        }

        /// <summary>
        /// Same reset as CompleteDownload, then raises the cancel event with the given cause; a
        /// second call for the same batch does nothing.
        /// </summary>
        private void CancelDownload(DownloadCancelInfo info)
        {
            if (isRun)
            {
                isRun = false;
                downloadCompleteList = null;
                downloadTargetList = null;

                timeOut?.Stop();
                timeOut?.Dispose();
                timeOut = null;

                this.InvokeDownloadCancelEvent(DownloadSource.MOBILE, info);
            }
        }

        /// <summary>
        /// Checks each downloaded file's original pixel count against PhotoDefine.PHOTO_PIXEL_LIMIT
        /// and stops at the first file above it.
        /// </summary>
        private bool CheckPhotoSizeLimit(List<DownloadInfo> downloadCompleteList, out int width, out int height)
        {
            Log.E($"CheckPhotoSizeLimit Start - fileCount : {(downloadCompleteList != null ? downloadCompleteList.Count : 0)}");
            try
            {
                if (downloadCompleteList == null)
                {
                    throw new ArgumentNullException();
                }

                foreach (DownloadInfo info in downloadCompleteList)
                {
                    Size2D imageSize = ImageLoading.GetOriginalImageSize(info.path);
                    int imageWidth = imageSize.Width;
                    int imageHeight = imageSize.Height;
                    // A failed size read is only logged; the values are still compared below.
                    if (imageWidth < 0 || imageHeight < 0)
                    {
                        Log.E("GetImageSize Fail : " + info.path);
                    }

                    Log.E($"CheckPhotoSizeLimit -  PhotoSize : {imageWidth}x{imageHeight} Ret : {(long)imageWidth * imageHeight <= PhotoDefine.PHOTO_PIXEL_LIMIT} file : {info.path}");

                    // The product is computed in long, so large sizes such as 50000 x 50000
                    // do not wrap.
                    if ((long)imageWidth * imageHeight > PhotoDefine.PHOTO_PIXEL_LIMIT)
                    {
                        width = imageWidth;
                        height = imageHeight;
                        return false;
                    }
                }
            }
            catch (Exception ex)
            {
                Log.E("CheckPhotoSizeLimit Exception : " + ex.ToString());
            }

            // Reached when no file exceeds the limit or an exception was caught; the size is
            // reported as 0x0 and the check passes.
            width = 0;
            height = 0;
            return true;
        }
    }
}
