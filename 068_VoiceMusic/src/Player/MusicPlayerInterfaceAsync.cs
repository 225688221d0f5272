/*
 * Wraps a blocking MusicPlayerInterface so that its public calls return at once. Each request
 * becomes a Cmd that is appended under a lock to a list, and a worker thread, woken by an
 * AutoResetEvent, runs the list in order. The worker is started by the first SetUri or Play(uri),
 * and Play, Pause, Seek and Stop are ignored until then. While playing, a one-second timer queues
 * position reads. Events from the worker and from the inner player are routed to the
 * SynchronizationContext captured at construction, where OnEvent keeps the cached state, position
 * and duration that the getters return.
 */
using System;
using System.Threading;
using System.Collections.Generic;
using System.Web;

using Tizen;
using Tizen.Applications;
using Tizen.Multimedia;
using Tizen.Multimedia.Remoting;

namespace VoiceMusic.Player
{
	//
	// 온라인 재생 Asynchronously
	//
	class MusicPlayerInterfaceAsync : IMusicPlayer
	{
		private const string VOICEMUSIC = "VOICEMUSIC";

		public event EventHandler<MusicPlayerEventArgs> notifyPlayerEvent;

		
		/// <summary>
		/// Captures the creating thread's SynchronizationContext so that events can later be raised
		/// there. The worker thread is created here but not started. Events from the inner player
		/// go through MpiPlayerEventHandler.
		/// </summary>
		public MusicPlayerInterfaceAsync()
		{
			Log.Info(VOICEMUSIC, "");
			m_mpi = new MusicPlayerInterface();
			m_mpi.notifyPlayerEvent += new EventHandler<MusicPlayerEventArgs>(MpiPlayerEventHandler);

			m_syncContext = SynchronizationContext.Current;
			m_playerState = PlayerState.NO_MEDIA;
			m_playingPosition = 0;
			m_getDurationCounter = 0;
			m_duration = 0;
			m_bMediaCompleted = false;

			m_thread = new Thread(threadFunc);
			m_bObjectInited = false;
		}

		//
		// Thread
		//

		private void threadFunc()
		{
			// Each wake-up drains the whole queue. Several Set calls before WaitOne returns
			// collapse into one wake, so a wake may handle several commands or find none. The loop
			// ends when handleCmdQueue returns false after CmdDestroy. An exception ends the
			// thread and stops the timer.
			Log.Info(VOICEMUSIC, "Player thread");

			try {
				Boolean bContinue = true;
				while(bContinue)
				{
					m_waitHandle.WaitOne();
					bContinue = handleCmdQueue();
				}
			} catch (Exception e) {
				Log.Warn(VOICEMUSIC, "exception:" + e);
				positionCheckTimerStop();
			}
		}

		private void positionCheckTimerStart()
		{
			Log.Info(VOICEMUSIC, "");
			positionCheckTimerStop();
			// First fires after 1000 ms and then every 1000 ms on a pool thread. Stopping any
			// earlier timer first keeps a single timer alive.
			m_positionCheckTimer = new Timer(PositionCheckTimer_Tick, null, 1000, 1000);
		}

		private void positionCheckTimerStop()
		{
			Log.Info(VOICEMUSIC, "");
			if (m_positionCheckTimer != null) {
				m_positionCheckTimer.Dispose();
				m_positionCheckTimer = null;
			}
		}

		//
		// Command
		//

