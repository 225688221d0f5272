/*
 * A singleton that keeps a shared resource path and derives a common-asset path from it.
 */
using Tizen.TV.Service.CoBA.Common;

namespace SPDeviceManager.Controls
{
	class ResourceCtrl : Singleton<ResourceCtrl>
	{
		private string SharedResPath = null;
		private string SharedResCommonPath = null;
		public void SetSharedResPath(string path)
		{
			FSLogger.Error("SetSharedResPath: " + path);
			this.SharedResPath = path;
			// The suffix is joined with no separator, so the path given must end in a slash: "/a/"
			// yields "/a/asset/common".
			this.SharedResCommonPath = SharedResPath + "asset/common";
		}
		public string GetSharedResPath()
		{
			FSLogger.Error("GetSharedResPath: " + this.SharedResPath);
			return this.SharedResPath;
		}

	}
}
