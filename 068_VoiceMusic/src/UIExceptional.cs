/*
 * Tracks the MusicFlexToAmbient and AmbientToMusicFlex transitions with two static flags. During
 * the first transition, three keys are grabbed exclusively for this window until it finishes. Each
 * Starting call sets its flag, the matching Finished call clears it, and the Is methods report it.
 */
using System.Collections.Generic;
using Tizen;
using Tizen.NUI;
using Tizen.TV.FLUX;

namespace VoiceMusic
{
    class UIExceptional
    {
        private const string LOG_TAG = "VOICEMUSIC";

        private static bool m_bMusicFlexToAmbient = false;
        private static bool m_bAmbientToMusicFlex = false;

        /// <summary>
        /// Builds a fresh list on each call with the same entries, so the grab and ungrab calls
        /// always name the same keys and modes.
        /// </summary>
        private static List<KeyValuePair<string, TVKeyGrabModes>> getKeyGrabList()
        {
            return new List<KeyValuePair<string, TVKeyGrabModes>>
            {
                KeyValuePair.Create("XF86Netflix",  TVKeyGrabModes.EXCLUSIVE),
                KeyValuePair.Create("XF86Amazon",   TVKeyGrabModes.EXCLUSIVE),
                KeyValuePair.Create("XF86WWW",      TVKeyGrabModes.EXCLUSIVE),
            };
        }

        public static void MusicFlexToAmbientStarting()
        {
            Log.Info(LOG_TAG, "");
            TVWindow.GrabKeyList(Window.Instance, getKeyGrabList());
            m_bMusicFlexToAmbient = true;
        }

        public static void MusicFlexToAmbientFinished()
        {
            // Ungrabs only after a matching Starting call, so a repeated or stray Finished call
            // does nothing.
            if (m_bMusicFlexToAmbient == true)
            {
                Log.Info(LOG_TAG, "");
                TVWindow.UnGrabKeyList(Window.Instance, getKeyGrabList());
                m_bMusicFlexToAmbient = false;
            }
        }
        
        public static bool IsMusicFlexToAmbientTransition()
        {
            return m_bMusicFlexToAmbient;
        }

        /// <summary>
        /// Unlike the other transition, this one only sets its flag and grabs no keys.
        /// </summary>
        public static void AmbientToMusicFlexStarting()
        {
            Log.Info(LOG_TAG, "");
            m_bAmbientToMusicFlex = true;
        }

        public static void AmbientToMusicFlexFinished()
        {
            Log.Info(LOG_TAG, "");
            m_bAmbientToMusicFlex = false;
        }

        public static bool IsAmbientToMusicFlexTransition()
        {
            return m_bAmbientToMusicFlex;
        }
    }
}
