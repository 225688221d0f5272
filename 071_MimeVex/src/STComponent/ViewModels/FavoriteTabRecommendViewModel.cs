/*
 * Keeps a group of recommended cards in a dynamic list in step with the SmartThings account,
 * selected location, hub, TV registration, IoT sensors, scenes and privacy-policy choice. Each
 * handler wired up in InitializeEvents updates one cached field and then calls
 * SyncRecommendedCards. SyncRecommendedCards posts at most one SyncItems pass at a time to the
 * tab's subroutine runner. A pass walks the fixed card type list, asks IsEnabled about each type
 * using the cached fields, and adds or removes that type's card. Scene handlers also clear preset
 * scene ids stored in AppConfig once those scenes are gone, and disposal releases all
 * subscriptions through one DisposeBag.
 */
using MimeVex.STComponent.DynamicList.ViewModel;
using MimeVex.STComponent.ViewModels.Generals;
using MimeVex.STComponent.ViewModels.Items;
using MimeVex.STComponent.Utility;
using MimeVex.STPage;
using MimeVex.Utility;
using RendaVan.Common;
using RendaVan.Config;
using RendaVan.Event;
using RendaVan.STViewModel;
using ZenlaLix.Common;
using ZenlaLix.AppCoreData;
using ZenlaLix.Enum;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Observable.Aliases;
using System.ComponentModel;
using Tizen.TV.Service.IoT.Sensor;
using Tizen.TV.Service.Sso;
using RendaVan.Config.Data;
using Tizen.NUI.Binding;

namespace MimeVex.STComponent.ViewModels
{
    /// <summary>
    /// A dynamic list group whose Items hold RecommendedCardViewModel entries, at most one per
    /// RecommendedCardType, because SyncItems adds a card only when none of that type is present.
    /// </summary>
    class FavoriteTabRecommendViewModel : DynamicListGroupViewModel, IDisposable
    {
        /// <summary>
        /// Fixes the order in which each sync pass checks card types. A type left out of this list
        /// is never added or removed by SyncItems.
        /// </summary>
        private static readonly List<RecommendedCardType> recommendedCardTypes =
            new List<RecommendedCardType>()
            {
                RecommendedCardType.SmartThingsHubWithMatter,
                RecommendedCardType.MapView,
                RecommendedCardType.BixbyVoiceControlHint,
                RecommendedCardType.IoTSensorFunctionality,
                RecommendedCardType.MovieScene,
                RecommendedCardType.GameScene,
            };
        private DynamicListGroupStyleSelector groupStyle = new DynamicListGroupStyleSelector();

        /// <summary>
        /// Owns every Rx and native-callback subscription plus groupStyle and
        /// thingRegistrationViewModel, so one Dispose call releases them all.
        /// </summary>
        private DisposeBag disposeBag = new DisposeBag();
        /// <summary>
        /// Source of IsTVRegisteredSameAccount for the MapView and scene cards. Its PropertyChanged
        /// event triggers a resync.
        /// </summary>
        private ThingRegistrationViewModel thingRegistrationViewModel = new ThingRegistrationViewModel();

        private TabSynchronizationContext context;
        private bool disposedValue;
        private string mapPath = string.Empty;
        private bool isSSOLogined;
        /// <summary>
        /// Holds the active flag of the TemperatureHumidity and Proximity sensors. It is filled at
        /// construction and refreshed whenever the native sensor-activation callback fires.
        /// </summary>
        private Dictionary<IoTSensor.SensorType, bool> sensorOn = new Dictionary<IoTSensor.SensorType, bool>();
        private Location currentLocation;
        /// <summary>
        /// Member ids of every scene known for the current location. It is used to check whether
        /// the preset movie and game scene ids still exist.
        /// </summary>
        private List<string> allSceneIds = new List<string>();
        /// <summary>
        /// LocationId where this TV's own device is registered, or empty. The movie and game scene
        /// cards compare it with currentLocation.LocationId.
        /// </summary>
        private string thingRegisteredLocation = string.Empty;
        private bool isSmartHubOnboarded;
        /// <summary>
        /// True from the moment a pass is posted until that pass finishes, so further sync requests
        /// are only flagged and not posted again.
        /// </summary>
        private bool IsSyncItemQueued;
        /// <summary>
        /// Set when a sync is requested while a pass is pending or running. The running pass checks
        /// it at its end to post one more pass.
        /// </summary>
        private bool isSyncRequestedDuringPass;

