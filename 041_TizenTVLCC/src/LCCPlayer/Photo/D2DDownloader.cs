/*
 * Connects mobile requests that arrive over the IoT channel, and content-sharing resolver
 * callbacks, to the photo download backend. Init starts the file-system helper and registers the
 * IoT handlers, and DeInit releases them together with the downloader and the resolver.
 * SetD2DUsetData stores the JSON user data and rebuilds the resolver; replies to the mobile read
 * "request_id" from that stored data. An "update_photo_info" request parses the image info and
 * creates either an SCloud or a direct downloader, and that downloader's start, end and cancel
 * events are relayed to the base Invoke methods. All handlers share the single photoDownloader
 * field, and most paths that finish or cancel a download dispose it and set it to null.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;
using static PhotoCommonLCC.DATA_TYPE;
using Tizen.Applications;
using Tizen.TV.LCC.Common;
using Tizen.TV.LCC.Common.Mobile;
using Tizen.TV.LCC.LCCPlayer.Common;
using Tizen.TV.Service.ContentSharing.Resolver;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.IoT.Server;
using Tizen.TV.Service.Sso;
using Switch = Tizen.TV.Service.ContentSharing.ContentProviderEventType;

namespace Tizen.TV.LCC.LCCPlayer.Photo
{
    using Log = Tizen.TV.LCC.Common.Log;

    internal class D2DDownloader : DownloaderBackend, IContentResolverListener
    {
        private static readonly string provider = "d2d-provider";
        /// <summary>
        /// Root folder for direct (D2D) downloads: the shared trusted directory, then the SSO GUID,
        /// then coss/d2d-provider/d2d/. It is passed to MobileImageInfo.Parse together with
        /// photoScloudPath.
        /// </summary>
        private static readonly string photoD2DPath = Tizen.Applications.Application.Current.DirectoryInfo.SharedTrusted + Sso.GetGuid() + "/" + "coss" + "/" + provider + "/" + "d2d" + "/";
        private static readonly string photoScloudPath = Tizen.Applications.Application.Current.DirectoryInfo.SharedTrusted + Sso.GetGuid() + "/" + "scloud" + "/" + "download";

        private ContentResolver contentResolver = null;
        private string d2dUserData;
        /// <summary>
        /// Created together with the instance, but Init must call its Init before it is used.
        /// </summary>
        private D2DFSSystem fsSystem = new D2DFSSystem();

        private D2DPhotoDownloaderBase photoDownloader = null;
        public D2DDownloader() : base()
        {
        }

        public override void Init()
        {
            base.Init();

            Log.Info("D2DDownloader Init Start ");

            Log.Info("FSSystem Init");
            // The helper gets the package name, the same name with an "FS" prefix, and a runtime
            // directory under /run/user/5001/ for this package.
            fsSystem.Init(AppInformation.Instance.PackageName,
                          "FS" + AppInformation.Instance.PackageName,
                          "/run/user/5001/" + AppInformation.Instance.PackageName);

            Log.Info("IOT Listener Add");
            // DeInit removes these same method groups, so every Init should be paired with one
            // DeInit.
            MobileControl.Instance.SetReceivedByChannelEvent(OnReceivedByIOTChannel);
            MobileControl.Instance.SetConfigChangedEvent(OnConfigChangedByIOTChannel);

            Log.Info("D2DDownloader Init End ");
        }

        public override void DeInit()
        {
            Log.Info("DeInit Start");

            Log.Info("PhotoDownload Dispose Start");
            // The downloader is released first, then the resolver, then the IoT handlers and the
            // file-system helper. The base class is torn down last.
            photoDownloader?.Dispose();
            photoDownloader = null;
            Log.Info("PhotoDownload Dispose End");

            Log.Info("contentResolver Dispose Start");
            contentResolver?.Dispose();
            contentResolver = null;
            Log.Info("contentResolver Dispose End");

            Log.Info("IOT Listener Remove");
            MobileControl.Instance.RemoveReceivedByChannelEvent(OnReceivedByIOTChannel);
            MobileControl.Instance.RemoveConfigChangedEvent(OnConfigChangedByIOTChannel);

            Log.Info("fsSystem Dispose Start");
            fsSystem?.Dispose();
            Log.Info("fsSystem Dispose End");

            Log.Info("baseDeInit");
            base.DeInit();
            Log.Info("DeInit End");
        }

        public override void Reset()
        {
            base.Reset();

            // A running download is cancelled with the UserCancel cause. InvokePhotoReset runs
            // whether or not a downloader existed.
            if (photoDownloader != null)
            {
                Log.Info("Reset : photoDownloader - Clear");
                photoDownloader.Clear(new DownloadCancelInfo(DownloadCancelInfo.Cause.UserCancel));
                photoDownloader.Dispose();
                photoDownloader = null;
            }
            InvokePhotoReset();
        }
        public override void Update()
        {
            base.Update();
            // The update is forwarded only while a downloader exists.
            photoDownloader?.Update();
        }

        public override void SetD2DUsetData(string uData)
        {
            // The base call comes before the duplicate check, so the base sees every call,
            // including repeated values.
            base.SetD2DUsetData(uData);

            try
            {
                // Unchanged data keeps the existing resolver. The field starts as null, so a first
                // call with null returns here and no resolver is created.
                if (d2dUserData == uData) return;

                d2dUserData = uData;
                if (contentResolver != null)
                {
                    Log.Info("contentResolver Dispose Start");
                    contentResolver?.Dispose();
                    contentResolver = null;
                    Log.Info("contentResolver Dispose End");
                }

                // The raw user data is handed to the provider as "content_info". A null value is
                // sent as an empty string.
                var ucInfo = new Service.ContentSharing.UserConfigurationInfo()
                {
                    PackageName = AppInformation.Instance.PackageName,
                    ContentProviderID = provider,
                    CacheMode = Service.ContentSharing.CacheMode.SearchSerial,
                    CachePath = Sso.GetGuid(),

                    HostInfo = new global::System.Collections.Generic.Dictionary<string, string>()
                    {
                        {"content_info", d2dUserData??"" }
                    }
                };

                // The resolver is built inside the delegate passed to FSEventManager.Send, not
                // directly here. This instance is the listener, so its On... methods receive the
                // resolver's events.
                FSEventManager.Send<FSEventManager.Object>(obj =>
                {
                    contentResolver = new ContentResolver(this, ucInfo);
                });

                Log.Info("Create ContentResolver With userData : " + d2dUserData);
            }
            catch (Exception e)
            {
                Log.Info(e.ToString());
            }
        }
        /// <summary>
        /// Only SCloud sources do any work here; every other type returns true at once. Success is
        /// judged by the file on disk rather than by the task. The wait is capped at 10 seconds,
        /// and whatever exists at path after that must be present and an image.
        /// </summary>
        public override bool LazyDownload(DownloadInfo.SourceType type, string id, string path)
        {
            if(type == DownloadInfo.SourceType.SCloud)
            {
                try
                {
                    var task = D2DPhotoDownloaderSCloud.LazyDownload(id, path);
                    task.Wait(10000);
                    if (File.Exists(path) == false)
                        throw new Exception("File Download Fail");
                    if (DownloaderImageUtil.IsImage(path) == false)
                        throw new Exception("Download file is not Image");
                }
                catch(Exception e)
                {
                    Log.Info(e.ToString());
                    return false;
                }
            }

            return true;
        }
        /// <summary>
        /// A cancel resets only SCloud lazy downloads, and the method returns true for every type.
        /// </summary>
        public override bool LazyDownloadCancel(DownloadInfo.SourceType type, string id, string path)
        {
            if(type == DownloadInfo.SourceType.SCloud)
            {
                D2DPhotoDownloaderSCloud.LazyDownloadReset(id, path);
            }
            return true;
        }

        #region ContentSharingEvent

        public void OnContentProviderChanged(ContentProviderEventArgs e)
        {
            try
            {
                // A Response event sends a "launch_content_app" reply that carries the request_id
                // from the stored user data. If the stored data cannot be parsed or has no
                // request_id, the exception lands in the catch below, and that also cancels the
                // current download.
                if (e.EventType == Switch.Response)
                {
                    var jData = JObject.Parse(d2dUserData);
                    var jResponse = new JObject
                    {
                        { "request","launch_content_app" },
                        { "template_app_id", AppInformation.Instance.AppID},
                        { "version", AppInformation.Instance.AppVersion},
                        { "request_id", jData["request_id"].ToString() },
                    };
                    // The "config" field is added only when the provider supplied "d2d_info".
                    if (e.Params.TryGetValue("d2d_info", out string val))
                    {
                        jResponse["config"] = val;
                    }
                    SendToMobile(jResponse.ToString());
                }
                else if (e.EventType == Switch.Added)
                {
                    Log.Info("OnContentProviderChanged - Added!!! ");
                    foreach (var entry in e.Params)
                    {
                        Log.Info("EntryKey : " + entry.Key);
                    }
                }
                else if (e.EventType == Switch.ErrorConnect)
                {
                    Log.Info("OnContentProviderChanged - Error");
                    // A connection error cancels the download with the CossError cause.
                    if (photoDownloader != null)
                    {
                        Log.Info("OnContentProviderChanged - Error : Cancel Download");
                        photoDownloader.Clear(new DownloadCancelInfo(DownloadCancelInfo.Cause.CossError));
                        photoDownloader.Dispose();
                        photoDownloader = null;
                    }
                }

                // The event is forwarded after the branches above. After ErrorConnect the field is
                // already null, so the failing downloader does not see that event.
                photoDownloader?.OnContentProviderChanged(e);
            }
            catch (Exception gt)
            {
                Log.Info(gt.ToString());
                Log.Info("OnContentProviderChanged Fail.. Clear PhotoDownloader");
                if (photoDownloader != null)
                {
                    Log.Info("OnContentProviderChanged - Error : Cancel Download");
                    photoDownloader.Clear(new DownloadCancelInfo(DownloadCancelInfo.Cause.CossError));
                    photoDownloader.Dispose();
                    photoDownloader = null;
                }
            }

        }
        public void OnContentSharingFrameworkChanged() { }

        /// <summary>
        /// Request results are only logged.
        /// </summary>
        public void OnRequestDone(RequestDoneEventArgs e)
        {
            Log.Info("OnRequestDone" + e);
            Log.Info("OnRequestDone" + e);
            Log.Info("OnRequestDone" + e);
        }
        #endregion ContentSharingEvent

        #region IOT Event

        protected void OnReceivedByIOTChannel(object sender, ReceivedDataEventArgs e)
        {
            try
            {
                // e.Data must be JSON with a "request" field. If parsing fails or the field is
                // missing, the exception is logged and nothing is sent back.
                var jData = JObject.Parse(e.Data);
                Log.Info("OnReceivedByIOTChannel " + jData);

                string req = jData["request"].ToString();
                if (req == "update_photo_info")
                {
                    // Parse receives both download roots. A null result skips creating a
                    // downloader.
                    D2DPhotoDataType.MobileImageInfo imgInfo = D2DPhotoDataType.MobileImageInfo.Parse(jData, photoScloudPath, photoD2DPath);
                    Log.Info($"PhotoDownloader Target Info count[{imgInfo?.Count ?? 0}]");

                    if (imgInfo != null)
                    {
                        // The previous downloader is disposed without Clear, so no cancel cause is
                        // reported for it, and the field is then overwritten.
                        if (photoDownloader != null)
                        {
                            Log.Info($"New Target Curr Photo Clear");
                            photoDownloader?.Dispose();
                        }

                        // The content provider named in the image info picks the implementation:
                        // the SCloud value selects the SCloud downloader, and any other value
                        // selects the direct one.
                        if (imgInfo.ImgCP == Define.IMGCP_SCLOUD)
                        {
                            Log.Info($"PhotoDownloader SCLOUD Start");
                            photoDownloader = new D2DPhotoDownloaderSCloud();
                        }
                        else
                        {
                            Log.Info($"PhotoDownloader D2D Start");
                            photoDownloader = new D2DPhotoDownloaderDirect();
                        }
                        // The handlers are attached before the download starts, so events raised
                        // by StartDownloadWithMobileInfo reach them.
                        photoDownloader.DownloadStartEvent += OnPhotoDownloadStart;
                        photoDownloader.DownloadEndEvent += OnPhotoDownloadEnd;
                        photoDownloader.DownloadCancelEvent += OnPhotoDownloadCancel;

                        photoDownloader.StartDownloadWithMobileInfo(imgInfo);
                    }

                    // The "ready" acknowledgement is sent for every "update_photo_info" request
                    // that got this far, even when imgInfo was null and nothing started.
                    var jReadyFeedbackData = JObject.Parse(d2dUserData);
                    var jReadyFeedback = new JObject
                    {
                        { "event","update_photo_info" },
                        { "stat", "ready" },
                        { "request_id", jReadyFeedbackData["request_id"].ToString() },
                    };
                    SendToMobile(jReadyFeedback.ToString());
                }
                else if (req == "cancel_photo_update")
                {
                    Log.Info($"cancel_photo_update");
                    
                    if (photoDownloader != null)
                    {
                        Log.Info("photoDownloader - Clear");
                        // A cancel from the mobile clears the download with the MobileCancel cause
                        // before disposing it. With no active downloader the request has no
                        // effect.
                        photoDownloader.Clear(new DownloadCancelInfo(DownloadCancelInfo.Cause.MobileCancel));
                        photoDownloader.Dispose();
                        photoDownloader = null;
                    }
                }
            }
            catch (Exception gt)
            {
                Log.Info(gt.ToString());
            }
        }

        /// <summary>
        /// Config changes from the IoT channel are received but ignored.
        /// </summary>
        public void OnConfigChangedByIOTChannel(JArray configArr)
        {
        }

        #endregion IOT Event

        #region PhotoDownloader Event

        private void OnPhotoDownloadStart(D2DPhotoDownloaderBase.DownloadSource source)
        {
            Log.Info($"OnPhotoDownloadStart source[{source}]");

            // Only the D2D and SCLOUD sources raise the start notification; the MOBILE source does
            // not.
            if (source == D2DPhotoDownloaderBase.DownloadSource.D2D ||
                source == D2DPhotoDownloaderBase.DownloadSource.SCLOUD)
            {
                InvokePhotoDownloadStart();
            }
        }

        private void OnPhotoDownloadEnd(D2DPhotoDownloaderBase.DownloadSource source, List<DownloadInfo> downloadList)
        {
            Log.Info($"OnPhotoDownloadEnd source[{source}] downloadCount[{downloadList?.Count ?? 0}]");

            // A null or empty result is reported as a cancel with the Unknown cause. For example,
            // a count of 0 goes to the else branch and no "ok" is sent.
            if (downloadList != null && downloadList.Count > 0)
            {
                // Only MOBILE-sourced results send the "ok" status back to the mobile, with the
                // same request_id as the earlier "ready".
                if (source == D2DPhotoDownloaderBase.DownloadSource.MOBILE)
                {
                    var jReadyFeedbackData = JObject.Parse(d2dUserData);
                    var jReadyFeedback = new JObject
                    {
                        { "event","update_photo_info" },
                        { "stat", "ok" },
                        { "request_id", jReadyFeedbackData["request_id"].ToString() },
                    };
                    SendToMobile(jReadyFeedback.ToString());
                }
                InvokePhotoDownloadDown(downloadList);
            }
            else
            {
                InvokePhotoDownloadCancel(new DownloadCancelInfo(DownloadCancelInfo.Cause.Unknown));
            }
            
            Log.Info("Done : photoDownloader - Clear");
            // The downloader is disposed from within its own end event, whatever the outcome.
            photoDownloader?.Dispose();
            photoDownloader = null;
        }
        private void OnPhotoDownloadCancel(D2DPhotoDownloaderBase.DownloadSource source, DownloadCancelInfo info)
        {
            // The cancel is only relayed; the downloader stays in the field until a later Reset,
            // error or new request replaces it.
            InvokePhotoDownloadCancel(info);
        }
        #endregion

        private void SendToMobile(string msg)
        {
            Log.Info("SendToMobile : " + msg);
            MobileControl.Instance.Send(msg);
        }

        /// <summary>
        /// Converts PhotoInfo items into DownloadInfo entries and reports them as downloaded. For
        /// example, items [MOBILE, SCLOUD_ALBUM] become [D2D, SCloud]. A null list or any other
        /// type throws, so the whole batch is dropped and nothing is invoked.
        /// </summary>
        private void SendPhotoChangeEvent(D2DPhotoDownloaderBase.DownloadSource source, List<PhotoCommonLCC.DATA_TYPE.PhotoInfo> list)
        {
            try
            {
                if (list == null)
                {
                    throw new Exception("List is NULL");
                }
                List<DownloadInfo> downloadInfo = new List<DownloadInfo>();
                foreach (PhotoCommonLCC.DATA_TYPE.PhotoInfo item in list)
                {
                    var info = new DownloadInfo()
                    {
                        path = item.Path
                    };
                    // All three SCloud modes (album, individual, story) map to the SCloud source
                    // type.
                    if (item.Type == EPHOTO_MODE.SCLOUD_ALBUM ||
                        item.Type == EPHOTO_MODE.SCLOUD_INDI ||
                        item.Type == EPHOTO_MODE.SCLOUD_STORY)
                    {
                        info.type = DownloadInfo.SourceType.SCloud;
                    }
                    else if (item.Type == EPHOTO_MODE.MOBILE)
                    {
                        info.type = DownloadInfo.SourceType.D2D;
                    }
                    else
                    {
                        throw new Exception($"Unknow Type {info.type}");
                    }
                    Log.Info("DownloadEvent -  " + info);
                    downloadInfo.Add(info);
                }

                InvokePhotoDownloadDown(downloadInfo);
            }
            catch (Exception gt)
            {
                Log.Info(gt.ToString());
            }
        }
    }
}
