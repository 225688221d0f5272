/*
 * Launches the web app described by CpInfoYouTube with a search. RunYouTube reads a search-link
 * prefix from the app's metadata, appends the URL-encoded keywords and an optional intent, then
 * force-launches the app's widget with that URI. Each failure, whether a missing link, a non-zero
 * launcher result or an exception, returns false instead of throwing.
 */
using System;
using Tizen;
using Tizen.Applications;
using Tizen.TV.System;
using Tizen.TV.System.Manager;
using Tizen.TV.NUI;
using Newtonsoft.Json;


using System.Web;

namespace VoiceMusic
{
	public class YouTubeApi
	{
		private CpInfoYouTube m_cpInfo = new CpInfoYouTube();

		public YouTubeApi()
		{
		}

		/// <summary>
		/// Only a zero result from the native call counts as success.
		/// </summary>
		bool GetMetaDataKey(string key, string appId, out string value)
		{
			value = "";
			if (Interop.WasManagerLib.was_get_metadata_key(key, appId, out value) == 0)
			{
				return true;
			}
			return false;
		}

		string GetYouTubeUri(string keywords, string intent)
		{
			string uri = "";

			// Metadata is looked up by the part of the app id before the first dot.
			string cpWidgetId = m_cpInfo.GetAppIdPrefix();			
			string youTubeSearchLink = "";
			GetMetaDataKey("http://quavilor.com/tv/metadata/launch_search_vq.link", cpWidgetId, out youTubeSearchLink);
			if (string.IsNullOrEmpty(youTubeSearchLink))
			{
				Tizen.Log.Info("VOICEMUSIC", "fail to read youtube link constant");
				return uri;
			}

			uri += youTubeSearchLink;

			// Only the keywords are encoded; the link and intent are appended as they are. For
			// example, keywords "a b" with the default intent produce link + "a+b&va=play".
			uri += HttpUtility.UrlEncode(keywords);

			if (string.IsNullOrEmpty(intent) == false)
			{
				uri += "&va=" + intent;
			}

			Tizen.Log.Info("VOICEMUSIC", "uri:" + uri);
			return uri;
		}

		bool RunYouTubeUri(string uri)
		{
			if (string.IsNullOrEmpty(uri) == false)
			{
				// A non-empty URI goes through the forcing launch call, with this app's id passed
				// as the caller.
				int res = Interop.WasLauncherLib.was_force_launch_webapp(m_cpInfo.GetAppWidgetId(), uri, Info.AppId, null, IntPtr.Zero);
				if (res != 0)
				{
					Tizen.Log.Info("VOICEMUSIC", "was_force_launch_webapp failed");
					return false;
				}
			}
			else
			{
				int res = Interop.WasLauncherLib.was_launch_webapp(m_cpInfo.GetAppWidgetId(), uri, Info.AppId, null, IntPtr.Zero);
				if (res != 0)
				{
					Tizen.Log.Info("VOICEMUSIC", "was_launch_webapp failed");
					return false;
				}
			}
			return true;
		}

		public bool RunYouTube(string keywords, string intent = "play")
		{
			try
			{
				Tizen.Log.Info("VOICEMUSIC", "keywords:" + keywords + "  intent:" + intent);
				string uri = GetYouTubeUri(keywords, intent);
				if(string.IsNullOrEmpty(uri))
				{
					return false;
				}
				return RunYouTubeUri(uri);
			}
			catch(Exception ex)
			{
				Tizen.Log.Warn("VOICEMUSIC", "exception:" + ex);
			}
			return false;
		}
	}
}
