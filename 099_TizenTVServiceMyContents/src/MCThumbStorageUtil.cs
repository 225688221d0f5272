/*
 * Keeps thumbnails on disk under one base folder, with a browser cache and a music-player cache,
 * each an MCDiskCache, plus folder-thumbnail and non-cache subfolders. Callers pick a cache with
 * the requestType strings "requestDataForMusicplayer" or "requestDataForBrowser"; any other string
 * reaches neither cache and gets an empty or false result. The folder creators read the reset flag
 * and, when it is nonzero, wipe the whole tree through RemoveThumbnailDir, then write 0 back so
 * the wipe runs once. Every subfolder sits below THUMB_BASE_PATH, so deleting that folder removes
 * them all.
 */
using System;
using Tizen;
using Tizen.TV;
using Tizen.TV.System;
using Tizen.Applications;
using System.IO;
using Tizen.TV.Service.MyContents;
namespace Tizen.TV.Service.MyContents
{
    public static partial class MCThumbStorageUtil
    {
        /// <summary>
        /// Key of the reset flag read by the folder creators; any nonzero value there triggers a
        /// full wipe.
        /// </summary>
        public static string SMART_HUB_RESET = MCCommonDefine.DB_MYCONTENT_RESET;
        public const string THUMB_BASE_PATH = "/opt/usr/home/owner/share/mycontents_temp/app/";
        public const string MUSIC_THUMB_BASE_PATH = "/opt/usr/home/owner/share/mycontents_temp/app/musicplayer/";
        public const string FOLDER_THUMB_BASE_PATH = "/opt/usr/home/owner/share/mycontents_temp/app/folderthumb";
        /// <summary>
        /// Browser cache over the whole base folder; percent is a const, so it already holds 50
        /// here even though it is declared below.
        /// </summary>
        private static MCDiskCache<string> diskCache = new MCDiskCache<string>("/opt/usr/home/owner/share/mycontents_temp/app/", percent);
	    /// <summary>
	    /// Music cache over a subfolder of the base folder, so deleting the base folder also
	    /// removes its files.
	    /// </summary>
	    private static MCDiskCache<string> musicDiskCache = new MCDiskCache<string>("/opt/usr/home/owner/share/mycontents_temp/app/musicplayer/", percent);
        private const ulong percent = 50;

        /// <summary>
        /// Empties both cache indexes, then deletes the base folder recursively along with the
        /// music, folder-thumbnail and non-cache subfolders; a failed delete is only logged, so the
        /// folder may remain while the indexes are empty.
        /// </summary>
        public static void RemoveThumbnailDir()
        {
            MCLogger.E();
	        if (Directory.Exists(THUMB_BASE_PATH))
	        {
		        // The cache indexes are cleared before the folder is deleted so they never list files
		        // that are gone.
		        if(diskCache != null)
		        {
			      diskCache.Clear();
		        }
		        if(musicDiskCache != null)
		        {
			      musicDiskCache.Clear();
		        }
		        MCLogger.E("RemoveThumbnailDir");

		        try
		        {
			        Directory.Delete(MCThumbStorageUtil.THUMB_BASE_PATH, true);
		        }
		        catch (Exception ex)
		        {
			        MCLogger.E("RemoveThumbnailDir exception e:" + ex.Message);
		        }
	        }
        }


        /// <summary>
        /// Deletes only the folder-thumbnail subfolder and leaves both cache indexes as they are;
        /// failures are logged, not thrown.
        /// </summary>
        public static void RemoveFolderThumbnailDir()
        {
	        if (Directory.Exists(FOLDER_THUMB_BASE_PATH))
	        {
		        MCLogger.E("delete FOLDER_THUMB_BASE_PATH");
		        try
		        {
			        Directory.Delete(MCThumbStorageUtil.FOLDER_THUMB_BASE_PATH, true);
		        }
		        catch (Exception ex)
		        {
			        MCLogger.E("exception e:" + ex.Message);
		        }
	        }
        }

	    /// <summary>
	    /// The music cache adds cb to the handlers it already has, while the browser cache replaces
	    /// any handler set before, so only the latest browser callback fires. An unknown
	    /// requestType registers nothing, and a null one throws NullReferenceException.
	    /// </summary>
	    public static void AddFileRemoveEventCallback(CacheRemoveCallback cb, string requestType)
        {
	        if(requestType.Equals("requestDataForMusicplayer"))
	        {
	  	        MCThumbStorageUtil.musicDiskCache.FileRemoveEvent += new CacheRemoveCallback(cb.Invoke);
	        }
	        else if(requestType.Equals("requestDataForBrowser"))
	        {
    	        if(diskCache == null)
			    {
				    MCLogger.E("AddFileRemoveEventCallback diskCache is null");
			    }
    		    else
			    diskCache.FileRemoveEvent = new CacheRemoveCallback(cb.Invoke);
	        }
	        else
	        {

	        }
        }

