/*
 * Builds and runs the SQLite statements that set up and query the app's tables, sending each one
 * through the shared connection field. The schema steps create tables, unique indexes and a view,
 * and each passes its SQL text to ExecuteDB. ExecuteDB returns true or logs and rethrows, so a
 * failed step shows up as an exception rather than as false. The read helpers open one reader per
 * call and map a single column to a string, a list or an int. ExecuteDBWithRetry checks database
 * validity between attempts, and EscapeQuotes doubles quotes for values placed inside
 * double-quoted SQL text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Mono.Data.Sqlite;


using Com.Quavilor.TV.ArtApp;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    internal partial class DBControl
    {
        /// <summary>
        /// This is a plain CREATE TABLE, so if Routine already exists SQLite rejects it and
        /// ExecuteDB rethrows. RoutineID is NOT NULL UNIQUE but no primary key is declared, so rows
        /// keep SQLite's implicit rowid as their key.
        /// </summary>
        private bool CreateRoutineTable()
        {
            string cmd = "CREATE TABLE " +
                         " Routine " +
                         " ( RoutineID " +
                         "	TEXT NOT NULL UNIQUE, " +
                         " 	 ParentAttribute " +
                         "	TEXT, " +
                         " 	 ParentOrder " +
                         "	INTEGER, " +
                         " 	 ItemOrder " +
                         "	INTEGER, " +
                         " 	 ContentIDList " +
                         "	TEXT, " +
                         " 	 Name " +
                         "	TEXT, " +
                         " 	 Description " +
                         "	TEXT, " +
                         " 	 StartTime " +
                         "	TEXT, " +
                         " 	 EndTime " +
                         "	TEXT, " +
                         " 	 Interval " +
                         "	INTEGER, " +
                         " 	 IconPath " +
                         "	TEXT, " +
                         " 	 Title " +
                         "	TEXT, " +
                         " 	 SubTitle " +
                         "	TEXT, " +
                         " 	 PreviewDescription " +
                         "	TEXT, " +
                         " 	 State " +
                         "	TEXT, " +
                         " 	 IconOn " +
                         "	TEXT, " +
                         " 	 IconOff " +
                         "	TEXT " +
                         " )";

            return ExecuteDB(cmd);
        }

        /// <summary>
        /// ID is the primary key, so a second row with the same ID fails to insert. IndexId is an
        /// ordinary integer with no uniqueness rule.
        /// </summary>
        private bool CreateSubscriptionTable()
        {
            string cmd = "CREATE TABLE " +
                         " Subscription " +
                         " ( IndexId " +
                         "	INTEGER, " +
                         " 	 ID " +
                         "	TEXT, " +
                         " 	 Title " +
                         "	TEXT, " +
                         " 	 FreeTrialDuration " +
                         "	TEXT, " +
                         " 	 OriginalDisplayPrice " +
                         "	TEXT, " +
                         " 	 Price " +
                         "	TEXT, " +
                         " 	 DisplayPrice " +
                         "	TEXT, " +
                         " 	 Currency " +
                         "	TEXT, " +
                         " 	 DisplayCurrency " +
                         "	TEXT, " +
                         " 	 UpdateDate " +
                         "	TEXT, " +
                         " 	 Duration " +
                         "	TEXT, " +
                         " 	 PlanTitle " +
                         "	TEXT, " +
                         " 	 Benefits " +
                         "	TEXT, " +
                         " 	 Disclaimer " +
                         "	TEXT, " +
                         " 	 DisplayOrder " +
                         "	TEXT, " +
                         " 	 DiscountPrice " +
                         "	TEXT, " +
                         " 	 IsSupportedProduct " +
                         "	TEXT, " +
                         " 	 ExtraData " +
                         "	TEXT, " +
                         " 	PRIMARY KEY( ID " +
                         ") " +
                         " )";

            return ExecuteDB(cmd);
        }

        /// <summary>
        /// FreeTrialAvailable falls back to 0 when an insert leaves it out.
        /// </summary>
        private bool CreateSubscriptionUserTable()
        {
            string cmd = "CREATE TABLE SubscriptionUser " +
                         "( ID TEXT NOT NULL UNIQUE PRIMARY KEY," +
                         "IsSubscribed TEXT," +
                         "CancelStatus TEXT," +
                         "RenewalDate TEXT," +
                         "Description TEXT," +
                         "UserUpdateDate TEXT," +
                         "FirstSubsciptionStartDate TEXT," +
                         "FreeTrialAvailable INTEGER DEFAULT 0," +
                         "UserExtraData TEXT)";

            return ExecuteDB(cmd);
        }

        /// <summary>
        /// The table is keyed by ContentID, the column AllContentView joins on, so each content has
        /// at most one user-data row.
        /// </summary>
        private bool CreateUserDataTable()
        {
            string cmd = "CREATE TABLE " +
                         " UserData " +
                         " ( ContentID " +
                         "	TEXT NOT NULL UNIQUE, " +
                         " 	 Favorite " +
                         "	INTEGER, " +
                         " 	 UserLandscapeMat " +
                         "	TEXT, " +
                         " 	 UserPortraitMat " +
                         "	TEXT, " +
                         " 	 PhotoFilterType " +
                         "	TEXT, " +
                         " 	 Purchased " +
                         "	TEXT, " +
                         " 	 ExecutionTime " +
                         "	TEXT, " +
                         " 	PRIMARY KEY( ContentID " +
                         ") " +
                         " )";

            return ExecuteDB(cmd);
        }

        private bool CreateDBIndex()
        {
            bool result = true;
            try
            {
                ArtLog.E($"+");
                // The &= operator does not short-circuit, but ExecuteDB throws instead of
                // returning false. The first failing index therefore jumps to the catch, and the
                // later indexes are not attempted.
                result &= CreateCategoryIndex();
                result &= CreateContentIndex();
                result &= CreateContentListIndex();
                result &= CreateRelatedInfoIndex();
            }
            catch (Exception e)
            {
                ArtLog.E(e.ToString());
                result = false;
            }

            ArtLog.E($"- {result}");
            return result;
        }

        private bool CreateCategoryIndex()
        {
            // Because the index is unique, SQLite refuses to build it if Category already holds
            // duplicate CategoryID values, and later duplicate inserts fail.
            string cmd = "CREATE UNIQUE INDEX idx_category_categoryid ON Category ( CategoryID )";

            return ExecuteDB(cmd);
        }

        private bool CreateContentIndex()
        {
            string cmd = "CREATE UNIQUE INDEX idx_content_contentid ON Content ( ContentID )";

            return ExecuteDB(cmd);
        }

        private bool CreateContentListIndex()
        {
            // Uniqueness applies to the pair: one ContentID may sit under several CategoryIDs, but
            // each (CategoryID, ContentID) pair may appear only once.
            string cmd = "CREATE UNIQUE INDEX " +
                         " idx_contentlist_categoryid_contentid " +
                         " ON " +
                         " ContentList " +
                         " ( " +
                         " 	 CategoryID " +
                         ", " +
                         " 	 ContentID " +
                         "  )";
            return ExecuteDB(cmd);
        }

        private bool CreateRelatedInfoIndex()
        {
            // The same pairwise rule applies here: one row per (ParentID, ID) combination.
            string cmd = "CREATE UNIQUE INDEX " +
                         " idx_relatedinfo_parentid_id " +
                         " ON " +
                         " RelatedInfo " +
                         " ( " +
                         " 	 ParentID " +
                         ", " +
                         " 	 ID " +
                         "  )";

            return ExecuteDB(cmd);
        }

        private bool CreateAllContentView()
        {
            try
            {
                ArtLog.E($"+");
                // SELECT * on both sides of UNION ALL needs Content and MyPhoto to have the same
                // column count, and their columns line up by position. The added TableName column
                // tells the two sources apart. The LEFT JOIN keeps content that has no UserData
                // row and fills the user columns with NULL.
                string cmd = "CREATE VIEW AllContentView as " +
                             " select * from " +
                             "  (select " +
                             "	*, " +
                             "  \"Content\"  as TableName from Content " +
                             " UNION ALL " +
                             " Select *" +
                             "	,  " +
                             "  \"MyPhoto\"  as TableName from MyPhoto " +
                             "  ) ALLContent " +
                             "  LEFT JOIN UserData USING(ContentID)";

                return ExecuteDB(cmd);
            }
            catch (Exception e)
            {
                ArtLog.E(e.ToString());
            }

            // This line is reached only after an exception has been logged, because ExecuteDB
            // either returns true or throws.
            return false;
        }

        internal bool ResetTable(string tableName)
        {
            string cmd = string.Empty;

            try
            {
                // The SQL comes from GetCommandResetDataTable for the named table. cmd starts
                // empty so the catch log has a value to print if building it throws.
                cmd = GetCommandResetDataTable(tableName);

                if (!ExecuteDB(cmd))
                {
                    ArtLog.E($"Fail to update record\n");
                    return false;
                }
            }
            catch (Exception e)
            {
                ArtLog.E($"{cmd}/{e}");
            }

            return true;
        }

        /// <summary>
        /// GetStringValueByCommand reads only the first row, so the outcome rests on that row's
        /// ContentID.
        /// </summary>
        private bool IsExistContentID(string contentID, string commandText)
        {
            ArtLog.I($"IsExistContentID+ ");
            string id;
            if (GetStringValueByCommand(out id, "ContentID", commandText))
            {
                // This is an exact, case-sensitive comparison; a null id matches only a null
                // contentID.
                if (contentID == id)
                {
                    return true;
                }
            }
            return false;
        }

        private bool GetStringListValueByCommand(out List<string> list, string keyName, string commandText)
        {
            // The list is created before the try, so after a failure the caller still gets a
            // non-null list holding any rows read before the exception.
            list = new List<string>();
            try
            {
                ArtLog.I($"commandText({commandText})");

                StringBuilder sb = new StringBuilder();
                sb.Append($"  {keyName} : ");

                using (SqliteCommand fmd = new SqliteCommand(commandText, connection))
                using (SqliteDataReader sqlReader = fmd.ExecuteReader())
                {
                    // Every row is added in reader order, repeats included, so the list length
                    // equals the number of rows returned.
                    while (sqlReader.Read())
                    {
                        string id = sqlReader[keyName]?.ToString();

                        list.Add(id);

                        sb.Append(id + ",");
                    }
                }

                ArtLog.I(sb.ToString());
            }
            catch (Exception e)
            {
                ArtLog.E(e.ToString());
                return false;
            }
            return true;
        }

        private bool GetStringValueByCommand(out string value, string keyName, string commandText)
        {
            try
            {
                using (SqliteCommand fmd = new SqliteCommand(commandText, connection))
                using (SqliteDataReader sqlReader = fmd.ExecuteReader())
                {
                    // Only the first row of the result is read, and any further matching rows are
                    // ignored.
                    sqlReader.Read();
                    value = sqlReader[keyName]?.ToString();
                    ArtLog.D($" {commandText}");
                    ArtLog.D($"  =>{keyName}:{value}");
                }
            }
            catch (Exception e)
            {
                ArtLog.E(e.ToString());
                // On failure the out value is the empty string and the method returns false.
                value = string.Empty;
                return false;
            }
            return true;
        }

        private bool GetIntValueByCommand(out int value, string KeyName, string commandText)
        {
            try
            {
                using (SqliteCommand fmd = new SqliteCommand(commandText, connection))
                using (SqliteDataReader sqlReader = fmd.ExecuteReader())
                {
                    sqlReader.Read();
                    // The column's text form is handed to NumericUtil.TryParse, and whatever that
                    // yields is returned with true; only an exception leads to false.
                    NumericUtil.TryParse(sqlReader[KeyName]?.ToString(), out value);
                    ArtLog.D($"{KeyName} : {value}");
                }
                return true;
            }
            catch (Exception e)
            {
                ArtLog.E($"KeyName({KeyName}),commandText({commandText})");
                ArtLog.E(e.ToString());
                // -1 marks a failed read, together with the false return.
                value = -1;
                return false;
            }
        }

        /// <summary>
        /// Returns true only when a diagnosis service is present and its full check reports
        /// STABLE_OK; a missing service counts as a failed check.
        /// </summary>
        private bool CheckDBAllValidation()
        {
            if (dbDiagnosisService == null)
            {
                return false;
            }

            var result = dbDiagnosisService.CheckDBAllValidation();
            ArtLog.E($"CheckDBAllValidation result({result})");
            if (result != DiagnosisDefine.Result.STABLE_OK)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// This overload is for callers that do not need the affected-row count. It adds one more
        /// log line before rethrowing.
        /// </summary>
        private bool ExecuteDB(string commandText)
        {
            try
            {
                int updatedCount;
                return this.ExecuteDB(commandText, out updatedCount);
            }
            catch (Exception e)
            {
                ArtLog.E(e.ToString());
                throw;
            }
        }

        private bool ExecuteDB(string commandText, out int updatedCount)
        {
            try
            {
                using (SqliteCommand fmd = new SqliteCommand(commandText, connection))
                {
                    // Any completed execution counts as success. The count is only logged and
                    // passed out, so a count of zero still yields true.
                    updatedCount = fmd.ExecuteNonQuery();
                    ArtLog.I($"updatedCount({updatedCount}) : {commandText}");
                    return true;
                }
            }
            catch (SqliteException e)
            {
                ArtLog.E($"commandText({commandText})");
                ArtLog.E($"{e}");
                ArtLog.E($"{e.ErrorCode},{e.Message},{e.Source},{e.InnerException},{e.StackTrace}");
                throw;
            }
            catch (Exception e)
            {
                ArtLog.E($"commandText({commandText})");
                ArtLog.E($"{e}");
                throw;
            }
        }

        private bool ExecuteDBWithRetry(string command)
        {
            int count = 0;

            // At most two attempts are made. Example: attempt 1 throws SqliteException and
            // validation reports STABLE_OK, so count is 1 and the command runs again. If attempt 2
            // also throws and validation passes, count is 2, the loop ends and false is returned.
            // If validation fails after either attempt, the exception is rethrown, and other
            // exception types propagate at once.
            while (count < 2)
            {
                try
                {
                    ++count;
                    if (ExecuteDB(command, out int updatedCount))
                    {
                        return true;
                    }
                    else
                    {
                        ArtLog.E($"Fail to Execute cmd");
                    }
                }
                catch (SqliteException e)
                {
                    ArtLog.E($"command({command})");
                    ArtLog.E($"{e}");

                    if (!CheckDBAllValidation())
                    {
                        ArtLog.E($"CheckDBAllValidation return false!");
                        throw;
                    }
                    ArtLog.E($"Retry Execute cmd");
                }
            }

            return false;
        }

        /// <summary>
        /// Adds the tlog app entry only when SystemInfoUtil reports support and no content carrying
        /// the tlog attribute is found. A later call that finds the entry returns early.
        /// </summary>
        private void AddTlogContentIfNeeded()
        {
            if (!SystemInfoUtil.IsTlogSupport)
            {
                ArtLog.E($"It doesn't support Tlog");
                return;
            }

            try
            {
                List<Content> tlogContents;
                GetContentsByAttribute(out tlogContents, "tlog");
                // A null or empty list counts as no tlog content, and the entry is then added.
                if (tlogContents != null && tlogContents.Any())
                {
                    ArtLog.E($"Tlog content already exists in DB");
                    return;
                }

                // Image and thumbnail paths are the literal "none" and RootAttribute is empty.
                // Attribute holds "tlog", the value the lookup above searches for.
                var tlogContent = new Content()
                {
                    ContentID = "3202206027638",
                    ImagePath = "none",
                    SmallThumbnailPath = "none",
                    LargeThumbnailPath = "none",
                    Title = "Tlog",
                    ContentType = ContentDefine.ContentType.App,
                    AppID = "com.quavilor.tv.tlog-app",
                    Attribute = new List<string>()
                    {
                        "tlog",
                    },
                    UseWallPaper = false,
                    UseFrame = false,
                    UseNetwork = false,
                    UseVideo = false,
                    RootAttribute = new List<string>()
                              {
                              },
                };

                AddContentItem(tlogContent, "Content");
                ArtLog.E($"Tlog content is added to DB");
            }
            catch (Exception e)
            {
                // Failures are logged and not rethrown.
                ArtLog.E(e.ToString());
            }
        }

        /// <summary>
        /// Doubles each double quote so the value stays inside a double-quoted SQL token: a"b
        /// becomes a""b. Single quotes are left unchanged, and null passes through as null.
        /// </summary>
        private static string EscapeQuotes(string value)
        {
            return value?.Replace("\"", "\"\"");
        }
    }
}
