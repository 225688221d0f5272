/*
 * Checks each default JSON file by turning its category, contentList and content sections into SQL
 * from DBControl and running that SQL, and by storing its homeBanner section as binary data. It
 * then logs whether every check passed. Execute tests either the one type given to the constructor
 * or every type in the built-in list, calling TestUpdateDefaultDB once per type. Each of those
 * calls records its type in defaultType, so that closeDB can name the saved copy of the test
 * database after it when saveDB is set.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Data;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Mono.Data.Sqlite;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    /// <summary>
    /// Command to test the validity of the data contained in the default json file and print the results
    /// </summary>
    public class DefaultJsonTestCommand : CommandBase
    {
        /// <summary>
        /// Shared by ExecuteDB and ExecuteDBRawData; closeDB closes it and sets it back to null
        /// before handling the test database file.
        /// </summary>
        SqliteConnection connection = null;
        /// <summary>
        /// When true, closeDB copies the test database to a file named after the type just tested
        /// before deleting it.
        /// </summary>
        bool saveDB;
        /// <summary>
        /// Empty means every type in defaultJsonTypeList is tested; TestUpdateDefaultDB overwrites
        /// it with each type it tests, so after a full run it holds the last type.
        /// </summary>
        string defaultType = string.Empty;
        /// <summary>
        /// Scratch database file that closeDB deletes after each type, after any copy has been
        /// made.
        /// </summary>
        readonly string testDBPath = DBDefine.DBPath.Directory + "test.db";
        /// <summary>
        /// Types tested in this order when no type was given; each is passed to
        /// DBControl.GetDefaultJsonPath.
        /// </summary>
        readonly List<string> defaultJsonTypeList = new List<string>(){ "AmbientFreestyle", "AmbientQD", "AmbientLite", "Ambient", "Frame", "FrameChina"};

        /// <summary>
        /// Tests only the given type; a null or empty type falls back to the full list in Execute.
        /// </summary>
        public DefaultJsonTestCommand(string defaultType, bool saveDB)
        {
            this.defaultType  = defaultType;
            this.saveDB = saveDB;
        }

        public DefaultJsonTestCommand(bool saveDB)
        {
            this.saveDB = saveDB;
        }

        public override void Execute()
        {
            ArtLog.E("DefaultJsonTestCommand Execute+");

            bool result = true;

            try
            {
                // show all default json type in the list
                if (string.IsNullOrEmpty(defaultType))
                {
                    // The &= operator does not short-circuit, so every type is still tested after
                    // one fails: if AmbientQD returns false, Ambient, Frame and FrameChina still
                    // run and the final result is false.
                    foreach (string type in defaultJsonTypeList)
                    {
                        result &= TestUpdateDefaultDB(type);
                    }
                }

                // show the default json type contained in defaultType
                else
                {
                    result = TestUpdateDefaultDB(defaultType);
                }

                if (result)
                {
                    ArtLog.E("All json files are valid!");
                }
                else
                {
                    ArtLog.E("Default json test is failed!");
                }
            }
            catch (Exception e)
            {
                // An exception from any type ends the loop here, so later types are left untested;
                // closeDB still handles the test database.
                ArtLog.E(e.ToString());
                ArtLog.E("Default json test is failed!");
                closeDB();
            }
        }

        bool TestUpdateDefaultDB(string type)
        {
            string defaultJson = string.Empty;
            string commandText = string.Empty;

            bool result = true;

            // Stored so that closeDB names the saved copy after this type, e.g. Frame gives
            // Frame.db in the DB directory.
            defaultType = type;

            try
            {
                OpenDB();

                // Get update command from Default Json
                string jsonPath = DBControl.Instance.GetDefaultJsonPath(type);

                ArtLog.E("JSON Path : " + jsonPath);
                // A missing file or an empty path fails this type without reading any section.
                if (string.IsNullOrEmpty(jsonPath) || !File.Exists(jsonPath))
                {
                    ArtLog.E("json file " + jsonPath + " not exists");
                    return false;
                }

                using (StreamReader reader = new StreamReader(jsonPath))
                {
                    defaultJson = reader.ReadToEnd();
                }

                // JObject.Parse throws on malformed JSON, which passes up to Execute and is
                // reported there as a failed test.
                JObject jo = JObject.Parse(defaultJson);
                
                // category
                if (jo["category"] == null)
                {
                    // Each missing section marks the type as failed, but checking continues, so
                    // one run logs every absent key.
                    ArtLog.E("Category is null");
                    result = false;
                }
                else
                {
                    // DBControl builds the SQL text from the JSON token; ExecuteDB turns a SQL
                    // error into false instead of an exception.
                    commandText = DBControl.Instance.GetCommandUpdateDefaultCategory(jo["category"]);
                    ArtLog.E("Category : " + commandText);
                    result &= ExecuteDB(commandText);
                }
                

                // contentList
                if (jo["contentList"] == null)
                {
                    ArtLog.E("contentList is null");
                    result = false;
                }
                else
                {
                    commandText = DBControl.Instance.GetCommandUpdateDefaultContentList(jo["contentList"]);
                    ArtLog.E("ContentList : " + commandText);
                    result &= ExecuteDB(commandText);
                }
                

                // content
                if (jo["content"] == null)
                {
                    ArtLog.E("content is null");
                    result = false;
                }
                else
                {
                    commandText = DBControl.Instance.GetCommandUpdateDefaultContent(jo["content"]);
                    ArtLog.E("Content : " + commandText);
                    result &= ExecuteDB(commandText);
                }
                 

                // HomeBanner
                if (jo["homeBanner"] == null)
                {
                    ArtLog.E("homeBanner is null");
                    result = false;
                }
                else
                {
                    // Adds a homeBanner row only when none exists, then the UPDATE writes the
                    // section into Data through the unquoted ? placeholder bound in
                    // ExecuteDBRawData.
                    commandText = "INSERT INTO RawData(Name, Data) SELECT \"homeBanner\", \" ? \" WHERE NOT EXISTS (SELECT * FROM RawData " +
                      " WHERE Name=\"homeBanner\"); UPDATE RawData SET Data = ? WHERE Name = \"homeBanner\" ;";
                    ArtLog.I(commandText);
                    // Unlike the other sections, a failure here throws, so it ends the run through
                    // Execute's catch rather than returning false.
                    result &= ExecuteDBRawData(commandText, jo["homeBanner"].ToString());
                }
                closeDB();
            }
            catch (Exception e)
            {
                throw e;
            }

            return result;

        }

        /// <summary>
        /// Runs one SQL text with no parameters; any error is logged along with the command and
        /// reported as false, so the caller can keep checking other sections.
        /// </summary>
        bool ExecuteDB(string commandText)
        {
            try
            {
                using (SqliteCommand cmd = new SqliteCommand(commandText, connection))
                {
                    int nUpdate = cmd.ExecuteNonQuery();
                    ArtLog.I(string.Format("nUpdate: {0}", nUpdate));
                }
            }
            catch (Exception e)
            {
                ArtLog.E("commandText: " + commandText);
                ArtLog.E(e.ToString());
                return false;
            }
            return true;
        }

        bool ExecuteDBRawData(string commandText, string rawData)
        {
            try
            {
                using (SqliteCommand cmd = new SqliteCommand(commandText, connection))
                {
                    // The homeBanner JSON text is stored as its UTF-8 bytes in a binary parameter
                    // rather than being placed inside the SQL text.
                    byte[] raw_data = Encoding.UTF8.GetBytes(rawData);
                    var parameter = new SqliteParameter(DbType.Binary) { Value = raw_data };
                    cmd.Parameters.Add(parameter);
                    int nUpdate = cmd.ExecuteNonQuery();
                    ArtLog.I(string.Format("nUpdate: {0}", nUpdate));
                }
            }
            catch (Exception e)
            {
                ArtLog.E(e.ToString());
                throw e;
            }
            return true;
        }

        void OpenDB()
        {
        }

        void closeDB()
        {
            // A null connection means nothing is closed and the test database file is left
            // untouched.
            if (connection == null)
            {
                ArtLog.E("no connection");
            }
            else
            {
                connection.Close();
                connection = null;
                // The copy overwrites any earlier file for the same type; the test file is deleted
                // whether or not it was copied.
                if (File.Exists(testDBPath))
                {
                    if (saveDB)
                    {
                        File.Copy(testDBPath, DBDefine.DBPath.Directory + defaultType + ".db", true);
                    }
                    File.Delete(testDBPath);
                }
            }
        }

        public override string ToString()
        {
            return "DefaultJsonTestCommand, thread ID : " + Thread.CurrentThread.ManagedThreadId.ToString();
        }
    }
}
