using System;
using System.Runtime.InteropServices;
using Tizen.TV.Broadcast.TVService.Types;
using Tizen.TV.Security.Privilege;

namespace Tizen.TV.Broadcast.BroadcastAppUtil
{
	/// <summary>
	/// Enumerations of Categories
	/// </summary>
	public enum Category
	{
		/// <summary>
		/// Sentinel outside the native range; All starts at 0 because each member's value is passed
		/// to native code as is.
		/// </summary>
		Unknow = -1,
		/// <summary> Transmission_type category is Analog, Digital, Satellite</summary>
		All,
		/// <summary>Service_type category is TV, Radio, Data/Other</summary>
		Service_Type,
		/// <summary>Scramble category is Free-to-Air, Scramble</summary>
		Scrambled,
		/// <summary>Transport category is ATSC, DVB-T, DVB-C</summary>
		Digital,
		/// <summary>SAT category is Astra, Eutelsat</summary>
		Satellite,
		/// <summary>Bouquet category is Bouquet List</summary>
		Bouquet,
		/// <summary>Favorite category is Favorite Group List</summary>
		Favorite,
		/// <summary>Genre category is Film, News, Sport, etc</summary>
		Genre,
		/// <summary>Virtual group category is Preset, User Label</summary>
		Virtual,
		/// <summary>Hotel Bank is triple digit list(0~999)</summary>
		Hotel_Bank,
		/// <summary>Hotel Genre category is Preset, User label</summary>
		Hotel_Genre,
		/// <summary>Hotel Language category is Preset, User label</summary>
		Hotel_Language
	}
	/// <summary>
	/// Enumerations of Sort Mode
	/// </summary>
	public enum SortMode
	{
		/// <summary>
		/// Sentinel; the remaining values start at 0 and are passed to native code unchanged.
		/// </summary>
		Unknow = -1,
		/// <summary> set option by number</summary>
		number = 0,
		/// <summary> set option by name</summary>
		name,
		/// <summary> set option by favorite_index </summary>
		Favorite
	}

	/// <summary>
	/// Thin wrapper over the native broadcast helper. It holds no state, so creating one per call
	/// costs nothing.
	/// </summary>
	internal class BroadcastAppUtilConnection
	{
		[DllImport(Library.Library.BroadcastappUtilLibFile, EntryPoint = "CCNavigationModeInfo_e_ull_e")]
		static extern IntPtr CCNavigationModeInfo_e_ull_e(Category eModeIn, ulong nParamIn, SortMode eSortIn);

		[DllImport(Library.Library.BroadcastappUtilLibFile, EntryPoint = "CCNavigationModeInfo_E_cptrptr_i_E")]
		static extern IntPtr CCNavigationModeInfo_E_cptrptr_i_E(Category eModeIn, string[] listParamIn, int len, SortMode eSortIn);

		[DllImport(Library.Library.BroadcastappUtilLibFile, EntryPoint = "CSetCurrentCategory")]
		static extern bool CSetCurrentCategory(int antennaMode, int serviceMode, IntPtr curCategory);

		[DllImport(Library.Library.BroadcastappUtilLibFile, EntryPoint = "CGetCurrentCategory")]
		static extern IntPtr CGetCurrentCategory(int antennaMode, int serviceMode);

		[DllImport(Library.Library.BroadcastappUtilLibFile, EntryPoint = "CGetCategory")]
		static extern Category CGetCategory(IntPtr Navi);

		[DllImport(Library.Library.BroadcastappUtilLibFile, EntryPoint = "CMemoryFree")]
		static extern void CMemoryFree(IntPtr ptr);

		[DllImport(Library.Library.BroadcastappUtilLibFile, EntryPoint = "CFreeCPtr")]
		static extern void CFreeCPtr(IntPtr ptr);

		[DllImport(Library.Library.BroadcastappUtilLibFile, EntryPoint = "CGetChannelTypeString")]
		static extern IntPtr CGetChannelTypeString(int antennaMode, int serviceMode, int chType);


		public BroadcastAppUtilConnection()
		{}

		public IntPtr CreateCCNavigationModeInfo(Category eModeIn, ulong nParamIn, SortMode eSortIn)
		{
			return CCNavigationModeInfo_e_ull_e(eModeIn, nParamIn, eSortIn);
		}

		public IntPtr CreateCCNavigationModeInfo(Category eModeIn, global::System.Collections.Generic.List<string> listParamIn, SortMode eSortIn)
		{
			// The list is copied to an array because the native function takes a string array plus
			// an explicit length.
			String[] listParamArray = listParamIn.ToArray();
			int len = listParamIn.Count;

			return CCNavigationModeInfo_E_cptrptr_i_E(eModeIn, listParamArray, len, eSortIn);
		}

		public bool SetCurrentCategory(TvMode mode, CCNavigationModeInfo nav)
		{
			return CSetCurrentCategory((int)mode.antennaMode, (int)mode.serviceMode, nav.getNative());
		}

		public bool GetCurrentCategory(TvMode mode, ref IntPtr ptr)
		{ 
			ptr = CGetCurrentCategory((int)mode.antennaMode, (int)mode.serviceMode);
			// A zero pointer from native code is reported as failure.
			return (ptr == IntPtr.Zero) ? false : true; 
		}

		public Category getCategory(IntPtr ptr)
		{ return CGetCategory(ptr); }

		public void MemoryFree(IntPtr ptr)
		{ CMemoryFree(ptr); }

		public string GetChannelTypeString(TvMode mode, int chType)
		{
			IntPtr ptr = CGetChannelTypeString((int)mode.antennaMode, (int)mode.serviceMode, chType);
			string result = Marshal.PtrToStringAnsi(ptr);
			// The returned string is copied into managed memory before the native buffer is freed,
			// so the result stays valid afterwards.
			CFreeCPtr(ptr);
			return result;
		}
	}

	/// <summary>
	/// Checks the platform privilege through Cynara for the label and uid of the current process.
	/// </summary>
	internal class Privilege
	{
		private const string platformPrivilege = "http://tizen.org/privilege/internal/default/platform";
		/// <summary>
		/// Only this Cynara return value counts as allowed. Any other value, including an error
		/// code, denies access.
		/// </summary>
		private const int CynaraAccessAllowed = 2;

		private string smackLabel = null;
		private string uid = null;
		private string clientSession = null;

		internal Privilege()
		{
			if (Cynara.CynaraInitialize(false) != 0)
			{
				Interop.Logger.Info("Cynara initialization fail");
				throw new Exception("Cynara initialization fail");
			}
			// The process security label is read once at construction and reused for every check.
			smackLabel = global::System.IO.File.ReadAllText("/proc/self/attr/current");
			uid = Cynara.GetUid();
			clientSession = "";
		}

		/// <summary>
		/// Every Privilege instance initializes Cynara and finishes it again when finalized.
		/// </summary>
		~Privilege()
		{
			Cynara.CynaraFinish();
		}

		internal void Check()
		{
			try
			{
				if (Cynara.CynaraCheck(smackLabel, clientSession, uid, platformPrivilege) == CynaraAccessAllowed)
				{
					Interop.Logger.Info("CynaraCheck success");
				}
				else
				{
					// A denial is thrown instead of returned, so callers cannot go on without the
					// privilege.
					throw new global::System.MethodAccessException(platformPrivilege);
				}
			}
			catch (ObjectDisposedException e)
			{
				// A disposed Cynara state is reported as an initialization failure.
				throw new Exception("Cynara Initialization Fail", e);
			}
		}
	}
}
