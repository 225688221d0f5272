/*
 * Brings the SQLite database into a usable state. InitializeDB validates it through a
 * DiagnosisService created on first use. When validation reports an essential-table or old-version
 * error and NeedMigration agrees, it runs a migration. It then opens the connection if
 * IsExecutable reports it unusable, and adds Tlog content. Any exception leads to CreateDB and a
 * migration status reset before the next attempt, with at most three attempts. The last two
 * helpers build default JSON version names and file paths from a type prefix.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Mono.Data.Sqlite;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ContentService;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    internal partial class DBControl
    {
        // connection and dbDiagnosisService are declared in DBControl.cs, tableList (with its tables)
        // in DBControl.Instance.cs.


        internal bool InitializeDB(bool isMainThread = false)
        {
            // Each failed attempt rebuilds the database in the catch before the next try; false is
            // returned after the third.
            int retryCnt = 0;
            while(retryCnt < 3)
            {
                try
                {
                    ArtLog.E("InitializeDB+ retry : " + retryCnt.ToString());
                    retryCnt++;

                    // The service is built once and reused across attempts and later calls. It
                    // checks DBDefine.DBPath.File against tableList, using the given version key,
                    // basic info table and expected version string.
                    if(dbDiagnosisService == null)
                    {
                        dbDiagnosisService = new DiagnosisService(new DBItemInformation( DBDefine.DBPath.File, tableList, nameof(DBDefine.KeyName.BasicInfoTable.ContentTableVersion), nameof(DBDefine.TableName.ArtAppBasicInfo), "lifestyle_23_0001" ));
                    }
                    
                    DiagnosisDefine.Result result = dbDiagnosisService.CheckDBAllValidation();
                    ArtLog.E($"result : {result}"); // logging result every time DB is initiated
                    switch (result)
                    {
                        // These results are not repaired here. Throwing sends control to the
                        // catch, which recreates the database.
                        case DiagnosisDefine.Result.MIGRATION_RESERVED:
                        case DiagnosisDefine.Result.PRODUCT_CODE_CHANGED:
                        case DiagnosisDefine.Result.MARKETING_VERSION_CHANGED:
                            throw new Exception("Invalid DB");
                        case DiagnosisDefine.Result.VALIDATION_FAIL_ESSENTIAL_TABLE_ERROR:
                        case DiagnosisDefine.Result.VALIDATION_FAIL_OLD_VERSION_ERROR:
                            // A migration is not started when called with isMainThread. Instead
                            // the status is saved with SetMigrationStatus and false is returned at
                            // once, without retrying.
                            if(NeedMigration())
                            {
                                if(isMainThread)
                                {
                                    ArtLog.E("[DBMigration] Migration can't start in main process");
                                    SetMigrationStatus();
                                    return false;
                                }
                                if(StartMigration() == false)
                                {
                                    throw new Exception("[DBMigration] Migration is failed");
                                }

                                // After a successful migration, home data is resynced for the
                                // Frame lifestyle or for the ambient home otherwise, and then a
                                // server sync of type Migration is queued.
                                if (SystemInfoUtil.LifeStyleType == LifeStyleTypes.Frame)
                                {
                                    ArtLog.E("[DBMigration] Request ContentDB refresh ArtHome Data");
                                    Singleton<HomeDataManager>.GetInstance().RequestSyncFrameHomeData(null);
                                }
                                else
                                {
                                    ArtLog.E("[DBMigration] Request ContentDB refresh AmbientHome Data");
                                    Singleton<HomeDataManager>.GetInstance().RequestSyncAmbientHomeData(false, null);
                                }

                                ArtLog.E("[DBMigration] Start migration server sync");
                                DataManager.Instance.RequestCommand(new DataRequestServerSyncCommand(ServerSyncType.Migration));
                            }
                            // Validation runs again so the check below sees the state after
                            // migration. If nothing changed, the result is still a failure and
                            // this attempt ends in the catch.
                            result = dbDiagnosisService.CheckDBAllValidation(); // recheck
                            break;
                        default:
                            ArtLog.I("Default case");
                            break;
                    }

                    // Only STABLE_OK passes; every other result, including those from the default
                    // branch, is treated as an invalid database.
                    if (result != DiagnosisDefine.Result.STABLE_OK)
                    {
                        throw new Exception("nvalid DB");
                    }

                    // A leftover migration flag is cleared once the database validates.
                    if( PreferenceUtil.GetPreference(MigrationStatusDefine.key, out string isMigrating) && !string.IsNullOrEmpty(isMigrating) )
                    {
                        ResetMigrationStaus();
                    }
                    
                    // The database is opened only when the connection is missing, closed or
                    // broken, so repeated calls reuse an open connection.
                    if (IsExecutable() == false)
                    {
                        if (OpenDB() == false)
                        {
                            ArtLog.E("db open fail!");
                            return false;
                        }
                    }

                    ArtLog.E("OpenDB done");

                    AddTlogContentIfNeeded();

                    ArtLog.E("done!");

                    return true;
                }
                catch (Exception e)
                {
                    ArtLog.E("error : " + e.ToString());
                    CreateDB();
                    ResetMigrationStaus();
                }
            }

            ArtLog.E("==============================================================");
            ArtLog.E("=========                 db init failed!         ===========");
            ArtLog.E("==============================================================");
            return false;
        }


        /// <summary>
        /// A connection counts as usable when it exists and is neither Closed nor Broken, so states
        /// such as Connecting or Executing count as usable.
        /// </summary>
        internal bool IsExecutable()
        {
            if (connection == null)
            {
                return false;
            }

            if (connection.State == ConnectionState.Closed || connection.State == ConnectionState.Broken)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Appends a fixed suffix to the type; for example, "lifestyle" gives lifestyle_23_0001.
        /// </summary>
        public string GetDefaultJsonVersion(string defaultType)
        {
            return defaultType + "_23_0001";
        }
        
        /// <summary>
        /// A null or empty version falls back to GetDefaultJsonVersion. The path is the directory
        /// constant, then the version, then .json, with no separator added between directory and
        /// file name.
        /// </summary>
        public string GetDefaultJsonPath(string defaultType, string defaultJsonVersion = null)
        {
            if (string.IsNullOrEmpty(defaultJsonVersion))
            {
                defaultJsonVersion = GetDefaultJsonVersion(defaultType);
            }

            var jsonPath = DBDefine.DBPath.DefaultJsonDirectory + defaultJsonVersion + ".json";

            ArtLog.E("[" + defaultType + "] Json path(" + jsonPath + ")");
            return jsonPath;
        }
    }//******* DBControl ********
}