        public FavoriteTabRecommendViewModel(TabSynchronizationContext context)
        {
            // context must be stored before InitializeProperty runs, because the first
            // SyncRecommendedCards call posts to context.Subroutine.
            this.context = context;

            InitializeProperty();
            InitializeEvents();
        }

        private void InitializeProperty()
        {
            // Registering these owned objects here lets Dispose release them together with the
            // subscriptions.
            disposeBag.Add(groupStyle);
            disposeBag.Add(thingRegistrationViewModel);
            // A status value of exactly 1 counts as logged in. Any other value disables every card
            // in IsEnabled.
            isSSOLogined = Sso.GetLoginStatus() == 1;
            Logger.Error($"SSO Login status: {isSSOLogined}");
            sensorOn[IoTSensor.SensorType.TemperatureHumidity] = IoTSensor.GetSensorActiveValue(IoTSensor.SensorType.TemperatureHumidity);
            sensorOn[IoTSensor.SensorType.Proximity] = IoTSensor.GetSensorActiveValue(IoTSensor.SensorType.Proximity);
            // Posts the first pass using the login and sensor state read just above. The event
            // subscriptions are set up only after this call.
            SyncRecommendedCards();
        }

        private void InitializeEvents()
        {
            SmartThingsViewModel smartThingsVM = SmartThingsViewModel.GetInstance();

            // Every SmartThings stream is subscribed on context.Scheduler, so the handlers that
            // touch the cached fields are set up through the tab's scheduler.
            disposeBag.Add(smartThingsVM.UserAccountStateChanged
                .SubscribeOn(context.Scheduler)
                .Subscribe(OnUserAccountChanged));

            disposeBag.Add(smartThingsVM.LocationSelected
                .SubscribeOn(context.Scheduler)
                .Map((interaction) => interaction?.Arg)
                .Subscribe(OnLocationSelected));

            disposeBag.Add(smartThingsVM.LocationMapUpdated
                .SubscribeOn(context.Scheduler)
                .Subscribe(OnMapUpdated));

            disposeBag.Add(smartThingsVM.STPluginServiceAvailable
                .SubscribeOn(context.Scheduler)
                .Subscribe(OnSTPluginLoadedAsync));

            disposeBag.Add(smartThingsVM.HubRegistrationStateChanged
                .SubscribeOn(context.Scheduler)
                .Subscribe(OnHubStatusChanged));

            // Registration hands back the callback handle only if the native call succeeds,
            // otherwise null. Unregistering skips a null handle, so a failed registration is never
            // unregistered.
            disposeBag.Add(NativeCallback<Callback>
               .RegisterBy(handle => IoTSensor.RegisterSensorActivationCallback(handle, IntPtr.Zero) ? handle : null)
               .UnregisterBy(handle =>
               {
                   if (handle == null)
                   {
                       return null;
                   }
                   IoTSensor.UnregisterSensorActivationCallback(handle);
                   return null;
               })
               .Subscribe(OnSensorStateChanged));

            disposeBag.Add(smartThingsVM.SceneCacheListLoaded
                .SubscribeOn(context.Scheduler)
                .Subscribe(OnSceneListLoaded));

            disposeBag.Add(smartThingsVM.SceneRegistrationStateChanged
                .SubscribeOn(context.Scheduler)
                .Subscribe(OnSceneRegistrationChanged));

            disposeBag.Add(smartThingsVM.DeviceCacheListLoaded
                .SubscribeOn(context.Scheduler)
                .Subscribe(OnDeviceListLoaded));

            disposeBag.Add(smartThingsVM.DeviceRegistrationStateChanged
                .SubscribeOn(context.Scheduler)
                .Subscribe(OnDeviceRegistrationChanged));

            disposeBag.Add(PPGuideHelper.GetInstance(context.TizenContext).PPAgreedEvent
                .SubscribeOn(context.Scheduler)
                .Subscribe(OnPPAgreed));

            disposeBag.Add(PPGuideHelper.GetInstance(context.TizenContext).PPSkippedEvent
                .SubscribeOn(context.Scheduler)
                .Subscribe(OnPPSkipped));

            // These two handlers are attached directly to the events and are not held in
            // disposeBag.
            thingRegistrationViewModel.PropertyChanged += OnTVRegistrationChagned;
            groupStyle.PropertyChanged += OnStyleChanged;
        }

