/*
 * Tracks which single TV mode object the app is in and swaps it as system signals arrive.
 * Initialize subscribes to home-screen, MusicFlex, ambient and power-off events, then queries the
 * system to pick a starting mode. Each event handler may call SetMode, which either builds a new
 * mode object through StartMode or re-initialises the current one. The shared static m_currentMode
 * answers the play queries and raises start, end and mode events, which are relayed unchanged
 * through this class's static events. Destroy detaches the same handlers that Initialize attached.
 */
using System;
using Tizen.TV.System.Manager;

namespace VoiceMusic
{
    // This class report mode event of app's current state
    class TvModeManager
    {
        /// <summary>
        /// Starts as a plain TvMode so that the queries and handlers have an object to call before
        /// the first mode change; StartMode replaces it.
        /// </summary>
        static private TvMode m_currentMode = new TvMode();
        /// <summary>
        /// Once set by IgnoreModeChangeEvent, the home-screen, MusicFlex and ambient handlers
        /// return early; nothing in this class sets it back to false.
        /// </summary>
        static private bool m_bIgnoreModeChangeEvent = false;

        public static void Initialize()
        {
            Tizen.Log.Info("VOICEMUSIC", "");

            FirstScreen.FirstScreenStateEvent += OnFirstScreenStateEvent;
            FirstScreen.EdenShowStatusEvent += OnEdenShowStatusEvent;
            MusicFlex.MusicFlexEvent += OnMusicFlexEvent;
            AmbientModeApi.AmbientModeEvent += OnAmbientModeEvent;
            Deviced.EnteringPowerOff += OnEnteringPowerOff;

            // Runs after the handlers are attached, so the starting mode comes from a direct query
            // rather than waiting for the next event.
            UpdateToActualTvMode();
        }

        public static void Destroy() 
        {
             FirstScreen.FirstScreenStateEvent -= OnFirstScreenStateEvent;
            FirstScreen.EdenShowStatusEvent -= OnEdenShowStatusEvent;
            MusicFlex.MusicFlexEvent -= OnMusicFlexEvent;
            AmbientModeApi.AmbientModeEvent -= OnAmbientModeEvent;
            Deviced.EnteringPowerOff -= OnEnteringPowerOff;

            // Going through SetMode destroys the current mode object and leaves a plain TvMode in
            // its place, unless the current one already reports Unknown, in which case it is only
            // re-initialised.
            SetMode(TvMode.TvModeEnum.Unknown);
        }

        public static TvMode.TvModeEnum GetActualTvMode()
        {
            TvMode.TvModeEnum tvModeE = TvMode.TvModeEnum.Unknown; 

            // Checks run in priority order and the first active feature wins: AoV, then Luxo light
            // home, then ambient, then MusicFlex, and TV when none is active. For example, with
            // ambient and MusicFlex both active the result is Ambient. FullHomeMenu is never
            // returned, since it is entered only through home-screen events.
            if (AovMode.IsAovActive())
            {
                tvModeE = TvMode.TvModeEnum.AoV;
            }
            else if (Luxo.IsLightHomeOn()) 
            {
                tvModeE = TvMode.TvModeEnum.LuxoLightHome;
            }
            else if (AmbientModeApi.IsAmbientMode())
            {
                tvModeE = TvMode.TvModeEnum.Ambient;
            }
            else if (MusicFlex.IsMusicFlexActive())
            {
                tvModeE = TvMode.TvModeEnum.MusicFlex;
            }
            else
            {
                tvModeE = TvMode.TvModeEnum.TV;
            }
            return tvModeE;
        }

        public static void SetMode(TvMode.TvModeEnum tvMode)
        {
            Tizen.Log.Info("VOICEMUSIC", "tvMode:" + tvMode.ToString());

            // Switching to a different mode builds a new mode object; asking for the current mode
            // keeps the object and calls ReInit on it, so its Destroy is not called.
            if (tvMode != m_currentMode.GetTvModeEnum())
            {
                StartMode(tvMode);
            }
            else
            {
                Tizen.Log.Info("VOICEMUSIC", "Already right mode");
                m_currentMode.ReInit();
            }
        }

