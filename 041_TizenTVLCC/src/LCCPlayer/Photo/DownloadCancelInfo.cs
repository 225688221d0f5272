/*
 * Carries the reason a photo download was cancelled, plus photo width and height fields that
 * default to zero.
 */
namespace Tizen.TV.LCC.LCCPlayer.Photo
{
	public class DownloadCancelInfo
	{
		public enum Cause
		{
			Unknown,
			CossError,
			PhotoSizeLimit,
			UserCancel,
			TimeOut,
			NewPhoto,
			MobileCancel
		}

		public DownloadCancelInfo.Cause cause = Cause.Unknown;
		public int photoWidth = 0;
		public int photoHeight = 0;

		public DownloadCancelInfo(Cause cancelCause)
		{
			cause = cancelCause;
		}
	}
}
