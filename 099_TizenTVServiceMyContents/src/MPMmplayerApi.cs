/*
 * Drives one Tizen TV media player for music playback from a single shared instance, with no UI
 * code of its own. Initialize creates the player and subscribes to its events. SetUrl returns the
 * player to Idle, sets a URI source and blocks until preparation ends. Start then begins playback
 * and a 500 ms timer that broadcasts the position. Completion, interruption and error events are
 * moved onto the UI task scheduler, then reported through named EventMediator events and used to
 * step the music player status machine. ReleasePlayer and Destroy tear down in a fixed order:
 * timer, event handlers, unprepare and, for Destroy only, dispose.
 */
using System;
using System.Threading.Tasks;
using Tizen;
using Tizen.NUI;
using Tizen.Multimedia;
using Tizen.TV.Multimedia;
using LitJson;
using Tizen.TV.Service.Flux;
using Tizen.TV.Service.Flux.SAF;

/*
 * this api only control the play core, no ui interface included here
*/
namespace Tizen.TV.Service.MyContents
{
	public class MPMmplayerApi
	{
		/// <summary>
		/// Stays null until Initialize runs, and is set back to null by Destroy; most public
		/// methods check for null and return early.
		/// </summary>
		public Tizen.TV.Multimedia.Player player = null;

		/// <summary>
		/// Set to true only when Initialize creates a new player, and cleared only by Destroy.
		/// </summary>
		private bool firstInit = false;

		/// <summary>
		/// Last play position in milliseconds read by the timer tick; ReleasePlayer copies it into
		/// MCAppControl.LastMusicPlayPos.
		/// </summary>
		private int curValue = 0;

		/// <summary>
		/// Set by SetUrl before the source is applied, so it holds the requested URL even when
		/// preparation fails.
		/// </summary>
		private string curUrl = null;

		/// <summary>
		/// Snapshot of the player state, refreshed in SetUrl before and after preparation.
		/// </summary>
		private PlayerState mmplayerStatus;

		/// <summary>
		/// Guards the four event subscriptions so that repeated registerCallbacks calls never
		/// attach a handler twice, which would fire each callback more than once.
		/// </summary>
		private bool registed = false;

		public static readonly MPMmplayerApi instance = new MPMmplayerApi();

		/// <summary>
		/// Cache of the status machine's state, re-read by errorCB and prepareFailCB before they
		/// decide which action to send.
		/// </summary>
		MusicPlayerStatusMachine_Status currentStatus = MusicPlayerStatusMachine_Status.Initial;

		public static MPMmplayerApi GetInstance()
		{
			return instance;
		}

		public MPMmplayerApi()
		{
		}

		public bool FirstInit
		{
			get
			{
				return firstInit;
			}
		}

		public int CurValue
		{
			get
			{
				return curValue;
			}
		}

		public string CurUrl
		{
			get
			{
				return curUrl;
			}
		}

		/// <summary>
		/// initialize the player
		/// </summary>
		public void Initialize()
		{
			// The player is created and subscribed only on the first call; later calls just log
			// its state. Any exception is logged and swallowed, so player can remain null after
			// this returns.
			MCLogger.E("Musicplayer mmplayer initial player API");
			try
			{
				if (null == player)
				{
					MCLogger.E(" null player, new one");
					player = new Tizen.TV.Multimedia.Player();
					registerCallbacks();
					firstInit = true;
				}
				MCLogger.E($"...current status  = [{player.State}]");
			}
			catch (Exception e)
			{
				MCLogger.E("Musicplayer inti mmplayer api error: " + e.Message);
			}
		}

		/// <summary>
		/// register player callbacks
		/// </summary>
		public void registerCallbacks()
		{
			MCLogger.E($"... register callbacks registed = [{registed}]");
			// SetUrl calls this for every new URL, so the flag makes re-registration a no-op while
			// handlers are attached and re-attaches them after ReleasePlayer removed them.
			if (registed || null == player)
			{
				MCLogger.E("... registed or null player,return");
				return;
			}

			player.PlaybackCompleted += player_PlaybackCompleted;
			player.PlaybackInterrupted += player_PlaybackInterrupted;
			player.ErrorOccurred += player_ErrorOccurred;
			player.BufferingProgressChanged += player_BufferingProgressChanged;
			registed = true;
			MCLogger.E($"... current player state = [{player.State}]");
		}

