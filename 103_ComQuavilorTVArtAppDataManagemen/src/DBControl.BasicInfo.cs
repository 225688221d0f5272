/*
 * Keeps string settings as key/value rows in ArtAppBasicInfo. Every key and value is wrapped in
 * double quotes after EscapeQuotesForQuery doubles any quote inside it, and all writes go through
 * ExecuteDB.
 */
namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    internal partial class DBControl
    {
        /// <summary>
        /// This method gets the value of the key from basic info.
        /// </summary>
        /// <returns>true: success</returns>
        /// <returns>false: fail</returns>
        internal bool GetBasicInfoValue(out string value, string key)
        {
            string commandText = "SELECT * FROM ArtAppBasicInfo WHERE Key = \"" + EscapeQuotesForQuery(key) + "\" ;";
            return GetStringValueByCommand(out value, "Value", commandText);
        }

        /// <summary>
        /// This method sets the value of the key as basic info.
        /// </summary>
        /// <returns>true: success</returns>
        /// <returns>false: fail</returns>
        internal bool SetBasicInfoValue(string key, string value)
        {
            string commandText;

            // This is an upsert in two statements sent as one command. The first inserts the key
            // with the literal text " ? " (not a bound parameter) only if the key is absent. The
            // UPDATE appended next then sets the real value, so an existing key keeps its row.
            commandText = "INSERT INTO ArtAppBasicInfo(Key, Value) SELECT \"" + EscapeQuotesForQuery(key) + "\", \" ? \" WHERE NOT EXISTS (SELECT * FROM ArtAppBasicInfo  WHERE Key=\"" + EscapeQuotesForQuery(key) + "\"); ";

            commandText += MakeBasicInfoCommand(key, value);

            ArtLog.I("command : " + commandText);

            return ExecuteDB(commandText);
        }

        internal bool DeleteBasicInfoKeyValue(string key)
        {
            string commandText;

            commandText = "DELETE FROM ArtAppBasicInfo WHERE Key = \"" + EscapeQuotesForQuery(key) + "\";";

            ArtLog.I("command : " + commandText);

            return ExecuteDB(commandText);
        }

        private string MakeBasicInfoCommand(string key, string value)
        {
            ArtLog.I("================> UpdateBasicInfo " + key + " : " + value);
            return "UPDATE ArtAppBasicInfo Set Value= \"" + EscapeQuotesForQuery(value) + "\" WHERE Key = \"" + EscapeQuotesForQuery(key) + "\" ;";
        }

        /// <summary>
        /// The read's result is not checked; only an exact match with
        /// ServerDefine.CurrencySymbolPosition.Back returns true.
        /// </summary>
        internal bool IsCurrencySymbolPositionBack()
        {
            GetBasicInfoValue(out string value, DBDefine.KeyName.BasicInfoTable.CurrencySymbolPosition);
            if (value == ServerDefine.CurrencySymbolPosition.Back)
                return true;

            return false;
        }

        /// <summary>
        /// Doubling turns a"b into a""b, which SQL reads as one quote inside a double-quoted token.
        /// A null value stays null, and concatenation then makes it an empty quoted value.
        /// </summary>
        private static string EscapeQuotesForQuery(object value)
        {
            return value?.ToString()?.Replace("\"", "\"\"");
        }

    }
}
