using System;

using Tizen.TV.Broadcast.TVService.Types;

namespace Tizen.TV.Broadcast.BroadcastAppUtil
{
	/// <summary>
	/// Summary description for CCNavigationModeInfo.
	/// </summary>
	public class CCNavigationModeInfo
	{
		/// <summary>
		/// Native object owned by this instance and freed in the finalizer.
		/// </summary>
		private IntPtr m_PtrNative;
		private Privilege privilege = new Privilege();

		/// <summary>
		/// Creates a new CCNavigationModeInfo object.
		/// </summary>
		/// <privilege>http://tizen.org/privilege/internal/default/platform</privilege>
		public CCNavigationModeInfo(Category eModeIn, ulong nParamIn, SortMode eSortIn)
		{
			// The privilege is checked before any native allocation, so a denied caller never
			// allocates native memory.
			privilege.Check();
			BroadcastAppUtilConnection conn = new BroadcastAppUtilConnection();
			m_PtrNative = conn.CreateCCNavigationModeInfo(eModeIn, nParamIn, eSortIn);
		}

		/// <summary>
		/// Creates a new CCNavigationModeInfo object.
		/// </summary>
		/// <privilege>http://tizen.org/privilege/internal/default/platform</privilege>
		public CCNavigationModeInfo(Category eModeIn, global::System.Collections.Generic.List<string> listParamIn, SortMode eSortIn)
		{
			privilege.Check();
			BroadcastAppUtilConnection conn = new BroadcastAppUtilConnection();
			m_PtrNative = conn.CreateCCNavigationModeInfo(eModeIn, listParamIn, eSortIn);
		}

		/// <summary>
		/// Creates a new CCNavigationModeInfo object.
		/// </summary>
		public CCNavigationModeInfo(IntPtr ptr)
		{
			// The wrapper takes ownership of ptr and frees it when finalized. The same pointer
			// must not be wrapped twice.
			privilege.Check();
			m_PtrNative = ptr;
		}

		/// <summary>
		/// Finalizes CCNavigationModeInfo
		/// </summary>
		~CCNavigationModeInfo()
		{
			BroadcastAppUtilConnection conn = new BroadcastAppUtilConnection();
			// Frees the native object on finalization. Copies returned by getNative do not keep it
			// alive.
			conn.MemoryFree(m_PtrNative);
		}

		/// <summary>
		/// Get current category
		/// </summary>
		/// <remarks>
		/// <returns>current category of TV</returns>
		/// </remarks>
		public Category getCategory()
		{ BroadcastAppUtilConnection conn = new BroadcastAppUtilConnection(); return conn.getCategory(m_PtrNative); }

		/// <summary>
		/// The pointer stays owned by this instance and is valid only while the instance is
		/// reachable.
		/// </summary>
		public IntPtr getNative()
		{ return m_PtrNative; }

	} // CCNavigationModeInfo
} // namespace Tizen.TV.Broadcast.BroadcastAppUtil
