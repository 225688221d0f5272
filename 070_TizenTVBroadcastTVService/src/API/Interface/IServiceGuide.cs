/*
 * Declares one guide call, which takes a service id and a ProgramData for that service's present
 * programme.
 */
using System;
using Tizen.TV.Broadcast.TVService.Types;

namespace Tizen.TV.Broadcast.TVService.API.Interface
{
    /// <summary>
    /// The programme guide.
    /// </summary>
    public interface IServiceGuide : IDisposable
    {
        int GetPresentProgram(ulong serviceId, ProgramData program);
    }
}
