using System;
using Tizen.TV.Broadcast.TVService.Types;

namespace Tizen.TV.Broadcast.TVService.API.Interface
{
    /// <summary>
    /// Subscriptions to the signals of the TV service.
    /// </summary>
    public interface ISignalSubscriber
    {
        int Subscribe(SignalType type, object pUserData, Profile profileid, UInt16 screenid);
        int Subscribe(SignalType type);
    }
}
