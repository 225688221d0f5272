using System;

namespace Tizen.TV.Service.CoBA.Common.Socket
{
    /// <summary>
    /// Enum SocketEvent
    /// </summary>
    public enum SocketEvent
    {
        /// <summary>
        /// Values are fixed at 0 and 1, so OnSelected is the default.
        /// </summary>
        OnSelected = 0,
        WantToFocus = 1,
        SELECT = 2,
        // The name the view plug-ins' socket client (203) uses.
        Want = WantToFocus,
    }
}
