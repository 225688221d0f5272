/*
 * Routes voice-assistant action requests to per-action command objects and sends each command's
 * JSON result back to the assistant. The lifecycle runs in order: PreInitiallizeBixby creates the
 * assistant connection only when the caller matches the configured default assistant,
 * InitiallizeBixby opens the gate for commands, FinalizeBixby closes it again, and Terminate
 * disposes the connection. Every registered action goes to one shared handler, which looks up the
 * command by the request's "actionId" parameter. While the gate is closed, only the open action is
 * executed; every other request is answered with a failure result.
 */
using System;
using System.Collections.Generic;
using System.Text;

using Tizen.Bixby;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.DownloadableApplications;
using Tizen.TV.System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace MSView.Controls.Bixby {
    class BixbyControl {
        const string BIXBY_ACTION_ID_OPEN = "tvLauncher.Open";
        const string BIXBY_ACTION_ID_SCREENSIZE = "tvMultiView.SetScreenSize";
        const string BIXBY_ACTION_ID_SETFULLSCREEN = "tvMultiView.SetFullScreen";
        const string BIXBY_ACTION_ID_SOUNDON = "tvMultiView.SoundOn";
        const string BIXBY_ACTION_ID_CLOSE = "tvLauncher.Close";
        const string BIXBY_ACTION_ID_PIPSCREENPOSITION = "tvMultiView.SetPIPScreenPosition";
        const string BIXBY_ACTION_ID_OPENWITHOTHERSCREEN = "tvMultiView.OpenWithOtherScreenItem";
        const string BIXBY_ACTION_ID_OPENPIPMODE = "tvMultiView.OpenPIPMode";
        const string BIXBY_ACTION_ID_OPENAPPINMULTISCREEN = "tvControlLib.OpenAppInMultiView";
        const string BIXBY_ACTION_ID_SOUND_SETTING = "tvSettings.OpenSoundOutputSettings";
        const string BIXBY_ACTION_ID_MOVE_FOCUS = "tvControlLib.SetFocusInMultiView";
        const string BIXBY_ACTION_ID_MODE_INFO = "tvControlLib.GetCurrentMultiViewModeInfo";
        const string BIXBY_ACTION_ID_TOP_APP_INFO = "tvControlLib.GetTopAppInfoRunningInMultiView";
        
        const string VCONF_KEY_DEFAULT_ASSISTANT_APPID = "db/multi-assistant/default_assistant_appid";

        /// <summary>
        /// Maps each action ID to the command that runs it. It is rebuilt on every CreateBixby, so
        /// registering the same action twice within one creation would make Dictionary.Add throw.
        /// </summary>
        Dictionary<string, BixbyCommandBase> commandList;

        /// <summary>
        /// Taken from the Tizen.Bixby singleton in CreateBixby and set back to null by
        /// DestroyBixby. The event handler and the registration calls use it directly.
        /// </summary>
        Tizen.Bixby.Bixby bixby = null;
        public class BixbyAppInfo
        {
            public string appID { get; set; } = "";
            public string storeID { get; set; } = "";
            public string resourcePath { get; set; } = "";
            public string title { get; set; } = "";
        }

        /// <summary>
        /// Gate read by the event handler. While false, only BIXBY_ACTION_ID_OPEN runs, so the app
        /// can still be launched by voice before InitiallizeBixby.
        /// </summary>
        bool init = false;
        public BixbyControl()
        {
            FSLogger.Error();
        }
        ~BixbyControl()
        {

        }

        bool CreateBixby(string callerId)
        {
            FSLogger.Error("CreateBixby");

            // Refuses to register when the caller is not the configured default assistant. For
            // example, a caller of "org.tizen.voice-client" passes when the setting is empty,
            // because the lookup maps empty to that ID.
            if (callerId != GetCurrentDefaultAssistantAppID()) {
                FSLogger.Error("CallerId and Vconf value \u200B\u200Bare different.");
                return false;
            }

            // Disposes any earlier connection first, so handlers are not left attached to a stale
            // instance.
            if (bixby != null)
            {
                DestroyBixby();
            }
            bixby = Tizen.Bixby.Bixby.Instance;

            // A new map is needed because the earlier commands were registered against the
            // disposed instance.
            commandList = new Dictionary<string, BixbyCommandBase>();

            AddActionExecutionRequestedEventHandler(BIXBY_ACTION_ID_OPEN, new BixbyOpenCommand());
            AddActionExecutionRequestedEventHandler(BIXBY_ACTION_ID_SCREENSIZE, new BixbyScreenSizeCommand());
            AddActionExecutionRequestedEventHandler(BIXBY_ACTION_ID_SETFULLSCREEN, new BixbyFullScreenCommand());
            AddActionExecutionRequestedEventHandler(BIXBY_ACTION_ID_SOUNDON, new BixbySoundOnCommand());
            AddActionExecutionRequestedEventHandler(BIXBY_ACTION_ID_CLOSE, new BixbyCloseCommand());
            AddActionExecutionRequestedEventHandler(BIXBY_ACTION_ID_PIPSCREENPOSITION, new BixbyPIPScreenPositionCommand());
            AddActionExecutionRequestedEventHandler(BIXBY_ACTION_ID_OPENWITHOTHERSCREEN, new BixbyOpenWithOtherScreenCommand());
            AddActionExecutionRequestedEventHandler(BIXBY_ACTION_ID_OPENPIPMODE, new BixbyOpenPIPModeCommand());
            AddActionExecutionRequestedEventHandler(BIXBY_ACTION_ID_OPENAPPINMULTISCREEN, new BixbyOpenInMultiScreenCommand());
            AddActionExecutionRequestedEventHandler(BIXBY_ACTION_ID_SOUND_SETTING, new BixbySoundSettingCommand());
            AddActionExecutionRequestedEventHandler(BIXBY_ACTION_ID_MOVE_FOCUS, new BixbyMoveFocusCommand());
            AddActionExecutionRequestedEventHandler(BIXBY_ACTION_ID_MODE_INFO, new BixbyModeInfoCommand());
            AddActionExecutionRequestedEventHandler(BIXBY_ACTION_ID_TOP_APP_INFO, new BixbyTopAppInfoCommand());

            return true;
        }

        public string GetCurrentDefaultAssistantAppID()
        {
            string assistantId = Vconf.GetString(VCONF_KEY_DEFAULT_ASSISTANT_APPID);
            FSLogger.Info("VCONF_KEY_DEFAULT_ASSISTANT_APPID : " + assistantId);

            // Treats an unset value and the legacy "org.tizen.voice-app" ID the same way: both
            // become "org.tizen.voice-client".
            if ( string.IsNullOrEmpty(assistantId) || assistantId == "org.tizen.voice-app" ) {
                assistantId = "org.tizen.voice-client";
            }
            return assistantId;
        }

        /// <summary>
        /// Every action is bound to the same SBixby_SearchRestaurants handler. That handler picks
        /// the command from commandList, so the handler slot and the map entry must be added
        /// together.
        /// </summary>
        void AddActionExecutionRequestedEventHandler(string action, BixbyCommandBase commnad)
        {
            bixby.ActionExecutionRequestedEventHandler[action]
            = new EventHandler<ActionRequestEventArgs>(SBixby_SearchRestaurants);
            commandList.Add(action, commnad);
        }

        /// <summary>
        /// Safe to call twice: the null check turns a second call into a no-op.
        /// </summary>
        void DestroyBixby()
        {
            FSLogger.Error("DestroyBixby");

            if (bixby != null)
            {
                bixby.Dispose();
                bixby = null;
            }
        }

        /// <summary>
        /// Returns false when the caller ID check in CreateBixby fails. In that case no handlers
        /// are registered.
        /// </summary>
        public bool PreInitiallizeBixby(string callerId)
        {
            FSLogger.Info("PreInitiallizeBixby");
            return CreateBixby(callerId);
        }

        public void InitiallizeBixby()
        {
            FSLogger.Info("InitiallizeBixby");

            init = true;
        }

        public void FinalizeBixby()
        {
            FSLogger.Info("FinalizeBixby");

            init = false;
        }

        public void Terminate()
        {
            FSLogger.Info("Terminate");

            DestroyBixby();
        }

        /// <summary>
        /// Looks the app up by store ID or app ID. When the lookup fails, the returned info keeps
        /// its empty-string defaults rather than returning null.
        /// </summary>
        BixbyAppInfo MakeAppInfo(string appID)
        {
            FSLogger.Error("MakeAppInfo " + appID);
            BixbyAppInfo info = new BixbyAppInfo();
            DownloadableApp item = FSWebApp.GetAppInfoByStoreIdOrAppId(appID);

            if (item != null) {
                info.title = item?.Title;
                info.resourcePath = FSWebApp.GetWasIcon(item, FSWebApp.WasIconType.BASIC);
                info.storeID = item.StoreId;
            }
            else {
                FSLogger.Error("MakeAppInfo FAIL " + appID);
            }

            return info;
        }

        /// <summary>
        /// Shared entry point for every registered action. Each path ends in exactly one
        /// CompleteExecutionRequestHandler call with the request's ActionHandlerKey, which is how
        /// the assistant is answered.
        /// </summary>
        void SBixby_SearchRestaurants(object sender, ActionRequestEventArgs e)
        {

            FSLogger.Error(string.Format("{0}[{1}]]", sender, e.ActionHandlerKey));
            string actionID = e.Parameters?.GetItem<string>("actionId");
            FSLogger.Error("OnEvent : actionId:" + actionID);

            if (!init) {
                FSLogger.Error("MultiView Bixby Module is not init");
                // The open action is allowed through before initialisation, so a voice launch can
                // bring up the view.
                if (actionID != BIXBY_ACTION_ID_OPEN) {
                    bixby.CompleteExecutionRequestHandler(e.ActionHandlerKey, MakeFailureJson().ToString());
                    return;
                }
            }

            string executeResult = "";
            // An action ID with no registered command produces an empty result string, which is
            // still sent back to the assistant.
            if ( commandList.ContainsKey(actionID) ) {
                executeResult = commandList[actionID].Execute(e);
            }

            string resultStr = executeResult.ToString();
            FSLogger.Error(resultStr ?? "");
            bixby.CompleteExecutionRequestHandler(e.ActionHandlerKey, resultStr);
        }

        /// <summary>
        /// Yields the serialised object {"result_code": "FAILURE"}, which is used when the gate
        /// rejects a request.
        /// </summary>
        string MakeFailureJson()
        {
            JObject result = new JObject();

            result.Add("result_code", "FAILURE");

            return result.ToString();
        }
    }
}