        /// <summary>
        /// On first use this creates the base folder and resets the flag to 0, since a new folder
        /// holds nothing to wipe. If the folder exists and the flag is nonzero, the tree is wiped
        /// and recreated empty; with the flag at 0 nothing changes.
        /// </summary>
        public static void CreateThumbnailBaseDir()
        {
	        if (!Directory.Exists(THUMB_BASE_PATH))
	        {
		        try
		        {
			        Directory.CreateDirectory(MCThumbStorageUtil.THUMB_BASE_PATH);
		        }
		        catch (Exception ex)
		        {
			        MCLogger.E("CreateThumbnailBaseDir exception e: [" + ex.Message + "]");
		        }
                // Reached even when the create above failed and was only logged.
                Vconf.SetInt(MCCommonDefine.DB_MYCONTENT_RESET, 0);
                // The browser cache is rebuilt only if it is missing; an existing instance and its
                // index are kept.
                if (diskCache == null)
                {
                    diskCache = new MCDiskCache<string>(MCThumbStorageUtil.THUMB_BASE_PATH, percent);
                }
            }
	        else
	        {
		        int ret = 0;
		        Vconf.GetInt(SMART_HUB_RESET, out ret);
		        MCLogger.E(String.Format("db/mycontents/reset value: [{0}]", ret));
		        if (0 != ret)
		        {
			        MCLogger.E("factory / smarthub reset remove all thumbnail cache files");
			        RemoveThumbnailDir();
			        // The flag is cleared right after the wipe so later calls read 0 and keep
			        // their files.
			        Vconf.SetInt(MCCommonDefine.DB_MYCONTENT_RESET, 0);
			        MCLogger.E("Create thumbnail cache folder again");
			        // This create is not inside a try, so a failure here reaches the caller,
			        // unlike the create on first use.
			        Directory.CreateDirectory(MCThumbStorageUtil.THUMB_BASE_PATH);
		        }
	        }
        }
        /// <summary>
        /// Recreates the folder on demand so callers can write into the returned path at once; a
        /// failed create is thrown, not logged.
        /// </summary>
        public static string GetThumbnailBasePath()
        {
            MCLogger.E();
	        if (!Directory.Exists(MCThumbStorageUtil.THUMB_BASE_PATH))
	        {
		        MCLogger.E(" create thumbnail path");
		        Directory.CreateDirectory(MCThumbStorageUtil.THUMB_BASE_PATH);
	        }

	        return MCThumbStorageUtil.THUMB_BASE_PATH;
        }

	    /// <summary>
	    /// Works like GetThumbnailBasePath for the music subfolder; CreateDirectory also builds the
	    /// base folder if that is missing.
	    /// </summary>
	    public static string GetMusicPlayerThumbnailBasePath()
        {
	        MCLogger.E(" Get musicplayer ThumbnailBasePath");
	        if (!Directory.Exists(MUSIC_THUMB_BASE_PATH))
	        {
	  	        MCLogger.E(" create musicplayer thumbnail path");
  		        Directory.CreateDirectory(MCThumbStorageUtil.MUSIC_THUMB_BASE_PATH);
	        }
	        MCLogger.E("  MUSIC_THUMB_BASE_PATH = /opt/usr/home/owner/share/mycontents_temp/app/musicplayer/");
	        return MCThumbStorageUtil.MUSIC_THUMB_BASE_PATH;
        }

        public static string GetFolderThumbnailBasePath()
        {
            MCLogger.E();
	        if (!Directory.Exists(MCThumbStorageUtil.FOLDER_THUMB_BASE_PATH))
	        {
		        MCLogger.E(" create FOLDER_THUMB_BASE_PATH");
		        Directory.CreateDirectory(MCThumbStorageUtil.FOLDER_THUMB_BASE_PATH);
	        }
	        return MCThumbStorageUtil.FOLDER_THUMB_BASE_PATH;
        }

        /// <summary>
        /// Returns the path without creating it or checking that it exists.
        /// </summary>
        public static string GetThumbnailNoneCachePath()
        {
	        return "/opt/usr/home/owner/share/mycontents_temp/app/nonecache/";
        }