        private void OnTVRegistrationChagned(object sender, PropertyChangedEventArgs e)
        {
            Logger.Start();
            SyncRecommendedCards();
            Logger.End();
        }

        private void OnLocationSelected(Location? selectedLocation)
        {
            // The static Equals checks for null first and then calls the location's own Equals.
            // Selecting the location already current triggers no sync.
            if (!Equals(currentLocation, selectedLocation))
            {
                currentLocation = selectedLocation;
                SyncRecommendedCards();
            }
        }

        private void OnUserAccountChanged(UserAccount userAccount)
        {
            // The two branches together leave isSSOLogined equal to whether LoginId is non-empty.
            // For example, a logged-in flag with an empty LoginId becomes false.
            if (Extensions.IsNullOrEmpty(userAccount.LoginId) && isSSOLogined) // if logout
            {
                isSSOLogined = false;
            }
            else if (!Extensions.IsNullOrEmpty(userAccount.LoginId) && !isSSOLogined)
            {
                isSSOLogined = true;
            }
            // Any account change forgets the location, so location-based cards (MapView,
            // MovieScene, GameScene) stay hidden until a new location arrives.
            currentLocation = null;
            SyncRecommendedCards();
        }

        private void OnMapUpdated(ChangedMap? changed)
        {
            // The map path stored here is what the MapView check in IsEnabled passes to
            // File.Exists.
            Logger.Info("locationMapUpdated updated : " + changed.MapPath);
            mapPath = changed.MapPath;
            SyncRecommendedCards();
        }

        private async void OnSTPluginLoadedAsync(Event c)
        {
            Logger.Start();

            // Asks for the hub status once the plugin service reports availability. A null status
            // counts as not onboarded.
            HubStatus? hubStatus = await SmartThingsViewModel.GetInstance().GetHubStatusItemAsync();
            Logger.Info($"Current hub status : {hubStatus}");
            isSmartHubOnboarded = hubStatus?.HubOnboarded ?? false;
            SyncRecommendedCards();
        }

        private void OnHubStatusChanged(bool hubState)
        {
            Logger.Start();
            Logger.Info($"Hub Status : {hubState}");
            isSmartHubOnboarded = hubState;
            SyncRecommendedCards();
        }

        /// <summary>
        /// The callback argument is ignored. Both sensors are read again, because the callback does
        /// not say which one changed.
        /// </summary>
        private void OnSensorStateChanged(IntPtr c)
        {
            Logger.Start();
            sensorOn[IoTSensor.SensorType.TemperatureHumidity] = IoTSensor.GetSensorActiveValue(IoTSensor.SensorType.TemperatureHumidity);
            sensorOn[IoTSensor.SensorType.Proximity] = IoTSensor.GetSensorActiveValue(IoTSensor.SensorType.Proximity);
            Logger.Debug("Sensor on: " + string.Join(", ", sensorOn.Select(kv => $"{kv.Key}:{kv.Value}")));
            SyncRecommendedCards();
            Logger.End();
        }

        private void OnSceneListLoaded((Location, Dictionary<string, List<Scene>>) cache)
        {
            Logger.Start();
            var (location, dict) = (cache.Item1, cache.Item2);
            // A null or empty cache keeps the previous scene ids instead of clearing them.
            if (!Extensions.IsNullOrEmpty(dict))
            {
                allSceneIds = dict.SelectMany(kv => kv.Value).Select(scene => scene.MemberId).ToList();
            }
            if (currentLocation != location)
            {
                currentLocation = location;
            }
            // Runs after allSceneIds is refreshed, so preset ids are compared against the newly
            // loaded scenes.
            CheckCreatedSceneIdExist();
            SyncRecommendedCards();
            Logger.End();
        }

