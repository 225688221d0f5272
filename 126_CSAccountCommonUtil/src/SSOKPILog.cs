using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using CSAccount.Common_Util;
using Tizen.Applications;
using Tizen.TV.Logger;
using Tizen.TV.NUI;

namespace CSAccount.Common_Util
{
    /// <summary>
    /// SSOLOG gcsRegister ..
    /// </summary>
    public class SSOKPILog
    {
        /// <summary>The button a page was left by, as the KPI "button_name" field names it.</summary>
        public enum KPIButtonCode
        {
            NA,
            OK,
            CL,
            EX,
        }

        /// <summary>
        /// ssodemo log를 전송하기위해...
        /// </summary>
        private readonly string LOG_SERVICE_NAME = "sso";

        /// Customization Service log를 전송하기위해...
        private readonly string LOG_CS_NAME = "customizationservice";

        /// <summary>
        /// try to send QA cache data be previously
        /// </summary>
        private ConcurrentQueue<Tuple<string, string, string, string>> cacheKPIData = new ConcurrentQueue<Tuple<string, string, string, string>>();

        /// <summary>
        /// 이 클래스의 단일 인스턴스.
        /// </summary>
        private static readonly SSOKPILog instance = new SSOKPILog();

        /// <summary>
        /// 몇개의 page로 이동,
        /// </summary>
        private string Caller = string.Empty;

        /// <summary>
        /// EVENT KPI 관련 처리를 위해...
        /// </summary>
        private Dictionary<string, string> pageExitExtendInfo;

        /// <summary>
        /// ssocommon 에서 Log 관련 처리를 위해 ...
        /// </summary>
        private string fromType = string.Empty;

        /// <summary>
        /// Page Enter/Exit 처리를 위해서...
        /// </summary>
        private KPIPageCategory currentPage;

        /// <summary>
        /// Page Enter/Exit 처리를 위해서...
        /// </summary>
        private KPIPageCategory prePage;

        /// <summary>
        /// page Category에 해당하는 명(title)과 description instance;
        /// </summary>
        private static Dictionary<KPIPageCategory, Tuple<string, Func<string, object, string>, KPIPageType>> pageItems =
            new Dictionary<KPIPageCategory, Tuple<string, Func<string, object, string>, KPIPageType>>();

        /// <summary>
        /// event Category에 해당하는 명(title)과 description instance;
        /// </summary>
        private static Dictionary<KPIEventCategory, KeyValuePair<string, Func<string, object, string>>> eventItems =
            new Dictionary<KPIEventCategory, KeyValuePair<string, Func<string, object, string>>>();

        private static Dictionary<ModulePages, KPIPageCategory> pageKpiMap = new Dictionary<ModulePages, KPIPageCategory>()
        {
            { ModulePages.eMainBenefitPage, KPIPageCategory.PG001 },
            { ModulePages.eSigninDonePage, KPIPageCategory.PG002 },
            { ModulePages.eEditProfile, KPIPageCategory.PG006 },
            { ModulePages.eSelectProfilePic, KPIPageCategory.PG014 },
            { ModulePages.eEmailVerification, KPIPageCategory.PG018 },
        };

        /// <summary>
        /// Page stack ... 화면전환시 Page 값을 Stack에 저장해서 관리한다
        /// 화면마다 전환에 대한 상세 정보 표시를 위해...고려...
        /// </summary>
        private Stack<StBLState> pageStack = new Stack<StBLState>();

        /// <summary>
        /// Initializes a new instance of the <see cref="SSOKPILog"/> class.
        /// KPIPageCategory 클래스 초기화
        /// KPIEventCategory 클래스 초기화
        /// </summary>
        public SSOKPILog()
        {
            // The instance is built once, statically, so this subscription happens once per
            // process and only when the device is in first-time setup or a Smart Hub reset.
            SSOLogger.Info();
            if (SSOUtil.IsOOBEOrSmarthubReset())
            {
                // Events raised before the terms are agreed are queued in SendKPILog, and this
                // handler is the only place that sends them on.
                EventMediator.On(SSOEvent.EVENT_TERMS_STATUS_CHANGED, TermsStatusChangeForEV001);
            }
        }

        public static SSOKPILog Instance
        {
            get
            {
                return instance;
            }
        }

        public static Dictionary<ModulePages, KPIPageCategory> PageKpiMap
        {
            get
            {
                return pageKpiMap;
            }
        }

