using System;

namespace Quavilor.Tizen.GarvoTix.Client
{
    /// <summary>
    /// Provides data for the ConnectionStatus Event.
    /// </summary>
    /// <since_tizen> 7.0 </since_tizen>
    public class ConnectionStatusEventArgs : EventArgs
    {
        /// <summary>
        /// Only the library creates this; callers receive it through the ConnectionStatus event.
        /// </summary>
        internal ConnectionStatusEventArgs()
        {
        }

        /// <summary>
        /// Gets the status containing the connection with the server.
        /// </summary>
        /// <since_tizen> 7.0 </since_tizen>
        public ConnectionStatus Status
        {
            get;
            // Set by the library before the event is raised.
            internal set;
        }
    }
}
