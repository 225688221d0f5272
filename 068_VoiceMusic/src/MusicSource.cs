/*
 * Abstract base for a music source. It holds a source mode and a CP id, both fixed at
 * construction. It has one virtual handler per incoming event, such as keys, app exit, UI, search
 * results, sign-in and popups. Except for ProcessNLGDoneEvent, each handler here only logs an
 * error, so a derived source must override every event it handles. A derived source signals that
 * it should be destroyed by calling SendRequestSourceDestroy, which raises notifySourceDestroy.
 */
using System;
using Tizen;

namespace VoiceMusic {
    // MusicSource represents left side of 3 sources.
    public abstract class MusicSource {
        public enum SourceMode {
            NONE,
            NATIVE,
            WEBAPP,
            UI,         // MUSIC_PLAYER_REMOTE
            AGENT,      // MUSIC_PLAYER and (IS_NOT_REMEDIED||AGENT_LAUNCH)
            YOUTUBE
        }

        /// <summary>
        /// Starts with no subscribers; raised only from SendRequestSourceDestroy, with this source
        /// as sender and empty args.
        /// </summary>
        public event EventHandler notifySourceDestroy = null;

        private SourceMode m_sourceMode;
        public SourceMode GetSourceMode() {
            return m_sourceMode;
        }

        private CPId m_cpId;
        public CPId GetCpId() {
            return m_cpId;
        }

        /// <summary>
        /// Both values go into private fields with no setters, so they stay fixed for the lifetime
        /// of the source.
        /// </summary>
        public MusicSource(SourceMode sourceMode, CPId cpId) {
            Log.Info("VOICEMUSIC", "sourceMode:" + sourceMode.ToString() +
                                      "  cpId:" + cpId.ToString());
            m_sourceMode = sourceMode;
            m_cpId = cpId;
        }

        /// <summary>
        /// The null-conditional call makes raising with no subscribers a no-op rather than a
        /// NullReferenceException.
        /// </summary>
        protected virtual void SendRequestSourceDestroy()
        {
            notifySourceDestroy?.Invoke(this, EventArgs.Empty);
        }

        // by myself
        public virtual void Destroy() {
            Log.Error("VOICEMUSIC", "\nNot implemented!");
        }
        // request by QS
        public virtual void RequestDestroy() {
            Log.Error("VOICEMUSIC", "\nNot implemented!");
        }
        /// <summary>
        /// Stamps the new args with this source's CP id, so NLG requests report the source that
        /// built them.
        /// </summary>
        public NlgArgs PrepareNlgArgs(NLGType nlgType) {
            return new NlgArgs(nlgType) { CurrentCpId = GetCpId() };
        }
        public virtual void StopAgent()
        {
            Log.Error("VOICEMUSIC", "\nNot implemented!");
        }
        public virtual void StopPlayer() {
            Log.Error("VOICEMUSIC", "\nNot implemented!");
        }

        /// <summary>
        /// The base versions of these handlers only log an error, so a derived source that does not
        /// override one ignores that event.
        /// </summary>
        public virtual void ProcessKeyEvent(object sender, KeyEventArgs s) {
            Log.Error("VOICEMUSIC", "\nNot implemented!");
        }
        public virtual void ProcessAppExitEvent(object sender, EventArgs ea) {
            Log.Error("VOICEMUSIC", "\nNot implemented!");
        }
        public virtual void ProcessReadyToPlay(object sender, EventArgs ea) {
            Log.Error("VOICEMUSIC", "\nNot implemented!");
        }
        public virtual void ProcessInitialEvent(object sender, MusicEventArgs s, bool ReadyToPlay) {
            Log.Error("VOICEMUSIC", "\nNot implemented!");
        }
        public virtual void ProcessInitialUiEvent(object sender, UIEventArgs s, bool ReadyToPlay) {
            Log.Error("VOICEMUSIC", "\nNot implemented!");
        }
        public virtual void ProcessUIEvent(object sender, UIEventArgs s) {
            Log.Error("VOICEMUSIC", "\nNot implemented!");
        }
        public virtual void ProcessStopMusicPlayer(object sender, EventArgs e) {
            Log.Error("VOICEMUSIC", "\nNot implemented!");
        }
        public virtual void ProcessSearchMusicResult(object sender, SearchMusicResultEventArgs msrEa) {
            Log.Error("VOICEMUSIC", "\nNot implemented!");
        }
        public virtual void ProcessSigninEvent(object sender, SigninEventArgs signinEvent) {
            Log.Error("VOICEMUSIC", "\nNot implemented!");
        }
        public virtual void RequestNlg(NLGType nlgType) {
            Log.Error("VOICEMUSIC", "\nNot implemented!");
        }
        /// <summary>
        /// Unlike the other defaults, this logs at info level, so a source that does not override
        /// it treats NLG completion as a normal no-op.
        /// </summary>
        public virtual void ProcessNLGDoneEvent(NLGType nlgType) {
            Log.Info("VOICEMUSIC", "nlgType:" + nlgType.ToString());
        }

        public virtual void ProcessShowPopup(object sender, PopupUI.PopupTypeEnum popupType) {
            Log.Error("VOICEMUSIC", "\nNot implemented!");
        }
        public virtual void ProcessPopupEvent(object sender, PopupUI.PopupEventArgs popupEvent) {
            Log.Error("VOICEMUSIC", "\nNot implemented!");
        }
    }
}
