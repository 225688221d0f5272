/*
 * Registers one handler with ServiceManager for each wizard page-control command name and, on each
 * call, parses the optional JSON text under WizardPageControl.PARAM and calls the matching method
 * of the current page-control listener. Initialize must run first: it stores the listener and
 * registers the commands, and later calls only swap the listener. terminate_wizard is served
 * before the listener check, so it exits the application even with no listener set.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.TV.Service.Wizard.Core
{
    /// <summary>
    /// Receives the page-control services that WizardPageControl invokes (its arguments are the
    /// JSON under "param") and hands each to the page-control listener; "terminate_wizard" ends the
    /// application.
    /// </summary>
    internal sealed class WizardCommandManager : Singleton<WizardCommandManager>, IHandleService
    {
        /// <summary>
        /// Handled here directly rather than by the page-control listener.
        /// </summary>
        internal const string TERMINATE_WIZARD = "terminate_wizard";

        /// <summary>
        /// Replaced by every Initialize call; while null, every command except terminate_wizard is
        /// logged as an error and dropped.
        /// </summary>
        private IWizardPageControlListener listener = null;
        /// <summary>
        /// One registration result per command; a non-empty list marks the commands as already
        /// registered.
        /// </summary>
        private readonly List<object> handles = new List<object>();

        public void Initialize(IWizardPageControlListener pageControlListener)
        {
            listener = pageControlListener;
            // A second Initialize only changes the listener, so commands are never registered
            // twice.
            if (handles.Count > 0)
            {
                return;
            }

            string[] commands =
            {
                WizardPageControl.GOTO_NEXT_PAGE, WizardPageControl.GOTO_PREV_PAGE, WizardPageControl.GOTO_START_PAGE,
                WizardPageControl.GOTO_SPECIFIC_PAGE, WizardPageControl.EXIT_APP, WizardPageControl.RESTRUCT_ORDERED_PAGE,
                WizardPageControl.CONTROL_OBJECT, WizardPageControl.CONTROL_BGM, WizardPageControl.SEND_KPI,
                WizardPageControl.SEND_MESSAGE, WizardPageControl.SEND_MESSAGE_TO_MOBILE,
                WizardPageControl.SET_PAUSE_EXIT_STATUS, TERMINATE_WIZARD,
            };
            foreach (string command in commands)
            {
                // All commands share this object as handler and are told apart in OnCommand by
                // name.
                handles.Add(Singleton<ServiceManager>.GetInstance().RegisterCommand(command, "wizard page control", this));
            }
        }

        public void OnCommand(string command, Dictionary<string, string> values, ServiceManager.ReplyCallback callback = null)
        {
            FSLogger.Info("command : " + command);
            string paramText;
            // A missing or empty param value gives an empty object, while text that is not a JSON
            // object makes JObject.Parse throw before any command is served.
            JObject param = (values != null && values.TryGetValue(WizardPageControl.PARAM, out paramText) && !string.IsNullOrEmpty(paramText))
                ? JObject.Parse(paramText) : new JObject();

            if (command == TERMINATE_WIZARD)
            {
                Tizen.Applications.Application.Current?.Exit();
                return;
            }
            if (listener == null)
            {
                FSLogger.Error("no page control listener");
                return;
            }

            // A registered command with no case here (terminate_wizard aside) is ignored without
            // logging.
            switch (command)
            {
                case WizardPageControl.GOTO_NEXT_PAGE:
                    listener.GotoNextPage();
                    break;
                case WizardPageControl.GOTO_PREV_PAGE:
                    listener.GotoPrevPage();
                    break;
                case WizardPageControl.GOTO_START_PAGE:
                    listener.GotoStartPage();
                    break;
                case WizardPageControl.GOTO_SPECIFIC_PAGE:
                    // Example: param text {"targetPageName":"Home"} calls
                    // GotoSpecificPage("Home"); without the key the cast gives null.
                    listener.GotoSpecificPage((string)param["targetPageName"]);
                    break;
                case WizardPageControl.EXIT_APP:
                    listener.ExitApp();
                    break;
                case WizardPageControl.RESTRUCT_ORDERED_PAGE:
                    listener.RestructOrderedPage();
                    break;
                case WizardPageControl.CONTROL_OBJECT:
                    // obj and control must be present as integers for the casts to enums to
                    // succeed; a missing custom becomes an empty string.
                    listener.ControlObject((Components)(int)param["obj"], (ComponentControls)(int)param["control"], (string)param["custom"] ?? "");
                    break;
                case WizardPageControl.CONTROL_BGM:
                    // The integer in control is cast to BGMControls; no range check is made.
                    listener.ControlBGM((BGMControls)(int)param["control"]);
                    break;
                case WizardPageControl.SEND_KPI:
                    listener.SendKPILog((string)param["message"]);
                    break;
                case WizardPageControl.SEND_MESSAGE:
                    // Only this command passes the reply callback on, so only SendPageMessage can
                    // answer the caller.
                    listener.SendPageMessage((string)param["from"], (string)param["dest"], (string)param["message"], callback);
                    break;
                case WizardPageControl.SEND_MESSAGE_TO_MOBILE:
                    listener.SendMessageToMobile((string)param["message"]);
                    break;
                case WizardPageControl.SET_PAUSE_EXIT_STATUS:
                    // status is read as an integer and cast to PauseTerminationTypes.
                    listener.SetPauseExitStatus((PauseTerminationTypes)(int)param["status"]);
                    break;
            }
        }
    }
}
