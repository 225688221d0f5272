/*
 * Holds image URLs for one package and key. SetJson parses a JSON string into URLs through
 * ImageParser, asks FSDownloadManager to download each one with no listener, and records them.
 * AddImage only records a URL and starts no download. If parsing fails, nothing is requested. The
 * finalizer clears the recorded list.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;


namespace Tizen.TV.Service.CoBA.Core
{
    public sealed class ImageManager
    {
        private string packageName;
        private string key;
        private FSDownloadManager dm = new FSDownloadManager();
        /// <summary>
        /// URLs from AddImage and SetJson; nothing in this class reads it back.
        /// </summary>
        List<String> lists = new List<String>();
        public ImageManager(string packageName, string key)
        {
            FSPrivilegeUtil.PrivilegeChecker();
            FSLogger.DebugC("  PackageName:%s1, key:%s2", packageName, key);
            this.packageName = packageName;
            this.key = key;
        }

        public void AddImage(string url)
        {
            lists.Add(url);
        }

        public void SetJson(string str)
        {
            string[] urls = null;
            FSLogger.DebugC("JSON: %s1", str);
            if (ImageParser.GetImage(str, out urls) == false)
            {
                FSLogger.DebugC("SetJson failed...");
                return;
            }
            string key = this.key;
            foreach (string url in urls)
            {
                FSLogger.DebugC("    ITEM: %s1", url);
	            // Each download is tagged with this instance's package name and key.
	            dm.RequestDownloadImage(new FSDownloadManager.FSUrl(packageName, key, url), (FSListener)null);
                lists.Add(url);
            }
        }
		~ImageManager()
		{
			FSLogger.DebugC("CompImageManager Destructor");
			lists.Clear();
			lists = null;
		}
    }
}
