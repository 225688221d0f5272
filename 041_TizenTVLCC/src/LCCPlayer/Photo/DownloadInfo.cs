/*
 * Describes one photo to download: its source kind, id, upload and local paths, index and mobile
 * OS, plus landscape and portrait image rectangles with a boolean flag beside each.
 */
namespace Tizen.TV.LCC.LCCPlayer.Photo
{
	public class DownloadInfo
	{
		public enum SourceType
		{
			D2D,
			D2S,
			SCloud,
			Unknown
		}

		public SourceType type = SourceType.Unknown;
		public string id = "";
		public string uploadPath = "aos_SmartThings";
		public string path;
		public int imageIndex = -1;
		public string mobileOSType;

		// Image data(point)
		public bool isExistImagePt = false;
		public bool isExistImagePortraitPt = false;
		public float imageX = 0.0f;
		public float imageY = 0.0f;
		public float imageWidth = 0.0f;
		public float imageHeight = 0.0f;
		public float imagePortraitX = 0.0f;
		public float imagePortraitY = 0.0f;
		public float imagePortraitWidth = 0.0f;
		public float imagePortraitHeight = 0.0f;

		public override string ToString()
		{
			// Only type and path appear in the text; the id, index and rectangle fields are left
			// out.
			return string.Format(string.Format("type : [{0}]  path : [{1}]", type, path));
		}
	}
}