        /// <summary>
        /// Ensures THUMB_BASE_PATH + storageId exists; the base ends with a slash, so storageId
        /// "usb1" gives .../app/usb1. Any exception, including one from the reset wipe, is logged
        /// and swallowed.
        /// </summary>
        public static void CreateThumbCacheFolder(string storageId)
        {
	        MCLogger.E(" CreateThumbCacheFolder  storageId: [" + storageId+ "]");
	        try
            {
		        if (!Directory.Exists(THUMB_BASE_PATH + storageId))
		        {
			        Directory.CreateDirectory(THUMB_BASE_PATH + storageId);
                    // A newly created subfolder resets the flag without a wipe, even if the flag
                    // was nonzero.
                    Vconf.SetInt(MCCommonDefine.DB_MYCONTENT_RESET, 0);
                    if (diskCache == null)
                    {
                        diskCache = new MCDiskCache<string>(MCThumbStorageUtil.THUMB_BASE_PATH, percent);
                    }
                }
		        else
		        {
			        int ret = 0;
			        Vconf.GetInt(SMART_HUB_RESET, out ret);
			        MCLogger.E(String.Format("db/mycontents/reset value: [{0}]", ret));
			        if (0 != ret)
			        {
				        MCLogger.E("factory / smarthub reset remove all thumbnail cache files");
				        RemoveThumbnailDir();
				        Vconf.SetInt(MCCommonDefine.DB_MYCONTENT_RESET, 0);
				        MCLogger.E("Create thumbnail cache folder again");
				        // The base folder and the storageId subfolder deleted with it are both
				        // recreated here.
				        Directory.CreateDirectory(MCThumbStorageUtil.THUMB_BASE_PATH + storageId);
			        }
		        }

	        }
	        catch (Exception ex)
	        {
		        MCLogger.E("CreateThumbCacheFolder exception error: [" + ex.Message + "]");
	        }
       }

       /// <summary>
       /// Follows CreateThumbCacheFolder, except that after a reset wipe only the base folder is
       /// recreated, so the foldId subfolder stays absent until a later call creates it.
       /// </summary>
       public static void CreateThumbNoneCacheFolder(string foldId)
       {
	       MCLogger.E(" CreateThumbNoneCacheFolder  foldId: [" + foldId + "]");
	       try
	       {
		       if (!Directory.Exists(THUMB_BASE_PATH + foldId))
		       {
         		MCLogger.E(" CreateThumbNoneCacheFolder  foldId is not existe ");
			        Directory.CreateDirectory(THUMB_BASE_PATH + foldId);
			        Vconf.SetInt(MCCommonDefine.DB_MYCONTENT_RESET, 0);
			        if (diskCache == null)
			        {
				        diskCache = new MCDiskCache<string>(MCThumbStorageUtil.THUMB_BASE_PATH, percent);
			        }
		       }
		       else
		       {
			        int ret = 0;
			        Vconf.GetInt(SMART_HUB_RESET, out ret);
			        MCLogger.E(String.Format("db/mycontents/reset value: [{0}]", ret));
			        if (0 != ret)
			        {
				        MCLogger.E("factory / smarthub reset remove all thumbnail cache files");
				        RemoveThumbnailDir();
				        Vconf.SetInt(MCCommonDefine.DB_MYCONTENT_RESET, 0);
				        MCLogger.E("Create thumbnail cache folder again");
				        Directory.CreateDirectory(MCThumbStorageUtil.THUMB_BASE_PATH);
			        }
		       }

	       }
	       catch (Exception ex)
	       {
		        MCLogger.E("CreateThumbNoneCacheFolder exception: [" + ex.Message + "]");
	       }
       }

       /// <summary>
       /// Removes only the Photo subfolder of the non-cache path, first dropping its entries from
       /// the browser index through ClearPtpCache; if the folder is missing, the index is left
       /// untouched.
       /// </summary>
       public static void RemoveThumbNoneCacheFolder()
       {
	       MCLogger.E("...... remove PTP nonecache path");
	       if (Directory.Exists("/opt/usr/home/owner/share/mycontents_temp/app/nonecache/Photo/"))
	       {
		        if(diskCache != null)
		        {
			      diskCache.ClearPtpCache();
		        }
		        MCLogger.E("Remove nonecache dir");
		        try
		        {
			         Directory.Delete("/opt/usr/home/owner/share/mycontents_temp/app/nonecache/Photo/", true);
		        }
		        catch (Exception ex)
		        {
			         MCLogger.E("Remove nonecache dir exception error: [" + ex.Message + "]");
		        }
	       }
       }

       /// <summary>
       /// Looks up the file for mediaId in the cache chosen by requestType. A null browser cache or
       /// an unknown type gives an empty string, and the music cache is used without a null check.
       /// </summary>
       public static string GetTumbnailFile(string mediaId, string requestType)
       {
	        MCLogger.E("GetTumbnailFile mediaId: [" + mediaId + "]");
	        if(requestType.Equals("requestDataForMusicplayer"))
	        {
		        return MCThumbStorageUtil.musicDiskCache.Get(mediaId);
	        }
	        else if(requestType.Equals("requestDataForBrowser"))
	        {
		        if(diskCache == null)
		        {
			        MCLogger.E("GetTumbnailFile diskCache is null");
			        return "";
		        }
		        else
			        return diskCache.Get(mediaId);
	        }
	        return "";
       }

