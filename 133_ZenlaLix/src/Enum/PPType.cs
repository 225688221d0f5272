/*
 * Kinds of privacy and consent documents, serialized by name; PN and PP both equal PrivacyNotice,
 * and the other two aliases name CrossBorderDataTransfer and LocationTnC.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace ZenlaLix.Enum
{
	[JsonConverter(typeof(StringEnumConverter))]
	public enum PPType
	{
		PrivacyNotice,
		LocationTnC,
		CrossBorderDataTransfer,
		CalmTech,
		Unknown,
		// Names the IoT apps (071, 087) use.
		CDAgreement,
		PrivacyNoticeConsult,
		SmartThingsEUmarketingConsent,
		PN = PrivacyNotice,
		PP = PrivacyNotice,
		CrossBorderTransfer = CrossBorderDataTransfer,
		LocationTermOfUse = LocationTnC
	}
}