		/// <summary>
		/// unregister player callback
		/// </summary>
		void unRegisterCallbacks()
		{
			MCLogger.E($"unregister callbacks, registed = [{registed}]");
			// Mirrors registerCallbacks; after this the flag is false, so the next
			// registerCallbacks call subscribes again.
			if (!registed || null == player)
			{
				MCLogger.E("...already unregisted or null player,return");
				return;
			}

			player.PlaybackCompleted -= player_PlaybackCompleted;
			player.PlaybackInterrupted -= player_PlaybackInterrupted;
			player.ErrorOccurred -= player_ErrorOccurred;
			player.BufferingProgressChanged -= player_BufferingProgressChanged;
			registed = false;
			MCLogger.E($"... current player state = [{player.State}]");
		}


		/// <summary>
		/// <buffering progress changed callback/>
		/// </summary>
		void player_BufferingProgressChanged(object sender, BufferingProgressChangedEventArgs e)
		{
			MCLogger.E("buffering progress changed completely");
		}

		void Player_PrepareCompleted(object sender, EventArgs e)
		{
			MCLogger.E("prepare completely");
		}

		/// <summary>
		/// player error callback
		/// </summary>
		void player_ErrorOccurred(object sender, PlayerErrorOccurredEventArgs e)
		{
			MCLogger.E("... error code : [" + e.ToString() + "]");
			// The first task does nothing but log; its continuation runs errorCB on the UI task
			// scheduler, so state machine changes and EventMediator events happen on the UI thread
			// rather than on the player's callback thread.
			Task.Factory.StartNew(() =>
					{
						MCLogger.E("Error occurs, Send event to main thread.");
					}).ContinueWith((task) =>
					{
						MCLogger.E(" play error occured");
						errorCB(sender, e);
						MCLogger.E("call error CB end");
					}, Tizen.TV.Service.Flux.SAF.UITaskSchedulerService.Instance.GetUITaskScheduler());
		}

		void errorCB(object sender, PlayerErrorOccurredEventArgs e)
		{

			string errorType = getErrorType(e.Error);
			MCLogger.E("...  errorType : [" + errorType + "]");
			// Unprepare is only issued from an active state, which brings the player back to Idle.
			// The timer is then disposed rather than just stopped, so the next startUpdateTimer
			// builds a new one.
			if (player.State == PlayerState.Playing || player.State == PlayerState.Paused || player.State == PlayerState.Ready)
			{
				MCLogger.E("... stop check player state");
				player.Unprepare();
			}

			disposeUpdateTimer();

			currentStatus = MPMusicplayerStatusMachine.MusicPlayerGetCurrentStatus();
			MCLogger.E($"...  currentStatus : [{currentStatus}]");
			// Only the four preparing or button-pressed statuses are handled; in any other status
			// the error is logged and dropped. Example: NotSupportedAudioCodec arriving in
			// MusicPlayer_InitPlayerAsync while the music player app exists sends
			// InitPlayerAsync_Fail and raises "errorCB" with "UNSUPPORTED_FORMAT".
			if (currentStatus != MusicPlayerStatusMachine_Status.MusicPlayer_PlayerPrepareCB
				&& currentStatus != MusicPlayerStatusMachine_Status.MusicPlayer_BtnPressed
				&& currentStatus != MusicPlayerStatusMachine_Status.Predecode_InitPlayerAsync
				&& currentStatus != MusicPlayerStatusMachine_Status.MusicPlayer_InitPlayerAsync)
			{
				MCLogger.E("current status is not the prepare status, or not continue pressed status, return ");
			}
			else
			{
				if (MCAppStatus.GetInstance().IsContentMusicPlayerExist || MCAppStatus.GetInstance().IsMusicPlayerAppExist ||
					MCAppStatus.GetInstance().IsSearchMusicPlayerExist)
				{
					MCLogger.E("SealApi sealerrorCB change to musicplayer initial status");
					MPMusicplayerStatusMachine.MusicPlayerChangeStatus(MusicPlayerStatusMachine_Action.InitPlayerAsync_Fail);
					EventMediator.Trigger("errorCB", errorType);
				}
				else
				{
					// With no player UI open, only the status machine is moved to the predecode
					// error and no event is raised.
					MCLogger.E("SealApi sealerrorCB no player UI!  ");
					MPMusicplayerStatusMachine.MusicPlayerChangeStatus(MusicPlayerStatusMachine_Action.Predecode_InitPlayer_Error);
					MCLogger.E("SealApi sealerrorCB player predecode initial seallayer API error");
				}
			}
		}

