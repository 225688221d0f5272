/*
 * Tracks one fullscreen or preview content play and sends its duration as a CONTENT_PLAY KPI
 * record. StartFullScreenPlay stores the request and start time and derives the entity, matte and
 * content-type values. Callers then set previous page, action info, voice ID, ExitBy and
 * NextStatus. SendKPILog fills in missing action info, finds the group tag and slideshow state,
 * maps the exit and next-status enums to strings, checks the duration and sends through
 * SendTVKPILog. The start time also serves as the play-started flag: a default value means no play
 * is in progress, and ClearData restores it.
 */
using System;
using System.Collections.Generic;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    public class KPIEV902 : IKPIEvent
    {
        private readonly string CATEGORY = "EV902";
        private readonly string EVENT = "CONTENT_PLAY";
        /// <summary>
        /// Requesters without an entry here leave ExitBy unchanged in SetContentExitByRequester.
        /// </summary>
        private readonly Dictionary<FullScreenRequester, KPILogUtil.ExitBy> requesterToExitBy = new Dictionary<FullScreenRequester, KPILogUtil.ExitBy>()
        {
            [FullScreenRequester.mobile] = KPILogUtil.ExitBy.Mobile,
            [FullScreenRequester.bixby] = KPILogUtil.ExitBy.Voice,
            [FullScreenRequester.detail] = KPILogUtil.ExitBy.Detail,
            [FullScreenRequester.quickinfo] = KPILogUtil.ExitBy.QuickInfo
        };

        private RequestFullScreen currentFullScreenInfo = null;
        private string pp = null;
        private string entity_id = null;
        private string action_info = null;
        private string content_type = null;
        private string mat_type = null;
        private string mat_col = null;
        private string exit_by = null;
        private string next_status = null;
        private string voice_id = null;
        /// <summary>
        /// ClearData does not reset this, so it keeps the last non-slide action across sends, and
        /// slide-next plays report the action that began the run.
        /// </summary>
        private string original_action_info = null;

        /// <summary>
        /// default(DateTime) means no play has started; SendKPILog refuses to send in that state.
        /// </summary>
        private DateTime starttime = new DateTime();

        /// <summary>
        /// ExitBy and NextStatus are auto-properties that ClearData leaves alone, so they carry
        /// over until set again.
        /// </summary>
        public KPILogUtil.ExitBy ExitBy { get; set; }
        public KPILogUtil.NextStatus NextStatus { get; set; }

        public string PreviousPage { get { return pp; } set { pp = value; } }
        public string ActionInfo { get { return action_info; } set { action_info = value; } }
        public string VoiceId { set { voice_id = value; } }

        /// <summary>
        /// This function must be called before start displaying.
        /// (When battery fully discharged, current time(DateTime.Now) can be invalid after power restored.)
        /// </summary>
        public void UpdateInvalidCurrentTime()
        {
            ArtLog.E(string.Format("starttime : {0}, {1}", starttime, DateTime.Now));

            // Only a play that has started is corrected. A start year 51 or more years before the
            // current year is treated as invalid, and the start moves to now, so the measured
            // duration restarts from this call.
            if (starttime != default(DateTime))
            {
                var now = DateTime.Now;
                if (now.Year - starttime.Year > 50)
                {
                    ArtLog.E("chage starttime to valid network current time");
                    starttime = DateTime.Now;
                }
            }
        }

        public void StartFullScreenPlay(RequestFullScreen fullScreenInfo)
        {
            // A null request or null content leaves all earlier state untouched, including any
            // start time.
            if (fullScreenInfo == null || fullScreenInfo.Content == null)
            {
                ArtLog.E("Invalid parameter");
                return;
            }

            starttime = DateTime.Now;
            // Keeps the Clone() result instead of the caller's reference; SendKPILog reads type,
            // requester, category and content from it.
            currentFullScreenInfo = (RequestFullScreen)fullScreenInfo.Clone();

            SetKPIInfo();
        }

        private void SetKPIInfo()
        {
            entity_id = currentFullScreenInfo.Content.ContentID;
            // Ambient content gets no matte lookup, so mat_type and mat_col keep their earlier
            // values, which are null after ClearData.
            if (!currentFullScreenInfo.Content.IsAmbientContentType())
            {
                // Portrait panels use the portrait matte type.
                var matte = PanelInfo.IsPortraitMode() ? currentFullScreenInfo.Content.PortraitMatteType : currentFullScreenInfo.Content.MatteType;
                MatteInfo matteInfo;
                MatteControl.Instance.GetMatteInfo(matte, out matteInfo);
                mat_type = matteInfo.MatteTypeStr;
                mat_col = matteInfo.MatteColorStr;
            }
            // A content type missing from DicContentType sets content_type to null through the out
            // parameter.
            KPILogUtil.DicContentType.TryGetValue(KPILogUtil.GetContentType(currentFullScreenInfo.Content), out content_type);
        }

        public void SendKPILog(KPIServiceType type)
        {
            ArtLog.E(string.Format("starttime : {0}, {1}", starttime, DateTime.Now));

            if (starttime == default(DateTime))
            {
                ArtLog.E("FullScreenPlay is not started yet");
                return;
            }

            try
            {
                // Log keeping
                string kp = pp;
                string ei = entity_id;
                string ai = action_info;
                string mt = mat_type;
                string mc = mat_col;
                string vi = voice_id;
                string ct = content_type;
                var st = starttime;

                // check valid parameters
                if (string.IsNullOrEmpty(ai))
                {
                    if (currentFullScreenInfo.Type == RequestFullScreenType.SlideShow)
                    {
                        ai = ActionInfoType.SlideNext;
                    }
                    else if (currentFullScreenInfo.Requester == FullScreenRequester.mobile)
                    {
                        ai = ActionInfoType.Mobile;
                    }
                    else
                    {
                        ai = ActionInfoType.ArtApp;
                    }
                }

                // slide_next is never stored here, so a run of slides reports the action that
                // started it.
                if(ai != ActionInfoType.SlideNext)
                {
                    original_action_info = ai;
                }

                string appver = KPILogUtil.GetAppVersionString();

                // cp records the page kind, Preview or Fullscreen.
                string cp = currentFullScreenInfo.IsPreviewType() ? "Preview" : "Fullscreen";

                string gid = string.Empty;
                string slide_off = "N";
                string mem_status = KPILogUtil.GetMembershipKPIString();
                string rot = KPILogUtil.GetRotateKPIString();

                // Outside Frame mode, the group tag is the request's category ID. The default
                // category is looked up only when both that ID and the content ID are empty, and a
                // null result becomes an empty string. Frame mode reads the tag from KPILogUtil
                // instead.
                if (SystemInfoUtil.LifeStyleType != LifeStyleTypes.Frame)
                {
                    var promotionCategoryId = currentFullScreenInfo.Category?.CategoryID;
                    var promotionContentId = currentFullScreenInfo.Content.ContentID;
                    Category defaultCategory;
                    if (string.IsNullOrEmpty(promotionCategoryId)
                        && string.IsNullOrEmpty(promotionContentId)
                        && DataCategory.Instance.GetDefaultCategory(out defaultCategory, promotionContentId, false))
                    {
                        promotionCategoryId = defaultCategory.CategoryID;
                    }
                    gid = promotionCategoryId ?? string.Empty;
                }
                else
                {
                    gid = KPILogUtil.GetPreviousGroupTagAddLastGroupTag();
                }

                SaveFullScreen saveFullScreen;
                bool actualSlideShowMade;
                // Display_all is "Y" only when a saved fullscreen state is valid and is of
                // slideshow type.
                if (DataFullScreen.Instance.GetValidFullScreenInfo(out saveFullScreen, out actualSlideShowMade) && saveFullScreen.Type == SaveFullScreenType.SlideShow)
                {
                    slide_off = "Y";
                }

                // Both enums must map to strings. If either lookup fails, the method returns
                // before ClearData, so the play stays open for another send.
                if (!(KPILogUtil.DicExitBy.TryGetValue(ExitBy, out exit_by))
                    || !(KPILogUtil.DicNextStatus.TryGetValue(NextStatus, out next_status)))
                {
                    ArtLog.E(string.Format("wrong parameter, exit_by[ENUM:{0},STRING:{1}], next_status[ENUM:{2},STRING:{3}]",
                                                                                ExitBy, exit_by, NextStatus, next_status));
                    return;
                }

                // calculate
                if (st == default(DateTime))
                {
                    ArtLog.E("Starttime value reset");
                    return;
                }

                // F0 rounds to whole seconds, so a 125.4 s span is written as "125".
                var duration = DateTime.Now - st;
                string du = duration.TotalSeconds.ToString("F0");

                // A zero or negative span, or a start 51 or more years before now, is dropped: the
                // state is cleared and nothing is sent.
                if (duration.CompareTo(TimeSpan.Zero) <= 0 || (DateTime.Now.Year - st.Year) > 50)
                {
                    ArtLog.E("Duration value is invalid " + du);
                    ClearData();
                    return;
                }

                // send kpi
                string data = "{appver=" + appver + ";pp=" + kp + ";cp=" + cp + ";mem_status=" + mem_status + ";entity_id=" + ei + ";action_info=" + ai +
                                            ";duration=" + du + ";mat_type=" + mt + ";mat_col=" + mc + ";Display_all=" + slide_off + ";exit_by=" + exit_by +
                                            ";next_status=" + next_status + ";voice_id=" + vi + ";rot=" + rot + ";previous_group_tag=" + gid +
                                            ";content_type=" + ct + ";original_action_info=" + original_action_info + "}";

                KPILogUtil.Instance.SendTVKPILog(type, EVENT, CATEGORY, data);
            }
            catch (Exception e)
            {
                ArtLog.E(e.ToString());
            }

            // Reached after a send or a caught exception; the early returns above skip it.
            ClearData();
        }

        public void SetContentExitByRequester(FullScreenRequester type)
        {
            KPILogUtil.ExitBy eb;
            if (requesterToExitBy.TryGetValue(type, out eb))
            {
                ExitBy = eb;
            }
        }

        /// <summary>
        /// Resets the per-play fields; content_type, original_action_info, ExitBy and NextStatus
        /// are kept.
        /// </summary>
        private void ClearData()
        {
            currentFullScreenInfo = null;
            pp = null;
            entity_id = null;
            action_info = null;
            mat_type = null;
            mat_col = null;
            exit_by = null;
            next_status = null;
            voice_id = null;
            starttime = default(DateTime);
        }

        /// <summary>
        /// These strings are the values written to action_info; SendKPILog treats only SlideNext
        /// specially.
        /// </summary>
        public class ActionInfoType
        {
            public const string Power = "power";
            public const string Sensor = "sensor";
            public const string ArtBoot = "artboot";
            public const string ArtApp = "Art app";
            public const string Mobile = "mobile";
            public const string SlideNext = "slide_next";
        }
    }
}
