/*
 * Lets a hotel-model TV back up and restore this app's data on request from one of two accepted
 * packages, over a message port. Initialize waits in the background for the media D-Bus and then
 * opens the listening port. OnMessage checks the sender and passes the request to
 * HandleCloningRequest, which runs Backup or Restore and replies with "success" or "failed". Both
 * operations accept only the fixed clone directory. Each copies the database file first, then
 * hands the rest to a component chosen once from the lifestyle type. Replies go out through the
 * same port object that was opened for listening.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Tizen.Applications;
using Tizen.Applications.Messages;
using Tizen.TV.Multimedia;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.NUI;
using Tizen.TV.System.SysEvent;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    internal sealed class HotelCloneControl
    {
        public static HotelCloneControl Instance { get; } = new HotelCloneControl();
        /// <summary>
        /// Set before the background work starts, so later calls return early. It is never cleared,
        /// so a startup that fails is not retried. Non-hotel models return before it is set.
        /// </summary>
        private volatile bool initRequested = false;
        /// <summary>
        /// Stays null until InitMessagePort succeeds. It is both the listener and the sender of
        /// replies.
        /// </summary>
        private MessagePort msgPort;
        private const string HotelCloningPackage = "org.tizen.ephotel-cloning";
        private const string HotelPNPPackage = "org.tizen.wizard";
        private const string AppFolderName = "art-app";
        /// <summary>
        /// Backup and Restore compare the requested path to this value exactly, character for
        /// character, including the trailing slash.
        /// </summary>
        private const string CloneDirectory
            = "/opt/usr/apps/org.tizen.ephotel-cloning/data/Clone/" + AppFolderName + "/";
        private const string PortName = "EpCloneMessagePort";

        const string FileNameDB = "backup.db";
        const string BackUpCmd = "request_clone_backup";
        const string RestoreCmd = "request_clone_restore";
        /// <summary>
        /// Chosen once in the constructor. Frame lifestyle gets the art component and every other
        /// type gets the ambient one. BackupCloneData and RestoreCloneData call it after the
        /// database copy.
        /// </summary>
        private IHotelCloneComp comp;

        private HotelCloneControl()
        {
            if (SystemInfoUtil.LifeStyleType == LifeStyleTypes.Frame)
            {
                comp = new HotelCloneArtComp();
            }
            else
            {
                comp = new HotelCloneAmbientComp();
            }
        }

        public void Initialize()
        {
            if (HotelUtil.IsHotelTV() == false)
            {
                ArtLog.E("no hotel model");
                return;
            }

            ArtLog.E("init");
            if (initRequested)
            {
                ArtLog.E("already requested");
                return;
            }
            initRequested = true;

            // The wait for D-Bus can block for a long time, so it runs on a thread-pool task and
            // Initialize returns right away.
            Task.Run(() =>
            {
                try
                {
                    int ret = 0, trialCount = 0;
                    if (SysEvent.IsDbusReady(SysEvent.BusType.Media) == 1)
                    {
                        ArtLog.E("dbus ready");
                        InitMessagePort();
                    }
                    else
                    {
                        // Each failed wait logs, sleeps one second and counts up. The break is
                        // checked before counting, so trials 0, 1 and 2 are retried and the fourth
                        // failed wait stops the loop. If D-Bus never becomes ready, the port is
                        // never opened and no cloning request can arrive.
                        while ((ret = SysEvent.WaitDbusReady(SysEvent.BusType.Media, 10000)) != 1)
                        {
                            if (trialCount == 3)
                            {
                                break;
                            }
                            ArtLog.E("MessagePort Inistialization timeout, try time : " + trialCount);
                            Task.Delay(1000).Wait();
                            trialCount++;
                        }

                        if (ret == 1)
                        {
                            ArtLog.E("Dbus ready!");
                            InitMessagePort();
                        }
                    }
                }
                catch (Exception e)
                {
                    ArtLog.E(e.ToString());
                }
            });
        }

        public void HandleCloningRequest(string caller, string request, string path)
        {
            ArtLog.E("caller : " + caller + " , request : " + request + " , path : " + path);
            // Any other request string gets no reply at all.
            switch (request)
            {
                case RestoreCmd:
                    {
                        string requestResult = "failed";
                        // A null or mismatched path makes Restore return false, so the caller
                        // still receives a "failed" reply rather than nothing.
                        if (Restore(path))
                        {
                            requestResult = "success";
                        }
                        SendMssage("response_clone", requestResult, caller);
                        break;
                    }

                case BackUpCmd:
                    {
                        string requestResult = "failed";
                        if (Backup(path))
                        {
                            requestResult = "success";
                        }
                        SendMssage("response_clone", requestResult, caller);

                        // The reply is sent first. Only when the data manager has not finished
                        // initializing is an urgent event queued to exit the app. The restore
                        // branch never exits.
                        if (!DataManager.Instance.IsInitialized)
                        {
                            FSEventManager.Send(new FSEventManager.FunctionCallback<FSEventManager.Object>((obj) =>
                            {
                                ArtLog.E("Exit Art app after cloning");
                                Application.Current.Exit();
                            }), null, FSEventManager.Priority.Urgent);
                        }
                        break;
                    }
                default:
                    break;
            }
        }

        private void InitMessagePort()
        {
            try
            {
                ArtLog.E("Message PortName : " + PortName);
                msgPort = new MessagePort(PortName, false);
                msgPort.MessageReceived += OnMessage;
                // Nothing is received until Listen is called, so the handler is attached before
                // it.
                msgPort.Listen();
            }
            catch (Exception e)
            {
                ArtLog.E("error : " + e.ToString());
            }
        }

        private void OnMessage(object sender, MessageReceivedEventArgs e)
        {
            ArtLog.E("OnMessageReceived: " + e.Remote?.AppId);
            if (e.Remote?.AppId == null)
            {
                ArtLog.E("e.Remote.AppId is null");
                return;
            }

            // Only the cloning package and the setup wizard package are served. Requests from any
            // other sender are dropped without a reply.
            if (!e.Remote.AppId.Equals(HotelCloningPackage) && !e.Remote.AppId.Equals(HotelPNPPackage))
            {
                ArtLog.E("Cloning request sent by unsupported package.");
                return;
            }

            if (e.Message != null && e.Message.TryGetItem("externalRequest", out string request))
            {
                // The return value is ignored. A message without "path" leaves path null, which
                // then fails inside Backup or Restore.
                e.Message.TryGetItem("path", out string path);
                ArtLog.E("externalRequest : " + request + " , path : " + path);
                HandleCloningRequest(e.Remote.AppId, request, path);
            }
        }

        private bool Restore(string strPath)
        {
            ArtLog.E("strPath: " + strPath);
            try
            {
                // Normalizes the caller's base path. For example, ".../data/Clone/" becomes
                // ".../data/Clone/art-app/", which equals CloneDirectory. ".../data/Clone" without
                // a slash becomes ".../data/Cloneart-app/" and is rejected. A null path throws
                // here and is caught below.
                if (!strPath.EndsWith("art-app/"))
                {
                    strPath = strPath + "art-app/";
                }

                if (strPath != CloneDirectory)
                {
                    throw new Exception("Backup path miss-match " + CloneDirectory);
                }

                // Restore needs an existing folder, while Backup creates a missing one.
                if (!Directory.Exists(strPath))
                {
                    throw new Exception("No backup folder " + strPath);
                }
            }
            catch (Exception e)
            {
                ArtLog.E(e.ToString());
                return false;
            }

            if (!RestoreCloneData(strPath))
            {
                ArtLog.E("Restore Fail");
                return false;
            }

            ArtLog.E("Restore Done");
            return true;
        }

        private bool Backup(string strPath)
        {
            ArtLog.E("strPath: " + strPath);
            try
            {
                if (!strPath.EndsWith("art-app/"))
                {
                    strPath = strPath + "art-app/";
                }

                if (strPath != CloneDirectory)
                {
                    throw new Exception("Backup path miss-match " + CloneDirectory);
                }

                if (!Directory.Exists(strPath))
                {
                    Directory.CreateDirectory(strPath);
                }
            }
            catch (Exception e)
            {
                ArtLog.E(e.ToString());
                return false;
            }

            if (!BackupCloneData(strPath))
            {
                ArtLog.E("Backup Fail");
                return false;
            }

            ArtLog.E("Backup Done");
            return true;
        }

        private bool BackupCloneData(string strPath)
        {
            ArtLog.E("strPath: " + strPath);

            // Starts as true, so a missing database file, which BackUpDB only logs, still counts
            // as success. Any exception from either step turns it to false.
            bool returnValue = true;

            try
            {
                // If this throws, the component's backup is skipped because it comes second in the
                // same try block.
                BackUpDB(strPath);
                comp?.BackUp(strPath);
            }
            catch (Exception e)
            {
                ArtLog.E("exception is " + e.ToString());
                returnValue = false;
            }
            return returnValue;
        }

        private bool RestoreCloneData(string strPath)
        {
            ArtLog.E("strPath: " + strPath);

            bool returnValue = true;
            try
            {
                RestoreDB(strPath);
                comp?.Restore(strPath);
            }
            catch (Exception e)
            {
                ArtLog.E("exception is " + e.ToString());
                returnValue = false;
            }
            return returnValue;
        }

        private void SendMssage(string key, string value, string appID)
        {
            try
            {
                ArtLog.E("SEND k:" + key + " v:" + value + " id:" + appID);
                Bundle b = new Bundle();
                b.AddItem(key, value);
                // The reply is addressed to the caller's port of the same name. A send failure is
                // only logged and does not change the outcome already decided.
                msgPort.Send(b, appID, PortName);
            }
            catch (Exception e)
            {
                ArtLog.E("failed to send msg : " + e.ToString());
            }
        }

        private void BackUpDB(string strPath)
        {
            string srcPath = DBDefine.DBPath.File;
            string destPath = strPath + FileNameDB;
            if (!File.Exists(srcPath))
            {
                ArtLog.E("no db file " + srcPath);
                return;
            }

            // The final true overwrites a backup.db left from an earlier clone.
            File.Copy(srcPath, destPath, true);
            ArtLog.E("done " + srcPath + " -> " + destPath);
        }

        private void RestoreDB(string strPath)
        {
            string srcPath = strPath + FileNameDB;
            // The restored file is written as backup.db inside the database directory, not over
            // DBDefine.DBPath.File.
            string destPath = DBDefine.DBPath.Directory + FileNameDB;
            if (!File.Exists(srcPath))
            {
                ArtLog.E("no file " + srcPath);
                return;
            }
            if (!Directory.Exists(DBDefine.DBPath.Directory))
            {
                Directory.CreateDirectory(DBDefine.DBPath.Directory);
            }

            File.Copy(srcPath, destPath, true);
            ArtLog.E("done " + srcPath + " -> " + destPath);
        }

        /// <summary>
        /// When the hotel backup file exists, it replaces the live database. The move removes the
        /// source, so the swap happens once per backup file.
        /// </summary>
        internal void BackupDBFileProcessing()
        {
            try
            {
                if(File.Exists(DBDefine.DBPath.HotelBakcupFile))
                {
                    ArtLog.E("need to overwrite hotel backup");
                    // File.Move throws if the destination exists, so the current file is deleted
                    // first. If the move then fails, the exception is only logged.
                    File.Delete(DBDefine.DBPath.File);
                    File.Move(DBDefine.DBPath.HotelBakcupFile, DBDefine.DBPath.File);
                    ArtLog.E("overwrite hotel backup done");
                }
            }
            catch(Exception exception)
            {
                ArtLog.E("error : " + exception.ToString());
            }
        }
    }
}
