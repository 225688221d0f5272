/*
 * Wraps the values from the three native callbacks in event argument objects. Each object carries
 * one value (a state, a parsed device or a request result) and cannot change after it is built.
 */
using System;
using System.Runtime.CompilerServices;

namespace Tizen.TV.Connectivity.TIM
{
    public class StateChangedEventArgs : global::System.EventArgs
    {
        /// <summary>
        /// The constructors are internal, so only this assembly creates these arguments.
        /// </summary>
        internal StateChangedEventArgs(State _state)
        {
            State = _state;
        }
        public State State { get; }
    }
    public class DeviceFoundEventArgs : global::System.EventArgs
    {
        internal DeviceFoundEventArgs(DeviceInfo deviceInfo)
        {
            DeviceInfo = deviceInfo;
        }
        public DeviceInfo DeviceInfo { get; }
    }
    public class RequestIntiatingResultEventArgs : global::System.EventArgs
    {
        internal RequestIntiatingResultEventArgs(RequestInitiatingResult result)
        {
            Result = result;
        }
        public RequestInitiatingResult Result { get; }
    }
}
