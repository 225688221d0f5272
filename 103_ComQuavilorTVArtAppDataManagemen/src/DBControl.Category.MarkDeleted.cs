/*
 * Soft-deletes a category: the row stays, and its Deleted column is set to 1 for the matching
 * CategoryID.
 */
using Mono.Data.Sqlite;
using System;
using System.Data.Common;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    internal partial class DBControl
    {
         /// <summary>
        /// This method updates the "Deleted" column with the ID.
        /// </summary>
        /// <returns>true: Success</returns>
        /// <returns>false: Fail</returns>
        internal bool UpdateDeletedFiled(string ID)
        {
            try
            {
                // A null or empty ID returns false without running a command; a failed execution
                // or an exception also gives false.
                if(string.IsNullOrEmpty(ID))
                    return false;

                string commandText = "UPDATE Category SET Deleted = 1 " + " WHERE CategoryID = \"" + EscapeQuotesForQuery(ID) + "\" ;";

                ArtLog.I("command : " + commandText);

                if (ExecuteDB(commandText) == false)
                {
                    ArtLog.E("Fail to Execute " + commandText);                    
                    return false;
                }

            }
            catch (Exception e)
            {
                ArtLog.E("error!!! " + e.ToString());
                return false;
            }

            return true;
        }
    }
}
