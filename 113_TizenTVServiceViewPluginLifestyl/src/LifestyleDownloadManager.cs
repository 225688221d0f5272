/*
 * Keeps a size-capped cache of Lifestyle images keyed by URL and downloads them through
 * FSDownloadManager into a shared cache folder. Callers register URLs with RegisterImage, attach
 * listeners, and report visibility with NotifyImageOnShow and NotifyImageOnHide. Showing an image
 * that is not yet downloaded queues it, and a single worker thread drains that queue. For each
 * image the worker reserves its size cap against totalSize and, when the cap would be exceeded,
 * first evicts hidden, lower-priority images. OnDownloadComplete then swaps the reservation for
 * the real file size and notifies listeners. The imageMap lock guards map access, the queue has
 * its own lock, and totalSize and the worker flag are guarded by a lock on the instance.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Tizen.TV.Service.CoBA;
using Tizen.TV.Service.CoBA.Common;
using static Tizen.TV.Service.CoBA.Common.FSDownloadManager;
using Tizen.TV.Service.LifestyleHome.Util;

namespace Tizen.TV.Service.ViewPlugin.Lifestyle
{
    /// <summary>
    /// A singleton, so all views share one map, one queue and one size counter. It is also the
    /// completion listener passed with every download request it makes.
    /// </summary>
    internal class LifestyleDownloadManager : Singleton<LifestyleDownloadManager>, IFSDownloadManagerListener
    {
        /// <summary>
        /// The one FSDownloadManager used here for requests, path lookups and removals.
        /// </summary>
        private FSDownloadManager downloadManager = new FSDownloadManager();
        /// <summary>
        /// Registered images keyed by URL. A queued download is only attempted for a URI that has
        /// an entry here.
        /// </summary>
        private Dictionary<string, ImageObject> imageMap = new Dictionary<string, ImageObject>();
        /// <summary>
        /// Target folder for downloads. It is also passed as the request category and as the folder
        /// for removals.
        /// </summary>
        private readonly string lifestyleCategoryLocalCachePath = DB.PATH_SHARED_TRUSTED + "/data/image/Lifestyle/";

        /// <summary>
        /// Pending requests as (URI, force) pairs. Index 0 is served next.
        /// </summary>
        private List<(string, bool)> requestDownloadImages = new List<(string, bool)>();

        /// <summary>
        /// True while a worker thread exists. It is read and written only under lock(this).
        /// </summary>
        private bool isDownloadThreadRunning = false;
        /// <summary>
        /// Bytes counted against CommonUtil.MaxDownloadSize: files on disk plus the LimitedSize
        /// reserved for each download still in flight.
        /// </summary>
        private long totalSize = 0;

        private LifestyleDownloadManager()
        {
            try
            {
                // Seeds totalSize with the files already in the cache folder, so they count
                // against the cap from the start.
                UpdateTotalSize(GetDirectoryLength(lifestyleCategoryLocalCachePath));

                // Previously downloaded URLs are registered again with no icon type and priority
                // 0. RegisterImage queues a lazy job, so these entries reach imageMap only after
                // the constructor returns.
                List<string> downloadedUrl = downloadManager.GetDownloadedUrl(lifestyleCategoryLocalCachePath);
                if (downloadedUrl != null)
                {
                    foreach (var url in downloadedUrl)
                    {
                        RegisterImage(url, LifeStyleIconTypes.None, 0);
                        CommonFunction.PrintfLongStr("register image " + url + " done");
                    }
                }
            }
            catch (Exception e)
            {
                // A failure here is only logged, and the instance keeps whatever total was counted
                // before it.
                FSLogger.ErrorC(e.Message);
            }
        }

        //adjust total size , add or remove images
        private void UpdateTotalSize(long value)
        {
            // Positive values add or reserve bytes and negative values release them. The log shows
            // the new total in megabytes, so a total of 3145728 bytes prints as 3.0.
            lock (this)
            {
                totalSize += value;
                FSLogger.ErrorC("Total Size update to {%f1} M", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, null, null, null, null, null, (float)(totalSize) / 1024 / 1024);
            }
        }

        //kick task to download image
        private void DoDownloadTaskPL()
        {
            //for saving the number of threads , just create one download thread
            lock (this)
            {
                // The check and the set happen under one lock, so two callers cannot both start a
                // worker. A caller that finds one running just returns and leaves its queued item
                // to that worker.
                if (isDownloadThreadRunning)
                {
                    FSLogger.ErrorC("The download thread is running now , no need to start another task thread");
                    return;
                }
                else
                {
                    isDownloadThreadRunning = true;
                }
            }

            //create thread to emptying download queue
            FSParallelThread.Task((unused) =>
            {
                try
                {
                    // Each pass pops the head of the queue. The loop ends when the queue is empty,
                    // and the thread then finishes.
                    while (true)
                    {
                        String uri = string.Empty;
                        bool force = false;
                        lock (requestDownloadImages)
                        {
                            if (requestDownloadImages.Count <= 0)
                            {
                                break;
                            }
                            else
                            {
                                (string requestUri, bool isForce) = requestDownloadImages[0];
                                uri = requestUri;
                                force = isForce;
                                requestDownloadImages.RemoveAt(0);
                            }
                        }
                        ImageObject requestImageObject = null;
                        lock (imageMap)
                        {
                            // The item is dropped without downloading when the URI is
                            // unregistered, already downloading or downloaded, or hidden while the
                            // request is not forced.
                            if (imageMap.ContainsKey(uri))
                            {
                                if (imageMap[uri].DownloadStatus != LifestyleDownloadStatus.NotDownloaded)
                                {
                                    continue;
                                }

                                //force download dosen't care about is on screen. 
                                if (!force && !imageMap[uri].IsOnScreen)
                                {
                                    continue;
                                }
                                else
                                {
                                    requestImageObject = imageMap[uri];
                                }
                            }
                            else
                            {
                                CommonFunction.PrintfLongStr("Ignore Download " + uri);
                                continue;
                            }

                        }
                        // Free space is the cap minus totalSize, which already includes
                        // reservations for downloads still in flight.
                        long freeSpace = GetFreeSpace();
                        if (freeSpace < requestImageObject.LimitedSize)
                        {
                            // Asks for just the shortfall: with 200 KiB of room and a LimitedSize
                            // of 360 KiB, FreeUpSpace is asked for 160 KiB.
                            if (!FreeUpSpace(requestImageObject.LimitedSize - freeSpace))
                            {
                                // When eviction cannot cover the shortfall, the item goes back to
                                // the front and the loop retries every 500 ms. This continues
                                // until space appears or the image fails the eligibility checks
                                // above, for example after it is hidden.
                                CommonFunction.PrintfLongStr("free space is not enough , unable to download " + uri + ", just sleep 500ms and try again");
                                lock (requestDownloadImages)
                                {
                                    //return task to queue
                                    requestDownloadImages.Insert(0, (uri, force));
                                }

                                //couldn't reach disk space limit , wait a moment and continue
                                Thread.Sleep(500);
                                continue;
                            }
                        }

                        // The request carries the image's LimitedSize and uses the cache folder as
                        // its category.
                        FSDownloadManager.FSUrl url = new FSDownloadManager.FSUrl("", "", uri, requestImageObject.LimitedSize, null);
                        url.category = lifestyleCategoryLocalCachePath;
                        // The local file name is the cache folder plus the URL's hash as an
                        // unsigned number plus the text after the last slash. A URL ending in
                        // "/icons/b.png" gives "<hash>b.png", and a URL with no slash keeps its
                        // whole text after the hash.
                        downloadManager.RequestDownloadImage(url, this, lifestyleCategoryLocalCachePath + ((uint)url.srcUrl.GetHashCode()).ToString() + url.srcUrl.Substring(url.srcUrl.LastIndexOf("/") + 1));
                        // Marking the image Downloading makes any later queue entry for the same
                        // URI fail the status check.
                        requestImageObject.DownloadStatus = LifestyleDownloadStatus.Downloading;
                        // Reserves the full LimitedSize up front. The subtraction of LimitedSize
                        // in OnDownloadComplete balances it.
                        UpdateTotalSize(requestImageObject.LimitedSize);
                    }

                }
                catch (Exception e)
                {
                    // An exception ends this worker. Items still queued wait until the next
                    // RequestDownload starts another one.
                    FSLogger.ErrorC(e.Message);
                }
                finally
                {
                    //directly release lock in finally , so no chance to stuck forever
                    lock (this)
                    {
                        isDownloadThreadRunning = false;
                    }
                }
                return null;
            }, null, false, 5000);

        }

        /// <summary>
        /// An image counts as Downloaded when the download manager returns a non-empty local path
        /// for it. Lookup errors count as NotDownloaded.
        /// </summary>
        private LifestyleDownloadStatus GetImageDownloadStatus(string uri)
        {
            try
            {
                string localPath = downloadManager.GetPath(uri, false);
                if (!string.IsNullOrEmpty(localPath))
                {
                    return LifestyleDownloadStatus.Downloaded;
                }
                return LifestyleDownloadStatus.NotDownloaded;
            }
            catch (Exception e)
            {
                FSLogger.ErrorC(e.Message);
                return LifestyleDownloadStatus.NotDownloaded;
            }
        }
        /// <summary>
        /// Sums file sizes under dirPath recursively. A missing folder gives 0, and an exception at
        /// any level makes that level report 0 for its whole subtree.
        /// </summary>
        private long GetDirectoryLength(string dirPath)
        {
            long len = 0;
            try
            {
                if (!Directory.Exists(dirPath))
                {
                    return 0;
                }
                DirectoryInfo di = new DirectoryInfo(dirPath);
                foreach (FileInfo fi in di.GetFiles())
                {
                    len += fi.Length;
                }
                DirectoryInfo[] dis = di.GetDirectories();
                if (dis.Length > 0)
                {
                    for (int i = 0; i < dis.Length; i++)
                    {
                        len += GetDirectoryLength(dis[i].FullName);
                    }
                }
                return len;
            }
            catch (Exception e)
            {
                FSLogger.ErrorC(e.Message);
                return 0;
            }
        }
        /// <summary>
        /// Returns the size in bytes, or 0 when the file cannot be read.
        /// </summary>
        private long GetFileLength(string filePath)
        {
            try
            {
                FileInfo fi = new FileInfo(filePath);
                return fi.Length;
            }
            catch (Exception e)
            {
                FSLogger.ErrorC(e.Message);
                return 0;
            }
        }

        /// <summary>
        /// Byte caps: in Uxtype10fit, banners get 1 MiB and other icons 360 KiB. Otherwise UHD
        /// resolution gives 1.5 MiB to every type, and other resolutions give 1.5 MiB to banners
        /// and 360 KiB to everything else.
        /// </summary>
        private int GetLimitedSize(LifeStyleIconTypes type)
        {
            if (TVCommonUtil.TVLifestyleType == LifeStyleTypes.Uxtype10fit)
            {
                if (type == LifeStyleIconTypes.BannerIcon)
                {
                    return 1024 * 1024;
                }
                else
                {
                    return 360 * 1024;
                }
            }
            else
            {
                if (FSSystemProperty.Resolution == FSSystemProperty.ImageResolution.IMAGE_UHD)
                {
                    return 1024 * 1536;
                }
                else
                {
                    if (type == LifeStyleIconTypes.BannerIcon)
                    {
                        return 1024 * 1536;
                    }
                    else
                    {
                        return 360 * 1024;
                    }
                }

            }
        }
        /// <summary>
        /// Negative when totalSize is above the cap, for example when files already on disk exceed
        /// it.
        /// </summary>
        private long GetFreeSpace()
        {
            return CommonUtil.MaxDownloadSize - totalSize;
        }
        /// <summary>
        /// Evicts downloaded, hidden images, lowest Priority first, until their ImageSizes add up
        /// to size. Nothing is evicted and false is returned unless the whole amount can be
        /// covered.
        /// </summary>
        private bool FreeUpSpace(long size)
        {
            try
            {

                //no need to remove any image
                if (size <= 0)
                {
                    FSLogger.ErrorC("the size[{%d1}] to free up is less than 0", size);
                    // A zero or negative request needs no eviction and counts as success.
                    return true;
                }
                //try to find enough size to release from downloaded images
                long freeUpSize = size;

                List<ImageObject> sortedImageMap;
                lock (imageMap)
                {
                    // The sorted snapshot is taken under the lock. The selection loop then works
                    // on this copy.
                    sortedImageMap = imageMap.Values.OrderBy(o => o.Priority).ToList();
                }
                List<ImageObject> removeList = new List<ImageObject>();
                foreach (ImageObject image in sortedImageMap)
                {
                    if (freeUpSize <= 0)
                    {
                        break;
                    }

                    // Images on screen or not fully downloaded are never chosen. Asking for 500
                    // KiB with candidates of 300 KiB and 400 KiB takes both, and freeUpSize goes
                    // 500, 200, -200.
                    if (image.DownloadStatus == LifestyleDownloadStatus.Downloaded && !image.IsOnScreen)
                    {
                        removeList.Add(image);
                        freeUpSize -= image.ImageSize;
                    }

                }
                if (freeUpSize <= 0)
                {
                    foreach (var image in removeList)
                    {
                        // Each eviction releases its bytes and resets the entry so a later show
                        // can download it again. It then deletes the file and tells that image's
                        // listeners.
                        UpdateTotalSize(-image.ImageSize);
                        CommonFunction.PrintfLongStr("request to remove " + image.URI + " / " + image.LocalPath);
                        image.DownloadStatus = LifestyleDownloadStatus.NotDownloaded;
                        image.LocalPath = string.Empty;
                        image.ImageSize = 0;

                        downloadManager.RemoveImage(image.URI, lifestyleCategoryLocalCachePath);

                        foreach (var value in image.Listeners)
                        {
                            value.OnImageRemoved(image.URI);
                        }
                    }
                    return true;
                }

                // Nothing has been removed at this point, and the caller treats false as "wait and
                // retry".
                FSLogger.ErrorC("could not remove images to free up %f1 MB", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, null, null, null, null, null, (float)size / 1024 / 1024);
                return false;
            }
            catch (Exception e)
            {
                FSLogger.ErrorC(e.Message);
                return false;
            }
        }


        //get path from FSDownloadManager (public interface)
        public string GetPath(string url)
        {
            try
            {
                // Only http URLs are resolved through the download manager. Anything else is
                // treated as a local path already and returned unchanged.
                if (CommonFunction.StringStartWithHttp(url))
                {
                    string path = downloadManager.GetPath(url, false);
                    CommonFunction.PrintfLongStr(url + " / " + path);
                    return path;
                }
                else
                {
                    return url;
                }
            }
            catch (Exception e)
            {
                FSLogger.ErrorC(e.Message);
                // Lookup errors give an empty path, which callers treat as "not downloaded".
                return string.Empty;
            }
        }

        /// <summary>
        /// Runs as a lazy job, so the entry is added or updated after this call returns.
        /// Registering again adds one to Priority, then raises it to priority if that is higher,
        /// and LimitedSize only ever grows. For example, Priority 2 registered again with 5 becomes
        /// 5, and with 0 becomes 3.
        /// </summary>
        public void RegisterImage(string uri, LifeStyleIconTypes type, int priority = 0)
        {
            FSLazyThread.RegisterJob((unused) =>
            {
                int limitedSize = GetLimitedSize(type);

                // This check and the Add below run under the imageMap lock, the same lock the
                // worker thread reads the map under.
                lock (imageMap)
                {
                    if (imageMap.ContainsKey(uri))
                    {
                        //image is already exist
                        ImageObject image = imageMap[uri];
                        //conuter for register
                        image.Priority++;

                        //update priority
                        if (image.Priority < priority)
                        {
                            image.Priority = priority;
                        }

                        //increase limitSize
                        if (limitedSize > image.LimitedSize)
                        {
                            image.LimitedSize = limitedSize;
                        }
                    }
                    else
                    {
                        ImageObject imageObject = new ImageObject();

                        imageObject.URI = uri;
                        imageObject.DownloadStatus = GetImageDownloadStatus(uri);
                        imageObject.LimitedSize = limitedSize;
                        imageObject.IsOnScreen = false;
                        imageObject.Priority = priority;
                        imageObject.LocalPath = GetPath(uri);
                        imageObject.ImageSize = 0;
                        // A new entry for a file already cached takes its size from disk, so
                        // eviction can count those bytes.
                        if (imageObject.DownloadStatus == LifestyleDownloadStatus.Downloaded)
                        {
                            imageObject.ImageSize = GetFileLength(GetPath(uri));
                        }

                        imageMap.Add(uri, imageObject);
                    }
                }
            }, null);
        }
        /// <summary>
        /// Runs as a lazy job and adds each listener once. An unregistered URI or a repeated
        /// listener is only logged.
        /// </summary>
        public void RegisterListener(string uri, IImageStateListener listener)
        {
            FSLazyThread.RegisterJob((unused) =>
            {
                if (!imageMap.ContainsKey(uri))
                {
                    CommonFunction.PrintfLongStr("The image uri " + uri + " is not in imageMap");
                    return;
                }
                if (imageMap[uri].Listeners.Contains(listener))
                {
                    FSLogger.ErrorC("Added before , no need to Add again");
                    return;
                }
                imageMap[uri].Listeners.Add(listener);
            }, null);
        }
        /// <summary>
        /// Runs as a lazy job. An unregistered URI or a listener that was never added is only
        /// logged.
        /// </summary>
        public void UnregisterListener(string uri, IImageStateListener listener)
        {
            FSLazyThread.RegisterJob((unused) =>
            {
                if (!imageMap.ContainsKey(uri))
                {
                    CommonFunction.PrintfLongStr("The image uri " + uri + " is not in imageMap");
                    return;
                }
                if (!imageMap[uri].Listeners.Contains(listener))
                {
                    FSLogger.ErrorC("Not added before , can't Unregister");
                    return;
                }
                imageMap[uri].Listeners.Remove(listener);
            }, null);
        }

        /// <summary>
        /// Moves the URI to the front of the queue and drops any earlier entry for it, so the
        /// newest request is served first. It then makes sure a worker is running.
        /// </summary>
        private void RequestDownload(string uri, bool force = false)
        {
            try
            {
                CommonFunction.PrintfLongStr("RequestDownload " + uri);
                lock (requestDownloadImages)
                {
                    requestDownloadImages.RemoveAll(x => x.Item1 == uri);
                    requestDownloadImages.Insert(0, (uri, force));
                }
                DoDownloadTaskPL();
            }
            catch (Exception e)
            {
                FSLogger.ErrorC(e.Message);
            }
        }

        /// <summary>
        /// Marks the image as on screen, which protects it from eviction and lets its non-forced
        /// queue entry pass the worker's check. Only an image still NotDownloaded is queued.
        /// </summary>
        public void NotifyImageOnShow(string uri)
        {
            try
            {
                FSLazyThread.RegisterJob((unused) =>
                {
                    CommonFunction.PrintfLongStr("NotifyImageOnShow " + uri);
                    lock (imageMap)
                    {
                        if (!imageMap.ContainsKey(uri))
                        {
                            CommonFunction.PrintfLongStr(uri + " is not in the imageMap");
                            return;
                        }
                        imageMap[uri].IsOnScreen = true;

                        if (imageMap[uri].DownloadStatus != LifestyleDownloadStatus.NotDownloaded)
                        {
                            return;
                        }

                    }
                    //OnScreen Request dosen't need to force download
                    RequestDownload(uri);
                }, null);
            }
            catch (Exception e)
            {
                // Only errors from scheduling the job land here. Errors inside the job run
                // elsewhere and are not caught by this block.
                FSLogger.ErrorC(e.Message);
            }

        }
        /// <summary>
        /// Clears IsOnScreen. A downloaded image becomes evictable, and a queued non-forced request
        /// for it is dropped. A download already in flight is left alone.
        /// </summary>
        public void NotifyImageOnHide(string uri)
        {
            try
            {
                FSLazyThread.RegisterJob((unused) =>
                {
                    CommonFunction.PrintfLongStr("NotifyImageOnHide " + uri);
                    lock (imageMap)
                    {
                        if (!imageMap.ContainsKey(uri))
                        {
                            CommonFunction.PrintfLongStr(uri + " is not in the imageMap");
                            return;
                        }
                        imageMap[uri].IsOnScreen = false;

                    }

                }, null);
            }
            catch (Exception e)
            {
                FSLogger.ErrorC(e.Message);
            }

        }

        /// <summary>
        /// FSDownloadManager calls this for each request made with this listener. The bookkeeping
        /// runs on a separate task under the imageMap lock.
        /// </summary>
        public void OnDownloadComplete(bool success, FSUrl url)
        {
            FSParallelThread.Task((o) =>
            {
                CommonFunction.PrintfLongStr(string.Format("DownloadComplete!, success : {0}, key : [{1}] url : [{2}] Filename : [{3}] ", success, url.key, url.srcUrl, url.filename));
                lock (imageMap)
                {
                    if (imageMap.ContainsKey(url.srcUrl))
                    {
                        if (success)
                        {
                            //if image already updated , just return , dosen't call multi times
                            if (imageMap[url.srcUrl].DownloadStatus == LifestyleDownloadStatus.Downloaded)
                            {
                                FSLogger.ErrorC("Already updated before , ignore !");
                                return false;
                            }

                            // When the downloader gave no file name, the path is looked up again.
                            // If that also fails, the entry is left as it is.
                            if (string.IsNullOrEmpty(url.fullfilename))
                            {
                                //get image path from url
                                string localPath = downloadManager.GetPath(url.srcUrl, false);
                                if (string.IsNullOrEmpty(localPath))
                                {
                                    FSLogger.ErrorC("DownloadComplete but can't get the local path!");
                                    return false;
                                }
                                url.fullfilename = localPath;
                            }


                            //update internal imageMap
                            imageMap[url.srcUrl].DownloadStatus = LifestyleDownloadStatus.Downloaded;
                            imageMap[url.srcUrl].LocalPath = url.fullfilename;

                            // Counts the real size. A 120 KiB file against a 360 KiB reservation
                            // adds 120 KiB here and removes 360 KiB below, a net 120 KiB.
                            long fileSize = GetFileLength(url.fullfilename);
                            imageMap[url.srcUrl].ImageSize = fileSize;

                            //update total size
                            UpdateTotalSize(fileSize);

                            //notify
                            foreach (var listener in imageMap[url.srcUrl].Listeners)
                            {
                                //give url and local path
                                listener.OnImageDownload(true, url.srcUrl, url.fullfilename);
                            }
                        }
                        else
                        {
                            imageMap[url.srcUrl].DownloadStatus = LifestyleDownloadStatus.NotDownloaded;
                            //notify
                            foreach (var listener in imageMap[url.srcUrl].Listeners)
                            {
                                // A failed download resets the status to NotDownloaded, so a later
                                // request for this URI downloads it again.
                                listener.OnImageDownload(false, url.srcUrl, url.fullfilename);
                            }
                        }

                        //failed or success, need to decrease size in advanced (in request download)
                        UpdateTotalSize(-imageMap[url.srcUrl].LimitedSize);
                    }
                    else
                    {
                        // A completion for an unregistered URL is only logged.
                        CommonFunction.PrintfLongStr(url.srcUrl + " is not in the imageMap");
                    }
                }

                //if failed, it will retry next time
                return true;
            }, null, false, 5000);
        }
    }
}
