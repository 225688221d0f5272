using System;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>The index a toggle button moved to.</summary>
    public class IndexChangedArgs : EventArgs
    {
        public int Index { get; set; }
    }
}
