/*
 * Reads and writes PartnerInfo rows through the shared SQLite connection. SQL is built as text,
 * with each value passed through EscapeQuotes and wrapped in double quotes. Reads go through
 * ParsePartnerInfo, which turns stored carets back into double quotes, and writes go through
 * MakePartnerInfoCommand, which does the reverse. The list update replaces a category's rows in
 * one batched execution inside a transaction scope, while the single-item update only inserts or
 * replaces. Every method catches exceptions, logs them and reports false.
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
        /// Uses the first row; with no row every field of the item reads as empty.
        /// </summary>
        internal bool GetPartnerInfo(out PartnerInfo item, Category category)
        {
            // Assigned first, so the out parameter holds an empty object if the query throws.
            item = new PartnerInfo();
            try
            {
                // The category ID is embedded in the SQL text inside double quotes after
                // EscapeQuotes, not bound as a parameter.
                string cmd = "SELECT * FROM PartnerInfo WHERE CategoryID = \"" + EscapeQuotes(category.CategoryID) + "\" ; ";
                ArtLog.I($"commandText: {cmd}");

                using (SqliteCommand fmd = new SqliteCommand(cmd, connection))
                using (SqliteDataReader sqlReader = fmd.ExecuteReader())
                {
                    // Only the first matching row is read; any further rows are ignored.
                    sqlReader.Read();
                    ParsePartnerInfo(out item, sqlReader);
                }
            }
            catch (Exception e)
            {
                ArtLog.E(e.ToString());
                return false;
            }

            // True means the query and the parse finished without an exception.
            return true;
        }

        internal bool GetPartnerInfoList(out List<PartnerInfo> list)
        {
            string cmd = "SELECT * FROM PartnerInfo ;";

            // Every row of the table, in whatever order SQLite returns them.
            return GetPartnerListByCommand(out list, cmd);
        }

        internal bool GetPartnerListByCommand(out List<PartnerInfo> list, string commandText)
        {
            // Created before the query, so on failure the caller gets a non-null list holding
            // whatever rows were parsed before the error.
            list = new List<PartnerInfo>();
            try
            {
                ArtLog.I($"commandText: {commandText}");

                using (SqliteCommand fmd = new SqliteCommand(commandText, connection))
                using (SqliteDataReader sqlReader = fmd.ExecuteReader())
                {
                    ParsePartnerInfoList(ref list, sqlReader);
                }
            }
            catch (Exception e)
            {
                ArtLog.E(e.ToString());
                return false;
            }
            // True even when no row matched; callers tell an empty result apart by list.Count.
            return true;
        }

        /// <summary>
        /// Carets stored in the database turn back into " for Name, Address and Description, the
        /// reverse of MakePartnerInfoCommand. ParentCategoryID is not read here.
        /// </summary>
        private void ParsePartnerInfo(out PartnerInfo item, SqliteDataReader reader)
        {
            // The StartPeriod and EndPeriod columns map to StartDate and EndDate.
            item = new PartnerInfo()
            {
                CategoryID = reader["CategoryID"]?.ToString(),
                Version = reader["Version"]?.ToString(),
                Name = reader["Name"]?.ToString(),
                Address = reader["Address"]?.ToString(),
                Logo = reader["Logo"]?.ToString(),
                Thumbnail = reader["Thumbnail"]?.ToString(),
                Description = reader["Description"]?.ToString(),
                StartDate = reader["StartPeriod"]?.ToString(),
                EndDate = reader["EndPeriod"]?.ToString(),
                ExhibitionName = reader["ExhibitionName"]?.ToString(),
                CategoryVersion = reader["CategoryVersion"]?.ToString(),
                ExtraData = reader["ExtraData"]?.ToString(),
            };
            // Only these three text fields are converted; the other columns come back exactly as
            // stored.
            item.Name = DataUtil.ChangeFromCaretToDoubleQuotationMarks(item.Name);
            item.Address = DataUtil.ChangeFromCaretToDoubleQuotationMarks(item.Address);
            item.Description = DataUtil.ChangeFromCaretToDoubleQuotationMarks(item.Description);
            // With the capability on, two line breaks go before the last © in Description: "Art
            // ©Owner" becomes "Art " followed by two newlines and "©Owner".
            if (LifestyleCapability.Instance.IsDisneyCollaborationSupported())
            {
                int idx = item.Description.LastIndexOf("©");
                ArtLog.I($"© idx : {idx}");
                if (idx != -1)
                {
                    item.Description = item.Description.Insert(idx, System.Environment.NewLine + System.Environment.NewLine);
                }
            }

            ArtLog.I($"CategoryID:{item.CategoryID} , {item.Address} , " +
                  $"ID:{item.Thumbnail} , {item.Name},{item.Description} ");

        }

        private void ParsePartnerInfoList(ref List<PartnerInfo> list, SqliteDataReader reader)
        {
            // Each Read advances one row for ParsePartnerInfo to read; an empty result leaves the
            // list empty.
            while (reader.Read())
            {
                PartnerInfo item;
                ParsePartnerInfo(out item, reader);
                list.Add(item);
            }
            ArtLog.I("ParsePartnerInfo count : " + list.Count.ToString());
        }

        /// <summary>
        /// Deletes the old rows and writes the new ones in one batched statement inside a
        /// TransactionScope, so a failure rolls back both. Which rows are deleted depends on
        /// whether the given ID matches the first item's parent or own ID; when neither matches,
        /// nothing is deleted.
        /// </summary>
        internal bool UpdatePartnerInfoByCategoryID(List<PartnerInfo> list, string categoryID, string categoryVersion)
        {
            try
            {
                // A null or empty list returns false before any delete, so the existing rows stay.
                if (null == list || list.Count == 0)
                {
                    return false;
                }

                // Whether TransactionScope enlists the Sqlite connection depends on the
                // connection, which this code does not control.
                using (System.Transactions.TransactionScope transaction = new System.Transactions.TransactionScope())
                {
                    ArtLog.E($"TransactionScope+ categoryID:{categoryID}");

                    StringBuilder sb = new StringBuilder();
                    string deleteCommand = string.Empty;

                    // Only the first item is compared. If categoryID equals list[0]'s parent,
                    // every row under that parent is deleted; if it equals list[0]'s own ID, only
                    // rows with that exact CategoryID are deleted.
                    if (categoryID == list[0].ParentCategoryID)
                    {
                        //category's root_id -> delete related id
                        deleteCommand = "DELETE FROM PartnerInfo WHERE ParentCategoryID = \"" + EscapeQuotes(categoryID) + "\" ; ";
                    }
                    else if (categoryID == list[0].CategoryID)
                    {
                        //category's id = root_id - > delete id
                        deleteCommand = "DELETE FROM PartnerInfo WHERE CategoryID = \"" + EscapeQuotes(categoryID) + "\" ; ";
                    }

                    ArtLog.E($"deleteCommand: {deleteCommand}");
                    // An empty deleteCommand appends nothing, so the batch holds inserts only.
                    sb.Append(deleteCommand);

                    if (list != null && list.Count > 0)
                    {
                        foreach (PartnerInfo partnerInfo in list)
                        {
                            ArtLog.I($"{partnerInfo.CategoryID}," +
                                $"{partnerInfo.ParentCategoryID}, " +
                                $"ID:{partnerInfo.CategoryID} , " +
                                $"{partnerInfo.Name}," +
                                $"{partnerInfo.Address}," +
                                $"{partnerInfo.Thumbnail}" +
                                $",categoryVersion : {categoryVersion} ");

                            // Each call rewrites partnerInfo's Name, Address and Description in
                            // place, so the caller's list holds caret-encoded text afterward.
                            string command = MakePartnerInfoCommand(partnerInfo, categoryVersion);
                            ArtLog.E("command: " + command);

                            // Statements are concatenated, each ending in ';', and sent together
                            // in one ExecuteDB call.
                            sb.Append(command);
                        }
                    }

                    // Returning here without Complete rolls the scope back on dispose.
                    if (!ExecuteDB(sb.ToString()))
                    {
                        ArtLog.E($"Fail to update record\n");
                        return false;
                    }
                    // Complete is reached only after ExecuteDB succeeded, and disposing the scope
                    // then commits.
                    transaction.Complete();
                    ArtLog.E($"TransactionScope-");
                }
            }
            catch (Exception e)
            {
                // An exception inside the scope disposes it without Complete, so the deletes and
                // inserts are dropped together wherever the connection takes part in the scope.
                ArtLog.E(e.ToString());
                return false;
            }

            return true;
        }

        /// <summary>
        /// Inserts or replaces a single row without deleting siblings; exceptions are logged and
        /// report false.
        /// </summary>
        internal bool UpdatePartnerInfoByCategoryID(PartnerInfo item, string categoryID, string categoryVersion)
        {
            try
            {
                // A null item returns false without touching the database.
                if (null == item)
                {
                    return false;
                }

                ArtLog.I($"{item.CategoryID}," +
                      $"{item.ParentCategoryID}, " +
                      $"ID:{item.CategoryID} , " +
                      $"{item.Name}," +
                      $"{item.Address}," +
                      $"{item.Thumbnail}" +
                      $",categoryVersion : {categoryVersion} ");

                // Unlike the list version, other rows of the same category stay in place and no
                // transaction scope is opened.
                string command = MakePartnerInfoCommand(item, categoryVersion);
                ArtLog.E("command: " + command);

                if (!ExecuteDB(command))
                {
                    ArtLog.E($"Fail to update record\n");
                    return false;
                }
            }
            catch (Exception e)
            {
                ArtLog.E(e.ToString());
                return false;
            }

            return true;
        }

        //enct ^ -> decrypt " because sqldb not support ""
        private string MakePartnerInfoCommand(PartnerInfo item, string categoryVersion)
        {
            // What the true flag changes is defined by DataUtil; Name and Address always pass it.
            item.Name = DataUtil.ChangeFromDoubleQuotationMarksToCaret(item.Name, true);
            item.Address = DataUtil.ChangeFromDoubleQuotationMarksToCaret(item.Address, true);
            // The flag passed for Description depends on the collaboration capability, matching
            // the © handling on read.
            if (LifestyleCapability.Instance.IsDisneyCollaborationSupported())
            {
                item.Description = DataUtil.ChangeFromDoubleQuotationMarksToCaret(item.Description, true);
            }
            else
            {
                // With the capability off, false is passed instead, so Description is converted
                // differently from Name and Address.
                item.Description = DataUtil.ChangeFromDoubleQuotationMarksToCaret(item.Description, false);
            }

            // INSERT or REPLACE overwrites an existing row only if PartnerInfo has a unique key
            // covering these columns.
            return "INSERT or REPLACE INTO PartnerInfo ( CategoryID, ParentCategoryID, Version, " +
                            "Name, Address, Logo, Thumbnail, Description, StartPeriod, EndPeriod, ExhibitionName" +
                            ", ExtraData, CategoryVersion) " +
                            "VALUES(\"" + EscapeQuotes(item.CategoryID) + "\", "
                            + "\"" + EscapeQuotes(item.ParentCategoryID) + "\", "
                            + "\"" + EscapeQuotes(item.Version) + "\", "
                            + "\"" + EscapeQuotes(item.Name) + "\", "
                            + "\"" + EscapeQuotes(item.Address) + "\", "
                            + "\"" + EscapeQuotes(item.Logo) + "\", "
                            + "\"" + EscapeQuotes(item.Thumbnail) + "\", "
                            + "\"" + EscapeQuotes(item.Description) + "\", "
                            + "\"" + EscapeQuotes(item.StartDate) + "\", "
                            + "\"" + EscapeQuotes(item.EndDate) + "\", "
                            + "\"" + EscapeQuotes(item.ExhibitionName) + "\", "
                            + "\"" + EscapeQuotes(item.ExtraData) + "\", "
                            + "\"" + EscapeQuotes(categoryVersion) + "\")"
                            + ";";
        }
    }
}
