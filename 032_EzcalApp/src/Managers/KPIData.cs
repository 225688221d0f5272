/*
 * Builds the event name, category and description strings for two KPI events, content-in and
 * content-out. Callers fill the CONTENT_IN or CONTENT_OUT object, then call GetEventInformation
 * with the event type. Descriptions have the form "{key=value;key=value}", with the last semicolon
 * removed. The content-out description gains a time field only on LFD devices.
 */
using System;
using Tizen.TV.Service.CoBA.Common;

namespace EzcalApp.Managers
{
    public class KPIData
    {
        public enum KPI_EXIT_BY
        {
            Original,
            calibrated
        }

        public enum KPI_MODE_STATUS
        {
            basic,
            professional,
            custom_set,
            custom_measure
        }

        public enum TcNameType
        {
            CONTENT_IN,
            CONTENT_OUT,
            NONE
        }

        public TcNameType TcName = TcNameType.NONE; 

        public class EV100_CONTENT_IN
        {
            public string enter_by { get; set; } = string.Empty;
        }

        public class EV101_CONTENT_OUT
        {
            public string exit_by { get; set; } = string.Empty;
            public string mode_status { get; set; } = string.Empty;
            public string time { get; set; } = string.Empty;

        }

        public EV100_CONTENT_IN CONTENT_IN;
        public EV101_CONTENT_OUT CONTENT_OUT;


        /// <summary>
        /// Formats one pair. For example, ("exit_by", "calibrated") gives "exit_by=calibrated;". A
        /// null or empty value is logged and gives "exit_by= ;", so the key is never dropped.
        /// </summary>
        private string CombineString(string s1, string s2)
        {
            if (!string.IsNullOrEmpty(s2))
            {
                return s1 + "=" + s2 + ";";
            }
            else
            {
                FSLogger.Error($"{s1} is null or empty");
                return s1 + "= ;";
            }
        }

        /// <summary>
        /// CONTENT_IN must be set before this runs. With enter_by "menu", the text goes from
        /// "enter_by=menu;" to "enter_by=menu" and then to "{enter_by=menu}".
        /// </summary>
        private void GetContentInDescription(out string desc)
        {
            desc = CombineString("enter_by", CONTENT_IN.enter_by);
            desc = desc.Substring(0, desc.LastIndexOf(';'));
            desc = "{" + desc + "}";
        }

        /// <summary>
        /// Requires CONTENT_OUT to be set. Every pair ends in ';', so cutting at the last ';' only
        /// removes the final separator. For example, "exit_by=calibrated;mode_status=basic;"
        /// becomes "{exit_by=calibrated;mode_status=basic}".
        /// </summary>
        private void GetContentOutDescription(out string desc, bool isLFD)
        {
            if (isLFD)
            {
                desc = CombineString("exit_by", CONTENT_OUT.exit_by) + CombineString("mode_status", CONTENT_OUT.mode_status) + CombineString("time", CONTENT_OUT.time);
            }
            else
            {
                desc = CombineString("exit_by", CONTENT_OUT.exit_by) + CombineString("mode_status", CONTENT_OUT.mode_status);
            }
            desc = desc.Substring(0, desc.LastIndexOf(';'));
            desc = "{" + desc + "}";
        }

        /// <summary>
        /// The tcName argument chooses the event, not the TcName field. CONTENT_IN maps to category
        /// EV100 and CONTENT_OUT to EV101. Any other value returns "NONE" for both name and
        /// category with an empty description.
        /// </summary>
        public void GetEventInformation(TcNameType tcName, out string eventName, out string category, out string desc)
        {
            desc = string.Empty;
            switch (tcName)
            {
                case TcNameType.CONTENT_IN:
                    eventName = "CONTENT_IN";
                    category = "EV100";
                    GetContentInDescription(out desc);
                    break;
                case TcNameType.CONTENT_OUT:
                    eventName = "CONTENT_OUT";
                    category = "EV101";
                    GetContentOutDescription(out desc,BasicInfoManager.GetInstance().IsLFD());
                    break;
                default:
                    eventName = "NONE";
                    category = "NONE";
                    desc = "";
                    break;
            }
        }


    }
}