        private void OnSceneRegistrationChanged(ChangedScene changed)
        {
            Logger.Info($"Scene status changed : {changed}");
            // Only Register and Unregister change state and trigger a sync. Other change states
            // are ignored.
            switch (changed.ChangeState)
            {
                case STElementChangeState.Register:
                    // allSceneIds is a List, so registering the same id twice stores it twice.
                    // Remove below drops only one occurrence.
                    allSceneIds.Add(changed.Scene.MemberId);
                    SyncRecommendedCards();
                    break;
                case STElementChangeState.Unregister:
                    allSceneIds.Remove(changed.Scene.MemberId);
                    // Clears the AppConfig preset id when the deleted scene was the stored movie
                    // or game scene, so that card can be offered again.
                    RemoveCreatedSceneId(changed.Scene.MemberId);
                    SyncRecommendedCards();
                    break;
            }
        }

        private void OnDeviceListLoaded((Location, Dictionary<Location, Dictionary<Room, List<Device>>>) cache)
        {
            var (location, dict) = (cache.Item1, cache.Item2);
            // Flattens each location's rooms into one list of device ids keyed by LocationId.
            // ToDictionary throws if two locations share a LocationId.
            var locationDeviceIdMap = dict.ToDictionary(
                kv => kv.Key.LocationId,
                kv => kv.Value
                    .SelectMany(c => c.Value)
                    .Select(device => device.DeviceId)
                    .ToList());
            string deviceId = VconfTool.GetLoginedScreenDeviceId();
            Logger.Info("current device : " + deviceId);
            // Takes the first location whose devices include this TV. If none does,
            // thingRegisteredLocation keeps its previous value.
            foreach (var kv in locationDeviceIdMap)
            {
                if (kv.Value.Contains(deviceId))
                {
                    thingRegisteredLocation = kv.Key;
                    break;
                }
            }
            if (currentLocation != location)
            {
                currentLocation = location;
            }
            SyncRecommendedCards();
        }

        private void OnDeviceRegistrationChanged(ChangedDevice changed)
        {
            string deviceId = VconfTool.GetLoginedScreenDeviceId();
            Logger.Info("current device : " + deviceId);
            // Changes to other devices leave thingRegisteredLocation untouched but still resync,
            // since MapView depends on the device list of the current location.
            if (changed.Device.DeviceId != deviceId)
            {
                SyncRecommendedCards();
                return;
            }
            switch (changed.ChangeState)
            {
                // Register, PresetLocation and ConfigInfo all move this TV's registered location
                // to the device's current LocationId.
                case STElementChangeState.Register:
                case STElementChangeState.PresetLocation:
                case STElementChangeState.ConfigInfo:
                    thingRegisteredLocation = changed.Device.LocationId;
                    break;
                case STElementChangeState.Unregister:
                    thingRegisteredLocation = string.Empty;
                    break;
            }
            SyncRecommendedCards();
        }

        private void OnPPAgreed(Event c)
        {
            Logger.Start();
            SyncRecommendedCards();
        }

        private void OnPPSkipped(Event c)
        {
            Logger.Start();
            SyncRecommendedCards();
        }

        /// <summary>
        /// One pass of the card sync. It yields after each card type, so the runner gets control
        /// back between types. Each IsEnabled call reads the fields as they are at that step.
        /// </summary>
        private IEnumerator SyncItems()
        {
            // Cleared at the start so that only requests arriving during this pass cause a
            // follow-up pass.
            isSyncRequestedDuringPass = false;
            foreach (var type in recommendedCardTypes)
            {
                bool enabled = IsEnabled(type);
                Logger.Info($"Recommend enabled: {type} : {enabled}");
                var element = Items.FirstOrDefault(item => item is RecommendedCardViewModel viewModel && viewModel.Type == type);
                // Adds a missing enabled card or removes a present disabled one. A card whose
                // state already matches is left untouched, so it is not rebuilt.
                if (enabled && element == null)
                {
                    Items.Add(ViewModelConverter.Convert(type));
                }
                else if (!enabled && element != null)
                {
                    Items.Remove(element);
                }
                yield return null;
            }
            // Example: three events during a pass set the flag once. When the pass ends it posts
            // exactly one more pass, which runs with the latest state.
            IsSyncItemQueued = false;
            if (isSyncRequestedDuringPass)
            {
                SyncRecommendedCards();
            }
        }

