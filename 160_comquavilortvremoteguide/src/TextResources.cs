/*
 * Turns string IDs into localized text through the generated `TextRemoteGuide` resources, using
 * the resource class's current culture. The fixed-text properties read their resource on every
 * access. `TranslateSID(string)` is the base lookup. The `SIDDef` overload uses it to translate a
 * format and its arguments, and `TranslateSIDConfig` picks the first entry whose condition holds
 * and passes it to that overload.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using TextRemoteGuide;
using Tizen.TV.Application.Utility;


namespace com.quavilor.tv.remoteguide {

    public class TextResources
    {
        // sid of | base on index ui 2023 2.0
        public static string TITLE_FIRST_PAGE_SID = "TV_SID_REMOTEKEY_CASEP_GET_KNOW_SC_KR_2022";

        public static List<string> CATEGORY_TITLE = new List<string>();

        public static string HEADER_PREVIOUS {get { return Resources.COM_SID_PREVIOUS; }}

        public static string HEADER_NEXT {get { return Resources.COM_SID_NEXT; }}

        public static string BUTTON_MORE_FEATURE {get { return Resources.TV_SID_REMOTEKEY_CBAPR_MORE_FEATURE; }}

        public static string BUTTON_GOT_IT {get { return Resources.TV_SID_ASSISTANT_CAMAR_GOT_IT; }}

        public static string BUTTON_CLOSE {get { return Resources.COM_SID_CLOSE; }}

        public static string TTS_FIRST_ENTRY {get { return Resources.COM_SID_REMOTE_CONTROL_GUIDE; }}
        public static string TTS_PRESS_RETURN_BUTTON_TO_CLOSE {get { return Resources.TV_SID_REMOTEKEY_CBSEP_PRESS_RETURN_BUTTON_CLOSE; }}
        /// <summary>
        /// Two translated sentences joined by a comma, rebuilt on every read.
        /// </summary>
        public static string TTS_INDEX_FIRST_ENTRY_PREFIX {get { return TTS_FIRST_ENTRY + "," + Resources.TV_SID_REMOTEKEY_CBSEP_PRESS_SELECT_BUTTON_CHECK_OUT; }}
        public static string TTS_INDEX_PREFIX {get { return TTS_PRESS_RETURN_BUTTON_TO_CLOSE + "," + Resources.TV_SID_REMOTEKEY_CBSEP_PRESS_SELECT_BUTTON_CHECK_OUT; }}

        public static string TTS_BUTTON {get { return Resources.COM_TV_SID_BUTTON; }}
        public static string TTS_GO_BACK {get { return Resources.TV_SID_REMOTEKEY_CASEP_PLZ_L_BTN_TO_GO_BACK; }}
        public static string TTS_GO_NEXT {get { return Resources.TV_SID_REMOTEKEY_CASEP_PLZ_R_BTN_TO_GO_NEXT; }}
        public static string TTS_GOOD_JOB {get { return Resources.TV_SID_HEALTH_CAAUG_GOOD_JOB_KR_CASEP; }}

        public static string TranslateSID(string SID)
        {
            // Null or empty input gives an empty string, with no lookup.
            if (string.IsNullOrEmpty(SID))
            {
                return "";
            }

            string result = global::TextRemoteGuide.Resources.ResourceManager.GetString(SID, global::TextRemoteGuide.Resources.Culture);
            if (string.IsNullOrEmpty(result))
            {
                // A missing ID returns the ID itself, so untranslated keys appear as their raw
                // names.
                Logger.Error("SID " + SID + " not found. Return original string.");
                return SID;
            }

            Logger.Info("Trans: " + SID + " => " + result);
            return result;
        }

        public static string TranslateSID(SIDDef config)
        {
            if (config == null)
            {
                Logger.Error("Empty config.");
                return "";
            }

            // The format is itself an ID and is translated first. Without arguments, the
            // translated format is returned as is.
            string format = TranslateSID(config.Format);
            if (config.Args == null)
            {
                return format;
            }

            // `Select` is lazy, so the arguments are actually translated inside the `try`, when
            // `ToArray` runs.
            var translatedArgs = config.Args.Select(SID => TranslateSID(SID));
            try
            {
                string result = string.Format(format, translatedArgs.ToArray());
                Logger.Info("=>" + result);
                return result;
            }
            catch(Exception e)
            {
                // If, for example, the format holds `{0}` and `{1}` but only one argument is
                // given, formatting throws. The translated format is then returned with its
                // placeholders still in it.
                Logger.Error(e.ToString());
                // return original string as default
                return format;
            }
        }

        public static string TranslateSIDConfig(List<SIDDef> config)
        {
            if (config == null)
            {
                Logger.Error("Empty config");
                return "";
            }
            
            // List order matters: the first item whose condition passes wins, and if none pass the
            // result is an empty string.
            foreach (var item in config)
            {
                if (Utils.CheckConditions(item.Condition))
                {
                    return TranslateSID(item);
                }
            }

            return "";
        }
    }
}
