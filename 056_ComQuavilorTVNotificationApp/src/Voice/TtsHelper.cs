/*
 * Builds the spoken text for a notification and passes it to TTSPlayer. The class is a singleton
 * only for playback. BuildVoiceText is static and can be called without the instance.
 */
using System.Collections.Generic;
using Tizen.NUI;
using Com.Quavilor.TV.NotificationApp.Models;

namespace Com.Quavilor.TV.NotificationApp.Voice
{
    /// <summary>The voice guide: reads texts aloud through the TV's text-to-speech.</summary>
    internal class TtsHelper
    {
        public static TtsHelper Instance { get; } = new TtsHelper();

        private TtsHelper()
        {
        }

        public void PlayVoiceGuide(string text)
        {
            // Null and empty texts are dropped, which covers the empty result BuildVoiceText gives
            // for a null notification.
            if (string.IsNullOrEmpty(text))
            {
                return;
            }
            TTSPlayer.Instance.Play(text);
        }

        /// <summary>What to read of a notification: its title, description and focused button, comma separated.</summary>
        public static string BuildVoiceText(NotificationInfo info, int focusedButton)
        {
            if (info == null)
            {
                return string.Empty;
            }
            var parts = new List<string>();
            if (!string.IsNullOrEmpty(info.TitleText))
            {
                parts.Add(info.TitleText);
            }
            if (!string.IsNullOrEmpty(info.DescriptionText))
            {
                parts.Add(info.DescriptionText);
            }
            // The indexing matches the banner buttons: an index below ButtonNum names a
            // notification button, and any other index reads the Close text. For example, title
            // "A", an empty description and focusedButton equal to ButtonNum give "A,<Close
            // text>".
            var button = focusedButton < info.ButtonNum ? info.GetBtnText(focusedButton) : NotificationAppTextResources.Resources.COM_SID_CLOSE;
            if (!string.IsNullOrEmpty(button))
            {
                parts.Add(button);
            }
            // Empty parts are left out, and the parts are joined by a comma with no space.
            return string.Join(",", parts);
        }
    }
}