        // TV state does not transit to actual state immediately
        // ex)eden screen does not show immediately  
        // To find quickly the actual state, It check the query API
        public static void UpdateToActualTvMode()
        {
            Tizen.Log.Info("VOICEMUSIC", "");

            TvMode.TvModeEnum actualTvMode = TvModeManager.GetActualTvMode();
            Tizen.Log.Info("VOICEMUSIC", "actualTvMode:" + actualTvMode.ToString() + "  currentTvMode:" + m_currentMode.GetTvModeEnum().ToString());
            // Only a differing mode reaches SetMode here, so the ReInit path is not taken from
            // this method. Because GetActualTvMode never returns FullHomeMenu, calling this while
            // in FullHomeMenu with nothing else active moves the app to TV.
            if (actualTvMode != m_currentMode.GetTvModeEnum())
            {
                TvModeManager.SetMode(actualTvMode);
            }
        }
       
        private static void StartMode(TvMode.TvModeEnum tvMode)
        {
            // The outgoing object is destroyed before its replacement is created, so this method
            // never leaves two mode objects live at once.
            if (m_currentMode != null)
            {
                m_currentMode.Destroy();
                m_currentMode = null;
            }

            Tizen.Log.Info("VOICEMUSIC", "tvMode:" + tvMode.ToString());

            if (tvMode == TvMode.TvModeEnum.Ambient)
            {
                m_currentMode = new TvModeAmbient();
            }
            else if (tvMode == TvMode.TvModeEnum.MusicFlex)
            {
                m_currentMode = new TvModeMusicFlex();
            }
            else if (tvMode == TvMode.TvModeEnum.FullHomeMenu)
            {
                m_currentMode = new TvModeFullHomeMenu();
            }
            else if (tvMode == TvMode.TvModeEnum.AoV)
            {
                m_currentMode = new TvModeAov();
            }
            else if (tvMode == TvMode.TvModeEnum.LuxoLightHome)
            {
                m_currentMode = new TvModeLuxoLightHome();
            }
            else
            {
                // Enum values without a dedicated subclass, such as TV and Unknown, fall through
                // to a plain TvMode.
                m_currentMode = new TvMode();
            }
            // Each new object gets these hooks so its start, end and mode events reach this
            // class's listeners through the handler and send methods below.
            m_currentMode.StartModeEvent += OnStartModeEvent;
            m_currentMode.EndModeEvent += OnEndModeEvent;
            m_currentMode.ModeEvent += OnModeEvent;
        }

        public static TvMode.TvModeEnum GetTvModeEnum()
        {
            TvMode.TvModeEnum tvModeE = m_currentMode.GetTvModeEnum();
            Tizen.Log.Debug("VOICEMUSIC", "tvModeE:" + tvModeE.ToString());
            return tvModeE;
        }

        public static TvMode GetTvMode()
        {
            return m_currentMode;
        }

        public static bool IsReadyToPlay()
        {
            return m_currentMode.IsReadyToPlay();
        }

        public static bool PrepareForPlay()
        {
            return m_currentMode.PrepareForPlay();
        }

        public static void IgnoreModeChangeEvent()
        {
            Tizen.Log.Info("VOICEMUSIC", "");
            // A one-way switch: afterwards mode changes from home-screen, MusicFlex and ambient
            // events are skipped, while power-off still reaches the current mode.
            m_bIgnoreModeChangeEvent = true;
        }

        //---------------Event for Mode ------------------

        public static event EventHandler<TvMode.TvModeEventArgs> StartModeEvent;
        public static event EventHandler<TvMode.TvModeEventArgs> EndModeEvent;
        public static event EventHandler<TvMode.TvModeEventArgs> ModeEvent;

        static void OnStartModeEvent(object sender, TvMode.TvModeEventArgs ea)
        {
            SendStartModeEvent(sender, ea);
        }

        static void OnEndModeEvent(object sender, TvMode.TvModeEventArgs ea)
        {
            SendEndModeEvent(sender, ea);
        }

        static void OnModeEvent(object sender, TvMode.TvModeEventArgs ea)
        {
            SendModeEvent(sender, ea); //notice upper layer
        }

        static void SendStartModeEvent(object sender, TvMode.TvModeEventArgs ea)
        {
            Tizen.Log.Info("VOICEMUSIC", "");
            // The null check skips the call when no listener is attached; the mode object's sender
            // and arguments pass through unchanged.
            if (StartModeEvent != null)
            {
                TvModeManager.StartModeEvent(sender, ea);
            }
        }

        static void SendEndModeEvent(object sender, TvMode.TvModeEventArgs ea)
        {
            Tizen.Log.Info("VOICEMUSIC", "");
            if (EndModeEvent != null)
            {
                TvModeManager.EndModeEvent(sender, ea);
            }
        }

