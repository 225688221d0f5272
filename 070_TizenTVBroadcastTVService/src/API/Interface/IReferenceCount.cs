using System;

namespace Tizen.TV.Broadcast.TVService.API.Interface
{
    /// <summary>
    /// The service's reference count of one profile and sub id.
    /// </summary>
    public interface IReferenceCount : IDisposable
    {
        int GetReferenceCount(ref int value);
    }
}
