/*
 * Provides the table-level operations of ControlCoBADB on top of GetDB and ExcuteDB. Each method
 * builds SQL text from the table, column, index and order names it receives and binds the data
 * values as named parameters. DBPath supplies the file location; the singleton's private
 * constructor opens the file there and recreates it when verification fails. ExecuteMulti runs a
 * list of command dictionaries in one transaction and sends each to the insert, update or delete
 * method chosen by its "Command" entry. The read methods return every row as a
 * column-name-to-string dictionary, or null on failure.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using SQLite;
using System.IO;
using Mono.Data.Sqlite;

namespace Tizen.TV.Service.CoBA.Common
{
    /// <summary>
    /// Location of the database file: "coba.db" under DB.PATH_DATA, read through the static Path
    /// property.
    /// </summary>
    class DBPath : Singleton<DBPath>
    {
        private static string _path = DB.PATH_DATA + "/coba.db";
        public static string Path
        {
            get
            {
                // Every read of Path writes the path to the debug log.
                FSLogger.DebugC (_path);
                return _path;
            }
        }
    }

    public partial class ControlCoBADB : Singleton<ControlCoBADB>
    {
        //---------------------------------------------------------------------------------------------------------------
        //
        // shared functions Start - param : tablename, data
        //---------------------------------------------------------------------------------------------------------------

        private ControlCoBADB()
        {
            FSLogger.DebugC ("");

            // If any verification step fails, the existing file is deleted and an empty one
            // created. Its previous tables and rows are then gone until CreateDBTable is called
            // again.
            if (!OpenDBWithVerification()) {
                CreateNewDB ();
            }
        }
        ~ControlCoBADB()
        {
            // The finalizer closes whatever connection the last OpenDB left.
            connection?.Close();
            connection = null;
        }

        /// <summary>
        /// Example: field {Id: "TEXT", Data: "TEXT"} with primary "Id" gives "CREATE TABLE IF NOT
        /// EXISTS T ( Id TEXT, Data TEXT, PRIMARY KEY('Id'));". The trailing ", " after each column
        /// is what the PRIMARY KEY clause follows. An existing table is left unchanged.
        /// </summary>
        public void CreateDBTable (string tableName, Dictionary<string, string> field, string primary)
        {
            string commandText = "CREATE TABLE IF NOT EXISTS " + tableName + " ( ";
            foreach(KeyValuePair<string, string> pair in field)
            {
                commandText += pair.Key + " " + pair.Value + ", ";
            }
            commandText += "PRIMARY KEY('" + primary + "'));";

            ExcuteDB(commandText);
        }
        public bool CheckTable(string tableName)
        {
            return CheckTableImpl (tableName);
        }
        public void CreateIndex(string tableName, string indexName, string fieldName)
        {
            // There is no IF NOT EXISTS, so creating an index that already exists fails inside
            // ExcuteDB and is only logged.
            string commandText = "CREATE INDEX " + indexName + " ON " + tableName + " (" + fieldName + ")";

            ExcuteDB(commandText);
        }

        public void InsertDB(string tableName, Dictionary<string, string> field)
        {
            string key = "";
            string value = "";
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            int index = 0;

            // This removes the "Command" entry from the caller's own dictionary, so the same
            // dictionary no longer holds it after the call.
            if (field.ContainsKey (MultiParam.COMMAND))
            {
                field.Remove (MultiParam.COMMAND);
            }

            bool bFirst = true;

            foreach(KeyValuePair<string, string> pair in field)
            {
                if (!bFirst)
                {
                    key += ", ";
                    value += ", ";
                }

                // Example: {Id: "1", Data: "x"} gives "INSERT or REPLACE INTO T (Id, Data)
                // VALUES(@p0, @p1);". Null values are bound as empty strings.
                string paramName = "@p" + index;
                key += pair.Key;
                value += paramName;
                parameters.Add(paramName, pair.Value ?? "");
                index++;

                bFirst = false;
            }

            // OR REPLACE removes any existing row with the same primary key before inserting, so
            // the method also acts as an upsert.
            string commandText = "INSERT or REPLACE INTO " + tableName + " (" + key + ") VALUES(" + value + ");";

            ExcuteDB(commandText, parameters);
        }

        public void UpdateDB(string tableName, string id, string key, string value)
        {
            // Sets one column, named by key, on the rows whose Id column equals id.
            string commandText = "UPDATE " + tableName + " Set " + key + "= @value WHERE "
                + FieldNameBase.Id + " = @id ;";

            FSLogger.DebugC(commandText);

            ExcuteDB(commandText, new Dictionary<string, string> { { "@value", value ?? "" }, { "@id", id ?? "" } });
        }
        public void UpdateDBAll(string tableName, string key, string value)
        {
            // No WHERE clause, so every row of the table gets the value.
            string commandText = "UPDATE " + tableName + " Set " + key + "= @value ;";

            ExcuteDB(commandText, new Dictionary<string, string> { { "@value", value ?? "" } });
        }

        public void DeleteDB(string tableName, string id)
        {
            string commandText = "DELETE FROM " + tableName + " WHERE "
                + FieldNameBase.Id  + " = @id ;";

            ExcuteDB(commandText, new Dictionary<string, string> { { "@id", id ?? "" } });
        }

        public void DropTable(string tableName)
        {
            string commandText = "DROP TABLE IF EXISTS " +  tableName + ";";

            ExcuteDB(commandText);
        }

        //---------------------------------------------------------------------------------------------------------------
        //
        // shared functions multiple - param : tablename, data
        //---------------------------------------------------------------------------------------------------------------

        public class MultiParam
        {
            /// <summary>
            /// Dictionary keys that ExecuteMulti reads from each entry, alongside FieldNameBase.Id.
            /// </summary>
            public static readonly string COMMAND = "Command";
            public static readonly string KEY = "Key";
            public static readonly string VALUE = "Value";
        }

        public class Command
        {
            /// <summary>
            /// Accepted values of the "Command" entry. Any other value matches no case and is
            /// skipped.
            /// </summary>
            public const string INSERT = "Insert";
            public const string UPDATE = "Update";
            public const string UPDATEALL = "UpdateAll";
            public const string DELETE = "Delete";
        }

        public void ExecuteMulti(string tableName, List<Dictionary<string, string>> data)
        {
            // Example entries: {Command: "Insert", Id: "1", Data: "x"} and {Command: "Update", Id:
            // "1", Key: "Data", Value: "y"}. A missing key, such as an Update without "Key",
            // throws KeyNotFoundException and rolls the batch back.
            using(new CheckTime(string.Format("ExecuteMulti : {0}", data.Count)))
            {
                try
                {
                    // dblock is held for the whole batch so other threads cannot write into this
                    // transaction; each call inside the loop takes it again on the same thread.
                    lock (dblock)
                    using (var transaction = connection.BeginTransaction())
                    {
                        try
                        {
                            foreach (var param in data)
                            {
                                switch (param[MultiParam.COMMAND])
                                {
                                    case Command.INSERT:
                                        InsertDB(tableName, param);
                                        break;
                                    case Command.UPDATE:
                                        UpdateDB(tableName, param[FieldNameBase.Id], param[MultiParam.KEY], param[MultiParam.VALUE]);
                                        break;
                                    case Command.UPDATEALL:
                                        UpdateDBAll(tableName, param[MultiParam.KEY], param[MultiParam.VALUE]);
                                        break;
                                    case Command.DELETE:
                                        DeleteDB(tableName, param[FieldNameBase.Id]);
                                        break;
                                }
                            }
                            // Commits only when the loop finishes without an exception.
                            transaction.Commit();
                        }
                        catch (Exception ex)
                        {
                            // Exceptions raised by the SQL statements are caught inside ExcuteDB
                            // and never arrive here. Only dictionary lookups and similar errors in
                            // the loop cause a rollback.
                            transaction.Rollback();
                            FSLogger.Error(ex.Message);
                        }

                    }
                }
                catch (Exception ex)
                {
                    // Catches failures from outside the loop, such as BeginTransaction when
                    // connection is null.
                    FSLogger.Error(ex.Message);
                }
            }
        }

        public List<Dictionary<string, string>> GetData(string tableName, string id)
        {
            // Returns the rows whose Id column equals id: an empty list when none match, null on
            // error.
            string commandText = "SELECT * FROM " + tableName + " WHERE " + FieldNameBase.Id + " = @id ;";

            return GetDB (commandText, new Dictionary<string, string> { { "@id", id ?? "" } });
        }

        public List<Dictionary<string, string>> GetAllData(string tableName)
        {
            string commandText = "SELECT * FROM " + tableName + ";";

            return GetDB (commandText);
        }

        public List<Dictionary<string, string>> GetAllData(string tableName, string key, string value)
        {
            // key is spliced in as a column name, while value is bound as a parameter.
            string commandText = "SELECT * FROM " + tableName + " WHERE " + key + " = @value ;";

            return GetDB (commandText, new Dictionary<string, string> { { "@value", value ?? "" } });
        }

        public List<Dictionary<string, string>> GetDataByOrder(string tableName, string key, string value, string order, string type, string limit = null)
        {
            Dictionary<string, string> parameters = new Dictionary<string, string> { { "@value", value ?? "" } };
            // Example: key "K", order "Time", type "DESC", limit "10" gives "SELECT * FROM T WHERE
            // K = @value ORDER BY Time DESC LIMIT @limit ;". A null or empty limit leaves out the
            // LIMIT clause.
            string commandText = "SELECT * FROM " + tableName + " WHERE " + key + " = @value" + " ORDER BY " + order + " " + type;

            if (!string.IsNullOrEmpty (limit)) {
                commandText = commandText + " LIMIT @limit";
                parameters.Add ("@limit", limit);
            }

            commandText += " ;";

            return GetDB(commandText, parameters);
        }
    }
}
