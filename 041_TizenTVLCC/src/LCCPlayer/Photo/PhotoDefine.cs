/*
 * Photo limits: the pixel cap works out to 33,177,600 pixels.
 */
namespace Tizen.TV.LCC.LCCPlayer.Photo
{
	public static class PhotoDefine
	{
		public static readonly int PHOTO_PIXEL_LIMIT = 7680 * 4320;
		public static readonly int SCLOUD_PHOTO_CACHE_COUNT = 10;
	}
}
