/*
 * Implements IAppManager by turning music requests into JSON command strings for content-provider
 * web apps through WebApps, and by routing remote keys to Bluetooth, a web app or content
 * continuity according to the source mode. It relays Bluetooth music connection changes from
 * BmPlayer as notifyBTConnectedEvent. The constructor subscribes to BmPlayer and Destroy
 * unsubscribes, so Destroy belongs at the end of the instance's life. App ids and widget ids are
 * looked up in CpInfoMap by CPId. Ambient background music requests pass through only while the TV
 * is in ambient mode.
 */
using System;
using System.Collections.Generic;

using Tizen.Applications;
using Tizen.TV.System;
using Tizen.TV.DownloadableApplications;


using Newtonsoft.Json.Linq;

using Log = Tizen.Log;


namespace VoiceMusic
{
	internal class AppManager : IAppManager
	{
		/// <summary>
		/// Replacement genre values, used only for CP_ID_BUGS in LaunchApp; a genre with no entry
		/// is sent unchanged.
		/// </summary>
		private Dictionary<string, string> BugsGenreDiffTable;
		/// <summary>
		/// Replacement mood values for CP_ID_BUGS, sent under the "tpo" key; a mood with no entry
		/// passes through as given.
		/// </summary>
		private Dictionary<string, string> BugsMoodConvertTable;

		/// <summary>
		/// Raised with BmPlayer's sender and the new connected flag on every Bluetooth music state
		/// change BmPlayer reports.
		/// </summary>
		public event EventHandler<bool> notifyBTConnectedEvent;
		public AppManager()
		{			
			BmPlayer.BtMusicStateEvent += OnBtMusicStateEvent;

			BugsGenreDiffTable = new Dictionary<string, string>();
			BugsGenreDiffTable.TryAdd("팝", "팝송");
			BugsGenreDiffTable.TryAdd("제이팝", "J-POP");
			BugsGenreDiffTable.TryAdd("락", "록");
			BugsGenreDiffTable.TryAdd("펑크", "Funk");
			BugsGenreDiffTable.TryAdd("해외알앤비", "피비알앤비");
			BugsGenreDiffTable.TryAdd("불교음악", "명상");
			BugsGenreDiffTable.TryAdd("동요", "동요/키즈");
			BugsGenreDiffTable.TryAdd("소울", "소울풀한");
			BugsGenreDiffTable.TryAdd("카톨릭", "성가");

			BugsMoodConvertTable = new Dictionary<string, string>();
			BugsMoodConvertTable.TryAdd("힐링", "휴식/명상");
			BugsMoodConvertTable.TryAdd("편안한", "밤/새벽");
			BugsMoodConvertTable.TryAdd("최신", "차트");
			BugsMoodConvertTable.TryAdd("조용한", "잔잔한");
			BugsMoodConvertTable.TryAdd("신나는", "신나는");
			BugsMoodConvertTable.TryAdd("슬픈", "발라드한");	//슬픈감성
			BugsMoodConvertTable.TryAdd("분위기", "감성적인");
			BugsMoodConvertTable.TryAdd("동요", "동요/키즈");//Kids
		}
		
		public void Destroy()
		{
			Log.Info("VOICEMUSIC", "");
			// With no Bluetooth music device connected, ambient background music is asked to
			// start; SetAmbientBgmMode drops this request unless the TV is in ambient mode.
			if(BmPlayer.IsMusicBtConnected() == false)
			{
				Log.Info("VOICEMUSIC", $"Music BT is not connected. requesting Ambient BGM to be played. set VMApp AppStatus Stopped");
				SetAmbientBgmMode(AmbientBgmMode.Start);
			}
			// Removes the handler added in the constructor so BmPlayer stops calling into this
			// instance.
			BmPlayer.BtMusicStateEvent -= OnBtMusicStateEvent;
		}

