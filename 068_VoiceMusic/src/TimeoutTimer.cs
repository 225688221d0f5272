/*
 * Wraps a one-shot System.Threading.Timer that raises TimeoutEvent once after a delay in
 * milliseconds. Start arms it, Stop disarms it, and the thread-pool callback posts the work to the
 * SynchronizationContext captured at construction, so handlers run in the constructing thread's
 * context. m_bRunning tracks whether the timer is armed and is cleared by Stop, by Destroy, or
 * when the timeout fires.
 */
using System;
using Tizen;
using System.Threading;

namespace VoiceMusic
{
	public class TimeoutTimer
	{
		private const string PackageName = "VOICEMUSIC";

		private Timer m_timer;
		private int m_timeout;
		private string m_info;
		private bool m_bRunning;
		private SynchronizationContext m_syncContext = null;

		public event EventHandler TimeoutEvent;

		public TimeoutTimer(int timeout, string name = "")
		{
			Init(timeout, name);
		}

		public TimeoutTimer(string name = "")
		{
			Init(-1, name);
		}

		private void Init(int timeout, string name = "")
		{
			// Created without a due time, so the timer stays idle until Start calls Change.
			m_timer = new Timer (TimerCallback);

			m_timeout = timeout;
			if (string.IsNullOrEmpty (name))
				m_info = "";
			else
				m_info = "name:" + name + "  ";
			m_bRunning = false;
			// Captured on the constructing thread; TimerCallback posts through it to bring the
			// timeout back to that context.
			m_syncContext = SynchronizationContext.Current;
		}

		public void Destroy()
		{
			m_timer.Dispose ();
			m_timer = null;
			m_bRunning = false;
		}

		public void Start()
		{
			Log.Info (PackageName, m_info + "m_timeout:" + m_timeout.ToString ());
			// A period of Timeout.Infinite makes the timer fire once. The name-only constructor
			// stores -1, which equals Timeout.Infinite, so nothing fires until Start(int) supplies
			// a delay.
			m_timer.Change (m_timeout, Timeout.Infinite);
			m_bRunning = true;
		}

		public void Start(int timeout)
		{
			m_timeout = timeout;
			Log.Info (PackageName, m_info + "m_timeout:" + m_timeout.ToString ());
			m_timer.Change (m_timeout, Timeout.Infinite);
			m_bRunning = true;
		}

		public void Stop()
		{
			Log.Info (PackageName, m_info);
			m_timer.Change (Timeout.Infinite, Timeout.Infinite);
			m_bRunning = false;
		}

		public bool IsRunning()
		{
			return m_bRunning;
		}

		private void TimerCallback(object state)
		{
			try {
				// The timer thread only posts here; the flag update and the event run later
				// through the captured context.
				m_syncContext.Post(delegate (object o) {
					OnTimerTimeout();
				}, null);
			} catch (Exception ex) {
				Log.Warn (PackageName, m_info + "exception:" + ex);
			}
		}

		private void OnTimerTimeout()
		{
			try {
				Log.Info (PackageName, m_info + "m_timeout:" + m_timeout.ToString ());
				// Cleared before the event is raised, so a handler that calls Start again leaves
				// the timer marked as running.
				m_bRunning = false;
				if (TimeoutEvent != null)
					TimeoutEvent (this, new EventArgs ());
			} catch (Exception ex) {
				Log.Warn (PackageName, m_info + "exception:" + ex);
			}
		}
	}
}
