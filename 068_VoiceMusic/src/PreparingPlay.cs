/*
 * Tracks whether a play request was already made: IsFirstTime is true until AlreadyRequested is
 * called, and false from then on.
 */
using NUI = Tizen.NUI;
using Tizen;

namespace VoiceMusic {
    public class PreparingPlay {
        private bool m_alreadyRequested;

        public PreparingPlay() {
        }
        public bool IsFirstTime() {
            return !m_alreadyRequested;
        }
        public void AlreadyRequested() {
            Log.Info("VOICEMUSIC", "");
            m_alreadyRequested = true;
        }
    }
}
