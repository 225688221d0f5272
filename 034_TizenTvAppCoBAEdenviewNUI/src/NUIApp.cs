/*
 * Runs the TV home application's NUI lifecycle: the constructor starts background settings reads
 * and initializes services, and OnCreate wires window, key, power, IPC and show-controller helpers
 * before either resuming at once or lowering the window. Resume goes through OnResume, _OnResume,
 * OnPreResume, OnPostResume and Show, and pause goes through OnPause, _OnPause and Hide. The
 * app-control JSON that OnAppControlReceived stores in Vdb is read by the resume steps and cleared
 * in _OnPause. The flags needResume, onResumeFromCreate, hideBySelf, isSmartHubKey and
 * isStandByMode link these callbacks across calls. A separate set of readiness flags, fed by Vconf
 * callbacks and a background retry task, decides when the intro sound plays.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Threading.Tasks;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.TV.FLUX;

using BPI = Tizen.TV.Service.CoBA.BPI.BPIEvent;

using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.Service.ViewPlugin.Page;
using Tizen.TV.Service.CNMedia;
using Tizen.TV.Service.CoBA.Core;

using Thread = System.Threading.Thread;
using Tizen.TV.System;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
	// Inside the namespace: at file level the namespace Tizen.Tv.App.CoBA hides the alias.
	using CoBA = Tizen.TV.Service.CoBA.Common;

	/// <summary>
	/// Receives power transitions through FSPowerManager.IListener (OnPowerChange) and IPC calls
	/// through IReceived (Received), alongside the platform lifecycle overrides.
	/// </summary>
	public class NUIApp : FluxApplication, FSPowerManager.IListener, IReceived
	{
		/// <summary>
		/// Built in OnCreate once Window.Instance exists; its hide and auto-hide methods are handed
		/// to GUIDef, and it receives the buffer-flush and deiconify hints on resume.
		/// </summary>
		private WindowHider windowHider;

		/// <summary>
		/// Starts true; Show clears it and Hide sets it. OnPause, _OnPause, SetWindowVisible and
		/// the show-finished timer all branch on it.
		/// </summary>
		public bool Hidden { get; private set; } = true;

		private CsfsShowController showController = null;

		/// <summary>
		/// Set when the home runs as the presentation of a host program (ImplNUI.RunApplication)
		/// that makes its own show decisions: the home follows them and its show controller
		/// decides nothing.
		/// </summary>
		internal bool ShowDecidedByHost { get; set; }

		private ServiceManager serviceManager = null;
		/// <summary>
		/// Set after the first OnPostResume, so the window resource ID is stored and its wind is
		/// created only once per process.
		/// </summary>
		private bool writeWindowId = false;
		/// <summary>
		/// Takes the bySelf argument of the last Hide and is reset to false on every OnResume;
		/// OnPause and _OnPause read it.
		/// </summary>
		private bool hideBySelf = false;
		/// <summary>
		/// Created on a parallel task in OnCreate, so it can still be null early on; every reader
		/// here checks for null first.
		/// </summary>
		private FSPowerManager pm = null;
		private Tizen.NUI.Timer showFinishedTimer = null;
		/// <summary>
		/// When false, the next platform OnResume skips _OnResume once and sets it back to true. It
		/// is cleared after _OnResume has already run from OnCreate or from SetWindowVisible.
		/// </summary>
		private bool needResume = true;
		/// <summary>
		/// True while the current show came from OnCreate's direct resume; Show and
		/// PostCheckCategoryPriority read it, and Hide and _OnPause clear it.
		/// </summary>
		private bool onResumeFromCreate = true;
		/// <summary>
		/// Set on an Off-to-On power change and consumed by the next CheckStandByMode, which always
		/// leaves it false unless the standby checks keep it true.
		/// </summary>
		private bool isStandByMode = false;

		/// <summary>
		/// Reads a fixed list of Vconf keys and system-info features on a thread-pool task and
		/// discards every value. The only effects are the single SetInt write and one log line. The
		/// method is async void, so the caller never waits for it.
		/// </summary>
		private static async void VconfPreloading()
		{
			await Task.Run(() =>
			{
				bool boolValue;
				int intValue;
				Tizen.TV.System.Vconf.GetBool("db/menu/security/parental-lock", out boolValue);
				Tizen.TV.System.Vconf.GetBool("db/menu/system/accessibility/slow_key_repeat", out boolValue);
				Tizen.TV.System.Vconf.GetBool("db/setting/accessibility", out boolValue);
				Tizen.TV.System.Vconf.GetBool("db/setting/accessibility/tts", out boolValue);
				Tizen.TV.System.Vconf.GetBool("db/setting/auto_rotate_screen", out boolValue);
				Tizen.TV.System.Vconf.GetInt("db/homedatacontrol/disclaimer_revised", out intValue);
				Tizen.TV.System.Vconf.GetInt("db/menu/maintenance_mode", out intValue);
				Tizen.TV.System.Vconf.GetInt("db/menu/picture/pip/onoff", out intValue);
				Tizen.TV.System.Vconf.GetInt("db/menu/smart_hub/ontvsetting/auto_start", out intValue);
				Tizen.TV.System.Vconf.GetInt("db/menu/support/use_mode", out intValue);
				Tizen.TV.System.Vconf.GetInt("db/menu/system/accessibility/focuszoom", out intValue);
				Tizen.TV.System.Vconf.GetInt("db/menu/system/accessibility/highcontrast", out intValue);
				Tizen.TV.System.Vconf.GetInt("db/menu/system/general/sound_feedback", out intValue);
				Tizen.TV.System.Vconf.GetInt("db/setting/accessibility/font_size", out intValue);
				Tizen.TV.System.Vconf.GetInt("db/system/country", out intValue);
				Tizen.TV.System.Vconf.GetInt("db/was/factory_reset", out intValue);
				Tizen.TV.System.Vconf.GetInt("memory/menu/system/accessibility/graphiczoom", out intValue);
				Tizen.TV.System.Vconf.GetInt("memory/eden/activate_status", out intValue);
				Tizen.TV.System.Vconf.GetInt("memory/eden/display_current_source", out intValue);
				Tizen.TV.System.Vconf.GetInt("memory/eden/first_focus_after_coldboot", out intValue);
				Tizen.TV.System.Vconf.GetInt("memory/lwas/lwas_ready", out intValue);
				Tizen.TV.System.Vconf.GetInt(VconfProjectorReady, out intValue);
				// This is the only write in the batch; every other call here is a read.
				Tizen.TV.System.Vconf.SetInt("memory/volt/smarthub_reset_state", 1);
				Tizen.TV.System.Vconf.GetString("db/appfw/overlay_home_appid");
				Tizen.TV.System.Vconf.GetString("db/comss/countrycode");
				Tizen.TV.System.Vconf.GetString("db/homedatacontrol/disclaimeragrees");
				Tizen.TV.System.Vconf.GetString("db/menu_widget/regionformat");
				Tizen.TV.System.Vconf.GetString("db/theme/theme-type");
				Tizen.TV.System.Vconf.GetString("db/theme/theme-path");

				Tizen.TV.System.Vconf.GetString("memory/appfw/current_fullscreen_appid");
				Tizen.TV.System.Vconf.GetString("memory/appfw/previous_fullscreen_appid");
				Tizen.TV.System.Vconf.GetString("memory/boot/dyboost/eden_onfocus");
				Tizen.TV.System.Vconf.GetString("memory/eden/recent_app_id");
				Tizen.TV.System.Vconf.GetString("memory/multiscreen/info");
				Tizen.TV.System.Vconf.GetString("memory/volt/last_service");

				CoBA.FSLogger.Info(null, "IsB2BSupport=%s1, IsAppDownloadable=%s2",
					FSSystemProperty.IsB2BSupport ? "T" : "F",
					FSSystemProperty.IsAppDownloadable ? "T" : "F");

				Tizen.TV.System.Config.system_info.GetCustomBoolean("com.quavilor/featureconf/android_on_tizen.support");
				Tizen.TV.System.Config.system_info.GetCustomBoolean("com.quavilor/featureconf/display_rotator_supported");
				Tizen.TV.System.Config.system_info.GetCustomBoolean("com.quavilor/featureconf/frame_portrait_mode_support");
				Tizen.TV.System.Config.system_info.GetCustomBoolean("com.quavilor/featureconf/product.rotation_accessory_support");
				Tizen.TV.System.Config.system_info.GetCustomBoolean("com.quavilor/featureconf/sensor.rotation_support");
				Tizen.TV.System.Config.system_info.GetCustomBoolean("com.quavilor/featureconf/the_wall_support");
				Tizen.TV.System.Config.system_info.GetCustomBoolean("com.quavilor/featureconf/uifw.support_animation");
				Tizen.TV.System.Config.system_info.GetCustomBoolean("com.quavilor/featureconf/luxo.lighthome_support");

				Tizen.TV.System.Config.system_info.GetCustomInt("com.quavilor/featureconf/pbp_hdmi.layout_support");
				Tizen.TV.System.Config.system_info.GetCustomString("com.quavilor/featureconf/product.chipset");
				Tizen.TV.System.Config.system_info.GetCustomString("com.quavilor/featureconf/theme.default");
				Tizen.TV.System.Config.system_info.GetCustomString("com.quavilor/featureconf/uifw.theme_type");
			});
		}

		/// <summary>
		/// The service manager is pre-initialized first, then the view plugin and presentation data
		/// are loaded, and only then is the service manager fully initialized. The base window is
		/// created in transparent mode.
		/// </summary>
		public NUIApp() : base(NUIApplication.WindowMode.Transparent)
		{
			VconfPreloading();

			serviceManager = new ServiceManager();
			serviceManager.PreInitialize();

			Singleton<PresentationData>.GetInstance().LoadViewPlugin();
			Singleton<PresentationData>.GetInstance().PreInitialize();

			serviceManager.Initialize();
		}

		/// <summary>
		/// Services and presets start before base.OnCreate, and the window-dependent helpers are
		/// built after it. The last step either runs the resume path directly or lowers the window.
		/// </summary>
		protected override void OnCreate()
		{
			CoBA.FSLogger.Error(null, "NUIApp.OnCreate");
			CoBA.FSLogger.CheckTime(null, "NUIApp.OnCreate - START");

			using (new CoBA.CheckTime("CT:PreCreate"))
			{
				serviceManager.Start();
				PresetController.RegisterPresets();
				Tizen.TV.Application.Window.VirtualScreenLinker.Instance().EnableAutoRemoveByRestack();
			}

			base.OnCreate();

			using (new CoBA.CheckTime("CT:PostCreate"))
			{
				// WindowHider needs Window.Instance, which is why it is built only after
				// base.OnCreate.
				windowHider = new WindowHider(Window.Instance, this);
				// Routes global auto-hide and self-hide requests to the window hider;
				// Received("Pause") reaches it through GUIDef.SelfHide.
				GUIDef.AutoHide = windowHider.SetAutoHideEnabled;
				GUIDef.SelfHide = windowHider.Hide;

				KeyRegistrant.GetInstance().Start(Window.Instance);
				// Key events stay ignored until _OnResume calls TVWindow.ReceiveKeyEvent.
				TVWindow.IgnoreKeyEvent(Window.Instance);

				// The power manager is created off the calling thread, so pm stays null until the
				// task runs, and OnPowerChange only starts arriving after SetListener.
				FSParallelThread.Task((o) =>
				{
					pm = new FSPowerManager();
					pm.SetListener(this);
					return null;
				}, null);

				Singleton<IPC_Stub>.GetInstance().Initialize();

				showController = new CsfsShowController();
				// Visibility decisions from the show controller arrive through SetWindowVisible;
				// OnTerminate removes this handler.
				showController.WindowVisible += SetWindowVisible;

				//Create instance for smooth operation
				Singleton<AudioFeedback>.GetInstance();

				// A missing /tmp/firstscreen_done file marks this start as a cold boot, which sets
				// both cold-boot flags.
				if (!File.Exists("/tmp/firstscreen_done"))
				{
					CoBA.FSLogger.Debug(null, "File not created!");
					CurrentState.IsColdBoot = true;
					CurrentState.ColdbootMode = true;
				}

				// These singletons must be registered before ViewController.Start and before any
				// resume path resolves them.
				Singleton.Register<FocusMessageManager>(new FocusMessageManager());

				Singleton.Register<WidgetManager>(new WidgetManager());
				Singleton.Register<ViewController>(new ViewController());
			}

			using (var checkTimeGui = new CheckTime("GUI Start"))
			{
				if (GUIDef.ANDROID_TV_FLAG)
				{
					Singleton.Resolve<WidgetManager>().InitWidgetLoader();
				}

				NewPageModel.GetInstance().EnableUiUpdate();
				checkTimeGui.Check("GUI Start - 1");

				Singleton.Resolve<ViewController>().Start();
				checkTimeGui.Check("GUI Start - 2");

				NewPageModel.GetInstance().SyncRange = 2;
				Singleton<PresentationData>.GetInstance().Initialize();
			}

			if (GUIDef.ANDROID_TV_FLAG)
			{
				GUIDef.DUMMY_FOCUS = true;
				ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.SetPageInitState, true);
				Tizen.TV.Service.CNMedia.CNMediaAPI.Instance().InvokeTVAuthWidget();
			}

			CoBA.FSLogger.CheckTime(null, "NUIApp.OnCreate - END");
			Singleton<IPC_Stub>.GetInstance().RegisterListener(this);

			// Only a cold boot that must show (by the home's own decision) resumes directly.
			// Otherwise the window is lowered and the platform's OnResume does the work.
			if (CurrentState.IsColdBoot && !ShowDecidedByHost && showController.CheckShowStatus() == CsfsShowController.ShowStatus.Show)
			{
				// onResumeFromCreate must be true before _OnResume, because Show reads it to pick
				// page-init focus. needResume is then cleared so the platform's following OnResume
				// does not repeat the resume.
				onResumeFromCreate = true;
				_OnResume();
				needResume = false;
			}
			else
			{
				needResume = true;
				onResumeFromCreate = false;
				// On the lowered path, needResume stays true so the platform OnResume runs
				// _OnResume later.
				Window.Instance.Lower();
			}
		}

		/// <summary>
		/// Tears down listeners, the view controller, the power listener, the show-controller
		/// handler, services and audio feedback inside a deadlock check, then calls
		/// base.OnTerminate last. pm may still be null here if its creation task never ran.
		/// </summary>
		protected override void OnTerminate()
		{
			using (new CoBA.CheckDeadlock("NUIApp.OnTerminate"))
			{

				CoBA.FSLogger.Error(null, "NUIApp.OnTerminate");

				KeyRegistrant.GetInstance().UnregisterKey();
				Singleton<IPC_Stub>.GetInstance().UnregisterListener(this);
				Singleton.Resolve<ViewController>().Stop();
				pm?.RemoveListener(this);
				pm = null;
				showController.WindowVisible -= SetWindowVisible;
				serviceManager.Stop();
				Singleton<AudioFeedback>.GetInstance().Finish();

				base.OnTerminate();
			}
		}

		/// <summary>
		/// Shared resume body used by OnResume, by OnCreate on cold boot and by SetWindowVisible.
		/// It refreshes the recent-app decision, settles the show mode and show state, enables
		/// keys, and finally shows the home through OnPreResume and OnPostResume.
		/// </summary>
		private void _OnResume()
		{
			CoBA.FSLogger.CheckTime(null, "NUIApp.OnResume - START");
			CoBA.FSLogger.Error(null, "NUIApp.OnResume");
			// CheckStandByMode can recompute CurrentState.ShownWithRecentApp, which the show-state
			// expressions below read.
			CheckStandByMode();
			base.OnResume();

			if (CurrentState.GetShowModeState(CurrentState.CurrentMode) != ShowModeState.ShownWithRecentApp)
			{
				CoBA.FSLogger.Debug(null, "CurrentState.CurrentMode -> %s1 ShownWithRecentApp -> %s2", FSLogger.GetEnumName(CurrentState.CurrentMode), FSLogger.GetEnumName(CurrentState.ShownWithRecentApp));
				// The state is "partial" only when all of these hold: the device is not Android
				// TV, the recent-app type is EdenView, the home was not paused while shown, and
				// the media app is running. For example, on an EdenView recent app with
				// PausedWithShow true, the state is "full".
				CurrentState.CurrentShowState = (!GUIDef.ANDROID_TV_FLAG && CurrentState.ShownWithRecentApp == RecentAppSupportType.EdenView && !CurrentState.PausedWithShow && CommonApp.IsRunning("com.quavilor.tv.home.media")) ? "partial" : "full";
				CurrentState.CurrentMode = ShowMode.LauncherMode;
			}
			else
			{
				// In recent-app mode, only a smarthub_key entry point switches to launcher mode;
				// any other entry keeps the recent-app mode.
				string appControlData = CoBA.Singleton<Vdb>.GetInstance().Data(Vdb.StringKey.AppControlData);
				if (appControlData != null)
				{
					var json = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, string>>(appControlData);

					if (json != null &&
						 json.ContainsKey("entry_point") &&
						 json["entry_point"] == "smarthub_key")
					{
						CoBA.FSLogger.Debug(null, "CurrentState.CurrentMode -> %s1 ShownWithRecentApp -> %s2", FSLogger.GetEnumName(CurrentState.CurrentMode), FSLogger.GetEnumName(CurrentState.ShownWithRecentApp));
						CurrentState.CurrentShowState = (!GUIDef.ANDROID_TV_FLAG && CurrentState.ShownWithRecentApp == RecentAppSupportType.EdenView && !CurrentState.PausedWithShow && CommonApp.IsRunning("com.quavilor.tv.home.media")) ? "partial" : "full";
						CurrentState.CurrentMode = ShowMode.LauncherMode;
					}
				}
			}

			if (CurrentState.CurrentMode == ShowMode.LauncherMode)
			{
				// The exclusive AV session is opened only in launcher mode; _OnPause closes it.
				CoBA.Singleton<TVServiceController>.GetInstance().TvsExclusiveAVSession(true);
			}

			if (!GUIDef.ANDROID_TV_FLAG && CurrentState.CurrentMode == ShowMode.LauncherMode &&
				 CurrentStateManager.SelectedPageTile?.ID == GUIDef.MEDIA_TILE_ID &&
				 !CurrentState.PausedWithShow && CurrentState.ShownWithRecentApp == RecentAppSupportType.NotAllow)
			{
				// The hint is "1" only for a launcher-mode resume on the media tile with recent
				// apps not allowed and no pause-while-shown; _OnPause resets it to "0".
				CurrentState.WindowHintTvsState = "1";
			}

			using (new CoBA.CheckDeadlock("NUIApp.ReceiveKeyEvent"))
			{
				TVWindow.ReceiveKeyEvent(Window.Instance);
			}

			using (new CoBA.CheckTime("NUIApp.OnResume"))
			{
				// OnPreResume notifies the view controller and turns off PIP before OnPostResume
				// shows the window content.
				OnPreResume();
				OnPostResume();
			}

			CoBA.FSLogger.CheckTime(null, "NUIApp.OnResume - END 1");
		}

		/// <summary>
		/// The platform resume entry. It marks the home active, starts the intro-sound check, runs
		/// _OnResume unless that already happened early, and then applies settings, window hints,
		/// relocation and AVOC registration.
		/// </summary>
		protected override void OnResume()
		{
			CoBA.FSLogger.CheckTime(null, "NUIApp.OnResume - START");
			// _OnPause writes 0 to this key, and OnAppControlReceived can also set it to 1.
			Tizen.TV.System.Vconf.SetInt("memory/eden/activate_status", 1);

			CurrentState.DisableAutoUpdateVideoGeometry = false;
			CurrentState.AutoPlayTimeForTV = CurrentState.AutoPlayType.OnResume;
			KeyRegistrant.GetInstance().TryRegisterHomeKey();

			AudioFeedbackHomeOpen();
			// A false needResume means _OnResume already ran from OnCreate or SetWindowVisible, so
			// it is skipped once here and re-armed.
			if (!needResume)
			{
				needResume = true;
			}
			else
			{
				_OnResume();
			}

			hideBySelf = false;
			if (CurrentState.CurrentMode == ShowMode.LauncherMode)
			{
				// Settings items are disabled only while in launcher mode; _OnPause re-enables
				// them.
				ManageSettings.DisableItems();
			}

			windowHider.SetBufferFlushHint("1");
			windowHider.SetDeiconifyUpdateHint("1");

			// Clearing IsColdBoot makes this Android TV relocation run once. If the relocation
			// throws InvalidOperationException, it is retried from ApplicationWindowAppeared when
			// the viewer window appears.
			if (GUIDef.ANDROID_TV_FLAG && CurrentState.IsColdBoot)
			{
				CurrentState.IsColdBoot = false;
				FSEventManager.Send<FSEventManager.Object>((o) =>
				{
					try
					{
						Tizen.TV.Application.AppManagerExtension.RelocateBelow("com.quavilor.tv.csfs", "org.tizen.tv-viewer");
						CoBA.FSLogger.Info(null, "RelocateBelow Succeeded.");
					}
					catch (InvalidOperationException)
					{
						Tizen.TV.Application.AppWindowExtension.WindowAppeared += ApplicationWindowAppeared;
						CoBA.FSLogger.Info(null, "RelocateBelow Failed.");
					}
				});
			}

			SetDeviceTracker();

			// On a cold boot AVOC is registered with false; otherwise the argument comes from
			// TrySetPanelMuteOnResume.
			if (!CurrentState.IsInstantOn && CurrentState.CurrentMode == ShowMode.LauncherMode)
			{
				if (CurrentState.IsColdBoot)
				{
					CoBA.Singleton<FSAVMuteControl>.GetInstance().ResigterEventForAvoc(false);
				}
				else
				{
					CoBA.Singleton<FSAVMuteControl>.GetInstance().ResigterEventForAvoc(CoBA.Singleton<TVServiceController>.GetInstance().TrySetPanelMuteOnResume() != false);
				}
			}

			// must call after window show.
			AppControlConverter.SetInReference("resume");
			CoBA.FSLogger.CheckTime(null, "NUIApp.OnResume - END 2");
		}

		/// <summary>
		/// Ignores windows of every other application. It makes one relocation attempt and then
		/// unsubscribes whether or not the attempt succeeded, so it runs at most once per
		/// subscription.
		/// </summary>
		private void ApplicationWindowAppeared(object sender, Tizen.TV.Application.AppWindowEventArgs args)
		{
			if (args.ApplicationId != "org.tizen.tv-viewer")
				return;
			try
			{
				Tizen.TV.Application.AppManagerExtension.RelocateBelow("com.quavilor.tv.csfs", "org.tizen.tv-viewer");
				CoBA.FSLogger.Info(null, "RelocateBelow Succeeded.");
			}
			catch (InvalidOperationException)
			{
				CoBA.FSLogger.Error(null, "RelocateBelow Failed.");
			}
			Tizen.TV.Application.AppWindowExtension.WindowAppeared -= ApplicationWindowAppeared;
		}

		/// <summary>
		/// Consumes the standby flag set by OnPowerChange. The flag is cleared when the last app
		/// auto-runs and the fullscreen app differs from the csfs id, or when smart hub auto start
		/// is off. After that, ShownWithRecentApp is recomputed unless standby survived on a
		/// non-hotel home. For example, after Off-to-On with auto start on, the csfs app fullscreen
		/// and a non-hotel home, the flag is cleared and ShownWithRecentApp keeps its earlier
		/// value.
		/// </summary>
		private void CheckStandByMode()
		{
			CoBA.FSLogger.Info(null, "StandByMode: %s1, HotelTV: %s2",
											isStandByMode ? "T" : "F",
											GUIDef.HOTEL_TV_FLAG ? "T" : "F");

			if (isStandByMode)
			{
				if (RecentAppManager.GetInstance().IsAutoRunLastAppOn())
				{
					var activatedAppId = Tizen.TV.Application.AppContextExtension.GetFullscreenApplicationId();
					if (activatedAppId != "com.quavilor.tv.csfs")
					{
						isStandByMode = false;
					}
				}

				if (! RecentAppManager.GetInstance().IsSmartHubAutoStart())
				{
					isStandByMode = false;
				}
			}

			if (!isStandByMode || RecentAppManager.GetInstance().IsHotelHome())
			{
				CurrentState.ShownWithRecentApp = IsRecentAppAllowed();
				CoBA.FSLogger.Info(null, "ShownWithRecentApp = %s1", FSLogger.GetEnumName(CurrentState.ShownWithRecentApp));
			}
			else
			{
				isStandByMode = false;
			}
		}

		/// <summary>
		/// PreCheckCategoryPriority sets this flag from the app-control entry point; Show reads it
		/// and resets it.
		/// </summary>
		bool isSmartHubKey = false;

		/// <summary>
		/// Calls the device tracker operation only for a smarthub_key entry point and logs a
		/// nonzero status. Any exception, including a JSON parse failure, is logged and swallowed
		/// so the resume continues.
		/// </summary>
		private void SetDeviceTracker()
		{
			try
			{
				string appControlData = CoBA.Singleton<Vdb>.GetInstance().Data(Vdb.StringKey.AppControlData);
				if (appControlData == null)
					return;

				var json = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, string>>(appControlData);

				if (json != null &&
					 json.ContainsKey("entry_point") &&
					 json["entry_point"] == "smarthub_key")
				{
					int status = Tizen.TV.System.DeviceTracker.STApi.OperationCall("DISPLAY_SMART_HUB");
					if (status != 0)
					{
						CoBA.FSLogger.Error(null, "SmartHub operation ret:[%d1]", (long)status);
					}
				}
			}
			catch (Exception e)
			{
				CoBA.FSLogger.Error(null, "SmartHub operation. error:[%s1]", e.Message);
			}
		}

		private void OnPreResume()
		{
			CoBA.FSLogger.CheckTime(null, "NUIApp.OnResume - PreResume");
			Singleton.Resolve<ViewController>()?.OnPreResume();
			FSVconfSetting.TurnOffPIP();
		}

		/// <summary>
		/// Shows the home, then on the first call only reads the window resource ID, stores it in
		/// the WindowId config and creates the wind from it.
		/// </summary>
		private void OnPostResume()
		{
			CoBA.FSLogger.CheckTime(null, "NUIApp.OnResume - PostResume");
			using (new CoBA.CheckDeadlock("NUIApp.OnPostResume"))
			{
				CoBA.FSLogger.Debug(null, "NUIApp.OnPostResume");

				Show();

				if (!writeWindowId)
				{
					int resourceId = -1;
					using (new CoBA.CheckTime("GetResourceID"))
					{
						resourceId = TVWindow.GetResourceID(Window.Instance);
					}
					CoBA.FSConfigAdapter.GetInstance().SetConfigInt(CoBA.FSConfigAdapter.IntKey.WindowId, resourceId);
					WindManager.CreateWind(resourceId);
					writeWindowId = true;
				}
			}
		}

		/// <summary>
		/// Leaves full home and disconnects video when the mode is shown as LP, or when the home is
		/// still shown after a self-hide. The focused tile is saved before _OnPause clears it.
		/// Shown is set false last, which also ends the intro-sound retry loop.
		/// </summary>
		protected override void OnPause()
		{
			CoBA.FSLogger.CheckTime(null, "NUIApp.OnPause - START");
			if (CurrentState.GetShowModeState(CurrentState.CurrentMode) == ShowModeState.ShownAsLP
				|| (!Hidden && hideBySelf))
			{
				CoBA.Singleton<FSAVMuteControl>.GetInstance().ExitFullHome(true);
				CoBA.Singleton<TVServiceController>.GetInstance().ConnectToVideo(false, false);
			}

			//Memoize last actived component for dialog
			FocusPosition.LastFocusComponent = CurrentState.FocusedTile;
			_OnPause();
			CurrentState.Shown = false;
			CoBA.FSLogger.CheckTime(null, "NUIApp.OnPause - END");
		}

		/// <summary>
		/// Pause body. It marks the home inactive, clears the stored app-control data so the next
		/// resume starts without it, hides or records the hidden state, clears focus, and resets
		/// the resume-related state and AV settings.
		/// </summary>
		public void _OnPause()
		{
			using (new CoBA.CheckTime("_OnPause"))
			{
				CoBA.FSLogger.Error(null, "NUIApp._OnPause");
				Tizen.TV.System.Vconf.SetInt("memory/eden/activate_status", 0);

				CoBA.Singleton<Vdb>.GetInstance().Set(Vdb.StringKey.AppControlData, null);

				// A pause that arrives while power is off, with no self-hide, is recorded as
				// PausedWithShow; Show then takes the focus-restore branch for that case.
				if (!hideBySelf && pm != null && pm.PowerState() == FSPowerManager.State.Off)
				{
					CurrentState.PausedWithShow = true;
				}

				ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.HomeClosed, null);

				if (CurrentState.GetShowModeState(CurrentState.CurrentMode) != ShowModeState.ShownWithRecentApp)
				{
					CurrentState.CurrentShowState = "full";
				}

				// Hide writes LauncherShow 0 itself, so only the already-hidden case writes it
				// here.
				if (Hidden == false)
				{
					Hide();
				}
				else
				{
					CoBA.FSConfigAdapter.GetInstance().SetConfigInt(CoBA.FSConfigAdapter.IntKey.LauncherShow, 0);
				}

				using (new CoBA.CheckTime("ClearFocus"))
				{
					// Focus is cleared before FocusedTile is nulled.
					FocusManager.Instance.ClearFocus();
				}

				CurrentState.FocusedTile = null;

				showController.CreateFirstscreenFile();

				base.OnPause();

				CoBA.Singleton<Vdb>.GetInstance().SetCustomKey("vs_hide", true);
				CoBA.Singleton<FSAVMuteControl>.GetInstance().CurrentSource = null;
				CurrentState.WindowHintTvsState = "0";
				CurrentState.IsResumeByReturnOrExit = false;
				ManageSettings.EnableItems();
				CoBA.Singleton<TVServiceController>.GetInstance().TvsExclusiveAVSession(false);
				onResumeFromCreate = false;
				CoBA.Singleton<FSAVMuteControl>.GetInstance().ReapplyResolution();
				CurrentState.DisableAutoUpdateVideoGeometry = false;

				CoBA.FSLogger.Error(null, "NUIApp._OnPause - END");
			}
		}

		/// <summary>
		/// Marks the home shown, picks how to place focus, publishes LauncherShow 1, and schedules
		/// the show-finished work one second later. The focus branch depends on PausedWithShow,
		/// window focus, onResumeFromCreate, isSmartHubKey and the power state.
		/// </summary>
		public void Show()
		{
			Hidden = false;
			GUIDef.DUMMY_FOCUS = false;
			Singleton.Resolve<ViewController>()?.OnShow();

			GUIDef.SetAutoHide(true);

			CoBA.FSLogger.Info(null, "CurrentState.PausedWithShow[%s1]", CurrentState.PausedWithShow ? "T" : "F");

			// The entry point is read only for the log line, and only when the resume did not come
			// from OnCreate.
			string entryPoint = "";
			if (!onResumeFromCreate)
			{
				string appControlData = CoBA.Singleton<Vdb>.GetInstance().Data(Vdb.StringKey.AppControlData);
				if (appControlData != null)
				{
					var json = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, string>>(appControlData);

					if (json != null &&
						 json.ContainsKey("entry_point"))
					{
						entryPoint = json["entry_point"];
					}
				}
			}

			CoBA.FSLogger.Info(null, "wf:%s1 fv:%s2 ke:%s3 ps:%s4",
							CurrentState.WindowFocused ? "T" : "F",
							FSLogger.GetEnumName(CurrentState.FocusedViewType()),
							entryPoint,
							pm != null ? FSLogger.GetEnumName(pm.PowerState()) : "pm not ready");

			if (!CurrentState.PausedWithShow)
			{
				if (!CurrentState.WindowFocused)
				{
					// Dummy focus is used when the window lacks focus and the power is not On or
					// the power manager does not exist yet.
					if (pm == null || pm.PowerState() != FSPowerManager.State.On)
					{
						GUIDef.DUMMY_FOCUS = true;
					}
				}

				if (onResumeFromCreate)
				{
					CoBA.FSLogger.Info(null, "onResumeFromCreate");
					ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.SetPageInitState, true);
				}
				else
				{
					if (pm != null && pm.PowerState() == FSPowerManager.State.On)
					{
						Singleton.Resolve<ViewController>()?.PageInitState();
					}

					// SetCallByResume brackets the focus restore, so the view controller knows the
					// focus change comes from a resume.
					Singleton.Resolve<ViewController>()?.SetCallByResume(true);
					FocusPosition.SetFocusOnShow();
					FocusPosition.LastFocusComponent = null;
					Singleton.Resolve<ViewController>()?.SetCallByResume(false);
				}
			}
			else
			{
				// When paused while shown, a smart hub key sends the page to its init state;
				// otherwise, if the window has focus, focus returns to the previously focused view
				// type.
				if (isSmartHubKey)
				{
					if (!CurrentState.WindowFocused)
					{
						GUIDef.DUMMY_FOCUS = true;
					}
					CoBA.FSLogger.Info(null, "isSmartHubKey. focus to page");
					ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.SetPageInitState, true);
				}
				// From IME
				else if (CurrentState.WindowFocused)
				{
					CoBA.FSLogger.Info(null, "FocusTo -> %s1", FSLogger.GetEnumName(CurrentState.FocusedViewType()));
					Singleton.Resolve<ViewController>()?.FocusTo(CurrentState.FocusedViewType());
				}
			}
			isSmartHubKey = false;

			CoBA.FSConfigAdapter.GetInstance().SetConfigInt(CoBA.FSConfigAdapter.IntKey.LauncherShow, 1);

			Singleton.Resolve<WidgetManager>().CheckDelayedMessageBox();

			using (new CoBA.CheckTime("BPIEvent.Show"))
			{
				GUIDef.SendBpiEvent(BPI.LauncherHiddenToShown);

				// The timer is created once and restarted on every Show, so its tick fires 1000 ms
				// after the latest Show. Returning false stops it after one tick, and the tick
				// does nothing if the home was hidden in the meantime.
				if (showFinishedTimer == null)
				{
					showFinishedTimer = new Tizen.NUI.Timer(1000);
					showFinishedTimer.Tick += (object source, Tizen.NUI.Timer.TickEventArgs e) =>
					{
						CoBA.FSLogger.Debug();
						if (Hidden == false)
						{
							if (!GUIDef.ANDROID_TV_FLAG)
							{
								Singleton.Resolve<WidgetManager>().InitWidgetLoader();
							}
							GUIDef.SendBpiEvent(BPI.FSPageFullyLaunched);
							showController.ShowFinished();
						}
						return false;
					};
				}
				showFinishedTimer.Stop();
				showFinishedTimer.Start();
			}

			CoBA.FSLogger.Info(null, "CurrentState.CurrentShowState %s1", CurrentState.CurrentShowState);
		}

		/// <summary>
		/// Marks the home hidden, publishes LauncherShow 0, and hides the views and the window
		/// hider. It resets needResume and onResumeFromCreate so the next OnResume runs _OnResume
		/// and Show restores focus normally.
		/// </summary>
		public void Hide(bool bySelf = false, bool byRequest = false)
		{
			Hidden = true;
			CoBA.FSConfigAdapter.GetInstance().SetConfigInt(CoBA.FSConfigAdapter.IntKey.LauncherShow, 0);

			using (new CoBA.CheckTime("Hide"))
			{
				Singleton.Resolve<ViewController>()?.Hide();
				windowHider.OnHideFinished(byRequest);
			}

			onResumeFromCreate = false;
			needResume = true;
			hideBySelf = bySelf;
		}

		protected override void OnLowMemory(LowMemoryEventArgs e)
		{
			CoBA.FSLogger.Error(null, "NUIApp.OnLowMemory");
			// Only raises the shared low-memory flag before the base handling.
			CurrentState.LowMemory = true;
			base.OnLowMemory(e);
		}

		protected override void OnLocaleChanged(LocaleChangedEventArgs e)
		{
			CoBA.FSLogger.Error(null, "NUIApp.OnLocaleChanged");
			base.OnLocaleChanged(e);
			CoBA.Singleton<MenuLanguageUtil>.GetInstance().UpdateMenuLanguage();
		}

		/// <summary>
		/// Converts the received app control. A null result does nothing, and a failed priority
		/// pre-check returns before anything is stored or replied. Otherwise the show controller
		/// may decide to show (unless the host decides), the control is serialized into Vdb for the
		/// resume steps, the caller is recorded, and launch requests get a success reply.
		/// </summary>
		protected override void OnAppControlReceived(AppControlReceivedEventArgs e)
		{
			CoBA.FSLogger.Error(null, "NUIApp.OnAppControlReceived");

			base.OnAppControlReceived(e);
			bool isLaunchRequest;
			var arg = AppControlConverter.OnAppControlReceived(e, out isLaunchRequest);
			if (arg != null)
			{
				if (!PreCheckCategoryPriority(arg))
				{
					CoBA.FSLogger.Error(null, "home-sidebar not ready -> ignore");
					return;
				}

				Singleton.Resolve<ViewController>()?.OnAppControlReceived();
				if (!ShowDecidedByHost && showController.OnAppControlReceived(arg))
				{
					Tizen.TV.System.Vconf.SetInt("memory/eden/activate_status", 1);
				}

				PostCheckCategoryPriority(arg);

				var json = Newtonsoft.Json.JsonConvert.SerializeObject(arg.control);
				CoBA.Singleton<Vdb>.GetInstance().Set(Vdb.StringKey.AppControlData, json);

				CoBA.Singleton<Vdb>.GetInstance().Set(Vdb.StringKey.LaunchRequestCaller, arg.CallerAppId);

				if (isLaunchRequest)
				{
					CoBA.FSLogger.Info(null, "ReplyToLaunchRequest");
					AppControl appControlReply = new AppControl();
					e.ReceivedAppControl?.ReplyToLaunchRequest(appControlReply, AppControlReplyResult.Succeeded);
				}
			}
		}

		/// <summary>
		/// Sets isSmartHubKey. For a smarthub_key or return_key_artapp entry, or while power is On,
		/// it refreshes the root and requires a focus-priority child, whose ID it stores; with no
		/// such child the request is rejected. For example, with power Off and a source_key entry,
		/// it returns true without any lookup.
		/// </summary>
		private bool PreCheckCategoryPriority(AppControlEventArgs arg)
		{
			var entryPoint = arg.control.GetOrDefault("entry_point");
			isSmartHubKey = entryPoint == "smarthub_key";

			if (isSmartHubKey || entryPoint == "return_key_artapp"
				|| (pm != null && pm.PowerState() == FSPowerManager.State.On))
			{
				Singleton<PresentationData>.GetInstance().UpdateRoot();

				var focusPriorityChild = NewPageModel.GetInstance().FindFocusPriorityChild(null);
				if (focusPriorityChild != null)
				{
					CoBA.FSLogger.Info(null, "PreCheckCategoryPriority %s1", focusPriorityChild.ID);
					FocusPosition.CategoryIdByPriority = focusPriorityChild.ID;
				}
				else
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Covers requests that arrive after the resume already ran early: return_key_artapp after
		/// OnCreate's direct resume, or source_key while needResume is false. In those cases the
		/// next OnResume skips _OnResume and Show, so focus is restored here instead.
		/// </summary>
		private void PostCheckCategoryPriority(AppControlEventArgs arg)
		{
			var entryPoint = arg.control.GetOrDefault("entry_point");
			if ((onResumeFromCreate && entryPoint == "return_key_artapp") ||
				(!needResume && entryPoint == "source_key"))
			{
				CoBA.FSLogger.Info(null, "onResumeFromCreate=%s1, needResume=%s2",
								onResumeFromCreate ? "T" : "F", needResume ? "T" : "F");
				FocusPosition.SetFocusOnShow();
				FocusPosition.LastFocusComponent = null;
			}
		}

		/// <summary>
		/// Handles the show controller's visibility event. When visible and kept visible while
		/// power is On, it clears PausedWithShow, runs _OnResume immediately and clears needResume
		/// so the platform OnResume skips it. When invisible, it hides the window and the home and
		/// clears any tile focus.
		/// </summary>
		public void SetWindowVisible(bool visible, bool keepVisible)
		{
			CoBA.FSLogger.Info(null, "visible=%s1, keepVisible=%s2",
							visible ? "T" : "F", keepVisible ? "T" : "F");
			if (visible == true)
			{
				Window.Instance.Show();
				Window.Instance.Raise();
				GUIDef.SetAutoHide(!keepVisible);

				if (keepVisible && pm != null && pm.PowerState() == FSPowerManager.State.On)
				{
					CurrentState.PausedWithShow = false;
					windowHider.SetBufferFlushHint("0");
					windowHider.SetDeiconifyUpdateHint("0");

					_OnResume();
					needResume = false;

					if (CurrentState.CurrentMode == ShowMode.LauncherMode)
					{
						CoBA.Singleton<FSAVMuteControl>.GetInstance().ResigterEventForAvoc(CoBA.Singleton<TVServiceController>.GetInstance().TrySetPanelMuteOnResume() != false, true);
					}

					GC.Collect();
					GUIDef.SendBpiEvent(BPI.StartLightningForApkPreload);
				}
			}
			else
			{
				Window.Instance.Hide();

				if (Hidden == false)
				{
					Hide(false, true);
				}
				else
				{
					CoBA.FSConfigAdapter.GetInstance().SetConfigInt(CoBA.FSConfigAdapter.IntKey.LauncherShow, 0);
				}

				if (CurrentState.FocusedTile != null)
				{
					using (new CoBA.CheckDeadlock("NUIApp.OnPause: ClearFocus"))
					{
						FocusManager.Instance.ClearFocus();
					}

					CurrentState.FocusedTile = null;
				}
			}
		}

		/// <summary>
		/// On-to-Off with PowerStateAutoStart equal to 1 marks an instant-on start. Off-to-On arms
		/// standby mode and, unless the csfs app is fullscreen, recomputes the recent-app type at
		/// once. Every transition is then forwarded to the show controller unless the host decides
		/// shows.
		/// </summary>
		public void OnPowerChange(FSPowerManager.State current, FSPowerManager.State previous)
		{
			if (current == FSPowerManager.State.Off &&
				previous == FSPowerManager.State.On)
			{
				int isAutoStart;
				CoBA.FSConfigAdapter.GetInstance().GetConfigInt(CoBA.FSConfigAdapter.IntKey.PowerStateAutoStart, out isAutoStart);
				CoBA.FSLogger.Debug(null, "[%s1 -> %s2] autoStart: %d1", FSLogger.GetEnumName(previous), FSLogger.GetEnumName(current), isAutoStart);
				if (isAutoStart == 1)
				{
					CurrentState.IsInstantOn = true;
				}
			}
			else if (current == FSPowerManager.State.On &&
						previous == FSPowerManager.State.Off)
			{
				isStandByMode = true;
				var activatedAppId = Tizen.TV.Application.AppContextExtension.GetFullscreenApplicationId();

				if (activatedAppId != "com.quavilor.tv.csfs")
				{
					CurrentState.ShownWithRecentApp = IsRecentAppAllowed();
				}
			}

			if (!ShowDecidedByHost)
			{
				showController.OnPowerChange(current, previous);
			}
		}

		/// <summary>
		/// Decides how the recent app appears with the home. It resolves the app to use, taking the
		/// previous fullscreen app when csfs is fullscreen and the last app id when hbbtv is. An
		/// empty or blocked id gives NotAllow. A non-default policy decides on its own. Otherwise
		/// the entry point and selected page can force NotAllow or keep the current value, and an
		/// app that is not running turns EdenView into AppAllowed.
		/// </summary>
		private RecentAppSupportType IsRecentAppAllowed()
		{
			string appControlData = CoBA.Singleton<Vdb>.GetInstance().Data(Vdb.StringKey.AppControlData);
			Dictionary<string, string> json = null;
			bool isHomeEntry = false;
			bool isReturnArtAppEntry = false;

			var currentFullScreenAppID = Tizen.TV.Application.AppContextExtension.GetFullscreenApplicationId();
			if (currentFullScreenAppID == "com.quavilor.tv.csfs")
			{
				// When the csfs app is fullscreen, the previous fullscreen app is the one checked
				// instead.
				currentFullScreenAppID = Tizen.TV.System.Vconf.GetString("memory/appfw/previous_fullscreen_appid");
			}

			if (currentFullScreenAppID == "org.tizen.hbbtv")
			{
				currentFullScreenAppID = Tizen.TV.System.Vconf.GetString("db/hbbtv/last_app_tizen_id");
				CoBA.FSLogger.Info(null, "currentFullScreenAppID is org.tizen.hbbtv. Replace with deeplink id (%s1)", currentFullScreenAppID);
			}

			CoBA.Singleton<TVServiceController>.GetInstance().PreviousFullScreenApp = currentFullScreenAppID;

			if (string.IsNullOrEmpty(currentFullScreenAppID) ||
				RecentAppManager.GetInstance().IsBlockedApp(currentFullScreenAppID))
			{
				RecentAppManager.GetInstance().SetRecentAppID("");
				return RecentAppSupportType.NotAllow;
			}

			var isRunning = CommonApp.IsRunning(currentFullScreenAppID);
			CoBA.FSLogger.Info(null, "GetFullscreenApplicationId: %s1 isRunning: %s2",
				currentFullScreenAppID, isRunning ? "T" : "F");

			if (appControlData != null)
			{
				json = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, string>>(appControlData);
			}

			if (json != null)
			{
				if (json.ContainsKey("entry_point"))
				{
					if (json["entry_point"]
						 == "smarthub_key")
					{
						isHomeEntry = true;
					}
					else if (json["entry_point"]
								== "return_key_artapp")
					{
						isReturnArtAppEntry = true;
					}
					else if (json["entry_point"]
								== "exit_key")
					{
						CurrentState.IsResumeByReturnOrExit = true;
					}
				}
			}
			else if (!isStandByMode)
			{
				CurrentState.IsResumeByReturnOrExit = true;
			}

			CoBA.FSLogger.Info(null, "SelectedPage: %s1, CategoryIdByPriority: %s2",
						CurrentStateManager.SelectedPageTile?.ID,
						FocusPosition.CategoryIdByPriority ?? ""
						);
			CoBA.FSLogger.Info(null, "Entry - Home: %s1, ReturnArtApp: %s2, ReturnOrExit: %s3",
						isHomeEntry ? "T" : "F",
						isReturnArtAppEntry ? "T" : "F",
						CurrentState.IsResumeByReturnOrExit ? "T" : "F"
						);

			var policy = RecentAppManager.GetInstance().GetPolicy();
			// For Na the recent id is cleared; for any other non-default policy the id is recorded
			// and its info is returned without the return/exit flag.
			if (policy != RecentAppManager.Policy.Default)
			{
				CoBA.FSLogger.Info(null, "Not supported model. Policy: %s1", FSLogger.GetEnumName(policy));

				if (policy == RecentAppManager.Policy.Na)
				{
					RecentAppManager.GetInstance().SetRecentAppID("");
					return RecentAppSupportType.NotAllow;
				}

				RecentAppManager.GetInstance().SetRecentAppID(currentFullScreenAppID);
				return RecentAppManager.GetInstance().GetRecentAppInfo(currentFullScreenAppID);
			}

			// A smarthub_key entry with a non-media priority category keeps the current value, and
			// a smarthub_key entry without one falls through. Any other entry reaching this block
			// gets NotAllow.
			if (isReturnArtAppEntry ||
				 (!string.IsNullOrEmpty(CurrentStateManager.SelectedPageTile?.ID) &&
				 CurrentStateManager.SelectedPageTile.ID != GUIDef.MEDIA_TILE_ID))
			{
				if (isHomeEntry)
				{
					if (!string.IsNullOrEmpty(FocusPosition.CategoryIdByPriority) &&
						FocusPosition.CategoryIdByPriority != GUIDef.MEDIA_TILE_ID)
					{
						return CurrentState.ShownWithRecentApp;
					}
				}
				else
				{
					return RecentAppSupportType.NotAllow;
				}
			}

			var appInfo = RecentAppManager.GetInstance().GetRecentAppInfo(currentFullScreenAppID, CurrentState.IsResumeByReturnOrExit);
			if (isRunning)
			{
				return appInfo;
			}

			// Example: default policy, no app control, not standby, media tile selected, app not
			// running, info EdenView; this returns AppAllowed.
			return (appInfo == RecentAppSupportType.EdenView) ? RecentAppSupportType.AppAllowed : appInfo;
		}

		/// <summary>
		/// Blocks the calling thread, polling every 100 ms, until /run/.wm_ready exists; there is
		/// no timeout.
		/// </summary>
		internal static void WaitForWmReady()
		{
			while (true)
			{
				if (File.Exists("/run/.wm_ready"))
				{
					break;
				}

				Thread.Sleep(100);
				CoBA.FSLogger.Debug(null, "Waiting for wm_ready...");
			}

			CoBA.FSLogger.CheckTime(null, "wm_ready");
		}

		/// <summary>
		/// The constructor, with its service initialization, runs before the profile flag is set
		/// and before the wait for the window manager.
		/// </summary>
		static void Main(string[] args)
		{
			using (var app = new NUIApp())
			{
				FSSystemProperty.IsEdenProfile = true;
				WaitForWmReady();
				app.Run(args);
			}
		}

		/// <summary>
		/// Only a "Pause" call is acted on: it invokes the self-hide delegate with true. Any other
		/// function name is ignored.
		/// </summary>
		public void Received(string process, string funcName, Bundle data)
		{
			switch (funcName)
			{
				case "Pause":
					CoBA.FSLogger.Info(null, "%s1", funcName);
					GUIDef.SelfHide?.Invoke(true);
					break;
			}
		}

		private static readonly string VconfProjectorReady = "memory/projector/status/ready";
		private static readonly string VconfCurFullscreenAppId = "memory/appfw/current_fullscreen_appid";

		/// <summary>
		/// Readiness flags for the intro sound, shared by AudioFeedbackHomeOpen, the Vconf
		/// callbacks and the retry task, which set them from different threads.
		/// </summary>
		private bool IsProjectorReady = false;
		private bool IsAvocReady = false;
		private bool IsFinishSplashAni = false;
		private bool IsPulseAudioReady = false;
		/// <summary>
		/// Guards TryAudioFeedbackHomeOpen so that only one retry task runs at a time.
		/// </summary>
		private volatile bool isAudioRetryRunning = false;

		/// <summary>
		/// On a light home the intro needs the projector, the finished splash and AVOC; otherwise
		/// it needs the splash and AVOC. IsAvocReady is set only by the retry task, so until that
		/// task has run, playback starts through TryAudioFeedbackHomeOpen. The projector-ready
		/// subscription is renewed on every call on a light home.
		/// </summary>
		private void AudioFeedbackHomeOpen()
		{
			if (FSSystemProperty.IsLightHome)
			{
				Vconf.NotifyKeyChanged(VconfProjectorReady, OnVconfProjectorReady);
				if (!IsProjectorReady)
				{
					int isProjectorReady = -1;
					Vconf.GetInt(VconfProjectorReady, out isProjectorReady);
					if (isProjectorReady == 1)
					{
						CoBA.FSLogger.Info(null, "Success ===> Projector ready");
						IsProjectorReady = true;
					}
					else
					{
						CoBA.FSLogger.Info(null, "Wait ===> projector not ready");
					}
				}

				if (!IsFinishSplashAni)
				{
					string curFullScrenAppID = Vconf.GetString(VconfCurFullscreenAppId);
					// The splash counts as finished once the current fullscreen app id equals
					// PACKAGE_ID; until then the home subscribes for changes of that key.
					if (curFullScrenAppID.Equals(Globals.PACKAGE_ID))
					{
						CoBA.FSLogger.Info(null, "Success ===> Splash Ani finished");
						IsFinishSplashAni = true;
					}
					else
					{
						CoBA.FSLogger.Info(null, "Wait ===> splash ani not finished");
						Vconf.NotifyKeyChanged(VconfCurFullscreenAppId, OnVconfCurFullScreenAppId);
					}
				}

				if (IsProjectorReady && IsFinishSplashAni && IsAvocReady)
				{
					if (CoBA.Singleton<AudioFeedback>.GetInstance().Play(AudioFeedback.Pattern.AppIntro))
					{
						CoBA.FSLogger.Info(null, "Success ===> Play!!!");
						IsPulseAudioReady = true;
					}
				}

				if (!IsPulseAudioReady)
				{
					TryAudioFeedbackHomeOpen();
				}
			}
			else
			{
				if (!IsFinishSplashAni)
				{
					string curFullScrenAppID = Vconf.GetString(VconfCurFullscreenAppId);
					if (curFullScrenAppID.Equals(Globals.PACKAGE_ID))
					{
						CoBA.FSLogger.Info(null, "Success ===> Splash Ani finished");
						IsFinishSplashAni = true;
					}
					else
					{
						CoBA.FSLogger.Info(null, "Wait ===> splash ani not finished");
						Vconf.NotifyKeyChanged(VconfCurFullscreenAppId, OnVconfCurFullScreenAppId);
					}
				}

				if (IsFinishSplashAni && IsAvocReady)
				{
					if (CoBA.Singleton<AudioFeedback>.GetInstance().Play(AudioFeedback.Pattern.AppIntro))
					{
						CoBA.FSLogger.Info(null, "Success ===> Play!!!");
						IsPulseAudioReady = true;
					}
				}

				if (!IsPulseAudioReady)
				{
					TryAudioFeedbackHomeOpen();
				}
			}
		}

		/// <summary>
		/// A value of 1 marks the projector ready. Any other value clears the projector, AVOC and
		/// audio flags, so the next resume waits for all of them again.
		/// </summary>
		public void OnVconfProjectorReady(IntPtr node, IntPtr userData)
		{
			VconfKeyNode changedNode = global::System.Runtime.InteropServices.Marshal.PtrToStructure<VconfKeyNode>(node);
			if (changedNode.intValue == 1)
			{
				CoBA.FSLogger.Info(null, "Success ===> Projector ready");
				IsProjectorReady = true;
			}
			else
			{
				IsProjectorReady = false;
				IsAvocReady = false;
				IsPulseAudioReady = false;
			}
		}

		/// <summary>
		/// Unsubscribes after the first change whatever its value, so a non-matching change leaves
		/// the splash flag false until AudioFeedbackHomeOpen subscribes again.
		/// </summary>
		public void OnVconfCurFullScreenAppId(IntPtr node, IntPtr userData)
		{
			VconfKeyNode changedNode = global::System.Runtime.InteropServices.Marshal.PtrToStructure<VconfKeyNode>(node);
			string strValue = global::System.Runtime.InteropServices.Marshal.PtrToStringAnsi(changedNode.strValue);
			if (strValue.Equals(Globals.PACKAGE_ID))
			{
				CoBA.FSLogger.Info(null, "Success ===> Splash Ani finished");
				IsFinishSplashAni = true;
			}
			Vconf.IgnoreKeyChanged(VconfCurFullscreenAppId, OnVconfCurFullScreenAppId);
		}

		/// <summary>
		/// Starts one background task, skipped while another runs. Every 300 ms it waits for the
		/// splash (and on a light home the projector), then for the volume-init file with no
		/// standby file, which marks AVOC ready. It then retries Play every 300 ms while the home
		/// is shown, and releases the guard when done.
		/// </summary>
		private void TryAudioFeedbackHomeOpen()
		{
			if (isAudioRetryRunning)
			{
				return;
			}
			isAudioRetryRunning = true;
			Task.Run(() =>
			{
				while (true)
				{
					Thread.Sleep(300);

					if ((FSSystemProperty.IsLightHome && IsProjectorReady && IsFinishSplashAni) ||
						(!FSSystemProperty.IsLightHome && IsFinishSplashAni))
					{
						if (!IsAvocReady)
						{
							if (File.Exists("/run/.volume_init_ready") && !File.Exists("/run/.state_standby"))
							{
								CoBA.FSLogger.Info(null, "Success ===> avoc ready");
								IsAvocReady = true;
								break;
							}
							else
							{
								CoBA.FSLogger.Info(null, "Wait ===> avoc not ready");
							}
						}
						else
						{
							break;
						}
					}
				}

				// OnPause sets Shown to false, which ends this loop without playing.
				while (CurrentState.Shown)
				{
					if (CoBA.Singleton<AudioFeedback>.GetInstance().Play(AudioFeedback.Pattern.AppIntro))
					{
						CoBA.FSLogger.Info(null, "Success ===> Play!!!");
						IsPulseAudioReady = true;
						break;
					}
					else
					{
						CoBA.FSLogger.Info(null, "Wait ===> Pulse Audio not ready");
					}
					Thread.Sleep(300);
				}

				if (!CurrentState.Shown)
				{
					CoBA.FSLogger.Info(null, "Skip ===> already hide");
				}
				isAudioRetryRunning = false;
			});
		}

	}
}
