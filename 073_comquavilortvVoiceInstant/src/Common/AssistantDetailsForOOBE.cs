/*
 * Holds one voice assistant's order, IDs, setup texts and two logo strings as public fields. The
 * constructor sets order to zero and every string to empty rather than null.
 */
namespace com.quavilor.tv.VoiceInstant.Common
{
	public class AssistantDetailsForOOBE
	{
		public int VAOrder;
		public string VASetupMessage;
		public string VASetupTitle;
		public string VADescription;
		public string VALogoTV160_160;
		public string VALogoTV760_552;
		public string VAAppId;
		public string VAId;

		public AssistantDetailsForOOBE()
		{
			this.VAId = string.Empty;
			this.VAAppId = string.Empty;
			this.VAOrder = 0;
			this.VALogoTV760_552 = string.Empty;
			this.VALogoTV160_160 = string.Empty;
			this.VASetupMessage = string.Empty;
			this.VASetupTitle = string.Empty;
			this.VADescription = string.Empty;
		}
	}
}
