/*
 * Base class for a TV mode that keeps the mode fixed at construction and raises start, end and
 * general mode events. The public Send methods build a TvModeEventArgs stamped with this mode and
 * raise it with this instance as sender. Subclasses can override the virtual readiness,
 * preparation, destroy and reinit hooks, which by default report success or only log. Subclasses
 * can also call the protected overloads to raise events with their own sender and arguments.
 */
using System;
using Log = Tizen.Log;

namespace VoiceMusic
{
    internal class TvMode
    {
        #region event
        public event EventHandler<TvModeEventArgs> StartModeEvent;
        public event EventHandler<TvModeEventArgs> EndModeEvent;

        public event EventHandler<TvModeEventArgs> ModeEvent;

        /// <summary>
        /// Event payload naming the mode and, for general mode events, what happened.
        /// </summary>
        public class TvModeEventArgs : EventArgs
        {
            public TvModeEnum TvMode { get; set; }
            public EventTypeEnum EventType { get; set; }

            public override String ToString()
            {
                string item = "";

                item += "TvMode:" + TvMode.ToString();
                item += "  EventType:" + EventType.ToString();

                return item;
            }
        }
        #endregion event

        public enum TvModeEnum
        {
            Unknown,
            TV,
            Ambient,
            MusicFlex,
            AoV,
            LuxoLightHome,
            FullHomeMenu
        }

        public enum EventTypeEnum
        {
            None,
            ModeCheckTimer,
            PowerOff,
            ReadyToShow,
            ReadyToPlay,
            ReadyToPlayTimeout,
            PictureOn,
            BeforeEndMode
        }

        /// <summary>
        /// Set only by a constructor; Unknown when none is given.
        /// </summary>
        private TvModeEnum m_tvMode;

        #region main public interface		
        public TvMode()
        {
            m_tvMode = TvModeEnum.Unknown;
        }
        public TvMode(TvModeEnum tvMode)
        {
            m_tvMode = tvMode;
            Log.Info("VOICEMUSIC", "m_tvMode:" + m_tvMode.ToString());
        }

		public TvModeEnum GetTvModeEnum()
		{
			return m_tvMode;
		}
		
		//this can be overwritten 
		public virtual bool IsReadyToPlay()
        {
            return true;
        }

		//this can be overwritten 
		public virtual bool PrepareForPlay()
		{
            return true;
        }
								
		//this can be overwritten 
		public virtual void Destroy()
		{
            Log.Info("VOICEMUSIC", "m_tvMode:" + m_tvMode.ToString());
        }

		//this can be overwritten 
		public virtual void ReInit()
		{
            Log.Info("VOICEMUSIC", "m_tvMode:" + m_tvMode.ToString());
        }

		/// <summary>
		/// The event fields are null-checked, so raising with no subscribers does nothing.
		/// </summary>
		protected void SendStartModeEvent(object sender, TvModeEventArgs ea)
		{
			StartModeEvent?.Invoke(sender, ea);
		}

		protected void SendEndModeEvent(object sender, TvModeEventArgs ea)
		{
			EndModeEvent?.Invoke(sender, ea);
    	}

    	protected void SendModeEvent(object sender, TvModeEventArgs ea)
		{
			// General mode events are logged before they are raised; start and end events are not.
			Log.Info("VOICEMUSIC", ea?.ToString() ?? "");

			ModeEvent?.Invoke(sender, ea);
        }

		public void SendStartModeEvent()
		{
			// EventType stays at its default None for start events, and for end events too.
			var ea = new TvModeEventArgs();
			ea.TvMode = m_tvMode;
			
			SendStartModeEvent(this, ea);
		}

		public void SendEndModeEvent()
		{
			var ea = new TvModeEventArgs();
			ea.TvMode = m_tvMode;
			
			SendEndModeEvent(this, ea);
		}

		/// <summary>
		/// The only public path that sets EventType on the arguments.
		/// </summary>
		public void SendModeEvent(EventTypeEnum eventType)
		{
			var ea = new TvModeEventArgs();
			ea.TvMode = m_tvMode;
			ea.EventType = eventType;
			
			SendModeEvent(this, ea);
		}

        #endregion main public interface		
    }
}
