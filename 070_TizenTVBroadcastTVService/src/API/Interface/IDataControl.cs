using System;
using Tizen.TV.Broadcast.TVService.Types;

namespace Tizen.TV.Broadcast.TVService.API.Interface
{
    /// <summary>
    /// Captions and subtitles of one profile and sub id.
    /// </summary>
    public interface IDataControl : IDisposable
    {
        int GetCaptionDataMode(ref CaptionDataMode mode);
        int SetCurrentHybridSBT(uint index);
        int GetCurrentHybridSBT(ref LanguageCode language, ref uint index);
    }
}
