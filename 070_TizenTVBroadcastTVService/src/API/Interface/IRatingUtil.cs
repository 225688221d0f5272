using System;

namespace Tizen.TV.Broadcast.TVService.API.Interface
{
    /// <summary>
    /// Parental rating locks of one profile and sub id.
    /// </summary>
    public interface IRatingUtil : IDisposable
    {
        int FlagTempUnblockedValsalinChildLock(ref bool childLocked);
    }
}
