using Tizen.TV.Broadcast.TVService.Types;

namespace Tizen.TV.Broadcast.BroadcastAppUtil
{
	/// <summary>
	/// Summary description for CCChInfoUtil.
	/// </summary>
	public class CCChInfoUtil
	{
		private BroadcastAppUtilConnection connection = null;
		/// <summary>
		/// The field initializer runs before the constructor body, so Cynara initialization happens
		/// first.
		/// </summary>
		private Privilege privilege = new Privilege();

		/// <summary>
		/// Creates a new CCChInfoUtil object.
		/// </summary>
		public CCChInfoUtil()
		{
			connection = new BroadcastAppUtilConnection();
			// The privilege is checked once here and is not repeated per call.
			privilege.Check();
		}

		/// <summary>
		/// Get channel type string.
		/// </summary>
		/// <remarks>
		/// <param name="mode">Tv mode of current channel index</param>
		/// <param name="chType">Current channel index type</param>
		/// <returns>Returns channel type string</returns>
		/// </remarks>
		public string GetChannelTypeString(TvMode mode, int chType)
		{
			// The native string buffer is freed inside the connection, so the caller gets a
			// managed copy.
			return connection.GetChannelTypeString(mode, chType);
		}
	}
}
