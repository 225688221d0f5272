/*
 * Describes each content provider (id, display name, app id, widget id, preloading support,
 * service name, KPI name and supported countries) and keeps a static registry for looking one up.
 * The subclasses fill in fixed values and a country list. CpInfoMap builds its table lazily on the
 * first lookup. It also tracks a default provider, which starts as the unknown entry and can be
 * replaced by id or by name.
 */
using System;

namespace VoiceMusic
{
	public class CpInfo
	{
		/// <summary>
		/// Starts as an empty list, so a CpInfo built without a subclass matches no country.
		/// </summary>
		public CountryList SupportedCountries { get; set; } = new CountryList();

		private CPId m_cpId;
		private string m_cpName = "";
		private string m_appId = "";
		private string m_appWidgetId = "";
		/// <summary>
		/// Entries built with the four-argument constructor keep these defaults: empty app and
		/// widget ids and no preloading support.
		/// </summary>
		private PreloadingEnum m_preloading = PreloadingEnum.NotSupported;
		private string m_bixbyServiceName = "";
		private string m_kpiCpName = "";

		public enum PreloadingEnum
		{
			Supported,
			NotSupported,			
		}

		public CpInfo()
		{
		}

		public CpInfo(CPId cpId, string cpName, string bixbyServiceName, string kpiCpName)
		{			 
			m_cpId = cpId;
			m_cpName = cpName;
			m_bixbyServiceName = bixbyServiceName;
			m_kpiCpName = kpiCpName;
		}

		public CpInfo(CPId cpId, string cpName, string appId, string appWidgetId, PreloadingEnum preloading, string bixbyServiceName, string kpiCpName)
		{
			m_cpId = cpId;
			m_cpName = cpName;
			m_appId = appId;
			m_appWidgetId = appWidgetId;
			m_preloading = preloading;
			m_bixbyServiceName = bixbyServiceName;
			m_kpiCpName = kpiCpName;
		}

		public CPId GetCpId() { return m_cpId; }
		public string GetCpName() { return m_cpName; }
		public string GetAppId() { return m_appId; }

		/// <summary>
		/// Returns the text before the first '.', so "abc.player" gives "abc", and an id with no
		/// dot is returned whole.
		/// </summary>
		public string GetAppIdPrefix()
		{
			string[] splitSep = m_appId.Split('.');
			if (splitSep.Length != 0)
			{
				return splitSep[0];
			}
			return m_appId;
		}

		public string GetAppWidgetId() { return m_appWidgetId; }
		public PreloadingEnum GetPreloading() { return m_preloading; }
		public string GetBixbyServiceName() { return m_bixbyServiceName; }
		public string GetKpiCpName() { return m_kpiCpName; }
	}

	public class CpInfoBugs : CpInfo
	{
		public CpInfoBugs() : base(CPId.CP_ID_BUGS, "Bugs", "R3Y3tDSuCZ.bugs2", "3201702011788", PreloadingEnum.NotSupported, "Bugs", "bugs")
		{
			CountryList supportedCountries = new CountryList();
			supportedCountries.Add(new Country("KR"));
			SupportedCountries = supportedCountries;
		}
	};

	public class CpInfoSpotify : CpInfo
	{
		public CpInfoSpotify() : base(CPId.CP_ID_SPOTIFY, "Spotify", "rJeHak5zRg.Spotify", "3201606009684", PreloadingEnum.Supported, "Spotify", "spotify")
		{
			CountryList supportedCountries = new CountryList();
			supportedCountries.Add(new Country("US"));
			SupportedCountries = supportedCountries;
		}
	};

	public class CpInfoMelon : CpInfo
	{
		public CpInfoMelon() : base(CPId.CP_ID_MELON, "Melon", "YgmIZRmiap.MelOn", "3201604009105", PreloadingEnum.Supported, "Melon", "melon")
		{
			CountryList supportedCountries = new CountryList();
			supportedCountries.Add(new Country("KR"));
			SupportedCountries = supportedCountries;
		}
	};

	public class CpInfoYouTube : CpInfo
	{
		public CpInfoYouTube() : base(CPId.CP_ID_YOUTUBE, "YouTube", "9Ur5IzDKqV.TizenYouTube", "111299001912", PreloadingEnum.NotSupported, "YouTube", "youtube")
		{
			CountryList supportedCountries = new CountryList();
			supportedCountries.Add(Country.Any());
			SupportedCountries = supportedCountries;
		}
	};

	public class CpInfoMap
	{
		static CpInfo[] m_cpInfoList = null;
		static CpInfo m_defaultCpInfo = null;

		/// <summary>
		/// Builds the table only once, and each lookup calls it first, so no setup call is needed.
		/// SetDefaultCp reaches it through GetByCpId or GetByCpName, so its assignment always lands
		/// after the initial default has been set.
		/// </summary>
		static void init()
		{
			if (m_cpInfoList == null)
			{
				m_cpInfoList = new CpInfo[] {
					new CpInfo(CPId.CP_ID_UNKNOWN, "", "Unknown", "unknown"),
					new CpInfo(CPId.CP_ID_BLUETOOTH, "Bluetooth", "Bluetooth", "bluetooth"),
					new CpInfoBugs(),
					new CpInfoSpotify(),
					new CpInfoMelon(),
					new CpInfoYouTube(),
				};

				m_defaultCpInfo = m_cpInfoList[0];
			}
		}

		/// <summary>
		/// Scans the table and returns the shared registry instance for the first matching id. When
		/// nothing matches, it returns a fresh CpInfo with default values instead of null.
		/// </summary>
		public static CpInfo GetByCpId(CPId cpId)
		{
			init();
			foreach (CpInfo cpInfo in m_cpInfoList)
			{
				if (cpInfo.GetCpId() == cpId)
				{
					return cpInfo;
				}
			}
			return new CpInfo();
		}

		public static CpInfo GetByCpName(string cpName)
		{
			init();
			foreach (CpInfo cpInfo in m_cpInfoList)
			{
				// The comparison is exact and case-sensitive, and the unknown entry has an empty
				// name, so an empty cpName finds that entry.
				if (cpInfo.GetCpName() == cpName)
				{
					return cpInfo;
				}
			}
			return new CpInfo();
		}

		public static CpInfo GetDefaultCp()
		{
			init();
			return m_defaultCpInfo;
		}

		public static void SetDefaultCp(CPId cpId)
		{
			// An id missing from the table makes the default a new empty CpInfo, not the
			// registered unknown entry.
			m_defaultCpInfo = GetByCpId(cpId);
			string cpName = m_defaultCpInfo.GetCpName();
			Tizen.Log.Info("VOICEMUSIC", "cpId:" + cpId + "  defaultCpName:" + cpName);
		}

		public static void SetDefaultCp(string cpName)
		{
			// As with the id overload, a name that is not found leaves a new empty CpInfo as the
			// default.
			m_defaultCpInfo = GetByCpName(cpName);
			CPId cpId = m_defaultCpInfo.GetCpId();
			Tizen.Log.Info("VOICEMUSIC", "cpName:" + cpName + "  defaultCpId:" + cpId);
		}

		public static CpInfo GetByBixbyServiceName(string bixbyServiceName)
		{
			init();
			foreach (CpInfo cpInfo in m_cpInfoList)
			{
				if (cpInfo.GetBixbyServiceName() == bixbyServiceName)
				{
					return cpInfo;
				}
			}
			return new CpInfo();
		}
	}
}