        /// <summary>
        /// Flushes the queued events once the terms status event reports 1; any other int, or a
        /// non-int payload, sends nothing.
        /// </summary>
        private void TermsStatusChangeForEV001(object obj)
        {
            SSOLogger.Start(string.Format("{0}", obj));
            if (obj is int)
            {
                var eventResult = (int)obj;
                // Each queued entry goes back through SendKPILog, so it is written only if
                // DeviceInfo.TermsAgreeStatus also reads 1 at this point.
                if (eventResult == 1 && !cacheKPIData.IsEmpty)
                {
                    // send EV001 KPI
                    while (cacheKPIData.TryDequeue(out var KPIData))
                    {
                        if (KPIData != null)
                        {
                            SendKPILog(KPIData.Item1, KPIData.Item2, KPIData.Item3, KPIData.Item4);
                        }
                    }
                }
                else
                {
                    SSOLogger.Info("Seems terms is not agreed and then remove account, reset cacheData");
                }
            }
        }

        /// <summary>
        /// Writes an event only after the terms are agreed. Before that it queues the event, but
        /// only during first-time setup or a Smart Hub reset; otherwise the event is dropped.
        /// Exceptions are logged and swallowed, so a failing log write never reaches the page flow.
        /// </summary>
        private void SendKPILog(string modelName, string logName, string logCategory, string logDescription)
        {
            SSOLogger.Start();
            try
            {
                if (DeviceInfo.TermsAgreeStatus == 1)
                {
                    SSOLogger.Info("<<<<<<<<AddEventLogSync " + logName + ", " + logCategory + ", " + logDescription);
                    // The event is written under the service name given in modelName.
                    Tizen.TV.Logger.Logger.AddEventLogSync(modelName, logName, logCategory, logDescription);
                }
                else
                {
                    if (SSOUtil.IsOOBEOrSmarthubReset())
                    {
                        SSOLogger.Info(">>>>>>>>cache KPI data " + logName + ", " + logCategory + ", " + logDescription);
                        // Queued as a tuple in the same order as the parameters, so the flush can
                        // replay Item1..Item4 straight back into this method.
                        cacheKPIData.Enqueue(new Tuple<string, string, string, string>(modelName, logName, logCategory, logDescription));
                    }
                }
            }
            catch (Exception e)
            {
                SSOLogger.Err("KPI module exception = " + e.Message);
            }
        }

        /// <summary>
        /// The dictionary stays in place until replaced, so every later page exit description
        /// includes its entries. Pass null to stop adding them.
        /// </summary>
        public void SetPageExitInfo(Dictionary<string, string> info)
        {
            pageExitExtendInfo = info;
        }

        public void SetCaller(string caller)
        {
            SSOLogger.Start();
            Caller = caller;
            SSOLogger.End();
        }

        public string GetCaller()
        {
            SSOLogger.Start();
            try
            {
                return Caller;
            }
            catch (Exception e)
            {
                SSOLogger.Err(e.Message);
            }

            return string.Empty;
        }

