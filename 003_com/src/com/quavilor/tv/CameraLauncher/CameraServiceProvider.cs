/*
 * Builds the camera launcher's tile groups from a JSON list of services in the app's resource
 * folder, and keeps them current as app-store lookups come back. The constructor loads the file
 * once into cameraServiceList, grouped by runs of equal Category. UpdateTileList then filters each
 * group into tileList by device support and by a per-app state in tileValidMap. Apps with no state
 * yet are marked Request and looked up with RequestStoreidByRuntitle. When StoreIdEventNotify
 * marks an app Valid, it rebuilds tileList on the UI synchronization context and hands it to every
 * registered delegate. All collections are static and shared by every instance, and
 * GetCameraServiceList returns the live tileList, not a copy.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using Newtonsoft.Json;
using Tizen.Applications;
using Tizen.TV.Application;
using Tizen.TV.DownloadableApplications;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System;

namespace com.quavilor.tv.CameraLauncher
{
    /// <summary>
    /// Receives the whole tileList: one inner list per non-empty group, in file order.
    /// </summary>
    public delegate void onUpdateTileDelegate(List<List<CameraService>> tileList);
    public class CameraServiceProvider : Singleton<CameraServiceProvider>
    {
        /// <summary>
        /// Appended with no separator to LocalPath.Resource in LoadCameraSerivceList.
        /// </summary>
        const string CAMERA_SERVICE_FILE_NAME = "camera_service_list";
        /// <summary>
        /// Every service from the file, split into consecutive runs of equal Category; only
        /// LoadCameraSerivceList adds to it and UpdateTileList only reads it.
        /// </summary>
        static List<List<CameraService>> cameraServiceList = new List<List<CameraService>>();
        /// <summary>
        /// Tiles to show; UpdateTileList clears and refills this same list, so any caller holding
        /// the returned reference sees each rebuild.
        /// </summary>
        static List<List<CameraService>> tileList = new List<List<CameraService>>();
        /// <summary>
        /// Per-app-id state: Request while a store lookup is pending, then Valid or Invalid from
        /// StoreIdEventNotify; every access takes lock(tileValidMap).
        /// </summary>
        static Dictionary<string, AppOptionState> tileValidMap = new Dictionary<string, AppOptionState>();
        /// <summary>
        /// Whether the last store lookup for an app id returned a non-empty store id, written by
        /// SetIsAppStoreId from each store callback.
        /// </summary>
        static Dictionary<string, bool> isAppStoreIdMap = new Dictionary<string, bool>();

        public CameraServiceProvider() : base()
        {
            // Initialize installs a context on this thread when none exists, so
            // uiSynchronizationContext posts work back to the thread that built the singleton.
            if (SynchronizationContext.Current is null)
            {
                TizenSynchronizationContext.Initialize();
            }
            uiSynchronizationContext = SynchronizationContext.Current;

            Log.Info(Tag, $"CameraServiceProvider. Create - {GetHashCode()}");
            LoadCameraSerivceList();

            // The file must be loaded before UpdateTileList, and the map is emptied first so each
            // ordinary service starts unknown and gets a fresh store lookup.
            lock (tileValidMap) tileValidMap.Clear();
            UpdateTileList();
        }

        /// <summary>
        /// Shared by all store lookups; each request passes StoreIdEventNotify plus an unmanaged
        /// ANSI copy of the app id as user data.
        /// </summary>
        static AppManager appManager = new AppManager();
        static List<onUpdateTileDelegate> _updateTileDelegateList = new List<onUpdateTileDelegate>();
        static SynchronizationContext uiSynchronizationContext;

        /// <summary>
        /// The first delegate registered is only stored; each later one is also called once, posted
        /// to the UI context, with the current tileList so it starts from the present tiles.
        /// </summary>
        public void SetUpdateTileDelegate(onUpdateTileDelegate _updateTileDelegate)
        {
            lock (_updateTileDelegateList)
            {
                if (_updateTileDelegateList.Count == 0)
                {
                    _updateTileDelegateList.Add(_updateTileDelegate);
                }
                else
                {
                    _updateTileDelegateList.Add(_updateTileDelegate);
                    // Without a captured UI context the delegate stays registered but gets no
                    // immediate call.
                    if (uiSynchronizationContext is null)
                    {
                        Log.Error(Tag, "uiSynchronizationContext is null");
                        return;
                    }
                    uiSynchronizationContext.Post(_ =>
                    {
                        _updateTileDelegate(tileList);
                    }, null);
                }
            }
        }

        /// <summary>
        /// Return Camera service items
        /// </summary>
        public List<List<CameraService>> GetCameraServiceList()
        {
            Log.Info(Tag, "Start Find");
            return tileList;
        }

        public AppOptionState GetAppOptionSate(string appId)
        {
            // An id never looked up reports Invalid; a pending lookup reports Request.
            bool b = TryGetValidState(appId, out AppOptionState outMap);
            Log.Info(Tag, $"appId: {appId}, valid={outMap} ");
            return b ? outMap : AppOptionState.Invalid;
        }
        private static bool TryGetValidState(string appId, out AppOptionState state)
        {
            lock (tileValidMap) return tileValidMap.TryGetValue(appId, out state);
        }

        private static void SetValidState(string appId, AppOptionState state)
        {
            lock (tileValidMap) tileValidMap[appId] = state;
        }

        public static bool GetIsAppStoreId(string appId)
        {
            // Returns false for unknown ids and for ids whose lookup gave an empty store id; the
            // logged flag only tells whether the id is known.
            bool b = isAppStoreIdMap.TryGetValue(appId, out bool res);
            Log.Info(Tag, $"appId: {appId}, isAppStoreId={b} ");
            return res;
        }

        static public void SetIsAppStoreId(string appId, string storeid)
        {
            Log.Info(Tag, $"appId: {appId}, storeid=" + storeid);
            // A null or empty store id is still written as false, so the id becomes known.
            if (!string.IsNullOrEmpty(storeid))
            {
                isAppStoreIdMap[appId] = true;
            }
            else
            {
                isAppStoreIdMap[appId] = false;
            }
        }

        void LoadCameraSerivceList()
        {
            Log.Info(Tag, "Start.");

            try
            {
                string path = LocalPath.Resource + CAMERA_SERVICE_FILE_NAME;
                Log.Info(Tag, "path :" + path);
                using (var str = new StreamReader(path))
                {
                    string cameraServiceListJson = str.ReadToEnd().ToString();
                    Log.Info(Tag, cameraServiceListJson);

                    // Expects a JSON array of CameraService objects; a JSON null leaves
                    // cameraServiceList empty.
                    var services= JsonConvert.DeserializeObject<List<CameraService>>(cameraServiceListJson);
                    if (services == null) {
                        Log.Error(Tag, "services is null");
                        return;
                    }
                    // Each of two region-specific labels is kept only for its own country: US
                    // removes one, KR removes the other, and any other code removes both.
                    string country = Vconf.GetString("db/comss/countrycode");
                    if (country == "US")
                    {
                        services.RemoveAt(services.FindIndex(s => s.LabelName == "Goodoc"));
                    }
                    else if (country == "KR")
                    {
                        services.RemoveAt(services.FindIndex(s => s.LabelName == "HealthTap"));
                    }
                    else
                    {
                        services.RemoveAt(services.FindIndex(s => s.LabelName == "Goodoc"));
                        services.RemoveAt(services.FindIndex(s => s.LabelName == "HealthTap"));
                    }
                    // Groups consecutive services with equal Category: the order A, A, B, A gives
                    // three groups [A,A], [B], [A], so the file must keep each category contiguous
                    // to get one group per category.
                    List<CameraService> tmpCategory = new List<CameraService>();
                    string lastCategory = "";
                    foreach (var service in services)
                    {
                        if (lastCategory != "" && service.Category != lastCategory)
                        {
                            // A copy is needed because tmpCategory is cleared and reused for the
                            // next run.
                            cameraServiceList.Add(new List<CameraService>(tmpCategory));
                            tmpCategory.Clear();
                            tmpCategory.Add(service);
                        }
                        else
                        {
                            tmpCategory.Add(service);
                        }
                        lastCategory = service.Category;
                    }
                    // The last run is added as the list itself, since nothing reuses it
                    // afterwards.
                    if (tmpCategory.Count != 0) cameraServiceList.Add(tmpCategory);
                }
            }
            catch (Exception ex)
            {
                // Any failure is only logged, leaving the groups added so far.
                Log.Info(Tag, $"{ex}");
            }
        }

        /// <summary>
        /// Callback method for checking item validation
        /// </summary>
        static void StoreIdEventNotify(string storeId, AppManager.AppStatus appStatus, string eTag, IntPtr userData)
        {
            Log.Info(Tag, "storeId : " + storeId);
            Log.Info(Tag, "appStatus : " + appStatus.ToString());
            // userData is the unmanaged copy of the app id made when the request was sent, which
            // tells the callback which app this answer is for.
            string appId = Marshal.PtrToStringAnsi(userData);
            SetIsAppStoreId(appId, storeId);
            // Any status other than Detail or Purchase counts as usable; those two mark the app
            // Invalid without a rebuild, so its tile never appears.
            if (appStatus != AppManager.AppStatus.Detail && appStatus != AppManager.AppStatus.Purchase)
            {
                Log.Info(Tag, $"appId: {appId}, valid={AppOptionState.Valid} ");
                SetValidState(appId, AppOptionState.Valid);
                if (uiSynchronizationContext is null)
                {
                    Log.Error(Tag, "uiSynchronizationContext is null");
                    return;
                }
                // The rebuild runs before the listeners on the UI context, so each listener gets
                // the fresh list; the listener list is locked so a registration cannot change it
                // during the loop.
                uiSynchronizationContext.Post(_ =>
                {
                    UpdateTileList();
                    lock (_updateTileDelegateList)
                    {
                        foreach (var del in _updateTileDelegateList)
                        {
                            del(tileList);
                        }
                    }
                }, null);
            }
            else
            {
                Log.Info(Tag, $"appId: {appId}, valid={AppOptionState.Invalid} ");
                SetValidState(appId, AppOptionState.Invalid);
            }
        }

        static void UpdateTileList()
        {
            // Rebuilt in place from cameraServiceList; groups left empty are dropped, so tile
            // group positions can differ from file group positions.
            tileList.Clear();
            foreach (var category in cameraServiceList)
            {
                List<CameraService> tmpCategory = new List<CameraService>();
                foreach (var service in category)
                {
                    // Gesture entries depend only on the device check and skip the store state.
                    if (service.Type == "Gesture")
                    {
                        if (Utils.IsGestureSupported() == true)
                        {
                            Log.Info(Tag, "Add " + service.AppId);
                            tmpCategory.Add(service);
                        }
                        else
                        {
                            Log.Info(Tag, "gesture isn't support. Remove gesture in tile list.");
                        }
                    }
                    else if (service.Type == "WorkOut")
                    {
                        // Workout entries need feature support, an installed package and multiview
                        // support, and the hard-coded id 111299001912 is then tracked: Valid if
                        // FSWebApp finds it, otherwise looked up once.
                        if (Utils.IsWorkoutFMSSupport())
                        {
                            if (AppManagerExtension.IsApplicationInstalled(service.PackageId) && Utils.sIsMultiviewSupport)
                            {
                                if (FSWebApp.CheckExistApp("111299001912"))
                                {
                                    SetValidState("111299001912", AppOptionState.Valid);
                                }
                                else if (!TryGetValidState("111299001912", out AppOptionState _))
                                {
                                    Log.Info(Tag, "request support YoutTube app: " + "111299001912");
                                    SetValidState("111299001912", AppOptionState.Request);
                                    appManager.RequestStoreidByRuntitle("YouTube", "", StoreIdEventNotify, Marshal.StringToHGlobalAnsi("111299001912"));
                                }
                                Log.Info(Tag, "Add " + service.AppId);
                                tmpCategory.Add(service);
                            }
                            else
                            {
                                Log.Error(Tag, $"{service.PackageId} is not exist, ignore Home Workout item");
                            }
                        }
                        else
                        {
                            Log.Error(Tag, "WorkoutFMS not support, ignore Home Workout item");
                        }
                    }
                    else if (TryGetValidState(service.AppId, out AppOptionState outRes))
                    {
                        if (AppOptionState.Valid == outRes)
                        {
                            if (service.Type == "Trainer")
                            {
                                if (!Utils.IsAICoachingSupport())
                                {
                                    Log.Info(Tag, "This model is not supported AI Coaching");
                                    continue;
                                }
                                if (!Utils.IsSupportMirrorInHealthApp())
                                {
                                    Log.Info(Tag, "this model does NOT support Quavilor Health Camera ");
                                    continue;
                                }
                            }
                            Log.Info(Tag, "Add " + service.AppId);
                            tmpCategory.Add(service);
                        }
                        else
                        {
                            Log.Info(Tag, $"{service.AppId} is not valid or already requested");
                        }
                    }
                    else
                    {
                        // On first sighting the service is marked Request and left out of this
                        // rebuild; it is added on the rebuild that StoreIdEventNotify posts once
                        // the answer makes it Valid.
                        Log.Info(Tag, "Checking support service app: " + service.LabelName + " " + service.AppId + " " + service.AppGroup);
                        SetValidState(service.AppId, AppOptionState.Request);
                        appManager.RequestStoreidByRuntitle(service.AppGroup, "", StoreIdEventNotify, Marshal.StringToHGlobalAnsi(service.AppId));
                    }
                }
                if (tmpCategory.Count != 0) tileList.Add(tmpCategory);
            }
        }



    }
}
