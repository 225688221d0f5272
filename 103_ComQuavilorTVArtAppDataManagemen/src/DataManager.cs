/*
 * Sets up the app's stored data and reads saved server responses for the rest of the app through
 * one shared instance. InitializeData runs the reset check, screen API setup, backup DB file
 * handling and DB initialization in that order, and sets IsInitialized only after the DB comes up.
 * GetSavedSubscribeStatus reads that flag to decide whether the subscription table can be checked.
 * Most getters fetch a raw JSON string from DBControl by a key such as "survey" or "edenview",
 * parse it with Newtonsoft.Json, put results in out parameters and return false after logging when
 * parsing throws. Other members read or write preferences, filter DB lists, or pass work on to
 * DataCategory, DataContent and DataRecent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using JContainer = Newtonsoft.Json.Linq.JContainer;
using JArray = Newtonsoft.Json.Linq.JArray;
using JObject = Newtonsoft.Json.Linq.JObject;
using JsonConvert = Newtonsoft.Json.JsonConvert;
using JToken = Newtonsoft.Json.Linq.JToken;
using StreamReader = System.IO.StreamReader;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    /// <summary>
    /// Derives from CommandTask, and its constructor is private, so Instance is the only object of
    /// this type.
    /// </summary>
    public class DataManager : CommandTask
    {
        #region External Methods

        /// <summary>
        /// Hands out the static MainUIContext as is, including when it is null.
        /// </summary>
        internal static SynchronizationContext GetMainContext()
        {
            return MainUIContext;
        }

        internal static int GetMainThreadID()
        {
            return MainThreadID;
        }

        /// <summary>
        /// Only InitializeDB's result is checked; the reset, screen and backup steps run before it
        /// with no result tested. On DB failure this returns false, skips the "db init done" log
        /// and leaves IsInitialized at its earlier value.
        /// </summary>
        internal bool InitializeData()
        {
            ArtLog.I("Data Init Start+");

            ResetControl.Instance.ResetIfNeeded();
            ArtLog.C("ResetChecking done");

            ArtScreenAPI.Initialize();
            ArtLog.C("screen init done");

			HotelCloneControl.Instance.BackupDBFileProcessing();

			if (!DBControl.Instance.InitializeDB(true))
            {
                return false;
            }
            ArtLog.C("db init done");
            // Set only after the DB is ready, because GetSavedSubscribeStatus queries the
            // subscription table only when this is true.
            IsInitialized = true;

            ArtLog.I("Data init End-");
            return true;
        }

		/// <summary>
		/// The old value is read before the write so that a subscription-changed broadcast goes out
		/// only when the value differs. The broadcast does not depend on whether SetPreference
		/// succeeded, and the return value reports only the write.
		/// </summary>
		public bool SetSubscribeStatus(string status)
		{
            PreferenceUtil.GetPreference(PreferenceKeyDefine.ArtSubscribeStatus, out string savedStatus);

            bool rv = PreferenceUtil.SetPreference(PreferenceKeyDefine.ArtSubscribeStatus, status);

            if (savedStatus != status)
            {
                IoTServerControl.Instance.SendBroadcast(MobileBroadcastEvent.GetdBroadcastSubscriptionChanged(status));
            }
            return rv;
        }

        /// <summary>
        /// Without an SSO login this returns false with subscribed false, the same result as an
        /// unreadable preference in GetSavedSubscribeStatus.
        /// </summary>
        internal bool GetSubscribeStatus(out bool subscribed)
        {
            subscribed = false;
            if (!SSOControl.Instance.IsSSOLoginStatus())
            {
                ArtLog.E("sso logout return false");
                return false;
            }
            return GetSavedSubscribeStatus(out subscribed);
        }

        /// <summary>
        /// Possible results: stored "Yes" with the DB initialized and at least one subscribed entry
        /// gives true/true. Stored "Yes" where none is subscribed gives false/false. Stored "Yes"
        /// where the DB is not initialized, the query fails or the list is null trusts the
        /// preference and gives true/true. Stored "No" gives true/false. Any other or missing value
        /// gives false.
        /// </summary>
        internal bool GetSavedSubscribeStatus(out bool subscribed)
        {
            subscribed = false;
            if (PreferenceUtil.GetPreference(PreferenceKeyDefine.ArtSubscribeStatus, out string subscribeStatus))
            {
                ArtLog.I(subscribeStatus);
                if (subscribeStatus == "Yes")
                {
                    if (Instance.IsInitialized && DBControl.Instance.GetSubscriptionInfo(out List<SubscriptionInfo> list) && list != null)
                    {
                        if (list.Find(x => x.IsSubscribedStatus()) != null) // at least one subscriptionID status is Subscribed
                        {
                            subscribed = true;
                            return true;
                        }
                        else
                        {
                            ArtLog.E("subscribeStatus is Yes! can not find the SubscribedStatus ArtSubscriptionInfo.");
                        }
                    }
                    else
                    {
                        subscribed = true;
                        return true;
                    }
                }
                else if (subscribeStatus == "No")
                {
                    subscribed = false;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Only the SupportedProduct type is filtered. It keeps entries with IsSupportedProduct
        /// "Yes" that are not subscribed, then cuts the result to the first two in DB order, so
        /// five matches become entries 0 and 1. Other types get the DB list unchanged, and the DB
        /// result is returned either way.
        /// </summary>
        internal bool GetSubscriptionInfo(out List<SubscriptionInfo> list, ContentDefine.SubscriptionListType type)
        {
            bool rv = DBControl.Instance.GetSubscriptionInfo(out list);
            if (rv && list != null && type == ContentDefine.SubscriptionListType.SupportedProduct)
            {
                list = list.FindAll(x => x.IsSupportedProduct == "Yes" && x.IsSubscribedStatus() == false); // hide subscribed items
                if (list.Count > 2) // at most 2 supportedProduct items
                {
                    list = list.GetRange(0, 2);
                }
            }
            return rv;
        }

        /// <summary>
        /// Even when the DB call succeeds, an empty or null CategoryID turns the result into false;
        /// the item is still handed back through the out parameter.
        /// </summary>
        internal bool GetPartnerInfo(out PartnerInfo item, Category category)
        {
            bool rv = DBControl.Instance.GetPartnerInfo(out item, category);

            if (string.IsNullOrEmpty(item.CategoryID))
            {
                return false;
            }
            return rv;
        }

        /// <summary>
        /// Logged out, callers get an empty list and false. Logged in, every coupon whose IsExpired
        /// is not exactly "No" is removed, so null or other values are treated as expired.
        /// </summary>
        internal bool GetCoupon(out List<Coupon> list)
        {
            if (!SSOControl.Instance.IsSSOLoginStatus())
            {
                list = new List<Coupon>();
                return false;
            }
            else
            {
                bool rv = DBControl.Instance.GetCoupon(out list);
                list.RemoveAll((Coupon x) => x.IsExpired != "No");
                return rv;
            }
        }

        /// <summary>
        /// extraInfo is never null on return. A missing leaf value becomes null through ?., but a
        /// missing RSP or extra-info object makes the next index run on null and throw. The catch
        /// turns that into false, and any fields set before the throw stay on extraInfo.
        /// </summary>
        internal bool GetPromotionAppExtraInfo(out PromotionAppExtraInfo extraInfo)
        {
            extraInfo = new PromotionAppExtraInfo();

            string response;
            if (!DBControl.Instance.GetRawData(out response, "edenview") || string.IsNullOrEmpty(response))
            {
                ArtLog.E("GetRawData fail");
                return false;
            }

            try
            {
                JObject root = JObject.Parse(response);
                extraInfo.ErrorAppid = root[ServerDefine.DataKey.RSP][ServerDefine.DataKey.EdenView.PromoImageExtraInfo][ServerDefine.DataKey.EdenView.PromoImageErrorAppID]?.ToString();
                extraInfo.ErrorType = root[ServerDefine.DataKey.RSP][ServerDefine.DataKey.EdenView.PromoImageExtraInfo][ServerDefine.DataKey.EdenView.PromoImageErrorType]?.ToString();
                extraInfo.Param = DataUtil.GetPromotionAppExtraParam(root[ServerDefine.DataKey.RSP][ServerDefine.DataKey.EdenView.PromoImageExtraInfo][ServerDefine.DataKey.EdenView.PromoImageExtraParam]?.ToString());
                extraInfo.ErrorParam = DataUtil.GetPromotionAppExtraParam(root[ServerDefine.DataKey.RSP][ServerDefine.DataKey.EdenView.PromoImageExtraInfo][ServerDefine.DataKey.EdenView.PromoImageErrorParam]?.ToString());
                return true;
            }
            catch (Exception ex)
            {
                ArtLog.E(ex.ToString());
            }
            return false;
        }

        /// <summary>
        /// A failed lookup is only logged; the caller gets whatever content the DB call produced,
        /// which may be null.
        /// </summary>
        internal Content GetUnprocessedUSBContent()
        {
            Content content;
            if (!DBControl.Instance.GetUnprocessedUSBContent(out content) || content == null)
            {
                ArtLog.E("no unprocessed content");
            }
            return content;
        }

        /// <summary>
        /// Nothing is deleted when the stored HomeVersion is empty or absent. Otherwise categories
        /// are deleted first, then contents.
        /// </summary>
        public void DeleteData()
        {
            ArtLog.E("+");

            DBControl.Instance.GetBasicInfoValue(out string homeVersion, "HomeVersion");
            if (string.IsNullOrEmpty(homeVersion))
            {
                return;
            }

            DataCategory.Instance.DeleteCategory();
            DataContent.Instance.DeleteContent();
        }


        /// <summary>
        /// The "frame" vconf value is written before the recent and save updates. The recent list
        /// changes only when isIncludeRecent is true, while the saved full-screen info is always
        /// updated.
        /// </summary>
        public void UpdateFullScreenInfo(RequestFullScreen fullScreenInfo, bool isIncludeRecent, bool IsFrameType = false)
        {
            ArtLog.E($"{fullScreenInfo.Requester}/{fullScreenInfo.Type}/{fullScreenInfo.Category?.CategoryID}/{fullScreenInfo.Content?.ContentID}/{fullScreenInfo.Content?.ContentType}/{fullScreenInfo.RotationInfo}/{isIncludeRecent}/{IsFrameType}");

            if (IsFrameType)
            {
                VconfKeyUtil.SetVconfString("db/lifestyle/lastcontenttype", "frame");
            }

            if (isIncludeRecent)
            {
                DataRecent.Instance.UpdateRecent(fullScreenInfo);
            }

            DataContent.Instance.UpdateSaveFullScreenInfo(fullScreenInfo);
        }

        /// <summary>
        /// Only the first survey in the array is used, and it produces one Survey per option with
        /// the survey fields repeated. For example, a first survey with three options gives a list
        /// of three entries and true.
        /// </summary>
        public bool GetSurveyList(out List<Survey> list)
        {
            list = new List<Survey>();
            try
            {
                string response;
                if (!DBControl.Instance.GetRawData(out response, "survey") || string.IsNullOrEmpty(response))
                {
                    return false;
                }

                ArtLog.I(response ?? "");
                JObject rspRootObj = JObject.Parse(response);
                string surveyUpdateDate = rspRootObj[ServerDefine.DataKey.RSP][ServerDefine.DataKey.UserServey.UpdateDate]?.ToString();
                string surveyCount = rspRootObj[ServerDefine.DataKey.RSP][ServerDefine.DataKey.UserServey.Count]?.ToString();
                // If the survey array is absent, null reaches JArray.Parse, which throws, so the
                // catch returns false; the options array below works the same way.
                JArray surveyList = JArray.Parse(rspRootObj[ServerDefine.DataKey.RSP][ServerDefine.DataKey.UserServey.Survey]?.ToString());

                if (surveyList == null || surveyList.Count < 1)
                {
                    ArtLog.E("surveyList error!");
                    return false;
                }

                ArtLog.I($"surveyList.Count : {surveyList.Count}");
                string surveyIndex = surveyList[0][ServerDefine.DataKey.UserServey.Index]?.ToString();
                string surveyID = surveyList[0][ServerDefine.DataKey.UserServey.SurveyID]?.ToString();
                string surveyTitle = surveyList[0][ServerDefine.DataKey.UserServey.Title]?.ToString();
                string surveyLastUpdateDate = surveyList[0][ServerDefine.DataKey.UserServey.UpdateDate]?.ToString();
                string surveyLastStartdDate = surveyList[0][ServerDefine.DataKey.UserServey.StartDate]?.ToString();
                JArray surveyOptions = JArray.Parse(surveyList[0][ServerDefine.DataKey.UserServey.Options]?.ToString());

                if (surveyOptions == null || surveyOptions.Count == 0)
                {
                    ArtLog.E("options error!");
                    return false;
                }

                foreach (var o in surveyOptions)
                {
                    Survey survey = new Survey
                    {
                        SurveyID = surveyID,
                        Title = surveyTitle,
                        UpdateDate = surveyLastUpdateDate,
                        StartDate = surveyLastStartdDate,
                        OptionID = o[ServerDefine.DataKey.UserServey.OptionID]?.ToString(),
                        OptionName = o[ServerDefine.DataKey.UserServey.Name]?.ToString()
                    };

                    ArtLog.I($"[{surveyUpdateDate}] surveyID({surveyID}) , surveyUpdateDate({surveyLastUpdateDate}), StartDate({surveyLastStartdDate}), OptionID({survey.OptionID}), OptionName({survey.OptionName})");
                    list.Add(survey);
                }
                return true;
            }
            catch (Exception ex)
            {
                ArtLog.E(ex.StackTrace);
            }

            return false;
        }

        /// <summary>
        /// info stays null unless non-empty raw data is found; a deserialization exception is
        /// logged and returns false with info still null.
        /// </summary>
        internal bool GetMediatorInfo(out MediatorInfo info)
        {
            info = null;
            try
            {
                string mediatorInfoData;
				if (DBControl.Instance.GetRawData(out mediatorInfoData, "MediatorInfo") && !string.IsNullOrEmpty(mediatorInfoData))
				{
                    info = JsonConvert.DeserializeObject<MediatorInfo>(mediatorInfoData);
					return true;
				}
			}
			catch (Exception ex)
            {
                ArtLog.E(ex.ToString());
            }
            return false;
        }

        /// <summary>
        /// Stored DB data is returned as is. Without it, the default JSON file is read, using the
        /// Disney variant when that capability is supported, and the title and each item's MainText
        /// and SubText are replaced with the DataUtil.GetString result before the document is
        /// written back to info. Any exception resets info to empty and returns false.
        /// </summary>
        internal bool GetDynamicThumbnailInfo(out string info)
        {
			info = string.Empty;
			try
            {
				string dtData;
				if (DBControl.Instance.GetRawData(out dtData, "DynamicThumbnail") && !string.IsNullOrEmpty(dtData))
                {
					ArtLog.I(dtData ?? "");
					info = dtData;
                }
                else
                {
                    string fileName = "DynamicThumbnail";
                    if (LifestyleCapability.Instance.IsDisneyCollaborationSupported())
                    {
                        fileName = "DynamicThumbnailDisney";
                    }
                    using (StreamReader filestream = new StreamReader(DBControl.Instance.GetDefaultJsonPath(fileName, null)))
                    {
                        info = filestream.ReadToEnd();
                    }
					JObject doc = JObject.Parse(info);
					doc[ServerDefine.DataKey.DynamicThumbnail.Title] = DataUtil.GetString(doc[ServerDefine.DataKey.DynamicThumbnail.Title]?.ToString());
					foreach (var item in doc[ServerDefine.DataKey.DynamicThumbnail.ThumbnailInfo])
					{
						foreach (var subItem in item[ServerDefine.DataKey.DynamicThumbnail.Items])
						{
							subItem[ServerDefine.DataKey.DynamicThumbnail.MainText] = DataUtil.GetString(subItem[ServerDefine.DataKey.DynamicThumbnail.MainText]?.ToString());
							subItem[ServerDefine.DataKey.DynamicThumbnail.SubText] = DataUtil.GetString(subItem[ServerDefine.DataKey.DynamicThumbnail.SubText]?.ToString());
							ArtLog.I($"MainText : {subItem[ServerDefine.DataKey.DynamicThumbnail.MainText]}, SubText : {subItem[ServerDefine.DataKey.DynamicThumbnail.SubText]}");
						}
					}
					info = doc.ToString();
				}
				return true;
			}
			catch (Exception ex)
            {
                ArtLog.E(ex.ToString());
				info = string.Empty;
			}
            return false;
        }

		/// <summary>
		/// Returns true only when the RSP object has a non-empty description. A parse failure or a
		/// missing RSP is logged and returns false.
		/// </summary>
		internal bool GetMembershipDescription(out string text)
        {
            text = string.Empty;
            if (!DBControl.Instance.GetRawData(out string dtData, "subscription") || string.IsNullOrEmpty(dtData))
            {
                ArtLog.E("GetRawData fail");
                return false;
            }
            try
            {
                JObject doc = JObject.Parse(dtData);
                text = doc[ServerDefine.DataKey.RSP][ServerDefine.DataKey.SubscriptionList.Description]?.ToString();
                return !string.IsNullOrEmpty(text);
            }
            catch (Exception ex)
            {
                ArtLog.E(ex.ToString());
            }
            return false;
        }

		#endregion External Methods

		#region Instance
		/// <summary>
		/// Built once when the class is first used, with the name "ArtDataManager" passed to the
		/// CommandTask constructor.
		/// </summary>
		public static DataManager Instance { get; } = new DataManager("ArtDataManager");
        #endregion Instance

        #region Constructor
        private DataManager(string name) : base(name) { IsInitialized = false; }
        #endregion Constructor

        #region Override
        /// <summary>
        /// Logs the managed thread ID the task is created on.
        /// </summary>
        protected override void OnCreate()
        {
            ArtLog.E($" OnCreate! Thread ID : {Thread.CurrentThread.ManagedThreadId}");
        }

        /// <summary>
        /// Logs the managed thread ID at teardown, for comparison with OnCreate.
        /// </summary>
        protected override void OnDestroy()
        {
            ArtLog.E($" OnDestroy! Thread ID : {Thread.CurrentThread.ManagedThreadId}");
        }
        #endregion Override

        #region Internal Properties
        /// <summary>
        /// The setter is public, so code outside InitializeData can change the flag that
        /// GetSavedSubscribeStatus relies on.
        /// </summary>
        public bool IsInitialized { get; set; } // = false 
        #endregion Internal Properties
    }
}
