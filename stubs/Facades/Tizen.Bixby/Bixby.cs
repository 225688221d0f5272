// The platform's Bixby class as the app's bin/Tizen.Bixby.dll holds it (found by its name and
// called by reflection): every call goes to the stand-in (Tizen.Bixby.Bixby in Stubs).
using System;
using System.Collections.Generic;
using Standin = Tizen.Bixby;

namespace Tizen.Bixby.Library
{
    public class Bixby : IDisposable
    {
        readonly Standin.Bixby bixby = Standin.Bixby.Instance;

        public Bixby Instance => this;

        public Dictionary<string, EventHandler<Standin.ActionRequestEventArgs>> ActionExecutionRequestedEventHandler => bixby.ActionExecutionRequestedEventHandler;

        public void CompleteExecutionRequestHandler(int actionHandlerKey, string response) => bixby.CompleteExecutionRequestHandler(actionHandlerKey, response);

        public void CompleteApplicationStateRequestHandler(int appStateHandlerKey, string state) => bixby.CompleteApplicationStateRequestHandler(appStateHandlerKey, state);

        public void Dispose() => bixby.Dispose();
    }
}
