// Replacement for Mono.Data.Sqlite (not served by the registry): the connection, command,
// parameter, connection string and exception hand on to Microsoft.Data.Sqlite; the data reader
// wraps Microsoft's reader and, as Mono's, stands on the first row before Read(). A command made
// with a connection of this namespace returns a reader of this namespace.
using System;
using System.Collections;
using System.Data;
using System.Data.Common;
using System.IO;
using MS = Microsoft.Data.Sqlite;

namespace Mono.Data.Sqlite
{
    public partial class SqliteConnectionStringBuilder : MS.SqliteConnectionStringBuilder
    {
        public SqliteConnectionStringBuilder()
        {
        }

        public SqliteConnectionStringBuilder(string connectionString) : base(connectionString)
        {
        }
    }

    public partial class SqliteConnection : MS.SqliteConnection
    {
        /// <summary>
        /// Runs before Microsoft's connection sets its own native library: the SQLite provider
        /// already chosen in the process (else the system's libsqlite3) is kept for every
        /// connection, so that all SQLite users of the process share one native library.
        /// </summary>
        static SqliteConnection()
        {
            try
            {
                SQLitePCL.raw.sqlite3_libversion_number();
            }
            catch (Exception)
            {
                SQLitePCL.raw.SetProvider(new SQLitePCL.SQLite3Provider_sqlite3());
            }
            SQLitePCL.raw.FreezeProvider(true);
        }

        public SqliteConnection()
        {
        }

        public SqliteConnection(string connectionString) : base(ToMicrosoft(connectionString))
        {
        }

        /// <summary>Makes an empty database file.</summary>
        public static void CreateFile(string databaseFileName)
        {
            File.WriteAllBytes(databaseFileName, new byte[0]);
        }

        /// <summary>
        /// Mono's connection strings name the file with "Data Source" or "URI=file:"; Microsoft's
        /// takes "Data Source" and no version.
        /// </summary>
        private static string ToMicrosoft(string connectionString)
        {
            var builder = new DbConnectionStringBuilder { ConnectionString = connectionString ?? "" };
            if (builder.TryGetValue("URI", out var uri) && uri is string u)
            {
                builder.Remove("URI");
                builder["Data Source"] = u.StartsWith("file:", StringComparison.OrdinalIgnoreCase) ? u.Substring(5) : u;
            }
            builder.Remove("Version");
            return builder.ConnectionString;
        }
    }

    public class SqliteParameter : MS.SqliteParameter
    {
        public SqliteParameter()
        {
        }

        public SqliteParameter(DbType dbType)
        {
            DbType = dbType;
        }

        public SqliteParameter(string name, object value) : base(name, value)
        {
        }
    }

    public class SqliteException : MS.SqliteException
    {
        public SqliteException(string message, int errorCode) : base(message, errorCode)
        {
        }
    }

    public class SqliteCommand : MS.SqliteCommand
    {
        public SqliteCommand()
        {
        }

        public SqliteCommand(SqliteConnection connection) : base(null, connection)
        {
        }

        public SqliteCommand(string commandText) : base(commandText)
        {
        }

        public SqliteCommand(string commandText, SqliteConnection connection) : base(commandText, connection)
        {
        }

        public SqliteCommand(string commandText, SqliteConnection connection, MS.SqliteTransaction transaction) : base(commandText, connection, transaction)
        {
        }

        public new SqliteDataReader ExecuteReader()
        {
            return new SqliteDataReader(base.ExecuteReader());
        }

        public new SqliteDataReader ExecuteReader(CommandBehavior behavior)
        {
            return new SqliteDataReader(base.ExecuteReader(behavior));
        }
    }

    public class SqliteDataReader : DbDataReader
    {
        private readonly MS.SqliteDataReader reader;

        internal SqliteDataReader(MS.SqliteDataReader reader)
        {
            this.reader = reader;
        }