		/// <summary>
		/// handleCmdQueue()
		/// </summary>
		private Boolean handleCmdQueue()
		{
			Boolean bNeedToNotifyPlayerState;
			Boolean bPlayerContinue = true;
			// The lock is held only to take the head of the list, so callers can keep queuing
			// while a command runs on the inner player.
			while (true)
			{
				bNeedToNotifyPlayerState = false;
				Cmd cmd;
				lock (m_cmdQueue)
				{
					if (m_cmdQueue.Count == 0) {
						Log.Debug(VOICEMUSIC, "Cmd queue empty");
						break;
					}

					cmd = m_cmdQueue[0];
					m_cmdQueue.RemoveAt(0);
				}

				Log.Info(VOICEMUSIC, "Handle new cmd, cmdType:" + cmd.cmdType);

				if (cmd.cmdType == CmdType.CmdSetUri)
				{
					// Cached position, duration and the completion flag are reset before new media
					// loads, so values from the previous track are not reported and position reads
					// resume.
					m_playingPosition = 0;
					m_getDurationCounter = 0;
					m_duration = 0;
					m_bMediaCompleted = false;
					CmdSetUri tcmd = cmd as CmdSetUri;
					if (tcmd != null) {
						m_mpi.SetUri(tcmd.uri, tcmd.cookie);
					}
					bNeedToNotifyPlayerState = true;
				}
				else if (cmd.cmdType == CmdType.CmdPlay)
				{
					m_mpi.Play();
					positionCheckTimerStart();
					bNeedToNotifyPlayerState = true;
				}
				else if (cmd.cmdType == CmdType.CmdPlayUri)
				{
					m_playingPosition = 0;
					m_getDurationCounter = 0;
					m_duration = 0;
					m_bMediaCompleted = false;
					CmdPlayUri tcmd = cmd as CmdPlayUri;
					if (tcmd != null) {
						m_mpi.Play(tcmd.uri, tcmd.cookie);
					}
					positionCheckTimerStart();
					bNeedToNotifyPlayerState = true;
				}
				else if (cmd.cmdType == CmdType.CmdPause)
				{
					m_mpi.Pause();
					bNeedToNotifyPlayerState = true;
				}
				else if (cmd.cmdType == CmdType.CmdSeek)
				{
					CmdSeek tcmd = cmd as CmdSeek;
					if (tcmd != null) {
						m_mpi.Seek(tcmd.position);
					}
					bNeedToNotifyPlayerState = true;
				}
				else if (cmd.cmdType == CmdType.CmdStop)
				{
					positionCheckTimerStop();
					m_mpi.Stop();
					bNeedToNotifyPlayerState = true;
				}
				else if (cmd.cmdType == CmdType.CmdReadPosition)
				{
					// Once OnEvent has seen end of media, ticks no longer read the position until
					// a new URI is set.
					if (!m_bMediaCompleted) {
						PlayerState playerState = PlayerState.NO_MEDIA;
						m_mpi.GetPlayerState(ref playerState);
						if (playerState == PlayerState.PLAYING 
								|| playerState == PlayerState.PAUSED)
						{
							long position = 0;
							m_mpi.GetPlayingPosition(ref position);
							m_playingPosition = position;

							// Duration is requested on each tick until it is first positive, and
							// the counter acts only as a zero or non-zero flag. For example, a
							// first tick that reads 0 retries on the next tick, and a later read
							// of 215000 is stored and sets the counter to 1.
							if(m_getDurationCounter == 0)
							{
								long duration = 0;

								m_mpi.GetDuration(ref duration);
								if (duration > 0)
								{
									m_duration = duration;
									m_getDurationCounter ++;
								}
							}
							
	
							MusicPlayerEventArgs ea = new MusicPlayerEventArgs();
							ea.Type = PlayerEventType.PLAYER_EVENT_POSITION;
							ea.State = playerState;
							OnEventFromThread(ea);
						}
					}
				}
				else if (cmd.cmdType == CmdType.CmdDestroy)
				{
					// Leaves without a state event and returns false, which ends threadFunc's
					// loop. Commands queued after this one are not run.
					m_mpi.Destroy();
					bPlayerContinue = false;
					break;
				}

				/*
				 * Notify player state if cmd queue is empty after execute cmd
				 */
				Boolean bCmdQueueEmpty = false;
				lock (m_cmdQueue)
				{
					bCmdQueueEmpty = m_cmdQueue.Count == 0;
				}

				// State is reported only when nothing is pending, so a burst such as Play then
				// Pause yields one final state event. Position reads never set the flag.
				if (bCmdQueueEmpty && bNeedToNotifyPlayerState)
				{
					PlayerState playerState = PlayerState.NO_MEDIA;
					m_mpi.GetPlayerState(ref playerState);

					MusicPlayerEventArgs ea = new MusicPlayerEventArgs();
					ea.Type = PlayerEventType.PLAYER_EVENT_STATE;
					ea.State = playerState;
					OnEventFromThread(ea);
				}
			}

			return bPlayerContinue;
		}

		private void addCmdQueue(Cmd cmd)
		{
			//log
			Log.Debug(VOICEMUSIC, "cmd:" + cmd.cmdType);

			/*
			 * Add command to queue
			 */
			lock (m_cmdQueue)
			{
				// Set is called under the same lock as Add, so every added command is followed by
				// a signal.
				m_cmdQueue.Add(cmd);
				m_waitHandle.Set();
			}
		}

		/// <summary>
		/// handleInit()
		/// 
		///  Not object init yet, init it.
		///  Object init request is created by the thread which is different from the thread which 
		///  create this object.
		///  So async thread should be initlaized after the first request is received
		///  after object creation.
		///
		/// </summary>
		private void handleInit()
		{
			if(m_bObjectInited)
			{
				return;
			}

			if (!m_thread.IsAlive) {
				m_thread.Start();
			}
			m_bObjectInited = true;
		}

