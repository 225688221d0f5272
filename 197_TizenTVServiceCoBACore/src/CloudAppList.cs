/*
 * Keeps a list of store IDs and, when the WIZARD_MODE config reads "OFF", serializes it to JSON
 * and requests a Bnr backup under a fixed ID. Init clears the list, AddApp appends to it, and
 * Backup sends it. The JSON of the last accepted request is remembered, so a list that has not
 * changed is not sent again.
 */
using System;
using Newtonsoft.Json;
using Tizen.TV.Service.Bnr;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core
{
    public class CloudAppList : Singleton<CloudAppList>
    {
        private BackupAppList backupAppList;
        /// <summary>
        /// The same ID is passed to Initialize, Backup and Finalize, so all three calls use one
        /// identifier.
        /// </summary>
        private readonly string OOBE_FIRSTSCREEN_ID = "B0sXZxGHZD";
        /// <summary>
        /// Set only when Bnr returns ERROR_NONE, so a failed request is retried the next time
        /// Backup runs with the same list.
        /// </summary>
        private string currentJsonSchema = "";

        private CloudAppList()
        {
            FSLogger.DebugC("CloudAppList");
            backupAppList = new BackupAppList();
        }

        ~CloudAppList()
        {
            FSLogger.DebugC("~CloudAppList");
        }

        public void Init()
        {
            // currentJsonSchema is not reset, so rebuilding the same list after Init makes the
            // next Backup skip as unchanged.
            backupAppList.apps.Clear();
        }

        public void AddApp(string storeId)
        {
            FSLogger.DebugC("AddApp : %s1", storeId);
            // Duplicates are not checked; adding the same store ID twice gives two entries in the
            // JSON.
            backupAppList.apps.Add(new BackupAppList.Apps(storeId));
        }

        public void Backup()
        {
            string wizardMode;
            FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.WIZARD_MODE, out wizardMode);
            FSLogger.DebugC("wizardMode:%s1", wizardMode);
            // Any value other than "OFF" skips the backup entirely.
            if (wizardMode != "OFF")
            {
                //Do nothing
            }
            else
            {
                FSLogger.DebugC("Backup :%d1", backupAppList.apps.Count);
                string jsonString = JsonConvert.SerializeObject(backupAppList);
                FSLogger.DebugC("CloudAppList : %s1", jsonString);

                if (jsonString.Equals(currentJsonSchema))
                {
                    FSLogger.DebugC("This schema is same.");
                    //Do nothing
                }
                else
                {
                    try
                    {
                        Bnr.Bnr.Initialize(OOBE_FIRSTSCREEN_ID, "OOBEFirstScreen");
                        Bnr.Bnr.ErrorCode ret = Bnr.Bnr.ErrorCode.ERROR_NONE;
                        ret = Bnr.Bnr.Backup(OOBE_FIRSTSCREEN_ID, jsonString, null);
                        if (ret == Bnr.Bnr.ErrorCode.ERROR_NONE)
                        {
                            FSLogger.DebugC("Backup requested successfully");
                            currentJsonSchema = jsonString;
                        }
                        else
                        {
                            FSLogger.DebugC("bnr backup error :%s1", FSLogger.GetEnumName(ret));
                        }
                        // Finalize runs after both success and error codes, but not if Initialize
                        // or Backup throws; the exception is only logged.
                        Bnr.Bnr.Finalize(OOBE_FIRSTSCREEN_ID);

                    }
                    catch (Exception e)
                    {
                        FSLogger.Error(e);
                    }
                }
            }
        }
    }

}
