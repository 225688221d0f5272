using System;

namespace Tizen.TV.Network.P2PLegacy
{
    /// <summary>
    /// Provides event data for listening to the event about activation.
    /// </summary>
    public class ActivationEventArgs : EventArgs
    {
        // Variable is declared for activation result.
        private P2PLegacyError _error;

        /// <summary>
        /// Only the library creates this, from the native activation result code. The value cannot
        /// change after construction.
        /// </summary>
        internal ActivationEventArgs(P2PLegacyError error)
        {
            _error = error;
        }

        /// <summary>
        /// Gets the P2PLegacyError of activation.
        /// </summary>
        /// <value>P2PLegacyError</value>
        public P2PLegacyError Error => _error;
    }

    /// <summary>
    /// Provides event data for listening to the p2p_legacy state changed.
    /// </summary>
    public class StateChangedEventArgs : EventArgs
    {
        // Variable is declared for p2p_legacy state changed.
        private P2PLegacyState _state;

        /// <summary>
        /// The state comes straight from the native callback and is cast without a range check.
        /// </summary>
        internal StateChangedEventArgs(P2PLegacyState state)
        {
            _state = state;
        }

        /// <summary>
        /// Gets the currnt p2p_legacy state.
        /// </summary>
        /// <value>P2PLegacyState</value>
        public P2PLegacyState State => _state;
    }

    /// <summary>
    /// Provides event data for listening to the event about connection.
    /// </summary>
    public class ConnectedEventArgs : EventArgs
    {
        // Variable is declared for connection result.
        private P2PLegacyError _error;

        /// <summary>
        /// Holds the native connection result code; None means the connection succeeded.
        /// </summary>
        internal ConnectedEventArgs(P2PLegacyError error)
        {
            _error = error;
        }

        /// <summary>
        /// Gets the P2PLegacyError of connection.
        /// </summary>
        /// <value>P2PLegacyError</value>
        public P2PLegacyError Error => _error;
    }
}
