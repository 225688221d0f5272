/*
 * Sorts BixbyTerm items by ascending order value; a null x throws.
 */
using System.Collections.Generic;

namespace com.quavilor.tv.VoiceInstant.Common
{
	public class BixbyTermOrderCompare : IComparer<BixbyTerm>
	{
		public int Compare(BixbyTerm x, BixbyTerm y)
		{
			return x.order.CompareTo(y.order);
		}
	}
}
