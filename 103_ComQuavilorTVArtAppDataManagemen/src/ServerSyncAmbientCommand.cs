/*
 * Pulls ambient-mode data from the server in a fixed order and hands each result to DataManager as
 * a follow-up command. Execute runs the whole sequence in one thread-pool task and blocks the
 * calling thread until it ends. Config comes first, and the sequence stops if ambient is off.
 * Wallpaper year, server-type change, banner and launcher raw data and placement follow, then
 * content apps, art and routines, all built from the placement result. UpdateAmbientContent splits
 * content lists into batches of twenty before queueing them.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Tizen.TV.Environment;
using Tizen.TV.Service.CoBA.Common;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    internal class ServerSyncAmbientCommand : CommandBase
    {
        /// <summary>
        /// Only logged in Execute; it does not select which steps run.
        /// </summary>
        private readonly ServerSyncType mode;
        internal ServerSyncAmbientCommand(ServerSyncType mode)
        {
            this.mode = mode;
        }

        public override void Execute()
        {   
            ArtLog.E("+");
            ArtLog.E($"mode : {mode}");
            try
            {
                Task.Run(async () =>
                {
                    // The body ends in an unconditional break, so a second pass happens only
                    // through the placement-failure branch's continue, and maxRetryCount of 2 caps
                    // that at one repeat.
                    int maxRetryCount = 2;
                    int retry = 0;
                    while (retry < maxRetryCount)
                    {
                        try
                        {
                            ArtLog.I("++");

                            // IsChecked and IsOn are static on AmbientServerGetConfig, so once
                            // config has been checked, later runs skip the request and reuse the
                            // stored state.
                            if (AmbientServerGetConfig.IsChecked == false)
                            {
                                AmbientServerGetConfig configData = new AmbientServerGetConfig();
                                await configData.RequestSyncServerDataAsync();
                            }

                            if (AmbientServerGetConfig.IsOn == false)
                            {
                                ArtLog.E("ambient status is off!");
                                // Leaving the loop here skips every remaining request, and Execute
                                // just logs its end.
                                break;
                            }

                            // The year is requested only when the preference is missing or empty;
                            // once stored, later runs do not ask again.
                            if (!PreferenceUtil.GetPreference(PreferenceKeyDefine.WallpaperServerYear, out var wallpaperYear) || wallpaperYear == string.Empty)
                            {
                                AmbientServerGetWallpaperYear yearData = new AmbientServerGetWallpaperYear();
                                await yearData.RequestSyncServerDataAsync();
                                WallpaperUtil.UpdateWallpaperYear(yearData.serverYear);
                            }

                            PreferenceUtil.GetPreference(PreferenceKeyDefine.ArtServerType, out var artServerType);
                            // On a change of SmartHubConfig.Server, the new value is stored before
                            // the category update runs, so the update happens once per change
                            // rather than on every run.
                            if (artServerType != SmartHubConfig.Server.ToString())
                            {
                                ArtLog.E("Server Updated : " + artServerType + "  ->>  " + SmartHubConfig.Server.ToString());
                                PreferenceUtil.SetPreference(PreferenceKeyDefine.ArtServerType, SmartHubConfig.Server.ToString());
                                DBControl.Instance.UpdateServerupdateForCategory();
                            }

                            AmbientServerGetBanner bannerData = new AmbientServerGetBanner();
                            // A failed request or an empty list only skips the save; the sequence
                            // goes on.
                            if (await bannerData.RequestSyncServerDataAsync())
                            {
                                if (bannerData.BannerInfoList.Count > 0)
                                {
                                    // Save Banner raw contents at ARTDB
                                    try
                                    {
                                        // Serialization and DB errors are caught here so one
                                        // failed save does not abort the remaining requests.
                                        string strBannerRawData = JArray.FromObject(bannerData.BannerInfoList).ToString();
                                        DBControl.Instance.SetRawData(RawDataType.HomeBanner, strBannerRawData, null);
                                    }
                                    catch(Exception e)
                                    {
                                        ArtLog.E($"ambient save banner raw data at artDB failed! {e.StackTrace}");
                                    }
                                }
                            }

                            AmbientServerGetRecommendedList recommendedListData = new AmbientServerGetRecommendedList();
                            if (await recommendedListData.RequestSyncServerDataAsync())
                            {
                                if (recommendedListData.LauncherList.Count > 0)
                                {
                                    // Save launcher raw contents at ARTDB
                                    try
                                    {
                                        // Same pattern as the banner: the launcher list is stored
                                        // as a JSON array string under HomeLauncher.
                                        string strLauncherRawData = JArray.FromObject(recommendedListData.LauncherList).ToString();
                                        DBControl.Instance.SetRawData(RawDataType.HomeLauncher, strLauncherRawData, null);
                                    }
                                    catch (Exception e)
                                    {
                                        ArtLog.E($"ambient save launcher raw data at artDB failed! {e.StackTrace}");
                                    }
                                }
                            }

                            AmbientServerGetPlacement placementData = new AmbientServerGetPlacement();
                            // Placement is the only step whose failure can repeat the pass.
                            bool ret = await placementData.RequestSyncServerDataAsync(); // ret means success.
                            if (ret)
                            {
                                // On success the placement result is queued for completion and its
                                // category list goes to HomeDataManager for third-party package
                                // IDs.
                                DataManager.Instance.RequestCommand(new DataCompleteSyncAmbientPlacementCommand(placementData));
                                Singleton<HomeDataManager>.GetInstance().UpdateThirdPartyPackageIds(placementData.CategoryList);
                            }
                            else if (!ret && !ServerManager.Instance.isRetry)
                            {
                                // On the first failure, while ServerManager's shared isRetry is
                                // still false, this waits 5 s, sets the flag and restarts from
                                // config with retry 1. If placement fails again, the flag is
                                // already true, so flow falls through and the content steps run
                                // with placementData as it stands. This class only ever sets the
                                // flag.
                                await Task.Delay(5 * 1000).ConfigureAwait(false);
                                ServerManager.Instance.isRetry = true;
                                retry++;
                                continue;
                            }

                            // The constructor reports through hasValidCommand whether placement
                            // gave it anything to request; when false, no server call is made.
                            AmbientServerGetContentApp contentAppData = new AmbientServerGetContentApp(placementData.ContentApps, out bool hasValidCommand, DataUtil.GetUseNetworkContentIDs());
                            if (hasValidCommand)
                            {
                                if (await contentAppData.RequestSyncServerDataAsync())
                                {
                                    ArtLog.I($"contentAppData.ContentAppList.count:{contentAppData.ContentAppList.Count}");
                                    UpdateAmbientContent(contentAppData.ContentAppList);
                                    // After the per-item batches, the whole ContentListMap is
                                    // queued; the app path passes false and the art path passes
                                    // true.
                                    DataManager.Instance.RequestCommand(new DataUpdateAmbientContentListCommand(contentAppData.ContentListMap, false));
                                }
                            }
                            else
                            {
                                ArtLog.E("AmbientServerGetContentApp is an invalid command , no need to request server");
                            }


                            // hasValidCommand is reused, now reporting on placement's ArtApps.
                            AmbientServerGetContentArt contentArtData = new AmbientServerGetContentArt(placementData.ArtApps, out hasValidCommand);
                            if (hasValidCommand)
                            {
                                if (await contentArtData.RequestSyncServerDataAsync())
                                {
                                    ArtLog.I($"contentArtData.ArtInfoList.count:{contentArtData.ArtInfoList.Count}");
                                    UpdateAmbientContent(contentArtData.ArtInfoList);
                                    DataManager.Instance.RequestCommand(new DataUpdateAmbientContentListCommand(contentArtData.ContentListMap, true));
                                }
                            }
                            else
                            {
                                ArtLog.E("AmbientServerGetContentArt is an invalid command , no need to request server");
                            }

                            // Routine steps run only when placement contains a routine category.
                            // Presets are fetched only when the list is non-empty, and the user's
                            // routines and activation info only under SSO login. Presets are
                            // queued with true, the user's routines with false.
                            if(placementData.IsContainedRoutineCategory)
                            {
                                ArtLog.E("It contains routine category");
                                if(placementData.RoutinePresets.Count > 0)
                                {
                                    ArtLog.E("Get preset routine");
                                    AmbientServerGetRoutine routineData = new AmbientServerGetRoutine(placementData.RoutinePresets);
                                    if(await routineData.RequestSyncServerDataAsync())
                                    {
                                        DataManager.Instance.RequestCommand(new DataCompleteSyncAmbientRoutineCommand(routineData.RoutineInfoList, true));
                                    }
                                }
                                else
                                {
                                    ArtLog.E("no preset routine !!");
                                }

                                if (SSOControl.Instance.IsSSOLoginStatus() == true)
                                {
                                    ArtLog.E("Get my routine and activation info !!");
                                    AmbientServerGetMyRoutine getMyRoutine = new AmbientServerGetMyRoutine();
                                    if (await getMyRoutine.RequestSyncServerDataAsync(true))
                                    {                                        
                                        DataManager.Instance.RequestCommand(new DataCompleteSyncAmbientRoutineCommand(getMyRoutine.MyRoutineList, false));
                                    }

                                    AmbientServerGetRoutineActivation getRoutineActivation = new AmbientServerGetRoutineActivation();
                                    if (await getRoutineActivation.RequestSyncServerDataAsync(true))
                                    {
                                        DataManager.Instance.RequestCommand(new DataCompleteSyncAmbientRoutineActivationCommand(getRoutineActivation));
                                    }
                                }                                
                            }
                            

                            ArtLog.I("--");
                        }
                        catch (Exception e)
                        {
                            // An exception in the pass is logged and the break below still runs,
                            // so an exception never triggers the retry.
                            ArtLog.E(e.StackTrace);
                        }
                        break;
                    }
                }).Wait();
            }
            catch (Exception e)
            {
                // Anything escaping the task reaches here wrapped in an AggregateException from
                // Wait, and only its stack trace is logged.
                ArtLog.E(e.StackTrace);
            }

            ArtLog.E("-");
        }

        /// <summary>
        /// Splits contents into batches of up to twenty and queues each as its own
        /// DataUpdateAmbientContentCommand. For example, 45 items give batches of 20, 20 and 5, and
        /// an empty list queues nothing.
        /// </summary>
        private void UpdateAmbientContent(List<Content> contents)
        {
            List<Content> new_contents = new List<Content>();
            int index = 1;
            ArtLog.I($"contents.count:{contents.Count}");
            foreach (Content content in contents)
            {
                ArtLog.I($"[{index}]{content.ContentID}, {content.Title}, {content.Url}");
                new_contents.Add(content);
                // index is 1-based, so index % 20 flushes every twentieth item and index == Count
                // flushes the remainder.
                if (index % 20 == 0 || index == contents.Count)
                {
                    ArtLog.E($"[{index}]{new_contents.Count}");
                    DataManager.Instance.RequestCommand(new DataUpdateAmbientContentCommand(new_contents));
                    // This blocks for 100 ms between batches on the thread-pool thread that called
                    // it from Execute.
                    Task.Delay(100).Wait();
                    // A fresh list is made instead of clearing, because the previous list now
                    // belongs to the queued command.
                    new_contents = new List<Content>();
                }
                index++;
            }
        }

        public override string ToString()
        {
            // The ID is that of the thread calling ToString, which need not be the one that ran
            // Execute.
            return "AmbientServerSyncCommand, thread ID : " + System.Threading.Thread.CurrentThread.ManagedThreadId.ToString();
        }
    }
}
