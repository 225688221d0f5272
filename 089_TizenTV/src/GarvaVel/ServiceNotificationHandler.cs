/*
 * Dispatches service notifications to typed static events. OnServiceNotificationEvent looks up a
 * handler in actionTable, first by service name and then by the PropertyList's name, and calls it
 * with both values. Most handlers read a result flag and some fields from the PropertyList. They
 * return early when the result is false or a required value is empty; otherwise they build event
 * args, either wrapping the raw PropertyList or converting JSON into model objects, and raise an
 * event with a null sender. A few handlers only log, and HandleGetManualDevices also clears stored
 * manual IR data before announcing each parsed device.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

namespace Tizen.TV.GarvaVel
{
    /// <summary>
    /// All members are static, so there is no per-instance state. Consumers subscribe to the events
    /// below, and the events are raised from the private handlers that OnServiceNotificationEvent
    /// reaches through actionTable.
    /// </summary>
    internal class ServiceNotificationHandler
    {
        /// <summary>
        /// Request Notifications
        /// </summary>
        #region Request Notifications

        /// <summary>
        /// STs discovered.
        /// </summary>
        public static event EventHandler<DiscoveredArgs> StDiscovered;

        /// <summary>
        /// favorites discovered.
        /// </summary>
        public static event EventHandler<FavoritesDiscoveredArgs> FavoritesDisocovered;
        /// <summary>
        /// Raised by HandleCreateFavorite with a Favorite built from the FavoriteInfo JSON, and
        /// only after CreateFavoriteResult reads true.
        /// </summary>
        public static event EventHandler<DeviceDiscoveredArgs<IFavorite>> FavoriteCreated;
        /// <summary>
        /// Raised by HandleDeleteFavorite with the FavoriteId string, and only after
        /// DeleteFavoriteResult reads true.
        /// </summary>
        public static event EventHandler<SingleDeviceRemovedArgs> FavoriteDeleted;

        /// <summary>
        /// Lifes discovered.
        /// </summary>
        public static event EventHandler<LifesDiscoveredArgs> LifesDisocovered;

        /// <summary>
        /// The occurred event when the device state is updated
        /// </summary>
        public static event EventHandler<DeviceStateUpdatedArgs> DeviceStateUpdated;

        /// <summary>
        /// The occurred event when the signin state is update.
        /// </summary>
        public static event EventHandler<SignInChangedArgs> SignInChanged;

        /// <summary>
        /// Hub info updated.
        /// </summary>
        public static event EventHandler<HubUpdatedArgs> HubUpdated;

        /// <summary>
        /// Occurred event when life state updated
        /// </summary>
        public static event EventHandler<DeviceStateUpdatedArgs> LifeUpdated;

        /// <summary>
        /// Occurred event when notification state updated
        /// </summary>
        public static event EventHandler<NotificationUpdatedArgs> NotificationUpdated;

        /// <summary>
        /// Occurred event when source removed
        /// </summary>
        public static event EventHandler<SingleDeviceRemovedArgs> SourceRemoved;

        /// <summary>
        /// Occurred event when source update
        /// </summary>
        public static event EventHandler<DeviceStateUpdatedArgs> SourceUpdated;

        /// <summary>
        /// Occurred event when IR device added
        /// </summary>
        public static event EventHandler<DeviceDiscoveredArgs<IIr>> IrAdded;

        /// <summary>
        /// Occurred event when IR device removed
        /// </summary>
        public static event EventHandler<SingleDeviceRemovedArgs> IrRemoved;

        /// <summary>
        /// Occurred event when IR device updated
        /// </summary>
        public static event EventHandler<DeviceStateUpdatedArgs> IrUpdated;

        /// <summary>
        ///  Occurred event when bluetooth device connect state is updated.
        /// </summary>
        public static event EventHandler<DeviceStateUpdatedArgs> BtUpdated;

        /// <summary>
        /// Occurred event when Mode Created
        /// </summary>
        public static event EventHandler<DeviceDiscoveredArgs<IMode>> ModeCreated;

        /// <summary>
        /// Occurred event when Mode Updated
        /// </summary>
        public static event EventHandler<DeviceStateUpdatedArgs> ModeUpdated;

        /// <summary>
        /// Occurred event when Mode Deleted
        /// </summary>
        public static event EventHandler<SingleDeviceRemovedArgs> ModeDeleted;

        /// <summary>
        /// Occurred event when Routine Created
        /// </summary>
        public static event EventHandler<DeviceDiscoveredArgs<IRoutine>> RoutineCreated;

        /// <summary>
        /// Occurred event when Routine Updated
        /// </summary>
        public static event EventHandler<DeviceStateUpdatedArgs> RoutineUpdated;

        /// <summary>
        /// Occurred event when Routine Deleted
        /// </summary>
        public static event EventHandler<SingleDeviceRemovedArgs> RoutineDeleted;

        #endregion

        /// <summary>
        /// Two-level routing table. The outer key is the service name, the inner key is the
        /// PropertyList name, and the value is a handler taking (serviceName, propertyList).
        /// Several inner keys share one handler: GetFavoriteList and FavoriteUpdated both go to
        /// HandleFavoriteUpdated, and four Source changes go to HandleSourceUpdated. The collection
        /// initializer calls Add, so two equal constant strings in one inner dictionary would make
        /// type initialization throw. A new notification needs a row here plus a handler with this
        /// signature.
        /// </summary>
        private static Dictionary<string, Dictionary<string, Action<string, PropertyList>>> actionTable =
            new Dictionary<string, Dictionary<string, Action<string, PropertyList>>>()
            {
                // SmartThings Service for Event
                { ServiceNames.SmartThings, new Dictionary<string, Action<string, PropertyList>>()
                    {
                        // State Update Event
                        { SmartThingsPropertyName.DeviceStateUpdated,                   HandleDeviceStateUpdated },
                        { SmartThingsPropertyName.ThirdPartyNotificationStatusUpdated,  HandleThirdPartyNotificationStatusUpdated },

                        // Configuration Change Event
                        { SmartThingsPropertyName.CreateRoom,                           HandleCreateRoom },
                        { SmartThingsPropertyName.DeleteRoom,                           HandleDeleteRoom },
                        { SmartThingsPropertyName.ChangeRoomName,                       HandleChangeRoomName },
                        { SmartThingsPropertyName.ChangeDeviceName,                     HandleChangeDeviceName },
                        { SmartThingsPropertyName.MoveDevices,                          HandleMoveDevices },
                        { SmartThingsPropertyName.GetHubInfo,                           HandleGetHubInfo },

                        // Mode, Routine, Favorite
                        { SmartThingsPropertyName.CreateMode,                           HandleCreateMode },
                        { SmartThingsPropertyName.UpdateMode,                           HandleUpdateMode },
                        { SmartThingsPropertyName.DeleteMode,                           HandleDeleteMode },
                        { SmartThingsPropertyName.CreateRoutine,                        HandleCreateRoutine },
                        { SmartThingsPropertyName.UpdateRoutine,                        HandleUpdateRoutine },
                        { SmartThingsPropertyName.DeleteRoutine,                        HandleDeleteRoutine },
                        { SmartThingsPropertyName.GetFavoriteList,                      HandleFavoriteUpdated },
                        { SmartThingsPropertyName.CreateFavorite,                       HandleCreateFavorite },
                        { SmartThingsPropertyName.DeleteFavorite,                       HandleDeleteFavorite },
                        { SmartThingsPropertyName.FavoriteUpdated,                      HandleFavoriteUpdated },

                        // Life
                        { SmartThingsPropertyName.GetInstalledServiceAppInfo,           HandleGetLife },
                        { SmartThingsPropertyName.InstalledAppInfoUpdated,              HandleLifeUpdated },
                        { SmartThingsPropertyName.EnergyInfoUpdated,                    HandleEnergyInfoUpdated },

                        // AVP Camera
                        { SmartThingsPropertyName.GetAvpCameraUrl,                      HandleGetAvpCameraUrl },

                        // None AVP Camera
                        { SmartThingsPropertyName.GetNoneAvpCameraUrl,                  HandleGetNoneAvpCameraUrl },
                        { SmartThingsPropertyName.GetRingDoorbellUrl,                   HandleGetRingDoorbellUrl },
                        
                        // Sign-In State
                        { SmartThingsPropertyName.SignInStateChanged,                   HandleSignInStateChanged },
                        { SmartThingsPropertyName.ResetHubResult,                       HandleResetHubResult },

                        // HUB Onboarding Progress
                        { SmartThingsPropertyName.HubOnboardingProgress,                HandleHubOnboardingProgress },
                    }
                },

                // IR Service for Event
                { ServiceNames.Ir, new Dictionary<string, Action<string, PropertyList>>() 
                    {
                        { IrPropertyName.AddDevice,                                     HandleAddIrDevice },
                        { IrPropertyName.RemoveDevice,                                  HandleRemoveIrDevice },
                        { IrPropertyName.GetManualDevices,                              HandleGetManualDevices },
                        { IrPropertyName.UpdateVisibility,                              HandleUpdateVisibility },
                    }
                },
                // Source service for Event
                { ServiceNames.Source, new Dictionary<string, Action<string, PropertyList>>()
                    {
                        { SourcePropertyName.Disconnected,                              HandleSourceDisconnected },
                        { SourcePropertyName.NameChanged,                               HandleSourceUpdated },
                        { SourcePropertyName.PowerStateChanged,                         HandleSourceUpdated },
                        { SourcePropertyName.IconUrlChanged,                            HandleSourceUpdated },
                        { SourcePropertyName.ConnStateChanged,                          HandleSourceUpdated },
                    }
                },
                // BT Service for Event
                { ServiceNames.BT, new Dictionary<string, Action<string, PropertyList>>()
                    {
                        { BtPropertyName.ConnectionUpdated,                             HandleBtConnectionUpdated },
                        { BtPropertyName.DeviceBondDestroyed,                           HandleBtConnectionUpdated }
                    }
                }
            };

        /// <summary>
        /// Entry point for every notification. Both lookups use the dictionary indexer, so an
        /// unknown service or property name throws KeyNotFoundException, which the catch below
        /// turns into an error log. The handler and every event subscriber run synchronously on the
        /// caller's thread inside the same try.
        /// </summary>
        internal static void OnServiceNotificationEvent(ServiceNotificationArgs args)
        {
            // Logged before the lookup, so notifications that have no route still leave a trace of
            // their names.
            Logger.Info("ServiceName:" + args.ServiceName + ", PropertyListName: " + args.PropertyList.GetName());

            try
            {
                // The first index selects the service's inner table and the second selects the
                // handler. The same serviceName and PropertyList are then passed to it unchanged.
                actionTable[args.ServiceName][args.PropertyList.GetName()](args.ServiceName, args.PropertyList);
            }
            catch (Exception e)
            {
                // Only the message is logged and the exception is swallowed. A throwing handler or
                // subscriber therefore ends that one notification, and nothing propagates back to
                // the caller.
                Logger.Error(e.Message);
            }
        }

        #region SmartThings Request Notification

        /// <summary>
        /// Forwards the raw PropertyList, so subscribers of DeviceStateUpdated read the device
        /// fields themselves.
        /// </summary>
        private static void HandleDeviceStateUpdated(string serviceName, PropertyList propertyList)
        {
            Logger.Info("HandleStDeviceStateUpdated() ");

            DeviceStateUpdatedArgs deviceStateUpApdatedArgs = new DeviceStateUpdatedArgs();
            deviceStateUpApdatedArgs.ServiceName = serviceName;
            deviceStateUpApdatedArgs.PropertyList = propertyList;

            // Because the event is static, the sender is null. The null-conditional skips the
            // raise when there are no subscribers; the same pattern is used by every handler
            // below.
            DeviceStateUpdated?.Invoke(null, deviceStateUpApdatedArgs);
        }
        private static void HandleThirdPartyNotificationStatusUpdated(string serviceName, PropertyList propertyList)
        {
            Logger.Info("HandleThirdPartyNotificationStatusUpdated()");

            // The args are created without any values from serviceName or propertyList, so
            // subscribers learn only that a status update arrived.
            NotificationUpdatedArgs notificationUpdatedArgs = new NotificationUpdatedArgs();
            NotificationUpdated?.Invoke(null, notificationUpdatedArgs);
        }

        /**********************************
            * HandleCreateRoom
            **********************************/
        private static void HandleCreateRoom(string serviceName, PropertyList propertyList)
        {
            // This room and device configuration notification, like the four handlers that follow,
            // is routed from actionTable but only logged. None of them raises an event.
            Logger.Info("HandleCreateRoom() ");
        }

        /**********************************
            * HandleDeleteRoom
            **********************************/
        private static void HandleDeleteRoom(string serviceName, PropertyList propertyList)
        {
            Logger.Info("HandleDeleteRoom() ");
        }

        /**********************************
            * HandleChangeRoomName
            **********************************/
        private static void HandleChangeRoomName(string serviceName, PropertyList propertyList)
        {
            Logger.Info("HandleChangeRoomName() ");
        }

        /**********************************
            * HandleChangeDeviceName
            **********************************/
        private static void HandleChangeDeviceName(string serviceName, PropertyList propertyList)
        {
            Logger.Info("HandleChangeDeviceName() ");
        }

        /**********************************
            * HandleMoveDevice
            **********************************/
        private static void HandleMoveDevices(string serviceName, PropertyList propertyList)
        {
            Logger.Info("HandleMoveDevices() ");
        }

        /**********************************
         * HandleGetHubInfo
         **********************************/
        private static void HandleGetHubInfo(string serviceName, PropertyList propertyList)
        {
            Logger.Info("HandleGetHubInfo() ");
            string hubInfo = string.Empty;

            // The HubInfo string is passed on unchanged as the message; it is not parsed here.
            propertyList.ReadProperty(PropertyKey.HubInfo, ref hubInfo);
            Logger.Info("HandleGetHubInfo, hubInfo: " + hubInfo);

            // Three handlers share HubUpdated. The HubStates value tells subscribers whether msg
            // holds hub info, a reset result or onboarding progress.
            HubStates state = HubStates.HubInfoUpdated;
            string msg = hubInfo;

            Logger.Info(string.Format("HandleGetHubInfo, state: {0}, msg: {1}", state, msg));

            HubUpdatedArgs args = new HubUpdatedArgs(state, msg);
            HubUpdated?.Invoke(null, args);
        }

        /**********************************
        * HandleCreateMode
        **********************************/
        private static void HandleCreateMode(string serviceName, PropertyList propertyList)
        {
            Logger.Info("HandleCreateMode() ");

            (bool result, string modeId, string locationId, string modeJson) = GetModeValues(propertyList);

            // A false Result ends handling before any object is built, so no ModeCreated event
            // follows a failed creation.
            if (!result)
            {
                Logger.Info("create mode failed");
                return;
            }

            Logger.Info("HandleCreateMode modeId:" + modeId + ", locationId:" + locationId + ", modeJson:" + modeJson);

            // The Mode is built from the SceneJson string read by GetModeValues; modeId and
            // locationId are only logged.
            Mode mode = new Mode(modeJson);
            ModeCreated?.Invoke(null, new DeviceDiscoveredArgs<IMode>(mode));
        }

        /**********************************
        * HandleUpdateMode
        **********************************/
        private static void HandleUpdateMode(string serviceName, PropertyList propertyList)
        {
            Logger.Info("HandleUpdateMode() ");

            (bool result, string modeId, string locationId, string modeJson) = GetModeValues(propertyList);

            if (!result)
            {
                Logger.Info("update mode failed");
                return;
            }

            Logger.Info("HandleUpdateMode modeId:" + modeId + ", locationId:" + locationId + ", modeJson:" + modeJson);

            // Unlike creation, an update forwards the raw PropertyList rather than a parsed Mode,
            // so subscribers re-read the scene fields themselves.
            DeviceStateUpdatedArgs deviceStateUpApdatedArgs = new DeviceStateUpdatedArgs();
            deviceStateUpApdatedArgs.ServiceName = serviceName;
            deviceStateUpApdatedArgs.PropertyList = propertyList;

            ModeUpdated?.Invoke(null, deviceStateUpApdatedArgs);
        }

        /**********************************
         * HandleDeleteMode
         **********************************/
        private static void HandleDeleteMode(string serviceName, PropertyList propertyList)
        {
            Logger.Info("HandleDeleteMode() ");

            (bool result, string modeId, string locationId, string modeJson) = GetModeValues(propertyList);

            if (!result)
            {
                Logger.Info("delete mode failed");
                return;
            }

            Logger.Info("HandleDeleteMode modeId:" + modeId + ", locationId:" + locationId);

            // Subscribers receive only the modeId, read from the SceneId key, to identify which
            // mode to drop.
            ModeDeleted?.Invoke(null, new SingleDeviceRemovedArgs(modeId));
        }

        /**********************************
         * HandleCreateRoutine
         *********************************/
        private static void HandleCreateRoutine(string serviceName, PropertyList propertyList)
        {
            Logger.Info("HandleCreateRoutine() ");

            (bool result, string routineId, string locationId, string routineJson) = GetRoutineValues(propertyList);

            if (!result)
            {
                Logger.Info("create routine failed");
                return;
            }

            Logger.Info("HandleCreateRoutine routineId:" + routineId + ", locationId:" + locationId + ", routineJson:" + routineJson);

            // The Routine is built from the RoutineJson string; routineId and locationId are only
            // logged.
            Routine routine = new Routine(routineJson);
            RoutineCreated?.Invoke(null, new DeviceDiscoveredArgs<IRoutine>(routine));
        }
                
        /**********************************
        * HandleUpdateRoutine
        **********************************/
        private static void HandleUpdateRoutine(string serviceName, PropertyList propertyList)
        {
            Logger.Info("HandleUpdateRoutine() ");

            (bool result, string routineId, string locationId, string routineJson) = GetRoutineValues(propertyList);

            if (!result)
            {
                Logger.Info("update routine failed");
                return;
            }

            Logger.Info("HandleUpdateRoutine routineId:" + routineId + ", locationId:" + locationId + ", routineJson:" + routineJson);
            // Follows the same pattern as HandleUpdateMode: the raw PropertyList goes out through
            // RoutineUpdated.
            DeviceStateUpdatedArgs deviceStateUpApdatedArgs = new DeviceStateUpdatedArgs();
            deviceStateUpApdatedArgs.ServiceName = serviceName;
            deviceStateUpApdatedArgs.PropertyList = propertyList;

            RoutineUpdated?.Invoke(null, deviceStateUpApdatedArgs);
        }

        /**********************************
         * HandleDeleteRoutine
         **********************************/
        private static void HandleDeleteRoutine(string serviceName, PropertyList propertyList)
        {
            Logger.Info("HandleDeleteRoutine() ");

            (bool result, string routineId, string locationId, string routineJson) = GetRoutineValues(propertyList);

            if (!result)
            {
                Logger.Info("delete routine failed");
                return;
            }

            Logger.Info("HandleDeleteRoutine, routineId:" + routineId + ", locationId:" + locationId);
            // Only routineId, read from the RoutineId key, reaches subscribers.
            RoutineDeleted?.Invoke(null, new SingleDeviceRemovedArgs(routineId));
        }

        /// <summary>
        /// Shared by the three mode handlers. Modes are read from the scene keys (SceneId and
        /// SceneJson) alongside Result and LocationId. Each local starts as false or string.Empty
        /// and is passed by ref. The four values are returned as a named tuple that callers
        /// deconstruct positionally, so element order matters.
        /// </summary>
        private static (bool result, string modeId, string locationId, string modeJson) GetModeValues(PropertyList propertyList)
        {
            bool result = false;
            propertyList.ReadProperty(PropertyKey.Result, ref result);
            string modeId = string.Empty;
            propertyList.ReadProperty(PropertyKey.SceneId, ref modeId);
            string locationId = string.Empty;
            propertyList.ReadProperty(PropertyKey.LocationId, ref locationId);
            string modeJson = string.Empty;
            propertyList.ReadProperty(PropertyKey.SceneJson, ref modeJson);

            return (result, modeId, locationId, modeJson);
        }

        /// <summary>
        /// Routine counterpart of GetModeValues. It is identical except that the id and JSON come
        /// from the RoutineId and RoutineJson keys; callers again deconstruct the tuple by
        /// position.
        /// </summary>
        private static (bool result, string routineId, string locationId, string routineJson) GetRoutineValues(PropertyList propertyList)
        {
            bool result = false;
            propertyList.ReadProperty(PropertyKey.Result, ref result);
            string routineId = string.Empty;
            propertyList.ReadProperty(PropertyKey.RoutineId, ref routineId);
            string locationId = string.Empty;
            propertyList.ReadProperty(PropertyKey.LocationId, ref locationId);
            string routineJson = string.Empty;
            propertyList.ReadProperty(PropertyKey.RoutineJson, ref routineJson);

            return (result, routineId, locationId, routineJson);
        }


        #endregion

        #region Favorites Request Notification

        private static void HandleGetFavoriteList(string serviceName, PropertyList propertyList)
        {
            Logger.Info("HandleGetFavorite() Do Nothing by No data");
        }

        /**********************************
         * HandleCreateFavorite
         **********************************/
        private static void HandleCreateFavorite(string serviceName, PropertyList propertyList)
        {
            Logger.Info("HandleCreateFavorite() ");

            bool result = false;
            // Favorite creation uses its own success key, CreateFavoriteResult, rather than the
            // generic Result key that the mode and routine handlers read.
            propertyList.ReadProperty(PropertyKey.CreateFavoriteResult, ref result);
            if (!result)
            {
                Logger.Error("create favorite failed");
                return;
            }

            string locationId = string.Empty;
            propertyList.ReadProperty(PropertyKey.LocationId, ref locationId);

            string favoriteJson = string.Empty;
            propertyList.ReadProperty(PropertyKey.FavoriteInfo, ref favoriteJson);
            Logger.Info("create favorite info : " + favoriteJson);

            // The FavoriteInfo string goes straight to the Favorite constructor; it is logged just
            // before, so the input appears in the log ahead of construction.
            Favorite favorite = new Favorite(favoriteJson);
            FavoriteCreated?.Invoke(null, new DeviceDiscoveredArgs<IFavorite>(favorite));
        }
        
        /**********************************
        * HandleDeleteFavorite
        **********************************/
        private static void HandleDeleteFavorite(string serviceName, PropertyList propertyList)
        {
            Logger.Info("HandleDeleteFavorite() ");

            bool result = false;
            // Favorite deletion checks DeleteFavoriteResult; a false value logs an error and
            // raises nothing.
            propertyList.ReadProperty(PropertyKey.DeleteFavoriteResult, ref result);
            if (!result)
            {
                Logger.Error("delete favorite failed");
                return;
            }

            string locationId = string.Empty;
            propertyList.ReadProperty(PropertyKey.LocationId, ref locationId);

            string favoriteId = string.Empty;
            propertyList.ReadProperty(PropertyKey.FavoriteId, ref favoriteId);
            Logger.Info("delete favorite id : " + favoriteId);

            // Only favoriteId identifies the removed favorite to subscribers.
            FavoriteDeleted?.Invoke(null, new SingleDeviceRemovedArgs(favoriteId));
        }

        /**********************************
         * HandleFavoriteUpdated
         **********************************/
        private static void HandleFavoriteUpdated(string serviceName, PropertyList propertyList)
        {
            // Handles both the GetFavoriteList reply and FavoriteUpdated pushes, so in both cases
            // one event, FavoritesDisocovered, carries the full converted list for a location.
            Logger.Info("HandleFavoriteUpdated() ");

            bool result = false;
            // GetFavoriteResult is the success flag for both of the notification names routed
            // here.
            propertyList.ReadProperty(PropertyKey.GetFavoriteResult, ref result);
            if (!result)
            {
                Logger.Info("result is failed. So do nothing");
                return;
            }

            string favoriteInfoArray = string.Empty;
            propertyList.ReadProperty(PropertyKey.FavoriteInfoArray, ref favoriteInfoArray);

            string locationId = string.Empty;
            propertyList.ReadProperty(PropertyKey.LocationId, ref locationId);
            // locationId is required because it is passed into the conversion and set on the args.
            // favoriteInfoArray is not checked for emptiness and goes to DataConverter exactly as
            // read.
            if (locationId == string.Empty)
            {
                Logger.Error("locationId empty! do nothing");
                return;
            }

            FavoritesDiscoveredArgs args = new FavoritesDiscoveredArgs
            {
                LocationId = locationId,
                Favorites = DataConverter.ConvertFavorites(favoriteInfoArray, locationId)
            };
            // Subscribers get the location together with the converted favorites and can replace
            // that location's list.
            FavoritesDisocovered?.Invoke(null, args);
        }
        #endregion

        #region Servie Request Notification

        /**********************************
         * HandleGetLife
         **********************************/
        private static void HandleGetLife(string serviceName, PropertyList propertyList)
        {
            Logger.Info("HandleGetLife() ");

            //Result 
            bool result = false;
            // HandleGetLife applies three gates in order: Result must be true,
            // InstalledServiceAppInfoJson must be non-empty, and LocationId must be non-empty. The
            // first gate that fails returns without raising LifesDisocovered.
            propertyList.ReadProperty(PropertyKey.Result, ref result);
            if (!result)
            {
                Logger.Info("result is failed. So do nothing");
                return;
            }

            //Life JSON Data
            string serviceJson = string.Empty;
            // The JSON is read with a LifeKey constant, not a PropertyKey one.
            propertyList.ReadProperty(LifeKey.InstalledServiceAppInfoJson, ref serviceJson);
            if (serviceJson == string.Empty)
            {
                Logger.Error("life json empty! do nothing");
                return;
            }

            //LocationId
            string locationId = string.Empty;
            propertyList.ReadProperty(PropertyKey.LocationId, ref locationId);
            if (locationId == string.Empty)
            {
                Logger.Error("locationId empty! do nothing");
                return;
            }

            // DataConverter.ConvertLifes receives only the JSON; the location travels separately
            // in the args.
            LifesDiscoveredArgs args = new LifesDiscoveredArgs
            {
                LocationId = locationId,
                Lifes = DataConverter.ConvertLifes(serviceJson)
            };
            LifesDisocovered?.Invoke(null, args);
        }

        /**********************************
        * HandleLifeUpdated
        **********************************/
        private static void HandleLifeUpdated(string serviceName, PropertyList propertyList)
        {
            Logger.Info("HandleLifeUpdated() ");

            //Result 
            bool result = false;
            // Applies the same first two gates as HandleGetLife. LocationId is not required here
            // because the update forwards the raw PropertyList instead of converting it.
            propertyList.ReadProperty(PropertyKey.Result, ref result);
            if (!result)
            {
                Logger.Info("result is failed. So do nothing");
                return;
            }

            string serviceJson = string.Empty;
            propertyList.ReadProperty(LifeKey.InstalledServiceAppInfoJson, ref serviceJson);
            if (serviceJson == string.Empty)
            {
                Logger.Error("life json empty! do nothing");
                return;
            }
            DeviceStateUpdatedArgs deviceStateUpApdatedArgs = new DeviceStateUpdatedArgs();
            deviceStateUpApdatedArgs.ServiceName = serviceName;
            deviceStateUpApdatedArgs.PropertyList = propertyList;

            // Subscribers parse the PropertyList themselves to apply the change.
            LifeUpdated?.Invoke(null, deviceStateUpApdatedArgs);
        }

        /**********************************
         * HandleEnergyInfoUpdated
         **********************************/
        private static void HandleEnergyInfoUpdated(string serviceName, PropertyList propertyList)
        {
            // Reads the energy payload through LifeKey.InstalledServiceAppInfoJson and raises
            // LifeUpdated, the same event HandleLifeUpdated raises. Subscribers that need to tell
            // the two apart must check the PropertyList name.
            Logger.Info("HandleEnergyInfoUpdated()");

            bool result = false;
            propertyList.ReadProperty(PropertyKey.Result, ref result);
            if (!result)
            {
                Logger.Info("result is failed. So do nothing");
                return;
            }

            string serviceJson = string.Empty;
            propertyList.ReadProperty(LifeKey.InstalledServiceAppInfoJson, ref serviceJson);
            if (serviceJson == string.Empty)
            {
                Logger.Error("energy info json empty! do nothing");
                return;
            }
            // The energy JSON is logged in full before it is forwarded.
            Logger.Info("HandleEnergyInfoUpdated() energyInfoJson:" + serviceJson);

            DeviceStateUpdatedArgs deviceStateUpApdatedArgs = new DeviceStateUpdatedArgs();
            deviceStateUpApdatedArgs.ServiceName = serviceName;
            deviceStateUpApdatedArgs.PropertyList = propertyList;

            LifeUpdated?.Invoke(null, deviceStateUpApdatedArgs);
        }

        /**********************************
        * HandleGetAvpCameraUrl
        **********************************/
        private static void HandleGetAvpCameraUrl(string serviceName, PropertyList propertyList)
        {
            // The three camera and doorbell handlers only read and log values. None of them raises
            // an event, so nothing in this class passes the stream URLs onward.
            Logger.Info("HandleGetAvpCameraUrl()");

            string deviceId = string.Empty;
            propertyList.ReadProperty(PropertyKey.DeviceId, ref deviceId);

            string cameraStreamUrl = string.Empty;
            propertyList.ReadProperty(PropertyKey.CameraStreamUrl, ref cameraStreamUrl);

            string accessToken = string.Empty;
            propertyList.ReadProperty(PropertyKey.AccessToken, ref accessToken);

            // Logs only whether an access token is present, never the token's value.
            Logger.Info("HandleGetAvpCameraUrl() deviceId:" + deviceId + ", cameraStreamUrl:" + cameraStreamUrl + ", hasAccessToken:" + !string.IsNullOrEmpty(accessToken));
        }

        /**********************************
         * HandleGetNoneAvpCameraUrl
         **********************************/
        private static void HandleGetNoneAvpCameraUrl(string service, PropertyList propertyList)
        {
            Logger.Info("HandleGetNoneAvpCameraUrl()");

            string deviceId = string.Empty;
            propertyList.ReadProperty(PropertyKey.DeviceId, ref deviceId);

            string cameraStreamUrl = string.Empty;
            propertyList.ReadProperty(PropertyKey.CameraStreamUrl, ref cameraStreamUrl);

            Logger.Info("HandleGetNoneAvpCameraUrl() deviceId:" + deviceId + ", cameraStreamUrl:" + cameraStreamUrl);
        }

        /**********************************
         * HandleGetRingDoorbellUrl
         **********************************/
        private static void HandleGetRingDoorbellUrl(string service, PropertyList propertyList)
        {
            Logger.Info("HandleGetRingDoorbellUrl()");

            string deviceId = string.Empty;
            propertyList.ReadProperty(PropertyKey.DeviceId, ref deviceId);

            string cameraStreamUrl = string.Empty;
            propertyList.ReadProperty(PropertyKey.CameraStreamUrl, ref cameraStreamUrl);

            Logger.Info("HandleGetRingDoorbellUrl() deviceId:" + deviceId + ", cameraStreamUrl:" + cameraStreamUrl);
        }

        /**********************************
        * HandleSignInStateChanged.
        **********************************/
        private static void HandleSignInStateChanged(string service, PropertyList propertyList)
        {
            // No success flag is read, so every sign-in notification raises SignInChanged.
            // isSignedIn starts as false before the read.
            bool isSignedIn = false;
            propertyList.ReadProperty(PropertyKey.IsSignIn, ref isSignedIn);

            Logger.Info(string.Format("HandleSignInStateChanged, isSignIn: {0}", isSignedIn));

            SignInChangedArgs args = new SignInChangedArgs();
            args.IsSignIn = isSignedIn;
            // The args carry only the boolean, with no other account data.
            SignInChanged?.Invoke(null, args);
        }

        /**********************************
        * HandleResetHubResult.
        **********************************/

        private static void HandleResetHubResult(string service, PropertyList propertyList)
        {
            string resetResultData = string.Empty;
            // ResetHubResultData is forwarded as the message with no parsing and no success check.
            propertyList.ReadProperty(PropertyKey.ResetHubResultData, ref resetResultData);

            Logger.Info("HandleResetHubResult, resetResultData: " + resetResultData);

            // HubResetUpdated tells HubUpdated subscribers that msg holds a reset result.
            HubStates state = HubStates.HubResetUpdated;
            string msg = resetResultData;

            Logger.Info(string.Format("HandleResetHubResult, state: {0}, msg: {1}", state, msg));

            HubUpdatedArgs args = new HubUpdatedArgs(state, msg);
            HubUpdated?.Invoke(null, args);
        }

        /**********************************
         * HandleHubOnboardingProgress.        
         **********************************/
        private static void HandleHubOnboardingProgress(string service, PropertyList propertyList)
        {
            // Three optional values may arrive in one notification; the branches below pick
            // exactly one of them to report.
            string hubAgentInstalledStarted = string.Empty;
            propertyList.ReadProperty(PropertyKey.HubAgentInstallStarted, ref hubAgentInstalledStarted);

            // Progress is an int, so the test below treats zero as "no progress value".
            int hubOnboardingProgress = 0;
            propertyList.ReadProperty(PropertyKey.HubOnboardingProgress, ref hubOnboardingProgress);

            string hubOnboardingSuccess = string.Empty;
            propertyList.ReadProperty(PropertyKey.HubOnboardingSuccessData, ref hubOnboardingSuccess);

            Logger.Info(string.Format("HandleHubOnboardingProgress, hubAgentInstalledStarted: {0},  hubOnboardingProgress: {1}, hubOnboardingSuccessData: {2}", hubAgentInstalledStarted, hubOnboardingProgress, hubOnboardingSuccess));

            // These defaults apply when all three values are empty or zero:
            // HubOnboardAgentInstallStarted with an empty message.
            HubStates state = HubStates.HubOnboardAgentInstallStarted;
            string msg = string.Empty;

            // Priority is progress first, then success data, then agent-install start. For
            // example, progress 40 with non-empty success data gives HubOnboardProgressing with
            // msg "40". Progress 0 with success data gives HubOnboardFinished carrying that data.
            if (0 != hubOnboardingProgress)
            {
                state = HubStates.HubOnboardProgressing;
                msg = hubOnboardingProgress.ToString();
            }
            else if (string.Empty != hubOnboardingSuccess)
            {
                state = HubStates.HubOnboardFinished;
                msg = hubOnboardingSuccess;
            }
            else if (string.Empty != hubAgentInstalledStarted)
            {
                // The state equals the default, but msg now carries the HubAgentInstallStarted
                // value.
                state = HubStates.HubOnboardAgentInstallStarted;
                msg = hubAgentInstalledStarted;
            }

            HubUpdatedArgs args = new HubUpdatedArgs(state, msg);
            HubUpdated?.Invoke(null, args);
        }
        #endregion

        #region Service Request Notification - Source

        /**********************************
        * HandleSourceDisconnected.        
        **********************************/
        private static void HandleSourceDisconnected(string serviceName, PropertyList propertyList)
        {
            Logger.Info("HandleSourceDisconnected()");

            string deviceId = string.Empty;

            // The source's Uid, read with SourcePropertyKey, is the id handed to SourceRemoved;
            // there is no result check.
            propertyList.ReadProperty(SourcePropertyKey.Uid, ref deviceId);
            SourceRemoved?.Invoke(null, new SingleDeviceRemovedArgs(deviceId));
        }

        /**********************************
       * HandleSourceUpdated.        
       **********************************/
        private static void HandleSourceUpdated(string serviceName, PropertyList propertyList)
        {
            Logger.Info("HandleSourceUpdated()");

            // ServiceName comes from ServiceNames.Source rather than the parameter; the two match
            // because only the Source table routes here. Name, power, icon and connection changes
            // all arrive through this single path.
            DeviceStateUpdatedArgs args = new DeviceStateUpdatedArgs
            {
                ServiceName = ServiceNames.Source,
                PropertyList = propertyList
            };
            SourceUpdated?.Invoke(null, args);
        }

        #endregion

        #region Service Request Notification - IR

        /**********************************
         * HandleIrDeviceAdded.        
         **********************************/
        private static void HandleAddIrDevice(string serviceName, PropertyList propertyList)
        {
            Logger.Info("HandleAddIrDevice()");

            bool result = false;
            // Result is read before deviceIndex but checked after it; only a true Result lets the
            // handler continue.
            propertyList.ReadProperty(PropertyKey.Result, ref result);
            bool deviceIndex = false;
            propertyList.ReadProperty(IrPropertyKey.DeviceIndex, ref deviceIndex);

            if (!result)
            {
                Logger.Info("ADD IR device result failed!");
                return;
            }
            
            // The whole PropertyList is wrapped in IrAddedDataParam, so the fields of the new IR
            // device are extracted inside DataConverter.ConvertIr.
            IrAddedDataParam dataParam = new IrAddedDataParam(DataType.Ir, propertyList);

            IIr ir = DataConverter.ConvertIr(dataParam);
            IrAdded?.Invoke(null, new DeviceDiscoveredArgs<IIr>(ir));
        }

        /**********************************
         * HandleIrDeviceDeleted.        
         **********************************/
        private static void HandleRemoveIrDevice(string serviceName, PropertyList propertyList)
        {
            Logger.Info("HandleRemoveIrDevice()");

            bool result = false;
            propertyList.ReadProperty(PropertyKey.Result, ref result);
            if (!result)
            {
                Logger.Info("Remove IR device result failed!");
                return;
            }

            string codeset = string.Empty;
            
            // An IR device is identified for removal by its Codeset string.
            propertyList.ReadProperty(IrPropertyKey.Codeset, ref codeset);
            
            IrRemoved?.Invoke(null, new SingleDeviceRemovedArgs(codeset));
        }

        /**********************************
         * HandleGetManualDevices.        
         **********************************/
        private static void HandleGetManualDevices(string serviceName, PropertyList propertyList)
        {
            Logger.Info("HandleGetManualDevices()");

            bool result = false;
            propertyList.ReadProperty(PropertyKey.Result, ref result);
            if (!result)
            {
                Logger.Info("Get Manual Devices failed!");
                return;
            }

            string manualDevices = string.Empty;

            propertyList.ReadProperty(IrPropertyKey.ManualDevices, ref manualDevices);
            // Expects a JSON object whose dev_info member is an array. If that member is missing,
            // the cast yields null and the Count access below throws. That exception, and any
            // parse error, ends in the catch of OnServiceNotificationEvent.
            JArray arry = (JArray)JObject.Parse(manualDevices)["dev_info"];

            Logger.Info(string.Format("Manual Device Count: {0}", arry.Count));
            // Stored manual IR entries are cleared only when the new list has items, so an empty
            // reply leaves earlier entries in place.
            if (arry.Count > 0)
            {
                // DynamicData is used through dynamic, so its DetectionType member is resolved at
                // run time. The query selects Ir data whose DetectionType is Manual.
                dynamic query = new DynamicData(DataType.Ir, DynamicDataKey.DetectionType);
                query.DetectionType = IrDetectionType.Manual;
                Fsm.Instance.ClearDataByQuery(query);
            }
            
            // Each array entry becomes an Endpoint, then an Ir, then one IrAdded event.
            foreach (JToken jtoken in arry)
            {
                Endpoint ep = new Endpoint();

                // Codeset, Name, DeviceType and DetectionType are copied as strings into the
                // endpoint's extra data. The service name is set so the factory can build an IR
                // device.
                object codeset = jtoken[IrPropertyKey.Codeset];

                ep.SetExtraData(IrPropertyKey.Codeset, codeset.ToString());
                ep.SetServiceName(ServiceNames.Ir);
                ep.SetExtraData(IrPropertyKey.Name, jtoken[IrPropertyKey.Name].ToString());
                ep.SetExtraData(IrPropertyKey.DeviceType, jtoken[IrPropertyKey.DeviceType].ToString());
                ep.SetExtraData(IrPropertyKey.DetectionType, jtoken[IrPropertyKey.DetectionType].ToString());
                // Manual devices are stored as not visible, whatever the JSON holds.
                ep.SetExtraDataBool(IrPropertyKey.Visible, false);
                // ControlState and DeviceIndex go through ToString and int.Parse. A non-numeric
                // value throws FormatException and stops the loop, while IrAdded events for
                // earlier entries have already been raised.
                ep.SetExtraDataInt(IrPropertyKey.ControlState, int.Parse(jtoken[IrPropertyKey.ControlState].ToString()));
                ep.SetExtraDataInt(IrPropertyKey.DeviceIndex, int.Parse(jtoken[IrPropertyKey.DeviceIndex].ToString()));

                // The as cast yields null if the factory returns something other than Ir.
                Ir ir = DeviceFactory.Create(in ep) as Ir;

                // Each manual device is marked as not registered before it is announced.
                ir.Registered = false;

                IrAdded?.Invoke(null, new DeviceDiscoveredArgs<IIr>(ir));
            }
        }

        /**********************************
         * HandleUpdateVisibility.        
         **********************************/
        private static void HandleUpdateVisibility(string serviceName, PropertyList propertyList)
        {
            Logger.Info("HandleUpdateVisibility");

            bool result = false;
            propertyList.ReadProperty(PropertyKey.Result, ref result);
            // Only successful visibility updates reach IrUpdated, which receives the raw
            // PropertyList.
            if (!result)
            {
                Logger.Info("result is failed, do not handle");
                return;
            }

            DeviceStateUpdatedArgs args = new DeviceStateUpdatedArgs
            {
                ServiceName = serviceName,
                PropertyList = propertyList
            };
            IrUpdated?.Invoke(null, args);
        }
        #endregion

        #region Service Request Notification - BT

        /**********************************
        * HandleBtConnectionUpdated.        
        **********************************/
        private static void HandleBtConnectionUpdated(string serviceName, PropertyList propertyList)
        {
            Logger.Info("HandleBtConnectionUpdated()");

            bool result = false;
            // Reads the BT-specific Result key. Both ConnectionUpdated and DeviceBondDestroyed
            // arrive here, so BtUpdated subscribers distinguish them by the PropertyList name.
            propertyList.ReadProperty(BtPropertyKey.Result, ref result);
            if (!result)
            {
                Logger.Info("result is fail, do not handle more");
                return;
            }

            DeviceStateUpdatedArgs deviceStateUpApdatedArgs = new DeviceStateUpdatedArgs();
            deviceStateUpApdatedArgs.ServiceName = serviceName;
            deviceStateUpApdatedArgs.PropertyList = propertyList;

            BtUpdated?.Invoke(null, deviceStateUpApdatedArgs);
        }
        #endregion
    }
}