        /// <summary>
        /// KPI event를 reponse 해주는 클래스의 멤버함수
        /// @param appControl ...
        /// OOBE 또는 SMART HUB RESET 상태 일때만 EVENT KPI를 Response 해준다
        /// 로그인KPI 처리
        /// 기존 java의 경우 AppControlData key, value 형태로 parameter를 받아서 WIZARD_MODE에 대한 key value를 가져 왔지만,
        /// tizen의 경우 appcontrolData의 data type이 Map<string, >이 아니기 때문에 get에 대한 event type이 없다.
        /// 그래서 현재 가지고 있는 값으로 관리하도록 조치
        public void Init(ReceivedAppControl appControl)
        {
            SSOLogger.Start();

            // Caller keeps its previous value when no app control is given.
            if (appControl != null)
            {
                Caller = appControl.CallerApplicationId; // 받아서
            }

            fromType = DeviceInfo.WizardMode; // "WizardMode"
            // Any wizard mode not recognised by WizardTypeMode is reported as a standalone setup.
            if (WizardTypeMode.IsBelong(fromType))
            {
                SSOLogger.Info("launch by wizard");
            }
            else
            {
                fromType = "SSO_ALONE_SETUP";
            }

            SSOLogger.Info("from type is [" + fromType + "]");

            pageItems.Clear();
            eventItems.Clear();

            // PageItem ()enum PG001 ~ PG050
            foreach (var value in Enum.GetValues(typeof(KPIPageCategory)))
            {
                // Round-trips each enum value through its name to get a typed key. The remark
                // attribute on the value becomes the page name that is logged.
                var page = SSOUtil.EnumParse<KPIPageCategory>(value.ToString());

                // Every page is registered as a popup, so IsStackTopPopup is true for any
                // registered page on top of the stack.
                pageItems.Add(page, Tuple.Create(RemarkAttribute.GetRemark(page), new Func<string, object, string>(GetExitPageDesc), KPIPageType.POPUP_TYPE));
            }

            // eventItem (eum EV001 ~ EV050)
            foreach (var value in Enum.GetValues(typeof(KPIEventCategory)))
            {
                var key = SSOUtil.EnumParse<KPIEventCategory>(value.ToString());

                var remarks = RemarkAttribute.GetRemark(key);
                // Picks the description builder for each event. Events without a case get only the
                // launch info.
                switch (key)
                {
                    case KPIEventCategory.EV001:
                        eventItems.Add(key, new KeyValuePair<string, Func<string, object, string>>(remarks, new Func<string, object, string>(GetSigninInput)));
                        break;
                    case KPIEventCategory.EV002:
                    case KPIEventCategory.EV005:
                        eventItems.Add(key, new KeyValuePair<string, Func<string, object, string>>(remarks, new Func<string, object, string>(GetTypeInput)));
                        break;
                    case KPIEventCategory.EV003:
                    case KPIEventCategory.EV010:
                        eventItems.Add(key, new KeyValuePair<string, Func<string, object, string>>(remarks, new Func<string, object, string>(GetConfirmInput)));
                        break;
                    case KPIEventCategory.EV012:
                        eventItems.Add(key, new KeyValuePair<string, Func<string, object, string>>(remarks, new Func<string, object, string>(GetEditProfileDone)));
                        break;
                    case KPIEventCategory.EV013:
                    case KPIEventCategory.EV021:
                        eventItems.Add(key, new KeyValuePair<string, Func<string, object, string>>(remarks, new Func<string, object, string>(GetTypeInput)));
                        break;
                    case KPIEventCategory.EV019:
                        eventItems.Add(key, new KeyValuePair<string, Func<string, object, string>>(remarks, new Func<string, object, string>(GetSigninByPasswd)));
                        break;
                    case KPIEventCategory.EV029:
                        eventItems.Add(key, new KeyValuePair<string, Func<string, object, string>>(remarks, new Func<string, object, string>(GetSetPicCancel)));
                        break;
                    case KPIEventCategory.EV032:
                    case KPIEventCategory.EV033:
                    case KPIEventCategory.PG072:
                        eventItems.Add(key, new KeyValuePair<string, Func<string, object, string>>(remarks, new Func<string, object, string>(GetExitByInput)));
                        break;
                    // Each event key is added exactly once, so an enum value listed under two
                    // cases would make Add throw.
                    case KPIEventCategory.EV024:
                        eventItems.Add(key, new KeyValuePair<string, Func<string, object, string>>(remarks, new Func<string, object, string>(GetClickCustomizationService)));
                        break;

                    case KPIEventCategory.EV025:
                        eventItems.Add(key, new KeyValuePair<string, Func<string, object, string>>(remarks, new Func<string, object, string>(GetUserEnteredPurpose)));
                        break;

                    //CS virtual KPI data
                    case KPIEventCategory.PG001:
                        eventItems.Add(key, new KeyValuePair<string, Func<string, object, string>>(remarks, new Func<string, object, string>(GetExitCSPageDesc)));
                        break;
                    case KPIEventCategory.PG002:
                        eventItems.Add(key, new KeyValuePair<string, Func<string, object, string>>(remarks, new Func<string, object, string>(GetExitCAPageDesc)));
                        break;

                    case KPIEventCategory.PG003:
                        eventItems.Add(key, new KeyValuePair<string, Func<string, object, string>>(remarks, new Func<string, object, string>(GetExitPNPageDesc)));
                        break;

                    case KPIEventCategory.PG017:
                        eventItems.Add(key, new KeyValuePair<string, Func<string, object, string>>(remarks, new Func<string, object, string>(GetReqTvRegi)));
                        break;

                    case KPIEventCategory.PG070:
                        eventItems.Add(key, new KeyValuePair<string, Func<string, object, string>>(remarks, new Func<string, object, string>(GetExitCSPageDesc)));
                        break;

                    case KPIEventCategory.PG019:
                        eventItems.Add(key, new KeyValuePair<string, Func<string, object, string>>(remarks, new Func<string, object, string>(GetInputForDescription)));
                        break;
                    case KPIEventCategory.PG062:
                    case KPIEventCategory.PG063:
                        eventItems.Add(key, new KeyValuePair<string, Func<string, object, string>>(remarks, new Func<string, object, string>(GetEventPG062AndPG063)));
                        break;
                    case KPIEventCategory.PG020:
                        eventItems.Add(key, new KeyValuePair<string, Func<string, object, string>>(remarks, new Func<string, object, string>(GetCSCA)));
                        break;
                    case KPIEventCategory.PG021:
                    case KPIEventCategory.PG022:
                    case KPIEventCategory.PG023:
                        eventItems.Add(key, new KeyValuePair<string, Func<string, object, string>>(remarks, new Func<string, object, string>(GetExitByAndSigninupInput)));
                        break;
                    case KPIEventCategory.PG040:
                    case KPIEventCategory.PG041:
                    case KPIEventCategory.PG045:
                        eventItems.Add(key, new KeyValuePair<string, Func<string, object, string>>(remarks, new Func<string, object, string>(GetSkip2FAAndExitByInput)));
                        break;
                    default:
                        eventItems.Add(key, new KeyValuePair<string, Func<string, object, string>>(remarks, new Func<string, object, string>(GetEventDesc)));
                        break;
                }
            }

            SSOLogger.End();
        }

