using System;

namespace Quavilor.Tizen.GarvoTix.Client
{
    /// <summary>
    /// Provides data for the ActivateSHPMigration Event.
    /// </summary>
    /// <since_tizen> 10.0 </since_tizen>
    public class ActivateSHPMigrationEventArgs : EventArgs
    {
        /// <summary>
        /// Only the library creates this; callers receive it through the event and cannot construct
        /// one.
        /// </summary>
        internal ActivateSHPMigrationEventArgs()
        {
        }

        /// <summary>
        /// Gets the result of the command.
        /// If(Result is true), activateSHPMigration request is received successfully.
        /// Otherwise, receiving activateSHPMigration request is failed.
        /// </summary>
        /// <since_tizen> 10.0 </since_tizen>
        public bool Result
        {
            // Set by the library before the event is raised; read-only to handlers.
            get;
            internal set;
        }
    }
}
