using System;
using Tizen.TV.Broadcast.TVService.Types;


namespace Tizen.TV.Broadcast.BroadcastAppUtil
{
	/// <summary>
	/// Summary description for CCCategoryUtil.
	/// </summary>
	public class CCCategoryUtil
	{
		private BroadcastAppUtilConnection connection = null;
		/// <summary>
		/// The field initializer runs before the constructor, so a Cynara initialization failure
		/// throws before any connection exists.
		/// </summary>
		private Privilege privilege = new Privilege();

		/// <summary>
		/// Creates a new CCCategoryUtil object.
		/// </summary>
		public CCCategoryUtil()
		{
			connection = new BroadcastAppUtilConnection();
			// The privilege is checked at construction only, not again in the methods below.
			privilege.Check();
		}

		/// <summary>
		/// Set current navigation of TV, Radio
		/// </summary>
		/// <remarks>
		/// <param name="mode">Returns current tv_mode. </param>
		/// <param name="nav">Returns navigation info</param>
		/// <returns>true on success, false otherwise</returns>
		/// <privilege>http://tizen.org/privilege/internal/default/platform</privilege>
		/// </remarks>
		public bool SetCurrentCategory(TvMode mode, CCNavigationModeInfo nav)
		{ return connection.SetCurrentCategory(mode, nav); }

		/// <summary>
		/// Get current navigation of TV, Radio
		/// </summary>
		/// <remarks>
		/// <param name="mode">Returns current tv_mode. </param>
		/// <param name="nav">Returns navigation info</param>
		/// <returns>true on success, false otherwise</returns>
		/// <privilege>http://tizen.org/privilege/internal/default/platform</privilege>
		/// </remarks>
		public bool GetCurrentCategory(TvMode mode, out CCNavigationModeInfo nav)
		{ IntPtr ptr = new IntPtr(); 
			// The native pointer is fetched first, and ownership then passes to the wrapper
			// created below.
			var result = connection.GetCurrentCategory(mode, ref ptr);
			// nav is always assigned, even on failure, and may then wrap a zero pointer. Callers
			// should check the result first.
			nav = new CCNavigationModeInfo(ptr);
			return result;
		}
	} // class CCCategoryUtil
} // namespace Tizen.TV.Broadcast.BroadcastAppUtil