        /// <summary>
        /// Logs the top page, and if it is a popup, pops it and logs the page beneath. This way up
        /// to two open pages are reported before the stack is cleared.
        /// </summary>
        public void OnTerminate()
        {
            SSOLogger.Info();
            if (SSOUtil.IsOOBEOrSmarthubReset())
            {
                EventMediator.Remove(SSOEvent.EVENT_TERMS_STATUS_CHANGED, TermsStatusChangeForEV001);
            }

            // Sends the top page's exit log while its start time is still on the stack, so the
            // duration covers up to shutdown.
            SendStackTopLog();

            if (IsStackTopPopup())
            {
                RemovePageStackTop();
                SendStackTopLog();
            }

            /// pageStack 제거 ..
            pageStack?.Clear();
        }

        /// <summary>
        /// Records the previous page before overwriting it. On the first call prePage holds the
        /// enum's default value.
        /// </summary>
        public void EnterPage(KPIPageCategory category)
        {
            SSOLogger.Start(string.Format("{0}", category));

            /// currentPage에 있던 내용을 prePage로 이동
            prePage = currentPage;

            /// 새롭게 전달 받은 category를
            currentPage = category;

            /// 실제 onEnterPage 함수내부에서 두개의 페이지 정보를 인식
            OnEnterPage(prePage, currentPage);
        }

        /// <summary>
        /// A silent exit pops the top page without logging it. Both paths pop, so every EnterPage
        /// that pushed should be matched by exactly one exit.
        /// </summary>
        public void OnExitPage(bool bIsSilent = false, object ext = null)
        {
            SSOLogger.Start(string.Format("{0} : {1}", bIsSilent, ext));

            // The exit log is built while the page is still on top, because the start time and
            // duration are read from the stack top.
            if (bIsSilent == false)
            {
                /// 현재 스백최상단에 있는 page 정보로 KPI 정보 Push
                SendStackTopLog(ext);
            }

            /// 현재 스택 최상단에 있는 page 정보를 스택에서 제거
            RemovePageStackTop();
        }

        public void SendEventLog(KPIEventCategory eEvent, string input = "", object ext = null)
        {
            SSOLogger.Info();
            SendLogSync(ref eEvent, input, ext);
        }

        /// <summary>
        /// Unlike SendEventLog, ext is dropped here, so builders that read ext see null. Only input
        /// reaches the description.
        /// </summary>
        public void SendEventLogForCustom(KPIEventCategory eEvent, string input = "", object ext = null)
        {
            SSOLogger.Info();
            SendLogSyncForCustom(ref eEvent, input, null);
        }

        /// <summary>
        /// KPI가 CS Logging 이면 PG001 ~PG002 들어옴.
        /// 그 때 아래 함수를 사용함.
        /// </summary>
        /// <param name="eEvent"></param>
        /// <param name="input"></param>
        /// <param name="ext"></param>
        private void SendLogSyncForCustom(ref KPIEventCategory eEvent, string input = "", object ext = null)
        {
            SSOLogger.Info();
            var strName = GetEVEventName(eEvent);
            var strCategory = GetEVCategory(eEvent);
            var strDescription = GetEVDescription(eEvent, input);
            SendKPILog(LOG_CS_NAME, strName, strCategory, strDescription);
        }

        /// <summary>
        /// PageCategory.PG001 종료시 Page Description.
        /// </summary>
        /// @param input ...
        /// @param ext ...
        /// @return ...
        private string GetExitCSPageDesc(string input, object ext = null)
        {
            SSOLogger.Start();
            var strDescription = "{";
            strDescription += input;
            strDescription += "}";

            SSOLogger.Err("strDescription : " + strDescription);

            SSOLogger.End();
            return strDescription;
        }

        /// <summary>
        /// PageCategory.PG002 종료시 Page Description.
        /// </summary>
        /// @param input ...
        /// @param ext ...
        /// @return ...
        private string GetExitCAPageDesc(string input, object ext = null)
        {
            SSOLogger.Start();
            var strDescription = "{";
            strDescription += input;
            strDescription += "}";

            SSOLogger.Err("strDescription : " + strDescription);

            SSOLogger.End();
            return strDescription;
        }

