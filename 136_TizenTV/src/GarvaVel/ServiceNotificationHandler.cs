/*
 * Routes service notifications, each naming a service and carrying a named property list, to
 * handlers that read typed properties and raise static events for the rest of the app.
 * OnServiceNotificationEvent finds the handler in a two-level table that the static constructor
 * builds once, so the table exists before any dispatch. Most handlers first check a boolean result
 * property and return quietly on failure. They then either forward the raw property list or turn
 * it into favorites, lifes, modes, routines, IR devices or hub states, and some only log what they
 * read. Exceptions thrown during dispatch are caught and logged, so one bad notification does not
 * stop later ones.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Tizen.TV.GarvaVel
{
	internal class ServiceNotificationHandler
	{
		/// <summary>
		/// Every event here is static and raised with a null sender. Subscribers run synchronously
		/// inside OnServiceNotificationEvent's try block, so an exception a subscriber throws is
		/// caught and logged there rather than reaching the notification source.
		/// </summary>
		public static event EventHandler<DiscoveredArgs> StDiscovered;
		public static event EventHandler<FavoritesDiscoveredArgs> FavoritesDisocovered;
		public static event EventHandler<LifesDiscoveredArgs> LifesDisocovered;
		public static event EventHandler<DeviceStateUpdatedArgs> DeviceStateUpdated;
		public static event EventHandler<SignInChangedArgs> SignInChanged;
		public static event EventHandler<HubUpdatedArgs> HubUpdated;
		/// <summary>
		/// LifeUpdated reuses DeviceStateUpdatedArgs, so its subscribers get the raw property list
		/// and must read the life JSON themselves.
		/// </summary>
		public static event EventHandler<DeviceStateUpdatedArgs> LifeUpdated;
		public static event EventHandler<NotificationUpdatedArgs> NotificationUpdated;

		public static event EventHandler<SingleDeviceRemovedArgs> SourceRemoved;
		public static event EventHandler<DeviceStateUpdatedArgs> SourceUpdated;

		/// <summary>
		/// IrAdded is raised from two paths: one device per successful add, and one per entry when
		/// the manual device list is fetched.
		/// </summary>
		public static event EventHandler<DeviceDiscoveredArgs<IIr>> IrAdded;
		public static event EventHandler<SingleDeviceRemovedArgs> IrRemoved;
		public static event EventHandler<DeviceStateUpdatedArgs> IrUpdated;

		public static event EventHandler<DeviceStateUpdatedArgs> BtUpdated;

		public static event EventHandler<DeviceDiscoveredArgs<IMode>> ModeCreated;
		public static event EventHandler<DeviceStateUpdatedArgs> ModeUpdated;
		public static event EventHandler<SingleDeviceRemovedArgs> ModeDeleted;

		public static event EventHandler<DeviceDiscoveredArgs<IRoutine>> RoutineCreated;
		public static event EventHandler<DeviceStateUpdatedArgs> RoutineUpdated;
		public static event EventHandler<SingleDeviceRemovedArgs> RoutineDeleted;

		/// <summary>
		/// The outer key is the service name and the inner key is the property list name. Several
		/// inner keys share a handler: GetFavoriteList and FavoriteUpdated both map to
		/// HandleFavoriteUpdated, four Source names map to HandleSourceUpdated, and both BT names
		/// map to HandleBtConnectionUpdated. The table is filled only in the static constructor.
		/// </summary>
		private static Dictionary<string, Dictionary<string, Action<string, PropertyList>>> actionTable;
		static ServiceNotificationHandler()
		{
			actionTable = new Dictionary<string, Dictionary<string, Action<string, PropertyList>>>()
			{
				[ServiceNames.SmartThings] = new Dictionary<string, Action<string, PropertyList>>()
				{
					[SmartThingsPropertyName.DeviceStateUpdated] = HandleDeviceStateUpdated,
					[SmartThingsPropertyName.ThirdPartyNotificationStatusUpdated] = HandleThirdPartyNotificationStatusUpdated,
					[SmartThingsPropertyName.CreateRoom] = HandleCreateRoom,
					[SmartThingsPropertyName.DeleteRoom] = HandleDeleteRoom,
					[SmartThingsPropertyName.ChangeRoomName] = HandleChangeRoomName,
					[SmartThingsPropertyName.ChangeDeviceName] = HandleChangeDeviceName,
					[SmartThingsPropertyName.MoveDevices] = HandleMoveDevices,

					[SmartThingsPropertyName.GetHubInfo] = HandleGetHubInfo,
					[SmartThingsPropertyName.CreateMode] = HandleCreateMode,
					[SmartThingsPropertyName.UpdateMode] = HandleUpdateMode,
					[SmartThingsPropertyName.DeleteMode] = HandleDeleteMode,
					[SmartThingsPropertyName.CreateRoutine] = HandleCreateRoutine,
					[SmartThingsPropertyName.UpdateRoutine] = HandleUpdateRoutine,
					[SmartThingsPropertyName.DeleteRoutine] = HandleDeleteRoutine,

					[SmartThingsPropertyName.GetFavoriteList] = HandleFavoriteUpdated,
					[SmartThingsPropertyName.CreateFavorite] = HandleCreateFavorite,
					[SmartThingsPropertyName.DeleteFavorite] = HandleDeleteFavorite,
					[SmartThingsPropertyName.FavoriteUpdated] = HandleFavoriteUpdated,

					[SmartThingsPropertyName.GetInstalledServiceAppInfo] = HandleGetLife,
					[SmartThingsPropertyName.InstalledAppInfoUpdated] = HandleLifeUpdated,
					[SmartThingsPropertyName.EnergyInfoUpdated] = HandleEnergyInfoUpdated,

					[SmartThingsPropertyName.GetAvpCameraUrl] = HandleGetAvpCameraUrl,
					[SmartThingsPropertyName.GetNoneAvpCameraUrl] = HandleGetNoneAvpCameraUrl,
					[SmartThingsPropertyName.GetRingDoorbellUrl] = HandleGetRingDoorbellUrl,

					[SmartThingsPropertyName.SignInStateChanged] = HandleSignInStateChanged,
					[SmartThingsPropertyName.ResetHubResult] = HandleResetHubResult,
					[SmartThingsPropertyName.HubOnboardingProgress] = HandleHubOnboardingProgress,
				},
				[ServiceNames.Ir] = new Dictionary<string, Action<string, PropertyList>>()
				{
					[IrPropertyName.AddDevice] = HandleAddIrDevice,
					[IrPropertyName.RemoveDevice] = HandleRemoveIrDevice,
					[IrPropertyName.GetManualDevices] = HandleGetManualDevices,
					[IrPropertyName.UpdateVisibility] = HandleUpdateVisibility,
				},
				[ServiceNames.Source] = new Dictionary<string, Action<string, PropertyList>>()
				{
					[SourcePropertyName.Disconnected] = HandleSourceDisconnected,
					[SourcePropertyName.NameChanged] = HandleSourceUpdated,
					[SourcePropertyName.PowerStateChanged] = HandleSourceUpdated,
					[SourcePropertyName.IconUrlChanged] = HandleSourceUpdated,
					[SourcePropertyName.ConnStateChanged] = HandleSourceUpdated,
				},
				[ServiceNames.BT] = new Dictionary<string, Action<string, PropertyList>>()
				{
					[BtPropertyName.ConnectionUpdated] = HandleBtConnectionUpdated,
					[BtPropertyName.DeviceBondDestroyed] = HandleBtConnectionUpdated,
				}
			};
		}

		/// <summary>
		/// Entry point for all notifications, and the only place the table is read.
		/// </summary>
		internal static void OnServiceNotificationEvent(ServiceNotificationArgs args)
		{
			Logger.Info($"ServiceName:{args.ServiceName}, PropertyListName: {args.PropertyList.GetName()}");
			try
			{
				// Both indexers throw KeyNotFoundException when the service or property list name
				// is not registered. That exception, and any from the handler or its subscribers,
				// lands in the catch below, so an unknown notification is only logged as an error.
				actionTable[args.ServiceName][args.PropertyList.GetName()](args.ServiceName, args.PropertyList);
			}
			catch (Exception e)
			{
				Logger.Error(e.Message);
			}
		}

		/// <summary>
		/// Does no reading of its own; subscribers receive the whole property list and pick out the
		/// changed device state.
		/// </summary>
		static private void HandleDeviceStateUpdated(string serviceName, PropertyList propertyList)
		{
			Logger.Info($"HandleStDeviceStateUpdated() ");

			DeviceStateUpdatedArgs args = new DeviceStateUpdatedArgs();
			args.ServiceName = serviceName;
			args.PropertyList = propertyList;
			DeviceStateUpdated?.Invoke(null, args);
		}

		/// <summary>
		/// The args carry no payload, so the event only signals that a status changed and the
		/// property list is not passed on.
		/// </summary>
		static private void HandleThirdPartyNotificationStatusUpdated(string serviceName, PropertyList propertyList)
		{
			Logger.Info($"HandleThirdPartyNotificationStatusUpdated()");

			NotificationUpdatedArgs args = new NotificationUpdatedArgs();
			NotificationUpdated?.Invoke(null, args);
		}

		/// <summary>
		/// The room and device-name handlers below only log; they are registered so these
		/// notifications do not fall into the unknown-key path.
		/// </summary>
		static private void HandleCreateRoom(string serviceName, PropertyList propertyList)
		{
			Logger.Info($"HandleCreateRoom() ");
		}

		static private void HandleDeleteRoom(string serviceName, PropertyList propertyList)
		{
			Logger.Info($"HandleDeleteRoom() ");
		}

		static private void HandleChangeRoomName(string serviceName, PropertyList propertyList)
		{
			Logger.Info($"HandleChangeRoomName() ");
		}

		static private void HandleChangeDeviceName(string serviceName, PropertyList propertyList)
		{
			Logger.Info($"HandleChangeDeviceName() ");
		}

		static private void HandleMoveDevices(string serviceName, PropertyList propertyList)
		{
			Logger.Info($"HandleMoveDevices() ");
		}

		/// <summary>
		/// The hub info string goes out unchanged as the message of a HubInfoUpdated state;
		/// HubUpdated is shared with the reset and onboarding handlers, which tell their cases
		/// apart by the state.
		/// </summary>
		static private void HandleGetHubInfo(string serviceName, PropertyList propertyList)
		{
			Logger.Info($"HandleGetHubInfo() ");

			String hubInfo = string.Empty;
			propertyList.ReadProperty(PropertyKey.HubInfo, ref hubInfo);
			Logger.Info($"HandleGetHubInfo, hubInfo: {hubInfo}");

			HubStates state = HubStates.HubInfoUpdated;
			String msg = hubInfo;
			Logger.Info($"HandleGetHubInfo, state: {state}, msg: {msg}");

			HubUpdatedArgs args = new HubUpdatedArgs(state, msg);
			HubUpdated?.Invoke(null, args);
		}

		/// <summary>
		/// Creation builds a Mode from the JSON in the notification, while update and delete do not
		/// parse it: update forwards the raw list and delete uses only the id.
		/// </summary>
		static private void HandleCreateMode(string serviceName, PropertyList propertyList)
		{
			Logger.Info($"HandleCreateMode() ");

			(bool result, string modeId, string locationId, string modeJson) = GetModeValues(propertyList);

			if (false == result)
			{
				Logger.Info($"create mode failed");
				return;
			}

			Logger.Info($"HandleCreateMode modeId:{modeId}, locationId:{locationId}, modeJson:{modeJson}");

			// The Mode constructor parses modeJson; a parse failure propagates to the dispatcher's
			// catch and no event is raised.
			Mode mode = new Mode(modeJson);
			ModeCreated?.Invoke(null, new DeviceDiscoveredArgs<IMode>(mode));
		}

		static private void HandleUpdateMode(string serviceName, PropertyList propertyList)
		{
			Logger.Info($"HandleUpdateMode() ");

			(bool result, string modeId, string locationId, string modeJson) = GetModeValues(propertyList);

			if (false == result)
			{
				Logger.Info($"update mode failed");
				return;
			}

			Logger.Info($"HandleUpdateMode modeId:{modeId}, locationId:{locationId}, modeJson:{modeJson}");

			// Subscribers to ModeUpdated must read the mode data from the raw property list, since
			// the values read above are only logged.
			DeviceStateUpdatedArgs args = new DeviceStateUpdatedArgs();
			args.ServiceName = serviceName;
			args.PropertyList = propertyList;
			ModeUpdated?.Invoke(null, args);
		}

		static private void HandleDeleteMode(string serviceName, PropertyList propertyList)
		{
			Logger.Info($"HandleDeleteMode() ");

			(bool result, string modeId, string locationId, string modeJson) = GetModeValues(propertyList);

			if (false == result)
			{
				Logger.Info($"delete mode failed");
				return;
			}

			Logger.Info($"HandleDeleteMode modeId:{modeId}, locationId:{locationId}");

			// The mode id read from the SceneId key is the removal key subscribers match on.
			ModeDeleted?.Invoke(null, new SingleDeviceRemovedArgs(modeId));
		}

		/// <summary>
		/// Mirrors the mode handlers, using routine keys and the Routine type.
		/// </summary>
		static private void HandleCreateRoutine(string serviceName, PropertyList propertyList)
		{
			Logger.Info($"HandleCreateRoutine() ");

			(var result, var routineId, var locationId, var routineJson) = GetRoutineValues(propertyList);

			if (false == result)
			{
				Logger.Info($"create routine failed");
				return;
			}

			Logger.Info($"HandleCreateRoutine routineId:{routineId}, locationId:{locationId}, routineJson:{routineJson}");

			// The Routine constructor parses routineJson; on failure the exception reaches the
			// dispatcher and RoutineCreated is not raised.
			Routine routine = new Routine(routineJson);
			RoutineCreated?.Invoke(null, new DeviceDiscoveredArgs<IRoutine>(routine));
		}

		static private void HandleUpdateRoutine(string serviceName, PropertyList propertyList)
		{
			Logger.Info($"HandleUpdateRoutine() ");

			(var result, var routineId, var locationId, var routineJson) = GetRoutineValues(propertyList);

			if (false == result)
			{
				Logger.Info($"update routine failed");
				return;
			}

			Logger.Info($"HandleUpdateRoutine routineId:{routineId}, locationId:{locationId}, routineJson:{routineJson}");

			DeviceStateUpdatedArgs args = new DeviceStateUpdatedArgs();
			args.ServiceName = serviceName;
			args.PropertyList = propertyList;
			RoutineUpdated?.Invoke(null, args);
		}

		static private void HandleDeleteRoutine(string serviceName, PropertyList propertyList)
		{
			Logger.Info($"HandleDeleteRoutine() ");

			(var result, var routineId, var locationId, var routineJson) = GetRoutineValues(propertyList);

			if (false == result)
			{
				Logger.Info($"delete routine failed");
				return;
			}

			Logger.Info($"HandleDeleteRoutine, routineId:{routineId}, locationId:{locationId}");

			// Subscribers identify the removed routine by the RoutineId value alone.
			RoutineDeleted?.Invoke(null, new SingleDeviceRemovedArgs(routineId));
		}

		/// <summary>
		/// Modes are read from the SceneId and SceneJson keys. All four values are read even when
		/// the result flag is false; callers check the flag before using the rest.
		/// </summary>
		static private (bool result, string modeId, string locationId, string modeJson) GetModeValues(PropertyList propertyList)
		{
			bool result = false;
			propertyList.ReadProperty(PropertyKey.Result, ref result);

			String modeId = string.Empty;
			propertyList.ReadProperty(PropertyKey.SceneId, ref modeId);

			String locationId = string.Empty;
			propertyList.ReadProperty(PropertyKey.LocationId, ref locationId);

			String modeJson = string.Empty;
			propertyList.ReadProperty(PropertyKey.SceneJson, ref modeJson);

			return (result, modeId, locationId, modeJson);
		}

		/// <summary>
		/// Same shape as GetModeValues but with the RoutineId and RoutineJson keys; LocationId and
		/// Result keys are shared.
		/// </summary>
		static private (bool result, string routineId, string locationId, string routineJson) GetRoutineValues(PropertyList propertyList)
		{
			bool result = false;
			propertyList.ReadProperty(PropertyKey.Result, ref result);

			String routineId = string.Empty;
			propertyList.ReadProperty(PropertyKey.RoutineId, ref routineId);

			String locationId = string.Empty;
			propertyList.ReadProperty(PropertyKey.LocationId, ref locationId);

			String routineJson = string.Empty;
			propertyList.ReadProperty(PropertyKey.RoutineJson, ref routineJson);

			return (result, routineId, locationId, routineJson);
		}

		static private void HandleGetFavoriteList(string serviceName, PropertyList propertyList)
		{
			Logger.Info($"HandleGetFavorite() Do Nothing by No data");
		}

		static private void HandleCreateFavorite(string serviceName, PropertyList propertyList)
		{
			Logger.Info($"HandleCreateFavorite() ");
		}

		static private void HandleDeleteFavorite(string serviceName, PropertyList propertyList)
		{
			Logger.Info($"HandleDeleteFavorite() ");
		}

		/// <summary>
		/// Handles both the initial favorite list reply and later favorite updates, because both
		/// names map here. The success flag comes from GetFavoriteResult rather than the general
		/// Result key.
		/// </summary>
		static private void HandleFavoriteUpdated(string serviceName, PropertyList propertyList)
		{
			Logger.Info($"HandleFavoriteUpdated() ");

			bool result = false;
			propertyList.ReadProperty(PropertyKey.GetFavoriteResult, ref result);

			if (false == result)
			{
				Logger.Info($"result is failed. So do nothing");
				return;
			}

			String favoriteInfoJson = string.Empty;
			propertyList.ReadProperty(PropertyKey.FavoriteInfoArray, ref favoriteInfoJson);

			String locationId = string.Empty;
			propertyList.ReadProperty(PropertyKey.LocationId, ref locationId);

			// Only the location id is required; an empty favorite JSON string is not checked here
			// and is handed to the converter as is.
			if (locationId == string.Empty)
			{
				Logger.Error($"locationId empty! do nothing");
				return;
			}

			// The location id goes both on the args and into the conversion, so each favorite is
			// tied to its location.
			FavoritesDiscoveredArgs args = new FavoritesDiscoveredArgs {
				LocationId = locationId,
				Favorites = DataConverter.ConvertFavorites(favoriteInfoJson, locationId)
			};
			FavoritesDisocovered?.Invoke(null, args);
		}

		/// <summary>
		/// Three gates must pass before LifesDisocovered is raised: a true result, a non-empty life
		/// JSON and a non-empty location id. Failing any one of them ends the call with only a log
		/// line.
		/// </summary>
		static private void HandleGetLife(string serviceName, PropertyList propertyList)
		{
			Logger.Info($"HandleGetLife() ");

			bool result = false;
			propertyList.ReadProperty(PropertyKey.Result, ref result);

			if (false == result)
			{
				Logger.Info($"result is failed. So do nothing");
				return;
			}

			String lifesJson = string.Empty;
			propertyList.ReadProperty(LifeKey.InstalledServiceAppInfoJson, ref lifesJson);

			if (string.Empty == lifesJson)
			{
				Logger.Error($"life json empty! do nothing");
				return;
			}

			String locationId = string.Empty;
			propertyList.ReadProperty(PropertyKey.LocationId, ref locationId);

			if (string.Empty == locationId)
			{
				Logger.Error($"locationId empty! do nothing");
				return;
			}

			LifesDiscoveredArgs args = new LifesDiscoveredArgs
			{
				LocationId = locationId,
				Lifes = DataConverter.ConvertLifes(lifesJson)
			};

			LifesDisocovered?.Invoke(null, args);
		}

		/// <summary>
		/// Unlike HandleGetLife, no location id is required here; after the result and JSON checks
		/// the raw list is forwarded.
		/// </summary>
		static private void HandleLifeUpdated(string serviceName, PropertyList propertyList)
		{
			Logger.Info($"HandleLifeUpdated() ");

			bool result = false;
			propertyList.ReadProperty(PropertyKey.Result, ref result);

			if (false == result)
			{
				Logger.Info($"result is failed. So do nothing");
				return;
			}

			String lifesJson = string.Empty;
			propertyList.ReadProperty(LifeKey.InstalledServiceAppInfoJson, ref lifesJson);

			if (string.Empty == lifesJson)
			{
				Logger.Error($"life json empty! do nothing");
				return;
			}

			DeviceStateUpdatedArgs args = new DeviceStateUpdatedArgs();
			args.ServiceName = serviceName;
			args.PropertyList = propertyList;
			LifeUpdated?.Invoke(null, args);
		}

		/// <summary>
		/// Energy data is read and logged but raises no event.
		/// </summary>
		static private void HandleEnergyInfoUpdated(string serviceName, PropertyList propertyList)
		{
			Logger.Info($"HandleEnergyInfoUpdated()");

			bool result = false;
			propertyList.ReadProperty(PropertyKey.Result, ref result);

			if (false == result)
			{
				Logger.Info($"result is failed. So do nothing");
				return;
			}

			String installedAppId = string.Empty;
			propertyList.ReadProperty(PropertyKey.InstalledAppId, ref installedAppId);

			String energyInfoJson = string.Empty;
			propertyList.ReadProperty(PropertyKey.EnergyInfoJson, ref energyInfoJson);

			Logger.Info($"HandleEnergyInfoUpdated() installedAppId:{installedAppId}, energyInfoJson:{energyInfoJson}");
		}

		/// <summary>
		/// The three camera URL handlers only read and log; none raises an event.
		/// </summary>
		static private void HandleGetAvpCameraUrl(string serviceName, PropertyList propertyList)
		{
			Logger.Info($"HandleGetAvpCameraUrl()");

			String deviceId = string.Empty;
			propertyList.ReadProperty(PropertyKey.DeviceId, ref deviceId);

			String cameraStreamUrl = string.Empty;
			propertyList.ReadProperty(PropertyKey.CameraStreamUrl, ref cameraStreamUrl);

			String accessToken = string.Empty;
			propertyList.ReadProperty(PropertyKey.AccessToken, ref accessToken);

			// The access token itself never reaches the log; only "<empty>" or "<hidden>" is
			// written, depending on whether a token was present.
			Logger.Info($"HandleGetAvpCameraUrl() deviceId:{deviceId}, cameraStreamUrl:{cameraStreamUrl}, accessToken:{(string.IsNullOrEmpty(accessToken) ? "<empty>" : "<hidden>")}");
		}

		static private void HandleGetNoneAvpCameraUrl(string service, PropertyList propertyList)
		{
			Logger.Info($"HandleGetNoneAvpCameraUrl()");

			String deviceId = string.Empty;
			propertyList.ReadProperty(PropertyKey.DeviceId, ref deviceId);

			String cameraStreamUrl = string.Empty;
			propertyList.ReadProperty(PropertyKey.CameraStreamUrl, ref cameraStreamUrl);

			Logger.Info($"HandleGetNoneAvpCameraUrl() deviceId:{deviceId}, cameraStreamUrl:{cameraStreamUrl}");
		}

		static private void HandleGetRingDoorbellUrl(string service, PropertyList propertyList)
		{
			Logger.Info($"HandleGetRingDoorbellUrl()");

			String deviceId = string.Empty;
			propertyList.ReadProperty(PropertyKey.DeviceId, ref deviceId);

			String cameraStreamUrl = string.Empty;
			propertyList.ReadProperty(PropertyKey.CameraStreamUrl, ref cameraStreamUrl);

			Logger.Info($"HandleGetRingDoorbellUrl() deviceId:{deviceId}, cameraStreamUrl:{cameraStreamUrl}");
		}

		/// <summary>
		/// Raised regardless of direction; subscribers get the sign-in flag as read, false by
		/// default.
		/// </summary>
		static private void HandleSignInStateChanged(string service, PropertyList propertyList)
		{
			bool isSignIn = false;
			propertyList.ReadProperty(PropertyKey.IsSignIn, ref isSignIn);
			Logger.Info($"HandleSignInStateChanged, isSignIn: {isSignIn}");
			SignInChangedArgs args = new SignInChangedArgs();
			args.IsSignIn = isSignIn;
			SignInChanged?.Invoke(null, args);
		}

		/// <summary>
		/// The reset result data goes out unchanged as the message of a HubResetUpdated state.
		/// </summary>
		static private void HandleResetHubResult(string service, PropertyList propertyList)
		{
			string resetResultData = string.Empty;
			propertyList.ReadProperty(PropertyKey.ResetHubResultData, ref resetResultData);
			Logger.Info($"HandleResetHubResult, resetResultData: {resetResultData}");

			HubStates state = HubStates.HubResetUpdated;
			string msg = resetResultData;
			Logger.Info($"HandleResetHubResult, state: {state}, msg: {msg}");

			HubUpdatedArgs args = new HubUpdatedArgs(state, msg);
			HubUpdated?.Invoke(null, args);
		}

		/// <summary>
		/// The three properties are checked in priority order: a non-zero progress wins, then
		/// non-empty success data, then a non-empty agent-install marker. For example, progress 40
		/// gives HubOnboardProgressing with message "40". Progress 0 with success data "ok" gives
		/// HubOnboardFinished with message "ok". If all three are empty or zero, the state stays
		/// HubOnboardAgentInstallStarted with an empty message.
		/// </summary>
		static private void HandleHubOnboardingProgress(string service, PropertyList propertyList)
		{
			String agentInstalledStarted = string.Empty;
			propertyList.ReadProperty(PropertyKey.HubAgentInstallStarted, ref agentInstalledStarted);
			int onboardingProgress = 0;
			propertyList.ReadProperty(PropertyKey.HubOnboardingProgress, ref onboardingProgress);
			string onboardingSuccess = string.Empty;
			propertyList.ReadProperty(PropertyKey.HubOnboardingSuccessData, ref onboardingSuccess);
			Logger.Info($"HandleHubOnboardingProgress, hubAgentInstalledStarted: {agentInstalledStarted},  hubOnboardingProgress: {onboardingProgress}, hubOnboardingSuccessData: {onboardingSuccess}");

			HubStates state = HubStates.HubOnboardAgentInstallStarted;
			String msg = string.Empty;
			// Zero counts as no progress, so a genuine 0 percent report falls through to the other
			// checks.
			if (0 != onboardingProgress)
			{
				state = HubStates.HubOnboardProgressing;
				msg = onboardingProgress.ToString();
			}
			else if (string.Empty != onboardingSuccess)
			{
				state = HubStates.HubOnboardFinished;
				msg = onboardingSuccess;
			}
			else if (string.Empty != agentInstalledStarted)
			{
				state = HubStates.HubOnboardAgentInstallStarted;
				msg = agentInstalledStarted;
			}
			HubUpdatedArgs args = new HubUpdatedArgs(state, msg);
			HubUpdated?.Invoke(null, args);
		}

		/// <summary>
		/// The source uid is the removal key; it is sent even if the property was absent and uid is
		/// still empty.
		/// </summary>
		static private void HandleSourceDisconnected(string serviceName, PropertyList propertyList)
		{
			Logger.Info($"HandleSourceDisconnected()");

			String uid = string.Empty;
			propertyList.ReadProperty(SourcePropertyKey.Uid, ref uid);

			SourceRemoved?.Invoke(null, new SingleDeviceRemovedArgs(uid));
		}

		static private void HandleSourceUpdated(string serviceName, PropertyList propertyList)
		{
			Logger.Info($"HandleSourceUpdated()");

			// The service name is set to ServiceNames.Source rather than taken from the parameter;
			// the two match because only the Source table routes here.
			DeviceStateUpdatedArgs args = new DeviceStateUpdatedArgs {
				ServiceName = ServiceNames.Source,
				PropertyList = propertyList
			};
			SourceUpdated?.Invoke(null, args);
		}

		/// <summary>
		/// The device index is read but the result flag alone decides whether to continue. The
		/// whole property list goes to the converter, which builds the IIr.
		/// </summary>
		static private void HandleAddIrDevice(string serviceName, PropertyList propertyList)
		{
			Logger.Info($"HandleAddIrDevice()");

			bool result = false;
			propertyList.ReadProperty(PropertyKey.Result, ref result);

			bool index = false;
			propertyList.ReadProperty(IrPropertyKey.DeviceIndex, ref index);

			if (false == result)
			{
				Logger.Info($"ADD IR device result failed!");
				return;
			}

			IIr ir = DataConverter.ConvertIr(new IrAddedDataParam(DataType.Ir, propertyList));
			IrAdded?.Invoke(null, new DeviceDiscoveredArgs<IIr>(ir));
		}

		/// <summary>
		/// The IR codeset is the removal key subscribers match on.
		/// </summary>
		static private void HandleRemoveIrDevice(string serviceName, PropertyList propertyList)
		{
			Logger.Info($"HandleRemoveIrDevice()");

			bool result = false;
			propertyList.ReadProperty(PropertyKey.Result, ref result);

			if (false == result)
			{
				Logger.Info($"Remove IR device result failed!");
				return;
			}

			String codeset = string.Empty;
			propertyList.ReadProperty(IrPropertyKey.Codeset, ref codeset);

			IrRemoved?.Invoke(null, new SingleDeviceRemovedArgs(codeset));
		}

		static private void HandleGetManualDevices(string serviceName, PropertyList propertyList)
		{
			Logger.Info($"HandleGetManualDevices()");

			bool result = false;
			propertyList.ReadProperty(PropertyKey.Result, ref result);

			if (false == result)
			{
				Logger.Info($"Get Manual Devices failed!");
				return;
			}

			String manualDevices = string.Empty;
			propertyList.ReadProperty(IrPropertyKey.ManualDevices, ref manualDevices);

			// Parsing throws on malformed or empty JSON, and the cast throws if "dev_info" is not
			// an array. Either exception ends the handler in the dispatcher's catch before any
			// device is raised.
			var irManualJson = JObject.Parse(manualDevices);
			var irDevices = (JArray)irManualJson["dev_info"];
			// {"dev_info": [{"codeset_id" : "53001", "name" : "FrostyW", "dev_type" : "ACONDITIONER", "detect_type" : "IR", "visible":0, "control_state" : 0, "dev_index" : 0}]}
			Logger.Info($"Manual Device Count: {irDevices.Count}");
			// Previously stored manual IR data is cleared only when at least one device arrives,
			// so an empty list leaves earlier manual entries in place.
			if (irDevices.Count > 0)
			{
				// The query object matches stored IR data whose detection type is Manual, so
				// automatically detected IR devices are not cleared.
				dynamic detectionType = new DynamicData(DataType.Ir, DynamicDataKey.DetectionType);
				detectionType.DetectionType = IrDetectionType.Manual;
				Fsm.Instance.ClearDataByQuery(detectionType);

				// Each entry becomes an endpoint with service name Ir, which DeviceFactory turns
				// into a device. Entries are processed in order, so if a later entry is missing a
				// field or holds a non-numeric index, the devices already raised stay raised.
				foreach (var manualDevice in irDevices)
				{
					var endpoint = new Endpoint();

					var codeset = manualDevice[IrPropertyKey.Codeset].ToString();
					endpoint.SetExtraData(IrPropertyKey.Codeset, codeset);
					endpoint.SetServiceName(ServiceNames.Ir);
					endpoint.SetExtraData(IrPropertyKey.Name, manualDevice[IrPropertyKey.Name].ToString());
					endpoint.SetExtraData(IrPropertyKey.DeviceType, manualDevice[IrPropertyKey.DeviceType].ToString());
					endpoint.SetExtraData(IrPropertyKey.DetectionType, manualDevice[IrPropertyKey.DetectionType].ToString());
					// Visibility is forced to false whatever the entry's own "visible" value says.
					endpoint.SetExtraDataBool(IrPropertyKey.Visible, false);
					endpoint.SetExtraDataInt(IrPropertyKey.ControlState, Int32.Parse(manualDevice[IrPropertyKey.ControlState].ToString()));
					endpoint.SetExtraDataInt(IrPropertyKey.DeviceIndex, Int32.Parse(manualDevice[IrPropertyKey.DeviceIndex].ToString()));

					var device = DeviceFactory.Create(endpoint) as Ir;
					// Manual devices are raised as not registered, which tells subscribers apart
					// from the devices added through HandleAddIrDevice.
					device.Registered = false;
					IrAdded?.Invoke(null, new DeviceDiscoveredArgs<IIr>(device));
				}
			}
		}

		/// <summary>
		/// On success the raw list is forwarded so subscribers can read which device changed
		/// visibility.
		/// </summary>
		static private void HandleUpdateVisibility(string serviceName, PropertyList propertyList)
		{
			Logger.Info($"HandleUpdateVisibility");

			bool result = false;
			propertyList.ReadProperty(PropertyKey.Result, ref result);

			if (false == result)
			{
				Logger.Info($"result is failed, do not handle");
				return;
			}

			DeviceStateUpdatedArgs args = new DeviceStateUpdatedArgs {
				ServiceName = serviceName,
				PropertyList = propertyList
			};
			IrUpdated?.Invoke(null, args);
		}

		/// <summary>
		/// BT notifications use BtPropertyKey.Result for their success flag instead of the general
		/// PropertyKey.Result. Connection updates and bond removals both arrive here and are both
		/// raised as BtUpdated.
		/// </summary>
		static void HandleBtConnectionUpdated(string serviceName, PropertyList propertyList)
		{
			Logger.Info($"HandleBtConnectionUpdated()");

			bool result = false;
			propertyList.ReadProperty(BtPropertyKey.Result, ref result);

			if (false == result)
			{
				Logger.Info($"result is fail, do not handle more");
				return;
			}

			var args = new DeviceStateUpdatedArgs();
			args.ServiceName = serviceName;
			args.PropertyList = propertyList;
			BtUpdated?.Invoke(null, args);
		}
	}
}