		void OnBtMusicStateEvent(object sender, BmPlayer.BtMusicState ea)
		{
			Log.Info("VOICEMUSIC", $"IsConnected:{ea.IsConnected}");

			notifyBTConnectedEvent?.Invoke(sender, ea.IsConnected);
		}
		public bool IsAppInstalled(CPId cpId)
		{			
			string appId = CpInfoMap.GetByCpId(cpId).GetAppId();
			Log.Info("VOICEMUSIC", $"cpId:{cpId.ToString()}   appId:{appId}");
			return WebApps.IsAppInstalled(appId);
		}
		public void LaunchAppsInstallPage(CPId cpId)
		{
			string widgetId = CpInfoMap.GetByCpId(cpId).GetAppWidgetId();
			Log.Info("VOICEMUSIC", $"cpId:{cpId.ToString()}  widgetId:{widgetId}");
			WebApps.LaunchAppsInstallPage(widgetId);
		}
		
		/// <summary>
		/// Builds {"method":"launchNplay","params":{...}} and opens data.CPAppId with it as a
		/// DeepLink launch. For example, Title "A" and Artist "B" for a non-Bugs CP with null Genre
		/// and Mood give params {"title":"A","artist":"B"}. Any exception, including one from a
		/// null data, is logged and swallowed.
		/// </summary>
		public void LaunchApp(MusicEventArgs data)
		{
			try
			{
				Log.Info("VOICEMUSIC", $"data.CP:{data.CP.ToString()}");
				var launchParams = new JObject();
				var jParam = new JObject();
				launchParams.Add("method", "launchNplay");
				if(false == string.IsNullOrEmpty(data.Title))
				{
					jParam.Add("title", data.Title);
				}
				if(false == string.IsNullOrEmpty(data.Album))
				{
					jParam.Add("album", data.Album);
				}
				
				if(false == string.IsNullOrEmpty(data.Artist))
				{
					jParam.Add("artist", data.Artist);
				}
				
				if(data.CP == CPId.CP_ID_BUGS)
				{
					if(false == string.IsNullOrEmpty(data.Genre))
					{
						string genrVal = data.Genre;
						string retVal = null;
						if(true == BugsGenreDiffTable.TryGetValue(genrVal, out retVal))
						{
							genrVal = retVal;
						}

						jParam.Add("genre", genrVal);
					}


					if(false == string.IsNullOrEmpty(data.Mood))
					{
						string moodVal = data.Mood;
						string retVal = null;
						if(true == BugsMoodConvertTable.TryGetValue(moodVal, out retVal))
						{
							moodVal = retVal;
						}
						jParam.Add("tpo", moodVal);
					}
				}
				else
				{
					// Outside Bugs only null is skipped, so an empty genre or mood is still sent
					// as an empty string.
					if(null != data.Genre)
					{
						jParam.Add("genre", data.Genre);
					}
					if(null != data.Mood)
					{
						jParam.Add("tpo", data.Mood);
					}
				}

				Log.Info("VOICEMUSIC", data.ToString() ?? "");
				// With no title, album, artist, genre or mood there is nothing to play, so no app
				// is launched.
				if(jParam.Count == 0)
				{
					Log.Error("VOICEMUSIC", $"Ignore App launch for Empty params list Count");
					return;
				}
				
				launchParams.Add("params", jParam);

				WebApps.LaunchWebApp(data.CPAppId, launchParams.ToString(), "DeepLink");
			}
			catch(System.Exception e)
			{
				Log.Error("VOICEMUSIC", $"exception: {e?.ToString()}");
			}
		}
		public void LaunchAppLoginPage(CPId cpId)
		{
			try
			{
				Log.Info("VOICEMUSIC", $"cpId:{cpId.ToString()}");
				var jObject = new JObject();
				var jParam = new JObject();
				// Spotify gets {"method":"signin"}, Melon an empty object "{}", and Bugs or any
				// other CP {"method":"directPage","params":{"page":"login"}}.
				switch(cpId)
				{ 
					case CPId.CP_ID_SPOTIFY:
					{
						jObject.Add("method", "signin");
						break;
					}
					case CPId.CP_ID_MELON:
					{
						break;
					}
					case CPId.CP_ID_BUGS:
					default:
					{
						jObject.Add("method", "directPage");

						jParam.Add("page", "login");
					
						jObject.Add("params", jParam);
						break;
					}
				}
				
				WebApps.LaunchAppLoginPage(CpInfoMap.GetByCpId(cpId).GetAppId(), jObject.ToString());
			}
			catch(System.Exception e)
			{
				Log.Error("VOICEMUSIC", $"exception: {e?.ToString()}");
			}
		}
		public void LaunchWebApp(MusicEventArgs data, AppLaunchMode launchMode)
		{
			// A null request is logged and ignored, so no launch happens without parameters.
			if(null == data)
			{
				Log.Info("VOICEMUSIC", $"launchMode:{launchMode}  , data is null will return");
				return;
			}
			Log.Info("VOICEMUSIC", $"launchMode:{launchMode}  data.CPAppId:{data.CPAppId}");
			var launchParams = new JObject();
			launchParams.Add("method", "voice");
			// The natural-language text is the params value itself, not a nested object as in
			// LaunchApp.
			launchParams.Add("params", data.NaturalLanguage);
			WebApps.LaunchWebApp(data.CPAppId, launchMode, launchParams.ToString());
		}		

