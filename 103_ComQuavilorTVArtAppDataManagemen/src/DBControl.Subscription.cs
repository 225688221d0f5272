/*
 * Reads and writes subscription plans (the Subscription table) and per-user subscription state
 * (the SubscriptionUser table) in the local SQLite database. Queries run directly on the shared
 * connection, and SqliteDataReader rows are mapped into Subscription or SubscriptionInfo objects.
 * Writes are built as SQL text with EscapeSqlText and sent through ExecuteDB, batched when several
 * rows change together. GetSubscriptionInfo joins plans with user state and applies display
 * formatting. Its currency placement and the caret conversion undo the caret encoding that
 * UpdateSubscription applies to stored text. When the preference marks the user as subscribed but
 * no joined row shows it, the subscribed plan is rebuilt from cached raw server data.
 */
using Mono.Data.Sqlite;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Text;
using System.Transactions;

using Tizen.Applications;


namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    internal partial class DBControl
    {
        /// <summary>
        /// Runs any SELECT on the shared connection and maps the rows with ParseSubscribe. It
        /// returns false on any exception, and list may then hold the rows parsed before the
        /// failure.
        /// </summary>
        internal bool GetSubscribeListByCommand(out List<Subscription> list, string commandText)
        {
            ArtLog.I("GetSubscribeListByCommand+ ");
            // The list is created before the try block, so callers always get a non-null list,
            // even when the method returns false.
            list = new List<Subscription>();

            try
            {
                ArtLog.I("commandText: " + commandText);
                using (SqliteCommand cmd = new SqliteCommand(commandText, connection))
                {
                    using (SqliteDataReader reader = cmd.ExecuteReader())
                    {
                        ParseSubscribe(ref list, reader);
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                ArtLog.E("GetContentList!!! " + e.ToString());
            }
            return false;
        }

        /// <summary>
        /// Builds the display list of plans together with the user's state for each one, ordered by
        /// DisplayOrder, and returns false if the query or parsing throws.
        /// </summary>
        internal bool GetSubscriptionInfo(out List<SubscriptionInfo> list)
        {
            ArtLog.I("GetSubscribeList+");
            // The LEFT OUTER JOIN keeps plans that have no SubscriptionUser row; their user
            // columns come back null and are given defaults in ParseSubscriptionInfo.
            string commandText = "SELECT * FROM Subscription LEFT outer JOIN SubscriptionUser ON Subscription.ID = SubscriptionUser.ID ORDER BY DisplayOrder asc ;";
            // Computed once and passed on, so the parser and the fallback path put the currency on
            // the same side.
            bool isCurrencySymbolPositionBack = IsCurrencySymbolPositionBack();
            list = new List<SubscriptionInfo>();

            try
            {
                ArtLog.I("commandText: " + commandText);
                using (SqliteCommand cmd = new SqliteCommand(commandText, connection))
                {
                    using (SqliteDataReader reader = cmd.ExecuteReader())
                    {
                        ParseSubscriptionInfo(ref list, reader, isCurrencySymbolPositionBack);
                    }
                }

                SubscriptionInfo subscribedInfo;
                // This fallback runs only when the stored preference is exactly "Yes", no joined
                // row is already subscribed, and a subscribed entry can be recovered from the
                // cached raw data. The recovered entry is appended after the ordered rows.
                if (PreferenceUtil.GetPreference(PreferenceKeyDefine.ArtSubscribeStatus, out string subscriptionStatus)
                    && subscriptionStatus == "Yes"
                    && list.Find(x => x.IsSubscribedStatus()) == null
                    && GetSubscriptionInfoFromUser(out subscribedInfo, isCurrencySymbolPositionBack))
                {
                    list.Add(subscribedInfo);
                }
                return true;
            }
            catch (Exception e)
            {
                ArtLog.E(commandText + "/" + e.ToString());
            }
            return false;
        }

        /// <summary>
        /// Rebuilds a SubscriptionInfo from the raw cached response stored under
        /// "subscriptionUser". It returns true only when that data parses and contains an entry
        /// whose IsSubscribedStatus() is true.
        /// </summary>
        internal bool GetSubscriptionInfoFromUser(out SubscriptionInfo info, bool isCurrencySymbolPositionBack)
        {
            info = null;
            try
            {
                if (GetRawData(out string subscriptionUser,"subscriptionUser") == false)
                {
                    return false;
                }

                if (string.IsNullOrEmpty(subscriptionUser))
                {
                    ArtLog.E("Raw subscriptionUser is null");
                    return false;
                }

                // The payload is read from the RSP property of the raw JSON object and then
                // deserialized. Any exception raised while parsing is logged by the catch below,
                // and the method returns false.
                SubscriptionUserData subscriptionUserData = JsonConvert.DeserializeObject<SubscriptionUserData>(JObject.Parse(subscriptionUser)[ServerDefine.DataKey.RSP]?.ToString());
                if (subscriptionUserData == null)
                {
                    ArtLog.E("SubscriptionUserData is null");
                    return false;
                }

                // Find returns the first matching entry, so only one subscribed plan is taken even
                // if several match.
                SubscriptionUser itemInUser = subscriptionUserData.SubscriptionUserList.Find(x => x.IsSubscribedStatus());
                if (itemInUser != null)
                {
                    ArtLog.I(itemInUser.ToString());
                    info = new SubscriptionInfo
                    {
                        ID = itemInUser.ID,
                        Title = itemInUser.Title,
                        PlanTitle = itemInUser.Title,
                        Price = itemInUser.Price,
                        DisplayPrice = itemInUser.DisplayPrice,
                        Currency = itemInUser.Currency,
                        DisplayCurrency = itemInUser.DisplayCurrency,
                        IsSubscribed = itemInUser.IsSubscribed,
                        CancelStatus = itemInUser.CancelStatus,
                        RenewalDate = itemInUser.RenewalDate,
                        Description = itemInUser.Description,
                        UserUpdateDate = itemInUser.UserUpdateDate,
                        FirstSubStartDate = itemInUser.FirstSubStartDate
                    };
                    // The currency is joined to the price text with no separator. With
                    // DisplayPrice "9.99" and DisplayCurrency "$", placing the symbol at the back
                    // gives "9.99$" and at the front gives "$9.99".
                    info.DisplayPrice = isCurrencySymbolPositionBack ?
                                              info.DisplayPrice + info.DisplayCurrency :
                                              info.DisplayCurrency + info.DisplayPrice;

                    ArtLog.I(info.ID 
                        + " / IsSubscribed(" + info.IsSubscribed + ") / " 
                        + info.Title + " / "                        
                        + info.Price + " / "
                        + info.DisplayPrice + " / "  
                        + info.CancelStatus + " / "
                        + info.ID + " / "                 
                        + info.CancelStatus+ " / "
                        + info.RenewalDate + " / "
                        + info.UpdateDate + " / "
                        + info.FirstSubStartDate);

                    return true;
                }
            }
            catch (Exception e)
            {
                ArtLog.E(e.ToString());
            }
            return false;
        }

        /// <summary>
        /// Maps each row to a Subscription by column name, so the query must return every column
        /// listed here. Because the values are passed through ?.ToString(), a null column value
        /// becomes null instead of throwing.
        /// </summary>
        private void ParseSubscribe(ref List<Subscription> list, SqliteDataReader reader)
        {
            while (reader.Read())
            {
                Subscription info = new Subscription();
                // The integer column Indexid is converted from its text form, and the result is
                // stored in Index.
                NumericUtil.TryParse(reader["Indexid"]?.ToString(), out int index);
                info.Index = index;
                info.ID = reader["ID"]?.ToString();
                info.Title = reader["Title"]?.ToString();
                info.FreeTrialDuration = reader["FreeTrialDuration"]?.ToString();
                info.OriginalDisplayPrice = reader["OriginalDisplayPrice"]?.ToString();
                info.Price = reader["Price"]?.ToString();
                info.DisplayPrice = reader["DisplayPrice"]?.ToString();
                info.Currency = reader["Currency"]?.ToString();
                info.DisplayCurrency = reader["DisplayCurrency"]?.ToString();
                info.UpdateDate = reader["UpdateDate"]?.ToString();
                info.Duration = reader["Duration"]?.ToString();
                info.PlanTitle = reader["PlanTitle"]?.ToString();
                info.Benefits = reader["Benefits"]?.ToString();
                info.Disclaimer = reader["Disclaimer"]?.ToString();
                info.DisplayOrder = reader["DisplayOrder"]?.ToString();
                info.IsSupportedProduct = reader["IsSupportedProduct"]?.ToString();

                ArtLog.I(" subscribe : " + info.Title + ", categoryType : " + info.DisplayPrice + ", categoryName : " + info.DisplayCurrency + ", IsSupportedProduct: " + info.IsSupportedProduct);
                list.Add(info);
            }
            ArtLog.I("ParseArtSubscribe count : " + list.Count.ToString());
        }

        /// <summary>
        /// An exception while reading is logged and swallowed, so list keeps the rows added before
        /// it and the caller still sees success.
        /// </summary>
        private void ParseSubscriptionInfo(ref List<SubscriptionInfo> list, SqliteDataReader reader, bool isCurrencySymbolPositionBack)
        {
            try
            {
                while (reader.Read())
                {
                    SubscriptionInfo info = new SubscriptionInfo
                    {
                        ID = reader["ID"]?.ToString(),
                        Title = reader["Title"]?.ToString(),
                        FreeTrialDuration = reader["FreeTrialDuration"]?.ToString(),
                        OriginalDisplayPrice = reader["OriginalDisplayPrice"]?.ToString(),
                        Price = reader["Price"]?.ToString(),
                        DisplayPrice = reader["DisplayPrice"]?.ToString(),
                        Currency = reader["Currency"]?.ToString(),
                        DisplayCurrency = reader["DisplayCurrency"]?.ToString(),
                        UpdateDate = reader["UpdateDate"]?.ToString(),
                        Duration = reader["Duration"]?.ToString(),
                        PlanTitle = reader["PlanTitle"]?.ToString(),
                        Benefits = reader["Benefits"]?.ToString(),
                        Disclaimer = reader["Disclaimer"]?.ToString(),
                        DisplayOrder = reader["DisplayOrder"]?.ToString(),
                        IsSupportedProduct = reader["IsSupportedProduct"]?.ToString(),
                        IsSubscribed = reader["IsSubscribed"]?.ToString(),
                    };

                    // Rows with no SubscriptionUser match, from the LEFT OUTER JOIN, get "No"
                    // instead of null or empty.
                    info.IsSubscribed = string.IsNullOrEmpty(info.IsSubscribed) ? "No" : info.IsSubscribed;

                    info.CancelStatus = reader["CancelStatus"]?.ToString();
                    info.RenewalDate = reader["RenewalDate"]?.ToString();
                    info.Description = reader["Description"]?.ToString();
                    info.UserUpdateDate = reader["UserUpdateDate"]?.ToString();
                    // The column name is spelled FirstSubsciptionStartDate, exactly as the
                    // SubscriptionUser writers below insert it, and it must keep matching them.
                    info.FirstSubStartDate = reader["FirstSubsciptionStartDate"]?.ToString();

                    // OriginalDisplayPrice is decorated only when present, so an empty value stays
                    // empty. DisplayPrice below is always decorated, even when empty, which leaves
                    // just the currency text.
                    if (!string.IsNullOrEmpty(info.OriginalDisplayPrice))
                    {
                        info.OriginalDisplayPrice = isCurrencySymbolPositionBack ?
                                                               info.OriginalDisplayPrice + info.DisplayCurrency :
                                                               info.DisplayCurrency + info.OriginalDisplayPrice;
                    }
                    info.DisplayPrice = isCurrencySymbolPositionBack ?
                                              info.DisplayPrice + info.DisplayCurrency :
                                              info.DisplayCurrency + info.DisplayPrice;

                    // These calls reverse the ChangeFromDoubleQuotationMarksToCaret encoding that
                    // UpdateSubscription applies before storing these three fields.
                    info.PlanTitle = DataUtil.ChangeFromCaretToDoubleQuotationMarks(info.PlanTitle);
                    info.Benefits = DataUtil.ChangeFromCaretToDoubleQuotationMarks(info.Benefits);
                    info.Disclaimer = DataUtil.ChangeFromCaretToDoubleQuotationMarks(info.Disclaimer);

                    ArtLog.I(info.ID
                        + " / IsSubscribed(" + info.IsSubscribed + ") / "
                        + info.Title + " / "
                        + info.Price + " / "
                        + info.DisplayPrice + " / "
                        + info.Duration + " / "
                        + info.CancelStatus + " / "
                        + info.ID + " / "
                        + info.CancelStatus + " / "
                        + info.RenewalDate + " / "
                        + info.UpdateDate + " / "
                        + info.FirstSubStartDate
                        + " / FreeTrialDuration(" + info.FreeTrialDuration + ") / "
                        + info.IsSupportedProduct);

                    list.Add(info);
                }
            }
            catch (Exception e)
            {
                ArtLog.I(e.ToString() ?? "");
            }
            ArtLog.I("ParseArtSubscribe count : " + list?.Count.ToString());
        }

        /// <summary>
        /// Returns every stored plan without the user join or any display formatting.
        /// </summary>
        internal bool GetSubscribeList(out List<Subscription> list)
        {
            ArtLog.I("GetSubscribeList+");
            string commandText = "SELECT * FROM Subscription ;";
            return GetSubscribeListByCommand(out list, commandText);
        }

        /// <summary>
        /// Succeeds only when exactly one row has this ID. Zero rows, duplicate rows or a failed
        /// query all give a null result and false.
        /// </summary>
        internal bool GetSubscribeByBillingID(out Subscription subscribe, string ID)
        {
            string commandText = "SELECT * FROM Subscription WHERE ID = \"" + EscapeSqlText(ID) + "\" ;";
            if (GetSubscribeListByCommand(out List<Subscription> list, commandText) && list.Count == 1)
            {
                subscribe = list[0];
                ArtLog.I(subscribe.ID);
                return true;
            }
            subscribe = null;
            return false;
        }
        /// <summary>
        /// Replaces the whole Subscription table with the server list. On success it records the
        /// list's UpdateDate as "SubscribeListVersion" and returns true; a null argument or a
        /// failed batch returns false.
        /// </summary>
        internal bool UpdateSubscription(ServerGetSubscriptionList subscriptionData)
        {
            string _command = string.Empty;
            try
            {
                if (subscriptionData == null)
                {
                    ArtLog.E("subscriptionData is null");
                    return false;
                }

                List<Subscription> list = subscriptionData.SubscriptionList;
                ArtLog.I(string.Format("UpdateSubscription  Count: {0}, UpdateDate:{1}",list.Count, subscriptionData.UpdateDate));

                using (TransactionScope transaction = new TransactionScope())
                {
                    StringBuilder _builder = new StringBuilder();
                    // Every existing plan is deleted in the same batch as the inserts, so plans
                    // missing from the new list disappear.
                    string allDeleteCommand = "DELETE FROM Subscription ; ";
                    _builder.Append(allDeleteCommand);

                    foreach (Subscription item in list)
                    {
                        // These assignments rewrite the caller's Subscription objects in place, so
                        // the same items hold the caret-encoded text after this call.
                        item.PlanTitle = DataUtil.ChangeFromDoubleQuotationMarksToCaret(item.PlanTitle, true);
                        item.Benefits = DataUtil.ChangeFromDoubleQuotationMarksToCaret(item.Benefits, true);
                        item.Disclaimer = DataUtil.ChangeFromDoubleQuotationMarksToCaret(item.Disclaimer, true);

                        // Indexid is written unquoted as a number, while every other column is
                        // escaped and double-quoted.
                        _command = "INSERT INTO Subscription ( Indexid, ID, Title, FreeTrialDuration, OriginalDisplayPrice, Price, DisplayPrice, Currency, DisplayCurrency, UpdateDate, Duration, PlanTitle, Benefits, Disclaimer, DisplayOrder, IsSupportedProduct) VALUES( "
                            + item.Index.ToString() + ", "
                            + "\"" + EscapeSqlText(item.ID) + "\", "
                            + "\"" + EscapeSqlText(item.Title) + "\", "
                            + "\"" + EscapeSqlText(item.FreeTrialDuration) + "\", "
                            + "\"" + EscapeSqlText(item.OriginalDisplayPrice) + "\", "
                            + "\"" + EscapeSqlText(item.Price) + "\", "
                            + "\"" + EscapeSqlText(item.DisplayPrice) + "\", "
                            + "\"" + EscapeSqlText(item.Currency) + "\", "
                            + "\"" + EscapeSqlText(item.DisplayCurrency) + "\", "
                            + "\"" + EscapeSqlText(item.UpdateDate) + "\", "
                            + "\"" + EscapeSqlText(item.Duration) + "\", "
                            + "\"" + EscapeSqlText(item.PlanTitle) + "\", "
                            + "\"" + EscapeSqlText(item.Benefits) + "\", "
                            + "\"" + EscapeSqlText(item.Disclaimer) + "\", "
                            + "\"" + EscapeSqlText(item.DisplayOrder) + "\", "
                            + "\"" + EscapeSqlText(item.IsSupportedProduct) + "\"" + ");";
                        _builder.Append(_command);

                        ArtLog.E(_command ?? "");
                    }

                    if (ExecuteDB(_builder.ToString()) == false)
                    {
                        ArtLog.E("Fail to update record");
                        return false;
                    }
                    // The version is saved before Complete, so it is recorded only after the batch
                    // has succeeded.
                    Instance.SetBasicInfoValue("SubscribeListVersion", subscriptionData.UpdateDate);
                    transaction.Complete();
                    ArtLog.E("UpdateSubscription TransactionScope- " + subscriptionData.UpdateDate);

                    return true;
                }

            }
            catch (Exception e)
            {
                ArtLog.E(_command + "/" + e.ToString());
            }
            return false;
        }

        /// <summary>
        /// Changes only SubscriptionUser rows that already exist; an ID without a row is not added.
        /// A null or empty list counts as success.
        /// </summary>
        internal bool UpdateSubscriptionUserList(List<SubscriptionUser> list)
        {
            if (list == null || list?.Count == 0)
            {
                ArtLog.I("list is null");
                return true;
            }

            try
            {
                ArtLog.I("UpdateSubscriptionUserList  Count: " + list?.Count);
                StringBuilder _builder = new StringBuilder();

                foreach (SubscriptionUser item in list)
                {
                    // One UPDATE per item, keyed on ID, is collected into a single batch for
                    // ExecuteDB.
                    string _command = "UPDATE SubscriptionUser SET IsSubscribed = \"" + EscapeSqlText(item.IsSubscribed) + "\" ,"
                                + " CancelStatus = \"" + EscapeSqlText(item.CancelStatus) + "\" ,"
                                + " RenewalDate = \"" + EscapeSqlText(item.RenewalDate) + "\" ,"
                                + " Description = \"" + EscapeSqlText(item.Description) + "\" ,"
                                + " UserUpdateDate = \"" + EscapeSqlText(item.UserUpdateDate) + "\" ,"
                                + " FirstSubsciptionStartDate = \"" + EscapeSqlText(item.FirstSubStartDate) + "\"  "
                                + " WHERE ID = \"" + EscapeSqlText(item.ID) + "\";";

                    _builder.Append(_command);
                }
                ArtLog.I(_builder.ToString());

                if (ExecuteDB(_builder.ToString()) == false)
                {
                    ArtLog.E("Fail to update record\n");
                    return false;
                }
            }
            catch (Exception e)
            {
                ArtLog.E(e.ToString());
            }
            return true;
        }

        /// <summary>
        /// Replaces the whole SubscriptionUser table. A null list is treated as success without
        /// touching the table, but an empty list still runs the DELETE and leaves the table empty.
        /// </summary>
        internal bool SetSubscriptionUserList(List<SubscriptionUser> list)
        {
            if (list == null)
            {
                ArtLog.I("list is null");
                return true;
            }

            try
            {
                ArtLog.I("SetSubscriptionUserList  Count: " + list?.Count);
                StringBuilder _builder = new StringBuilder();
                // The DELETE is placed ahead of the inserts in the same batch, so the table ends
                // up holding exactly the given list.
                _builder.Append("DELETE FROM SubscriptionUser;");

                foreach (SubscriptionUser item in list)
                {
                    string _command = "INSERT INTO SubscriptionUser ( ID, IsSubscribed, CancelStatus, RenewalDate, Description, UserUpdateDate, FirstSubsciptionStartDate) VALUES("
                        + "\"" + EscapeSqlText(item.ID) + "\", "
                        + "\"" + EscapeSqlText(item.IsSubscribed) + "\", "
                        + "\"" + EscapeSqlText(item.CancelStatus) + "\", "
                        + "\"" + EscapeSqlText(item.RenewalDate) + "\", "
                        + "\"" + EscapeSqlText(item.Description) + "\", "
                        + "\"" + EscapeSqlText(item.UserUpdateDate) + "\", "
                        + "\"" + EscapeSqlText(item.FirstSubStartDate) + "\""
                        + ");";

                    _builder.Append(_command);
                }
                ArtLog.I(_builder.ToString());

                if (ExecuteDB(_builder.ToString()) == false)
                {
                    ArtLog.E("Fail to update record\n");
                    return false;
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
        /// Upserts a single user entry. A null item counts as success without any write, and an
        /// exception is logged and returns false.
        /// </summary>
        internal bool UpdateSubscriptionUser(SubscriptionUser item)
        {
            string _command = string.Empty;
            try
            {
                if (item == null)
                {
                    ArtLog.I("item is null");
                    return true;
                }
                // INSERT or REPLACE adds the row, or replaces an existing row that conflicts on a
                // unique key, so repeated calls for one ID do not fail.
                _command = "INSERT or REPLACE INTO SubscriptionUser ( ID, IsSubscribed, CancelStatus, RenewalDate, Description, UserUpdateDate, FirstSubsciptionStartDate) VALUES("
                    + "\"" + EscapeSqlText(item.ID) + "\", "
                    + "\"" + EscapeSqlText(item.IsSubscribed) + "\", "
                    + "\"" + EscapeSqlText(item.CancelStatus) + "\", "
                    + "\"" + EscapeSqlText(item.RenewalDate) + "\", "
                    + "\"" + EscapeSqlText(item.Description) + "\", "
                    + "\"" + EscapeSqlText(item.UserUpdateDate) + "\", "
                    + "\"" + EscapeSqlText(item.FirstSubStartDate) + "\""
                    + ");";
                
                ArtLog.I(_command);

                if (ExecuteDB(_command) == false)
                {
                    ArtLog.E("Fail to update record\n");
                    return false;
                }
            }
            catch (Exception e)
            {
                ArtLog.E(_command + "/" + e.ToString());
                return false;
            }

            return true;
        }
    }
}