		/// <summary>
		/// player resource conflicted callback
		/// </summary>
		void player_PlaybackInterrupted(object sender, PlaybackInterruptedEventArgs e)
		{
			MCLogger.E($"... player resource conflict, interrupt reason :  [{e.Reason}]");
			Task.Factory.StartNew(() =>
					{
						MCLogger.E("Resource conflict, Send event to main thread.");
					}).ContinueWith((task) =>
					{
						MCLogger.E("play interrupt, resource conflict");
						// Only the content music player and the music player app are checked here,
						// not the search player. Pause stops the timer and records the Pause
						// action if playing, and Stop then halts the player from Paused before the
						// reason is forwarded.
						if (MCAppStatus.GetInstance().IsContentMusicPlayerExist || MCAppStatus.GetInstance().IsMusicPlayerAppExist)
						{
							MCLogger.E("musicplayer exist, to stop");
							Pause();
							Stop();
							EventMediator.Trigger("resourceconflict", e.Reason);
						}
						else
							MCLogger.E("musicplayer not exist");
					}, Tizen.TV.Service.Flux.SAF.UITaskSchedulerService.Instance.GetUITaskScheduler());
		}

		/// <summary>
		/// player complete callback
		/// </summary>
		void player_PlaybackCompleted(object sender, EventArgs e)
		{
			MCLogger.E($"play completely, current status = [{player.State}]");
			Task.Factory.StartNew(() =>
					{
						MCLogger.E("Play complete, Send event to main thread.");
					}).ContinueWith((task) =>
					{
						MCLogger.E("play finish, to stop update slider timer, and play next");
						// The timer is stopped but kept for reuse, and "streamcompleteCB" carries
						// no payload.
						stopUpdateTimer();
						EventMediator.Trigger("streamcompleteCB", null);

					}, Tizen.TV.Service.Flux.SAF.UITaskSchedulerService.Instance.GetUITaskScheduler());
		}

		/// <summary>
		/// <set url /> set the url of the file to play
		/// </summary>
		public void SetUrl(string url)
		{
			MCLogger.E("... new file is player, stop update timer first");
			// While the app is in the pause state the new URL is ignored entirely and curUrl keeps
			// its previous value.
			if (MCAppControl.currentState == MCAppControl.AppState.Stat_Pause)
			{
				MCLogger.E("... pause status, return");
				return;
			}
			stopUpdateTimer();

			if (null == player)
			{
				MCLogger.E("... null player, return");
				return;
			}

			if (MCAppControl.currentState == MCAppControl.AppState.Stat_Pause)
			{
				MCLogger.E("pause status, return");
				return;
			}

			// Handlers are re-attached here because ReleasePlayer removes them without disposing
			// the player.
			registerCallbacks();

			try
			{
				mmplayerStatus = player.State;
				MCLogger.E("... set url, current status = " + mmplayerStatus.ToString());
				// Stopping from Playing and then unpreparing from any non-Idle state brings the
				// player back to Idle before the new source is set.
				if (mmplayerStatus == PlayerState.Playing)
				{
					Stop();
					MCLogger.E($"... stop play,  status = [{player.State}]");
				}
				if (player.State != PlayerState.Idle)
				{
					player.Unprepare();
					MCLogger.E($"... unprepare play,  current status = [{player.State}]");
				}
				MCLogger.E("... prepare async url = [" + url + "]");
				curUrl = url;

				MediaUriSource source = new MediaUriSource(url);
				player.SetSource(source);
				MCLogger.E($"... after set source state = [{player.State}]");
				// Wait blocks the calling thread until preparation finishes, and a failed
				// preparation surfaces as an exception caught below. Afterwards, Ready leads to
				// playerPrepareCB, Idle leads to prepareFailCB with "InternalError", and any other
				// state does nothing.
				player.PrepareAsync().Wait();
				mmplayerStatus = player.State;
				MCLogger.E($"...after prepare async, mmplayerStatus = [{mmplayerStatus}]");
				if (mmplayerStatus == PlayerState.Ready)
				{
					MCLogger.E("... to trigger player prepare cb ");
					playerPrepareCB();
				}
				else if (mmplayerStatus == PlayerState.Idle)
				{
					MCLogger.E("... error: prepare async failed, Idle status");
					prepareFailCB(getErrorType(PlayerError.InvalidOperation));
				}
			}
			catch (Exception e)
			{
				MCLogger.E(" ...... Set url exception error : [" + e.ToString() + "]");
				// Every exception on this path is reported as InvalidOperation, which maps to
				// "InternalError", whatever its real cause.
				prepareFailCB(getErrorType(PlayerError.InvalidOperation));
			}
		}

