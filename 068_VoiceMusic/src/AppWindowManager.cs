/*
 * Static helpers over the single NUI window that change focus acceptance and window type only when
 * the requested value differs, and raise the window.
 */
using System;
using Tizen.NUI;
using Log = Tizen.Log;

namespace VoiceMusic
{
	internal class AppWindowManager
	{
		/// <summary>
		/// Cached focus state, starting true; SetAppFocus compares against this cache, not the
		/// window, so the first call with true does nothing.
		/// </summary>
		private static bool m_currentAppFocus = true;

		public static void SetAppFocus(bool bFocus)
		{
			Log.Info("VOICEMUSIC", $"m_currentAppFocus:{m_currentAppFocus}  bFocus:{bFocus}");
			if(m_currentAppFocus != bFocus)
			{
				Window.Instance.SetAcceptFocus(bFocus);
				m_currentAppFocus = bFocus;
				return;
			}

			Log.Debug("VOICEMUSIC", $"Same value - ignored");
		}

		public static void SetAppWindowType(WindowType windowType)
		{
			// The type is read from the live window each time, so a change made elsewhere is still
			// seen.
			WindowType currentWndType = Window.Instance.Type;
			Log.Info("VOICEMUSIC", $"current:{currentWndType}  windowType:{windowType}");
			if(currentWndType != windowType)
			{
				Window.Instance.Type = windowType;
				return;
			}

			Log.Debug("VOICEMUSIC", $"Same value - ignored");
		}

		public static void RaiseWindow()
		{
			Log.Info("VOICEMUSIC", "");
			Window.Instance.Raise();
		}
	}
}
