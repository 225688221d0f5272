/*
 * Reports a flex-move-screen event to the TV logger. SendKPIValues stores the entry source, the
 * view's size and position scaled to pixels, and the content source in static properties.
 * CreateDescription joins those properties into a {key=value;...} string, and SendKPI passes the
 * string to Logger.AddEventLogSync under fixed service, event and category names. Because the
 * values sit in static properties, each call overwrites the previous call's values before building
 * the description.
 */
using System;
using Tizen.TV.Logger;

namespace VisualController
{
    class KPIUtil
    {
        private static readonly string KPI_SERVICE_NAME = "22_ark";
        private static readonly string KPI_EVENT_NAME = "FLEX_MOVE_SCREEN";
        private static readonly string KPI_CATEGORY = "EV101";
        static private string enter_by { set; get; }
        static private string size { set; get; }
        static private string location { set; get; }
        static private string content_source { set; get; }

        public static void SendKPIValues(string enterBy, ViewInfo viewInfo, string contentSource)
        {
            enter_by = enterBy;
            // For example, a view width of 240 and height of 135 become "1920x1080".
            size = string.Format("{0}x{1}", viewInfo.width * DEFINE.PIXEL_UNIT, viewInfo.height * DEFINE.PIXEL_UNIT);
            // For example, a view x of 10 and y of 5 become "80,40".
            location = string.Format("{0},{1}", viewInfo.x * DEFINE.PIXEL_UNIT, viewInfo.y * DEFINE.PIXEL_UNIT);
            content_source = contentSource;
            SendKPI(KPI_EVENT_NAME, KPI_CATEGORY, CreateDescription());
        }

        private static string CreateDescription()
        {
            string description =
                CombineString("enter_by", enter_by) +
                CombineString("size", size) +
                CombineString("location", location) +
                CombineString("content_source", content_source);
            // Each pair ends in ';', so LastIndexOf always finds one, and cutting there drops only
            // the final separator, giving
            // {enter_by=key;size=1920x1080;location=0,0;content_source=tv}.
            description = description.Substring(0, description.LastIndexOf(';'));
            description = "{" + description + "}";
            return description;
        }
        private static string CombineString(string s1, string s2)
        {
            if (!string.IsNullOrEmpty(s2))
                return s1 + "=" + s2 + ";";
            else
            {
                LOG.E(s1 + " is null or empty");
                // A null or empty value still yields its key followed by "= ;", so the description
                // always contains all four keys in the same order.
                return s1 + "= ;";
            }
        }

        /// <summary>
        /// Exceptions are caught and turned into false, so a logging failure never escapes.
        /// SendKPIValues ignores the result.
        /// </summary>
        private static bool SendKPI(string eventName, string category, string description)
        {
            try
            {
                LOG.E($"serviceName : {KPI_SERVICE_NAME}, eventName : {eventName}, category : {category}, description : {description}");
                Logger.AddEventLogSync(KPI_SERVICE_NAME, eventName, category, description);

                return true;
            }
            catch (LoggerException ex)
            {
                LOG.E("LoggerException : " + ex.ToString());
                return false;
            }
            catch (Exception e)
            {
                LOG.E("Exception " + e.ToString());
                return false;
            }
        }
    }
}