        /// <summary>
        /// PageCategory.PG003 종료시 Page Description.
        /// </summary>
        /// @param input ...
        /// @param ext ...
        /// @return ...
        private string GetExitPNPageDesc(string input, object ext = null)
        {
            SSOLogger.Start();
            var strDescription = "{";
            strDescription += input;
            strDescription += "}";

            SSOLogger.Err("strDescription : " + strDescription);

            SSOLogger.End();
            return strDescription;
        }

        /// <summary>
        /// KPIPageCategory 종료시 처리 descriton.
        /// </summary>
        /// @param input ...
        /// @param ext ...
        /// @return ...
        private string GetExitPageDesc(string input, object ext = null)
        {
            var strDescription = "{";
            if (pageExitExtendInfo != null)
            {
                foreach (var item in pageExitExtendInfo)
                {
                    strDescription = strDescription + item.Key + "=" + item.Value + ";";
                }
            }

            // Only a string ext is added; an ext of any other type is ignored.
            if (ext is string exitInfo)
            {
                 strDescription = strDescription + exitInfo + ";";
            }

            // 지속시간 처리
            strDescription = strDescription + GetDurationTimeInfo() + ";";

            // 어디로부터 파악
            strDescription = strDescription + GetLaunchType() + "}";
            return strDescription;
        }

        private string GetEventDesc(string input, object ext = null)
        {
            return "{" + GetLaunchType() + "}";
        }

        /// <summary>
        /// PageCategory.PG062 ~ PG063 종료시 Page Description.
        /// </summary>
        /// @param ext ...
        /// @return ...
        private string GetEventPG062AndPG063(string input, object ext = null)
        {
            return "{" + input + ";" + GetLaunchType() + "}";
        }

        private string GetFromType()
        {
            return "fromtype=" + fromType;
        }

        /// <summary>
        /// With Caller "abc" and no wizard mode this returns "from=abc;fromtype=SSO_ALONE_SETUP".
        /// The leading empty string only forces string concatenation.
        /// </summary>
        private string GetLaunchType()
        {
            return "" + "from=" + Caller + ";" + GetFromType();
        }

        /// <summary>
        /// Maps the login security level to a label: SECURITY_HIGH gives "PW", SECURITY_LOW gives
        /// "NPW", and any other value gives "N/A".
        /// </summary>
        private static string GetMethodText(int m)
        {
            var strResult = "N/A";
            if (m == Common_Data.SECURITY_HIGH)
            {
                strResult = "PW";
            }
            else if (m == Common_Data.SECURITY_LOW)
            {
                strResult = "NPW";
            }

            return strResult;
        }

        /// <summary>
        /// EV001 종료시 Page Description.
        /// </summary>
        /// @param ext ...
        /// @return ...
        private string GetSigninInput(string input, object ext = null)
        {
            var strDescription = "{";
            // Without ext the type, switching and user_exp fields are all left out, and only the
            // launch info is sent.
            if (ext != null)
            {
                strDescription = strDescription + "type=" + input + ";";
                // Switching is "Y" only when the sign-in type equals KPIConst.PROFILE.
                strDescription = strDescription + "switching=" + (input == KPIConst.PROFILE ? "Y" : "N") + ";";
                if (ext is KPIDataForEV001 extInfo)
                {
                    strDescription = strDescription + "method=" + GetMethodText(extInfo.Method) + ";";
                    strDescription = strDescription + "checkedauto=" + (extInfo.CheckedAuto == 1 ? "Y" : "N") + ";";
                    strDescription = strDescription + "count=" + extInfo.Count.ToString() + ";";
                }

                strDescription = strDescription + "user_exp=" + (DeviceInfo.ForceLoginSupport ? "Y" : "N") + ";";
            }

            strDescription = strDescription + GetLaunchType() + "}";

            return strDescription;
        }

        /// <summary>
        /// EV019 종료시 Page Description.
        /// </summary>
        /// @param input ...
        /// @param ext ...
        /// @return ..
        private string GetSigninByPasswd(string input, object ext = null)
        {
            // string.Format writes a null ext as empty text, giving "trial_rcu=;".
            return "{" + "signinup=" + input + ";" + string.Format("trial_rcu={0};", ext) + GetLaunchType() + "}";
        }

        /// <summary>
        /// EV012 종료시 Page Description.
        /// </summary>
        /// @param ext ...
        /// @return ..
        private string GetEditProfileDone(string input, object ext = null)
        {
            var strDescription = "{";

            if (ext != null)
            {
                // Any ext that is not a UserLoginDAO adds no fields.
                if (ext is UserLoginDAO extInfo)
                {
                    strDescription = strDescription + "method=" + GetMethodText(extInfo.eLoginMethod) + ";";
                    strDescription = strDescription + "checkedauto=" + (extInfo.eAutoLoginOpt == 1 ? "Y" : "N") + ";";
                    strDescription = strDescription + "agreemkt=" + extInfo.AgreeCheck + ";";
                    strDescription = strDescription + "pic=" + extInfo.strIcon + ";";
                }
            }

            strDescription = strDescription + GetLaunchType() + "}";

            return strDescription;
        }

