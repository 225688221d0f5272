/*
 * Looks up a RawData row by its Name, with quotes in the key doubled, and reads its Data column
 * through the BLOB reader, returning that reader's success flag.
 */
using Mono.Data.Sqlite;
using Com.Quavilor.TV.ArtApp;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    internal partial class DBControl
    {
        internal bool GetRawData(out string value, string key)
        {
            string command = "SELECT * FROM RawData WHERE Name = \"" + EscapeQuotes(key) + "\" ;";

            bool ret = this.GetBLOBValueByCommand(out value, "Data", command);

            ArtLog.I($"({ret}) {command} : {value}");
            return ret;
        }
    }
}
