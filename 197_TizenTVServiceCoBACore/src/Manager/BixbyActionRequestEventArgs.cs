using System;
using Tizen.Applications;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA2.BPI;

namespace Tizen.TV.Service.CoBA.Core.Manager
{
    /// <summary>
    /// Passed with a voice-assistant action request; the handler can set Response to reply to the
    /// request.
    /// </summary>
    public class BixbyActionRequestEventArgs : EventArgs
    {
        /// <summary>
        /// Contains Action Handler Key (FROM_APPS[0], FROM_SOURCES[1], FROM_MENU[2])
        /// </summary>
        public int ActionHandlerKey { get; set; }
        /// <summary>
        /// Contains Bundle like {"appid", "com.quavilor.app"}, {"func", "openMenu"}
        /// </summary>
        public Bundle Parameters { get; set; }
        /// <summary>
        /// Contains response string for Bixby request
        /// </summary>
        public string Response { get; set; }
    }
}
