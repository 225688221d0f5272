/*
 * Holds WebRTC settings as two strings, both empty by default; Clone copies them, ToString prints
 * them, and equality stays by reference.
 */
using System;

namespace ZenlaLix.AppCoreData
{
	public class WebRTCStatus : ICloneable
	{
		public string SupportedFeatures { get; set; } = string.Empty;
		public string StunUrl { get; set; } = string.Empty;

		public object Clone()
		{
			return new WebRTCStatus()
			{
				SupportedFeatures = SupportedFeatures,
				StunUrl = StunUrl
			};
		}

		public override string ToString()
		{
			return $"{{SupportedFeatures:{SupportedFeatures}, StunUrl:{StunUrl}}}";
		}
	}
}
