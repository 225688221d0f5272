/*
 * Runs the app's lifecycle for a media browser: OnActive and OnDeactive switch focus and status
 * records, and OnPause stops the resume timer, key grab, preload decoding and the music player.
 * OnResume restores the music URL and position, then runs IdleResumeCallback at once or after a
 * 100 ms timer hands it to the application's idle queue. Shared state lives in static fields
 * (current AppState, last focused view, last music URL and position, init flags) and in singletons
 * reached through GetInstance. InitDevice must run before resume handling relies on its
 * subscriptions, and OnTerminate undoes most of this setup. An event carrying USBData switches the
 * browser to a USB device, and power state changes can request process exit.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using static System.FormattableString;

using LitJson;
using Tizen.Applications;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.Flux.SAF;
using Tizen.TV.Service.SourceList;
using Tizen.TV.Service.Settings;
using Tizen.TV.System;
using Tizen.TV.Logger;
using Tizen.TV.Multimedia.ContentService;

using Tizen.TV.Broadcast.Pvr;
using Tizen.TV.DownloadableApplications;
using Tizen.TV.Network;
using Tizen.NUI;
using Tizen.TV.System.Information;
using Tizen.TV.System.Manager;
using Tizen.TV.System.DeviceTracker;

namespace Tizen.TV.Service.MyContents
{
	public static partial class MCAppControl
	{

		/// <summary>
		/// Focus remembered across focus loss: FocusOut saves the current SAF focus here and
		/// setlastfocus overwrites it from an event. FocusIn and IdleResumeCallback use it to
		/// restore focus when nothing is focused.
		/// </summary>
		public static FluxView LastfocusedView = null;

		/// <summary>
		/// Start of the usage period that OnTerminate reports; the reported duration runs from this
		/// value to the termination time.
		/// </summary>
		public static DateTime pageStartTime;



		public delegate void idleCallbackFunctionDelegate();
		public delegate void idleResumeCallbackDelegate();

		/// <summary>
		/// Lifecycle phase stored in currentState by the On* handlers. Stat_None (-1) is the value
		/// before any handler has run, and the other members count up from 0.
		/// </summary>
		public enum AppState
		{
			Stat_None = -1,
			Stat_Active,
			Stat_Deactive,
			Stat_Pause,
			Stat_Resume,
			Stat_Terminate,
		};


		public static AppState currentState = AppState.Stat_None;

		/// <summary>
		/// Set by InitDevice and cleared by OnTerminate, so IdleResumeCallback calls InitDevice
		/// only when it has not run since the last termination.
		/// </summary>
		private static bool initialParaStatus = false;

		public static BrowserView mainView = null;

		/// <summary>
		/// Last payload received with the USB change event; onRunBixby reads its device name and
		/// path through ?., so a null payload gives null values rather than an exception.
		/// </summary>
		private static USBData usbData;

		/// <summary>
		/// Application whose idle queue timerCallback uses to run the resume work.
		/// </summary>
		public static NUIApplication AppInstant = null;

		/// <summary>
		/// Position and URL the music player resumes from in OnResume. A position of 0 or less
		/// means no seek, and the position goes back to 0 once a seek is issued.
		/// </summary>
		public static int LastMusicPlayPos = 0;
		public static string LastUrl = null;

		/// <summary>
		/// idleResumeDelegate holds the delegate that timerCallback last passed to the idle queue.
		/// </summary>
		public static Delegate idleEventDelegate = null;
		public static Delegate idleResumeDelegate = null;
		/// <summary>
		/// Window auxiliary hint whose value IdleResumeCallback sets to "1" on every resume.
		/// </summary>
		public static uint AuxiliaryHintId ;

		/// <summary>
		/// Refreshes the cached TTS flag from the accessibility setting and initialises TTS when
		/// the flag is now on. The log line shows the value from before the refresh. Turning TTS
		/// off here does not destroy it; only OnTerminate calls DestroyTts.
		/// </summary>
		static private void onTtsChanged(IntPtr node, IntPtr userData)
		{
			MCLogger.E("tts current status = "+ MCGlobal.GetInstance().IsTTSOn);
			MCGlobal.GetInstance().IsTTSOn = MCUtility.GetInstance().GetVconfBool (MCCommonDefine.DB_SETTING_ACCESSIBILITY_TTS);

			if (MCGlobal.GetInstance().IsTTSOn) {
				MCTts.InitTts();
			}
		}

		/// <summary>
		/// OnTerminate removes this same handler, so after a termination this call is needed again
		/// before the event is handled.
		/// </summary>
		public static void registBixbyEvent()
		{
			EventMediator.On("BixbyChangeUsb", onBixbyChangeUsb);
		}

		/// <summary>
		/// A null payload leaves usbData null, which onRunBixby tolerates. A payload of any other
		/// type throws InvalidCastException at this cast.
		/// </summary>
		private static void onBixbyChangeUsb(object o)
		{
			usbData = (USBData)o;
			onRunBixby();
		}

		/// <summary>
		/// Switches the browser to the USB device. It brings the window forward and resets the main
		/// view's header, folder path and filter/sort indexes. It stores the mount path and device
		/// type as launch parameters and refreshes the device list. It closes any music or DMR
		/// player, moves the status machine to LAUNCH_BROWSER and then broadcasts the device
		/// change.
		/// </summary>
		private static void onRunBixby()
		{
			MCLogger.E("MyCotnents onBixbyChangeUsb");


            Window.Instance.Activate();

			// The root parent is hidden before Window.Show and shown again after it, so the layout
			// becomes visible only once the window is shown.
			MCLayoutControl.GetRootParent()?.Hide();
            Window.Instance.Show();
			MCLayoutControl.GetRootParent()?.Show();

			// DeviceName is set before the main view is refreshed, while MountPath, CalledApp and
			// the device type are set only after the refresh.
			MCLaunchParamters.GetInstance().DeviceName = usbData?.deviceName;

			MCLogger.E("show view!");
            if (mainView != null)
            {
                mainView.UpdateHeadText();
                mainView.Update();
                mainView.GetFolderPathView()?.ResetAllPath();
                mainView.ShowView(null);

                // Filter and sort selections go back to their first entries (index 0) for the new
                // device.
                MCGlobal.GetInstance().FilterByLastIndex = 0;
                MCGlobal.GetInstance().SortByLastIndex = 0;

            }
            MCLaunchParamters.GetInstance().MountPath = usbData?.devicePath;
            MCLaunchParamters.GetInstance().CalledApp = "org.tizen.usb-launcher-tv";
            MCLaunchParamters.GetInstance().DeviceType = MCCommonDefine.DeviceType.DEVICE_TYPE_USB;
            // The device list is refreshed after DeviceType becomes USB but before
            // DeviceTypeString is set to "USB".
            MCDeviceProvider.GetInstance().GetAllDevice();

            MCLaunchParamters.GetInstance().DeviceTypeString = "USB";

			// Browsing starts at the USB mount root. Preloading is marked off both in memory and
			// in the system setting.
			MCGlobal.GetInstance().CurrentPath = MCLaunchParamters.GetInstance().MountPath;
			MCGlobal.GetInstance().Preloading = false;

			MCLogger.E("to reset memory/mycontents/preloading to 0");
			SystemSettings.SetValueInt (SystemSettingsKey.MEMORY_MYCONTENTS_PRELOADING, 0);

            // Any of the three music player kinds is closed before the browser launches, and the
            // DMR view is closed separately.
            if ((MCAppStatus.GetInstance().IsContentMusicPlayerExist || MCAppStatus.GetInstance().IsMusicPlayerAppExist) || MCAppStatus.GetInstance().IsSearchMusicPlayerExist)
            {
                MPMusicController.exitMusicPlayer();
            }
            if (MCAppStatus.GetInstance().IsDMRMusicPlayerExist)
            {
                MPMusicController.exitDmrView();
            }

			MCGlobal.GetInstance().PauseType = MCCommonDefine.PauseType.None;

			// With shared player info empty, a later CheckResumeNeedUpdate finds no JSON and
			// returns false.
			Tizen.TV.System.Vconf.SetString ("db/player/shareinfo", "");

			// The status change and the browser flag come before the two events are triggered, so
			// their handlers run with the browser state already set.
			MCStatusMachine.ChangeStatus(StatusMachine_Action.LAUNCH_BROWSER);
			MCAppStatus.GetInstance().IsContentBrowserExist = true;

			EventMediator.Trigger("DeviceChange", null);

			EventMediator.Trigger("SetEdenSource", null);

			Tizen.TV.System.Vconf.SetString("memory/mycontents/status","on");
		}

		/// <summary>
		/// The state is recorded before FocusIn, so handlers reached from FocusIn see Stat_Active.
		/// </summary>
		public static void OnActive()
		{
			currentState = AppState.Stat_Active;

			FocusIn();
		}

		/// <summary>
		/// The state is recorded before FocusOut, which may request process exit when PowerOff is
		/// set.
		/// </summary>
		public static void OnDeactive()
		{
			currentState = AppState.Stat_Deactive;
			FocusOut();

			MCLogger.Log("End");
		}
		/// <summary>
		/// The whole body is in one try block: an exception from any step is logged, the remaining
		/// steps are skipped, and OnPause still returns normally.
		/// </summary>
		public static void OnPause()
		{
			MCLogger.Log("Start");

			try
			{

				currentState = AppState.Stat_Pause;

				// Cancels a resume that OnResume scheduled but that has not fired yet, so it
				// cannot run while paused.
				StopEventTimer();

                // IdleResumeCallback grabs this key again on resume, and OnTerminate also releases
                // it.
                TVWindow.UnGrabKey(Window.Instance, "XF86PlayBack", TVKeyGrabModes.EXCLUSIVE);

				MCStatusMachine.ChangeStatus(StatusMachine_Action.PAUSE);

				MCUtility.GetInstance().WriteMycontentStatus("off", MCLaunchParamters.GetInstance().DeviceName, MCLaunchParamters.GetInstance().DeviceTypeString);

				MCLogger.E("...... cancel decode photo and video");
				MCPreloadPlayer.GetInstance().ReleaseTimer();
				MCPreloadPlayer.GetInstance().cancelDecodeVideo();
				MCPreloadPlayer.GetInstance().cancelDecodePhoto();

				// When any music player exists, playback is paused. LastUrl and LastMusicPlayPos
				// are only logged here, not updated.
				if (MCAppStatus.GetInstance().IsContentMusicPlayerExist || MCAppStatus.GetInstance().IsMusicPlayerAppExist || MCAppStatus.GetInstance().IsSearchMusicPlayerExist)
				{
					MCLogger.E(" musicplayer exist, to pause sealPlayer first");
					MPMmplayerApi.GetInstance().Pause();

					MCLogger.E(string.Format( "onemain LastMusicPlayPos = [{0}]", LastMusicPlayPos));
					MCLogger.E("onemain LastUrl = [" + LastUrl + "]");

					MCLogger.E(string.Format("...... LastMusicPlayPos = [{0}]", LastMusicPlayPos));
					MCLogger.E("...... LastUrl = [" + LastUrl + "]");

					// Set only when the music player app or the search music player exists; the
					// content music player alone does not set it. Exit is then requested only if
					// the status read after the PAUSE transition is MYCONTENT_END or
					// MUSICPLAYER_WITHOUT_BROWSER_DEACTIVE.
					bool destroyPlayer = false;
					if (MCAppStatus.GetInstance().IsMusicPlayerAppExist || MCAppStatus.GetInstance().IsSearchMusicPlayerExist)
					{
						MCLogger.E("...music app or search musicplayer exist");

						destroyPlayer = true;
					}

					if (destroyPlayer)
					{
						destroyPlayer = false;
						MCLogger.E("... to exit mycontent process");
						if ((MCStatusMachine.GetCurrentStatus() == StatusMachine_Status.MYCONTENT_END) ||
							(MCStatusMachine.GetCurrentStatus() == StatusMachine_Status.MUSICPLAYER_WITHOUT_BROWSER_DEACTIVE))
						{
							MCLogger.E("... to terminate mycontent");
							EventMediator.Trigger("ExitMycontentsProcess", null);
						}
					}

				}

				// The player is released on every pause whether or not a music player exists;
				// OnResume sets LastUrl on it again.
				MPMmplayerApi.GetInstance().ReleasePlayer();

				// Has its own try, so a failure writing this setting is logged and the DMR notice
				// and EnableMenu still run.
				try
				{
					SystemSettings.SetValueString(SystemSettingsKey.TVINFO_FULL_KEY, "off");
				}
				catch (Exception e)
				{
					MCLogger.E("OnPause error: " + e.Message);
				}
				if (MCAppStatus.GetInstance().IsDMRMusicPlayerExist)
				{
					MCLogger.E(" MyContent Pause DMR view ");
					EventMediator.Trigger("DmrPlayerFiledone", 3);
				}

				// Menu items disabled while the app is in front are restored while it is paused.
				EnableMenu();
			}
			catch (Exception e)
			{
				MCLogger.Log("on pause error : [" + e.Message + "]");
			}
			MCLogger.Log("End");
		}

		public static void OnResume()
		{
			MCLogger.Log("Start");

			currentState = AppState.Stat_Resume;

			MCStatusMachine.ChangeStatus(StatusMachine_Action.RESUME);

			//if change to usb from pause status with onResume(e.g CEC change usb ), need to cancel change device first
			if (MCGlobal.GetInstance().IsFirstLaunch &&
				MCCommonFunction.IsUSBDevice(MCLaunchParamters.GetInstance().DeviceType) &&
				MCLaunchParamters.GetInstance().ParamLaunchType == MCCommonDefine.LaunchType.LAUNCH_TYPE_MYCONTENT)
			{
				// On first launch with a USB device and the MYCONTENT launch type, resume stops
				// here. No URL restore, timer or IdleResumeCallback runs after the RESUME
				// transition.
				MCLogger.E("first enter USB, return");
				return;
			}

			// video or music is playing, set player to play
			if (MCAppStatus.GetInstance().IsContentMusicPlayerExist || MCAppStatus.GetInstance().IsMusicPlayerAppExist)
			{
				MCLogger.E("... musicplayer exist, to play last paused item");
				// LastUrl is set as stored. Example: with LastMusicPlayPos 5000 a seek to 5000 is
				// issued and the position goes back to 0, so a second resume without a new
				// position does not seek again.
				MPMmplayerApi.GetInstance()?.SetUrl(LastUrl);
				MCLogger.E(string.Format("...... to seek to last pos : [{0}] ", LastMusicPlayPos));
				if (LastMusicPlayPos > 0)
				{
					MPMmplayerApi.GetInstance()?.SetSeekToAsync(LastMusicPlayPos);
					LastMusicPlayPos = 0;
				}

			}

			// When the shared player info asks for an update, the resume work runs now. Otherwise
			// it is deferred through the 100 ms timer and the idle queue.
			if (CheckResumeNeedUpdate())
			{
				MCLogger.E("OnResume IdleResumeCallback");
				IdleResumeCallback();
			}
			else
			{
				MCLogger.E("OnResume Start Timer");
				StartEventTimer();
			}
			MCLogger.Log("End");
		}

		/// <summary>
		/// At most one timer exists at a time, because StartEventTimer stops any existing one
		/// before creating a new one.
		/// </summary>
		private static Timer			delayFunTimer;
        /// <summary>
        /// Detaches the handler before disposing and sets the field to null, so calling it twice or
        /// with no timer does nothing.
        /// </summary>
        private static void StopEventTimer()
        {
            MCLogger.E("");
            if (delayFunTimer != null)
            {
                delayFunTimer.Stop();
                delayFunTimer.Tick -= timerCallback;
                delayFunTimer.Dispose();
                delayFunTimer = null;
            }
        }

        public static void StartEventTimer()
        {
            StopEventTimer();
            MCLogger.E("");

            // The NUI Timer interval is in milliseconds, so the tick comes 100 ms after OnResume.
            delayFunTimer = new Timer(100u);
            delayFunTimer.Tick += timerCallback;

            delayFunTimer.Start();
        }

        /// <summary>
        /// Runs only once per start: the timer is stopped on entry, and returning false also tells
        /// NUI not to repeat. The resume work is then queued as idle work, and if AddIdle reports
        /// failure it runs directly.
        /// </summary>
        private static bool timerCallback(object timer, EventArgs eventArgs)
		{
			MCLogger.E("");

			StopEventTimer();

			idleResumeDelegate = new idleResumeCallbackDelegate(IdleResumeCallback);
			MCLogger.Log("new resume delegate idle end");
			if (AppInstant != null)
			{
				if (!AppInstant.AddIdle(idleResumeDelegate))
				{
					MCLogger.Log("add resume idle false");
					IdleResumeCallback();
				}
			}
			return false;
		}



		public static void WritePreloading(int preloading)
		{
			MCLogger.E(string.Format("writePreloading preloading: [{0}]", preloading));
			// OnRunBixby and InitDevice write 0 here, marking that no preload is in progress.
			SystemSettings.SetValueInt(SystemSettingsKey.MEMORY_MYCONTENTS_PRELOADING, preloading);
            MCLogger.End("");
		}

		/// <summary>
		/// Returns true only when every condition holds: no content music player or music player
		/// app exists, PauseType is Player, and the status is neither DMR state. The main view must
		/// also have a content view with a grid list, and the shared info must be non-empty JSON
		/// with a true "need_update". Example: {"need_update":true} gives true; {} or an empty
		/// string gives false.
		/// </summary>
		public static bool CheckResumeNeedUpdate()
        {
            MCLogger.E("resume CheckResumeNeedUpdate");
            if (!(MCAppStatus.GetInstance().IsContentMusicPlayerExist || MCAppStatus.GetInstance().IsMusicPlayerAppExist))
            {
                if (MCGlobal.GetInstance().PauseType == MCCommonDefine.PauseType.Player)
                {
                    if ((MCStatusMachine.GetCurrentStatus() == StatusMachine_Status.DMR_MUSIC_ACTIVE_WITH_ACTIVE_BROWSER) ||
                    (MCStatusMachine.GetCurrentStatus() == StatusMachine_Status.DMR_MUSIC_ACTIVE_WITH_DEACTIVE_BROWSER))
                    {
                        MCLogger.E("Current status is DMR, do not refresh cotnent list, clear player infor & return");
                        return false;
                    }
                    else if (mainView.GetContentView() != null && mainView.GetContentView().GetGridList() != null)
                    {

                        String playerInfo;
                        playerInfo = Tizen.TV.System.Vconf.GetString(MCCommonDefine.DB_PLAYER_SHAREINFO);
                        if (!String.IsNullOrEmpty(playerInfo))
                        {
                            JsonData jsonRoot = JsonMapper.ToObject(playerInfo);
                            if (jsonRoot != null)
                            {
                                if (jsonRoot.ContainsKey("need_update"))
                                {
                                    bool need = (bool)jsonRoot["need_update"];
                                    MCLogger.E("resume need_update :" + need);
                                    return need;
                                }
                            }
                        }
                    }
                }
            }
            return false;
        }


		/// <summary>
		/// Shared by OnResume (called directly) and timerCallback (queued as idle work). It runs
		/// InitDevice on first use, sets the auxiliary hint, grabs the PlayBack key again, then
		/// takes either the music player path or the browser path.
		/// </summary>
		public static void IdleResumeCallback()
		{
			MCLogger.E("resume idle IN");
			if (!initialParaStatus)
			{
				InitDevice();
			}

            // Buffer Clear
            MCLogger.Log("clear buffer");

            Window.Instance.SetAuxiliaryHintValue(AuxiliaryHintId, "1");

            MCLogger.Log("check auxiliary value with : winfo -prop winID");

            MCLogger.Log("grabkey if it was from pause status");

            TVWindow.GrabKey(Window.Instance, "XF86PlayBack", TVKeyGrabModes.EXCLUSIVE);

            MCLogger.Log("grabkey end");

            if (MCAppStatus.GetInstance().IsContentMusicPlayerExist || MCAppStatus.GetInstance().IsMusicPlayerAppExist)
            {
                // Music player path: it switches to the music menu and notifies the player. The
                // status write on this path is left to the event's handlers.
                DisableMusicPlayerMenu();
                EventMediator.Trigger("MusicplayerResume", null);
            }
            else
            {
                DisableMenu();
                MCUtility.GetInstance().WriteMycontentStatus("on", MCLaunchParamters.GetInstance().DeviceName, MCLaunchParamters.GetInstance().DeviceTypeString);

                MCLogger.E(string.Format("PauseType = [{0}]", MCGlobal.GetInstance().PauseType));
                // On return from a player, ResumeFromPlayer is raised first. If SAF then has focus
                // it becomes LastfocusedView; if not, LastfocusedView is applied again through
                // SetLastFocus. PauseType is then reset to None, so a later FocusIn restores focus
                // itself.
                if (MCGlobal.GetInstance().PauseType == MCCommonDefine.PauseType.Player)
                {
                    MCLogger.E(" OnResume will resume from player , find the focus item");
                    StreamLineLog.Start(184u, Interop.Streamline.AnnotateColor.Red,  "RESUME_FROM_PLAYER");
                    EventMediator.Trigger("ResumeFromPlayer", null);
                    StreamLineLog.End(184u);

                    if (SAFFocusMgr.GetInstance().GetFocus() != null)
                    {
                        LastfocusedView = SAFFocusMgr.GetInstance().GetFocus();
                        MCLogger.E(" reset LastfocusedView: " + LastfocusedView?.ToString());
                    }
                    else
                    {

                        MCLogger.E("... find no focus in resumeFrom player, and set focus again because not set in focus in");
                        // Handled by setlastfocus, which InitDevice subscribed, so this works only
                        // after InitDevice has run.
                        EventMediator.Trigger("SetLastFocus", LastfocusedView);

                    }
                    MCGlobal.GetInstance().PauseType = MCCommonDefine.PauseType.None;

                }
                else
                {
                    // When not returning from a player, the shared player info is cleared so stale
                    // player data is not read later.
                    Tizen.TV.System.Vconf.SetString(MCCommonDefine.DB_PLAYER_SHAREINFO, "");
                }
                MCPhotoController.PreloadingPhotoPlayer();
                MCVideoController.PreloadingVideoPlayer();
            }

            // SetEdenSource is sent only while the browser or the content music player is active,
            // as in IdleCallbackFunction.
            if ((MCStatusMachine.GetCurrentStatus() == StatusMachine_Status.BROWSER_ACITVE) || (MCStatusMachine.GetCurrentStatus() == StatusMachine_Status.CONTENT_MUSICPLAYER_ACITVE))
            {
                EventMediator.Trigger("SetEdenSource", null);
            }
        }

		/// <summary>
		/// Sets the init flag first, subscribes SetLastFocus, initialises CSF and the preload
		/// setting, then the dim view, popups, device info and quick keys, and finally the
		/// power-state handler.
		/// </summary>
		public static void InitDevice()
		{

			MCLogger.E("");

			// Set before any step that could throw, so IdleResumeCallback does not call InitDevice
			// again even if a later step fails.
			initialParaStatus = true;

			EventMediator.On("SetLastFocus", setlastfocus);


			MCLogger.E("To init CSF");
			InitCSF();

			if (!MCGlobal.GetInstance().Preloading)
			{
				MCLogger.E("To write preloading 0");
				WritePreloading(0);
			}

			MCDimView.Instance.Init();

			PopupController.Init();

			MCDeviceInfor.Instance.Init();

			MCQuickKeyController.Init();

			//register device change event
			Tizen.TV.System.Manager.Deviced.StateChanged += onPowerStateChanged;
			MCLogger.E("end");
		}



		/// <summary>
		/// csfInitFlag is set only when the flash cache init succeeds. After a failure the next
		/// call runs both ThumbnailAdapter.Init and the cache init again.
		/// </summary>
		public static void InitCSF()
		{
			MCLogger.E(string.Format(" csfInitFlag = [{0}]", csfInitFlag));
			if (csfInitFlag)
				return;


            MCLogger.E("ThumbnailAdapter Init");
			ThumbnailAdapter.Init();

			ErrorCode errorCode = Tizen.TV.Multimedia.ContentService.ThumbnailAdapter.ThumbnailFlashCacheInit ();
			if (errorCode != ErrorCode.None) {
				MCLogger.E("errorCode error: " + errorCode);
			} else {
				csfInitFlag = true;
				MCLogger.E("End");
			}
		}

		private static bool csfInitFlag = false;


		/// <summary>
		/// Launch-time idle work. InitDevice, DisableMenu and the screen saver are skipped when the
		/// status is BROWSER_DEACITVE, and the remaining steps run in either case. PVR init runs
		/// only when recording is supported.
		/// </summary>
		static public void IdleCallbackFunction()
		{
			MCLogger.E("IdleCallbackFunction IN");

			if (MCStatusMachine.GetCurrentStatus() != StatusMachine_Status.BROWSER_DEACITVE)
			{
				//If newly launch application is brwser, create necessary object and invoke necessary engine here.
				InitDevice();
				//Disable Menu
				DisableMenu();
				MCUtility.GetInstance().SetScreenSaver();
			}

			MCUtility.GetInstance().WriteMycontentStatus("on", MCLaunchParamters.GetInstance().DeviceName, MCLaunchParamters.GetInstance().DeviceTypeString);

			Tizen.TV.System.Vconf.SetString(MCCommonDefine.DB_PLAYER_SHAREINFO, "");

			MCPhotoController.PreloadingPhotoPlayer();
			MCVideoController.PreloadingVideoPlayer();

			if(MCUtility.GetInstance().GetRecordSupportFlag())
			{
				MCLogger.Log("Begin init pvr");
				MCPvrApi.Init();
			}

			if ((MCStatusMachine.GetCurrentStatus() == StatusMachine_Status.BROWSER_ACITVE) || (MCStatusMachine.GetCurrentStatus() == StatusMachine_Status.CONTENT_MUSICPLAYER_ACITVE))
			{
				EventMediator.Trigger("SetEdenSource", null);
			}

			MCGlobal.GetInstance().IsSupportMusicTV(MCLaunchParamters.GetInstance().DeviceType);
			MCLogger.E("IdleCallbackFunction End");
		}

		/// <summary>
		/// Logs a usage record, unregisters device events, destroys TTS and announces termination.
		/// It then clears old thumbnails, disconnects CSF when needed, releases the key grab and
		/// event handlers, terminates the photo and video players, restores menus and destroys the
		/// music player.
		/// </summary>
		public static void OnTerminate()
		{
			MCLogger.Log("Start");

			initialParaStatus = false;

            JsonData kpidata = new JsonData();

            // Record fields: pp is the calling app, dv the device type string, con a copy of dv,
            // ent the entry point, and st and et the start and end times.
            kpidata["pp"] = MCLaunchParamters.GetInstance().CalledApp;
            kpidata["dv"] = MCGlobal.GetInstance().getDeviceTypeString(MCLaunchParamters.GetInstance().DeviceType);
			kpidata["con"] = kpidata["dv"];
            kpidata["ent"] = MCLaunchParamters.GetInstance().EntryPoint;
            DateTime endTime = DateTime.Now.ToLocalTime();
            kpidata["st"] = pageStartTime.ToString();
            kpidata["et"] = endTime.ToString();
            double dtime = (endTime - pageStartTime).TotalSeconds;
            int stime = (int)dtime;

            MCLogger.E(" seconds = " + dtime + ", sec = " + stime);
            // The duration is rounded up to whole seconds: 12.3 s gives stime 12, and since 12.3 >
            // 12 the result is 13; exactly 12.0 s stays 12.
            int usetime = (dtime > stime) ? (stime + 1) : stime;

            kpidata["du"] = usetime.ToString();

            MCKpiLogger.AddEventLog("B_HOME", kpidata);


            MCLogger.E("unregister device event");
			MCDeviceProvider.GetInstance().UnRegisterDeviceEvent();

			MCTts.DestroyTts();

			//Send event to MCRouter
			currentState = AppState.Stat_Terminate;
			EventMediator.Trigger("OnProcessTerminated", null);

			MCLogger.E("clear old cache before terminate mycontents");
			MCThumbStorageUtil.ClearOldCache();
			// CSF is disconnected only when the browser existed, the main view has a content view
			// and DeviceRemoveFlag is false.
			if (MCAppStatus.GetInstance().IsContentBrowserExist)
			{
				MCLogger.E("need to disconnect CSF");
				if (mainView != null)
				{
					if (mainView.GetContentView() != null && MCGlobal.GetInstance().DeviceRemoveFlag == false)
					{
						MCLogger.E("need to disconnect CSF");
						MCContentViewBase contentView = mainView.GetContentView();
						contentView.contentViewModel.DisconnectCsf();
					}
				}
			}

			// Wrapped so that a failing ungrab is logged and the rest of termination still runs.
			try
			{
				TVWindow.UnGrabKey(Window.Instance, "XF86PlayBack", TVKeyGrabModes.EXCLUSIVE);
			}
			catch (Exception e)
			{
				MCLogger.E(" error: " + e.Message);
			}

			EventMediator.Remove("BixbyChangeUsb", onBixbyChangeUsb);
			EventMediator.Remove("SetLastFocus", setlastfocus);

			MCPhotoController.TerminatePhotoPlayerApp();
			MCVideoController.TerminateVideoPlayerApp();
			EnableMenu();

			MCLogger.Log("To destroy player if exist");
			MPMmplayerApi.GetInstance().Destroy();
			MCLogger.Log("End");
		}

		/// <summary>
		/// Standby, Suspend and OffReboot set PowerOff, raise OnPowerChange and request exit. For
		/// other states, an ambient mode of Exit with the frame TV type bit set raises the same
		/// power change, but exit is requested only when the browser is deactive. A set PowerOff
		/// also makes FocusOut request exit on the next focus loss.
		/// </summary>
		private static void onPowerStateChanged(object sender, PowerStateChangedEventArgs e)
		{
			MCLogger.E(" OnPowerStateChanged : " + e.CurState);
			if (e.CurState == Tizen.TV.System.Manager.PowerState.Standby ||
				e.CurState == Tizen.TV.System.Manager.PowerState.Suspend ||
				e.CurState == Tizen.TV.System.Manager.PowerState.OffReboot)
			{
				// valid case , power off
				// power off => exit
				MCGlobal.GetInstance().PowerOff = true;
				EventMediator.Trigger("OnPowerChange", null);
				EventMediator.Trigger("ExitMycontentsProcess", null);
			}
			else
			{
				AmbientMode mode = Deviced.GetAmbientMode();

				MCCommonDefine.AmbientType curAmbientType = (MCCommonDefine.AmbientType)Deviced.GetAmbientType();
				MCLogger.E(" AmbientMode mode :" + mode + "  curAmbientType: " + curAmbientType);
				if (mode == AmbientMode.Exit)
				{
					// HasFlag tests a single bit, so an ambient type that combines several bits
					// still matches when this bit is among them.
					if (((Enum)curAmbientType).HasFlag(MCCommonDefine.AmbientType.AMBIENT_TYPE_FRAME_TV))
					{
						//power off => exit
						MCGlobal.GetInstance().PowerOff = true;
						EventMediator.Trigger("OnPowerChange", null);
						if (MCStatusMachine.GetCurrentStatus() == StatusMachine_Status.BROWSER_DEACITVE)
						{
							EventMediator.Trigger("ExitMycontentsProcess", null);
						}
					}
				}
			}
		}

		/// <summary>
		/// Marks the app focused and on. With a music player, it shows the skip popup when
		/// ReturnKeyFromSource is true; otherwise it sets the flag to true and routes Back. With a
		/// DMR player focus goes to the DMR view. Otherwise LastfocusedView is restored only when
		/// nothing has focus and PauseType is not Player, because IdleResumeCallback handles focus
		/// on return from a player.
		/// </summary>
		public static void FocusIn()
		{
			MCLogger.E("MyContent FocusIn ");
			MCGlobal.GetInstance().FocusFlag = true;

			MCUtility.GetInstance().SetMycontentsSystermStatus("on");

			if (MCAppStatus.GetInstance().IsContentMusicPlayerExist || MCAppStatus.GetInstance().IsMusicPlayerAppExist)
			{
				MCLogger.E("MyContent FocusIn show musicplayer skip popup ");

				if (MCGlobal.GetInstance().ReturnKeyFromSource)
				{
					MCLogger.E("need to show skip popup in musicplayer");
					EventMediator.Trigger("ShowPopup", null);
				}
				else
				{
					MCGlobal.GetInstance().ReturnKeyFromSource = true;
					MCLogger.E("FocusIn to exit musicplayview");
					MCRouter.GetInstance().Back();
					MCLogger.End("FocusIn  back current musicplayer view end");
				}
				EventMediator.Trigger("WriteMusicPlayerstatus", null);
			}
			else
			{
				MCUtility.GetInstance().WriteMycontentStatus("on", MCLaunchParamters.GetInstance().DeviceName, MCLaunchParamters.GetInstance().DeviceTypeString);
			}

			if (MCAppStatus.GetInstance().IsDMRMusicPlayerExist)
			{
				MCLogger.E("set focus to DMR View ");
				EventMediator.Trigger("DmrSetfocus", null);
				
			}
			else
			{
				try
				{
					// Any exception from the focus lookup or SetFocus is logged and ignored, so
					// FocusIn always completes.
					if (LastfocusedView != null)
					{
						MCLogger.E("FocusIn set focus on LastfocusedView: [" + LastfocusedView.Name + "]");

						MCLogger.E(string.Format(" current pause type = [{0}]", MCGlobal.GetInstance().PauseType));
						MCLogger.E(" current focus name = [" + SAFFocusMgr.GetInstance().GetFocus()?.Name + "]");

						if (null == SAFFocusMgr.GetInstance().GetFocus())
						{
							if (MCGlobal.GetInstance().PauseType != MCCommonDefine.PauseType.Player)
							{
								MCLogger.E("set focus on last item");
								SAFFocusMgr.GetInstance().SetFocus(LastfocusedView);
							}
							else
								MCLogger.E(" ...... not set focus when return from player");
						}
					}
				}
				catch (Exception e)
				{
					MCLogger.E("FocusIn error: " + e.Message);
				}

			}
		}

		/// <summary>
		/// A set PowerOff requests exit first, yet the rest of the focus-out steps still run. It
		/// saves the current focus, and on a Player pause resets the saved view's scale to 1. It
		/// then clears focus, updates the grid layout and, on a Player pause, clears SAF's deactive
		/// focused view.
		/// </summary>
		public static void FocusOut()
		{
			MCLogger.E(" MyContent FocusOut ");

			var powerOff = MCGlobal.GetInstance().PowerOff;
			if (powerOff)
			{
				EventMediator.Trigger("ExitMycontentsProcess", null);

			}

			MCGlobal.GetInstance().FocusFlag = false;

			MCLogger.E(" to hide popup if exist");
			EventMediator.Trigger("HidePopup", null);

			MCUtility.GetInstance().WriteMycontentStatus("off", MCLaunchParamters.GetInstance().DeviceName, MCLaunchParamters.GetInstance().DeviceTypeString);

			MCUtility.GetInstance().SetMycontentsSystermStatus("off");

			if (SAFFocusMgr.GetInstance().GetFocus() != null)
			{
				LastfocusedView = SAFFocusMgr.GetInstance().GetFocus();
				MCLogger.E(string.Format("FocusOut LastfocusedView: [{0}]", LastfocusedView));
				if (MCGlobal.GetInstance().PauseType == MCCommonDefine.PauseType.Player)
				{
					if (LastfocusedView != null)
					{
						MCLogger.E(" Set scale for fix focus disappear animation when return from photoplayer");
						LastfocusedView.Scale = new Vector3(1f, 1f, 1f);
					}
				}
			}

			MCLogger.E(" MyContent FocusOut to ClearFocus ");
			SAFFocusMgr.GetInstance().ClearFocus();

			// Each step is null-conditional, so a missing view, content view, grid or list skips
			// the layout update.
			mainView?.GetContentView()?.GetGridList()?.GetList()?.UpdateLayout();

			if (MCGlobal.GetInstance().PauseType == MCCommonDefine.PauseType.Player)
			{
				MCLogger.E(" clear the SAF DeactiveFocusedView, not set focus through SAF");
				SAFFocusMgr.GetInstance().DeactiveFocusedView = null;
			}
		}

		/// <summary>
		/// A payload that is not a FluxView sets LastfocusedView to null and sets no focus,
		/// replacing any view stored earlier.
		/// </summary>
		static private void setlastfocus(object o)
		{
			MCLogger.E("setlastfocus");
			LastfocusedView = o as FluxView;
			if (LastfocusedView != null)
			{
				MCLogger.E("Last focusedView name = [" + LastfocusedView.Name + "]");
				SAFFocusMgr.GetInstance().SetFocus(LastfocusedView);
			}
		}

		/// <summary>
		/// Disables 12 system menu items under the app's name; an exception from the settings call
		/// is logged and not rethrown.
		/// </summary>
		public static void DisableMenu()
		{
			MCLogger.Log("");
			/* disable all system menu*/
			try
			{
				string[] itemids = new string[]{"broadcasting",
										"3d",
										"energy-saving",
										"rgb-onlymode",
										"game-mode",
										"pip",
										"picturesize",
										"signal-information",
										"av-color-system",
										"game-mode-auto",
										"game-mode-setting",
										"sm-zoom-to-fill"};
				Tizen.TV.Service.Settings.Settings.DisableItemsByList(itemids, itemids.Length, "com.quavilor.tv.mycontents");
			}
			catch (Exception e)
			{
				MCLogger.Log("DisableMenu exception e = " + e.Message);
			}
		}


		/// <summary>
		/// First removes everything disabled under the app's name, then disables a 20-item list
		/// that includes whole menus such as picture and setup. It also writes 1 to the hidden OSD
		/// screen status.
		/// </summary>
		public static void DisableMusicPlayerMenu()
		{
			MCLogger.E(" disableMusicMenu ");
			Tizen.TV.Service.Settings.Settings.RemoveDisabledItemsByAppname("com.quavilor.tv.mycontents");
			/* the same as disableMenu, but remove all from "my Content" way */
			string[] itemids = new string[]{
								"picture",
								"broadcasting",
								"sound-customizer",
								"3d",
								"energy-saving",
								"setup",
								"self-diagnosis-reset",
								"softwareupdate",
								"rgb-onlymode",
								"voice_tutorial",
								"motion_tutorial",
								"smart-control-tutorial",
								"game-mode",
								"pip",
								"picturesize",
								"mls",
								"signal-information",
								"game-mode-auto",
								"game-mode-setting",
								"sm-zoom-to-fill" };
			Tizen.TV.Service.Settings.Settings.DisableItemsByList(itemids, itemids.Length, "com.quavilor.tv.mycontents");
			SystemSettings.SetValueInt(SystemSettingsKey.FACTORY_HIDDEN_OSD_SCREEN_STATUS, 1);
		}

		/// <summary>
		/// Clears every item disabled under the app's name, whether DisableMenu or
		/// DisableMusicPlayerMenu disabled it, and writes 1 to the hidden OSD screen status.
		/// </summary>
		public static void EnableMenu()
		{
			MCLogger.Log("");
			/* remove all from "my Content" way */
			Tizen.TV.Service.Settings.Settings.RemoveDisabledItemsByAppname("com.quavilor.tv.mycontents");
			SystemSettings.SetValueInt(SystemSettingsKey.FACTORY_HIDDEN_OSD_SCREEN_STATUS, 1);
		}

		public static void SetDimNotApplied()
		{
			// Adds a window manager screen controller exception hint to the main window.
			Window.Instance.AddAuxiliaryHint("wm.screencontroller.exception", "3");
		}

        /// <summary>
        /// Derives the remembered filter and sort indexes from the launch parameters, and does
        /// nothing while mainView is null. An ART launch always uses filter index 2; otherwise a
        /// non-empty FilterByType is mapped through GetFilteByIndex and an empty one gives 0. The
        /// two title sorts give 0, DATE gives 1 and the two channel sorts give 2. An empty
        /// SortByType gives 0, and an unknown non-empty value leaves the index unchanged. Example:
        /// "CATEGORY-FOLDER-DATE" sets SortByLastIndex to 1.
        /// </summary>
        public static void setFilterandSortText()
        {
            if (mainView != null)
            {
                MCLogger.E("deviceChage FiterByType: [" + MCLaunchParamters.GetInstance().FilterByType + "]");
                MCLogger.E("deviceChage SortByType: [" + MCLaunchParamters.GetInstance().SortByType + "]");


                if (MCLaunchParamters.GetInstance().ParamLaunchType == MCCommonDefine.LaunchType.LAUNCH_TYPE_ART)
                {
                    MCGlobal.GetInstance().FilterByLastIndex = 2;
                }
                else
                {

                    if (!string.IsNullOrEmpty(MCLaunchParamters.GetInstance().FilterByType))
                    {
                        MCGlobal.GetInstance().FilterByLastIndex = MCUtility.GetInstance().GetFilteByIndex(MCLaunchParamters.GetInstance().FilterByType);
                    }
                    else
                    {
                        MCGlobal.GetInstance().FilterByLastIndex = 0;
                    }
                    MCLogger.E("deviceChage FiterBy index: " + MCGlobal.GetInstance().FilterByLastIndex);
                }



                if (!string.IsNullOrEmpty(MCLaunchParamters.GetInstance().SortByType))
                {


                    if (MCLaunchParamters.GetInstance().SortByType.Equals("CATEGORY-FOLDER-TITLE") || MCLaunchParamters.GetInstance().SortByType.Equals("CATEGORY-UHD-FOLDER-WITHUPFOLDER"))
                    {
                        MCLogger.E(" deviceChange set sort by to Title");
                        MCGlobal.GetInstance().SortByLastIndex = 0;

                    }
                    else if (MCLaunchParamters.GetInstance().SortByType.Equals("CATEGORY-FOLDER-DATE"))
                    {
                        MCLogger.E(" deviceChage set sort by to Date");
                        MCGlobal.GetInstance().SortByLastIndex = 1;
                    }
                    else if (MCLaunchParamters.GetInstance().SortByType.Equals("CATEGORY-FOLDER-CHANNEL_NAME") || MCLaunchParamters.GetInstance().SortByType.Equals("CATEGORY-FOLDER-CHANNEL_NUM"))
                    {
                        MCLogger.E(" deviceChage set sort by to channel");
                        MCGlobal.GetInstance().SortByLastIndex = 2;
                    }
                }
                else
                {
                    MCLogger.E(" deviceChage set sortBy to Title");
                    MCGlobal.GetInstance().SortByLastIndex = 0;
                }
            }
        }


        public static void OnLowMemory(LowMemoryEventArgs e)
		{

		}

		public static void OnLocaleChanged(LocaleChangedEventArgs e)
		{

		}

        /// <summary>
        /// Only hides the window; it changes no state and triggers no exit.
        /// </summary>
        static public void OnExitApp()
        {
            MCLogger.E("onExitApp  MyCotnents");
            Window.Instance.Hide();
        }
	}
}
