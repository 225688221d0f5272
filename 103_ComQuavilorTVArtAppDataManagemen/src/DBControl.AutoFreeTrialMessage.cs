/*
 * Reads and writes auto free-trial messages in the AutoFreetrialMessage table. A message is found
 * either by its type or by whether the elapsed time (current minus start) falls in a row's
 * StartDate to EndDate window. Both lookups end in GetAutoFreeTrialMessageByCommand, which parses
 * only the first returned row. Parsing runs a second query for the same type's MessageData,
 * deserializes that JSON into the object, then overwrites its scheduling fields from the row and
 * derives one thumbnail path per URL. Server updates are grouped in one TransactionScope, and
 * UpdateAutoFreetrialRecentTime records when a type was last shown.
 */
using Mono.Data.Sqlite;
using Newtonsoft.Json;
using System;
using System.Data.Common;
using System.Transactions;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    /// <summary>
    /// DBControl class provides function to get DB information from DB and to add it to DB.
    /// </summary>
    internal partial class DBControl
    {
        internal bool GetAutoFreeTrialMessage(out AutoFreeTrialMessage info, MessageType messageType)
        {
            // The enum is written by name, the same name GetUpdateAutoFreetrialCommand stores, so
            // the WHERE compares enum names as text.
            string commandText = string.Format("SELECT * FROM {0} WHERE {1} = \"{2}\";", "AutoFreetrialMessage", DBDefine.FieldName.AutoFreetrialMessageTable.MessageType, messageType);
            ArtLog.I($"commandText: {commandText}");
            return GetAutoFreeTrialMessageByCommand(out info, commandText);
        }

        internal bool GetAutoFreeTrialMessage(out AutoFreeTrialMessage autoFreetrialMessage, long currentUTC, long startUTC)
        {
            ArtLog.I("+");
            // The window is half-open on the elapsed offset. With startUTC 1000 and currentUTC
            // 1500, diff is 500, so a row with StartDate 500 and EndDate 600 matches but one with
            // EndDate 500 does not. There is no ORDER BY, so if several windows contain diff,
            // whichever row SQLite returns first is used.
            long diff = currentUTC - startUTC;
            string commandText = "SELECT * FROM AutoFreetrialMessage WHERE StartDate <= " + diff + " AND " + diff + $" < EndDate;";
            ArtLog.I($"commandText: {commandText}");
            return GetAutoFreeTrialMessageByCommand(out autoFreetrialMessage, commandText);
        }

        /// <summary>
        /// Gives false and a null message when the query returns no rows, the first row fails to
        /// parse, or the command throws; on a throw the command text and exception are logged.
        /// </summary>
        internal bool GetAutoFreeTrialMessageByCommand(out AutoFreeTrialMessage autoFreetrialMessage, string commandText)
        {
            try
            {
                using (SqliteCommand command = new SqliteCommand(commandText, connection))
                {
                    using (SqliteDataReader reader = command.ExecuteReader())
                    {
                        if (reader.Read())
                        {
                            return ParseAutoFreeTrialMessage(out autoFreetrialMessage, reader);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                ArtLog.E(commandText ?? "");
                ArtLog.E(e.ToString());
            }

            autoFreetrialMessage = null;
            return false;
        }

        private bool ParseAutoFreeTrialMessage(out AutoFreeTrialMessage autoFreetrialMessage, SqliteDataReader reader)
        {
            try
            {
                autoFreetrialMessage = null;

                string rawMessageType = reader[DBDefine.FieldName.AutoFreetrialMessageTable.MessageType]?.ToString();
                // Enum.Parse throws on a null or unknown type name, and the catch below turns that
                // into false.
                MessageType messageType = (MessageType)Enum.Parse(typeof(MessageType), rawMessageType);

                // The message body comes from a separate query for the type read from this row;
                // the column values assigned next override whatever the JSON supplied for the same
                // fields.
                if (GetRawMessageData(out string value, messageType))
                {
                    autoFreetrialMessage = JsonConvert.DeserializeObject<AutoFreeTrialMessage>(value);
                }

                if (autoFreetrialMessage != null)
                {
                    NumericUtil.TryParse(reader[DBDefine.FieldName.AutoFreetrialMessageTable.ShowType]?.ToString(), out int iShowType);
                    // GetUpdateAutoFreetrialCommand stores ShowType as the enum's integer value,
                    // so it is cast back rather than parsed by name.
                    ShowType showType = (ShowType)iShowType;

                    NumericUtil.TryParse(reader[DBDefine.FieldName.AutoFreetrialMessageTable.Frequency]?.ToString(), out int frequency);
                    NumericUtil.TryParse(reader[DBDefine.FieldName.AutoFreetrialMessageTable.Interval]?.ToString(), out int interval);
                    NumericUtil.TryParse(reader[DBDefine.FieldName.AutoFreetrialMessageTable.StartDate]?.ToString(), out int startDate);
                    NumericUtil.TryParse(reader[DBDefine.FieldName.AutoFreetrialMessageTable.EndDate]?.ToString(), out int endDate);
                    NumericUtil.TryParse(reader[DBDefine.FieldName.AutoFreetrialMessageTable.LastShownDate]?.ToString(), out int lastShownDate);

                    autoFreetrialMessage.MessageType = messageType;
                    autoFreetrialMessage.ShowType = showType;
                    autoFreetrialMessage.Frequency = frequency;
                    autoFreetrialMessage.Interval = interval;
                    autoFreetrialMessage.StartDate = startDate;
                    autoFreetrialMessage.EndDate = endDate;
                    autoFreetrialMessage.LastShownDate = lastShownDate;

                    // Each URL gets a path from GetImagePath with its index. Paths are appended,
                    // so ThumbnailPath[i] lines up with ThumbnailURL[i] only while ThumbnailPath
                    // starts empty, which the log below relies on.
                    if (autoFreetrialMessage.ThumbnailURL != null && autoFreetrialMessage.ThumbnailURL.Count > 0)
                    {
                        for (int i = 0; i < autoFreetrialMessage.ThumbnailURL.Count; i++)
                        {
                            ArtLog.I($"[{i}][{autoFreetrialMessage.MessageType}] ThumbnailURL:{autoFreetrialMessage.ThumbnailURL[i]}/{autoFreetrialMessage.ThumbnailURL.Count}");
                            autoFreetrialMessage.ThumbnailPath.Add(autoFreetrialMessage.GetImagePath(autoFreetrialMessage.ThumbnailURL[i], i));
                            ArtLog.I($"[{i}][{autoFreetrialMessage.MessageType}] ThumbnailPath:{autoFreetrialMessage.ThumbnailPath[i]}");
                        }
                    }

                    return true;
                }
            }
            catch (Exception e)
            {
                ArtLog.E(e.ToString());
                autoFreetrialMessage = null;
            }

            return false;
        }

        /// <summary>
        /// Fetches the MessageData column for the type as a string through GetBLOBValueByCommand
        /// and passes on its result; if building the query throws, value stays string.Empty and the
        /// result is false.
        /// </summary>
        private bool GetRawMessageData(out string value, MessageType type)
        {
            value = string.Empty;
            try
            {
                string commandText = string.Format("SELECT {0} FROM {1} WHERE {2} = \"{3}\" ;", DBDefine.FieldName.AutoFreetrialMessageTable.MessageData, "AutoFreetrialMessage", DBDefine.FieldName.AutoFreetrialMessageTable.MessageType, type);
                ArtLog.E(commandText ?? "");
                bool ret = GetBLOBValueByCommand(out value, DBDefine.FieldName.AutoFreetrialMessageTable.MessageData, commandText);
                ArtLog.E("value : " + value);
                return ret;
            }
            catch (Exception e)
            {
                ArtLog.E(e.ToString());
            }
            return false;
        }

        /// <summary>
        /// Builds one upsert that holds only the schedule columns of a server message. The server's
        /// type string is mapped through MessageTypeDic; an unknown key leaves convertedType at the
        /// enum's default value. ShowType is parsed by name ignoring case, and an unknown name
        /// throws to the caller. If the insert conflicts with a unique key, SQLite's REPLACE
        /// removes the old row, so unlisted columns such as LastShownDate are not carried over.
        /// </summary>
        internal string GetUpdateAutoFreetrialCommand(ServerAutoFreeTrialMessage message)
        {
            MessageTypeDic.TryGetValue(message.MessageType, out MessageType convertedType);
            ShowType showType = (ShowType)Enum.Parse(typeof(ShowType), message.ShowType, true); ;

            // DueStart and DueEnd fill StartDate and EndDate, the offsets that the window lookup
            // compares against.
            return "INSERT OR REPLACE INTO " + "AutoFreetrialMessage"
                                + " ( " + DBDefine.FieldName.AutoFreetrialMessageTable.MessageType + ", " + DBDefine.FieldName.AutoFreetrialMessageTable.ShowType + ", " + DBDefine.FieldName.AutoFreetrialMessageTable.Frequency + ", " + DBDefine.FieldName.AutoFreetrialMessageTable.Interval + ", " + DBDefine.FieldName.AutoFreetrialMessageTable.StartDate + ", " + DBDefine.FieldName.AutoFreetrialMessageTable.EndDate
                                + ") VALUES (\"" + convertedType.ToString()
                                + "\", \"" + ((int)showType).ToString()
                                + "\", \"" + message.Frequency.ToString()
                                + "\", \"" + message.Interval.ToString()
                                + "\", \"" + message.DueStart.ToString()
                                + "\", \"" + message.DueEnd.ToString()
                                + "\");";
        }

        internal bool UpdateAutoFreeTrialMessage(ServerGetAutoFreeTrialMessage serverAutoFreetrialMessage)
        {
            try
            {
                // Every write below shares one TransactionScope. Returning early or throwing
                // leaves the scope without Complete, so the ambient transaction is aborted when
                // the scope is disposed; an exception anywhere gives false.
                using (TransactionScope ts = new TransactionScope())
                {
                    ArtLog.I($"UpdateAutoFreetrialMessage TransactionScope+");

                    if (serverAutoFreetrialMessage.MessageList != null && serverAutoFreetrialMessage.MessageList.Count > 0)
                    {
                        foreach (var message in serverAutoFreetrialMessage.MessageList)
                        {
                            string commandText = GetUpdateAutoFreetrialCommand(message);
                            ArtLog.I(commandText);
                            if (ExecuteDB(commandText) == false)
                            {
                                ArtLog.E("Fail to update record");
                                return false;
                            }

                            MessageTypeDic.TryGetValue(message.MessageType, out MessageType type);
                            // The message's raw data is stored under the converted type name, the
                            // same name the row above was written with.
                            if (SetRawData(RawDataType.AutoFreeTrialMessageItem, message.RawData.ToString(), type.ToString()) == false)
                            {
                                ArtLog.E("Fail to update record");
                                return false;
                            }
                        }
                    }

                    // The version and the full raw payload are recorded even when MessageList is
                    // null or empty. Their results are not checked, so the scope still completes
                    // if either returns false.
                    SetBasicInfoValue("AutoFreetrialMessageVersion", serverAutoFreetrialMessage.Version);
                    SetRawData(RawDataType.AutoFreeTrialMessage, serverAutoFreetrialMessage.RawData, null);

                    ts.Complete();
                    ArtLog.I("-");
                }

            }
            catch (Exception e)
            {
                ArtLog.E(e.ToString());
                return false;
            }

            return true;
        }


        /// <summary>
        /// Writes currentUTC as a quoted value into LastShownDate for this type's row, which
        /// ParseAutoFreeTrialMessage reads back through NumericUtil.TryParse. Gives false on a
        /// failed execution or an exception.
        /// </summary>
        internal bool UpdateAutoFreetrialRecentTime(MessageType messageType, int currentUTC)
        {
            try
            {
                string commandText = "UPDATE " + "AutoFreetrialMessage" + " SET " + DBDefine.FieldName.AutoFreetrialMessageTable.LastShownDate + " = \""+ currentUTC + "\" WHERE " + DBDefine.FieldName.AutoFreetrialMessageTable.MessageType + " = \"" + messageType.ToString() + "\";";
                ArtLog.E(commandText ?? "");
                if (ExecuteDB(commandText) == false)
                {
                    ArtLog.E("Fail to update record");
                    return false;
                }

                return true;
            }
            catch (Exception e)
            {
                ArtLog.E(e.ToString());
            }

            return false;
        }
    }
}
