/*
 * Writes the app's run status and music playing state to system keys. The playing state is also
 * cached in a static field, which answers GetPlayingState and suppresses duplicate writes.
 */
using Tizen;
using Tizen.TV.System.Information;
using Tizen.TV.System;

namespace VoiceMusic
{

	public class VoiceMusicState
	{
		public enum PlayingState
		{
			Empty,
			Stopped,
			Playing, //music is playing. Not launch state
			Paused,
		}

		const SystemSettingsKey VoiceMusicAppStatusVconf = SystemSettingsKey.MemoryVoiceAppMusicState;

		static PlayingState m_currentPlayingState = PlayingState.Empty;

		public static void SetAppStatus(AppStatus appStatus)
		{
			string appStatusStr = "";
			switch (appStatus)
			{
				case AppStatus.Running:
					appStatusStr = "Running";
					break;
				case AppStatus.Stopped:
					appStatusStr = "Stopped";
					break;
				// Any other status is logged and then written as an empty string.
				default:
					Log.Error("VOICEMUSIC", "Unknown value! appStatus:" + appStatus);
					break;
			}
			Log.Info("VOICEMUSIC", "appStatus:" + appStatus + "  vconf value:" + appStatusStr);
			Tizen.TV.System.Information.SystemSettings.SetValueString(VoiceMusicAppStatusVconf, appStatusStr);

		}


		public static void SetPlayingState(PlayingState playingState)
		{
			// The enum name itself, for example Playing, is the value that gets stored.
			string playingStateStr = playingState.ToString() ?? "";
			Log.Info("VOICEMUSIC", "value:" + playingStateStr);

			// Setting the same state twice only logs; for example, Paused followed by Paused
			// writes the key once. The cache is updated before the write, so a failed write is not
			// retried by setting the same state again.
			if (playingState != m_currentPlayingState)
			{
				m_currentPlayingState = playingState;
				UpdatePlayingStateVconf(playingStateStr);
			}
		}

		public static PlayingState GetPlayingState()
		{
			return m_currentPlayingState;
		}

		private static void UpdatePlayingStateVconf(string value)
		{
			string playingStateKey = "memory/voiceassistant-music/playing_state";
			try
			{
				VconfErrorType result = (VconfErrorType)Vconf.SetString(playingStateKey, value);
				if (result != VconfErrorType.None)
				{
					Log.Warn("VOICEMUSIC", "Failed to update playingStateKey:" + playingStateKey + "  result:" + result);
				}
				else
				{
					Log.Warn("VOICEMUSIC", "Updated value:" + value);
				}
			}
			catch (System.Exception e)
			{
				Log.Warn("VOICEMUSIC", "exception:" + e);
			}
		}
	}
}
