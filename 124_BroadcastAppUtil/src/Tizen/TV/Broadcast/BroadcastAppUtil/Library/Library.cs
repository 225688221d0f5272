/*
 * Builds the broadcastapp-util native library path by appending a fixed version postfix to its
 * base name.
 */
namespace Tizen.TV.Broadcast.BroadcastAppUtil.Library
{
	internal class Library
	{
		private const string postfix = ".so.0.1.0";

		public const string BroadcastappUtilLibFile = "/usr/lib/libbroadcastapp-util" + postfix;
	} // class Library
} // namespace Tizen.TV.Broadcast.BroadcastAppUtil.Library
