/*
 * Keeps the RelatedInfo table in step with a category's related items by building SQL text and
 * passing it to ExecuteDB. UpdateRelatedInfoByCategoryID prepends one DELETE for the category's
 * old rows and then appends an INSERT or REPLACE per item, so the whole refresh goes out as one
 * batch inside a TransactionScope. Every inserted row is stamped with the category version it came
 * from. DeleteOldVersionRelatedInfo can then drop every row left over from other versions. All
 * text values go through EscapeSqlText before being placed between double quotes.
 */
using Mono.Data.Sqlite;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Text;
using System.Transactions;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    internal partial class DBControl
    {
        /// <summary>
        /// Returns false at once for a null or empty list, and also when ExecuteDB reports failure
        /// for the batch.
        /// </summary>
        internal bool UpdateRelatedInfoByCategoryID(List<RelatedInfo> list, string categoryID, string categoryVersion)
        {
            try
            {
                if (list == null ||list.Count==0)
                {
                    return false;
                }
                
                using (TransactionScope transaction = new TransactionScope())
                {
                    ArtLog.E("TransactionScope+ categoryID:" + categoryID);

                    StringBuilder _builder = new StringBuilder();
                    string deleteCommand = string.Empty;
            
                    // Only the first item decides which column the delete matches on. If
                    // categoryID equals neither its ParentCategoryID nor its ParentID,
                    // deleteCommand stays empty and only the inserts run.
                    if (categoryID == list[0].ParentCategoryID)
                    {
                        // ParentType is matched by its integer value, as
                        // MakeRelatedInfoCommand stores it.
                        deleteCommand = "DELETE FROM RelatedInfo WHERE ParentCategoryID = \"" + EscapeSqlText(categoryID) +"\" AND ParentType = \""+ ((int)list[0].ParentType).ToString() + "\" ; ";
                    }
                    else if (categoryID == list[0].ParentID)
                    {
                        deleteCommand = "DELETE FROM RelatedInfo WHERE ParentID = \"" + EscapeSqlText(categoryID) + "\" AND ParentType = \"" + ((int)list[0].ParentType).ToString() + "\" ; ";
                    }
                    
                    ArtLog.E("deleteCommand: " + deleteCommand);
                    // The delete is appended before any insert, so it clears the old rows first
                    // and the rows inserted in the same batch survive it.
                    _builder.Append(deleteCommand);
                    if (list != null && list.Count>0)
                    {
                        foreach (RelatedInfo item in list)
                        {
                            ArtLog.I(string.Format("ParentID:{0}, {1},{2}, ID:{3} , {4},{5},{6},categoryVersion : {7} "
                                ,item.ParentID, item.ParentType, item.ParentCategoryID, item.ID, item.Name, item.Url, item.ThumbnailURL,categoryVersion));

                            // Each row carries categoryVersion, which is what
                            // DeleteOldVersionRelatedInfo later compares against.
                            string command = MakeRelatedInfoCommand(item, categoryVersion);
                            ArtLog.E("command: " + command);
                            _builder.Append(command);
                        }
                    }
                    
                    // Complete is reached only after ExecuteDB succeeds, so a failed batch returns
                    // before the scope is marked complete.
                    if (ExecuteDB(_builder.ToString()) == false)
                    {
                        ArtLog.E("Fail to update record\n");
                        return false;
                    }
                    transaction.Complete();
                    ArtLog.E("TransactionScope-");
                }
            }
            catch (Exception e)
            {
                ArtLog.E(e.ToString());
            }
            return true;
        }

        /// <summary>
        /// ParentType is written as its integer value, the same form the deletes above match on;
        /// every other value is escaped and double-quoted.
        /// </summary>
        private string MakeRelatedInfoCommand(RelatedInfo item, string categoryVersion)
        {
            string command = "INSERT or REPLACE INTO RelatedInfo ( ParentID, ParentType, ParentCategoryID, ID, Type, Version, Name, Url, Thumbnail, CategoryVersion) VALUES("
                 + "\"" + EscapeSqlText(item.ParentID) + "\", "
                  + "\"" + ((int)item.ParentType).ToString() + "\", "
                 + "\"" + EscapeSqlText(item.ParentCategoryID) + "\", "
                 + "\"" + EscapeSqlText(item.ID) + "\", "
                 + "\"" + EscapeSqlText(item.Type) + "\", "
                 + "\"" + EscapeSqlText(item.Version) + "\", "
                 + "\"" + EscapeSqlText(item.Name) + "\", "
                 + "\"" + EscapeSqlText(item.Url) + "\", "
                 + "\"" + EscapeSqlText(item.ThumbnailURL) + "\", "
                 + "\"" + EscapeSqlText(categoryVersion) + "\""
                 + ");";

            return command;
        }

        /// <summary>
        /// Removes every row whose CategoryVersion differs from the given one. For example, with
        /// rows stamped "3" and "4", a call with "4" deletes the "3" rows and keeps the "4" rows.
        /// </summary>
        internal bool DeleteOldVersionRelatedInfo(string categoryVersion)
        {
            string command = "DELETE FROM RelatedInfo WHERE CategoryVersion != \"" + EscapeSqlText(categoryVersion)+ "\" ;";

            int updatedCount;
            bool isSuccess = ExecuteDB(command, out updatedCount);

            ArtLog.E(string.Format("[SyncArt] updatedCount: {0}, command : {1}", updatedCount, command));
            return isSuccess;
        }

        /// <summary>
        /// Doubles each double quote so the value can sit inside a double-quoted SQL literal, e.g.
        /// a"b becomes a""b. A null value yields null, which string concatenation turns into
        /// nothing between the quotes.
        /// </summary>
        private static string EscapeSqlText(object value)
        {
            return value?.ToString()?.Replace("\"", "\"\"");
        }
        
    }
}