		/// <summary>
		/// prepare failed, move the state machine as the error callback does
		/// </summary>
		private void prepareFailCB(string errorType)
		{
			// Uses the same status gating and UI check as errorCB, but does not unprepare the
			// player or dispose the timer.
			currentStatus = MPMusicplayerStatusMachine.MusicPlayerGetCurrentStatus();
			MCLogger.E($"... prepare failed, currentStatus : [{currentStatus}]");
			if (currentStatus != MusicPlayerStatusMachine_Status.MusicPlayer_PlayerPrepareCB
				&& currentStatus != MusicPlayerStatusMachine_Status.MusicPlayer_BtnPressed
				&& currentStatus != MusicPlayerStatusMachine_Status.Predecode_InitPlayerAsync
				&& currentStatus != MusicPlayerStatusMachine_Status.MusicPlayer_InitPlayerAsync)
			{
				return;
			}
			if (MCAppStatus.GetInstance().IsContentMusicPlayerExist || MCAppStatus.GetInstance().IsMusicPlayerAppExist ||
				MCAppStatus.GetInstance().IsSearchMusicPlayerExist)
			{
				MPMusicplayerStatusMachine.MusicPlayerChangeStatus(MusicPlayerStatusMachine_Action.InitPlayerAsync_Fail);
				EventMediator.Trigger("errorCB", errorType);
			}
			else
			{
				MPMusicplayerStatusMachine.MusicPlayerChangeStatus(MusicPlayerStatusMachine_Action.Predecode_InitPlayer_Error);
			}
		}

		/// <summary>
		/// start the update timer
		/// </summary>
		void startUpdateTimer()
		{
			// Uses a NUI timer whose Tick handler returns a bool; returning false ends further
			// ticks. An existing timer is restarted rather than recreated, so the handler is
			// attached only once.
			MCLogger.E("update timer every 500 milliseconds");
			if (timerUpdate != null)
			{
				MCLogger.E("timer exist, restart timer");
				timerUpdate.Start();
			}
			else
			{
				MCLogger.E("create a new timer");
				timerUpdate = new Timer(500);
				timerUpdate.Tick += this.updateCurrentPlayPos;
				timerUpdate.Start();
			}
		}

		/// <summary>
		/// stop the update timer
		/// </summary>
		void stopUpdateTimer()
		{
			MCLogger.E("Stop player Timer");
			if (timerUpdate != null)
			{
				// The timer is kept with its handler attached so startUpdateTimer can restart it.
				timerUpdate.Stop();
			}
			MCLogger.E("Stop player Timer end!");
		}

		/// <summary>
		/// dispose update timer
		/// </summary>
		void disposeUpdateTimer()
		{
			MCLogger.E("dispose timer");
			if (timerUpdate != null)
			{
				// The handler is detached before disposal and the field is nulled, so a later
				// startUpdateTimer creates a fresh timer.
				timerUpdate.Stop();
				timerUpdate.Tick -= this.updateCurrentPlayPos;
				timerUpdate.Dispose();
				timerUpdate = null;
			}
			MCLogger.E("dispose timer end!");
		}

		Timer timerUpdate;

