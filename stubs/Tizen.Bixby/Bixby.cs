// Stand-in for the platform's voice assistant link (Tizen.Bixby.Bixby): a voice request reaches
// the app as the launcher's `message bixby action=<action name> key=value ...` (the other pairs
// are the action's parameters; `message bixby state=request` asks for the app's state). A request
// given as `message bixby actionId=<action name> key=value ...` keeps all its pairs, actionId too,
// as parameters (an action parameter named action then stays one). The app's answer prints as
// `bixby: <action name> <response>` (`bixby: state <state>`). Handler keys are numbers.
using System;
using System.Collections.Generic;
using StubHost;
using Tizen.Applications;
using Tizen.Applications.Messages;

namespace Tizen.Bixby
{
    public class ActionRequestEventArgs : EventArgs
    {
        public int ActionHandlerKey { get; set; }
        public string ActionName { get; set; }
        public Bundle Parameters { get; set; }
        public string Response { get; set; }
    }

    public class StateRequestEventArgs : EventArgs
    {
        public int AppStateHandlerKey { get; set; }
        public string ApplicationState { get; set; }
    }

    public class Bixby : IDisposable
    {
        static Bixby instance;
        readonly MessagePort port;
        readonly Dictionary<int, string> actionOfKey = new Dictionary<int, string>();
        int next;

        Bixby()
        {
            port = new MessagePort("bixby", false);
            port.MessageReceived += OnMessage;
            port.Listen();
        }

        public static Bixby Instance => instance ??= new Bixby();

        /// <summary>One handler a voice action name; null removes it.</summary>
        public Dictionary<string, EventHandler<ActionRequestEventArgs>> ActionExecutionRequestedEventHandler { get; } = new Dictionary<string, EventHandler<ActionRequestEventArgs>>();

        public EventHandler<StateRequestEventArgs> ApplicationStateRequestedEventHandler { get; set; }

        void OnMessage(object sender, MessageReceivedEventArgs e)
        {
            var message = e.Message;
            int key = ++next;
            bool byId = message.TryGetItem("actionId", out string action);
            if (byId || message.TryGetItem("action", out action))
            {
                var parameters = new Bundle();
                foreach (var k in message.Keys)
                {
                    if ((byId || k != "action") && message.TryGetItem(k, out string v))
                    {
                        parameters.AddItem(k, v);
                    }
                }
                actionOfKey[key] = action;
                if (ActionExecutionRequestedEventHandler.TryGetValue(action, out var handler) && handler != null)
                {
                    handler(this, new ActionRequestEventArgs { ActionHandlerKey = key, ActionName = action, Parameters = parameters });
                }
                else
                {
                    Host.Print("bixby", action + " not handled");
                }
            }
            else if (message.Contains("state"))
            {
                ApplicationStateRequestedEventHandler?.Invoke(this, new StateRequestEventArgs { AppStateHandlerKey = key });
            }
        }

        public void CompleteExecutionRequestHandler(int actionHandlerKey, string response)
        {
            actionOfKey.TryGetValue(actionHandlerKey, out string action);
            Host.Print("bixby", (action ?? actionHandlerKey.ToString()) + " " + response);
        }

        public void CompleteApplicationStateRequestHandler(int appStateHandlerKey, string state)
        {
            Host.Print("bixby", "state " + state);
        }

        public void Dispose()
        {
            port.Dispose();
            if (instance == this)
            {
                instance = null;
            }
        }
    }
}