        /// <summary>
        /// EV002, EV005, EV013, EV021 종료시 Page Description.
        /// </summary>
        /// @param input ...
        /// @param ext ...
        /// @return ..
        private string GetTypeInput(string input, object ext = null)
        {
            return "{" + "type=" + input + ";" + GetLaunchType() + "}";
        }

        /// <summary>
        /// EV029 종료시 Page Description.
        /// </summary>
        /// ext 함수의 input의 처리...
        /// @param input ...
        /// @param ext ...
        /// @return ..
        private string GetSetPicCancel(string input, object ext = null)
        {
            return "{" + "buttontype=" + input + ";" + GetLaunchType() + "}";
        }

        /// <summary>
        /// EV003, EV010 종료시 Page Description.
        /// @param input ...
        /// @param ext ...
        /// @return ..
        /// </summary>
        private string GetConfirmInput(string input, object ext = null)
        {
            return "{" + "confirm=" + input + ";" + GetLaunchType() + "}";
        }

        /// <summary>
        /// EV024 종료시 Page Description.
        /// </summary>
        /// @param input ...
        /// @param ext ...
        /// @return ..
        private string GetClickCustomizationService(string input, object ext = null)
        {
            return "{" + GetLaunchType() + "}";
        }

        /// <summary>
        /// CS 관련 KPI가 들어 오면 -> PG001 or PG002 키값(page key) 가 들어옴.
        /// @param input ...
        /// @param ext ...
        /// @return ..
        private string GetUserEnteredPurpose(string input, object ext = null)
        {
            // Here the launch info comes first and menu_name last, which is the reverse of most
            // builders.
            return "" + "{" + GetLaunchType() + ";" + "menu_name=" + input + "}";
        }

        /// <summary>
        /// PG017 종료시 Page Description.
        /// @param input ...
        /// @param ext ...
        /// @return ..
        /// </summary>
        private string GetReqTvRegi(string input, object ext = null)
        {
            SSOLogger.Start();
            var strDescription = "{" + GetLaunchType() + "}";

            SSOLogger.End();
            return strDescription;
        }

        /// <summary>
        /// CS에서 실제 datastring 를 생성할 때 사용(PG019)
        /// @param input ...
        /// @param ext ...
        /// @return ..
        private string GetInputForDescription(string input, object ext = null)
        {
            SSOLogger.Start();
            var strDescription = "{";
            strDescription += GetLaunchType();
            strDescription = strDescription + ";" + input + "}";

            SSOLogger.Err("strDescription is : " + strDescription);

            SSOLogger.End();
            return strDescription;
        }

        /// <summary>
        /// PG020, 내부에서 사용하는 KEY를 key값으로 받게 하면서 그값을 string세팅처리하기 위함.
        /// 이때 실제 pagecategory 600대 값과 apk 830대 값이 오버랩되는데 CS에서 이부분에 대한 처리에 대한 고려를 해야함.
        /// CS로 모아주는 작업 필요함.
        /// @param input ..
        /// @param ext ..
        /// @return ..
        private string GetCSCA(string input, object ext = null)
        {
            SSOLogger.Start();
            var strDescription = "{";
            strDescription += GetLaunchType();
            strDescription = strDescription + ";" + input + "}";

            SSOLogger.Err("strDescription is : " + strDescription);

            SSOLogger.End();
            return strDescription;
        }

        /// <summary>
        /// EV032, EV033, PG072 종료시 Page Description
        /// .
        /// @param input ...
        /// @param ext ...
        /// @return ..
        private string GetExitByInput(string input, object ext = null)
        {
            return "{" + "exit_by=" + input + ";" + GetLaunchType() + "}";
        }

        /// <summary>
        /// PG021, PG022, PG023 종료시 Page Description
        /// .
        /// @param input ...
        /// @param ext ...
        /// @return ..
        private string GetExitByAndSigninupInput(string input, object ext = null)
        {
            // A null ext gives an empty "signinup=" field.
            return "{" + "exit_by=" + input + ";" + string.Format("signinup={0};", ext) + GetLaunchType() + "}";
        }

        /// <summary>
        /// PG040, PG041, PG045 종료시 Page Description
        /// .
        /// @param input ...
        /// @param ext ...
        /// @return ..
        private string GetSkip2FAAndExitByInput(string input, object ext = null)
        {
            // Here input fills skip2fa and ext fills exit_by, so the argument roles are swapped
            // compared with GetExitByAndSigninupInput.
            return "{" + "skip2fa=" + input + ";" + string.Format("exit_by={0};", ext) + GetLaunchType() + "}";
        }

