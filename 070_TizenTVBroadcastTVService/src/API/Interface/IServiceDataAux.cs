using System;
using Tizen.TV.Broadcast.TVService.Types;

namespace Tizen.TV.Broadcast.TVService.API.Interface
{
    /// <summary>
    /// The audio tracks and subtitles of a service, counted with SizeOf and read by index.
    /// </summary>
    public interface IServiceDataAux : IDisposable
    {
        int SizeOfAudio(ulong serviceId, ref uint size);
        int GetAudio(ulong serviceId, uint index, AudioInformation audio);
        int SizeOfHybridSBT(ulong serviceId, ref uint size);
        int GetHybridSBT(ulong serviceId, uint index, ref LanguageCode language, HybridSBT hybridSbt);
    }
}
