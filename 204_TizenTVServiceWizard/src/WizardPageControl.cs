/*
 * Lets pages drive the wizard by sending named commands to the ServiceManager singleton instead of
 * calling the wizard managers directly. Each helper maps to one command constant. Navigation
 * commands send no parameters, while the others pack their arguments into a JSON object whose text
 * goes under the single "param" key. Enum arguments are written as their integer values, so the
 * receiver gets numbers, not names.
 */
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.TV.Service.Wizard
{
    public class WizardPageControl
    {
        /// <summary>
        /// Each string is passed unchanged as the service name to InvokeService.
        /// </summary>
        internal const string GOTO_NEXT_PAGE = "go_to_next_page";
        internal const string GOTO_PREV_PAGE = "go_to_prev_page";
        internal const string GOTO_START_PAGE = "go_to_start_page";
        internal const string GOTO_SPECIFIC_PAGE = "go_to_specific_page";
        internal const string EXIT_APP = "exit_app";
        internal const string RESTRUCT_ORDERED_PAGE = "restruct_ordered_page";
        internal const string CONTROL_OBJECT = "control_object";
        internal const string CONTROL_BGM = "control_bgm";
        internal const string SEND_KPI = "send_kpi";
        internal const string SEND_MESSAGE = "send_message";
        internal const string SEND_MESSAGE_TO_MOBILE = "send_message_to_mobile";
        internal const string SET_PAUSE_EXIT_STATUS = "set_pause_exit_status";
        /// <summary>
        /// Every command with parameters uses this one key, with all fields nested inside its JSON
        /// text rather than stored as separate dictionary entries.
        /// </summary>
        internal const string PARAM = "param";

        public static void GotoNextPage()
        {
            // Commands that need no arguments pass null instead of an empty dictionary.
            Singleton<ServiceManager>.GetInstance().InvokeService(GOTO_NEXT_PAGE, null);
        }

        public static void GotoPrevPage()
        {
            Singleton<ServiceManager>.GetInstance().InvokeService(GOTO_PREV_PAGE, null);
        }

        public static void GotoSpecificPage(string targetPageName)
        {
            Dictionary<string, string> param = new Dictionary<string, string>();
            JObject obj = new JObject();
            // For a target "Network", the dictionary holds one entry: param mapped to the JSON
            // text of {"targetPageName": "Network"}.
            obj.Add("targetPageName", targetPageName);
            param.Add(PARAM, obj.ToString());

            Singleton<ServiceManager>.GetInstance().InvokeService(GOTO_SPECIFIC_PAGE, param);
        }

        public static void GotoStartPage()
        {
            Singleton<ServiceManager>.GetInstance().InvokeService(GOTO_START_PAGE, null);
        }

        public static void ExitApp()
        {
            Singleton<ServiceManager>.GetInstance().InvokeService(EXIT_APP, null);
        }

        public static void RestructOrderedPage()
        {
            Singleton<ServiceManager>.GetInstance().InvokeService(RESTRUCT_ORDERED_PAGE, null);
        }

        public static void ControlObject(Components obj, ComponentControls control, string custom = "")
        {
            // The log shows the enum names, while the JSON below carries only their integer
            // values.
            FSLogger.Info(string.Format("obj:{0}, control:{1}, custom:{2}", obj, control, custom));
            Dictionary<string, string> param = new Dictionary<string, string>();
            JObject json = new JObject();
            json.Add("obj", (int)obj);
            json.Add("control", (int)control);
            // Because custom defaults to an empty string, the field is present in the JSON even
            // when the caller omits it.
            json.Add("custom", custom);
            param.Add(PARAM, json.ToString());

            Singleton<ServiceManager>.GetInstance().InvokeService(CONTROL_OBJECT, param);
        }

        public static void ControlBGM(BGMControls control)
        {
            Dictionary<string, string> param = new Dictionary<string, string>();
            JObject json = new JObject();
            json.Add("control", (int)control);
            param.Add(PARAM, json.ToString());

            Singleton<ServiceManager>.GetInstance().InvokeService(CONTROL_BGM, param);
        }

        public static void SendKPILog(string message)
        {
            Dictionary<string, string> param = new Dictionary<string, string>();
            JObject json = new JObject();
            json.Add("message", message);
            param.Add(PARAM, json.ToString());

            Singleton<ServiceManager>.GetInstance().InvokeService(SEND_KPI, param);
        }

        public static void SendPageMessage(string from, string dest, string message, ServiceManager.ReplyCallback callback = null)
        {
            Dictionary<string, string> param = new Dictionary<string, string>();
            JObject json = new JObject();
            json.Add("from", from);
            json.Add("dest", dest);
            json.Add("message", message);
            param.Add(PARAM, json.ToString());

            // This is the only helper that forwards a reply callback; all the others pass none.
            Singleton<ServiceManager>.GetInstance().InvokeService(SEND_MESSAGE, param, callback);
        }

        public static void SendMessageToMobile(string message)
        {
            Dictionary<string, string> param = new Dictionary<string, string>();
            JObject json = new JObject();
            json.Add("message", message);
            param.Add(PARAM, json.ToString());

            Singleton<ServiceManager>.GetInstance().InvokeService(SEND_MESSAGE_TO_MOBILE, param);
        }

        public static void SetPauseExitStatus(PauseTerminationTypes status)
        {
            Dictionary<string, string> param = new Dictionary<string, string>();
            JObject json = new JObject();
            // Sent as the enum's integer value under "status".
            json.Add("status", (int)status);
            param.Add(PARAM, json.ToString());

            Singleton<ServiceManager>.GetInstance().InvokeService(SET_PAUSE_EXIT_STATUS, param);
        }
    }

}