        /// <summary>
        /// 시작시간/종료시간...
        /// @return ...
        /// </summary>
        private string GetDurationTimeInfo()
        {
            return "" + "st=" + GetStartingKPIFormatTime() + ";" + "et=" +
                   GetKPIFormatTime() + ";" + "du=" + this.GetDuringTime();
        }

        ////  static 함수 처리부분

        /// <summary>
        /// tizen 의 KPI 처리 포멧으로 변경및 전달 입력.
        /// @return ...
        /// </summary>
        public static string GetKPIFormatTime()
        {
            var currTime = DateTime.Now;
            return currTime.GetDateTimeFormats('s')[0].ToString() + DateTime.Now.ToString("zzz").Replace(":", "");
        }

        /// <summary>
        /// KPI 전송시에 마지막 과 시작 time에 대한 길이..
        /// ext에서 발생하는 string format 의 시간에 대한 길이.
        /// </summary>
        /// @param startTime ...
        /// @return ...
        private static string GetDuringTime(long startTime)
        {
            var endTime = SSOUtil.GetTimeOfDay();

            if (endTime == -1)
            {
                return "";
            }

            return (endTime - startTime).ToString();
        }

        /// <summary>
        /// Log에서 사용되는 시간길이를 포멧 액션 처리 해주는 로직.
        /// @return ...
        /// </summary>
        private string GetStartingKPIFormatTime()
        {
            SSOLogger.Info();
            if (IsStackEmpty)
            {
                return "";
            }
            // This is the formatted time captured when the page was pushed.
            return pageStack.Peek().FormatTime;
        }

        /// <summary>
        /// 시작한 이후 현재 시점 까지의 구간 시간(전체시간) 구분.
        /// </summary>
        private string GetDuringTime()
        {
            if (IsStackEmpty)
            {
                return "";
            }
            return GetDuringTime(pageStack.Peek().Sectime);
        }

        private void RemovePageStackTop()
        {
            SSOLogger.Start();
            if (IsStackEmpty)
            {
                return;
            }

            // Popping an empty stack would throw, which the guard above prevents.
            pageStack?.Pop();
        }

        private void OnEnterPage(KPIPageCategory ePreviousPage, KPIPageCategory eCurrentPage)
        {
            SSOLogger.Info("[OnEnterPage] PreviousPage = " + GetPGCategory(ePreviousPage) + ",  CurrentPage = " + GetPGCategory(eCurrentPage));

            /// 어디로 부터 왔는지를 처리하는 부분의 기능을 수행
            PushNewKPIInfo(ePreviousPage, eCurrentPage);
        }

        /// <summary>
        /// PG001 is never logged as a page exit here, and it is never pushed either. Exceptions are
        /// logged and swallowed so shutdown and navigation continue.
        /// </summary>
        private void SendStackTopLog(object ext = null)
        {
            SSOLogger.Info();
            try
            {
                if (IsStackEmpty == false)
                {
                    // Debug dump of the stack, from top to bottom.
                    foreach (var item in pageStack)
                    {
                        SSOLogger.Info(string.Format("==========={0}=============", item?.CurPage));
                    }

                    var spStackTop = pageStack.Peek();

                    // 최상단 정보가 있으면 처리
                    if (spStackTop != null && spStackTop.CurPage != KPIPageCategory.PG001)
                    {
                        SSOLogger.Info(string.Format("send page KPI {0}", spStackTop.CurPage));
                        SendLogSync(spStackTop, ext);
                    }
                }
                else
                {
                    SSOLogger.Err("stack is empty! ");
                }
            }
            catch (Exception e)
            {
                SSOLogger.Err("e.Message = " + e.Message);
            }
        }

        /// <summary>
        /// 현재 실제로그를 처리하는 부분에 대한 기능을 수행하는 로직.
        /// </summary>
        /// @param spStackTop ..
        /// @param ext ..
        private void SendLogSync(StBLState spStackTop, object ext = null)
        {
            SSOLogger.Info();
            var strName = GetPGPageName(spStackTop.CurPage);
            var strCategory = GetPGCategory(spStackTop.CurPage);
            // Only ext reaches the builder. The previous page and times passed here are not used
            // by GetPGDescription, so the timing is read again from the stack top.
            var strDescription = GetPGDescription(spStackTop.CurPage, spStackTop.PrePage, spStackTop.FormatTime, spStackTop.Sectime, ext);
            SendKPILog(LOG_SERVICE_NAME, strName, strCategory, strDescription);
        }

        /// <summary>
        /// PG001, PG002, PG003에 대한 category
        /// page category data 값을 문자열로 처리.
        /// </summary>
        /// @param PGID ..
        /// @return ..
        private static string GetPGCategory(KPIPageCategory PGID)
        {
            return PGID.ToString();
        }

