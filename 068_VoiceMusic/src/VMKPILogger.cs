/*
 * Builds brace-wrapped, semicolon-separated key=value descriptions and sends them as KPI events
 * through Logger.AddEventLogSync under a service name built from the TV year. Usage time works as
 * a session: setStartTime opens it, setSongPlay counts songs, and setEndTime reports the duration,
 * song count, content provider and ambient and MDE flags, then closes the session. The other
 * senders report one-off action, search and control events. All state is static and shared, and
 * the event senders catch exceptions and log them instead of throwing.
 */
using System;
using Tizen;
using Tizen.Applications;
using Tizen.Multimedia;
using Tizen.TV.NUI;
using Tizen.TV.Logger;
using Tizen.TV.System;
using Config = Tizen.TV.System.Config;

namespace VoiceMusic
{
	internal class VMKPILogger
	{
		private const string PackageName = "VOICEMUSIC";

		/// <summary>
		/// Computed once when the type is initialized, so the year is fixed for the process; a year
		/// value of 2023 gives "2023_headless_music".
		/// </summary>
		private static readonly string VM_KPI_SERIVCE_NAME = KpiYear + "_headless_music";

		private static DateTimeOffset m_start_time = DateTimeOffset.Now.ToLocalTime();
		private static uint m_song_played = 0;
		private static string m_cp = "unknown";
		private static bool isStarted = false;
		private static bool isMDE = false;
		private static string kpiYear = null;

		public static void init() {

			m_song_played = 0;
			m_start_time = DateTimeOffset.Now.ToLocalTime();
			// Resets the session counters and points m_cp at the KPI name of the default content
			// provider.
			setCP(CpInfoMap.GetDefaultCp().GetCpId());
		}
		public static void setStartTime(){
			// If songs are already counted, the old session is flushed first, so those songs are
			// reported with their earlier start time instead of being merged into the new session.
			if (m_song_played > 0) {
				//Some times music played without close notifying in Bixby.
				//Anyway, Service offer to use the latest time as start time.
				setEndTime ();
			}
			m_start_time = DateTimeOffset.Now.ToLocalTime();
			Log.Info (PackageName, "setStartTime->[" + string.Format("{0:s}", m_start_time) + "]");
			isStarted = true;
		}

		public static string getKpiCpName(CPId cpId) { return CpInfoMap.GetByCpId(cpId).GetKpiCpName(); }

		public static void setCP(CPId cpId) {
			m_cp = getKpiCpName (cpId);
		}

		public static void setMDE(bool is_mde) {
			isMDE = is_mde;
		}

		private static string getIsAmbientElementString() {
			// The ambient flag is taken from the TV mode at the moment each event is built, as the
			// literal text True or False.
			string is_Ambient = TvModeManager.GetTvModeEnum() == TvMode.TvModeEnum.Ambient ? "True" : "False";
			string str = ";is_ambient=" + is_Ambient;
			return str;
		}

		public static void setEndTime(){
			try{
				// Without a prior setStartTime there is no valid start time, so nothing is sent.
				if (!isStarted) {
					Log.Error (PackageName, "Time for KPI has not been started. will be ignored.");
					return;
				}
				DateTimeOffset now = DateTimeOffset.Now.ToLocalTime();
				TimeSpan duration = now - m_start_time;

				// Convert.ToUInt64 rounds to the nearest value with ties to even, so 90.5 s
				// becomes 90 and 91.5 s becomes 92.
				ulong playing_time_second = Convert.ToUInt64 (duration.TotalSeconds);
				var des = "{start_time=" + string.Format ("{0:s}", m_start_time) 
	          + ";end_time=" + string.Format ("{0:s}", now)
	          + ";du=" + playing_time_second 
	          + ";song_played="+ m_song_played
	          + ";cp_id=" + m_cp + getIsAmbientElementString()
	          + ";is_mde=" + isMDE
	          + "}";
				Log.Info (PackageName, "description:" + des);
				// The counter is reset before sending, so a failed send still discards this
				// session's song count.
				m_song_played = 0;

				Logger.AddEventLogSync (VM_KPI_SERIVCE_NAME, "USAGETIME", "EV001", des);
          
			}catch(Exception e){
				Log.Error (PackageName, "exception:" + e);
			}
			// Reached after any send attempt, successful or not, so the next report needs a new
			// setStartTime.
			isStarted = false;
		}
    
