/*
 * Connects the app to Bixby voice actions as a singleton. Construction registers a state-request
 * handler and a handler for the "tvLauncher.Open" action. When that action arrives, the app window
 * is activated and Bixby gets a JSON reply carrying the request's handler key. Close removes the
 * action handler and disposes the Bixby proxy.
 */
using System;
using Tizen.TV.Service.CoBA.Common;
using Tizen.Bixby;
using Tizen.NUI;
using Newtonsoft.Json.Linq;

namespace Tizen.Tv.App.CoBA.PConScreen.NUI
{
    public class BixbyManager : Singleton<BixbyManager>
    {
        private Bixby.Bixby bixby;
        private readonly string ACTION_ID_LAUNCH = "tvLauncher.Open";
        private bool isInitialized = false;

        public BixbyManager()
        {
            FSLogger.Info("");
            Initialize();
        }

        /// <summary>
        /// isInitialized is set only if the body runs through. A failure in the outer try, such as
        /// getting Bixby.Instance, leaves it false so a later call can try again. A failure
        /// registering the action handler is only logged and still counts as initialized.
        /// </summary>
        internal void Initialize()
        {
            try
            {
                if (isInitialized)
                {
                    FSLogger.Error("BixbyManager already initialized");
                    return;
                }

                FSLogger.Info("BixbyManager initialized!");
                bixby = Bixby.Bixby.Instance;
                bixby.ApplicationStateRequestedEventHandler = BixbyStateRequest;

                // by Bixby
                try
                {
                    bixby.ActionExecutionRequestedEventHandler[ACTION_ID_LAUNCH] = BixbyActionExecutionRequestedEvent;
                }
                catch (Exception e)
                {
                    FSLogger.Error("already added. " + e.Message);
                }
                isInitialized = true;
            }
            catch (Exception e)
            {
                FSLogger.Error(e.ToString());
            }
        }

        /// <summary>
        /// Brings the window forward and always reports SUCCESS, whatever the request holds.
        /// </summary>
        private void BixbyActionExecutionRequestedEvent(object sender, ActionRequestEventArgs e)
        {
            FSLogger.Info(string.Format("BixbyActionExecutionRequestedEvent : {0}", e.ActionHandlerKey));

            Window.Instance.Activate();
            MakeResponse(e.ActionHandlerKey, "SUCCESS");
        }

        private void BixbyStateRequest(object sender, StateRequestEventArgs e)
        {
            FSLogger.Info("BixbyStateRequest!");
            // Bixby gets this fixed text instead of a real app state.
            e.ApplicationState = "Defined state does not exist";
        }

        public void Close()
        {
            FSLogger.Info("BixbyManager Close");

            try
            {
                if (bixby != null)
                {
                    bixby.ActionExecutionRequestedEventHandler[ACTION_ID_LAUNCH] = null;
                    // Release proxy
                    bixby.Dispose();
                }
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }

        /// <summary>
        /// Sends a body of the form {"result_code":"SUCCESS"}. The handler key ties the reply to
        /// the request Bixby is waiting on.
        /// </summary>
        private void MakeResponse(int handlerKey, string result)
        {
            JObject response = new JObject();
            response.Add("result_code", result);
            FSLogger.Info(string.Format("response: {0}, handlerKey: {1}", response, handlerKey));
            bixby.CompleteExecutionRequestHandler(handlerKey, response.ToString());
        }
    }
}
