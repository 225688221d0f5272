/*
 * Speaks accessibility guidance through one shared TTS player, and only while the accessibility
 * TTS setting is on. The player is obtained lazily on the first call that will speak, and the
 * setting is read again on every call through SystemConfigUtil. The first PlayTTS after start
 * speaks a long app guide followed by the given text. WorkmodeTTS builds a guide for one of two
 * work-mode tabs.
 */
using System;
using System.Diagnostics;
using Tizen.NUI;

namespace com.quavilor.tv.sybezo
{
    internal static class TTSController
    {
        /// <summary>
        /// Created on first use by PlayTTS or WorkmodeTTS and reused afterwards.
        /// </summary>
        private static TTSPlayer ttsPlayer = null;
        /// <summary>
        /// Public and static, so other code can set it back to true to make the next PlayTTS speak
        /// the full guide again; PlayTTS clears it when it plays the guide.
        /// </summary>
        public static bool isFirstTTS = true;

        /// <summary>
        /// First tts should be started with general guide text
        /// </summary>
        private static void PlayFirstTTS(string buttonText)
        {
            // Cleared before the text is built, so only one call gets the guide; relies on
            // ttsPlayer already being set, which PlayTTS does before calling this.
            isFirstTTS = false;
            string guideText = Text.Resources.APPNAME_GUIDE_BODY_QUAVILOR_DEX + ", ";
            guideText += String.Format(ResourceSybeZo.GetSID(ResourceSybeZo.SIDType.LAUNCH_DEX_MOBILE), Text.Resources.APPNAME_GUIDE_BODY_QUAVILOR_DEX) + ", ";
            guideText += String.Format(ResourceSybeZo.GetSID(ResourceSybeZo.SIDType.ONCE_CONNECTED), Text.Resources.APPNAME_GUIDE_BODY_QUAVILOR_DEX) + " " + String.Format(Text.Resources.COM_SID_RA_MIX_CAJUN_TO_LEARN_MORE_SUPPORTED_VISIT_URL_ABBR_IMG, Text.Resources.APPNAME_GUIDE_BODY_QUAVILOR_DEX, ResourceSybeZo.DEX_URL)+", ";
            guideText += String.Format(Text.Resources.COM_SID_RA_MIX_CAJUN_DRAG_DOWN_STATUS_NOTI_P_TAP, Text.Resources.IDS_ST_BUTTON2_NOTIFICATION_PANEL, Text.Resources.APPNAME_GUIDE_BODY_QUAVILOR_DEX) + ", ";
            guideText += ResourceSybeZo.GetSID(ResourceSybeZo.SIDType.TAP_DEVICE)+ ", ";
            guideText += ResourceSybeZo.GetGuideTextDeviceName() + ", ";
            // The caller's text is spoken last, after the guide parts joined by commas.
            guideText += buttonText;

            Logger.Debug("PlayFirstTTS : " + guideText);
            ttsPlayer.Play(guideText);
        }
		/// <summary>
		/// tts message
		/// </summary>
		public static void PlayTTS(string text)
		{
			Logger.Debug("PlayTTS : " + text);
			if (IsTtsOn())
			{
				if (ttsPlayer == null)
				{
					ttsPlayer = TTSPlayer.Get(TTSPlayer.TTSMode.Default);
				}

				// Only the first call that actually speaks goes through the guide; calls made
				// while TTS is off do not use up the first-time guide, because this check sits
				// inside the IsTtsOn branch.
				if (isFirstTTS)
				{
					PlayFirstTTS(text);
				}
				else
				{
					ttsPlayer.Play(text);
				}
			}
		}

