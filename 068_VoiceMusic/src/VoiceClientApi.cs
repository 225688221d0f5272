/*
 * Two helpers for the voice client. One sends text to a fixed voice-client application through an
 * app-control launch request under the nlg_request key. The other initializes the voice control
 * client and reads its current language.
 */
using System;
using Tizen;
using Tizen.Applications;
using Tizen.Uix.VoiceControl;

namespace VoiceMusic
{
	public class VoiceClientApi
	{
		public static void RequestNlg(string nlgText)
		{
			try
			{ 
				Log.Info("VOICEMUSIC", "nlgText:" + nlgText);
				AppControl appControl = new AppControl();

				appControl.ApplicationId = "org.tizen.voice-client";
				appControl.ExtraData.Add("nlg_request", nlgText);
				AppControl.SendLaunchRequest(appControl);
				Log.Debug("VOICEMUSIC", "done");
			}
			catch (Exception e)
			{
				Log.Warn("VOICEMUSIC", "exception:" + e);
			}

		}

		public static string GetBixbyLanguage()
		{
			// Stays empty if initialization or the read throws.
			string bixbyLanguage = "";
			try
			{ 
				VoiceControlClient.Initialize();
				bixbyLanguage = VoiceControlClient.CurrentLanguage;
				Log.Info("VOICEMUSIC", "bixbyLanguage:" + bixbyLanguage);
			}
			catch (Exception e)
			{
				Log.Warn("VOICEMUSIC", "exception:" + e);
			}

			return bixbyLanguage;
		}
	}
}