		/// <summary>
		/// update current play position
		/// </summary>
		bool updateCurrentPlayPos(object source, EventArgs e)
		{
			MCLogger.E("updateCurrentPlayPos : to update current play pos");
			long rValue = 0;
			if (null == player)
			{
				MCLogger.E("null player when  get pos, return");
				return false;
			}

			try
			{
				// The position is read only in Ready, Playing or Paused; in other states, or on an
				// exception, rValue stays 0 and 0 is still broadcast. Example: a position of 83500
				// ms sets curValue to 83500, raises "UpdateCurtime" with 83500, and returns true
				// so ticking continues.
				if (player.State == PlayerState.Ready || player.State == PlayerState.Playing || player.State == PlayerState.Paused)
				{
					rValue = player.GetPlayPosition();//time in ms
				}
				else
				{
					MCLogger.E("Invalid status, can not get postion");
				}
			}
			catch (Exception ex)
			{
				MCLogger.E("get play position error : [" + ex.Message + "]");
			}

			curValue = (int)rValue;
			MCLogger.E($"... return rValue = [{rValue}], curValue = [{curValue}]");
			// A negative position returns false, which stops the timer ticking, and no update is
			// broadcast.
			if (curValue < 0)
			{
				MCLogger.E("...... invalid value, return");
				return false;
			}

			EventMediator.Trigger("UpdateCurtime", curValue);
			MCLogger.E("......updateCurrentPlayPos end");
			return true;
		}

		/// <summary>
		/// start play
		/// </summary>
		public void Start()
		{
			MCLogger.E("");

			if (null == player)
			{
				MCLogger.E("null player when start, return");
				return;
			}

			try
			{
				MCLogger.E($"... current status = [{player.State}]");
				// The player is started only from Ready or Paused. If it is already Playing, the
				// start is skipped but the status update and timer still run.
				if (player.State == PlayerState.Ready || player.State == PlayerState.Paused)
				{
					player.Start();
					MCLogger.E($"... after playing current status = [{player.State}]");
				}

				MCLogger.E($"after play current status = [{player.State}]");
				if (player.State == PlayerState.Playing)
				{
					// The status machine is advanced to play only when it is still in the prepare
					// callback status; other statuses are left untouched.
					if (MPMusicplayerStatusMachine.MusicPlayerGetCurrentStatus() == MusicPlayerStatusMachine_Status.MusicPlayer_PlayerPrepareCB)
					{
						MCLogger.I("play success, change to play status");
						MPMusicplayerStatusMachine.MusicPlayerChangeStatus(MusicPlayerStatusMachine_Action.MusicPlayer_Play);
					}
					startUpdateTimer();
				}
			}
			catch (Exception e)
			{
				MCLogger.E("start musicplayer exception error : [" + e.Message + "]");
			}
		}

		/// <summary>
		/// <set seek to some milliseconds />
		/// </summary>
		public async Task SetSeekToAsync(int pos)
		{
			MCLogger.E($"...... Seek to ... pos = [{pos}]");
			try
			{
				// The position is in milliseconds and the true argument requests an accurate seek.
				// A null player or a failed seek is caught and logged, and "seekcompleteCB" is
				// raised either way.
				await player.SetPlayPositionAsync(pos, true);
			}
			catch (Exception e)
			{
				MCLogger.E("...... Seek to some pos error = [" + e.Message + "]");
			}

			MCLogger.E($" set seek completely ... pos = [{pos}]");
			seekCompleteCB();
		}

		/// <summary>
		/// <seek complete callback/>
		/// </summary>
		void seekCompleteCB()
		{
			MCLogger.E(" To notify musicplayer");
			EventMediator.Trigger("seekcompleteCB", null);
		}

		/// <summary>
		/// get error type
		/// </summary>
		string getErrorType(Tizen.Multimedia.PlayerError eCode)
		{
			// Codes not listed below keep this default string, and several codes share one string,
			// for example both connection codes map to "NETWORK_DISCONNECTED".
			string errorType = "Default invalid state";
			MCLogger.E($"eCode = [{eCode}]");

			switch (eCode)
			{
				case PlayerError.NotSupportedFile:
				case PlayerError.NotSupportedAudioCodec:
				case PlayerError.NotSupportedVideoCodec:
				case PlayerError.NotSupportedSubtitle:
					errorType = "UNSUPPORTED_FORMAT";
					break;
				case PlayerError.BufferSpace:
					errorType = "BufferSpace";
					break;
				case PlayerError.ConnectionFailed:
				case PlayerError.ServiceDisconnected:
					errorType = "NETWORK_DISCONNECTED";
					break;
				case PlayerError.DrmNotPermitted:
					errorType = "DrmNotPermitted";
					break;
				case PlayerError.InvalidOperation:
					errorType = "InternalError";
					break;
				case PlayerError.InvalidState:
					errorType = "InvalidState";
					break;
				case PlayerError.InvalidUri:
					errorType = "InvalidUri";
					break;
				case PlayerError.NoSpaceOnDevice:
					errorType = "NoSpaceOnDevice";
					break;
				case PlayerError.NoSuchFile:
					errorType = "NoSuchFile";
					break;
				case PlayerError.SeekFailed:
					errorType = "SeekFailed";
					break;
				default:
					break;
			}
			return errorType;
		}



