using MobileBFF.Domain.ExtSource.Model;
using System;
using System.Collections.Generic;

namespace MobileBFF.Domain.ExtSource
{
    /// <summary>
    /// Disposable, so callers own each instance and should dispose it once done with the TV-side
    /// connection.
    /// </summary>
    public interface IExtSourceService : IDisposable
    {
        /// <summary>
        /// Get ext source from TV.
        /// </summary>
        List<ExtSources> GetExtSource();
        /// <summary>
        /// Launch ext source
        /// </summary>
        int LaunchSourceTile(string id);
        /// <summary>
        /// Callback for init method.
        /// </summary>
        /// <param name="ready">Initialize, connect to SeviceAgent</param>
        void Init(Action<int> ready, bool readyCallNeeded);
    }
}
