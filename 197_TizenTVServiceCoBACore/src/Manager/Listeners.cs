using System;
using Tizen.TV.Broadcast.TVService.Types;

namespace Tizen.TV.Service.CoBA.Core.Manager
{
    /// <summary>Told when the TV key (the TV's own key service) is enabled or disabled.</summary>
    public interface ITVKeyStatusListener
    {
        void OnTVKeyStatusChanged(bool isEnabled);
    }

    /// <summary>Told when the TV service list changed (TVServiceManager).</summary>
    public interface IServiceListChangedListener
    {
        void OnServiceListChanged(ServiceListChangedEventArgs args);
    }

    public interface IMbrStateChangedListener
    {
        void OnMbrStateChanged(MbrStateChangedEventArgs eventArgs);
    }

    public interface IHybridcastEventListener
    {
        void OnHybridcastEvent(HybridcastEventArgs args);
    }

    /// <summary>Handles the voice assistant's actions it registered for (BixbyManager.RegisterHandler).</summary>
    public interface IBixbyHandler
    {
        void OnBixbyAction(BixbyActionRequestEventArgs param);
    }

    /// <summary>Told when the current source changed.</summary>
    public interface ICurrentSource
    {
        void OnCurrentSourceChanged(bool changed);
    }

    /// <summary>Told of the TV service's signals (TVServiceManager).</summary>
    public interface ITvsSignalListener
    {
        void OnTvsSignalReceived(SignalType signal);
    }

    /// <summary>The library methods BixbyManager calls by reflection.</summary>
    public enum BixbyMethods
    {
        CompleteApplicationStateRequestHandler,
        CompleteExecutionRequestHandler,
        Dispose,
    }

    /// <summary>What changed in the TV service list.</summary>
    public class ServiceListChangedEventArgs : EventArgs
    {
        public int TotalServiceData { get; set; }

        /// <summary>The services that are not TV Plus.</summary>
        public int LiveTVServiceCount { get; set; }
    }
}