		/// <summary>
		/// <pause play />
		/// </summary>
		public void Pause()
		{
			MCLogger.E("... pause playing, to stop update timer first");
			if (null == player)
			{
				MCLogger.E("... null player when pause, return");
				return;
			}

			// The timer is stopped even when the player is not playing, but the Pause action is
			// sent to the status machine only after an actual pause from Playing.
			stopUpdateTimer();

			try
			{
				if (player.State == PlayerState.Playing)
				{
					MCLogger.E("to pause");
					player.Pause();
					MPMusicplayerStatusMachine.MusicPlayerChangeStatus(MusicPlayerStatusMachine_Action.Pause);
				}
				MCLogger.E($"... after pause  state = [{player.State}]");
			}
			catch (Exception e)
			{
				MCLogger.E("pause musicplayer exception error : [" + e.Message + "]");
			}
		}

		/// <summary>
		/// <Release player and unprepare />
		/// </summary>
		public void ReleasePlayer()
		{
			MCLogger.E("");
			if (null == player)
			{
				MCLogger.E("... null player when Release, return");
				return;
			}

			try
			{
				// Position and URL are saved into the static MCAppControl fields before teardown,
				// while CurValue still holds the last timer reading.
				MCAppControl.LastMusicPlayPos = CurValue;
				MCAppControl.LastUrl = CurUrl;
				MCLogger.E($"... release, LastMusicPlayPos : {MCAppControl.LastMusicPlayPos}, LastUrl :{MCAppControl.LastUrl}");

				//stop get playerposition timer
				disposeUpdateTimer();

				// The player is unprepared but not disposed, so SetUrl can reuse it; SetUrl
				// re-registers the handlers removed here.
				unRegisterCallbacks();

				if (player.State == PlayerState.Ready || player.State == PlayerState.Playing || player.State == PlayerState.Paused)
				{
					MCLogger.E("... valid status, to release player");
					player.Unprepare();
				}
			}
			catch (Exception e)
			{
				MCLogger.E("release player exception error : [" + e.Message + "]");
			}
		}

		/// <summary>
		/// resume play after pause or after usb disconnect
		/// </summary>
		public void Resume()
		{
			MCLogger.E("...");
			if (null == player)
			{
				MCLogger.E("... null player when resume, return");
				return;
			}

			// Since ReleasePlayer and errorCB leave the player Idle, Resume does nothing after
			// them until a new SetUrl prepares a source.
			if (player.State == PlayerState.Idle)
			{
				MCLogger.E("... idle state, return");
				return;
			}

			try//add try & catch for every API to avoid crash, impossible happen
			{
				MCLogger.E($"... resume current state = [{player.State}]");
				// Unlike Start, this path never touches the status machine; it only restarts the
				// timer when the player ends up Playing.
				if (player.State == PlayerState.Paused || player.State == PlayerState.Ready)
				{
					player.Start();
				}

				MCLogger.E($"... after resume current state = [{player.State}]");
				//if is playering by press continue play btn
				if (player.State == PlayerState.Playing)
				{
					MCLogger.E(" playing status, restart update time");
					startUpdateTimer();
				}
			}
			catch (Exception e)
			{
				MCLogger.E("Resume musicplayer exception error : [" + e.Message + "]");
			}
		}

