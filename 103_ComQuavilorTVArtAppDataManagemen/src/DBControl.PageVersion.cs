/*
 * Reads and writes version strings in the Page table, one per PageID, and escapes quoted IDs with
 * EscapeQuotes.
 */
using Mono.Data.Sqlite;

using System.Transactions;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    internal partial class DBControl
    {
        public bool GetPageVersion(out string pageVersion, string pageID)
        {
            string commandText = "SELECT * FROM Page WHERE PageID = \"" + EscapeQuotes(pageID) + "\"";

            // Only the PageVersion of the first matching row is read.
            bool ret = GetStringValueByCommand(out pageVersion, "PageVersion", commandText);
            ArtLog.I($"({ret}) pageVersion({pageVersion}) {commandText}");
            return ret;
        }

        public bool SetPageVersion(string pageID, string pageVersion)
        {
            ArtLog.E($"pageID({pageID}) pageVersion({pageVersion})");

            // reason: it doesn't support UPSERT
            string commandText = "INSERT INTO Page (PageID , PageVersion ) " +
                                    "SELECT \"" + EscapeQuotes(pageID) + "\", \" ? \" " +
                                    "WHERE NOT EXISTS (SELECT * FROM Page WHERE PageID =\"" + EscapeQuotes(pageID) + "\"); " +
                                    "UPDATE Page Set PageVersion= \"" + EscapeQuotes(pageVersion) + "\" WHERE PageID = \"" + EscapeQuotes(pageID) + "\" ;";
            // Two statements run in one command. The insert adds a row with a placeholder version
            // only if PageID is absent, and the update then sets the real version, so new and
            // existing pages end the same way.
            ArtLog.E($"command : {commandText}");
            return ExecuteDB(commandText);
        }
    }
}
