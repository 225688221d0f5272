/*
 * Forwards text-to-speech calls to one TtsWrapper instance held in a static field, so Init, Play,
 * Stop and Deinitialize from any caller act on the same wrapper. PlayLongerTTS cuts long text into
 * pieces at word boundaries and plays each piece with the continue flag set.
 */
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.Flux.SAF;
using Tizen.TV.System;
using System;

namespace ContentsBrowser.Common
{
    public class CBTtsWrapper
    {
        private static TtsWrapper ttsWrapper = TtsWrapper.GetInstance();

        public CBTtsWrapper()
        {
        }

        public static void Init()
        {
            FSLogger.InfoC("[CBHome]", 9999999, 9999999, 9999999, 9999999, 9999999, null, null, null, null, null, 9999999.0, 9999999.0, 9999999.0, 9999999.0, 9999999.0, "Init", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.ContentsBrowser-0.0.1/ContentsBrowser.Common/CBTtsWrapper.cs", 17);
            ttsWrapper.Init();
        }

        public static void Deinitialize()
        {
            ttsWrapper.Deinitialize();
        }

        public static void Play(string voiceText, bool isContinued=false)
        {
            ttsWrapper.Play(voiceText, isContinued);
        }

        /// <summary>
        /// Splits text longer than a per-language limit at the last space in each window. The limit
        /// is 1900 characters, or 600 when the language setting contains "KR". For example, 2500
        /// characters with a space at index 1850 play as characters 0 to 1849, then the 650
        /// characters from 1850 on, which start with that space. Text at or under the limit plays
        /// as one piece. voiceText must not be null, since its length is read outside any try.
        /// </summary>
        public static void PlayLongerTTS(string voiceText)
        {
            int startIndex = 0;
            int splitEndIndex = 0;
            int maxLength = 1900;
            string language = Vconf.GetString("db/menu_widget/language");
            if (!string.IsNullOrEmpty(language) && language.Contains("KR"))
            {
                maxLength = 600;
            }
            string tempVoiceText = "";
            while (voiceText.Length - startIndex > maxLength)
            {
                try
                {
                    // LastIndexOf searches only the window, so the index it returns is relative
                    // and is shifted by startIndex below. A result of -1 or 0 means there is no
                    // usable space.
                    splitEndIndex = voiceText.Substring(startIndex, maxLength).LastIndexOf(' ');
                    if (splitEndIndex > 0)
                    {
                        splitEndIndex += startIndex;
                    }
                    else
                    {
                        // When the window has no space after its first character, the text is
                        // hard-cut at exactly maxLength characters.
                        splitEndIndex = startIndex + maxLength;
                    }
                }
                catch (Exception ex)
                {
                    FSLogger.ErrorC("[CBHome] exception = %s1", 9999999, 9999999, 9999999, 9999999, 9999999, ex.Message, null, null, null, null, 9999999.0, 9999999.0, 9999999.0, 9999999.0, 9999999.0, "PlayLongerTTS", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.ContentsBrowser-0.0.1/ContentsBrowser.Common/CBTtsWrapper.cs", 57);
                    // On failure the loop stops, and everything from startIndex on is played below
                    // as a single piece, even if it exceeds the limit.
                    break;
                }
                FSLogger.InfoC("[CBHome] splitEndIndex: %d1", splitEndIndex, 9999999, 9999999, 9999999, 9999999, null, null, null, null, null, 9999999.0, 9999999.0, 9999999.0, 9999999.0, 9999999.0, "PlayLongerTTS", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.ContentsBrowser-0.0.1/ContentsBrowser.Common/CBTtsWrapper.cs", 60);
                try
                {
                    tempVoiceText = voiceText.Substring(startIndex, splitEndIndex - startIndex);
                    FSLogger.InfoC("[CBHome] tempVoiceText: %s1", 9999999, 9999999, 9999999, 9999999, 9999999, tempVoiceText, null, null, null, null, 9999999.0, 9999999.0, 9999999.0, 9999999.0, 9999999.0, "PlayLongerTTS", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.ContentsBrowser-0.0.1/ContentsBrowser.Common/CBTtsWrapper.cs", 64);
                    ttsWrapper.Play(tempVoiceText, true);
                    // Advancing to the split point makes each next window start at the space that
                    // ended the previous piece.
                    startIndex = splitEndIndex;
                }
                catch (Exception ex)
                {
                    FSLogger.ErrorC("[CBHome] exception = %s1", 9999999, 9999999, 9999999, 9999999, 9999999, ex.Message, null, null, null, null, 9999999.0, 9999999.0, 9999999.0, 9999999.0, 9999999.0, "PlayLongerTTS", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.ContentsBrowser-0.0.1/ContentsBrowser.Common/CBTtsWrapper.cs", 71);
                    break;
                }
            }
            // The final piece is always played, even when it is empty because voiceText was empty.
            tempVoiceText = voiceText.Substring(startIndex);
            try
            {
                ttsWrapper.Play(tempVoiceText, true);
            }
            catch (Exception ex2)
            {
                FSLogger.ErrorC("[CBHome] exception = %s1", 9999999, 9999999, 9999999, 9999999, 9999999, ex2.Message, null, null, null, null, 9999999.0, 9999999.0, 9999999.0, 9999999.0, 9999999.0, "PlayLongerTTS", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.ContentsBrowser-0.0.1/ContentsBrowser.Common/CBTtsWrapper.cs", 83);
            }
        }

        public static void Stop()
        {
            ttsWrapper.Stop();
        }
    }
}
