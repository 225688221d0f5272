using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Tizen.TV.LCC.LCCPlayer.Common;

namespace Tizen.TV.LCC.LCCPlayer.Photo
{
    using Log = Tizen.TV.LCC.Common.Log;

    /// <summary>
    /// Photos a phone picked from its cloud: a request lists them (their ids, web addresses and
    /// where each is to be stored) and is answered at once with that list, as cloud photos are
    /// fetched only when the player asks for one (<see cref="LazyDownload"/>); a fetch still
    /// running for a photo is called off by <see cref="LazyDownloadReset"/>.
    /// </summary>
    class D2DPhotoDownloaderSCloud : D2DPhotoDownloaderBase
    {
        private static readonly object lazyLock = new object();
        private static readonly Dictionary<string, string> photoUrls = new Dictionary<string, string>();
        private static readonly Dictionary<string, CancellationTokenSource> lazyDownloads = new Dictionary<string, CancellationTokenSource>();

        public D2DPhotoDownloaderSCloud()
        { }

        /// <summary>
        /// Requests from another provider are refused with false. Otherwise the listed photos are
        /// reported as downloaded from the cloud (start, then end with the list) and true is
        /// returned. A null info throws inside the try and gives false.
        /// </summary>
        public override bool StartDownloadWithMobileInfo(D2DPhotoDataType.MobileImageInfo info)
        {
            try
            {
                if (info.ImgCP != Define.IMGCP_SCLOUD)
                    return false;

                base.StartDownloadWithMobileInfo(info);
                InvokeDownloadStartEvent(DownloadSource.SCLOUD);

                List<DownloadInfo> list = new List<DownloadInfo>();
                lock (lazyLock)
                {
                    for (int i = 0; i < info.Count; i++)
                    {
                        D2DPhotoDataType.MobileImageSource source = info.ImageSources[i];
                        photoUrls[source.imgid] = source.imgurl;
                        list.Add(new DownloadInfo
                        {
                            type = DownloadInfo.SourceType.SCloud,
                            id = source.imgid,
                            path = source.imgpath,
                            uploadPath = info.UploadPath,
                            imageIndex = i,
                            mobileOSType = info.osType,
                        });
                    }
                }

                Log.E($"StartDownloadWithMobileInfo : SCloud photo count[{list.Count}]");
                InvokeDownloadEndEvent(DownloadSource.SCLOUD, list);
                return true;
            }
            catch (Exception e)
            {
                Log.E(e.ToString());
                return false;
            }
        }

        /// <summary>Fetches the cloud photo with this id to the path; a photo never listed fails.</summary>
        public static Task LazyDownload(string id, string path)
        {
            string url;
            CancellationTokenSource cts = new CancellationTokenSource();
            lock (lazyLock)
            {
                if (!photoUrls.TryGetValue(id, out url))
                {
                    return Task.FromException(new Exception("Unknown SCloud photo " + id));
                }
                if (lazyDownloads.TryGetValue(id, out CancellationTokenSource running))
                {
                    running.Cancel();
                }
                lazyDownloads[id] = cts;
            }
            return new PhotoCommonLCC.Downloader().DownloadFileAsync(url, path, cts.Token).ContinueWith(task =>
            {
                lock (lazyLock)
                {
                    if (lazyDownloads.TryGetValue(id, out CancellationTokenSource current) && current == cts)
                    {
                        lazyDownloads.Remove(id);
                    }
                }
                cts.Dispose();
                task.GetAwaiter().GetResult();
            });
        }

        /// <summary>Calls off a fetch of this photo that is still running.</summary>
        public static void LazyDownloadReset(string id, string path)
        {
            lock (lazyLock)
            {
                if (lazyDownloads.TryGetValue(id, out CancellationTokenSource running))
                {
                    running.Cancel();
                    lazyDownloads.Remove(id);
                }
            }
        }
    }
}