		/// <summary>
		/// Tracing Tizen.Multimedia.Remoting.Player.SetUri(string uri, string cookie = "")
		/// </summary>
		public PlayerResult SetUri(string uri, string cookie = "")
		{
			/*
			 * Async Port, 2017.03.03
			 */
			PlayerResult ret = new PlayerResult();
			handleInit();

			// TRANSITIONING is reported synchronously before queuing, and the real state arrives
			// later from the worker. The returned PlayerResult is a fresh default whatever the
			// command's outcome.
			SetAndNotifyTransitioning();

			CmdSetUri cmd = new CmdSetUri();
			cmd.uri = uri;
			cmd.cookie = cookie;
			addCmdQueue(cmd);

			return ret;
		}

		public PlayerResult Play()
		{
			// Needs the worker to have been started by SetUri or Play(uri).
			if(!m_bObjectInited)
			{
				Log.Warn(VOICEMUSIC, "Object is not inited, request ignored");
				return new PlayerResult();
			}
			
			/*
			 * Async Port, 2017.03.03
			 */
			SetAndNotifyTransitioning();

			Cmd cmd = new Cmd();
			cmd.cmdType = CmdType.CmdPlay;
			addCmdQueue(cmd);

			return new PlayerResult();
		}

		public PlayerResult Play(string uri, string cookie = "")
		{
			/*
			 * Async Port, 2017.03.03
			 */
			PlayerResult ret = new PlayerResult();
			handleInit();

			SetAndNotifyTransitioning();

			CmdPlayUri cmd = new CmdPlayUri();
			cmd.uri = uri;
			cmd.cookie = cookie;
			addCmdQueue(cmd);

			return ret;
		}

		public PlayerResult Pause()
		{
			if(!m_bObjectInited)
			{
				Log.Warn(VOICEMUSIC, "Object is not inited, request ignored");
				return new PlayerResult();
			}

			/*
			 * Async Port, 2017.03.03
			 */
			SetAndNotifyTransitioning();

			Cmd cmd = new Cmd();
			cmd.cmdType = CmdType.CmdPause;
			addCmdQueue(cmd);

			return new PlayerResult();
		}

		public PlayerResult Seek(long position)
		{
			if(!m_bObjectInited)
			{
				Log.Warn(VOICEMUSIC, "Object is not inited, request ignored");
				return new PlayerResult();
			}
			
			/*
			 * Async Port, 2017.03.03
			 */
			SetAndNotifyTransitioning();

			CmdSeek cmd = new CmdSeek();
			cmd.position = position;
			addCmdQueue(cmd);

			return new PlayerResult();
		}

		public PlayerResult Stop()
		{
			if(!m_bObjectInited)
			{
				Log.Warn(VOICEMUSIC, "Object is not inited, request ignored");
				return new PlayerResult();
			}
			
			/*
			 * Async Port, 2017.03.03
			 */
			SetAndNotifyTransitioning();

			Cmd cmd = new Cmd();
			cmd.cmdType = CmdType.CmdStop;
			addCmdQueue(cmd);

			return new PlayerResult();
		}

		public PlayerResult GetPlayerState(ref PlayerState playerState)
		{
			// The getters return cached values filled in by the worker and OnEvent, and never call
			// the inner player.
			playerState = m_playerState;
			Log.Debug(VOICEMUSIC, "playerState:" + playerState);
			return new PlayerResult();
		}

		public PlayerResult GetPlayingPosition(ref long position)
		{
			position = m_playingPosition;
			Log.Debug(VOICEMUSIC, "position:" + position);
			return new PlayerResult();
		}

		public PlayerResult GetDuration(ref long duration)
		{
			duration = m_duration;
			Log.Debug(VOICEMUSIC, "duration:" + duration);
			return new PlayerResult();
		}

		//
		// Event
		//

		/// <summary>
		/// SetAndNotifyTransitioning()
		/// SetAndNotifyPause() is sent before Pause() finished.
		/// Otherwise "play -> stop -> pause" can cause wrong "playing" state, becase play, pause are all async interface.
		/// </summary>
		private void SetAndNotifyTransitioning()
		{
			m_playerState = PlayerState.TRANSITIONING;

			MusicPlayerEventArgs ea = new MusicPlayerEventArgs();
			ea.Type = PlayerEventType.PLAYER_EVENT_STATE;
			ea.State = m_playerState;
			OnEvent(ea);
		}