		public void TerminateWebApp(string appId)
		{
			WebApps.TerminateWebApp(appId);
		}
		
		/// <summary>
		/// Delivers a key as a DeepLink launch of the CP's app carrying
		/// {"method":"key","params":&lt;KeyName&gt;}.
		/// </summary>
		void SendKeyToWebApp(CPId cp, KeyEventArgs kea)
		{			
			var launchParams = new JObject();
			launchParams.Add("method", "key");
			launchParams.Add("params", kea.KeyName);
			

			WebApps.LaunchWebApp(CpInfoMap.GetByCpId(cp).GetAppId(), launchParams.ToString(), "DeepLink");
		}
		public void HandleKey(MusicSource.SourceMode mode, CPId cp, KeyEventArgs s)
		{
			Log.Info("VOICEMUSIC", $"MusicSourceMode:{mode.ToString()}  CPId:{cp.ToString()}{s?.ToString()}");
			// UI mode forwards keys only for Bluetooth, WEBAPP mode always sends them to the CP's
			// web app, and AGENT mode acts only for continuity (lower-case key name) or Spotify;
			// every other combination drops the key.
			switch(mode)
			{
				case MusicSource.SourceMode.UI:
				{
					if(cp == CPId.CP_ID_BLUETOOTH)
					{
						BmPlayer.SendKey(s);
					}
				
					break;
				}
				
				case MusicSource.SourceMode.WEBAPP:
				{
					SendKeyToWebApp(cp, s);
					break;
				}
				
				case MusicSource.SourceMode.AGENT:
				{
					if(cp == CPId.CP_ID_CONTINUITY)
					{
						ContentContinuity.SendKey(s.KeyNameLower);
					}
					else if(cp == CPId.CP_ID_SPOTIFY)
					{
						SendKeyToWebApp(cp, s);
					}
					break;
				}
			}
		}		
		
		public void SetAmbientBgmMode(AmbientBgmMode bgmMode)
		{
			Log.Info("VOICEMUSIC", $"bgmMode:{bgmMode}");

			// Only ambient mode acts on BGM requests; in any other mode the call does nothing.
			if(TvModeManager.GetTvModeEnum() != TvMode.TvModeEnum.Ambient)
            {
				Log.Info("VOICEMUSIC", "Nothing to do with Ambient Bgm because TV is not ambient mode");
				return;
            }

			AmbientModeApi.SetAmbientBgmMode(bgmMode);
		}
	}
}
