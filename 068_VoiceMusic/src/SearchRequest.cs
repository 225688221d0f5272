/*
 * Holds the latest request state and at most one deferred action. An action set while the state is
 * Unknown runs at once. Otherwise it waits until UpdateRequestState receives AllowToProcess, which
 * runs and clears it, or PendingUriSupported, which discards it.
 */
using System;
using NUI = Tizen.NUI;
using Tizen;

namespace VoiceMusic {
    public class SearchRequest {
        private MusicEventArgs.RequestStateEnum m_requestState;
        private Action m_action;

        /// <summary>
        /// Returns true for every AllowToProcess update, even when no action was stored; Unknown
        /// and other states keep any stored action. Example: set action a during
        /// PendingUriSupported, then AllowToProcess runs a and returns true; a second
        /// AllowToProcess runs nothing.
        /// </summary>
        public bool UpdateRequestState(MusicEventArgs.RequestStateEnum requestState) {
            Log.Info("VOICEMUSIC", "requestState:" + requestState.ToString());
            m_requestState = requestState;
            bool bExecutedPendingAction = false;
            switch (m_requestState) {
                case MusicEventArgs.RequestStateEnum.PendingUriSupported: {
                    Log.Info("VOICEMUSIC", "drop pending action");
                    m_action = null;
                    break;
                }
                case MusicEventArgs.RequestStateEnum.AllowToProcess: {
                    Log.Info("VOICEMUSIC", "execute pending action");
                    m_action?.Invoke();
                    m_action = null;
                    bExecutedPendingAction = true;
                    break;
                }
                case MusicEventArgs.RequestStateEnum.Unknown:
                    break;
                default:
                    break;
            }
            return bExecutedPendingAction;
        }
        public bool IsInitial() {
            return m_requestState == MusicEventArgs.RequestStateEnum.PendingUriSupported ||
                    m_requestState == MusicEventArgs.RequestStateEnum.Unknown;
        }
        public bool IsPendingNotSupported() {
            return m_requestState == MusicEventArgs.RequestStateEnum.Unknown;
        }
        public bool IsPending() {
            return m_requestState == MusicEventArgs.RequestStateEnum.AllowToProcess;
        }

        // https://en.wikipedia.org/wiki/Command_pattern#C#_example
        public void SetPendingAction(Action action) {
            Log.Info("VOICEMUSIC", "requestState:" + m_requestState.ToString());
            // A second call before the state changes replaces the earlier action without running
            // it.
            m_action = action;
            if (IsPendingNotSupported()) {
                m_action?.Invoke();
                m_action = null;
            }
        }

    }
}
