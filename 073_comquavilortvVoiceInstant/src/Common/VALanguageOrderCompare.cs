/*
 * Sorts VALanguageInfo items by VALanguage with culture-sensitive string comparison; a null
 * VALanguage on x throws.
 */
using System.Collections.Generic;

namespace com.quavilor.tv.VoiceInstant.Common
{
	public class VALanguageOrderCompare : IComparer<VALanguageInfo>
	{
		public int Compare(VALanguageInfo x, VALanguageInfo y)
		{
			return x.VALanguage.CompareTo(y.VALanguage);
		}
	}
}
