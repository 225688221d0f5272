/*
 * Speaks text through a single shared Tizen TTS client in screen-reader mode. Play stores text in
 * one of two pending slots and restarts a 100 ms one-shot timer; its tick stops current speech for
 * replacement text, queues the text and starts playback. The client is prepared only while the
 * accessibility TTS vconf key is on: state-change events mark readiness and flush pending text,
 * and a key-change callback prepares or unprepares the client. A static flag records whether
 * nothing has been played since it was last reset.
 */
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using TV = Tizen.TV;
using System.Runtime.InteropServices;

namespace Com.Quavilor.TV.ArtApp.UI
{
	internal class TTSControl
	{
		public static TTSControl Instance { get; } = new TTSControl();
		/// <summary>
		/// Cleared by the first Play that runs while TTS is on;
		/// NotifyAmbientScreenStateChangedToNone sets it again.
		/// </summary>
		static bool isFirstPlayTTS = true;

		private Tizen.Uix.Tts.TtsClient client;

		private Timer timerPlay = null;
		private string strRead = null;
		private string strAppend = null;
		/// <summary>
		/// Set once the client reaches Ready or Unavailable; until then each tick leaves the
		/// pending text in place.
		/// </summary>
		private bool flagReady = false;

		private readonly uint timerDelay = 100;

		private TTSControl()
		{
			try {
				ArtLog.E($"tts create s");

				client = new Tizen.Uix.Tts.TtsClient();
				client.StateChanged += (obj, arg) => {
					ArtLog.E($"TTS changed : {arg.Previous} -> {arg.Current}");
					if (arg.Current == Tizen.Uix.Tts.State.Ready ||
						arg.Current == Tizen.Uix.Tts.State.Unavailable) {
						// Unavailable also counts here, so pending text still gets a tick, which
						// then logs and drops it.
						flagReady = true;
						if (DataManagement.VconfKeyUtil.IsTTSOn()) {
							PlayTimer();
						}
					} else if (arg.Current == Tizen.Uix.Tts.State.Created) {
						// Reaching Created again, as after Unprepare, re-prepares only while TTS
						// is on.
						if (DataManagement.VconfKeyUtil.IsTTSOn()) {
							client.Prepare();
						}
					}
				};


				client.CurrentMode = Tizen.Uix.Tts.Mode.Screenreader;
				PrepareTTSClient();
				ArtLog.E($"tts create e");
			} catch (Exception e) {
				ArtLog.E($"exception : {e}");
			}

			// Registered outside the try, so the key is watched even if client setup threw.
			Tizen.TV.System.Vconf.NotifyKeyChanged("db/setting/accessibility/tts", new Tizen.TV.System.Vconf.VconfCallBack(OnTTSChanged), IntPtr.Zero);
		}

		public bool IsLandingScreenTTS()
		{
			ArtLog.I(string.Format("FirstPlayTTS : {0}", isFirstPlayTTS));
			return isFirstPlayTTS;
		}

		public void NotifyAmbientScreenStateChangedToNone()
		{
			isFirstPlayTTS = true;
		}

		/// <summary>
		/// With append, the text fills the append slot, otherwise the replacement slot; a second
		/// call before the tick overwrites the earlier text in that slot.
		/// </summary>
		public void Play(string content, bool append = false)
		{
			ArtLog.E($"play1 {content} {append}");
			if (DataManagement.VconfKeyUtil.IsTTSOn() == false) {
				return;
			}

			if (isFirstPlayTTS == true) {
				ArtLog.I("Change FirstPlayTTS to false");
				isFirstPlayTTS = false;
			}

			if (append) {
				strAppend = content;
			} else {
				strRead = content;
			}

			PlayTimer();
		}

		/// <summary>
		/// Each call discards any pending timer, so calls within 100 ms of each other collapse into
		/// one tick.
		/// </summary>
		private void PlayTimer()
		{
			if (timerPlay != null) {
				timerPlay.Stop();
				timerPlay.Dispose();
				timerPlay = null;
			}

			timerPlay = new Timer(timerDelay);
			timerPlay.Tick += OnPlayTimerTick;
			timerPlay.Start();
		}

		private bool OnPlayTimerTick(object source, Timer.TickEventArgs args)
		{
			try {
				ArtLog.E("timer tick " + strRead + " " + strAppend);

				if (strRead == null &&
					strAppend == null) {
					throw new Exception("nothing to read");
				}

				// Text kept here is spoken later, when the Ready state event restarts the timer.
				if (flagReady == false) {
					throw new Exception("not initialized");
				}

				ArtLog.I("curr state : " + client.CurrentState);
				if (client.CurrentState == Tizen.Uix.Tts.State.Unavailable) {
					throw new Exception("Unavailable!");
				}

				if (strRead != null) {
					// Replacement text interrupts speech that is playing or paused, while appended
					// text is queued behind it.
					if (client.CurrentState == Tizen.Uix.Tts.State.Playing
						|| client.CurrentState == Tizen.Uix.Tts.State.Paused
						) {
						// need to stop
						ArtLog.E("need to stop!");
						client.Stop();
					}

					client.AddText(strRead, null, 0, 0);
					strRead = null;
				}

				if (strAppend != null) {
					client.AddText(strAppend, null, 0, 0);
					strAppend = null;
				}

                // Play is skipped while already playing, so queued text follows the current
                // speech.
                if (client.CurrentState != Tizen.Uix.Tts.State.Playing) {
					client.Play();
				}

			} catch (Exception e) {
				ArtLog.E($"fail {e}");
			}

			if (timerPlay != null) {
				timerPlay.Dispose();
				timerPlay = null;
			}

			// Returning false stops the timer after one tick.
			return false;
		}

		private void OnTTSChanged(IntPtr node, IntPtr userData)
		{
			Tizen.TV.System.VconfKeyNode keyNode = (Tizen.TV.System.VconfKeyNode)Marshal.PtrToStructure(node, typeof(Tizen.TV.System.VconfKeyNode));
			string keyName = Marshal.PtrToStringAnsi(keyNode.keyname);
			int intVal = keyNode.intValue;

			ArtLog.I(String.Format("Key: {0} Value: {1}", keyName, intVal));

			// A value of 1 prepares the client, 0 unprepares it, and any other value is ignored.
			if (intVal == 1) {
				PrepareTTSClient();
			} else if (intVal == 0) {
				UnPrepareTTSClient();
			}
		}

		private void PrepareTTSClient()
		{
			try {
				// Prepare is attempted only from Created; any other state is just logged.
				if (client.CurrentState == Tizen.Uix.Tts.State.Created) {
					ArtLog.I("Prepare TTSClient");
					client.Prepare();
				} else{
					ArtLog.E($"client is not created state. current : {client.CurrentState}");
				}
			} catch (Exception e) {
				ArtLog.E(e.ToString());
			}
		}

		private void UnPrepareTTSClient()
		{
			try {
				// Unprepare is attempted only from Ready, so a client that is Playing is left as
				// it is.
				if (client.CurrentState == Tizen.Uix.Tts.State.Ready) {
					ArtLog.I("Unprepare TTSClient");
					client.Unprepare();
				} else{
					ArtLog.E($"client is not ready state. current : {client.CurrentState}");
				}
			} catch (Exception e) {
				ArtLog.E(e.ToString());
			}
		}
	}
}
