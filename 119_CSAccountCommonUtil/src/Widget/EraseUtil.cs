using Tizen.NUI.BaseComponents;

namespace CSAccount.Common_Util.Widget
{
	public class EraseUtil
	{
		/// <summary>
		/// Null is ignored. The view is hidden and unparented before Dispose, and the caller's
		/// variable is set to null afterwards.
		/// </summary>
		public static void DisposeAndErase<T>(ref T view) where T : View
		{
			if (null != view) {
				view.Hide ();
				view.Unparent ();
				view.Dispose ();
				view = null;
			}
		}
	}
}
