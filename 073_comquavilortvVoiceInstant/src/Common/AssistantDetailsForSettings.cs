/*
 * Holds one voice assistant's order, IDs, logos, language choices and its VALanguageInfo list as
 * public fields, each starting at zero, empty or an empty list.
 */
using System.Collections.Generic;

namespace com.quavilor.tv.VoiceInstant.Common
{
	public class AssistantDetailsForSettings
	{
		public int VAOrder;
		public string VAId;
		public string VAAppId;
		public int VALanguageListNum;
		public string VALogoTV760_552;
		public string VALogoTV160_160;
		public string VADefaultLanguage;
		public string VAOSDMenuLanguage;
		public string VADefaultOSDLanguage;
		public List<VALanguageInfo> VALanguageList;

		public AssistantDetailsForSettings()
		{
			this.VAId = string.Empty;
			this.VAAppId = string.Empty;
			this.VAOrder = 0;
			// Nothing in this class keeps this count in step with VALanguageList.Count.
			this.VALanguageListNum = 0;
			this.VAOSDMenuLanguage = string.Empty;
			this.VADefaultLanguage = string.Empty;
			this.VADefaultOSDLanguage = string.Empty;
			this.VALogoTV760_552 = string.Empty;
			this.VALogoTV160_160 = string.Empty;
			this.VALanguageList = new List<VALanguageInfo>();
		}
	}
}
