/*
 * Holds the strings of one weather update. Clone copies each field; with no Equals override, two
 * instances are equal only when they are the same object.
 */
using System;

namespace ZenlaLix.AppCoreData
{
	public class UpdatedWeather : ICloneable
	{
		public string Temperature { get; set; }
		public string Location { get; set; }
		public string IconPath { get; set; }
		public string CloudCoverPhrase { get; set; }

		public object Clone()
		{
			return new UpdatedWeather()
			{
				Temperature = Temperature,
				Location = Location,
				IconPath = IconPath,
				CloudCoverPhrase = CloudCoverPhrase
			};
		}

		public override string ToString()
		{
			return $"{{Temperature:{Temperature}, Location:{Location}, IconPath:{IconPath}, CloudCoverPhrase:{CloudCoverPhrase}}}";
		}
	}
}
