/*
 * Describes one language of a voice assistant: its code, its name and two support flags, starting
 * as empty strings and false.
 */
namespace com.quavilor.tv.VoiceInstant.Common
{
	public class VALanguageInfo
	{
		public string VALanguage;
		public string VAName;
		public bool VAFFSupport;
		public bool VAConcurrentSupport;

		public VALanguageInfo()
		{
			this.VALanguage = string.Empty;
			this.VAName = string.Empty;

			this.VAFFSupport = false;
			this.VAConcurrentSupport = false;
		}
	}
}