        static void SendModeEvent(object sender, TvMode.TvModeEventArgs ea)
        {
            Tizen.Log.Info("VOICEMUSIC", "");
            if (ModeEvent != null)
            {
                TvModeManager.ModeEvent(sender, ea);
            }
        }

        static void OnFirstScreenStateEvent(object sender, FirstScreen.FirstScreenStateEventArgs ea)
        {
            Tizen.Log.Info("VOICEMUSIC", ea?.ToString() ?? "");

            if (m_bIgnoreModeChangeEvent == true)
            {
                Tizen.Log.Info("VOICEMUSIC", "event ignored");
                return;
            }

            // While AoV is active, a full home menu does not replace it.
            if (m_currentMode.GetTvModeEnum() == TvMode.TvModeEnum.AoV)
            {
                Tizen.Log.Info("VOICEMUSIC", "Because current mode Aov, event ignored");
                return;
            }

            if (ea.ShowStatus == FirstScreen.ShowStatus.Full && ea.IsVisible == true)
            {
                SetMode(TvMode.TvModeEnum.FullHomeMenu);
                // SetMode runs first so the start event comes from the object now in place; if the
                // app was already in FullHomeMenu the object is only re-initialised and the start
                // event is still sent again.
                m_currentMode.SendStartModeEvent();
            }
        }

        static void OnEdenShowStatusEvent(object sender, FirstScreen.FirstScreenStateEventArgs ea)
        {

            Tizen.Log.Info("VOICEMUSIC", ea?.ToString() ?? "");

            if (m_bIgnoreModeChangeEvent == true)
            {
                Tizen.Log.Info("VOICEMUSIC", "event ignored");
                return;
            }

            // Same reaction as the first-screen handler but without the AoV check, so a full,
            // visible Eden screen switches to FullHomeMenu even from AoV.
            if (ea.ShowStatus == FirstScreen.ShowStatus.Full && ea.IsVisible == true)
            {
                SetMode(TvMode.TvModeEnum.FullHomeMenu);
                m_currentMode.SendStartModeEvent();
            }
        }

        static void OnMusicFlexEvent(object sender, MusicFlex.MusicFlexEventArgs ea)
        {
            Tizen.Log.Info("VOICEMUSIC", ea?.ToString() ?? "");

            if (m_bIgnoreModeChangeEvent == true)
            {
                Tizen.Log.Info("VOICEMUSIC", "event ignored");
                return;
            }

            // Returning early keeps an existing MusicFlex mode object intact; that object
            // subscribes to MusicFlex events itself and handles pause and reactivation.
            if (m_currentMode.GetTvModeEnum() == TvMode.TvModeEnum.MusicFlex)
            {
                Tizen.Log.Info("VOICEMUSIC", "Already proper mode");
                return;
            }

            // Only Active triggers a switch; other MusicFlex states leave the current mode
            // unchanged here.
            if (ea.State == MusicFlex.MusicFlexStateEnum.Active)
            {
                SetMode(TvMode.TvModeEnum.MusicFlex);
                m_currentMode.SendStartModeEvent();
            }
      
        }

        static void OnAmbientModeEvent(object sender, AmbientModeApi.AmbientEventArgs ea)
        {
            Tizen.Log.Info("VOICEMUSIC", ea?.ToString() ?? "");

            if (m_bIgnoreModeChangeEvent == true)
            {
                Tizen.Log.Info("VOICEMUSIC", "event ignored");
                return;
            }

            if (m_currentMode.GetTvModeEnum() == TvMode.TvModeEnum.AoV)
            {
                Tizen.Log.Info("VOICEMUSIC", "Because current mode Aov, event ignored");
                return;
            }

            // Only the Started state switches to Ambient; other ambient states are ignored here.
            if (ea.State == AmbientModeApi.AmbientStateEnum.Started)
            {
                SetMode(TvMode.TvModeEnum.Ambient);
                m_currentMode.SendStartModeEvent();
            }
        }

        static void OnEnteringPowerOff(object sender, PowerOffEventArgs ea)
        {
            // The guard keeps a failure in the current mode's handling from propagating back into
            // the power-off notification and logs it as a warning instead. This handler ignores
            // the IgnoreModeChangeEvent flag and never changes mode.
            try
            {
                Tizen.Log.Info("VOICEMUSIC", "Reason:" + ea.Reason.ToString() + "  OffType:" + ea.OffType.ToString());
                m_currentMode.SendModeEvent(TvMode.EventTypeEnum.PowerOff);
            }
            catch (Exception e)
            {
                Tizen.Log.Warn("VOICEMUSIC", "exception:" + e);
            }

        }

    }

}
