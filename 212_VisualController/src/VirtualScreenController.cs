/*
 * Receives virtual-screen enable and JSON message callbacks from VirtualScreenLinker, sorts each
 * message by the text before its first colon, and turns it into C# events for subscribers. Nothing
 * is handled until RegisterCallback has run and the linker has reported the screen enabled. The
 * first accepted client list must come from VirtualScreenId.DEFAULT: it builds the initial app
 * list and ends the launch phase. After that, new-client-data messages raise show-delay events,
 * and main-screen client lists raise list-changed events with the top app's size and full-screen
 * flag. Process ids become app ids through ApplicationManager.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.TV.Application;
using Tizen.TV.Application.Window;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

using static VisualController.AppId;

namespace VisualController
{
	class VirtualScreenController : Disposable
	{
		public delegate void VirtualScreenClientListEvent(List<VirtualScreenApplication> clientList);
		/// <summary>
		/// Each event starts with an empty delegate, so raising it with no subscribers is harmless.
		/// </summary>
		public event VirtualScreenClientListEvent OnVirtualScreenClientList = delegate { };

		public delegate void VirtualScreenShowDelayEvent(VirtualScreenApplication application);
		public event VirtualScreenShowDelayEvent OnVirtualScreenShowDelay = delegate { };

		public delegate void VirtualScreenConflictEvent();
		public event VirtualScreenConflictEvent OnVirtualScreenConflict = delegate { };

		public delegate void VirtualScreenListChangedEvent(VirtualScreenApplication appId, UnitSize size, bool forceFullScreen);
		public event VirtualScreenListChangedEvent OnVirtualScreenListChanged = delegate { };

		/// <summary>
		/// Created on first access to Instance; Dispose sets it back to null, so a later access
		/// builds a new controller.
		/// </summary>
		private static VirtualScreenController instance = null;
		public static VirtualScreenController Instance
		{
			get
			{
				if (instance == null)
					instance = new VirtualScreenController();
				return instance;
			}
		}

		private FluxApplicationList fluxAppList;
		private FlexMoveApps flexMoveApps;
		/// <summary>
		/// Stays true until a DEFAULT-screen client list is handled; while true, show-delay
		/// messages and all other client lists are dropped.
		/// </summary>
		private bool isFirstlaunch = true;
		/// <summary>
		/// Mirrors the last value from EnableCallback; false makes ProcessShowDelay and
		/// ProcessClientList return early, and UnRegisterCallback resets it.
		/// </summary>
		private bool virtualScreenEnableStatus = false;
		/// <summary>
		/// When true, MakeScreenListChangedEvent still raises its event but leaves the
		/// ScreenViewModel top app unchanged.
		/// </summary>
		public bool NeedUpdateShowDelayTopApp { get; set; } = false;

		public VirtualScreenController()
		{
			LOG.I("Create VirtualScreenController");

			fluxAppList = new FluxApplicationList();
			flexMoveApps = new FlexMoveApps();
		}

		protected override void Dispose(DisposeTypes type)
		{
			LOG.E("Dispose VirtualScreenController");

			// Returns early if already disposed. Otherwise callbacks are removed before the linker
			// disables the virtual screen, and the singleton is cleared last.
			if (Disposed)
				return;

			UnRegisterCallback();

			VirtualScreenLinker.Instance().DisableVirtualScreen();

			instance = null;

			base.Dispose(type);
		}

		private void UnRegisterCallback()
		{
			VirtualScreenLinker.Instance().RemoveVirtualScreenEnableCallback(EnableCallback);
			VirtualScreenLinker.Instance().RemoveVirtualScreenMessageCallback(MessageCallback);

			virtualScreenEnableStatus = false;
		}

		public void RegisterCallback()
		{
			LOG.I("Register Enable and Message Callback");

			// Each registration allocates a GCHandle to this controller and passes its pointer as
			// user data; both callbacks ignore that pointer and use instance fields directly.
			VirtualScreenLinker.Instance().SetVirtualScreenEnableCallback(EnableCallback, GCHandle.ToIntPtr(GCHandle.Alloc(this)));
			VirtualScreenLinker.Instance().SetVirtualScreenMessageCallback(MessageCallback, GCHandle.ToIntPtr(GCHandle.Alloc(this)));

			VirtualScreenLinker.Instance().SetVirtualScreenBackgroundTimeout(3000);
		}

		private void EnableCallback(bool enableStatus, IntPtr data)
		{
			LOG.E($"[ScreenCallback] VirtualScreen Enable Status[{enableStatus}]");

			virtualScreenEnableStatus = enableStatus;
		}

		private void MessageCallback(string json, IntPtr data)
		{
			// A null message is ignored, since GetShowDelayType would fail on Split.
			if (json == null)
				return;

			VirtualScreenShowDelayType showDelayType = GetShowDelayType(json);
			LOG.E($"[ScreenCallback] {showDelayType} : {json}");

			switch (showDelayType)
			{
				case VirtualScreenShowDelayType.NEW_CLIENT_DATA:
					// [new_client_data] case to prevent blinking at main screen
					ProcessShowDelay(json);
					break;

				case VirtualScreenShowDelayType.CLIENT_LIST:
					ProcessClientList(json);
					break;

				// Replies to show requests are recognised but need no action here.
				case VirtualScreenShowDelayType.SHOW_REQUEST_REPLY:
					break;

				case VirtualScreenShowDelayType.CONFLICT:
					OnVirtualScreenConflict?.Invoke();
					break;

				default:
					LOG.E($"[ScreenCallback] Invalid Message");
					break;
			}
		}

		public void ProcessShowDelay(string json)
		{
			// Both guards must pass: the screen must be enabled and the first client list already
			// handled.
			if (virtualScreenEnableStatus == false)
			{
				LOG.E($"[ScreenCallback] [SKIP], VS is not enabled yet");
				return;
			}

			if (isFirstlaunch)
			{
				LOG.E($"[ScreenCallback] [SKIP], Launching is not finished");
				return;
			}

			VirtualScreenNewClientData clientData = JsonUtil.GetNewClientData(json);
			var showDelayApp = GetShowDelayAppByClientData(clientData);

			// With no app id from the pid, the extra field is the only remaining source of one.
			if (string.IsNullOrEmpty(showDelayApp.appId))
			{
				CheckExtraInfo(clientData, showDelayApp);
			}
			else if (showDelayApp.IsSupportedApp() == false)
			{
				LOG.E("[SKIP] Not support [" + showDelayApp.appId + "]");
			}
			else
			{
				OnVirtualScreenShowDelay?.Invoke(showDelayApp);
			}
		}

		private void CheckExtraInfo(VirtualScreenNewClientData clientData, VirtualScreenApplication showDelayApp)
		{
			// extra?.appid nil issue on [new_client_data] case
			try
			{
                // A malformed extra string throws, and the catch below logs it and drops the
                // message. Unlike the main path, the app found here is not checked with
                // IsSupportedApp before the event.
                AppExtraInfo appExtraInfo = JsonConvert.DeserializeObject<AppExtraInfo>(clientData.extra);
                if (appExtraInfo == null)
                {
                    LOG.E("[SKIP] The appId is NullOrEmpty. Extra is Null too.");
                    return;
                }

                LOG.E("AppId is null. Extra - appId: " + appExtraInfo.appid + ", flexmove: " + appExtraInfo.flexmove);

                if (!string.IsNullOrEmpty(appExtraInfo.appid))
                {
                    // Overwrites the app id on the object built from the pid, keeping its res_id,
                    // depth and pid.
                    showDelayApp.appId = appExtraInfo.appid;
                    LOG.E("[ScreenCallback] show [" + showDelayApp.appId + "] by extra info appId");
                    OnVirtualScreenShowDelay?.Invoke(showDelayApp);
                }
                else
                {
                    LOG.E("[SKIP] Nothing app infomation");
                }
            }
			catch (Exception e)
			{
				LOG.E("[SKIP] The appId is NullOrEmpty - extra exception: " + e.Message);
			}
		}

		public void ProcessClientList(string json)
		{
			if (virtualScreenEnableStatus == false)
			{
				LOG.E($"[SKIP] VS is not enabled yet");
				return;
			}

			VirtualScreenClientList clientInfo = JsonUtil.GetClientList(json);
			// An empty stack list is skipped even during launch, so isFirstlaunch stays true until
			// a non-empty DEFAULT list arrives.
			if (clientInfo.virtualScreenStackInfo.Count == 0)
			{
				LOG.E("[SKIP] StackInfoList is empty. Nothing to handle.");
				return;
			}

			int virtualScreenId = Convert.ToInt32(clientInfo.virtualScreenId);

			if (isFirstlaunch)
			{
				if (virtualScreenId == VirtualScreenId.DEFAULT)
				{
					HandleFirstClientList(clientInfo);

					LOG.E($"Assigned ClientList of VS[{VirtualScreenId.DEFAULT}]");
				}
				else
				{
					LOG.E($"[SKIP] No handle VS[{virtualScreenId}] on launching");
				}

				// During launch every list returns here, so MAIN lists are never treated as
				// changes before the first DEFAULT list.
				return;
			}

			if (virtualScreenId == VirtualScreenId.MAIN)
			{
				bool handled = MakeScreenListChangedEvent(clientInfo);
				if (handled == false)
				{
					LOG.E("[SKIP] Nothing TopApp to handle");
				}
			}
			else
			{
				LOG.E($"[SKIP] No handle VS[{virtualScreenId}]");
			}
		}

		private void HandleFirstClientList(VirtualScreenClientList clientInfo)
		{
			// Cleared before the event is raised, so messages handled from inside a subscriber
			// already count as post-launch.
			isFirstlaunch = false;

			var appListToAssign = GetAppListToAssign(clientInfo);

			OnVirtualScreenClientList?.Invoke(appListToAssign);
		}

		/// <summary>
		/// Walks the stack in order, skipping entries with no app id or not IsSupportTopApp. Each
		/// app is inserted at index 0, so the result is in reverse stack order. Example: stack [A
		/// (not 24-bit), B (24-bit), TV_VIEWER, C] gives [A], then [B, A] and top app found.
		/// TV_VIEWER is still wanted, giving [TV_VIEWER, B, A]. C is not wanted and is skipped.
		/// CSFS is never seen, so the loop runs to the end.
		/// </summary>
		private List<VirtualScreenApplication> GetAppListToAssign(VirtualScreenClientList clientInfo)
		{
			// make initialize applist that not exist yet
			List<string> notExistAppIdList = new List<string>();
			notExistAppIdList.Add(TV_VIEWER);
			notExistAppIdList.Add(CSFS);

			bool topAppHandled = false;
			List<VirtualScreenApplication> applicationList = new List<VirtualScreenApplication>();

			foreach (VirtualScreenStackInfo stackInfo in clientInfo.virtualScreenStackInfo)
			{
				var app = GetShowDelayAppByStackInfo(stackInfo);
				if (string.IsNullOrEmpty(app.appId))
				{
					continue;
				}

				if (app.IsSupportTopApp())
				{
					if (topAppHandled == false)
					{
						applicationList.Insert(0, app);

						// The first 24-bit supported app ends the phase where every supported app
						// is added.
						if (app.depth == DEFINE.WINDOW_24BIT)
						{
							topAppHandled = true;
						}

						if (notExistAppIdList.Contains(app.appId))
						{
							notExistAppIdList.Remove(app.appId);
						}
					}
					else
					{
						if (notExistAppIdList.Contains(app.appId))
						{
							applicationList.Insert(0, app);
							notExistAppIdList.Remove(app.appId);
						}

						// Once both TV_VIEWER and CSFS have been seen, no later entry can be
						// added, so the walk stops.
						if (notExistAppIdList.Any() == false)
						{
							break;
						}
					}
				}
			}

			return applicationList;
		}

		/// <summary>
		/// Only the first stack entry that passes every filter is reported: not 32-bit, non-zero
		/// width and height, a known app id, and IsSupportTopApp. Returns false when none
		/// qualifies.
		/// </summary>
		private bool MakeScreenListChangedEvent(VirtualScreenClientList clientInfo)
		{
			foreach (VirtualScreenStackInfo stackInfo in clientInfo.virtualScreenStackInfo)
			{
				if (Convert.ToInt32(stackInfo.depth) == DEFINE.WINDOW_32BIT)
				{
					LOG.E($"ignore 32bit pid: {Convert.ToInt32(stackInfo.pid)}");
					continue;
				}

				if (Convert.ToInt32(stackInfo.width) == 0 || Convert.ToInt32(stackInfo.height) == 0)
				{
					LOG.E($"width or height is 0");
					continue;
				}

				var app = GetShowDelayAppByStackInfo(stackInfo);
				if (string.IsNullOrEmpty(app.appId))
				{
					LOG.E($"The appId is NullOrEmpty");
					continue;
				}

				if (app.IsSupportTopApp())
				{
					if (NeedUpdateShowDelayTopApp == false)
					{
						ScreenViewModel.Instance.SetTopAppId(app);
					}

					// Size comes from the stack entry's width and height, both already checked to
					// be non-zero.
					var size = new UnitSize(Convert.ToInt32(stackInfo.width), Convert.ToInt32(stackInfo.height));
					var forceFullScreen = IsForceFullscreenApp(app.appId);
					LOG.E($"pid: {app.pid}, appId: {app.appId}, width: {size.Width}, height: {size.Height}, forceFullscreen: {forceFullScreen}");

					if (app.appId.Equals(AppId.HBB_TV))
						LOG.E("Hbbtv appId: " + Utils.GetWebappIdOnHBBTV());

					OnVirtualScreenListChanged?.Invoke(app, size, forceFullScreen);
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// An app counts as forced full screen whenever flexMoveApps does not list it as supported.
		/// </summary>
		public bool IsForceFullscreenApp(string appId)
		{
			return !flexMoveApps.IsSupport(appId);
		}

		private VirtualScreenApplication GetShowDelayAppByClientData(VirtualScreenNewClientData newClientData)
		{
			var appId = GetAppIdByProcessId(Convert.ToInt32(newClientData.pid));
			return new VirtualScreenApplication(appId, Convert.ToInt32(newClientData.res_id), Convert.ToInt32(newClientData.depth), Convert.ToInt32(newClientData.pid));
		}

		private VirtualScreenApplication GetShowDelayAppByStackInfo(VirtualScreenStackInfo stackInfo)
		{
			var appId = GetAppIdByProcessId(Convert.ToInt32(stackInfo.pid));
			return new VirtualScreenApplication(appId, Convert.ToInt32(stackInfo.res_id), Convert.ToInt32(stackInfo.depth), Convert.ToInt32(stackInfo.pid));
		}

		/// <summary>
		/// Any exception from GetAppId, for example a pid with no app, becomes an empty string.
		/// Callers treat that as an unknown app.
		/// </summary>
		private string GetAppIdByProcessId(int processId)
		{
			try
			{
				string appId = ApplicationManager.GetAppId(processId);
				return appId;
			}
			catch (Exception)
			{
				return string.Empty;
			}
		}

		/// <summary>
		/// Only the text before the first colon is examined; without a colon, the whole string is.
		/// Example: {"clientList":[...]} gives {"clientList", which matches clientList and returns
		/// CLIENT_LIST. Unmatched text returns NONE.
		/// </summary>
		private VirtualScreenShowDelayType GetShowDelayType(string str)
		{
			string[] jsonParsing = str.Split(new string[] { ":" }, StringSplitOptions.None);
			if (jsonParsing[0].Contains("newClientData"))
			{
				return VirtualScreenShowDelayType.NEW_CLIENT_DATA;
			}
			else if (jsonParsing[0].Contains("showRequestReply"))
			{
				return VirtualScreenShowDelayType.SHOW_REQUEST_REPLY;
			}
			else if (jsonParsing[0].Contains("clientList"))
			{
				return VirtualScreenShowDelayType.CLIENT_LIST;
			}
			else if (jsonParsing[0].Contains("defaultVirtualScreenConflict"))
			{
				return VirtualScreenShowDelayType.CONFLICT;
			}

			return VirtualScreenShowDelayType.NONE;
		}
	}
}