       /// <summary>
       /// Uses the same routing as GetTumbnailFile, answering false where that method returns an
       /// empty string.
       /// </summary>
       public static bool ThumbnailFileExist(string mediaId, string requestType)
       {
	        MCLogger.E("ThumbnailFileExist mediaId: [" + mediaId + "], requestType = [" + requestType + "]");

	        bool ret = false;
	        if(requestType.Equals("requestDataForMusicplayer"))
	        {
		        ret = musicDiskCache.IsExist(mediaId);
		        MCLogger.E("music ThumbnailFileExist ret? : " + ret);
		        return ret;
	        }
	        else if(requestType.Equals("requestDataForBrowser"))
	        {
		        if(diskCache == null)
		        {
			        MCLogger.E(" browser diskCache is null");
			        return false;
		        }
		        else
		        {
			        ret = diskCache.IsExist(mediaId);
			        MCLogger.E("browser thumbnail exist or not : " + ret);
			        return ret;
		        }
	        }
	        return false;
       }

       /// <summary>
       /// Records thumbnailFile under mediaId in the chosen cache and returns that cache's result;
       /// false for an unknown type or a null browser cache.
       /// </summary>
       public static bool Add(string mediaId, string thumbnailFile, string requestType)
       {
	       MCLogger.E("Add mediaId: [" + mediaId + "] thumbnailFile: [" +  thumbnailFile + "] requestType : [" + requestType+ "]");
	       if(requestType.Equals("requestDataForMusicplayer"))
	       {
		       return musicDiskCache.Add(mediaId, thumbnailFile);
	       }
	       else if(requestType.Equals("requestDataForBrowser"))
	       {
		       if(diskCache == null)
		       {
			       MCLogger.E("ThumbFolderUtil Add diskCache is null");
			       return false;
		       }
		       else
			       return diskCache.Add(mediaId, thumbnailFile);
	       }
	       return false;
       }

       /// <summary>
       /// Reports the browser cache's figure only; 0 when that cache is null, which a caller cannot
       /// tell apart from no space left.
       /// </summary>
       public static ulong GetMyContentsAvailableSpace()
       {
	       if(diskCache == null)
	       {
		       MCLogger.E("GetMyContentsAvailableSpace diskCache is null");
		       return 0;
	       }
	       else
		       return diskCache.GetMyContentsAvailableSpace();
       }

       /// <summary>
       /// Trims each cache with its own fixed argument, 18432 for the browser cache and 2048 for
       /// the music cache, passed as they stand.
       /// </summary>
       public static void ClearOldCache()
       {
    	    if(diskCache != null)
	        {
	          diskCache.RemoveOldItems(18432);
	        }
	        if(musicDiskCache != null)
	        {
	          musicDiskCache.RemoveOldItems(2048);
	        }
       }

       /// <summary>
       /// Only the browser cache is measured; the music cache is not counted.
       /// </summary>
       public static ulong GetArtAppUsedSpace()
       {
	       MCLogger.E("check art app used space");
	       if(diskCache == null)
	       {
		       MCLogger.E(" diskCache is null");
		       return 0;
	       }
	       else
	       {
		       ulong retSize = diskCache.GetArtAppUsedSpace();
		       MCLogger.E(String.Format(" used KB Size = [{0}] KB", retSize));

		        // Integer division truncates: 5120 becomes 5, and anything under 1024 becomes 0.
		        retSize /= 1024; //--->MB size
		       MCLogger.E(String.Format("used MB Size = [{0}] MB", retSize));
		       return retSize;
	       }
       }

       /// <summary>
       /// Asks the browser cache whether fileSize fits; false when that cache is null.
       /// </summary>
       public static bool IsAvailableMemory(ulong fileSize)
       {
	       MCLogger.E(String.Format("fileSize = [{0}]", fileSize));
	       bool retValue = false;
	       if(diskCache == null)
	       {
		       MCLogger.E(" diskCache is null");
		       return false;
	       }
	       else
	       {
		       retValue = diskCache.IsAvailableMemory(fileSize);
		       MCLogger.E(String.Format("...... ret = [{0}] MB]", retValue));
		       return retValue;
	       }
       }

       /// <summary>
       /// The result comes from the browser cache, so the initial true is always overwritten; a
       /// null cache gives false.
       /// </summary>
       public static bool IsSystemAvailable()
       {
	       bool ret = true;
	       MCLogger.E();
	       if(diskCache == null)
	       {
		       MCLogger.E(" diskCache is null");
		       return false;
	       }
	       else
	       {
		        ret = diskCache.IsSystemAvailable();
		        MCLogger.E(String.Format("... ret = [{0}]", ret));
		        return ret;
	      }
       }
    }//end class
}//end namespace
