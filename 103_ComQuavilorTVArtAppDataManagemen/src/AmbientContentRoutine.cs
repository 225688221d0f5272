/*
 * Holds one routine: an ordered list of content ids meant for a daily time window. The constructor
 * splits the comma-separated id and attribute strings, parses the "hour:minute" times into
 * separate fields, and builds a localized 12-hour subtitle through TryGet12HourTime.
 * GetNextContentID cycles through ContentIDList and asks DataAPI for each candidate, skipping ids
 * it cannot resolve. GetConvertedSeconds turns the window into seconds from midnight and moves the
 * end into the next day when it falls before the start.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    public class AmbientContentRoutine
    {
        /// <summary>
        /// Unit factors used by GetConvertedSeconds; ADaytoSeconds is added once when the window
        /// crosses midnight.
        /// </summary>
        public const int AMinuteToSeconds = 60;
        public const int AHourToSeconds = 3600;
        public const int ADaytoSeconds = 86400;

        public string RoutineID { get; set; }
        public List<string> ParentAttribute { get; set; }
        public int ParentOrder { get; set; }
        public int Order { get; set; }
        public List<string> ContentIDList { get; set; }
        public string ContentsIDs { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string StartTime { get; set; }
        public int StartTimeHour { get; }
        public int StartTimeMin { get; }
        public string EndTime { get; set; }
        public int EndTimeHour { get; }
        public int EndTimeMin { get; }
        public int Interval { get; set; }
        public string IconPath { get; set; }
        public string Title { get; set; }
        public string Subtitle { get; set; }
        public string PreviewDescrption { get; set; }
        public string State { get; set; }
        public string IconOn { get; set; }
        public string IconOff { get; set; }
        public bool Enable { get; set; }
        public string CreatedDate { get; set; }
        public string LastModifiedDate { get; set; }

        /// <summary>
        /// STime and ETime must be non-null, because ParseTime calls Split on them directly.
        /// </summary>
        public  AmbientContentRoutine(string routineId, string parentAttribute, int parentOrder, int order, string contentIdList, string name,
                                     string des, string STime, string ETime, int interval, string iconPath, string title,
                                     string previewdes, string state, string iconOn, string iconOff)
        {
            RoutineID = routineId;
            // Empty entries are dropped, so "a,,b" becomes [a, b]; a null string gives a null list
            // rather than an empty one.
            ParentAttribute = parentAttribute?.Split(new char[] {','}, StringSplitOptions.RemoveEmptyEntries)?.ToList();
            ParentOrder = parentOrder;
            Order = order;
            ContentIDList = contentIdList?.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries)?.ToList();
            // The unsplit string is kept next to the parsed list, so both can be read.
            ContentsIDs = contentIdList;
            Name = name;
            Description = des;
            ParseTime(STime, out int iStartHour, out int iStartMin);
            StartTime = STime;
            StartTimeHour = iStartHour;
            StartTimeMin = iStartMin;
            ParseTime(ETime, out int iEndHour, out int iEndMin);
            EndTime = ETime;
            EndTimeHour = iEndHour;
            EndTimeMin = iEndMin;
            Interval = interval;
            IconPath = iconPath;
            Title = title;
            string start12, end12;
            // If formatting fails, the raw input such as "22:30" is used as the subtitle text.
            if (!TryGet12HourTime(iStartHour,iStartMin,out start12))
            {
                start12 = STime;
            }
            if (!TryGet12HourTime(iEndHour,iEndMin,out end12))
            {
                end12 = ETime;
            }
            // The resource string receives the start as argument 0 and the end as argument 1.
            Subtitle = string.Format(ArtAppTextResources.Resources.TV_SID_FRAME_MIX_DATE_TO_DATE, start12, end12);
            PreviewDescrption = previewdes;
            State = state;
            IconOn = iconOn;
            IconOff = iconOff;
        }
        
        public object Clone()
        {
            return null;
        }

        /// <summary>
        /// Get the next available content's ContentID
        /// Return null, if there's no content in the list
        /// </summary>
        /// <param name="id">Return the next content id of id. Return first content id, when id is null</param>
        /// <returns></returns>
        public string GetNextContentID(string id = null)
        {
            // Null and empty lists are handled the same way, and no DataAPI call is made.
            if (ContentIDList == null || ContentIDList.Count == 0)
            {
                return null;
            }
            int cur = 0, next = 0;

            if (!string.IsNullOrEmpty(id))
            {
                // An id that is not in the list gives -1, so next becomes 0 and the search starts
                // from the first entry; an id at the last index wraps to 0.
                cur = ContentIDList.FindIndex(x => x == id);
                next = (cur + 1) % ContentIDList.Count;
            }

            string nextID = null;
            // At most Count candidates are tried, each once, wrapping around; if none resolve
            // through DataAPI, nextID stays null. Example: with [a, b, c], id = b and b missing,
            // the order tried is c, a, b.
            for(int ii = 0; ii < ContentIDList.Count; ii++)
            {
                string nextCandidateID = ContentIDList[next];
                if (DataAPI.GetContentItem(out Content nextContent, nextCandidateID))
                {
                    nextID = nextCandidateID;
                    break;
                }
                else
                {
                    ArtLog.E("Subitem[" + nextCandidateID + "] of routine[" +RoutineID + " | " + Name + "] doesn't exist in placement.");
                    next = (next + 1) % ContentIDList.Count;
                }
            }
            ArtLog.E(string.Format("Cur ID : {0} , idx : {1} | Next ID : {2} , idx : {3}", id, cur, nextID, next));

            return nextID;
        }

        public void GetConvertedSeconds(out long startSeconds, out long endSeconds)
        {
            // Example: 22:30 gives 22*3600 + 30*60 = 81000.
            startSeconds = StartTimeHour * AmbientContentRoutine.AHourToSeconds + StartTimeMin * AmbientContentRoutine.AMinuteToSeconds;

            endSeconds = EndTimeHour * AmbientContentRoutine.AHourToSeconds + EndTimeMin * AmbientContentRoutine.AMinuteToSeconds;

            // Example: 22:30 to 06:00 gives start 81000 and end 21600, so end becomes 108000.
            // Equal times are not shifted, which gives a zero-length window.
            if (startSeconds > endSeconds)
            {
                endSeconds += AmbientContentRoutine.ADaytoSeconds; // next day
            }
        }

        public string GetIconOnLocalPath()
        {
            try
            {
                // Only the part after the last "/" is kept. A value with no "/" is used whole,
                // because LastIndexOf returns -1 and +1 gives 0. A null IconOn throws, is logged,
                // and makes the method return string.Empty.
                return Config.Path.DownloadThumbnailContentDirectory +
                IconOn.Substring(IconOn.LastIndexOf("/") + 1);
            }
            catch(Exception ex)
            {
                ArtLog.I(ex.Message);
            }
            return string.Empty;
        }

        private void ParseTime(string timestr, out int hour, out int min)
        {
            hour = 0;
            min = 0;
            // Only the first two colon-separated tokens are read, so "7" gives hour 7 and minute
            // 0, and extra tokens are ignored.
            string[] tokens = timestr.Split(new char[] { ':' });
            NumericUtil.TryParse(tokens[0], out hour);

            if (tokens.Length > 1)
            {
                NumericUtil.TryParse(tokens[1], out min);
            }
        }

        /// <summary>
        /// Returns false and a null time only when building the text throws, for example on a
        /// malformed format resource.
        /// </summary>
        private bool TryGet12HourTime(int hour, int min, out string time)
        {
            //we use bracket for changing this code to multi-language
            int hour12 = 12;
            if(hour > 0)
            {
                // Example: 0 maps to 12, 12 stays 12, 13 becomes 1 and 23 becomes 11.
                hour12 = hour % 12 == 0 ? 12 : hour % 12;
            }

            try
            {
                // Minutes are padded to two digits, so 7:05 is never written as 7:5.
                var strTime = hour12.ToString() + ":" + min.ToString("D2");
                // Hours 0 to 11 use the AM resource and 12 and above use PM, so 12:00 is shown as
                // 12 PM and 0:00 as 12 AM.
                var bracket = hour < 12 ? ArtAppTextResources.Resources.TV_SID_AMBIENT_MIX_AM
                    : ArtAppTextResources.Resources.TV_SID_AMBIENT_MIX_PM;
                time = string.Format(bracket , strTime);
                ArtLog.I(string.Format("[Input] H : {0} , M : {1} | [Output]  time : {2}", hour, min, time));
            }
            catch (Exception ex)
            {
                ArtLog.E(ex.ToString());
                time = null;
                return false;
            }
            return true;
        }
    }
}
