/*
 * Holds the country codes a provider supports and tests whether the current country is one of
 * them; the code "*", made by Country.Any, acts as a wildcard.
 */
using System.Collections.Generic;
using Tizen;

namespace VoiceMusic
{
	public class Country
	{
		public Country() 
		{ 
			Code = "";
		}
		public Country(string code) 
		{ 
			Code = code;
		}
		public static Country Any()
		{
			Country country = new Country();
			country.Code = "*";
			return country;
		}

		public string Code { get; set; }
	}

	public class CountryList
	{
		List<Country> m_countries = new List<Country>();
		public CountryList() {}

		public void Add(Country country)
		{
			m_countries.Add(country);
		}

		/// <summary>
		/// Returns false for a null or empty code before looking at the list, even when a wildcard
		/// is present. Otherwise the first entry that is "*" or exactly equals the code
		/// (case-sensitive) gives true, so an empty list always yields false.
		/// </summary>
		public bool MatchedWith(string currentCountryCode)
		{
			Tizen.Log.Debug("VOICEMUSIC", "currentCountryCode:[" + currentCountryCode + "]");
			if (string.IsNullOrEmpty(currentCountryCode))
			{
				Tizen.Log.Debug("VOICEMUSIC", "IsNullOrEmpty");
				return false;
			}

			foreach(Country countryInfo in m_countries)
			{
				if(countryInfo.Code == "*")
				{
					Tizen.Log.Debug("VOICEMUSIC", "Any");
					return true;
				}

				if (countryInfo.Code == currentCountryCode)
				{	
					Tizen.Log.Debug("VOICEMUSIC", "code equal");
					return true;
				}
			}
			Tizen.Log.Debug("VOICEMUSIC", "not matched");
			return false;
		}
	}
}
