/*
 * Runs every home-data request on one background thread. Request* methods enqueue a command
 * through AddToCommandLists, which releases a semaphore. MainLoop wakes once per release, takes
 * the oldest command and runs the matching sync or update. A request whose type is already queued
 * merges into the pending one, so a burst of identical requests causes one rebuild. UpdateHomeData
 * is the single output path: it writes the serialized data to a shared file, stores it for change
 * detection, publishes a summary and an update notice to vconf, then wakes the home art view.
 * Dispose stops the loop by clearing isAlive and releasing the semaphore.
 */
using Com.Quavilor.TV.ArtApp.DataManagement;
using System.Collections.Generic;
using System.Threading;
using System;
using Tizen.TV.Service.CoBA.Common;
using Newtonsoft.Json.Linq;
using System.IO;
using Tizen.Applications;
using Tizen.System;
using Tizen.TV.DownloadableApplications;
using Tizen.TV.UIFW.UIConfig;
using Tizen.TV.Service.ContentService;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    internal partial class HomeDataManager : Singleton<HomeDataManager>, IConfigStrListener
    {
        bool isAlive = true;
        /// <summary>
        /// Sets the semaphore's maximum count. The queue refuses new commands at one below it, 19,
        /// so a release never exceeds the maximum.
        /// </summary>
        const int MAX_SEMAPHORE_COUNTS = 20;

        Thread th;

        Semaphore semaphore = new Semaphore(0, MAX_SEMAPHORE_COUNTS);

        List<HomeDataRequestCommand> commandLists = new List<HomeDataRequestCommand>();
        DateTime starttime;

        const int MAX_ART_TILES_COUNTS = 1000; // should support 1000 tiles maximum


        const int ONESECOND = 1000;

        HomeUIData previewObj;
        /// <summary>
        /// Last serialized home data written by UpdateHomeData. It stays empty until the first
        /// successful write, and while empty the favorite and routine updates run a full sync
        /// instead.
        /// </summary>
        string previewStrCacheStr = "";
        string homeconfigVersion = string.Empty;
        string dynamicThumbnailVersion = string.Empty;

        HomeDataManager() : base()
        {
            // The worker waits on the semaphore, so it idles until the first command is queued.
            th = new Thread((unused) =>
            {
                MainLoop();
            });
            th.Start();

            // Registration is skipped on Frame devices, so OnChange only ever runs for the ambient
            // home.
            if (SystemInfoUtil.LifeStyleType != LifeStyleTypes.Frame)
                FSConfigAdapter.GetInstance().RegisterConfigStrChanged(FSConfigAdapter.StrKey.AmbientSupportableApps, this);

            // Marks construction time for the three-minute Android-on-Tizen delay in
            // UpdateHomeData.
            starttime = DateTime.Now;
        }

        void AddToCommandLists(HomeDataRequestCommand command)
        {
            lock (commandLists)
            {
                // At 19 pending commands the request is dropped outright, without merging or
                // releasing.
                if (commandLists.Count == MAX_SEMAPHORE_COUNTS - 1)
                {
                    ArtLog.E("[Critical Exception] There are too many commands pendding in the list , ignore the request");
                    return;
                }
                //search if in lists, obsolete request merge 
                if (commandLists.Find(o => o.Type == command.Type) == null)
                {
                    commandLists.Add(command);
                }
                else
                {
                    // A duplicate type returns without releasing, which keeps the semaphore count
                    // equal to the queue length. The newer command's parameters, including any
                    // callback, are discarded.
                    ArtLog.E($"No need to release NEW semphore to active mainloop!");
                    return;
                }
            }
            // Released outside the lock, so the worker may pick the command up before this method
            // returns.
            semaphore.Release();// active main thread
        }

        void MainLoop()
        {
            while (isAlive)
            {
                // Every release except the one from Dispose matches a queued command, so
                // commandLists[0] exists once the isAlive check passes.
                semaphore.WaitOne();
                if (!isAlive)
                {
                    break;
                }
                HomeDataRequestCommand hc = null;
                lock (commandLists)
                {
                    hc = commandLists[0];
                    commandLists.RemoveAt(0);
                }

                EventHandler<bool> callBack = null;

                try
                {
                    ArtLog.E($"execute [{hc.Type}]");
                    switch (hc.Type)
                    {
                        case HomeDataRequestType.UpdateAmbientFavoriteContent:
                            {
                                UpdateAmbientFavoriteContent();
                            }
                            break;
                        case HomeDataRequestType.UpdateAmbientRoutine:
                            {
                                UpdateAmbientRoutine();
                            }
                            break;
                        case HomeDataRequestType.SyncAmbientHomeData:
                        case HomeDataRequestType.SyncFrameHomeData:
                            {
                                // Waits up to three times, 1.5 seconds apart (about 4.5 seconds).
                                // If the database is still unavailable, the command is dropped and
                                // the callback is never invoked.
                                int waitConnection  = 3;
                                while (!DataHomeAmbient.GetInstance().DBAvailable() && waitConnection > 0)
                                {
                                    ArtLog.E($"sql connection is not ready, try {waitConnection}");
                                    waitConnection--;
                                    Thread.Sleep(1500);
                                }

                                if (DataHomeAmbient.GetInstance().DBAvailable() == true)
                                {
                                    if (hc.Type == HomeDataRequestType.SyncAmbientHomeData)
                                    {
                                        // Params[0] is the serversync flag and Params[1] the
                                        // optional callback, in the order
                                        // RequestSyncAmbientHomeData passes them. The callback
                                        // reports only whether this switch threw;
                                        // SyncAmbientHomeData catches its own errors, and its bool
                                        // result is not passed on.
                                        callBack = hc.Params[1] as EventHandler<bool>;
                                        SyncAmbientHomeData((bool)hc.Params[0]);
                                    }
                                    else if (hc.Type == HomeDataRequestType.SyncFrameHomeData)
                                    {
                                        SyncFrameHomeData(hc.Params[0] as FrameContentDataSyncResult);
                                    }
                                }
                            }
                            break;
                        case HomeDataRequestType.UpdateFrameRecentConent:
                            {
                                UpdateFrameRecentConent();
                            }
                            break;
                        case HomeDataRequestType.SyncMembershipStatus:
                            {
                                SyncMembershipStatus();
                            }
                            break;
                        default:
                            ArtLog.E("No such command [" + hc.Type.ToString() + "]");
                            break;
                    }

                    callBack?.Invoke(this, true);
                }
                catch (Exception e)
                {
                    callBack?.Invoke(this, false);
                    ArtLog.E(e.Message);
                }
            }
        }

        void UpdateHomeData(string updateReason, string data , List<string> thirdPartyAppList = null)
        {
            string homeDataDBpath = Config.Path.SharedTrusted + "homeDataDB.txt";
            try
            {
                // The shared file receives the whole serialized data on every update.
                using (FSStreamWriter homeContentFileHandle = new FSStreamWriter(homeDataDBpath))
                {
                    homeContentFileHandle.WriteLine(data);
                }

                // Set only after the file write succeeds, so a failed write lets the next
                // identical build try again.
                previewStrCacheStr = data;

                ArtLog.E("[arthome] Set vconf memory/lifestyle/notify_artapp_updated!");

                // Both keys are written on every update, the summary first. The notice carries the
                // reason as DataType, e.g. {"DataType": "HomeDataUpdated"}.
                VconfKeyUtil.SetVconfString("db/lifestylehome/launcher/list", BuildUpdateVconfValue(thirdPartyAppList));
            
                VconfKeyUtil.SetVconfString("memory/lifestyle/notify_artapp_updated", new JObject() { { "DataType", updateReason } }.ToString());

                if (SystemInfoUtil.lsAndroidOnTizenSupport)
                {
                    // Measured from construction. The view is woken only after more than 180
                    // seconds, e.g. an update 60 seconds after start writes the data and keys but
                    // does not wake it.
                    TimeSpan diff = DateTime.Now - starttime;
                    double timeTotal = diff.TotalSeconds;
                    //Wait for 3 = 180sec
                    ArtLog.E($"[arthome] AndroidOnTizen duration : {timeTotal}!");
                    if (timeTotal > (3 * 60))
                    {
                        DeepLinkUtil.GetInstance().WakeUpHomeArt();
                    }
                }
                else
                {
                    DeepLinkUtil.GetInstance().WakeUpHomeArt();
                }
            }
            catch (Exception e)
            {
                ArtLog.E(e.ToString());
            }
        }

        string BuildUpdateVconfValue(List<string> thirdPartyAppList = null)
        {
            JObject jsonObjForArtPage = new JObject();
            // Frame devices publish the subscription, membership and store flags. Other devices
            // publish third-party app ids and launcher ids, omitting each key whose list is null
            // or empty, so an ambient device with neither list yields "{}".
            if (SystemInfoUtil.LifeStyleType == LifeStyleTypes.Frame)
            {
                PreferenceUtil.GetPreference(PreferenceKeyDefine.ArtSubscribeStatus, out string subScribedStatus);
                jsonObjForArtPage.Add("art_subscribe_status", subScribedStatus);
                jsonObjForArtPage.Add("mem_status", GetMemberShipStatus());
                DBControl.Instance.GetBasicInfoValue(out string artStoreSupport, "ArtStoreSupport");

                jsonObjForArtPage.Add("art_store_support", artStoreSupport);
            }
            else
            {
                if (thirdPartyAppList != null && thirdPartyAppList.Count > 0)
                {
                    JArray list = new JArray();
                    foreach (string s2 in thirdPartyAppList)
                    {
                        list.Add(s2);
                    }
                    jsonObjForArtPage.Add("3rdPartyList", list);
                }

                if (launcherList != null && launcherList.Count > 0)
                {
                    JArray items = new JArray();
                    foreach (var it in launcherList)
                    {
                        // Only the launcher item ids are published, each as an object of the form
                        // {"id": ...}.
                        items.Add(new JObject() { { "id", it.Item_ID } });
                    }

                    JObject appList = new JObject() { { "list", items } };
                    jsonObjForArtPage.Add("app_layer", appList);

                }
            }
            return jsonObjForArtPage.ToString();
        }

        /// <summary>
        /// isAlive is cleared before the release, so the woken loop exits without touching the
        /// queue. Join then blocks until the worker finishes any command in progress.
        /// </summary>
        public void Dispose()
        {
            isAlive = false;
            semaphore.Release();
            if (th != null)
            {
                th.Join();
                th = null;
            }
        }
    }
}
