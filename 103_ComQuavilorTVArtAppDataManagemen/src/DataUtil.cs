/*
 * Static helpers for the data-management layer: they launch the art application through Tizen
 * AppControl, swap between double quotes and carets, look up localized strings, reformat date
 * strings, build image paths for preinstalled and downloaded content, parse promotion parameters,
 * check the terms and free-trial reset conditions, read UTC time, and collect store IDs of
 * installed apps that declare network use. Both launch methods fill an AppControl and pass it to
 * SendLaunchRequest, which moves work off the main thread and retries. GetContentPath combines the
 * preinstall path helpers and picks a builtin file over a recovered one when it exists. The only
 * shared state is the lazily created AppDB.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using ArtAppTextResources;
using Tizen.Applications;
using Tizen.Applications.Exceptions;
using Tizen.TV.DownloadableApplications;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    public class DataUtil
    {
        #region Static Variables
        /// <summary>
        /// Lazy&lt;T&gt; with its default thread-safety mode runs the factory once, on the first
        /// read of AppDBInstance, and every later caller gets that same AppDB.
        /// </summary>
        static Lazy<AppDB> lazyAppDB = new Lazy<AppDB>(() => new AppDB());
        #endregion

        #region Public Methods
        public static AppDB AppDBInstance { get => lazyAppDB.Value; }


        /// <summary>
        /// Launch the ArtApp display selected fullscreen.
        /// </summary>
        /// <param name="contentID">Content ID to be displayed fullscreen</param>
        /// <param name="categoryID">category ID</param>
        internal static void LaunchWithContent(string contentID, string categoryID, string mobileResponse, string userData = null)
        {
            ArtLog.E($"launch with content : {contentID} / {categoryID}");

            AppControl appControl = new AppControl
            {
                ApplicationId = Config.Define.ApplicationID.ArtApp
            };

            // Content ID, mode and requester are always sent; the keys below are added only when
            // their values are non-empty, so the receiver sees no key at all instead of an empty
            // value.
            appControl.ExtraData.Add("mode", "fullscreen");
            appControl.ExtraData.Add("requester", "mobile");
            appControl.ExtraData.Add("contentid", contentID);
            if (!string.IsNullOrEmpty(categoryID))
            {
                appControl.ExtraData.Add("categoryid", categoryID);
            }
            if(!string.IsNullOrEmpty(mobileResponse))
            {
                appControl.ExtraData.Add("mobileResponse", mobileResponse);
            }
            if (!string.IsNullOrEmpty(userData))
            {
                appControl.ExtraData.Add("userData", userData);
            }

            // Returns as soon as SendLaunchRequest does, which on the main thread is before any
            // launch attempt is made.
            SendLaunchRequest(appControl);
        }


        /// <summary>
        /// Launch Art-app
        /// </summary>
        /// <param name="param">Params for ArtApp content</param>
        internal static void LaunchArtApp(Dictionary<string, string> param = null)
        {
            AppControl appControl = new AppControl
            {
                ApplicationId = Config.Define.ApplicationID.ArtApp
            };
            appControl.ExtraData.Add("requester", "mobile");

            // Starts as null; C# concatenation treats null as empty, so the first item appends
            // normally and a null or empty dictionary logs an empty string.
            string paramAll = null;
            if (param != null)
            {
                foreach (var item in param)
                {
                    // Caller entries are added after "requester", in dictionary enumeration order.
                    appControl.ExtraData.Add(item.Key, item.Value);
                    paramAll += "[key : " + item.Key + " , value : " + item.Value + "]";
                }
            }
            ArtLog.E($"launch art-app. param : {paramAll}");
            SendLaunchRequest(appControl);
        }

        /// <summary>
        /// Change: " => ^
        /// </summary>
        /// <param name="text">text to convert</param>
        /// <returns>converted text from " => ^</returns>
        public static string ChangeFromDoubleQuotationMarksToCaret(string text, bool removeNewline = true)
        {
            string returnText = text;
            // Null and empty input are returned unchanged.
            if (!string.IsNullOrEmpty(text))
            {
                // Replaces every double quote, not only the first.
                returnText = text.Replace('\"', '^');
                if (removeNewline)
                {
                    // Removes only the exact Environment.NewLine sequence of the running platform;
                    // other line-break forms stay in the text.
                    returnText = returnText.Replace(Environment.NewLine, string.Empty);
                }
            }
            return returnText;
        }

        /// <summary>
        /// Change: ^ => "
        /// </summary>
        /// <param name="text">text to convert</param>
        /// <returns>converted text from ^ => "</returns>
        public static string ChangeFromCaretToDoubleQuotationMarks(string text)
        {
            string returnText = text;
            if (!string.IsNullOrEmpty(text))
            {
                // Inverse of the quote-to-caret swap, except that removed newlines are not
                // restored.
                returnText = text.Replace('^', '\"');
            }
            return returnText;
        }

        /// <summary>
        /// Get the text of the resource ID.
        /// </summary>
        /// <param name="input">resource ID</param>
        /// <returns>string of resource ID</returns>
        public static string GetString(string input)
        {
            // Null or empty keys short-circuit to an empty string without touching the resource
            // manager.
            if (string.IsNullOrEmpty(input))
            {
                return string.Empty;
            }

            string output = string.Empty;
            try
            {
                // ResourceManager.GetString returns null for an unknown key, which falls through
                // to the fallback below just as a thrown exception does.
                output = Resources.ResourceManager.GetString(input, Resources.Culture);
                ArtLog.D($"({Resources.Culture}) [{input}] ===> {output}");
            }
            catch (Exception ex)
            {
                ArtLog.I(ex.Message);
            }

            // Fallback returns the key itself with carets turned into double quotes, so a key "Say
            // ^hi^" with no resource entry yields Say "hi".
            if (string.IsNullOrEmpty(output))
            {
                return ChangeFromCaretToDoubleQuotationMarks(input);
            }

            return output;
        }

        /// <summary>
        /// Change the date format and display it. (To separate "yyyy/mm/dd" and "mm/dd/yyyy" according to the language.)
        /// </summary>
        /// <param name="date">String of date</param>
        /// <param name="languageCode">country code</param>
        /// <returns>string of date</returns>
        public static string GetStrDateTime(string date, string languageCode = null)
        {
            // Without an explicit code the current system language from vconf decides the order.
            if (string.IsNullOrEmpty(languageCode))
            {
                languageCode = VconfKeyUtil.GetLanguageCode();
            }

            if (date == null || string.IsNullOrEmpty(date.ToString()))
            {
                // Each invalid-input fallback is the Unix epoch, written year-first for ko_KR and
                // month-first otherwise.
                return languageCode == "ko_KR" ? "1970/01/01" : "01/01/1970";
            }

            // Expects a colon-separated date, a space, then a time part; input with no space, so
            // no time part, falls back to the epoch.
            string[] splitDateTime = date.Split(' ');
            if (splitDateTime.Length < 2 || string.IsNullOrEmpty(splitDateTime[0].ToString()))
            {
                return languageCode == "ko_KR" ? "1970/01/01" : "01/01/1970";
            }

            // Only the first three colon-separated fields are used and any extras are ignored.
            string[] splitDate = splitDateTime[0].Split(':');
            if (splitDate.Length < 3 || string.IsNullOrEmpty(splitDate[0].ToString()) || string.IsNullOrEmpty(splitDate[1].ToString()) || string.IsNullOrEmpty(splitDate[2].ToString()))
            {
                return languageCode == "ko_KR" ? "1970/01/01" : "01/01/1970";
            }

            string strDateTime;
            // Trace: "A:B:C time" gives "A/B/C" for ko_KR and "B/C/A" for any other language code.
            if (languageCode == "ko_KR")
            {
                strDateTime = splitDate[0] + "/" + splitDate[1] + "/" + splitDate[2];
            }
            else
            {
                strDateTime = splitDate[1] + "/" + splitDate[2] + "/" + splitDate[0];
            }
            return strDateTime;
        }

        /// <summary>
        /// Get path of builtin content (original and non-original)
        /// </summary>
        internal static void GetPreinstallBuiltinContentPath(string contentID, out string pathBuiltinOriginal, out string pathBuiltinSmallThumb)
        {
            // The default fullscreen content uses fixed configured paths instead of names built
            // from the ID.
            if (contentID == DataFullScreen.DefaultFullScreenContentID)
            {
                pathBuiltinOriginal = Config.Path.DefaultFullscreen;
                pathBuiltinSmallThumb = Config.Path.DefaultSmallThumbnail;
            }
            else
            {
                // Other builtin files are named from the ID, with the small thumbnail prefixed
                // "small_thumb_"; existence is not checked here.
                pathBuiltinOriginal = Config.Path.PreinstalledContentDirectory + contentID + ".jpg";
                pathBuiltinSmallThumb = Config.Path.PreinstalledContentDirectory + "small_thumb_" + contentID + ".jpg";
            }
        }

        internal static void GetPreinstallResourceContentPath(string contentID, string resourchPath, out string PathRecoveredOriginal, out string PathRecoveredSmallThumb)
        {
            // resourchPath is concatenated directly, so it must end with a path separator for
            // these paths to be valid.
            PathRecoveredOriginal = resourchPath + "UHD/" + contentID + ".jpg";
            PathRecoveredSmallThumb = resourchPath + "Thumbnail/" + "small_thumb_" + contentID + ".jpg";

        }

        /// <summary>
        /// Get path of preset recoverd content (original and non-original)
        /// </summary>
        internal static void GetPreinstallRecoveredContentPath(string contentID, out string pathRecoveredOriginal, out string pathRecoveredSmallThumb)
        {
            // Names are built as the shared trusted directory, a configured file-name prefix, then
            // the ID plus ".jpg".
            pathRecoveredOriginal = Config.Path.SharedTrusted + Config.Path.RecoveredOriginalImagePreFix + contentID + ".jpg";
            pathRecoveredSmallThumb = Config.Path.SharedTrusted + Config.Path.RecoveredSmailThumbnailPreFix + contentID + ".jpg";

        }

        /// <summary>
        /// Get path of content (original and non-original)
        /// </summary>
        /// <param name="contentid">content id</param>
        internal static void GetContentPath(string contentid, bool preinstalled, out string originalPath, out string largeThumbPath, out string smallThumbPath)
        {
            if (preinstalled == true)
            {
                // The default fullscreen content is a preinstalled builtin content,
                // in this case we have distinguish builtin by content ID.
                GetPreinstallBuiltinContentPath(contentid, out string pathBuiltinOriginal, out string pathBuiltinSmallThumb);
                GetPreinstallRecoveredContentPath(contentid, out string pathRecoveredOriginal, out string pathRecoveredSmallThumb);

                // The builtin file wins only if it exists on disk; otherwise the recovered path is
                // returned without checking that it exists either.
                originalPath = File.Exists(pathBuiltinOriginal) ? pathBuiltinOriginal : pathRecoveredOriginal;
                // Preinstalled content has no large thumbnail, so callers get an empty string
                // rather than a path.
                largeThumbPath = string.Empty;
                smallThumbPath = File.Exists(pathBuiltinSmallThumb) ? pathBuiltinSmallThumb : pathRecoveredSmallThumb;
            }
            else
            {
                // A "/" is inserted after the download directory, while the thumbnail directory is
                // concatenated directly and must already end with a separator; for ID "X" the
                // original is the download directory plus "/X.jpg".
                originalPath = Config.Path.DownloadContentDirectory + "/" + contentid + ".jpg";
                largeThumbPath = Config.Path.DownloadThumbnailContentDirectory + "large_thumb_" + contentid + ".jpg";
                smallThumbPath = Config.Path.DownloadThumbnailContentDirectory + "small_thumb_" + contentid + ".jpg";
            }
        }

        /// <summary>
        /// Get extra data parameters for promotion app
        /// </summary>
        /// <param name="extraDataParam">promotion extra data container</param>
        /// <returns>list of key value</returns>
        internal static List<KeyValuePair<string, string>> GetPromotionAppExtraParam(string extraDataParam)
        {
            // JArray.Parse throws on invalid JSON or a non-array root, so the exception reaches
            // the caller.
            JArray array = JArray.Parse(extraDataParam);
            if (array == null)
            {
                return null;
            }

            var list = new List<KeyValuePair<string, string>>();

            // Every array element must be a JSON object, or the cast in the foreach throws; e.g.
            // [{"a":"1"},{"b":"2","c":"3"}] yields (a,1), (b,2), (c,3) in order.
            foreach (JObject bundleItemJson in array)
            {
                foreach (JProperty property in bundleItemJson.Properties())
                {
                    string key = property.Name;
                    // The explicit string cast accepts scalar values such as numbers or booleans
                    // but throws for nested objects or arrays.
                    string value = (string)property.Value;

                    // A list is used, so duplicate keys from different objects are all kept.
                    list.Add(new KeyValuePair<string, string>(key, value));
                }
            }

            return list;
        }

        /// <summary>
        /// check if need to put terms window or not
        /// </summary>
        /// <param name="disclaimerAgree">vconf value of db/homedatacontrol/disclaimeragrees</param>
        /// <param name="vconfFramePrivacyTerm">disclaimer verion on vconf value</param>
        /// <returns>need to put terms or not</returns>
        internal static bool IsNeedToPutTerms(out string disclaimerAgree, out string vconfFramePrivacyTerm)
        {
            try
            {
                DBControl.Instance.GetBasicInfoValue(out string dbFramePrivacyTerm, "FramePrivacyTerm");
                VconfKeyUtil.GetVconfString("db/homedatacontrol/disclaimeragrees", out disclaimerAgree);
                // The vconf value must be a JSON object; any parse failure lands in the catch
                // below.
                JObject disclaimerJsonObj = JObject.Parse(disclaimerAgree);
                // A missing "frame_privacy" property yields null, which then counts as differing
                // from any non-empty DB value.
                vconfFramePrivacyTerm = disclaimerJsonObj["frame_privacy"]?.ToString();
                ArtLog.E($"DBFramePrivacyTerm : {dbFramePrivacyTerm}, vconfFramePrivacyTerm : {vconfFramePrivacyTerm}");

                // Terms are needed when the DB holds no agreed version or the two versions differ;
                // e.g. DB "2" and vconf "3" returns true.
                if (string.IsNullOrEmpty(dbFramePrivacyTerm) || vconfFramePrivacyTerm != dbFramePrivacyTerm)
                {
                    ArtLog.E($"Need to put terms");
                    return true;
                }
                else
                {
                    ArtLog.E($"No need to put terms. All same");
                    return false;
                }
            }
            catch (Exception ex)
            {
                ArtLog.E(ex.ToString());
                // Any failure reports that terms are not needed and resets both out values to
                // empty strings.
                disclaimerAgree = string.Empty;
                vconfFramePrivacyTerm = string.Empty;
                return false;
            }
        }

        /// <summary>
        /// Check if the need to reset auto free trial (app informations are deleted). 
        /// This function re-initializes the data of Auto Free trial service if a flag file creates in Art-Server.
        /// </summary>
        /// <returns>true if the need to reset otherwise false</returns>
        internal static bool IsNeedToResetAutoFreeTrial()
        {
            // Only the flag file's existence is checked; it is not removed here, so this keeps
            // returning true while the file remains.
            if (File.Exists(Config.Path.AutoFreeTrialResetFlag))    // file path referd from Art-Server
            {
                ArtLog.I($"Need to reset AutoFreeTrial");
                return true;
            }
            return false;
        }
        #endregion

        #region Private Mehods
        /// <summary>
        /// Reqeust AppControl send launch request 
        /// </summary>
        /// <param name="launchRequest">AppControl launch request</param>
        private static void SendLaunchRequest(AppControl launchRequest)
        {
            // A call on the main thread re-runs itself on the thread pool and returns immediately,
            // so the retry sleeps below never block the main thread and the caller does not wait
            // for the launch.
            if (Thread.CurrentThread.ManagedThreadId == DataManager.GetMainThreadID())
            {
                Task.Run(() => SendLaunchRequest(launchRequest));
                return;
            }

            int tryCount = 1;
            // Up to five attempts are made. A successful send reaches the break.
            // LaunchRejectedException and TimeoutException sleep 100 ms and retry, so five such
            // failures add 500 ms in total. Any other exception is logged and also exits the loop
            // without a retry.
            while (tryCount <= 5)
            {
                try
                {
                    ArtLog.I($"[{tryCount}] Request launch {launchRequest.ApplicationId}");
                    AppControl.SendLaunchRequest(launchRequest);
                }
                catch (Exception ex)
                {
                    if (ex is LaunchRejectedException || ex is TimeoutException)
                    {
                        ArtLog.I(ex.Message);
                        ++tryCount;
                        Thread.Sleep(100);
                        continue;
                    }
                    ArtLog.Exception(ex);
                }
                break;
            }
        }

        public static long GetUtcDateTimeSeconds()
        {
            DateTimeOffset currentDate = DateTimeOffset.UtcNow;
            // Whole seconds since the Unix epoch; the fraction is truncated.
            long currentDateSeconds = currentDate.ToUnixTimeSeconds();
            ArtLog.I($"utcTime({currentDate.ToString("yyyy-MM-dd HH:mm:ss")}), second({currentDateSeconds})");

            return currentDateSeconds;
        }

        public static string GetUtcDateTimeString()
        {
            DateTime ct = default(DateTime);
            try
            {
                // If this throws, ct stays default(DateTime), so the string below becomes
                // DateTime.MinValue formatted.
                ct = DateTimeOffset.UtcNow.UtcDateTime;
            }
            catch(Exception ex)
            {
                ArtLog.E(ex.ToString());
            }

            // "H" gives the hour with no leading zero, and fields are joined with "-" and "_"
            // rather than ":" or spaces.
            string currentDateTime = ct.ToString("yyyy-MM-dd_H-mm-ss");
            ArtLog.I("currentDateTime(" + currentDateTime + ")");

            return currentDateTime;
        }

        /// <summary>
        /// Get network using ambient app's content id.
        /// </summary>
        /// <returns>list of using network content id</returns>
        public static List<string> GetUseNetworkContentIDs()
        {
            ApplicationInfoMetadataFilter filter = new ApplicationInfoMetadataFilter();
            // Only apps whose metadata has this key set to "true" are returned by the
            // installed-apps query.
            filter.Filter.Add("http://quavilor.com/tv/metadata/use.network", "true");

            List<string> storeIDList = new List<string>();
            try
            {
                // Blocks until the async query completes; a failure surfaces as an
                // AggregateException caught by the outer handler, leaving the list empty.
                IEnumerable<ApplicationInfo> appList = Task.Run(async () => await ApplicationManager.GetInstalledApplicationsAsync(filter)).Result;
                foreach (var item in appList)
                {
                    // Errors are caught per app so one failing lookup does not stop the rest of
                    // the list.
                    try
                    {
                        DownloadableApp downloadableApp = AppDBInstance.GetDownloadableApp(item.ApplicationId);
                        // Apps with no downloadable record or an empty store ID are skipped, so
                        // the result holds store IDs, not application IDs.
                        if (!string.IsNullOrEmpty(downloadableApp?.StoreId))
                        {
                            storeIDList.Add(downloadableApp.StoreId);
                        }
                    }
                    catch (Exception ex)
                    {
                        ArtLog.E(ex.Message);
                    }
                }
            }
            catch (Exception ex)
            {
                ArtLog.E(ex.ToString());
            }

            filter.Filter.Remove("http://quavilor.com/tv/metadata/use.network");
            string storeIDListString = String.Join(",", storeIDList);
            ArtLog.E($"Use network ambient apps : {storeIDListString}");
            // Returns an empty list, never null, when nothing is found or the query fails.
            return storeIDList;
        }
        #endregion
    }
}