        /// <summary>A value typed as Mono.Data.Sqlite types it: by the column's declared type (INT is Int32, SMALLINT Int16, TINYINT Byte).</summary>
        public override object this[int ordinal] => Typed(ordinal);
        public override object this[string name] => Typed(reader.GetOrdinal(name));

        /// <summary>
        /// Mono's reader has stepped to the first row when the command returns it, so a value read
        /// before Read() is the first row's (DBNull when there is none), and the first Read() then
        /// stays on that row. -2: not stepped yet; -1: stepped to the first row, Read() not called;
        /// 0: on a row; 1: no more rows.
        /// </summary>
        private int readingState = -2;

        private bool OnRow()
        {
            if (readingState == -2)
            {
                readingState = reader.Read() ? -1 : 1;
            }
            return readingState != 1;
        }

        private object Typed(int ordinal)
        {
            if (!OnRow())
            {
                return DBNull.Value;
            }
            object value = reader.GetValue(ordinal);
            if (value is long number)
            {
                string declared = (reader.GetDataTypeName(ordinal) ?? "").Trim().ToUpperInvariant();
                switch (declared)
                {
                    case "INT":
                    case "MEDIUMINT":
                        return (int)number;
                    case "SMALLINT":
                        return (short)number;
                    case "TINYINT":
                        return (byte)number;
                }
            }
            return value;
        }
        public override int Depth => reader.Depth;
        public override int FieldCount => reader.FieldCount;
        public override bool HasRows => reader.HasRows;
        public override bool IsClosed => reader.IsClosed;
        public override int RecordsAffected => reader.RecordsAffected;
        public override bool GetBoolean(int ordinal) => reader.GetBoolean(ordinal);
        public override byte GetByte(int ordinal) => reader.GetByte(ordinal);
        public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length) => reader.GetBytes(ordinal, dataOffset, buffer, bufferOffset, length);
        public override char GetChar(int ordinal) => reader.GetChar(ordinal);
        public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length) => reader.GetChars(ordinal, dataOffset, buffer, bufferOffset, length);
        public override string GetDataTypeName(int ordinal) => reader.GetDataTypeName(ordinal);
        public override DateTime GetDateTime(int ordinal) => reader.GetDateTime(ordinal);
        public override decimal GetDecimal(int ordinal) => reader.GetDecimal(ordinal);
        public override double GetDouble(int ordinal) => reader.GetDouble(ordinal);
        public override IEnumerator GetEnumerator() => ((IEnumerable)reader).GetEnumerator();
        public override Type GetFieldType(int ordinal) => reader.GetFieldType(ordinal);
        public override float GetFloat(int ordinal) => reader.GetFloat(ordinal);
        public override Guid GetGuid(int ordinal) => reader.GetGuid(ordinal);
        public override short GetInt16(int ordinal) => reader.GetInt16(ordinal);
        public override int GetInt32(int ordinal) => reader.GetInt32(ordinal);
        public override long GetInt64(int ordinal) => reader.GetInt64(ordinal);
        public override string GetName(int ordinal) => reader.GetName(ordinal);
        public override int GetOrdinal(string name) => reader.GetOrdinal(name);
        public override string GetString(int ordinal) => reader.GetString(ordinal);
        public override object GetValue(int ordinal) => OnRow() ? reader.GetValue(ordinal) : DBNull.Value;
        public override int GetValues(object[] values) => reader.GetValues(values);
        public override bool IsDBNull(int ordinal) => reader.IsDBNull(ordinal);
        public override bool NextResult() => reader.NextResult();
        public override bool Read()
        {
            if (readingState == -1)
            {
                readingState = 0;
                return true;
            }
            if (readingState == 1)
            {
                return false;
            }
            readingState = reader.Read() ? 0 : 1;
            return readingState == 0;
        }
        public override DataTable GetSchemaTable() => reader.GetSchemaTable();

        public override void Close()
        {
            reader.Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                reader.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
