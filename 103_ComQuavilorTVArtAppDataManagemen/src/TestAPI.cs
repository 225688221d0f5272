/*
 * Runs the hotel cloning backup or restore flow for the art app on demand. Each method initializes
 * the shared HotelCloneControl instance, then passes a fixed package id, request name and clone
 * directory to HandleCloningRequest. Any exception is logged and becomes a false return, and the
 * closing "-" log line is written only on success.
 */
using System;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    public class TestAPI
    {
        const string HotelCloningPackage = "org.tizen.ephotel-cloning";
        const string AppFolderName = "art-app";
        /// <summary>
        /// Includes a trailing slash, and the same directory serves both backup and restore.
        /// </summary>
        const string CloneDirectory = "/opt/usr/apps/org.tizen.ephotel-cloning/data/Clone/art-app/";
        public static bool TestHotelCloneBackUp()
        {
            ArtLog.I("TestHotelCloneBackUp+");
            try
            {
                HotelCloneControl.Instance.Initialize();
                HotelCloneControl.Instance.HandleCloningRequest("org.tizen.art-app", "request_clone_backup", CloneDirectory);
            }
            catch (Exception e)
            {
                ArtLog.E(e.ToString());
                return false;
            }
            ArtLog.I("TestHotelCloneBackUp-");
            return true;
        }

        public static bool TestHotelCloneRestore()
        {
            ArtLog.I("TestHotelCloneRestore+");
            try
            {
                HotelCloneControl.Instance.Initialize();
                HotelCloneControl.Instance.HandleCloningRequest("org.tizen.art-app", "request_clone_restore", CloneDirectory);
            }
            catch (Exception e)
            {
                ArtLog.E(e.ToString());
                return false;
            }
            ArtLog.I("TestHotelCloneRestore-");
            return true;
        }
    }
}
