using System.Collections.Generic;
using Mono.Data.Sqlite;
using Tizen.Applications;
namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    /// <summary>
    /// Initialize variable about DB
    /// </summary>
    public struct DBItemInformation
    {
        /// <summary>
        /// Path of DB
        /// </summary>
        private string _dbFilePath;
        /// <summary>
        /// A struct, so copying it copies these fields, but verificationEssentialTables is a list
        /// and the copies share the same list object.
        /// </summary>
        public string dbFilePath { get { return this._dbFilePath; } set { this._dbFilePath = value; } }

        /// <summary>
        /// Essential table in each DB
        /// </summary>
        public List<string> verificationEssentialTables;

        /// <summary>
        ///     Table where version data is to be searched as a Key-Value format. (Value = version)
        /// </summary>
        private string _versionTableID_optional;
        /// <summary>
        /// Defaults to an empty string, not null, when built through the constructor; a
        /// default-constructed struct leaves it null.
        /// </summary>
        public string versionTableID_optional { get { return this._versionTableID_optional; } set { this._versionTableID_optional = value; } }

        /// <summary>
        /// Key of version in Key-Value format. (Value = version)
        /// </summary>
        private string _versionKey_optional;
        public string versionKey_optional { get { return this._versionKey_optional; } set { this._versionKey_optional = value; } }

        /// <summary>
        /// this API will check this version while update.
        /// </summary>
        private string _version_optional;
        /// <summary>
        /// Empty by default, so callers must tell "no version given" apart from a real version
        /// value.
        /// </summary>
        public string version_optional { get { return this._version_optional; } set { this._version_optional = value; } }

        /// <summary>
        /// default value: Delete
        /// </summary>
        private SQLiteJournalModeEnum _journalMode_optional;
        public SQLiteJournalModeEnum journalMode_optional { get { return this._journalMode_optional; } set { this._journalMode_optional = value; } }

        /// <summary>
        /// you can set your custom dbConnectionBuilder.
        /// default value is "Data Source= + this.dbFilePath"
        /// </summary>
        private string _dbConnectionBuilderString_optional;
        /// <summary>
        /// Holds the marker "NOT_YET" when no custom string is passed, so code reading it must
        /// treat that marker as unset rather than as a connection string.
        /// </summary>
        public string dbConnectionBuilderString_optional { get { return this._dbConnectionBuilderString_optional; } set { this._dbConnectionBuilderString_optional = value; } }

        /// <summary>
        /// default value: = false
        /// </summary>
        private bool _readOnlyMode_optional;
        public bool readOnlyMode_optional { get { return this._readOnlyMode_optional; } set { this._readOnlyMode_optional = value; } }


        /// <summary>
        /// BasicsSetting of DB information
        /// </summary>
        /// <param name="userDbPath">DB File path</param>
        /// <param name="userSetTables">List of basic tables</param>
        /// <param name="userVersionKey">Key of version data: You have to pass this param If you want verification of version.</param>
        /// <param name="userVersionTableID">Key of version data: DataBase has to mean Table name</param>
        /// <param name="userDbVersion">When you struct DB, version of DB has to set here</param>
        /// <param name="userJournalMode">default value: Delete</param>
        /// <param name="userDbConnectionBuilderString">you can set your custom dbConnectionBuilder. default value is "Data Source= + this.dbFilePath"</param>
        public DBItemInformation(string userDbPath,
                                 List<string> userSetTables,
                                 string userVersionKey = "", string userVersionTableID = "", string userDbVersion = "",
                                 SQLiteJournalModeEnum userJournalMode = SQLiteJournalModeEnum.Delete,
                                 string userDbConnectionBuilderString = "NOT_YET",
                                 bool userReadOnlyMode = false) : this()
        {
            // The chained this() zeroes every field first, which lets the property setters run
            // inside a struct constructor.
            this.dbFilePath = userDbPath;
            // The caller's list is stored, not copied, so later changes to it show up here.
            this.verificationEssentialTables = userSetTables;
            this.versionTableID_optional = userVersionTableID;
            this.versionKey_optional = userVersionKey;
            // Only the empty-string default is applied here; nothing checks that key, table and
            // version are given together.
            this.version_optional = userDbVersion;
            this.journalMode_optional = userJournalMode;
            this.dbConnectionBuilderString_optional = userDbConnectionBuilderString;
            this.readOnlyMode_optional = userReadOnlyMode;
        }
    }
}