		private void OnEvent(MusicPlayerEventArgs ea)
		{
			try
			{
				// Every outgoing event is stamped with the cached position and duration.
				ea.Position = m_playingPosition;
				ea.Duration = m_duration;
				if(ea.EndOfMedia)
				{
					Log.Info(VOICEMUSIC, "ea.EndOfMedia");
					m_bMediaCompleted = true;
				}

				/*
				 * m_playerState state should change only the whole cmd queue is executuded.
				 * Asynchronously getting and setting is considered only for debug info.
				 */
				lock (m_cmdQueue)
				{
					// While commands are pending, m_playerState keeps the TRANSITIONING set by the
					// caller, but the event is still forwarded. For example, with Stop still
					// queued, a PLAYING event from the inner player leaves the cached state as
					// TRANSITIONING.
					if (m_cmdQueue.Count == 0)
					{
						m_playerState = ea.State;
					}
				}

				notifyPlayerEvent?.Invoke(this, ea);
			}
			catch(Exception e)
			{
				Log.Warn(VOICEMUSIC, "exception:" + e);
			}
		}

		/// <summary>
		/// OnEventFromThread
		///
		/// This is for internal usage only.
		/// Log can't be used. Because current player is created from MediaModule thread in main process.
		/// But internal thread is in child process.
		/// If log function is called in internal player thaed, it will cause vconf daemon exit and our applicaiton in trouble.
		/// 
		/// </summary>
		private void OnEventFromThread(MusicPlayerEventArgs ea)
		{
			// Raises directly when already on the captured context, and otherwise posts OnEvent to
			// it.
			if (m_syncContext != SynchronizationContext.Current)
			{
				m_syncContext.Post(obj => {
					OnEvent(ea);
				}, null);
			}
			else
			{
				OnEvent(ea);
			}
		}

		private void MpiPlayerEventHandler(object sender, MusicPlayerEventArgs ea)
		{
			// Inner player events can arrive on other threads, so they take the same route to the
			// captured context as worker events.
			if (m_syncContext != SynchronizationContext.Current)
			{
				m_syncContext.Post(obj => {
					OnEvent(ea);
				}, null);
			}
			else
			{
				OnEvent(ea);
			}
		}

		private void PositionCheckTimer_Tick(Object state)
		{
			// Only queues the read, so all calls to the inner player stay on the worker thread.
			Cmd cmd = new Cmd();
			cmd.cmdType = CmdType.CmdReadPosition;
			addCmdQueue(cmd);
		}

		public PlayerResult Destroy()
		{
			Log.Info(VOICEMUSIC, "m_bObjectInited:" + m_bObjectInited);
			
			if (m_bObjectInited)
			{
				Cmd cmd = new Cmd();
				cmd.cmdType = CmdType.CmdDestroy;
				addCmdQueue(cmd);
				
				// Blocks the caller until the worker has run every command up to and including
				// CmdDestroy.
				m_thread.Join();
				
				m_bObjectInited = false;
			}
			
			Log.Info(VOICEMUSIC, "");

			return new PlayerResult();
		}


		//
		// member variables
		//
		private MusicPlayerInterface m_mpi;

		private SynchronizationContext m_syncContext;
		private PlayerState m_playerState;
		private long m_playingPosition;
		private int m_getDurationCounter;
		private long m_duration;
		private Boolean m_bMediaCompleted;

		/// <summary>
		/// As onefunction passed to timer, and asynchronous call clear, no lock is required
		/// </summary>
		private Timer m_positionCheckTimer;
		private AutoResetEvent m_waitHandle = new AutoResetEvent(false);

		/// <summary>
		/// FIFO command list, guarded by locking the list itself. OnEvent uses the same lock to
		/// test whether it is empty.
		/// </summary>
		private List<Cmd> m_cmdQueue = new List<Cmd>();

		private enum CmdType
		{
			CmdSetUri,
			CmdPlay,
			CmdPlayUri,
			CmdPause,
			CmdSeek,
			CmdStop,
			CmdReadPosition,
			CmdDestroy,
		};

		/// <summary>
		/// A plain Cmd carries the payload-free commands: Play, Pause, Stop, ReadPosition and
		/// Destroy. Subclasses set their own cmdType in their constructors, and handleCmdQueue
		/// branches on it before casting with as.
		/// </summary>
		private class Cmd
		{
			public CmdType cmdType;
		};

		private class CmdSetUri : Cmd
		{
			public String uri;
			public String cookie;

			public CmdSetUri()
			{
				cmdType = CmdType.CmdSetUri;
			}
		};

		private class CmdPlayUri : Cmd
		{
			public String uri;
			public String cookie;

			public CmdPlayUri()
			{
				cmdType = CmdType.CmdPlayUri;
			}
		};

		private class CmdSeek : Cmd
		{
			public long position;
			public CmdSeek()
			{
				cmdType = CmdType.CmdSeek;
			}
		};
		
		private Thread m_thread;
		private Boolean m_bObjectInited;
	}
}