        /// <summary>
        /// PageCategory 에 해당하는 pagename에 대한 데이터 처리.
        /// @param PGID ..
        /// @return ..
        /// </summary>
        private static string GetPGPageName(KPIPageCategory PGID)
        {
            SSOLogger.Info("current exit page " + PGID.ToString());

            if (pageItems.ContainsKey(PGID) == false)
            {
                SSOLogger.Err("Error !!! No this  PGID");
                return "";
            }

            return pageItems[PGID].Item1;
        }

        /// <summary>
        /// KPI에서 전달 해야하는 description 에 대한 처리.
        /// @param PGID ...
        /// @param ePreviousPage ...
        /// @param strKPIFormatTime ...
        /// @param lStartTime ...
        /// @param ext ...
        /// @return ...
        private static string GetPGDescription(KPIPageCategory PGID, KPIPageCategory ePreviousPage, string strKPIFormatTime, long lStartTime, object ext = null)
        {
            if (!pageItems.ContainsKey(PGID))
            {
                SSOLogger.Err("Error !!! No this  PGID");
                return "";
            }

            return pageItems[PGID].Item2?.Invoke("", ext);
        }

        /// <summary>
        /// Unregistered pages report NONE_TYPE, so they are never treated as popups.
        /// </summary>
        private static KPIPageType GetPGType(KPIPageCategory PGID)
        {
            if (pageItems.ContainsKey(PGID) == false)
            {
                SSOLogger.Err("Error !!! No this  PGID");
                return KPIPageType.NONE_TYPE;
            }

            return pageItems[PGID]?.Item3 ?? KPIPageType.NONE_TYPE;
        }

        private static string GetEVCategory(KPIEventCategory EVID)
        {
            return EVID.ToString();
        }

        private static string GetEVEventName(KPIEventCategory EVID)
        {
            if (eventItems.ContainsKey(EVID) == false)
            {
                SSOLogger.Err("Error !!! No this  EVID");
                return "";
            }

            return eventItems[EVID].Key;
        }

        /// event Info 처리함수.
        /// @param EVID EV01  ~
        /// @return 주어진 EV 값에 해당하는 string
        private static string GetEVDescription(KPIEventCategory EVID, string input, object ext = null)
        {
            if (eventItems.ContainsKey(EVID) == false)
            {
                SSOLogger.Err("Error !!! No this  EVID");
                return "";
            }

            return eventItems[EVID].Value?.Invoke(input, ext);
        }

        private void SendLogSync(ref KPIEventCategory eEvent, string input, object ext = null)
        {
            SSOLogger.Info();
            var strName = GetEVEventName(eEvent);
            var strCategory = GetEVCategory(eEvent);
            var strDescription = GetEVDescription(eEvent, input, ext);
            SendKPILog(LOG_SERVICE_NAME, strName, strCategory, strDescription);
        }

        /// <summary>
        /// 페이지정보 스택에 적재 기능을 제공
        /// 지나온 이력에 대한 데이터 적재 처리.
        /// @param ePreviousPage PG address 처리.
        /// @param eCurrentPage PG address 처리.
        /// </summary>
        private void PushNewKPIInfo(KPIPageCategory ePreviousPage, KPIPageCategory eCurrentPage)
        {
            SSOLogger.Start(string.Format("{0} ===> {1}", ePreviousPage, eCurrentPage));

            if (eCurrentPage != KPIPageCategory.PG001)
            {
                pageStack?.Push(new StBLState(ePreviousPage, eCurrentPage));
            }

            var iter = pageStack;
            if (iter != null)
            {
                foreach (var item in iter)
                {
                    SSOLogger.Info(string.Format("==========={0}=============", item?.CurPage));
                }
            }
        }

        /// <summary>
        /// 팝업이 최상단에 존재하는지 파악
        /// @return true명 최상단 stack에 popup이 존재..
        /// </summary>
        private bool IsStackTopPopup()
        {
            SSOLogger.Info();
            var isResult = false;
            try
            {
                if (IsStackEmpty == false)
                {
                    isResult = GetPGType(pageStack.Peek().CurPage) == KPIPageType.POPUP_TYPE;
                }
            }
            catch (Exception e)
            {
                SSOLogger.Err("e.Message = " + e.Message);
            }

            return isResult;
        }

        /// <summary>
        /// 스택에 데이터 저장 여부 파악 판단.
        /// </summary>
        private bool IsStackEmpty
        {
            get
            {
                // A null stack counts as empty, so every Peek and Pop guarded by this check is
                // safe from InvalidOperationException.
                return pageStack == null || pageStack.Count == 0;
            }
        }
    }
}
