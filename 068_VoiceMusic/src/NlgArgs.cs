/*
 * Pairs a natural-language-generation type with the current content provider.
 */
namespace VoiceMusic
{
	public class NlgArgs 
	{
		public NlgArgs(NLGType nlgType)
		{
			NlgType = nlgType;
			// A new instance has no provider until CurrentCpId is set.
			CurrentCpId = CPId.CP_ID_UNKNOWN;
		}
		
		public NLGType NlgType { get; set; }
		public CPId CurrentCpId { get; set; }

		public override string ToString()
		{
			string item = "";

			item += "nlgType:" + NlgType.ToString();
			item += "  CurrentCpId:" + CurrentCpId.ToString();

			return item;
		}
	}
}
