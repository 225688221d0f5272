/*
 * Holds the SQLite connection the partial class queries through and manages the Routine table:
 * inserting or replacing one routine, deleting by attribute, and reading one routine, all routines
 * or a count. Writes pass five text fields through DataUtil's double-quote-to-caret conversion and
 * join list fields with commas. Reads apply the reverse conversion after building each
 * AmbientContentRoutine. Separately, an in-memory map under lockObj links attribute lists to
 * subcategory orders. ClearRoutineSubcategoryOrder must run before StoreRoutineSubcategoryOrder,
 * because the map starts null.
 */
using Mono.Data.Sqlite;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    /// <summary>
    /// DBControl class provides function to get DB information from DB and to add it to DB.
    /// </summary>
    internal partial class DBControl
    {
        /// <summary>
        /// Used by every SqliteCommand in the partial class; ExecuteReader needs it open.
        /// </summary>
        private SqliteConnection connection;
        private DiagnosisService dbDiagnosisService;

        internal bool DeleteMyRoutineAll()
        {
            // LIKE with % on both sides matches myroutine anywhere in the comma-joined
            // ParentAttribute, so "weather,myroutine" matches; SQLite's LIKE ignores ASCII case by
            // default.
            string commandText = "DELETE FROM Routine WHERE ParentAttribute LIKE '%myroutine%';";

            ArtLog.I($"command : {commandText}");

            if (ExecuteDB(commandText) == false)
            {
                ArtLog.E("Fail to delete myroutine old data");
                return false;
            }
            return true;
        }

        internal bool DeletePresetRoutineAll()
        {
            // Uses the same substring match as DeleteMyRoutineAll, on routinepreset.
            string commandText = "DELETE FROM Routine WHERE ParentAttribute LIKE '%routinepreset%';";

            ArtLog.I($"command : {commandText}");

            if (ExecuteDB(commandText) == false)
            {
                ArtLog.E("Fail to delete PresetRroutine old data");
                return false;
            }
            return true;
        }


        internal bool AddRoutineItem(AmbientContentRoutine content)
        {
            try
            {
                // A null routine is reported through ArtLog.Exception and returns false before any
                // query is built.
                if (content is null)
                {
                    ArtLog.Exception(new Exception("content == null"));
                    return false;
                }

                // The text fields are converted in place on the caller's object, so after this
                // call the caller's content holds the converted text, not its original text.
                ChangeTextOfRoutineForDBQuery(ref content);

                // ParentAttribute and ContentIDList are stored as comma-joined strings, and null
                // lists as empty strings; ParseAmbientRoutine hands ParentAttribute back as that
                // single string.
                string strAttribute = (content.ParentAttribute is null) ? "" : String.Join(",", content.ParentAttribute); 

                // Numbers go in unquoted and every text value is quoted and escaped. INSERT OR
                // REPLACE overwrites a row whose key conflicts instead of failing.
                string commandText = "INSERT OR REPLACE INTO Routine ( RoutineID, ParentAttribute, ParentOrder, ItemOrder, ContentIDList, Name, Description, StartTime, EndTime, Interval, IconPath, Title, SubTitle, PreviewDescription, State, IconOn, IconOff) " +
                        " VALUES(\"" + EscapeQuotesForQuery(content.RoutineID) + "\", " 
                        + "\"" + EscapeQuotesForQuery(strAttribute) + "\"" + ", " 
                        + (content.ParentOrder).ToString() + ", " 
                        + (content.Order).ToString() + ", " 
                        + "\"" + EscapeQuotesForQuery((content.ContentIDList is null) ? "" : String.Join(",", content.ContentIDList)) + "\"" + ", " 
                        + "\"" + EscapeQuotesForQuery(content.Name) + "\"" + ", " 
                        + "\"" + EscapeQuotesForQuery(content.Description) + "\"" + ", " 
                        + "\"" + EscapeQuotesForQuery(content.StartTime) + "\"" + ", " 
                        + "\"" + EscapeQuotesForQuery(content.EndTime) + "\"" + ", "
                        + (content.Interval).ToString() + ", " 
                        + "\"" + EscapeQuotesForQuery(content.IconPath) + "\"" + ", " 
                        + "\"" + EscapeQuotesForQuery(content.Title) + "\"" + ", " 
                        + "\"" + EscapeQuotesForQuery(content.Subtitle) + "\"" + ", " 
                        + "\"" + EscapeQuotesForQuery(content.PreviewDescrption) + "\"" + ", " 
                        + "\"" + EscapeQuotesForQuery(content.State) + "\"" + ", " 
                        + "\"" + EscapeQuotesForQuery(content.IconOn) + "\"" + ", " 
                        + "\"" + EscapeQuotesForQuery(content.IconOff) + "\"" + " );";


                if (ExecuteDB(commandText) == false)
                {
                    ArtLog.E("Fail to Execute : " + commandText);
                    return false;
                }
                return true;
            }
            catch (Exception e)
            {
                // Only the stack trace is logged here, then the method returns false.
                ArtLog.E(e.StackTrace);
            }
            return false;
        }

        /// <summary>
        /// Keys are List&lt;string&gt; instances compared by reference, so an equal list built
        /// elsewhere will not match. For this reason GetRoutineSubcategoryOrderByAttribute scans
        /// the entries instead of looking up by key. The map is null until
        /// ClearRoutineSubcategoryOrder runs.
        /// </summary>
        private Dictionary<List<string>, int> attributesToOrderMap;

        internal void ClearRoutineSubcategoryOrder()
        {
            lock (lockObj)
            {
                ArtLog.I($"Clear");
                attributesToOrderMap?.Clear();
                attributesToOrderMap = new Dictionary<List<string>, int>();
            }
        }

        internal void StoreRoutineSubcategoryOrder(List<string> attributes, int order)
        {
            string strAttribute = (attributes == null) ? string.Empty : string.Join(",", attributes);
            lock (lockObj)
            {
                ArtLog.I($"Store [{strAttribute}] : {order}");
                // Throws if the map is still null, if attributes is null, or if the same list
                // instance was already stored; the exception reaches the caller.
                attributesToOrderMap.Add(attributes, order);
            }
        }

        /// <summary>
        /// Returns the first stored list that contains attr as an exact element, together with its
        /// order. For example, with ["a","b"]→2 and ["c"]→5, attr "c" gives ["c"] and 5. Dictionary
        /// enumeration order is not a documented contract, so when several lists contain attr the
        /// winner is not guaranteed. A missing attr or an empty or null map gives null, 0 and
        /// false.
        /// </summary>
        internal bool GetRoutineSubcategoryOrderByAttribute(string attr, out List<string> attributes, out int order)
        {
            lock (lockObj)
            {
                if (attributesToOrderMap?.Any() == true)
                {
                    foreach (var each in attributesToOrderMap)
                    {
                        if (each.Key.Contains(attr))
                        {
                            attributes = each.Key;
                            order = each.Value;
                            ArtLog.E($"[{attr}] order : {each.Value}");
                            return true;
                        }
                    }
                }
            }

            attributes = null;
            order = 0;
            ArtLog.E("Cannot find [" + attr + "]. order : 0");
            return false;
        }


        /// <summary>
        /// This method gets the list of AmbientContentRoutine from an AmbientDB.
        /// </summary>
        /// <param name="routines">[out] List of AmbientContentRoutine.</param>
        /// <returns>Success: true | Fail: false</returns>
        private bool GetAmbientRoutineListByCommand(out List<AmbientContentRoutine> routines, string commandText)
        {
            ArtLog.I($"GetRoutineList+ ");

            // Returns true with whatever rows parsed, possibly none, because
            // ParseAmbientRoutineList logs and swallows its own errors. The result is false with a
            // null list only when creating or executing the command throws.
            try
            {
                ArtLog.I("commandText:" + commandText);

                using (SqliteCommand command = new SqliteCommand(commandText, connection))
                {
                    using (SqliteDataReader reader = command.ExecuteReader())
                    {
                        ParseAmbientRoutineList(out routines, reader);
                    }
                }

                ArtLog.I("routines count : " + routines.Count);
                return true;


            }
            catch (Exception e)
            {
                ArtLog.E($"{commandText}/{e}");
            }

            routines = null;
            return false;
        }

        /// <summary>
        /// This method gets a AmbientContentRoutine from an AmbientDB.
        /// </summary>
        /// <param name="routine">[out] AmbientContentRoutine containG set of attributes.</param>
        /// <param name="commandText">query command</param>
        /// <returns>Success: true | Fail: false</returns>
        private bool GetAmbientRoutineByCommand(out AmbientContentRoutine routine, string commandText)
        {
            try
            {
                using (SqliteCommand command = new SqliteCommand(commandText, connection))
                {
                    using (SqliteDataReader reader = command.ExecuteReader())
                    {
                        // Only the first row is used, and && skips parsing when there is no row;
                        // both failure paths end in null and false.
                        if (reader.Read() && ParseAmbientRoutine(out routine, reader))
                            return true;
                    }
                }
            }
            catch (Exception e)
            {
                ArtLog.E(e.ToString());
            }
            routine = null;
            return false;
        }


        private bool ParseAmbientRoutine(out AmbientContentRoutine routine, SqliteDataReader reader)
        {
            ArtLog.E("");

            try
            {
                string routineId = reader["RoutineID"]?.ToString();
                // A row without a RoutineID is rejected by throwing into the catch below, which
                // makes the list reader skip it.
                if (string.IsNullOrEmpty(routineId))
                    throw new ArgumentException("RoutineID is null or empty");

                string parentAttribute = reader["ParentAttribute"]?.ToString() ;
                NumericUtil.TryParse(reader["ParentOrder"]?.ToString(), out int parentOrder);
                NumericUtil.TryParse(reader["ItemOrder"]?.ToString(), out int order);
                string contents = reader["ContentIDList"]?.ToString();
                string name = reader["Name"]?.ToString();
                string description = reader["Description"]?.ToString();
                string startTime = reader["StartTime"]?.ToString();
                string endTime = reader["EndTime"]?.ToString();
                NumericUtil.TryParse(reader["Interval"]?.ToString(), out int interval);
                string iconPath = reader["IconPath"]?.ToString();
                string title = reader["Title"]?.ToString();
                string subtitle = reader["SubTitle"]?.ToString();
                string previewDescrption = reader["PreviewDescription"]?.ToString();
                string state = reader["State"]?.ToString();
                string iconOn = reader["IconOn"]?.ToString();
                string iconOff = reader["IconOff"]?.ToString();

                // parentAttribute is passed as the comma-joined string that AddRoutineItem wrote.
                routine = new AmbientContentRoutine(routineId, parentAttribute, parentOrder, order, contents, name, description, startTime, endTime, interval, iconPath, title, previewDescrption, state, iconOn, iconOff);
                // Undoes the caret conversion applied before storage.
                RecoverTextOfRoutine(ref routine);
                return true;
            }
            catch (Exception e)
            {
                ArtLog.E(e.ToString());
            }
            routine = null;
            return false;
        }

        private void ParseAmbientRoutineList(out List<AmbientContentRoutine> list, SqliteDataReader reader)
        {
            list = new List<AmbientContentRoutine>();
            try
            {
                // Rows that fail to parse are skipped. A reader exception ends the loop and keeps
                // the rows already added.
                while (reader.Read())
                {
                    if (ParseAmbientRoutine(out AmbientContentRoutine content, reader))
                    {
                        list.Add(content);
                    }
                }

                ArtLog.I("ContentList count : " + list.Count.ToString());
            }
            catch (Exception e)
            {
                ArtLog.E(e.ToString());
            }
        }

        internal bool GetRoutineByRoutineID(out AmbientContentRoutine routine, string routineID)
        {
            string commandText = "SELECT * FROM Routine WHERE RoutineID = \"" + EscapeQuotesForQuery(routineID) + "\" ;";
            return GetAmbientRoutineByCommand(out routine, commandText);
        }

        internal bool GetRoutineList(out List<AmbientContentRoutine> routineList)
        {
            // Sorted by ParentOrder, then by ItemOrder within a parent.
            string commandText = "SELECT * FROM Routine ORDER BY ParentOrder asc, ItemOrder asc ;";
            return GetAmbientRoutineListByCommand(out routineList, commandText);
        }


        internal bool GetNumberOfRoutine(out int count)
        {
            string commandText = "SELECT COUNT(*) FROM Routine";
            return GetIntValueByCommand(out count, "COUNT(*)", commandText);
        }

        private void ChangeTextOfRoutineForDBQuery(ref AmbientContentRoutine routine)
        {
            // A null routine or a throwing conversion stops at that field. Fields already
            // converted stay converted, and the error is only logged at info level.
            try
            {
                routine.Name = DataUtil.ChangeFromDoubleQuotationMarksToCaret(routine.Name, false);  
                routine.Description = DataUtil.ChangeFromDoubleQuotationMarksToCaret(routine.Description, false);  
                routine.PreviewDescrption = DataUtil.ChangeFromDoubleQuotationMarksToCaret(routine.PreviewDescrption, false);  
                routine.Title = DataUtil.ChangeFromDoubleQuotationMarksToCaret(routine.Title, false); 
                routine.Subtitle = DataUtil.ChangeFromDoubleQuotationMarksToCaret(routine.Subtitle, false);
            }
            catch (Exception e)
            {
                ArtLog.I(e.Message);
            }
        }


        private void RecoverTextOfRoutine(ref AmbientContentRoutine routine)
        {
            // Mirrors ChangeTextOfRoutineForDBQuery field for field, with the same partial result
            // on an exception.
            try
            {
                routine.Name = DataUtil.ChangeFromCaretToDoubleQuotationMarks(routine.Name);
                routine.Description = DataUtil.ChangeFromCaretToDoubleQuotationMarks(routine.Description);
                routine.PreviewDescrption = DataUtil.ChangeFromCaretToDoubleQuotationMarks(routine.PreviewDescrption);
                routine.Title = DataUtil.ChangeFromCaretToDoubleQuotationMarks(routine.Title);
                routine.Subtitle = DataUtil.ChangeFromCaretToDoubleQuotationMarks(routine.Subtitle);
            }
            catch (Exception e)
            {
                ArtLog.I(e.Message);
            }
        }
    }
}
