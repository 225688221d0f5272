using System;
using Tizen.TV.Broadcast.TVService.Types;

namespace Tizen.TV.Broadcast.TVService.API.Interface
{
    /// <summary>
    /// Settings of the TV service that concern all profiles.
    /// </summary>
    public interface IUtil : IDisposable
    {
        int SetDualTvAvOff(bool onOff);
        int SelectMasterAudio(Profile profileId, int screenId);
        int GetMasterAudio(ref Profile profileId, ref int screenId);
        int SetMultiHDMIMode(bool flag);
    }
}
