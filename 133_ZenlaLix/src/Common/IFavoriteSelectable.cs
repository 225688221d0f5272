/*
 * Favourite items expose an id as MemberId; one public Clone method satisfies both Clone
 * declarations, as in Scene.
 */
using System;

namespace ZenlaLix.Common
{
	public interface IFavoriteSelectable : ICloneable
	{
		string MemberId { get; }
		object Clone();
	}
}
