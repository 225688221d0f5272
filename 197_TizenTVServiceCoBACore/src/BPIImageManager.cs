/*
 * Bridges BPI image requests to FSDownloadManager. Create builds the download manager on a
 * parallel task and registers GetPath with BPIFactory. GetPath returns a local path and, when
 * notification is requested for a file that is missing, queues a new download and remembers its
 * URL in reqDownloadNotify. A successful download of a remembered URL is reported back through
 * BPIFactory. Begin and End bracket a walk of the preview tree that collects focused_icon URLs
 * into hashUrl.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Newtonsoft.Json;

namespace Tizen.TV.Service.CoBA.Core
{
    internal class BPIImageManager : IFSGlobalHandler
    {
        /// <summary>
        /// Deserialization target for preview data; Json.NET ignores every other property, so only
        /// focused_icon is read.
        /// </summary>
        class JsonData
        {
            public string focused_icon = null;
        }

        /// <summary>
        /// Assigned on the background task started in Create, so it stays null until that task has
        /// run; GetPath checks for this.
        /// </summary>
        private FSDownloadManager dm = null;

        /// <summary>
        /// URLs re-requested by GetPath with notification on, consumed by OnDownloadComponet or
        /// OnRemove; a URL requested twice appears twice, and each Remove drops one occurrence.
        /// </summary>
        private List<string> reqDownloadNotify = new List<string>();

        private static readonly int CHECK_REFCOUNT_THREAD_SLEEP = 1000;
        private static readonly int MAX_WAITING_TIME = 10000;

        private Dictionary<string, string> hashUrl = null;

        private class GetPathCallInfo
        {
            public string srcUrl;
            public long timeStamp;
            public int refCount;
            public int callTimes;
            public int callbackTimes;
            public bool flag;

            /// <summary>
            /// A new record starts with one reference, one call, no callbacks and the flag cleared.
            /// </summary>
            public GetPathCallInfo(string srcUrl, long timeStamp)
            {
                this.srcUrl = srcUrl;
                this.timeStamp = timeStamp;
                this.refCount = 1;
                this.callTimes = 1;
                this.callbackTimes = 0;
                this.flag = false;
            }
        }

        public void Create()
        {
            // The download manager is constructed off the calling thread, so GetPath can be
            // reached before dm is set.
            FSParallelThread.Task(o =>
            {
                dm = new Tizen.TV.Service.CoBA.Common.FSDownloadManager();
                dm.SubscribeHandler(this);
                return null;
            }, null, false, 5000);

            BPIFactory.GetInstance().SetGetURLHandler(GetPath);
        }

        public void Destroy()
        {
            // The handler is cleared before dm is dropped so that BPI stops routing calls into
            // GetPath first.
            BPIFactory.GetInstance().SetGetURLHandler(null);
            dm.UnsubscribeHandler(this);
            dm = null;
        }

        private string GetPath(string srcUrl, bool requestNotify)
        {
            if (dm == null)
            {
                FSLogger.ErrorC("FSDownloadManager is not ready");
                return null;
            }

            string localUrl = dm.GetPath(srcUrl, requestNotify);

            FSLogger.DebugC("GetPath: srcUrl:%s1, localUrl:%s2, requestNotify:%s3", srcUrl, localUrl, requestNotify ? "T" : "F");

            // An empty path and a path whose file is gone both count as unavailable, but only a
            // caller asking for notification triggers a new download and gets remembered; without
            // the flag the stale path is simply returned.
            if ((localUrl == "" || File.Exists(localUrl) == false) && requestNotify)
            {
                FSLogger.DebugC("Request Again");
                dm.RequestDownloadImage(new FSDownloadManager.FSUrl(DB.PACKAGE_NAME, "", srcUrl), (FSListener)null);
                reqDownloadNotify.Add(srcUrl);
            }

            return localUrl;
        }


        public void OnDownloadComponet(FSDownloadManager.FSUrl url, FSDLResult result)
        {
            // A failed download leaves the URL pending, so a later GetPath may add it again.
            if (result != FSDLResult.SUCCESS)
            {
                return;
            }

            // Only downloads re-requested through GetPath produce a BPI notification; other
            // completions are ignored here.
            if (reqDownloadNotify.Contains(url.srcUrl))
            {
                reqDownloadNotify.Remove(url.srcUrl);
                BPIFactory.GetInstance().NotifyDownloadDone(url.srcUrl);
            }
        }

        public void OnRemove(string url)
        {
            if(reqDownloadNotify.Contains(url))
            {
                reqDownloadNotify.Remove(url);
            }
        }

        public void Begin()
        {
            // A fresh dictionary per Begin; Dictionary.Add throws on a repeated focused_icon, and
            // the catch below logs that and moves on.
            hashUrl = new Dictionary<string, string>(); 
            
            PreviewManager PM = new PreviewManager();
            var c_key = PM.Keys();

            using (var logTime = new CheckTime("Check Preview"))
            {
                // Walks the preview keys level by level: each pass reads the data of the current
                // keys and collects their children for the next pass. For example, roots A and B
                // with A having child C give passes [A,B], then [C], then an empty list that stops
                // the loop.
                while (c_key != null)
                {
                    if (c_key.Count == 0)
                    {
                        break;
                    }

                    var l_key = new List<string>();
                    foreach(string k in c_key)
                    {
                        var s = PM.Data(k);
                        // A key with malformed JSON is logged and skipped, but its children are
                        // still visited.
                        try
                        {
                            JsonData jsonObject = JsonConvert.DeserializeObject<JsonData>(s);
                            if (jsonObject != null && !string.IsNullOrEmpty(jsonObject.focused_icon))
                            {
                                if (hashUrl != null)
                                {
                                    hashUrl.Add(jsonObject.focused_icon, null);
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            FSLogger.DebugC("MESSAGE : %s1", e.Message);
                        }

                        var l_child = PM.Childs(k);
                        if (l_child != null && l_child.Length > 0)
                        {
                            foreach (string childKey in l_child)
                            {
                                l_key.Add(childKey);
                            }
                        }
                    }
                    c_key = l_key;
                }
            }
        }

        public void End()
        {
            // Drops the URL set built by Begin.
            hashUrl = null;
        }
    }
}
