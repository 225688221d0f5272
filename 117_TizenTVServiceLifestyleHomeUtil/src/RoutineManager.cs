/*
 * Models a scheduled routine with a daily start and end time and a list of related content items,
 * each an id plus an icon path. The schedule fields are private and set only through the
 * constructor. GetConvertedSeconds turns them into second offsets from midnight and moves the end
 * past midnight when the window crosses the day boundary.
 */
using System.Collections.Generic;

namespace Tizen.TV.Service.LifestyleHome.Util
{
    public class RoutineRelatedContent
    {
        public RoutineRelatedContent(string contentID, string contentIconPath)
        {
            ContentID = contentID;
            ContentIconPath = contentIconPath;
        }
        public string ContentID { get; set; }
        public string ContentIconPath { get; set; }
    }

    public class Routine
    {
        public const int AMinuteToSeconds = 60;
        public const int AHourToSeconds = 3600;
        public const int ADaytoSeconds = 86400;

        public Routine(string routineID, string routineName, RoutineType type, bool enable,
            int startTimeHour, int startTimeMin, int endTimeHour, int endTimeMin, 
            int interval, string iconPath, string previewDescription,
            string description, List<RoutineRelatedContent> relatedContentList)
        {
            RoutineID = routineID;
            RoutineName = routineName;
            Type = type;
            Enable = enable;
            StartTimeHour = startTimeHour;
            StartTimeMin = startTimeMin;
            EndTimeHour = endTimeHour;
            EndTimeMin = endTimeMin;
            Interval = interval;
            IconPath = iconPath;
            PreviewDescription = previewDescription;
            Description = description;
            RelatedContentList = relatedContentList;
        }

        public string RoutineID { get; set; }
        public string RoutineName { get; set; }
        public bool Enable { get; set; }
        public string IconPath { get; set; }
        public string PreviewDescription { get; set; }
        public List<RoutineRelatedContent> RelatedContentList { get; set; }

        private RoutineType Type { get; set; }
        private int StartTimeHour { get; set; }
        private int StartTimeMin { get; set; }
        private int EndTimeHour { get; set; }
        private int EndTimeMin { get; set; }
        private int Interval { get; set; }
        private string Description { get; set; }

        public void GetConvertedSeconds(out long startSeconds, out long endSeconds)
        {
            // The L suffixes make the multiplication long, so large hour values cannot overflow
            // int arithmetic.
            startSeconds = (StartTimeHour * 3600L) + (StartTimeMin * 60L);
            endSeconds = (EndTimeHour * 3600L) + (EndTimeMin * 60L);

            // Example: 22:30 to 06:00 gives a start of 81000 and an end of 21600; because the
            // start is later, the end becomes 108000. Equal times are not wrapped and give a
            // zero-length window.
            if (startSeconds > endSeconds)
            {
                endSeconds += Routine.ADaytoSeconds;
            }
        }
    }
}