        private void SyncRecommendedCards()
        {
            if (!IsSyncItemQueued)
            {
                Logger.Debug("Posted");
                IsSyncItemQueued = true;
                // Only one pass is ever queued. Calls made while a pass is pending or running are
                // remembered, and one more pass is posted when the current one ends. The pass
                // reads the latest state as it reaches each card type.
                context.Subroutine.Post(SyncItems());
            }
            else
            {
                // The flag is not a counter, so any number of calls during a pass leads to a
                // single extra pass.
                isSyncRequestedDuringPass = true;
            }
        }

        /// <summary>
        /// Decides whether one card type should be shown. An SSO login is required and PNSkipped
        /// must be false before any type-specific rule applies. Unknown types return false.
        /// </summary>
        private bool IsEnabled(RecommendedCardType type)
        {
            if (!isSSOLogined)
            {
                Logger.Info($"SSO Not Logined. Ignore {type},");
                return false;
            }

            if (PPConfig.Instance.Data.PNSkipped)
            {
                Logger.Info($"Limited feature mode. Ignore {type},");
                return false;
            }

            switch (type)
            {
                case RecommendedCardType.SmartThingsHubWithMatter:
                    // The hub card shows only when no hub is onboarded, the device is not
                    // China-set and the IoT hub is supported.
                    return (!isSmartHubOnboarded) && (!CommonUtility.IsChinaSet()) && (CommonUtility.IsIoTHubSupported());
                case RecommendedCardType.MapView:
                    {
                        if (!thingRegistrationViewModel.IsTVRegisteredSameAccount)
                        {
                            return false;
                        }
                        // Needs a selected location with at least one device across all its rooms.
                        // The card then shows only while no map file exists at mapPath.
                        if (!(currentLocation is null) &&
                            SmartThingsViewModel.GetInstance().GetAllDevices().TryGetValue(currentLocation, out var deviceDict) &&
                            deviceDict != null &&
                            deviceDict.SelectMany(kv => kv.Value).Count() != 0)
                        {
                            bool mapIsNotExist = !File.Exists(mapPath);
                            Logger.Info($"[{mapPath}] is exist -> {mapIsNotExist}");
                            return mapIsNotExist;
                        }
                        return false;
                    }
                case RecommendedCardType.BixbyVoiceControlHint:
                    {
                        if (!CommonUtility.IsVoiceAssistantSupported())
                        {
                            return false;
                        }
                        return true;
                    }
                case RecommendedCardType.IoTSensorFunctionality:
                    {
                        if (!CommonUtility.IsSensorSupport())
                        {
                            return false;
                        }
                        // Shown only when sensors are supported and neither tracked sensor is
                        // active. Turning on either sensor hides the card on the next pass.
                        return !sensorOn.Any(kv => kv.Value);
                    }
                case RecommendedCardType.MovieScene:
                    // A stored preset movie scene id hides the card. CheckCreatedSceneIdExist and
                    // RemoveCreatedSceneId clear that id once the scene is gone.
                    if (!Extensions.IsNullOrEmpty(AppConfig.Instance.Data.GetCurrentConfig().PresetMovieSceneId))
                    {
                        Logger.Info("Movie Scene is already created");
                        return false;
                    }

                    // This TV must be registered to the same account, and registered in the
                    // location currently selected.
                    if (!thingRegistrationViewModel.IsTVRegisteredSameAccount ||
                        Extensions.IsNullOrEmpty(thingRegisteredLocation) ||
                        (currentLocation is null || currentLocation.LocationId != thingRegisteredLocation))
                    {
                        Logger.Info("TV not in same location");
                        return false;
                    }

                    if (!STModelHelper.IsMovieSceneAvailable())
                    {
                        Logger.Info("Movie Scene not available");
                        return false;
                    }

                    // Locations with None or ReadMember permission do not get the card. Every
                    // other permission type passes.
                    if (currentLocation.PermissionType == LocationPermissionType.None ||
                        currentLocation.PermissionType == LocationPermissionType.ReadMember)
                    {
                        Logger.Info($"Limited Permission for Showing MovieScene Recommendation Card [{currentLocation.PermissionType}]");
                        return false;
                    }
                    return true;
                case RecommendedCardType.GameScene:
                    // Same sequence of checks as MovieScene, using the game preset id and game
                    // scene availability.
                    if (!Extensions.IsNullOrEmpty(AppConfig.Instance.Data.GetCurrentConfig().PresetGameSceneId))
                    {
                        Logger.Info("Movie Scene is already created");
                        return false;
                    }

                    if (!thingRegistrationViewModel.IsTVRegisteredSameAccount ||
                        Extensions.IsNullOrEmpty(thingRegisteredLocation) ||
                        (currentLocation is null || currentLocation.LocationId != thingRegisteredLocation))
                    {
                        Logger.Info("TV not in same location");
                        return false;
                    }

                    if (!STModelHelper.IsGameSceneAvailable())
                    {
                        Logger.Info("Game Scene not available");
                        return false;
                    }

                    if (currentLocation.PermissionType == LocationPermissionType.None ||
                        currentLocation.PermissionType == LocationPermissionType.ReadMember)
                    {
                        Logger.Info($"Limited Permission for Showing GameScene Recommendation Card [{currentLocation.PermissionType}]");
                        return false;
                    }
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// True only when the stored preset id is non-empty and present in allSceneIds. Any type
        /// other than MovieScene is treated as GameScene.
        /// </summary>
        private bool IsAlreadyCreatedSceneAtAppConfig(RecommendedCardType cardType)
        {
            string? presetId;
            if (cardType == RecommendedCardType.MovieScene)
            {
                presetId = AppConfig.Instance.Data.GetCurrentConfig().PresetMovieSceneId;
            }
            else
            {
                presetId = AppConfig.Instance.Data.GetCurrentConfig().PresetGameSceneId;
            }
            Logger.Info("movie preset : " + presetId);
            Logger.Debug("scenes : " + string.Join(", ", allSceneIds));
            return !Extensions.IsNullOrEmpty(presetId) && allSceneIds.Contains(presetId);
        }

        /// <summary>
        /// Clears whichever preset id equals sceneId, checking the movie slot first, so if both
        /// hold the same id only the movie slot is cleared. The config is saved even when nothing
        /// matched.
        /// </summary>
        private void RemoveCreatedSceneId(string sceneId)
        {
            Logger.Start();
            AppConfig appConfigData = AppConfig.Instance;
            CurrentConfig currentConfig = appConfigData.Data.GetCurrentConfig();

            if (currentConfig.PresetMovieSceneId == sceneId)
            {
                currentConfig.PresetMovieSceneId = "";
            }
            else if (currentConfig.PresetGameSceneId == sceneId)
            {
                currentConfig.PresetGameSceneId = "";
            }
            appConfigData.Save();
        }

        /// <summary>
        /// For each preset not found among the loaded scenes, passes its current id to
        /// RemoveCreatedSceneId. An empty id matches an empty slot and leaves it empty.
        /// </summary>
        private void CheckCreatedSceneIdExist()
        {
            Logger.Start();
            if (!IsAlreadyCreatedSceneAtAppConfig(RecommendedCardType.MovieScene))
            {
                RemoveCreatedSceneId(AppConfig.Instance.Data.GetCurrentConfig().PresetMovieSceneId);
            }

            if (!IsAlreadyCreatedSceneAtAppConfig(RecommendedCardType.GameScene))
            {
                RemoveCreatedSceneId(AppConfig.Instance.Data.GetCurrentConfig().PresetGameSceneId);
            }
        }

        /// <summary>
        /// disposedValue makes repeated Dispose calls do nothing after the first.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    disposeBag.Dispose();
                }
                disposedValue = true;
            }
        }

        public void Dispose()
        {
            // Do not change this code. Put cleanup code in 'Dispose(bool disposing)' method
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Exposes the style selector whose changes are applied to this group in OnStyleChanged.
        /// </summary>
        public DynamicListGroupStyleSelector GroupStyle => groupStyle;

        private void OnStyleChanged(object sender, PropertyChangedEventArgs e)
        {
            Logger.Debug($"recommend style changed: {groupStyle.CurrentStyle.TablePadding.Left}");
            // Reapplies the selector's current style to the whole group each time any of its
            // properties changes.
            this.ApplyStyle(groupStyle.CurrentStyle);
        }
    }
}
