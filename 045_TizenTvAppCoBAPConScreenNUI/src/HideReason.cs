/*
 * Enumerates why something was hidden, with None last at value 3.
 */
namespace Tizen.Tv.App.CoBA.PConScreen.NUI
{
	internal enum HideReason
	{
		BySelf = 0,
		ByPause,
		ByExit,
		None
	}
}
