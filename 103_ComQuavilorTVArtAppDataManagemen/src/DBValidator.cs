/*
 * Keeps one process-wide registry of database descriptions and validates a registered entry when
 * given its file path. Callers register a DBItemInformation, then pass its dbFilePath to
 * CheckDBValidation. That method looks the entry up, hands it to a new DiagnosisService and
 * returns the service's result code. DBOK reduces that code to a pass/fail flag. All callers share
 * the same list through the Instance singleton.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Mono.Data.Sqlite;


namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    public class DBValidator
    {
        /// <summary>
        /// Created once when the type is initialised; the private constructor keeps this the only
        /// instance.
        /// </summary>
        public static DBValidator Instance
        {
            get;
        } = new DBValidator();

        private List<DBItemInformation> dbItemList;
        private DBValidator()
        {
            if (dbItemList == null)
            {
                dbItemList = new List<DBItemInformation>();
            }
        }

        /// <summary>
        /// Duplicates are detected with List.Contains, so detection follows DBItemInformation's
        /// equality rather than the path. A duplicate is logged and gives false, and any failure
        /// inside Add is rethrown as InvalidOperationException without the original exception.
        /// </summary>
        public bool Register(DBItemInformation userDBItemInfo)
        {
            if (AlreadyExist(userDBItemInfo))
            {
                ArtLog.E("Already Registered File");
                return false;
            }

            try
            {
                dbItemList.Add(userDBItemInfo);
                ArtLog.E("New add DB File : " + userDBItemInfo.dbFilePath);
            }
            catch
            {
                throw new System.InvalidOperationException();
            }
            return true;
        }

        public bool UnRegister(string dbFilePath)
        {
            return RemoveDBItem(dbFilePath);
        }

        public void UnRegisterAll()
        {
            if (dbItemList.Count > 0)
            {
                dbItemList.Clear();
            }
        }

        public string GetDBList()
        {
            string returnValue = "";
            foreach (DBItemInformation temp in dbItemList)
            {
                returnValue += temp.dbFilePath;
            }
            return returnValue;
        }

        /// <summary>
        /// A null or empty path throws ArgumentNullException before any lookup. Any exception while
        /// building the service or validating is logged, and INIT_STATE is returned. INIT_STATE
        /// therefore means the check did not finish, not that it reached a verdict.
        /// </summary>
        public DiagnosisDefine.Result CheckDBValidation(string dbFilePath)
        {
            if (string.IsNullOrEmpty(dbFilePath))
            {
                throw new System.ArgumentNullException();
            }
            DiagnosisDefine.Result result = DiagnosisDefine.Result.INIT_STATE;
            try
            {
                DiagnosisService diagnosisService = new DiagnosisService(GetDBItem(dbFilePath));
                result = diagnosisService.CheckDBAllValidation();
            }
            catch (System.Exception e)
            {
                ArtLog.E("Unexpected Exception : " + e.ToString());
            }
            return result;
        }

        /// <summary>
        /// Only STABLE_OK counts as healthy; every failure code and INIT_STATE give false.
        /// </summary>
        public bool DBOK(DiagnosisDefine.Result checkResult)
        {
            if (checkResult != DiagnosisDefine.Result.STABLE_OK)
            {
                return false;
            }
            return true;
        }

        public DBItemInformation GetDBItemCheck(string dbFilePath)
        {
            return GetDBItem(dbFilePath);
        }

        private DBItemInformation GetDBItem(string dbFile)
        {
            // Returns the first entry whose dbFilePath equals the argument, or the type's default
            // when nothing matches.
            return dbItemList.Find(x => x.dbFilePath.Equals(dbFile));
        }

        private bool AlreadyExist(DBItemInformation userDBItemInfo)
        {
            return dbItemList.Contains(userDBItemInfo);
        }

        /// <summary>
        /// Returns true only when an entry with this path was found and removed; a miss or a logged
        /// exception gives false.
        /// </summary>
        private bool RemoveDBItem(string dbFilePath)
        {
            try
            {
                DBItemInformation _targetDB = GetDBItem(dbFilePath);

                if (AlreadyExist(_targetDB))
                {
                    dbItemList.Remove(_targetDB);
                    return true;
                }

            }
            catch (System.Exception e)
            {
                ArtLog.E("Unexpected Exception : " + e.ToString());
            }
            return false;
        }

        private DBItemInformation CreateEmptyDBItem()
        {
            return new DBItemInformation(
                "",
                new List<string>(),
                "",
                "",
                "",
                SQLiteJournalModeEnum.Delete,
                "NOT_YET", //version
                false
                );
        }

        private bool CloseDB(string dbConnection)
        {
            return true;
        }
    }
}