		public static void setActionInfo(string actionID, MusicEventArgs eventArgs, CPId cpId) {
			setActionInfo(actionID, eventArgs, getKpiCpName(cpId));
		}

		public static void setActionInfo(string actionId, MusicEventArgs eventArgs, string kpiCpName){
			try{
				string artist = "0";
				string title = "0";
				string genre= "0";
				string tpo = "0";

				
				// Only action "1" reports which search fields were given. With artist and title
				// set, it sends artist=1;title=1;genre=0;tpo=0, while any other action sends all
				// zeros. Mood is reported under the tpo key.
				if(actionId == "1")
				{
					if (!string.IsNullOrEmpty (eventArgs.Artist)) 
						artist = "1";
					if (!string.IsNullOrEmpty (eventArgs.Title))
						title = "1";
					if (!string.IsNullOrEmpty (eventArgs.Genre))
						genre = "1";
					if (!string.IsNullOrEmpty (eventArgs.Mood))
						tpo = "1";
				}
				var des = "{action_id=" + actionId
			          + ";artist=" + artist
			          + ";title=" + title
			          + ";genre=" + genre
			          + ";tpo=" + tpo
			          + ";cp_id=" + kpiCpName + getIsAmbientElementString()
			          + "}";
				Log.Info (PackageName, "description:" + des);
				Logger.AddEventLogSync (VM_KPI_SERIVCE_NAME, "ACTIONCOUNT", "EV002", des);
			}catch(Exception e){
				Log.Error (PackageName, "Exception:" + e);
			}
		}

		public static void setGenreInfo(string genre) {
			try{
				// A null or empty genre sends no event.
				if(string.IsNullOrEmpty(genre))
					return;
				var des = "{search_genre=" + genre
					+ ";cp_id=" + m_cp  + getIsAmbientElementString()
					+ "}";
				Log.Info (PackageName, "description:" + des);
				Logger.AddEventLogSync (VM_KPI_SERIVCE_NAME, "SEARCHGENRE", "EV003", des);
			}catch(Exception e){
				Log.Error (PackageName, "exception:" + e);
			}
		}

		public static void setTPOUsage(string tpo) {
			try{
				// Same rule as setGenreInfo: no event is sent for an empty value.
				if(string.IsNullOrEmpty(tpo))
					return;
				var des = "{search_tpo=" + tpo
					+ ";cp_id=" + m_cp + getIsAmbientElementString()
					+ "}";
				Log.Info (PackageName, "description:" + des);
				Logger.AddEventLogSync (VM_KPI_SERIVCE_NAME, "SEARCHTPO", "EV004", des);
			}catch(Exception e){
				Log.Error (PackageName, "exception:" + e);
			}
		}

		public static void setPauseControl() { setControl("pause"); }
		public static void setResumeControl() { setControl("resume"); }
		public static void setNextSongControl() { setControl("next_song"); }
		public static void setPrevSongControl() { setControl("prev_song"); }
		public static void setRestartControl() { setControl("restart"); }
		public static void setStopControl() { setControl("stop"); }

		/// <summary>
		/// Unlike the other events, control events carry no cp_id or ambient flag.
		/// </summary>
		public static void setControl(string control) {
			try{
				var des = "{music_control=" + control + "}";
				Log.Info (PackageName, "description:" + des);
				Logger.AddEventLogSync (VM_KPI_SERIVCE_NAME, "MUSICCONTROL", "EV005", des);
			}catch(Exception e){
				Log.Error (PackageName, "exception:" + e);
			}
		}

		public static void setSongPlay() {
			Log.Info (PackageName, "");
			// Counted toward the next setEndTime report and reset only there or in init.
			m_song_played++;
			Log.Info (PackageName, "m_song_played:" + m_song_played.ToString ());
		}

        private static string KpiYear
        {
            get
            {
                try
                {
                    // The year is read from system config on first use and kept as text.
                    if (string.IsNullOrEmpty(kpiYear))
                    {
                        int keyTvYear = Config.system_info.GetCustomInt("com.quavilor/featureconf/product.tv_year");
                        Log.Info(PackageName, "keyTvYear:" + keyTvYear.ToString());
                        kpiYear = keyTvYear.ToString();
                    }
                    return kpiYear;
                }
                catch (Exception e)
                {
                    Log.Error(PackageName, "exception:" + e);
                    // This fallback is not stored in kpiYear, so the next call tries the config
                    // read again.
                    return "20";
                }
            }
        }
	}
}
