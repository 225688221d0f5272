/*
 * Adds a Get extension returning a weak reference's target, or null once collected.
 */
using System;

namespace Tizen.TV.Service.CoBA.Core
{
	static class Ext
	{
		public static T Get<T>(
			this WeakReference<T> reference)
			where T : class
		{
			T result;
			if (reference.TryGetTarget(out result))
			{
				return result;
			}
			return null;
		}
	}
}
