namespace Tizen.TV.GarvaVel
{
    /// <summary>
    /// FSM Event class
    /// </summary>
    internal class FsmEvent
    {
        /// <summary>
        /// Gets Name
        /// </summary>
        public string Name { get => GetType().Name; }
    }

    /// <summary>
    /// Location Added Event class
    /// </summary>
    internal class LocationAddedEvent : FsmEvent
    {
        /// <summary>
        /// Gets AddedArgs
        /// </summary>
        public AddedArgs<ILocation> AddedArgs { get; set; }
    }

    /// <summary>
    /// Location Removed Event class
    /// </summary>
    internal class LocationRemovedEvent : FsmEvent
    {
        /// <summary>
        /// Gets RemovedArgs
        /// </summary>
        public RemovedArgs RemovedArgs { get; set; }
    }

    /// <summary>
    /// Data Cached Event class
    /// </summary>
    internal class DataCachedEvent : FsmEvent
    {
    }

    /// <summary>
    /// Data Cleared Event class
    /// </summary>
    internal class DataClearedEvent : FsmEvent
    {
    }

    /// <summary>
    /// Plugin Load Failed Event class
    /// </summary>
    internal class PluginLoadFailedEvent : FsmEvent
    {
    }

    /// <summary>
    /// Waiting Connected Event class
    /// </summary>
    internal class WaitingConnectedEvent : FsmEvent
    {
    }

    /// <summary>
    /// Service Available Event class
    /// </summary>
    internal class ServiceAvailableEvent : FsmEvent
    {
    }

    /// <summary>
    /// Service Unavailable Event class
    /// </summary>
    internal class ServiceUnavailableEvent : FsmEvent
    {
    }
}
