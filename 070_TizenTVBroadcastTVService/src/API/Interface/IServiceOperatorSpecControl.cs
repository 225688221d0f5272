using System;
using Tizen.TV.Broadcast.TVService.Types;

namespace Tizen.TV.Broadcast.TVService.API.Interface
{
    /// <summary>
    /// The service operator (broadcaster) settings.
    /// </summary>
    public interface IServiceOperatorSpecControl : IDisposable
    {
        int GetBroadcaster(TvMode tvMode, ref BroadCaster broadcaster);
    }
}
