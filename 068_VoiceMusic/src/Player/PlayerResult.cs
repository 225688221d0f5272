/*
 * Wraps the result of a player call. A new result counts as a success with error code 0.
 * SetMmError stores a native error code and sets Success from it, and AsString turns the stored
 * code into text through MMPlayerApi.
 */
using Capi = Interop.MMPlayerLib;
using NMM = Tizen.Multimedia;

namespace VoiceMusic.Player
{
    public class PlayerResult
    {
        public bool Success { get; set; }
        public string Message { get; set; }
        /// <summary>
        /// Holds the raw code last passed to SetMmError; 0 means no error.
        /// </summary>
        private int m_mmError;

        public PlayerResult()
        {
            Success = true;
            m_mmError = 0;
        }

        /// <summary>
        /// Success becomes true only for code 0, so any nonzero code, for example -1, marks the
        /// result as failed.
        /// </summary>
        internal void SetMmError(int mmError)
        {
            m_mmError = mmError;
            // Success also has a public setter, so if it is set directly it need not match the
            // stored code.
            Success = (m_mmError == 0);
        }

        public bool IsSuccess() { return Success; }

        public string AsString()
        {
            return MMPlayerApi.MakeReturnString(m_mmError);
        }
    }
}