		/// <summary>
		/// tts worsmode page
		/// </summary>
		public static void WorkmodeTTS(int tabidx)
		{
			Logger.Debug("WorkmodeTTS idx : " + tabidx);
			// Only tabs 0 and 1 are accepted because every text array below has two entries; for
			// example, tabidx 2 or -1 returns without speaking.
			if (tabidx < 0 || 2 <= tabidx)
				return;

			// Unlike PlayTTS, this never plays the first-time guide and leaves isFirstTTS
			// unchanged.
			if (IsTtsOn())
			{
				if (ttsPlayer == null)
				{
					ttsPlayer = TTSPlayer.Get(TTSPlayer.TTSMode.Default);
				}

				// Entries at index 0 go with the COM_SID_WIRELESS mode name, and entries at index
				// 1 go with COM_SID_WIRED.
				string[] modesName = { Text.Resources.COM_SID_WIRELESS, Text.Resources.COM_SID_WIRED };
				string[] guideTexInfoTo = { string.Format(ResourceSybeZo.GetSID(ResourceSybeZo.SIDType.LAUNCH_DEX_MOBILE), Text.Resources.APPNAME_GUIDE_BODY_QUAVILOR_DEX), String.Format(Text.Resources.COM_SID_WORKSPACE_MIX_CCDEC_CONNECT_MOBILE_DEVICE_CABLE, Text.Resources.COM_SID_SMNT_CASEP_USB_C) };
				string[] guideTextMobile = { String.Format(ResourceSybeZo.GetSID(ResourceSybeZo.SIDType.ONCE_CONNECTED), Text.Resources.APPNAME_GUIDE_BODY_QUAVILOR_DEX) + ", " + String.Format(Text.Resources.COM_SID_RA_MIX_CAJUN_TO_LEARN_MORE_SUPPORTED_VISIT_URL_ABBR_IMG, Text.Resources.APPNAME_GUIDE_BODY_QUAVILOR_DEX, ResourceSybeZo.DEX_URL) + ", ", String.Format(ResourceSybeZo.GetSID(ResourceSybeZo.SIDType.CONNECT_YOUR), Text.Resources.APPNAME_GUIDE_BODY_QUAVILOR_DEX, Text.Resources.COM_SID_SMNT_CASEP_USB_C) + ", " + ResourceSybeZo.GetSID(ResourceSybeZo.SIDType.YOU_CAN_CONTROL) };
				string[] guideTextTv = { String.Format(Text.Resources.COM_SID_RA_MIX_CAJUN_DRAG_DOWN_STATUS_NOTI_P_TAP, Text.Resources.IDS_ST_BUTTON2_NOTIFICATION_PANEL, Text.Resources.APPNAME_GUIDE_BODY_QUAVILOR_DEX) + ", ", String.Format(Text.Resources.TV_SID_WS_CDMAR_CONNECT_SLIM_FIT_CAMERA_OPERATES_AUTO_DEX_MODE) + "*" + String.Format(Text.Resources.TV_SID_WS_CDMAR_SOME_VIDEO_CALL_APP_NOT_SUPPORTED) };
				// The second tab has empty entries here and in the next array, yet each entry
				// still gets ", " appended below.
				string[] guideTextTapDevice = { ResourceSybeZo.GetSID(ResourceSybeZo.SIDType.TAP_DEVICE)+", ", "" };
				string[] guiddeTextDeviceName = { ResourceSybeZo.GetGuideTextDeviceName() + ", ", "" };
				string guideText = Text.Resources.APPNAME_GUIDE_BODY_QUAVILOR_DEX + ", ";

				// The tab's mode name is spoken only when ResourceSybeZo.USB_C_DP_ALT is set.
				if (ResourceSybeZo.USB_C_DP_ALT)
				{
					guideText += modesName[tabidx] + ", ";
				}
				guideText += guideTexInfoTo[tabidx] + ", ";
				guideText += guideTextMobile[tabidx] + ", ";
				guideText += guideTextTv[tabidx] + ", ";
				guideText += guideTextTapDevice[tabidx] + ", ";
				guideText += guiddeTextDeviceName[tabidx] + ", ";

				Logger.Debug("WorkmodeTTS : " + guideText);
				ttsPlayer.Play(guideText);
			}
		}

		/// <summary>
		/// Reads the setting on every call, so turning TTS on or off takes effect at the next call
		/// without a restart.
		/// </summary>
		public static bool IsTtsOn()
		{
			SystemConfigUtil.Instance.GetStateOfTTS(out bool isOn);
			Logger.Info("Accessibility tts setting: " + isOn.ToString());
			return isOn;
		}
	}
}