		/// <summary>
		/// stop play
		/// </summary>
		public void Stop()
		{
			MCLogger.E("");
			if (null == player)
			{
				MCLogger.E("... null player when stop, return");
				return;
			}

			try
			{
				// Only Paused or Playing players are stopped, but the timer is stopped in every
				// state and kept for reuse rather than disposed.
				if (player.State == PlayerState.Paused || player.State == PlayerState.Playing)
				{
					MCLogger.E("... valid status, to stop playing");
					player.Stop();
				}
				stopUpdateTimer();
			}
			catch (Exception e)
			{
				MCLogger.E("Stop musicplayer exception error : [" + e.Message + "]");
			}
		}

		/// <summary>
		/// destroy the player, when app exit
		/// </summary>
		public void Destroy()
		{
			MCLogger.E("... unprepare and dispose player");
			// firstInit is cleared and the timer disposed even when there is no player, so a
			// following Initialize starts from scratch.
			firstInit = false;

			disposeUpdateTimer();

			if (null == player)
			{
				MCLogger.E("... null player, return");
				return;
			}
			try
			{
				unRegisterCallbacks();
				player.Unprepare();
				player.Dispose();
				player = null;
			}
			catch (Exception e)
			{
				MCLogger.E("Destroy musicplayer exception error : [" + e.Message + "]");
			}
		}

		/// <summary>
		/// get music file duration
		/// </summary>
		public int GetDuration()
		{
			int rValue = 0;
			MCLogger.E("");
			try
			{
				// There is no null check; a missing player throws inside the try and yields 0. A
				// negative duration is also clamped to 0.
				rValue = player.StreamInfo.GetDuration();
				MCLogger.E($"... duration : [{rValue}]");
				if (rValue < 0)
				{
					rValue = 0;
				}
			}
			catch (Exception e)
			{
				MCLogger.E("Get duration exception error : [" + e.Message + "]");
			}

			MCLogger.E($"... music file duration = [{rValue}]");
			return rValue;
		}

		/// <summary>
		/// prepare completed callback
		/// </summary>
		void playerPrepareCB()
		{
			Tracer.TraceValue(TraceLevel.Info, "MYCONTENTS:playerPrepareCB");
			MCLogger.E(" player is ready");
			MusicPlayerStatusMachine_Status machineStatus = MPMusicplayerStatusMachine.MusicPlayerGetCurrentStatus();
			MCLogger.E($" machineStatus = [{machineStatus}]");
			// A predecode preparation is first marked successful. The status is then re-read
			// below, so the check sees the value after this change.
			if (machineStatus == MusicPlayerStatusMachine_Status.Predecode_InitPlayerAsync)
			{
				MPMusicplayerStatusMachine.MusicPlayerChangeStatus(MusicPlayerStatusMachine_Action.InitPlayerAsync_Success);
			}
			string callAppName = MPMusicPlayerUtility.Instance.GetCalledAppName();
			MCLogger.E("callAppName :[" + callAppName + "]");
			// "prepareCB" is raised only when the content music player exists or the calling app
			// is one of the listed ids, and the status machine is not in the init error status.
			// Otherwise the prepared player is left waiting with no event.
			if (MCAppStatus.GetInstance().IsContentMusicPlayerExist || 
				callAppName == "org.tizen.browser" ||
				callAppName == "org.tizen.usb-launcher-tv" ||
				callAppName == "org.tizen.avcontrol-app" ||
				callAppName == "com.quavilor.tv.searchall")
			{
				MCLogger.E("music exist, check the status");
				if (MPMusicplayerStatusMachine.MusicPlayerGetCurrentStatus() != MusicPlayerStatusMachine_Status.MusicPlayer_InitPlayerError)
				{
					EventMediator.Trigger("prepareCB", null);
				}
			}
			else
				MCLogger.E("no player UI, in predecode status! ");
		}

		/// <summary>
		/// check whether seek availabel
		/// </summary>
		public bool IsSeekAvailabel()
		{
			MCLogger.E("");
			// A null player returns false, but an exception while reading the property leaves the
			// default of true.
			bool rValue = true;
			if (null == player)
			{
				MCLogger.E("null player , return");
				return false;
			}

			try
			{
				rValue = player.IsSeekAvailable;
			}
			catch (Exception e)
			{
				MCLogger.E("check seek available exception error : [" + e.Message + "]");
			}
			MCLogger.E($"check seek status ... ret = [{rValue}]");
			return rValue;
		}
	}
}
